/*
 * Lists the TipoLibro kinds as explicit ints from 0 to 9, with nessunLibro set to -1. Any code
 * that casts these values to or from int relies on these fixed numbers.
 */
namespace ComWin2016.Calcoli.Gestione
{        public enum TipoLibro : int
        {
                nessunLibro = -1,
                COMPUTO = 0,
                LIBRETTOMISURE = 1,
                MANOOPERA = 2,
                MEZZIOPERA = 3,
                MATERIALI = 4,
                LISTADEIFERRI = 5,
                LISTAFATTURE = 6,
                MATERIALIPIEOPERA = 7,
                RISERVEIMPRESA = 8,
                OPERECORPO = 9
        }
}
