/*
 * Tests the app's programme screen end to end against the ApiServer fixture by driving view model
 * commands. Each test logs in as a participant and runs commands on ProgramacaoViewModel or on the
 * view models of the pages it opens. It then checks view model state, the page on top, alert text,
 * API data, server output and scheduled local notifications. The booking tests undo their bookings
 * before they end, so other tests see an unbooked programme.
 */
using EVTANEX;
using EVTANEX.Models;
using EVTANEX.ViewModels;
using EVTANEX.Views;
using Plugin.LocalNotifications;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    public class ProgramacaoTests : AppTest
    {
        public ProgramacaoTests(ApiServer server) : base(server) { }

        /// <summary>
        /// Formats a date relative to today the way group keys and talk times read, e.g. Dia(30) is
        /// today plus 30 days as dd/MM/yyyy.
        /// </summary>
        static string Dia(int dias) => DateTime.Today.AddDays(dias).ToString("dd/MM/yyyy");

        async Task<ProgramacaoViewModel> Programacao()
        {
            await Login("23456789012", "abcd");
            var vm = Vm<ProgramacaoViewModel>();
            // Groups load collapsed with no items, and CollapseCommand on a collapsed group
            // expands it, so callers can index the first day's talks.
            Run(vm.CollapseCommand, vm.ProgramacoesExpanded[0]);
            return vm;
        }

        [Fact]
        public async Task Programacao_GroupsTheTalksByDay_MarksBookedOnes_AndAHeaderTapExpandsOrCollapses()
        {
            await Login("23456789012", "abcd");
            // Booking talk 2 before the screen loads makes it show as booked; the last line of
            // this test removes the booking again.
            await App.Api.AgendarPalestra(new Palestra { Id = 2 });
            Menu("Programação");
            await Loaded();
            var vm = Vm<ProgramacaoViewModel>();
            Assert.Equal(new[] { Dia(30), Dia(31) }, vm.ProgramacoesExpanded.Select(g => g.Key));
            // An empty group is how a collapsed day looks, since its talks only fill in on expand.
            Assert.All(vm.ProgramacoesExpanded, g => Assert.Empty(g));

            Run(vm.CollapseCommand, vm.ProgramacoesExpanded[0]);
            var dia = vm.ProgramacoesExpanded[0];
            Assert.True(dia.IsExpanded);
            Assert.Equal(new[] { "09:00", "11:00", "14:30" }, dia.Select(p => p.Data.ToString("HH:mm")));
            // Only the second talk of the day shows as booked, which reflects the booking made
            // above.
            Assert.Equal(new[] { false, true, false }, dia.Select(p => p.IsAgendado));

            // The same command toggles, so running it on an expanded group empties it again.
            Run(vm.CollapseCommand, dia);
            Assert.Empty(vm.ProgramacoesExpanded[0]);
            await App.Api.RemoverAgendamentoPalestra(new Palestra { Id = 2 });
        }

        [Fact]
        public async Task Resumo_ShowsTheTalkAndItsSpeakers()
        {
            var vm = await Programacao();
            Run(vm.OpenResumoCommand, vm.ProgramacoesExpanded[0][1]);
            var page = Assert.IsType<PalestraResumoPage>(Top);
            // The summary page binds to the programme view model itself, which holds the chosen
            // talk in EventoSelecionado.
            Assert.Same(vm, page.BindingContext);
            Assert.Equal(("Dados abertos na prática", Dia(30) + " - 11:00", "Casos reais de uso de dados abertos em cidades."),
                (vm.EventoSelecionado.Nome, vm.EventoSelecionado.HorarioCompleto, vm.EventoSelecionado.Resumo));
            Assert.Equal(new[] { "Bruno Costa", "Carla Dias" }, vm.EventoSelecionado.Palestrantes.Select(p => p.Nome));
        }

        [Fact]
        public async Task Avaliacoes_ListsEveryRatingWithItsAuthor_AndTheAverage()
        {
            var vm = await Programacao();
            Run(vm.OpenAvaliacaoCommand, vm.ProgramacoesExpanded[0][0]);
            var avaliacoes = Vm<AvaliacoesViewModel>(Assert.IsType<AvaliacoesPage>(Top));
            // Ratings load asynchronously, so the test waits for the average; formatting 4.5 with
            // "N" keeps the check valid under any current culture.
            await Until(() => avaliacoes.MediaAvaliacao);
            Assert.Equal(4.5.ToString("N"), avaliacoes.MediaAvaliacao);
            Assert.Equal(new[] { "Álvaro Lima: Excelente abertura!", "Beatriz Ramos: Muito bom, faltou tempo para perguntas." },
                avaliacoes.Avaliacoes.Select(a => a.Participante.Nome + ": " + a.Text));

            // The second day must be expanded before its talk can be indexed; that talk has no
            // ratings, so the average shows a placeholder text.
            Run(vm.CollapseCommand, vm.ProgramacoesExpanded[1]);
            Run(vm.OpenAvaliacaoCommand, vm.ProgramacoesExpanded[1][0]);
            Assert.Equal("Sem avaliação", await Until(() => Vm<AvaliacoesViewModel>().MediaAvaliacao));
        }

        [Fact]
        public async Task Pergunta_IsSentToTheApi_AndTheModalCloses()
        {
            var vm = await Programacao();
            Run(vm.OpenPerguntaCommand, vm.ProgramacoesExpanded[0][0]);
            var pergunta = Vm<PerguntaViewModel>(Assert.IsType<PerguntaPage>(Top));
            Run(pergunta.SendPerguntaCommand);
            // The alert text holds two parts split by '|'. An empty question fails validation, and
            // nothing is written to the server output.
            Assert.Equal("Campo pergunta é obrigatório|", await Alert());
            Assert.DoesNotContain(Server.Output, l => l.Contains("[pergunta de Álvaro Lima"));

            pergunta.Pergunta = "Haverá slides?";
            Run(pergunta.SendPerguntaCommand);
            Assert.Equal("Pergunta enviada|", await Alert());
            await Until(() => Top is ListProgramacaoPage);
            // The server logs each question with the author's name, e-mail and the talk's name.
            Assert.Contains(Server.Output, l => l == "[pergunta de Álvaro Lima <alvaro@exemplo.com.br> sobre 'Abertura: o futuro dos eventos'] Haverá slides?");

            Run(vm.OpenPerguntaCommand, vm.ProgramacoesExpanded[0][0]);
            // Cancel closes the modal without sending anything.
            Run(Vm<PerguntaViewModel>().CancelCommand);
            await Until(() => Top is ListProgramacaoPage);
        }

        [Fact]
        public async Task Reservar_BooksWithAReminder30MinutesBefore_AndAgainUnbooks()
        {
            var vm = await Programacao();
            var palestra = vm.ProgramacoesExpanded[0][2];
            Run(vm.ReservarCommand, palestra);
            Assert.Equal("|Palestra agendada.", await Alert());
            Assert.True(palestra.IsAgendado);
            Assert.Contains(await App.Api.GetAllPalestraAgendadas(App.Profile.Id), p => p.Id == palestra.Id);
            // Notifications are keyed by talk id. The 14:30 talk on day 30 gets a reminder at
            // 14:00, 30 minutes earlier.
            Assert.Equal(DateTime.Today.AddDays(30).AddHours(14), CrossLocalNotifications.Current.Scheduled[palestra.Id].NotifyTime);

            // Running the command on a booked talk unbooks it and cancels its reminder.
            Run(vm.ReservarCommand, palestra);
            Assert.Equal("|Agendamento Removido", await Alert());
            Assert.False(palestra.IsAgendado);
            Assert.Empty(await App.Api.GetAllPalestraAgendadas(App.Profile.Id));
            Assert.False(CrossLocalNotifications.Current.Scheduled.ContainsKey(palestra.Id));
        }
    }
}
