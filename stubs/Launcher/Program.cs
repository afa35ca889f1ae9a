// Does Android's part on the stand-in phone: starts the activity whose [Activity] has
// MainLauncher = true, as a tap on the app's icon does, and keeps the app alive until Enter or
// the end of input.
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;

var launcher = Assembly.Load("TallerRaldevoApp.Droid").GetTypes()
    .Single(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

new Context().StartActivity(new Intent(null, launcher));

Console.ReadLine();
