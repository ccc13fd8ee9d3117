/*
 * Holds an order number and two dates for a force-majeure damage entry. The constructor runs Init,
 * which only sets the number, and then allocates both dates. MakeZero resets the number and zeroes
 * the dates in place.
 */
using ElreDex.Date;

namespace ComWin2016.Calcoli.FilesComWin
{
    class DatiFileDanniForzaMaggiore
    {
        private int _nOrd; //numero d'ordine
        private TsCsDate _dDen; //Data del riconoscimento della richiesta di limitazione danni
        private TsCsDate _dVerb; //data del verbale

        //--------------------------------
        public int NumeroOrdine
        {
            get { return _nOrd; }
            set { _nOrd = value; }
        }
        //--------------------------------
        public TsCsDate DataDenuncia
        {
            get { return _dDen; }
            set { _dDen.Set(value); }
        }
        //--------------------------------
        public TsCsDate DataVerbale
        {
            get { return _dVerb; }
            set { _dVerb.Set(value); }
        }
        //--------------------------------
        public DatiFileDanniForzaMaggiore()
        {
            // Init can run before Alloca only because it touches no date. The date setters call
            // Set on the fields, so they need Alloca to have run first.
            Init();            
            _dDen = null;
            _dVerb = null;
            Alloca();            
        }
        //--------------------------------
        public void Init()
        {
            NumeroOrdine = 0;
        }
        //--------------------------------
        private void Alloca()
        {
            _dDen = new TsCsDate();
            _dVerb = new TsCsDate();
        }
        //---------------------------------
        public void MakeZero()
        {
            Init();
            _dDen.MakeZero();
            _dVerb.MakeZero();
        }
    }
}
