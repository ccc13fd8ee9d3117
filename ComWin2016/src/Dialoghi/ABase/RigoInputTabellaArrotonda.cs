namespace ComWin2016.Dialoghi.ABase
{
    /// <summary>
    /// Riga della griglia di una tabella di arrotondamento: intervallo di valori, passo e tipo
    /// (Matematico, Superiore, Inferiore). Una riga nuova ha passo zero e tipo vuoto, e non viene
    /// memorizzata.
    /// </summary>
    class RigoInputTabellaArrotonda
    {
        public double ValoreIniziale { get; set; }
        public double ValoreFinale { get; set; }
        public double Arrotondamento { get; set; }
        public string TipoArrotondamento { get; set; } = "";
    }
}
