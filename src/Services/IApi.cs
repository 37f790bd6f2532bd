/*
 * Asynchronous data operations the app calls through App.Api. Login yields a Participante, and the
 * two access requests yield a string. Others list participants, sponsors and sponsor types, find
 * an event by name and its talks, book, unbook and list a user's talks, send questions and
 * ratings, and read ratings for a talk.
 */
using EVTANEX.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EVTANEX.Services
{
    public interface IApi
    {
        Task<Participante> Login(User user);
        Task<IList<Participante>> GetAllParticipante();
        Task<IList<Patrocinador>> GetAllPatrocinador();
        Task<IList<TipoPatrocinador>> GetAllTiposPatrocinadores();
        Task<string> SolicitarAcesso(User user);
        Task<string> RecuperarAcesso(User user);
        Task UpdateProfile(Participante pProfile);
        Task<ICollection<Palestra>> GetAllPalestraByEvento(string pNomeEvento);
        Task<Evento> GetEventoByName(string pNome);
        Task SendPergunta(Palestra pPalestra, Participante pProfile, string Pergunta);
        Task AgendarPalestra(Palestra palestra);
        Task RemoverAgendamentoPalestra(Palestra palestra);
        Task<ICollection<Palestra>> GetAllPalestraAgendadas(string userId);
        Task<ICollection<Avaliacao>> GetAllAvaliacaoByPalestra(Palestra pPalestra);
        Task SendAvaliacao(Avaliacao avaliacao);
        Task<Avaliacao> GetSingleAvaliacao(Palestra palestra);
    }
}
