// Stand-in for the phone's side of Xamarin.Forms: its platform services, its main thread, and the
// services that the app asks the DependencyService for. No part of it is the app's.
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using TigerNutrition;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Labs.Services.Geolocation;

namespace Host
{
    /// <summary>
    /// The main thread: runs a command and all the work that it posts or starts, until the app is idle.
    /// </summary>
    class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        int operations;

        public override void Post(SendOrPostCallback callback, object? state) => work.Add(() => callback(state));
        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref operations);
            work.Add(() => { });
        }

        public void Run(Action action)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                action();
                // Async void methods (commands, OnAppearing) count as operations: wait for them.
                while (work.TryTake(out var next, operations > 0 ? 30000 : 0))
                    next();
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }
    }

    class PlatformServices : IPlatformServices
    {
        readonly MainThread mainThread;

        public PlatformServices(string platform, MainThread mainThread)
        {
            RuntimePlatform = platform;
            this.mainThread = mainThread;
        }

        public string RuntimePlatform { get; }
        public bool IsInvokeRequired => SynchronizationContext.Current != mainThread;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => mainThread.Post(_ => action(), null);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => new[] { 14, 10, 12, 17, 22, 16, 14, 20, 18, 12 }[(int)size];
        public Color GetNamedColor(string name) => Color.Default;
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
        public void OpenUriAction(Uri uri) => Console.WriteLine("open: " + uri);
        public void QuitApplication() { }

        public void StartTimer(TimeSpan interval, Func<bool> callback) =>
            Task.Delay(interval).ContinueWith(_ => BeginInvokeOnMainThread(() => { if (callback()) StartTimer(interval, callback); }));

        public IIsolatedStorageFile GetUserStoreForApplication() => new ImageCache();

        // Animation and image download: nothing that the app uses on a text screen.
        public Ticker CreateTicker() => throw new NotSupportedException();
        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
    }

    /// <summary>
    /// A text screen downloads no images, so the image cache keeps none.
    /// </summary>
    class ImageCache : IIsolatedStorageFile
    {
        public Task CreateDirectoryAsync(string path) => Task.CompletedTask;
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(true);
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(false);
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => throw new NotSupportedException();
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => throw new NotSupportedException();
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => throw new NotSupportedException();
    }

    class Screen : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>
    /// The position comes from the setting TIGERNUTRITION_POSITION ("latitude,longitude"); without
    /// it there is no fix, and the request fails as a phone's does.
    /// </summary>
    class Geolocator : IGeolocator
    {
        public double DesiredAccuracy { get; set; }

        public Task<Position> GetPositionAsync(int timeout, CancellationToken token)
        {
            var setting = Environment.GetEnvironmentVariable("TIGERNUTRITION_POSITION")?.Split(',');
            if (setting == null)
                return Task.FromException<Position>(new TimeoutException("No position fix"));
            return Task.FromResult(new Position { Latitude = double.Parse(setting[0], CultureInfo.InvariantCulture), Longitude = double.Parse(setting[1], CultureInfo.InvariantCulture) });
        }
    }

    class Clipboard : IClipboard
    {
        public string? Text;

        public void SetText(string text) => Text = text;
    }
}
