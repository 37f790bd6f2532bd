/*
 * Starts the app: creates the shared Api and Credential services held in static properties,
 * registers the message, navigation and persistence services with DependencyService, then shows a
 * login page inside a NavigationPage.
 */
using EVTANEX.Models;
using EVTANEX.Services;
using EVTANEX.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
namespace EVTANEX
{
    public partial class App : Application
    {
        /// <summary>
        /// Service name the remembered account is kept under.
        /// </summary>
        public static readonly string Name = typeof(App).Namespace;

        public static IApi Api { get; private set; }
        public static ICredential Credential { get; private set; }
        public static Participante Profile { get; set; }

        public App()
        {
            InitializeComponent();

            Api = new Api();
            Credential = new Credential();
            // These are registered before LoginPage is created, so its constructor can already
            // resolve them.
            DependencyService.Register<IMessage, Message>();
            DependencyService.Register<Services.INavigation, Services.Navigation>();
            DependencyService.Register<IPersistance, Persistance>();

            MainPage = new NavigationPage(new LoginPage());
        }
    }
}
