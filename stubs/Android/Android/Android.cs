// Stand-in for Android's API (Android.App, Android.Content, Android.OS, Android.Views,
// Android.Runtime): only the members the app calls. There is no Android here; starting an
// activity creates it and runs its OnCreate.
using System;

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Views
{
    public class Window
    {
        public long TransitionBackgroundFadeDuration { get; set; }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// The ids in Resource*.Designer.cs are already the final ones: nothing to update here.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        NoAnimation = 0x10000,
    }

    public class Intent
    {
        public Intent(Context packageContext, Type type)
        {
            Type = type;
        }

        public Type Type { get; }

        public ActivityFlags Flags { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }
    }

    public class Context
    {
        /// <summary>
        /// Creates the intent's activity and runs its OnCreate, as Android does.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            var activity = (Android.App.Activity)Activator.CreateInstance(intent.Type);
            Console.WriteLine($"[actividad] {intent.Type.FullName}");
            activity.OnCreate(null);
        }
    }
}

namespace Android.App
{
    public class Activity : Android.Content.Context
    {
        public Android.Views.Window Window { get; } = new Android.Views.Window();

        protected internal virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
    }
}
