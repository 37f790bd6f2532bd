/*
 * Supplies the shared plumbing for the UI tests. xUnit starts one events API process for the whole
 * collection through a collection fixture, and a base class constructor points the app at that
 * process and wipes the device data folder before every test. The helpers then drive the app much
 * as a user would: starting and signing in, tapping menu rows, running commands, reading a page's
 * view model, and taking the next dialog from Phone.Dialogs to answer it and return its text.
 * Because commands may finish after Run returns, waiting is done by polling. Parallel runs are
 * turned off because the tests share environment variables, Application.Current and the one
 * server.
 */
using EVTANEX;
using Host;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The events API stand-in on a free loopback port, with its printed lines kept.
    /// </summary>
    public sealed class ApiServer : IDisposable
    {
        readonly Process process;
        /// <summary>
        /// Every line the server prints is queued here, so tests can check for example that a
        /// password mail was sent to a given address.
        /// </summary>
        public ConcurrentQueue<string> Output { get; } = new ConcurrentQueue<string>();
        public string Url { get; }

        public ApiServer()
        {
            // Binding to port 0 lets the system choose a free port. The listener is stopped right
            // away so that the server process can bind that port itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
            listener.Stop();

            // The build configuration of this test assembly picks the server build from the
            // matching bin folder.
            var config = typeof(ApiServer).Assembly.GetCustomAttribute<AssemblyConfigurationAttribute>().Configuration;
            var root = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the test output folder to the first folder that contains stubs. If no
            // ancestor has one, Parent becomes null and the loop throws.
            while (!Directory.Exists(Path.Combine(root.FullName, "stubs")))
                root = root.Parent;
            var dll = Path.Combine(root.FullName, "stubs", "EventsApi", "bin", config, "net10.0", "EventsApi.dll");
            process = Process.Start(new ProcessStartInfo("dotnet") { ArgumentList = { dll, "--urls", Url }, RedirectStandardOutput = true });
            // Output is read asynchronously. A null Data marks the end of the stream and isn't
            // queued.
            process.OutputDataReceived += (s, e) => { if (e.Data != null) Output.Enqueue(e.Data); };
            process.BeginOutputReadLine();

            using var client = new HttpClient();
            // Polls every 100 ms until any HTTP response arrives, since an error status doesn't
            // throw. After 100 failed tries, about 10 seconds, the filter no longer matches and
            // the connection error propagates.
            for (var tries = 0; ; tries++)
            {
                try { client.GetAsync(Url).Wait(); break; }
                catch when (tries < 100) { Thread.Sleep(100); }
            }
            // The app's data folder goes under the temp folder, named from the hash of the server
            // URL. A run on another port therefore uses another folder.
            Environment.SetEnvironmentVariable("APP_DATA_DIR", Path.Combine(Path.GetTempPath(), "app-tests-" + Url.GetHashCode()));
        }

        /// <summary>
        /// Runs once, when the whole collection is done, and ends the server process.
        /// </summary>
        public void Dispose() => process.Kill();
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<ApiServer> { }

    [Collection("App")]
    public abstract class AppTest
    {
        protected readonly ApiServer Server;

        /// <summary>
        /// Runs before every test. It undoes the address and photo variables that some tests
        /// change, and deletes whatever the app saved on the device, so stored notes and accounts
        /// don't carry over between tests.
        /// </summary>
        protected AppTest(ApiServer server)
        {
            Server = server;
            Environment.SetEnvironmentVariable("EVENTS_API_URL", server.Url);
            Environment.SetEnvironmentVariable("PHOTO_FILE", null);
            if (Directory.Exists(Phone.DataFolder))
                Directory.Delete(Phone.DataFolder, true);
        }

        protected static App App => (App)Application.Current;
        protected static Page Top => Screen.TopPage();

        /// <summary>
        /// Tries up to 100 times, 50 ms apart (about 5 seconds). A value counts once it is neither
        /// null nor false, and that value is returned. Otherwise TimeoutException is thrown.
        /// </summary>
        protected static async Task<T> Until<T>(Func<T> value)
        {
            for (var i = 0; i < 100; i++)
            {
                var result = value();
                if (result != null && !Equals(result, false))
                    return result;
                await Task.Delay(50);
            }
            throw new TimeoutException();
        }

        /// <summary>
        /// Takes the next alert or action sheet, answers it and gives back its text.
        /// </summary>
        protected static async Task<string> Alert(object answer = null)
        {
            // The blocking take, with a 5-second limit, runs on the thread pool so the test's own
            // thread isn't held while the app raises the dialog.
            var dialog = await Task.Run(() => Phone.Dialogs.TryTake(out var d, 5000) ? d : throw new TimeoutException("no alert"));
            if (dialog is ActionSheetArguments sheet)
            {
                // For an action sheet, the answer is the chosen button's text. The result joins
                // the title and all buttons, as in "Foto do perfil|Câmera|Galeria".
                sheet.SetResult((string)answer);
                return sheet.Title + "|" + string.Join("|", sheet.Buttons);
            }
            var alert = (AlertArguments)dialog;
            // For an alert, a null answer accepts. The result is "Title|Message", and a missing
            // title leaves just the leading bar, as in "|Agendamento removido".
            alert.SetResult((bool?)answer ?? true);
            return alert.Title + "|" + alert.Message;
        }

        /// <summary>
        /// Waits 300 ms and fails if any dialog turns up in that time.
        /// </summary>
        protected static void NoAlert() => Assert.False(Phone.Dialogs.TryTake(out _, 300));

        protected static void Run(ICommand command, object parameter = null) => command.Execute(parameter);

        /// <summary>
        /// With no page given, this reads the binding context of the page on top. The cast fails if
        /// that isn't a T.
        /// </summary>
        protected static T Vm<T>(Page page = null) => (T)(page ?? Top).BindingContext;

        /// <summary>
        /// Starts the app and logs in from its login page.
        /// </summary>
        protected static async Task Login(string cpf = "12345678901", string senha = "1234", bool remember = false)
        {
            // Every call starts the app anew and fills the login page's fields. It then waits for
            // the programme page and its data before returning.
            Phone.Start();
            var login = Vm<EVTANEX.ViewModels.LoginViewModel>();
            login.User.Username = cpf;
            login.User.Password = senha;
            login.User.Remember = remember;
            Run(login.LoginCommand);
            await Until(() => Top is EVTANEX.Views.ListProgramacaoPage);
            await Loaded();
        }

        /// <summary>
        /// Waits until the page on top has loaded what it shows.
        /// </summary>
        protected static Task Loaded() => Until(() => Top.BindingContext switch
        {
            EVTANEX.ViewModels.PatrocinadoresViewModel vm => vm.Patrocinadores != null,
            EVTANEX.ViewModels.ParticipantesViewModel vm => vm.Participantes != null,
            EVTANEX.ViewModels.ProgramacaoViewModel vm => vm.ProgramacoesExpanded != null,
            EVTANEX.ViewModels.BaseViewModel vm => !vm.IsBusy || Phone.Dialogs.Count > 0,
            _ => true
        });

        /// <summary>
        /// Taps a menu item as the phone does, through the menu list's ItemTapped.
        /// </summary>
        protected static void Menu(string title)
        {
            // These casts fix the shape of the menu: a MasterDetailPage whose Master is a
            // ContentPage holding a StackLayout with the menu ListView as its first child.
            var master = (ContentPage)((MasterDetailPage)App.MainPage).Master;
            var list = (ListView)((StackLayout)master.Content).Children[0];
            var groups = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            // Every row with a matching title is tapped through the list's own ItemTapped path. A
            // title found nowhere taps nothing and raises no error.
            for (int g = 0; g < groups.Count; g++)
                for (int i = 0; i < groups.GetGroup(g).Count; i++)
                    if (((EVTANEX.Models.MainMenuItem)groups.GetGroup(g)[i].BindingContext).Title == title)
                        list.NotifyRowTapped(g, i, groups.GetGroup(g)[i]);
        }
    }
}
