/*
 * Drives the side menu after login. Each item is expected to open its page as the detail, titled
 * like the item, and to close the menu; Sair goes back to the login page, and the pencil in the
 * header opens profile editing. Edits are checked through the API and the menu header. The photo
 * tests feed a file through the PHOTO_FILE variable that the Media plugin here reads, and answer
 * the Câmera/Galeria sheet through Alert.
 */
using EVTANEX.ViewModels;
using EVTANEX.Views;
using Host;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    public class MenuTests : AppTest
    {
        public MenuTests(ApiServer server) : base(server) { }

        /// <summary>
        /// The menu's view model, read from the master page rather than from the page on top.
        /// </summary>
        static MainMenuViewModel MenuVm() => Vm<MainMenuViewModel>(((MasterDetailPage)App.MainPage).Master);

        /// <summary>
        /// The pencil in the menu header.
        /// </summary>
        static void TapPencil() => Run(MenuVm().EditCommand);

        [Theory]
        [InlineData("Perfil", typeof(PerfilPage))]
        [InlineData("Agenda", typeof(AgendaPage))]
        [InlineData("Programação", typeof(ListProgramacaoPage))]
        [InlineData("Patrocinadores", typeof(PatrocinadoresPage))]
        [InlineData("Participantes", typeof(ParticipantesPage))]
        [InlineData("Sobre", typeof(AboutPage))]
        public async Task MenuItem_OpensItsPageAsTheDetail_WithItsTitle(string title, Type page)
        {
            await Login();
            var main = (MasterDetailPage)App.MainPage;
            // The menu is opened first, so the final assert shows that tapping an item closes it.
            main.IsPresented = true;
            Menu(title);
            await Loaded();
            Assert.IsType(page, Top);
            Assert.Equal(title, Top.Title);
            Assert.False(main.IsPresented);
        }

        [Fact]
        public async Task Sair_ReturnsToLogin()
        {
            await Login();
            Menu("Sair");
            // After Sair, the main page is again a NavigationPage showing the login page.
            Assert.IsType<LoginPage>(((NavigationPage)App.MainPage).CurrentPage);
        }

        [Fact]
        public async Task Perfil_ShowsTheProfile()
        {
            await Login();
            Menu("Perfil");
            var profile = Vm<PerfilViewModel>().Profile;
            Assert.Equal(("Ana Souza", "ana@exemplo.com.br", "(11) 91234-5678", "Analista de Sistemas", "Acme Tecnologia", "acme.exemplo.com.br"),
                (profile.Nome, profile.Email, profile.Telefone, profile.Cargo, profile.Empresa, profile.Site));
        }

        [Fact]
        public async Task EditarPerfil_SavesTheProfile_AndReturnsToMain_OrCancelsToPerfil()
        {
            // The edit is made as Bruno, so Ana's data, which Perfil_ShowsTheProfile asserts,
            // stays unchanged on the shared server.
            await Login("34567890123", "bruno");
            TapPencil();
            var vm = Vm<EditarPerfilViewModel>(Assert.IsType<EditarPerfilPage>(Top));
            vm.Profile.Telefone = "(31) 90000-0000";
            Run(vm.UpdateCommand);
            Assert.Equal("Atualizado|Informações do participante alterada.", await Alert());
            // After the update, the app is expected to rebuild its main page, so the test waits
            // for a Main with a detail before going on.
            await Until(() => App.MainPage is Main main && main.Detail != null);
            var bruno = (await EVTANEX.App.Api.GetAllParticipante()).Single(p => p.Nome == "Bruno Costa");
            Assert.Equal("(31) 90000-0000", bruno.Telefone);

            TapPencil();
            // Cancel is expected to land on the profile page, not on the page that was showing
            // before the pencil was tapped.
            Run(Vm<EditarPerfilViewModel>().CancelCommand);
            Assert.IsType<PerfilPage>(Top);
        }

        [Fact]
        public async Task EditarPerfil_ShowsItsMessage_WhenTheApiRefuses()
        {
            await Login();
            TapPencil();
            var vm = Vm<EditarPerfilViewModel>();
            // An id the server doesn't know makes the update fail, and the editing page stays on
            // top.
            vm.Profile.Id = "desconhecido";
            Run(vm.UpdateCommand);
            Assert.Equal("|Houve uma falha na alteração das informações. Por favor, tente novamente.", await Alert());
            Assert.IsType<EditarPerfilPage>(Top);
        }

        [Fact]
        public async Task AlterarImagem_TakesThePickedImageAsThePhoto_AndSavesIt()
        {
            var photo = Path.GetTempFileName();
            // The three bytes 1, 2, 3 encode in base64 as "AQID", which is why the image is
            // expected as "data:image/png;base64,AQID".
            File.WriteAllBytes(photo, new byte[] { 1, 2, 3 });
            Environment.SetEnvironmentVariable("PHOTO_FILE", photo);
            await Login("34567890123", "bruno");
            TapPencil();
            var vm = Vm<EditarPerfilViewModel>();

            Run(vm.ChooseMethodTakeImageCommand);
            Assert.Equal("Foto do perfil|Câmera|Galeria", await Alert("Galeria"));
            await Until(() => vm.Profile.ImageBase64 == "data:image/png;base64,AQID");
            Assert.NotNull(vm.Profile.Foto);
            Run(vm.UpdateCommand);
            // Takes the confirmation alert without checking its text.
            await Alert();

            await Until(() => App.MainPage is Main main && main.Detail != null);
            Assert.Equal("data:image/png;base64,AQID", MenuVm().Profile.ImageBase64);
            Menu("Perfil");
            var profile = Vm<PerfilViewModel>().Profile;
            // After the photo is saved, the CPF and the mini-CV are still there, so the update
            // kept the other fields.
            Assert.Equal(("data:image/png;base64,AQID", "34567890123", "Quinze anos de experiência em aplicativos móveis."),
                (profile.ImageBase64, profile.Username, profile.MiniCurriculo));
        }

        [Theory]
        [InlineData("Câmera", "Ops|Não conseguimos acesso a câmera do dispositivo.")]
        [InlineData("Galeria", "Ops|Não foi possível abrir a galeria de fotos")]
        public async Task AlterarImagem_WithoutCameraOrGallery_ShowsItsMessage(string method, string message)
        {
            // PHOTO_FILE was cleared by the constructor, so neither camera nor gallery is
            // available, and each choice shows its own message.
            await Login();
            TapPencil();
            Run(Vm<EditarPerfilViewModel>().ChooseMethodTakeImageCommand);
            await Alert(method);
            Assert.Equal(message, await Alert());
        }
    }
}
