namespace ComWin2016.Dialoghi.ABase
{
    /// <summary>
    /// Riga della griglia delle variabili di una formula precalcolata: numero, nome e descrizione
    /// della variabile. Una riga nuova ha i testi vuoti.
    /// </summary>
    class RigoNomiVariabili
    {
        public int Progressivo { get; set; }
        public string NomeVariabile { get; set; } = "";
        public string DescrizioneVariabile { get; set; } = "";
    }
}
