/*
 * Drives the agenda screens end to end against the shared events API. Each test logs in, books
 * talks through App.Api, opens Agenda from the menu and then runs the page's commands, answering
 * each dialog through Alert. The tests check both what the view models show and what the API holds
 * afterwards. Every test that books a talk cancels that booking before it ends, because the server
 * lives for the whole run and later tests expect the booked list to be empty. A note is expected
 * to survive a fresh login, and a rating is expected to come back when its page is reopened.
 */
using EVTANEX;
using EVTANEX.Models;
using EVTANEX.ViewModels;
using EVTANEX.Views;
using Host;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    public class AgendaTests : AppTest
    {
        public AgendaTests(ApiServer server) : base(server) { }

        /// <summary>
        /// Logs in, books the talks through the API and opens the agenda with its first day expanded.
        /// </summary>
        async Task<AgendaViewModel> Agenda(params int[] palestras)
        {
            // The login comes first because the API refuses calls that carry no token, so the
            // bookings below would fail without it.
            await Login();
            foreach (var id in palestras)
                await App.Api.AgendarPalestra(new Palestra { Id = id });
            Menu("Agenda");
            await Loaded();
            var vm = Vm<AgendaViewModel>();
            // Collapsing is a toggle. Applied to the first day group, it leaves that group's talks
            // in AgendamentosExpanded[0], which the tests read, so at least one day must exist
            // here.
            Run(vm.CollapseCommand, vm.AgendamentosExpanded[0]);
            return vm;
        }

        [Fact]
        public async Task Agenda_GroupsTheBookedTalksByDay_AndApagarRemovesOnSim()
        {
            var vm = await Agenda(1, 4);
            // Talk 1 falls on the event's first day at 9:00 and talk 4 on the next day at 17:00
            // (see ApiTests), so there are two groups with one talk each.
            Assert.Equal(2, vm.AgendamentosExpanded.Count);
            var palestra = Assert.Single(vm.AgendamentosExpanded[0]);
            Assert.Equal("Abertura: o futuro dos eventos", palestra.Nome);

            // The first removal is answered No. The assert after it shows that nothing reached the
            // API, since both bookings are still there.
            Run(vm.RemoverCommand, palestra);
            Assert.Equal("Atenção|Deseja mesmo excluir esse evento da sua agenda ?", await Alert(false));
            Assert.Equal(2, (await App.Api.GetAllPalestraAgendadas(App.Profile.Id)).Count);

            // This time the removal is answered Yes, and a second alert with no title confirms it.
            // Only talk 4 is left on the server.
            Run(vm.RemoverCommand, palestra);
            await Alert(true);
            Assert.Equal("|Agendamento removido", await Alert());
            Assert.Empty(vm.AgendamentosExpanded[0]);
            Assert.Equal(new[] { 4 }, (await App.Api.GetAllPalestraAgendadas(App.Profile.Id)).Select(p => p.Id));

            Run(vm.ResumoCommand, vm.TodosAgendamentos[1][0]);
            Assert.IsType<PalestraResumoPage>(Top);
            Assert.Equal("Encerramento e premiação", vm.EventoSelecionado.Nome);
            // Removes the remaining booking directly, so the shared server holds nothing of this
            // test afterwards.
            await App.Api.RemoverAgendamentoPalestra(new Palestra { Id = 4 });
        }

        [Fact]
        public async Task Agenda_WhenEmpty_ShowsTheNotice()
        {
            // This user has no bookings. The notice appears right after the menu tap, so the test
            // doesn't wait for Loaded first.
            await Login("34567890123", "bruno");
            Menu("Agenda");
            Assert.Equal("|Você não possui nenhuma palestra agendada no momento.", await Alert());
        }

        [Fact]
        public async Task Anotacao_IsSavedOnTheDevice_AndShownAgain_AlsoAfterARestart()
        {
            var vm = await Agenda(2);
            Run(vm.AnotacoesCommand, vm.AgendamentosExpanded[0][0]);
            var anotacao = Vm<AnotacaoViewModel>(Assert.IsType<AnotacaoPage>(Top));
            anotacao.Anotacao = "Levar perguntas";
            Run(anotacao.SalvarAnotacaoCommand);
            Assert.Equal("Aviso|Anotação salva!", await Alert());

            // Agenda() starts the app again through Login, and the test constructor doesn't run
            // between the two calls. The note read back therefore has to come from what the device
            // stored, not from the earlier view model. Talk 2 is still booked from above, so a
            // first day exists.
            vm = await Agenda();
            Run(vm.AnotacoesCommand, vm.AgendamentosExpanded[0][0]);
            Assert.Equal("Levar perguntas", Vm<AnotacaoViewModel>().Anotacao);
            await App.Api.RemoverAgendamentoPalestra(new Palestra { Id = 2 });
        }

        [Fact]
        public async Task Avaliar_StartsBlank_AStarShowsTheComment_WhichIsRequired_AndTheRatingIsSent()
        {
            var vm = await Agenda(3);
            var palestra = vm.AgendamentosExpanded[0][0];
            Run(vm.AvaliarCommand, palestra);
            var page = Assert.IsType<AvaliarPage>(Top);
            var avaliar = Vm<AvaliarViewModel>(page);
            // The stars are the Image children of the page's StarsGroup layout. Their sources are
            // filled in after the page opens, hence the wait below.
            var estrelas = ((StackLayout)page.FindByName("StarsGroup")).Children.Cast<Image>();
            await Until(() => estrelas.All(e => e.Source != null));
            Assert.Contains(page.Descendants().OfType<Label>(), l => l.Text == palestra.Nome);
            Assert.False(avaliar.CamposVisiveis);
            // Before any tap, all stars show the grey outline icon.
            Assert.All(estrelas, e => Assert.Equal("ic_star_border_grey_600_18dp.png", ((FileImageSource)e.Source).File));

            // The star number is passed as a string. Choosing 4 turns exactly four stars yellow
            // and reveals the comment fields.
            Run(avaliar.EstrelaCommand, "4");
            Assert.True(avaliar.CamposVisiveis);
            Assert.Equal(4, estrelas.Count(e => ((FileImageSource)e.Source).File == "ic_star_yellow_600_18dp.png"));
            // With an empty comment, sending is refused, and the empty list from the API shows
            // that nothing was posted.
            Run(avaliar.EnviarAvaliacaoCommand);
            Assert.Equal("Atenção|Campo comentário é obrigatório", await Alert());
            Assert.Empty(await App.Api.GetAllAvaliacaoByPalestra(palestra));

            avaliar.Avaliacao.Text = "Muito útil";
            Run(avaliar.EnviarAvaliacaoCommand);
            Assert.Equal("Obirgado|Recebemos sua avaliação com sucesso.", await Alert());
            await Until(() => Top is AgendaPage);
            var enviada = Assert.Single(await App.Api.GetAllAvaliacaoByPalestra(palestra));
            // The rating is stored under the logged-in participant, who is Ana Souza by default,
            // with the chosen stars and text.
            Assert.Equal(("Ana Souza", 4, "Muito útil"), (enviada.Participante.Nome, enviada.Rating, enviada.Text));

            // Reopening the page is expected to load the earlier rating (4 stars) and show the
            // fields again without a tap.
            Run(vm.AvaliarCommand, palestra);
            avaliar = Vm<AvaliarViewModel>();
            await Until(() => avaliar.CamposVisiveis);
            Assert.Equal(4, avaliar.Avaliacao.Rating);
            Assert.Contains(Top.Descendants().OfType<Label>(), l => l.Text == palestra.Nome);
            Run(avaliar.CancelCommand);
            await Until(() => Top is AgendaPage);
            await App.Api.RemoverAgendamentoPalestra(palestra);

            // A new start has no token, so the rating isn't loaded; a star then changes nothing.
            Phone.Start();
            avaliar = Vm<AvaliarViewModel>(new AvaliarPage(palestra));
            Assert.StartsWith("Ops.|", await Alert());
            Run(avaliar.EstrelaCommand, "3");
            // The assert pins that, with no rating loaded, a star leaves Avaliacao null rather
            // than creating one.
            Assert.Null(avaliar.Avaliacao);
        }
    }
}
