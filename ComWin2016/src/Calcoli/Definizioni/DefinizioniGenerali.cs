/*
 * Holds shared numeric limits as public static fields of a class whose constructor does nothing.
 * Nothing in this class reads or checks them, so each caller decides how a limit is applied.
 */
namespace ComWin2016.Calcoli.Definizioni
{
    /// <summary>
    /// The fields are static but neither const nor readonly, so an assignment anywhere changes the
    /// value for every later reader in the process.
    /// </summary>
    class DefinizioniGenerali
    {
        public DefinizioniGenerali()
        {
        }

        public static int NUMERO_RECORD_DTG = 1000;

        public static int NUMEROPREZZI = 6;


        public static int MAX_CHAR_RIGA_DESCR = 50;// Vecchio record di testa
        public static int NUMERO_MAX_CHR_DESCR_FILE = 256;
        public static int NUMERO_MAX_DECIMALI_QUANTITA = 4;
        public static int NUMERO_MAX_PERIZIE = 6;
        public static int NUMERO_MAX_SOMME_DISPOSIZIONE = 16;
        public static int NUMERO_MAX_SAL = 999;
        public static int NUMERO_MAX_SOSPENSIONI_RIPRESE = 32;
        public static int NUMERO_MAX_PROROGHE = 32;
        public static int NUMERO_MAX_PROROGHE_PERIZIA = 32;

        public static int LUNGHEZZA_EXP_STAMPA = 48;

        //Vecchi per Arrotondamento articoli nei preventivi
        public static int MINTIPOARR = 20;
        //Vecchi temporanei di appoggio
        public static int NUMEROVALORITEMPORANEI = 25;
        public static int NUMEROPERCTEMPORANEI = 18;
    }
}
