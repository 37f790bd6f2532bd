/*
 * Covers the login page and the two password-request pages reached from it, with each test
 * starting the app itself. Remembered credentials go through the Xamarin.Auth AccountStore under
 * the app's name, so a test can seed an account directly and see it prefilled after the next
 * start. Failures are checked by the text of the alert the app shows. The password-request tests
 * also read the server's printed lines to tell whether a mail went out.
 */
using EVTANEX;
using EVTANEX.ViewModels;
using EVTANEX.Views;
using Host;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Auth;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    public class LoginTests : AppTest
    {
        public LoginTests(ApiServer server) : base(server) { }

        [Fact]
        public void Start_ShowsLoginPage_FilledFromTheStoredAccount()
        {
            Phone.Start();
            // With no stored account, the app opens on the login page inside a NavigationPage,
            // with an empty CPF and Remember off.
            Assert.IsType<LoginPage>(((NavigationPage)App.MainPage).CurrentPage);
            Assert.Null(Vm<LoginViewModel>().User.Username);
            Assert.False(Vm<LoginViewModel>().User.Remember);

            var account = new Account { Username = "12345678901" };
            account.Properties.Add("Password", "1234");
            // The account is saved under App.Name, with the password in its Properties. The next
            // start is expected to fill the page from it and switch Remember on.
            AccountStore.Create().Save(account, App.Name);
            Phone.Start();
            var user = Vm<LoginViewModel>().User;
            Assert.Equal(("12345678901", "1234", true), (user.Username, user.Password, user.Remember));
        }

        [Fact]
        public async Task Login_CleansTheCpf_SetsTheProfile_AndOpensTheProgramme()
        {
            // The CPF is typed with dots and a dash, yet logs in as Ana, so the app is expected to
            // strip the punctuation before sending.
            await Login("123.456.789-01");
            Assert.Equal("Ana Souza", App.Profile.Nome);
            var main = (Main)App.MainPage;
            Assert.IsType<ListProgramacaoPage>(((NavigationPage)main.Detail).CurrentPage);
            // The menu header shows the profile's name, company and job title in these three
            // spans.
            var spans = new[] { "spanParticipante", "spanEmpresa", "spanCargo" }.Select(n => main.Master.FindByName<Span>(n).Text);
            Assert.Equal(new[] { "Ana Souza", "Acme Tecnologia", "Analista de Sistemas" }, spans);
        }

        [Fact]
        public async Task Login_ShowsItsMessages_ForABlankField_AWrongPassword_AndTheApiDown()
        {
            Phone.Start();
            var login = Vm<LoginViewModel>();
            login.User.Username = "12345678901";
            // With the password left blank, the app shows the required-fields alert, which has no
            // title.
            Run(login.LoginCommand);
            Assert.Equal("|Os Campos CPF e Senha, são obrigatórios", await Alert());

            login.User.Password = "errada";
            Run(login.LoginCommand);
            Assert.Equal("Acesso não autorizado|Usuário ou senha, inválido!", await Alert());

            // The new start with a dead address expects the generic error. Only its start is
            // compared, and the app stays on the login page.
            Environment.SetEnvironmentVariable("EVENTS_API_URL", "http://127.0.0.1:9/");
            Phone.Start();
            login = Vm<LoginViewModel>();
            login.User.Username = "12345678901";
            login.User.Password = "1234";
            Run(login.LoginCommand);
            Assert.StartsWith("Ops!|Desculpe, mas ocorreu um erro inesperado", await Alert());
            Assert.IsType<LoginPage>(Top);
        }

        [Fact]
        public async Task RememberSwitch_StoresTheAccountOnce_AndOffDeletesIt()
        {
            await Login(remember: true);
            // A second remembered login keeps just one stored account, because saving replaces an
            // account with the same username.
            await Login(remember: true);
            Assert.Single(AccountStore.Create().FindAccountsForService(App.Name));
            Assert.Equal("1234", App.Credential.Password);

            // Logging in with Remember off is expected to delete the stored account.
            await Login(remember: false);
            Assert.False(App.Credential.CredentialExists);
        }

        [Fact]
        public async Task PrimeiroAcesso_SendsTheCpf_ShowsTheApiMessage_AndCloses()
        {
            Phone.Start();
            Run(Vm<LoginViewModel>().PrimeiroAcessoCommand);
            var page = Assert.IsType<PrimeiroAcessoPage>(Top);
            Vm<PrimeiroAcessoViewModel>(page).User.Username = "456.789.012-34";
            Run(Vm<PrimeiroAcessoViewModel>(page).SolicitarCommand);
            // The message includes the participant's e-mail as returned by the API.
            Assert.Equal("Solicitação recebida|Uma nova senha foi enviada para o e-mail carla@exemplo.com.br.", await Alert());
            await Until(() => Top is LoginPage);
            // The server's printed line with the address shows the request really reached it.
            Assert.Contains(Server.Output, l => l.Contains("carla@exemplo.com.br"));
        }

        [Fact]
        public async Task PrimeiroAcesso_ShowsItsMessages_ForABlankShortOrUnknownCpf()
        {
            Phone.Start();
            Run(Vm<LoginViewModel>().PrimeiroAcessoCommand);
            var vm = Vm<PrimeiroAcessoViewModel>();
            // The count of server lines is taken here so the test can later show that the blank
            // and the short CPF printed nothing on the server.
            var impressas = Server.Output.Count;
            Run(vm.SolicitarCommand);
            Assert.Equal("Alerta|O Campo CPF é obrigatório", await Alert());
            // Four digits instead of the required eleven.
            vm.User.Username = "1234";
            Run(vm.SolicitarCommand);
            Assert.Equal("CPF inválido|Para CPF é obrigatório 11 dígitos", await Alert());
            Assert.Equal(impressas, Server.Output.Count);
            vm.User.Username = "99999999999";
            Run(vm.SolicitarCommand);
            // An 11-digit CPF that no participant has is refused by the API, and the page stays
            // open.
            Assert.Equal("Não foi possível executar a operação|CPF não encontrado entre os participantes do evento.", await Alert());
            Assert.IsType<PrimeiroAcessoPage>(Top);

            // Cancel returns to the login page.
            Run(vm.CancelCommand);
            await Until(() => Top is LoginPage);
        }

        [Fact]
        public async Task RecuperarAcesso_SendsTheCpf_ShowsTheApiMessage_AndCloses()
        {
            Phone.Start();
            Run(Vm<LoginViewModel>().EsqueciSenhaCommand);
            var page = Assert.IsType<RecuperarAcessoPage>(Top);
            // Beatriz's CPF, whose new password is reported as sent to her address.
            Vm<RecuperarAcessoViewModel>(page).User.Username = "56789012345";
            Run(Vm<RecuperarAcessoViewModel>(page).SolicitarCommand);
            Assert.Equal("Solicitação recebida|Uma nova senha foi enviada para o e-mail beatriz@exemplo.com.br.", await Alert());
            await Until(() => Top is LoginPage);
        }
    }
}
