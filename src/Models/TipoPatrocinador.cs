/*
 * A sponsor type, identified only by its name.
 */
namespace EVTANEX.Models
{
    public class TipoPatrocinador
    {
        public string Nome { get; set; }
    }
}
