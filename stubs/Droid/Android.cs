// Stand-in for the few Android and Xamarin.Forms.Platform.Android types that the app calls. The real ones come
// with the Android workload and a phone, which this machine doesn't have: these hold only the called members.
namespace Android.App
{
    /// <summary>Stands in for the app's Activity: only its Window.</summary>
    public class Activity
    {
        public Android.Views.Window Window { get; } = new Android.Views.Window();
    }
}

namespace Android.Views
{
    public enum WindowManagerFlags
    {
        Fullscreen = 1024
    }

    /// <summary>Stands in for the Activity's window: it keeps the flags that it is given.</summary>
    public class Window
    {
        public WindowManagerFlags Flags { get; private set; }

        public void AddFlags(WindowManagerFlags flags)
        {
            Flags |= flags;
        }
    }

    /// <summary>Stands in for a native Android view.</summary>
    public class View
    {
    }
}

namespace Xamarin.Forms
{
    /// <summary>Stands in for Xamarin.Forms.Platform.Android's Forms: the Context that the host sets.</summary>
    public static class Forms
    {
        public static object Context { get; set; }
    }
}
