// Stand-in for Xamarin.Forms' Android platform (Forms.Init and FormsAppCompatActivity): a
// headless platform for the real Xamarin.Forms. Nothing is drawn; the page shown, each page
// pushed, each alert and each toast is a line on standard output, the phone's screen.
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Android.Content.Context activity, Android.OS.Bundle bundle)
        {
            Device.PlatformServices = new HeadlessPlatformServices();
            Device.Info = new HeadlessDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, HeadlessSystemResourcesProvider>();
        }

        class HeadlessSystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class HeadlessDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(Essentials.DeviceDisplay.MainDisplayInfo.Width, Essentials.DeviceDisplay.MainDisplayInfo.Height);
            public override Size ScaledScreenSize => PixelScreenSize;
            public override double ScalingFactor => 1;
        }

        /// <summary>
        /// The app's storage (the image cache of UriImageSource), a folder of this machine.
        /// </summary>
        class FolderStorage : IIsolatedStorageFile
        {
            static readonly string root = Path.Combine(Path.GetTempPath(), "TallerRaldevoApp");

            static string Full(string path) => Path.Combine(root, path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult<DateTimeOffset>(File.GetLastWriteTime(Full(path)));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }

        class HeadlessPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => false;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Runs the action at once on the calling thread, unlike Xamarin.Forms on Android,
            /// which posts it to the UI thread's queue.
            /// </summary>
            public void BeginInvokeOnMainThread(Action action) => action();
            /// <summary>
            /// Gives no ticker, where Android's platform gives one that drives animations.
            /// </summary>
            public Ticker CreateTicker() => null;
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
            public string GetMD5Hash(string input) => GetHash(input);
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
            public Color GetNamedColor(string name) => Color.Default;
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
            /// <summary>
            /// Gives an empty stream for every URI instead of downloading its content.
            /// </summary>
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(Stream.Null);
            public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage();
            public void OpenUriAction(Uri uri) => Console.WriteLine($"[uri] {uri}");
            public void QuitApplication() { }
            /// <summary>
            /// Never calls the callback, unlike Device.StartTimer on Android, which calls it after
            /// each interval until it returns false.
            /// </summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback) { }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        /// <summary>
        /// Shows the application's MainPage as a renderer would: the application starts, the page
        /// shown and each page pushed later receive Appearing, and alerts wait for their answer.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName,
                (page, alert) => Console.WriteLine($"[alerta] {alert.Title}: {alert.Message}"));

            var mainPage = application.MainPage;
            ((IVisualElementController)mainPage).IsPlatformEnabled = true;
            if (mainPage is NavigationPage navigationPage)
            {
                navigationPage.Pushed += (sender, e) => Show(e.Page);
            }

            application.SendStart();
            Show(mainPage);
        }

        static void Show(Page page)
        {
            ((IVisualElementController)page).IsPlatformEnabled = true;
            var shown = page is NavigationPage navigationPage ? navigationPage.CurrentPage : page;
            Console.WriteLine($"[página] {shown.GetType().FullName}");
            page.SendAppearing();
        }
    }
}
