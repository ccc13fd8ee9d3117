namespace ComWin2016.Calcoli.Stampe.Virtuale
{
    /// <summary>
    /// Salto pagina al cambio di ripartizione, come lo da' FileDatiGeneraliLavoro.GetCambioPagina
    /// (DatiOpzioniStampa.SaltoPaginaCambioRipartizione).
    /// </summary>
    internal static class TipoSaltoPagina
    {
        public const int NESSUNO = 0;
        public const int PRIMO_LIVELLO = 1;
        public const int SECONDO_LIVELLO = 2;
        public const int TERZO_LIVELLO = 3;
    }
}
