using System;

namespace ComWin2016.Calcoli.Stampe.Virtuale
{
    /// <summary>
    /// Rigo della copertina, del riepilogo e dell'ultima pagina del S.A.L.: i dati di testata vengono dalla
    /// riga di stampa, qui le descrizioni e gli importi su piu' colonne.
    /// </summary>
    internal class RigoStampaStimulsoftCopertina : RigaStampaStimulSoft
    {
        // dati del lavoro
        public string Comune { get; set; }
        public string Provincia { get; set; }
        public string EnteAppaltante { get; set; }
        public string DescrizioneLavori { get; set; }
        public string Impresa { get; set; }
        public string Contratto { get; set; }
        public string TerzaRiga { get; set; }
        public string Inps { get; set; }

        // descrizioni
        public string Descrizione1 { get; set; }
        public string Descrizione2 { get; set; }
        public string Descrizione3 { get; set; }
        public string DescrizioneSal1 { get; set; }
        public string DescrizioneSal2 { get; set; }
        public string DescrizioneSal3 { get; set; }
        public string DescrizioneTotale { get; set; }
        public DateTime Data { get; set; }
        public int Sospensioni { get; set; }
        /// <summary>
        /// Numero di righe vuote da lasciare.
        /// </summary>
        public int RigaVuota { get; set; }

        // importi
        public double Importo1 { get; set; }
        public double Importo2 { get; set; }
        public double Totale1 { get; set; }
        public double Totale2 { get; set; }
        public double Totale3 { get; set; }
        public double Netto { get; set; }

        public RigoStampaStimulsoftCopertina()
        {
            Comune = Provincia = EnteAppaltante = DescrizioneLavori = Impresa = Contratto = TerzaRiga = Inps = "";
            Descrizione1 = Descrizione2 = Descrizione3 = DescrizioneSal1 = DescrizioneSal2 = DescrizioneSal3 = DescrizioneTotale = "";
        }
    }
}
