/*
 * Holds the quantity, price and amount figures of one print row as plain settable values. It does
 * no calculation of its own: the print classes fill it through the row's RigoTotale. The
 * constructor and MakeZero both go through Init, so a new instance and a reset one start the same.
 */
namespace ComWin2016.Calcoli.Stampe.Virtuale
{
    /// <summary>
    /// Rigo dei totali di una riga di stampa (totale voce, netto, sicurezza, mano d'opera, riporto):
    /// quantita', prezzi e importi della voce con i decimali per mostrarli.
    /// </summary>
    internal class RigoTotaliStimulSoft
    {
        // dati della misura e del prezzo
        public string UnitaMisura { get; set; }
        /// <summary>
        /// Decimals for quantities. The summary sets it from the article's unit of measure.
        /// </summary>
        public int DecimaliMisura { get; set; }
        public double QtaParziale { get; set; }
        /// <summary>
        /// In the summary, the running quantity of the current S.A.L., both on entry rows and on
        /// S.A.L. total rows.
        /// </summary>
        public double QtaTotale { get; set; }
        public double QtaMisurata { get; set; }
        public double Prezzo { get; set; }
        /// <summary>
        /// In the summary, this field carries the captions of the S.A.L. total rows and of the
        /// no-entry rows, not a price.
        /// </summary>
        public string PrezzoInLettere { get; set; }
        public int DecimaliPrezzo { get; set; }
        /// <summary>
        /// Decimals of the currency shown, copied together with SiglaValuta from the selected price
        /// column.
        /// </summary>
        public int DecimaliValuta { get; set; }
        public string SiglaValuta { get; set; }
        public double PrezzoNetto { get; set; }
        public double PrezzoSicurezza { get; set; }
        public double PrezzoManoOpera { get; set; }
        public double PercentualeManoOpera { get; set; }

        // importi della voce e totali
        public double ImportoParziale { get; set; }
        /// <summary>
        /// In the summary, this is set on S.A.L. total rows and on the labour surcharge row.
        /// </summary>
        public double ImportoTotale { get; set; }
        public double ImportoNetto { get; set; }
        public double ImportoSicurezza { get; set; }
        public double ImportoManoOpera { get; set; }
        public double ImportoTotaleNetto { get; set; }
        public double ImportoTotaleSicurezza { get; set; }
        public double ImportoTotaleManoOpera { get; set; }

        // importi iniziali riportati dalle prime registrazioni
        public double ImportoInizialeParziale { get; set; }
        public double ImportoInizialeTotale { get; set; }
        public double ImportoInizialeNetto { get; set; }
        public double ImportoInizialeSicurezza { get; set; }
        public double ImportoInizialeManoOpera { get; set; }

        // importi per ripartizione
        public double ImportoLordoRipartizione1 { get; set; }
        public double ImportoLordoRipartizione2 { get; set; }
        public double ImportoLordoRipartizione3 { get; set; }
        public double ImportoNettoRipartizione1 { get; set; }
        public double ImportoNettoRipartizione2 { get; set; }
        public double ImportoNettoRipartizione3 { get; set; }
        public double ImportoMOperaRipartizione1 { get; set; }
        public double ImportoMOperaRipartizione2 { get; set; }
        public double ImportoMOperaRipartizione3 { get; set; }
        public double ImportoSicurezzaRipartizione1 { get; set; }
        public double ImportoSicurezzaRipartizione2 { get; set; }
        public double ImportoSicurezzaRipartizione3 { get; set; }
        public double PercentualeIncidenzaRipartizione1 { get; set; }
        public double PercentualeIncidenzaRipartizione2 { get; set; }
        public double PercentualeIncidenzaRipartizione3 { get; set; }

        /// <summary>
        /// Every figure is zero and every text is empty from the start, so a row that sets only a
        /// few fields shows empty or zero elsewhere.
        /// </summary>
        public RigoTotaliStimulSoft()
        {
            Init();
        }

        /// <summary>
        /// I testi vuoti e non null, cosi' il report mostra testo vuoto; i numeri a zero.
        /// </summary>
        private void Init()
        {
            UnitaMisura = PrezzoInLettere = SiglaValuta = "";
            DecimaliMisura = DecimaliPrezzo = DecimaliValuta = 0;
            QtaParziale = QtaTotale = QtaMisurata = Prezzo = PrezzoNetto = PrezzoSicurezza = PrezzoManoOpera = PercentualeManoOpera = 0;
            ImportoParziale = ImportoTotale = ImportoNetto = ImportoSicurezza = ImportoManoOpera = 0;
            ImportoTotaleNetto = ImportoTotaleSicurezza = ImportoTotaleManoOpera = 0;
            ImportoInizialeParziale = ImportoInizialeTotale = ImportoInizialeNetto = ImportoInizialeSicurezza = ImportoInizialeManoOpera = 0;
            ImportoLordoRipartizione1 = ImportoLordoRipartizione2 = ImportoLordoRipartizione3 = 0;
            ImportoNettoRipartizione1 = ImportoNettoRipartizione2 = ImportoNettoRipartizione3 = 0;
            ImportoMOperaRipartizione1 = ImportoMOperaRipartizione2 = ImportoMOperaRipartizione3 = 0;
            ImportoSicurezzaRipartizione1 = ImportoSicurezzaRipartizione2 = ImportoSicurezzaRipartizione3 = 0;
            PercentualeIncidenzaRipartizione1 = PercentualeIncidenzaRipartizione2 = PercentualeIncidenzaRipartizione3 = 0;
        }

        /// <summary>
        /// Puts every field back to the state of a new instance, so an instance can be reused
        /// without leftover figures.
        /// </summary>
        public void MakeZero()
        {
            Init();
        }
    }
}
