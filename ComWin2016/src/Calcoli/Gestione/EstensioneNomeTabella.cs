/*
 * Holds public static string pairs: a readable label with a D_ prefix and a short text with an
 * EXT_ prefix. D_PERIZIA ends with a space, so any text appended to it stays separated. None of
 * the fields is readonly, so any code can reassign them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;


namespace ComWin2016.Calcoli.Gestione
{
    internal class EstensioneNomeTabella
    {
        public static string D_1COMPUTOLAVORICORPO="1.o Computo Lavori a Corpo";
        public static string D_1COMPUTOSICUREZZA="1.o Computo Sicurezza";

        public static string EXT_1COMPUTOLAVORICORPO="1CmpLavCorpo";
        public static string EXT_1COMPUTOSICUREZZA="1CmpSicurezza";

        public static string D_CMPORIGINE="Computo di Origine";
        public static string D_PERIZIA="Perizia N. ";

        public static string EXT_CMPORIGINE="Origine";
        public static string EXT_PERIZIA="Periz";

        public static string D_APPALTOORIGINE="Computo di Appalto Originario";
        public static string EXT_CMPAPPALTO="AppOrigine";

        public EstensioneNomeTabella() { }
    }
}
