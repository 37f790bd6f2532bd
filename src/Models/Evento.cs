/*
 * Holds an event's numeric id and its name.
 */
namespace EVTANEX.Models
{
    public class Evento
    {
        public int Id { get; set; }
        public string Nome { get; set; }
    }
}
