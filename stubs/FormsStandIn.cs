// Stand-in for the Xamarin.Forms phone platform, which can't run here: it answers what Forms
// asks of a platform as an Android phone would, and has no screen of its own (see TextScreen).
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Stubs
{
    public class FormsStandIn : IPlatformServices, ISystemResourcesProvider {
        public static void Init () {
            var standIn = new FormsStandIn ();
            Device.PlatformServices = standIn;
            DependencyService.RegisterSingleton<ISystemResourcesProvider> (standIn);
        }

        public bool IsInvokeRequired => false;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Runs the action at once on the calling thread, where Android posts it to the UI thread's
        /// queue.
        /// </summary>
        public void BeginInvokeOnMainThread (Action action) => action ();
        public Ticker CreateTicker () => throw new NotSupportedException ();
        public Assembly[] GetAssemblies () => AppDomain.CurrentDomain.GetAssemblies ();
        public string GetHash (string input) => throw new NotSupportedException ();
        public string GetMD5Hash (string input) => throw new NotSupportedException ();
        /// <summary>
        /// Every named size gives 14 here, where Android gives a different size for each name.
        /// </summary>
        public double GetNamedSize (NamedSize size, Type targetElementType, bool useOldSizes) => 14;
        public Color GetNamedColor (string name) => throw new NotSupportedException ();
        public Task<Stream> GetStreamAsync (Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException ();
        public IIsolatedStorageFile GetUserStoreForApplication () => throw new NotSupportedException ();
        public void OpenUriAction (Uri uri) => throw new NotSupportedException ();
        public void StartTimer (TimeSpan interval, Func<bool> callback) => throw new NotSupportedException ();
        public void QuitApplication () => throw new NotSupportedException ();
        public SizeRequest GetNativeSize (VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest ();
        public IResourceDictionary GetSystemResources () => new ResourceDictionary ();
    }
}
