/*
 * Checks the sponsor, participant and about screens after a normal login. Sponsors are expected in
 * tier order, participants are grouped by initial letter with accents folded, and the about
 * command is expected to open the company site. The sponsor test also starts the app anew and
 * builds the page without logging in, to see its failure alert.
 */
using EVTANEX.ViewModels;
using EVTANEX.Views;
using Host;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    public class EventoTests : AppTest
    {
        public EventoTests(ApiServer server) : base(server) { }

        [Fact]
        public async Task Patrocinadores_AreGroupedByTier_InTheTiersOrder_OrAFailureIsShown()
        {
            await Login();
            Menu("Patrocinadores");
            await Loaded();
            // Each group is rendered as "tier: names", with the names in the order the API gives
            // them within a tier.
            Assert.Equal(new[] { "Ouro: Banco Azul", "Prata: Tech Sul, Café Bom", "Bronze: Gráfica Rápida" },
                Vm<PatrocinadoresViewModel>().Patrocinadores.Select(g => g.Key + ": " + string.Join(", ", g.Select(p => p.Nome))));

            // A new start has no token, so the API refuses.
            Phone.Start();
            // Just constructing the page starts its load, which fails with no token, so the alert
            // arrives without any navigation.
            new PatrocinadoresPage();
            Assert.StartsWith("|Desculpe, mas houve uma falha ao carregar a lista de patrocinadores.", await Alert());
        }

        [Fact]
        public async Task Participantes_AreGroupedByInitial_IgnoringAccents()
        {
            await Login();
            Menu("Participantes");
            await Loaded();
            // Only first names are compared. "Álvaro" is expected under A with "Ana", so the
            // accent doesn't form its own group.
            var grupos = Vm<ParticipantesViewModel>().Participantes.Select(g => string.Join(", ", g.Select(p => p.Nome.Split(' ')[0]))).ToList();
            Assert.Equal(new[] { "Ana, Álvaro", "Bruno, Beatriz", "Carla" }, grupos);
        }

        [Fact]
        public async Task Sobre_OpensTheCompanysSite()
        {
            await Login();
            Menu("Sobre");
            Run(Vm<AboutViewModel>().OpenWebCommand);
            // Phone.OpenedUri records the address the app asked to open.
            Assert.Equal("http://www.eventsoftware.example/", Phone.OpenedUri.ToString());
        }
    }
}
