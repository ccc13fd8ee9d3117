/*
 * Holds two integer numbers, an amount and a date for one record. The date object is created once
 * in the constructor and kept for the object's life, so setting or zeroing the date acts on that
 * same instance.
 */
using ElreDex.Date;

namespace ComWin2016.Calcoli.FilesComWin
{
    class DatiFileAccordoBonario
    {
        private int _nOrd;
        private double _impo;
        private int _nVerb;
        private TsCsDate _dVerb;
        //***********************************
        public int NumeroOrdine
        {
            get
            {
                return _nOrd;
            }
            set
            {
                _nOrd = value;
            }
        }
        public int NumeroVerbale
        {
            get
            {
                return _nVerb;
            }
            set
            {
                _nVerb = value;
            }
        }
        public double Importo
        {
            get
            {
                return _impo;
            }
            set
            {
                _impo = value;
            }
        }
        //
        public TsCsDate DataVerbale
        {
            get
            {
                return _dVerb;
            }
            set
            {
                // Passes the value to Set on the instance already held instead of storing the
                // caller's reference, so this setter depends on Alloca having run in the
                // constructor.
                _dVerb.Set(value);
            }
        }
        //****************************************************
        public DatiFileAccordoBonario()
        {
            Init();
            _dVerb = null;
            Alloca();
        }
        //****************************************************
        public void Init()
        {
            // Resets only the three numeric fields and leaves the date as it is, so MakeZero is
            // the call that clears everything.
            NumeroOrdine = 0;
            NumeroVerbale = 0;
            Importo = 0;
        }
        //****************************************************
        private void Alloca()
        {
            _dVerb = new TsCsDate();
        }
        //****************************************************
        public void MakeZero()
        {
            Init();
            _dVerb.MakeZero();
        }
    }
}
