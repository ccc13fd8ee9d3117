/*
 * Holds the settings of one macro entry as plain get/set properties: a record number, counts of
 * integer and decimal digits, a data type code, an empty-value flag and a function name. Nothing
 * is checked or derived here; the values are only stored and read back.
 */
namespace ComWin2016.Calcoli.Modulistica
{
    class DatiMacroEsplosaNew
    {
        private int _record;
        private int _numeroInteri;
        private int _numeroDecimali;
        private int _tipoDato;
        private bool _valoreVuoto;

        private string _nomeFunzione;

        public int Record
        {
            get { return _record; }
            set { _record = value; }
        }

        public int NumeroInteri
        {
            get { return _numeroInteri; }
            set { _numeroInteri = value; }
        }

        public int NumeroDecimali
        {
            get { return _numeroDecimali; }
            set { _numeroDecimali = value; }
        }

        public int TipoDato
        {
            get { return _tipoDato; }
            set { _tipoDato = value; }
        }

        public bool ValoreVuoto
        {
            get { return _valoreVuoto; }
            set { _valoreVuoto = value; }
        }

        public string NomeFunzione
        {
            get { return _nomeFunzione; }
            set { _nomeFunzione = value; }
        }

        public DatiMacroEsplosaNew()
        {
            Init();
        }

        /// <summary>
        /// Numbers start at 0 and the flag at false. NomeFunzione starts as an empty string, not
        /// null, so a new instance can be read without a null check on the name.
        /// </summary>
        void Init()
        {
            Record = 0;
            NumeroInteri = 0;
            NumeroDecimali = 0;
            TipoDato = 0;
            NomeFunzione = "";
            ValoreVuoto = false;
        }
    }
}
