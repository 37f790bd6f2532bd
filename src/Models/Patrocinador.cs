/*
 * A sponsor: its name and its sponsor type.
 */
namespace EVTANEX.Models
{
    public class Patrocinador
    {
        public string Nome { get; set; }
        public TipoPatrocinador TipoPatrocinador { get; set; }
    }
}
