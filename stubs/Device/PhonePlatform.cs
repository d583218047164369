// Stand-in for the Android phone's platform services, which Xamarin.Forms' Android renderers provide on a real phone:
// the main thread (a queue that the Phone runs), the platform's name, named font sizes, native sizes and the screen's
// size. What the app never reaches is not played.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Sydanix.Device
{
    public class PhonePlatform : IPlatformServices, ISystemResourcesProvider
    {
        private readonly int mainThread = Thread.CurrentThread.ManagedThreadId;

        /// <summary>What the app has queued for the main thread.</summary>
        public BlockingCollection<Action> MainQueue { get; } = new BlockingCollection<Action>();

        public bool IsInvokeRequired { get { return Thread.CurrentThread.ManagedThreadId != mainThread; } }

        public string RuntimePlatform { get { return Xamarin.Forms.Device.Android; } }

        public OSAppTheme RequestedTheme { get { return OSAppTheme.Light; } }

        public void BeginInvokeOnMainThread(Action action)
        {
            MainQueue.Add(action);
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: case NamedSize.Subtitle: return 20;
                case NamedSize.Header: case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        /// <summary>Every native view measures as one line of text, as wide as the room it is given.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(new Size(double.IsInfinity(widthConstraint) ? 100 : widthConstraint, 40));
        }

        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }

        public Ticker CreateTicker() { throw new NotSupportedException(); }
        public string GetHash(string input) { throw new NotSupportedException(); }
        public string GetMD5Hash(string input) { throw new NotSupportedException(); }
        public Color GetNamedColor(string name) { throw new NotSupportedException(); }
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) { throw new NotSupportedException(); }
        public IIsolatedStorageFile GetUserStoreForApplication() { throw new NotSupportedException(); }
        public void OpenUriAction(Uri uri) { throw new NotSupportedException(); }
        public void StartTimer(TimeSpan interval, Func<bool> callback) { throw new NotSupportedException(); }
        public void QuitApplication() { throw new NotSupportedException(); }
    }

    /// <summary>The phone's screen, at a scale of one.</summary>
    public class PhoneInfo : DeviceInfo
    {
        public override Size PixelScreenSize { get { return Phone.ScreenBounds.Size; } }
        public override Size ScaledScreenSize { get { return Phone.ScreenBounds.Size; } }
        public override double ScalingFactor { get { return 1; } }
    }
}
