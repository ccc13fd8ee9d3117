/*
 * Defines the numeric code and the display name of each kind of book, and converts between them.
 * TipoLibroToInt turns a TipoLibro value into its code, and NomeLibro turns a code into its
 * Italian name, so chaining the two gives the name for an enum value. The names are public static
 * fields, not constants, so NomeLibro returns whatever text they hold when it is called.
 */
using System.Windows;

namespace ComWin2016.Calcoli.Gestione
{
    /// <summary>
    /// Definizione dei tipi di Libro
    /// </summary>
    internal class DefinizioneTipoLibro
    {
        /// <summary>
        /// The numeric codes are constants but N_NESSUNLIBRO, a static field.
        /// </summary>
        public static int N_NESSUNLIBRO = -1;
        /// <summary>
        /// Codes run from 0 to 9 with no gaps. They are const because the case labels in NomeLibro
        /// must be compile-time constants, which N_NESSUNLIBRO, a static field, could not serve as.
        /// </summary>
        public const int N_COMPUTO = 0;
        public const int N_LIBRETTOMISURE = 1;
        public const int N_MANOOPERA = 2;
        public const int N_MEZZIOPERA = 3;
        public const int N_MATERIALI = 4;
        public const int N_LISTADEIFERRI = 5;
        public const int N_LISTAFATTURE = 6;
        public const int N_MATERIALIPIEOPERA = 7;
        public const int N_RISERVEIMPRESA = 8;
        public const int N_OPERECORPO = 9;


        /// <summary>
        /// Each D_ name pairs with the N_ code of the same suffix through NomeLibro; for example,
        /// code 5 gives D_LISTADEIFERRI, "Lista Ferri".
        /// </summary>
        public static string D_NESSUNLIBRO = "Nessun Libro";
        public static string D_COMPUTO = "Computo Metrico";
        public static string D_LIBRETTOMISURE = "Libretto Misure";
        public static string D_MANOOPERA = "Lista Mano d'Opera";
        public static string D_MEZZIOPERA = "Lista Mezzi d'Opera";
        public static string D_MATERIALI = "Lista Materiali";
        public static string D_LISTADEIFERRI = "Lista Ferri";
        public static string D_LISTAFATTURE = "Registro Fatture";
        public static string D_MATERIALIPIEOPERA = "Lista Materiali Piè d'Opera";
        public static string D_RISERVEIMPRESA = "Riserve Impresa";
        public static string D_OPERECORPO = "Opere a Corpo";


        /// <summary>
        /// Nome del libro dell'enum ( tipo di int )
        /// </summary>
        /// <param name="tipo"></param>
        /// <returns></returns>
        public static string NomeLibro( int tipo )
        {
            // Any code outside 0 to 9, including N_NESSUNLIBRO (-1), gives D_NESSUNLIBRO.
            switch ( tipo )
            {
                // Example: NomeLibro(TipoLibroToInt(TipoLibro.MATERIALI)) first gives code 4, and
                // then "Lista Materiali".
                case N_COMPUTO:
                    return D_COMPUTO;
                case N_LIBRETTOMISURE:
                    return D_LIBRETTOMISURE;
                case N_MANOOPERA:
                    return D_MANOOPERA;
                case N_MEZZIOPERA:
                    return D_MEZZIOPERA;
                case N_MATERIALI:
                    return D_MATERIALI;
                case N_LISTADEIFERRI:
                    return D_LISTADEIFERRI;
                case N_LISTAFATTURE:
                    return D_LISTAFATTURE;
                case N_MATERIALIPIEOPERA:
                    return D_MATERIALIPIEOPERA;
                case N_RISERVEIMPRESA:
                    return D_RISERVEIMPRESA;
                case N_OPERECORPO:
                    return D_OPERECORPO;
                default:
                    return D_NESSUNLIBRO;
            }
        }


        /// <summary>
        /// Maps each TipoLibro value to its numeric code; a value with no branch here gives -1.
        /// </summary>
        public static int TipoLibroToInt( TipoLibro _tipo )
        {
            // The checks run in order and return at the first match. A new TipoLibro value needs a
            // branch here, a code above, a D_ name and a case in NomeLibro; without them it maps
            // to -1 and shows as "Nessun Libro".
            if ( _tipo == TipoLibro.COMPUTO )
                return N_COMPUTO;
            if ( _tipo == TipoLibro.LIBRETTOMISURE )
                return N_LIBRETTOMISURE;
            if ( _tipo == TipoLibro.MANOOPERA )
                return N_MANOOPERA;
            if ( _tipo == TipoLibro.MEZZIOPERA )
                return N_MEZZIOPERA;
            if ( _tipo == TipoLibro.MATERIALI )
                return N_MATERIALI;
            if ( _tipo == TipoLibro.LISTADEIFERRI )
                return N_LISTADEIFERRI;
            if ( _tipo == TipoLibro.LISTAFATTURE )
                return N_LISTAFATTURE;
            if ( _tipo == TipoLibro.MATERIALIPIEOPERA )
                return N_MATERIALIPIEOPERA;
            if ( _tipo == TipoLibro.RISERVEIMPRESA )
                return N_RISERVEIMPRESA;
            if ( _tipo == TipoLibro.OPERECORPO )
                return N_OPERECORPO;

            // This writes -1 back into N_NESSUNLIBRO on every unmatched call before returning it.
            return N_NESSUNLIBRO = -1;
        }
    }
}
