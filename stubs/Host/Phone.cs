// Stand-in for the phone's platform: Xamarin.Forms' own platforms can't run here, so this part
// gives Forms its platform services, a resource provider and a store for Application.Properties,
// marks every page the app shows as platform-enabled, and hands the alerts and action sheets that
// pages send to whoever answers them (the screen, or a test) through Dialogs.
using EVTANEX;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    public static class Phone
    {
        static readonly object subscriber = new object();

        /// <summary>
        /// AlertArguments and ActionSheetArguments waiting for an answer, in the order sent.
        /// </summary>
        public static BlockingCollection<object> Dialogs { get; private set; } = new BlockingCollection<object>();

        /// <summary>
        /// The last address the app handed to the platform to open.
        /// </summary>
        public static Uri OpenedUri { get; set; }

        public static string DataFolder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("APP_DATA_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "appdata");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>
        /// Starts the app as the phone's head does.
        /// </summary>
        public static App Start()
        {
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IDeserializer, PropertiesStore>();
            Dialogs = new BlockingCollection<object>();
            MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, args) => Dialogs.Add(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, args) => Dialogs.Add(args));

            var app = new App();
            app.DescendantAdded += (sender, e) => Enable(e.Element);
            app.ModalPushed += (sender, e) => Enable(e.Modal);
            app.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    Enable(app.MainPage);
            };
            Enable(app.MainPage);
            return app;
        }

        /// <summary>
        /// A page is enabled as the platform shows it, so its alerts are sent.
        /// </summary>
        static void Enable(Element element)
        {
            if (!(element is Page page))
                return;
            page.IsPlatformEnabled = true;
            foreach (var child in ((IElementController)page).LogicalChildren)
                Enable(child);
        }

        class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => false;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => action();
            public Ticker CreateTicker() => new NoTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);
            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
            public Color GetNamedColor(string name) => Color.Default;
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void QuitApplication() { }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
                size switch { NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Medium => 16, NamedSize.Large => 20, _ => 14 };

            public void OpenUriAction(Uri uri)
            {
                OpenedUri = uri;
                Console.WriteLine($"[abrindo {uri}]");
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback) =>
                Task.Run(async () =>
                {
                    do await Task.Delay(interval);
                    while (callback());
                });
        }

        class NoTicker : Ticker
        {
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
        }

        public class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>
        /// Keeps Application.Properties as JSON in the app's data folder.
        /// </summary>
        public class PropertiesStore : IDeserializer
        {
            static string FilePath => Path.Combine(DataFolder, "properties.json");

            public Task<IDictionary<string, object>> DeserializePropertiesAsync() =>
                Task.FromResult<IDictionary<string, object>>(File.Exists(FilePath)
                    ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, object>());

            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                lock (subscriber)
                    File.WriteAllText(FilePath, JsonConvert.SerializeObject(properties));
                return Task.CompletedTask;
            }
        }
    }
}
