/*
 * Holds the fields edited by the one-row grid of GestoreInputDatiContrattoPerizia: dates as
 * TsCsDate objects, texts as strings and ImportoCauzione as a double. The constructor runs Init,
 * which creates the five date objects, and then MakeZero, which blanks every field. Date setters
 * copy the incoming value with Set into the object already held, so that object must exist before
 * any setter runs.
 */
using ElreDex.Date;

namespace ComWin2016.GestoriInput.Perizia
{
    class DatiNuovoContrattoPerizia
    {
        /// <summary>
        /// The setter copies into the held date with Set rather than replacing the field, as do the
        /// other four date properties.
        /// </summary>
        TsCsDate _dtOff;
        public TsCsDate DataOfferta
        {
            get { return _dtOff; }
            set { _dtOff.Set(value); }
        }

        TsCsDate _dtContr;
        public TsCsDate DataContratto
        {
            get { return _dtContr; }
            set { _dtContr.Set(value); }
        }

        string _nContr;
        /// <summary>
        /// String fields are assigned directly and start as empty strings through MakeZero, not as
        /// null.
        /// </summary>
        public string NumeroContratto
        {
            get { return _nContr; }
            set { _nContr = value; }
        }

        string _rEsec;
        public string ResoEsecutivo
        {
            get { return _rEsec; }
            set { _rEsec = value; }
        }

        TsCsDate _vData;
        public TsCsDate VistoInData
        {
            get { return _vData; }
            set { _vData.Set(value); }
        }

        TsCsDate _dtRegData;
        public TsCsDate DataRegistrazioneContratto
        {
            get { return _dtRegData; }
            set { _dtRegData.Set(value); }
        }

        string _lReg;
        public string LocalitaRegistrazione
        {
            get { return _lReg; }
            set { _lReg = value; }
        }


        string _mod;
        public string Modello
        {
            get { return _mod; }
            set { _mod = value; }
        }

        string _num;
        public string Numero
        {
            get { return _num; }
            set { _num = value; }
        }

        string _vol;
        public string Volume
        {
            get { return _vol; }
            set { _vol = value; }
        }

        double _iCauz;
        public double ImportoCauzione
        {
            get { return _iCauz; }
            set { _iCauz = value; }
        }

        string _tndCauz;
        public string TipoNumeroDataCauzione
        {
            get { return _tndCauz; }
            set { _tndCauz = value; }
        }

        string _stCauz;
        public string NomeDittaStipulaPolizzaCauzione
        {
            get { return _stCauz; }
            set { _stCauz = value; }
        }

        string _tApprPeriz;
        public string TipoAttoApprovazionePerizia
        {
            get { return _tApprPeriz; }
            set { _tApprPeriz = value; }
        }

        string _nApprPeriz;
        public string NumeroAttoApprovazionePerizia
        {
            get { return _nApprPeriz; }
            set { _nApprPeriz = value; }
        }

        TsCsDate _dtApprPeriz;
        public TsCsDate DataAttoApprovazionePerizia
        {
            get { return _dtApprPeriz; }
            set { _dtApprPeriz.Set(value); }
        }

        /// <summary>
        /// Init must come first, because MakeZero calls MakeZero on the date objects that Init
        /// creates.
        /// </summary>
        public DatiNuovoContrattoPerizia()
        {
            Init();
            MakeZero();
        }

        private void Init()
        {
            _dtOff = new TsCsDate();
            _dtContr = new TsCsDate();
            _vData = new TsCsDate();
            _dtRegData = new TsCsDate();
            _dtApprPeriz = new TsCsDate();
        }

        /// <summary>
        /// Resets every field: the five dates through their own MakeZero, strings to empty and
        /// ImportoCauzione to 0. It creates no new date objects, so it relies on Init having run.
        /// </summary>
        public void MakeZero()
        {
            _dtOff.MakeZero();
            _dtContr.MakeZero();
            _nContr = "";
            _rEsec = "";
            _vData.MakeZero();
            _dtRegData.MakeZero();
            _lReg = "";
            _mod = "";
            _num = "";
            _vol = "";
            _iCauz = 0;
            _tndCauz = "";
            _stCauz = "";
            _tApprPeriz = "";
            _nApprPeriz = "";
            _dtApprPeriz.MakeZero();
        }
    }
}
