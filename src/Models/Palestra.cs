using System;
using System.Collections.Generic;

namespace EVTANEX.Models
{
    public class Palestra
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public string Resumo { get; set; }
        /// <summary>
        /// Start time of the talk within its day.
        /// </summary>
        public TimeSpan Horario { get; set; }

        DateTime data;
        /// <summary>
        /// The talk's day plus its start time.
        /// </summary>
        public DateTime Data
        {
            get { return data.Date.Add(Horario); }
            set { data = value; }
        }
        public string DataString
        {
            get { return Data.ToString("dd/MM/yyyy"); }
        }
        public string HorarioCompleto
        {
            get { return Data.ToString("dd/MM/yyyy - HH:mm"); }
        }
        public bool IsAgendado { get; set; }
        public List<Participante> Palestrantes { get; set; }
    }
}
