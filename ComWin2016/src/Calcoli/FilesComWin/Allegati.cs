/*
 * Lists the TipoAllegato kinds as explicit ints 0 and 1, with nessun_tipo set to -1.
 */
namespace ComWin2016.Calcoli.FilesComWin
{        internal enum TipoAllegato : int
        {
                nessun_tipo = -1,
                IMMAGINE = 0,
                PDF = 1
        }
}
