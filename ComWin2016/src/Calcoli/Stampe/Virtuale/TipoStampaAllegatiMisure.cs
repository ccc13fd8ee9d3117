namespace ComWin2016.Calcoli.Stampe.Virtuale
{
    /// <summary>
    /// Modo di stampa degli allegati delle misure: indice della lista lstBoxTipoStampaAllegati
    /// (DatiOpzioniStampa.TipoStampaAllegati).
    /// </summary>
    internal static class TipoStampaAllegatiMisure
    {
        public const int NESSUNO = 0;
        public const int SEMPLICE = 1;
        public const int INTEGRALE = 2;
    }
}
