/*
 * Tests the app's Api class on its own, with no page involved, against the events API process
 * started by the shared fixture. The checks cover what Login returns and refuses, that calls made
 * without a login fail, how talks come back dated and ordered, and the fixed message when the
 * server can't be reached. Each test builds a new Api, so none of them relies on a login made
 * elsewhere.
 */
using EVTANEX;
using EVTANEX.Models;
using EVTANEX.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules the jobs rest on, through Api against the events API stand-in.
    /// </summary>
    public class ApiTests : AppTest
    {
        public ApiTests(ApiServer server) : base(server) { }

        [Fact]
        public async Task Login_GivesTheProfile_AndAWrongPasswordIsUnauthorized()
        {
            var api = new Api();
            var profile = await api.Login(new User { Username = "23456789012", Password = "abcd" });
            // User 2's profile comes back with its id, CPF, name and company.
            Assert.Equal(("2", "23456789012", "Álvaro Lima", "Construtora Lima"), (profile.Id, profile.Username, profile.Nome, profile.Empresa));
            // A wrong password is signalled by UnauthorizedAccessException, not by the plain
            // Exception used for other refusals.
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => new Api().Login(new User { Username = "23456789012", Password = "x" }));
        }

        [Fact]
        public async Task EveryCallBeforeLogin_IsRefused()
        {
            // ThrowsAsync matches the exact type, so this expects a plain Exception whose message
            // is the server's "Unauthorized", and a subclass would fail.
            var error = await Assert.ThrowsAsync<Exception>(() => new Api().GetAllParticipante());
            Assert.Equal("Unauthorized", error.Message);
        }

        [Fact]
        public async Task PalestrasByEvento_CarryTheirDayAndStartTime_SortedWithinTheDay_AndAnUnknownEventThrows()
        {
            var api = new Api();
            await api.Login(new User { Username = "23456789012", Password = "abcd" });
            var palestras = await api.GetAllPalestraByEvento("RENBETO");
            Assert.Equal(new[] { 1, 2, 3, 4 }, palestras.Select(p => p.Id));
            // Talk dates are relative to today: the event starts 30 days ahead. The expected times
            // are 9:00, 11:00 and 14:30 (14.5 hours) on that day, then 17:00 on the next day, in
            // id order.
            var inicio = DateTime.Today.AddDays(30);
            Assert.Equal(new[] { inicio.AddHours(9), inicio.AddHours(11), inicio.AddHours(14.5), inicio.AddDays(1).AddHours(17) }, palestras.Select(p => p.Data));
            // An event code the server doesn't know gives ArgumentNullException.
            await Assert.ThrowsAsync<ArgumentNullException>(() => api.GetAllPalestraByEvento("NENHUM"));
        }

        [Fact]
        public async Task SolicitarAcesso_WithTheApiDown_GivesTheFixedMessage()
        {
            // Points the app at loopback port 9, where no server is expected to answer. The next
            // test's constructor restores the real address.
            Environment.SetEnvironmentVariable("EVENTS_API_URL", "http://127.0.0.1:9/");
            var error = await Assert.ThrowsAsync<Exception>(() => new Api().SolicitarAcesso(new User { Username = "12345678901" }));
            Assert.Equal("Houve uma falha na comunicação com o servidor", error.Message);
        }
    }
}
