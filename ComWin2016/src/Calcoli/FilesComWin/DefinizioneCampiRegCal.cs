namespace ComWin2016.Calcoli.FilesComWin
{
    /// <summary>
    /// Nomi dei campi della tabella delle registrazioni (creg) letti per nome dalle stampe.
    /// </summary>
    internal static class DefinizioneCampiRegCal
    {
        public const string Ripartizione1 = nameof(Ripartizione1);
        public const string Ripartizione2 = nameof(Ripartizione2);
        public const string Ripartizione3 = nameof(Ripartizione3);
    }
}
