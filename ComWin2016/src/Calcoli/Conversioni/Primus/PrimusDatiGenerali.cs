 
/*
 * Holds one record of general data: an integer ID and six text fields, each exposed through a
 * plain get/set property with no validation. The constructor resets them, so a new instance starts
 * with ID 0 and every string empty.
 */
namespace ComWin2016.Calcoli.Conversioni.Primus
{
    #region class PRIMUS_DATI_GENERALI
    //---------------------------------------------------------
    class PrimusDatiGenerali
    {
        /// <summary>
        /// These backing fields are written only through the properties, including inside Init, so
        /// any logic later added to a setter also runs during construction.
        /// </summary>
        private int _id;
        private string _citta;
        private string _provincia;
        private string _oggetto;
        private string _impresa;
        private string _committente;
        private string _lavoriA;
     
        #region Properties
        //---------------------------------------------------------
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }
        //---------------------------------------------------------
        public string Citta
        {
            get { return _citta; }
            set { _citta = value; }
        }
        //---------------------------------------------------------
        public string Provincia
        {
            get { return _provincia; }
            set { _provincia = value; }
        }
        //---------------------------------------------------------
        public string Oggetto
        {
            get { return _oggetto; }
            set { _oggetto = value; }
        }
        //---------------------------------------------------------
        public string Impresa
        {
            get { return _impresa; }
            set { _impresa = value; }
        }
        //---------------------------------------------------------
        public string Committente
        {
            get { return _committente; }
            set { _committente = value; }
        }
        //---------------------------------------------------------
        public string LavoriA
        {
            get { return _lavoriA; }
            set { _lavoriA = value; }
        }
        #endregion

        //---------------------------------------------------------
        public PrimusDatiGenerali()
        {
            // Without this call the string fields would default to null; after it, code reading a
            // fresh instance sees "" for each text field and 0 for ID.
            Init();
        }

        //---------------------------------------------------------
        private void Init()
        {
            ID = 0;
            Citta = "";
            Provincia = "";
            Oggetto = "";
            Impresa = "";
            Committente = "";
            // The setters accept null, so a caller can still store null in any text field after
            // construction.
            LavoriA = "";
        }
    }
    #endregion
}
