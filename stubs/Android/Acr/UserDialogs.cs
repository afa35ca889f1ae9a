// Stand-in for Acr.UserDialogs: a toast is a line on the phone's screen (standard output).
using System;

namespace Acr.UserDialogs
{
    public class UserDialogs
    {
        public static UserDialogs Instance { get; private set; }

        public static void Init(Android.App.Activity activity)
        {
            Instance = new UserDialogs();
        }

        public void Toast(string message)
        {
            Console.WriteLine($"[toast] {message}");
        }
    }
}
