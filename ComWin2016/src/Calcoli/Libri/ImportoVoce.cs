/*
 * Groups six rounded amounts of one item: gross, net, safety, labour, surcharge and the one named
 * AuRibAsta. Each is a ValoreArrotondato created by the constructor and never replaced, so callers
 * can keep references to them. CifreDecimaliValuta and MakeZero act on all six together, so the
 * amounts share one precision and can be reset as a set.
 */
using ElreDex.Arrotondamenti;

namespace ComWin2016.Calcoli.Libri
{
    class ImportoVoce
    {
        public ValoreArrotondato ImportoLordo
        {
            get
            {
                return _iLordo;
            }
        }
        public ValoreArrotondato ImportoNetto
        {
            get
            {
                return _iNetto;
            }
        }
        public ValoreArrotondato ImportoLordoSicurezza
        {
            get
            {
                return _iLordoSicurezza;
            }
        }
        public ValoreArrotondato ImportoLordoManoOpera
        {
            get
            {
                return _iLordoMOpera;
            }
        }
        public ValoreArrotondato ImportoLordoMaggiorazione
        {
            get
            {
                return _iLordoMaggiorazione;
            }
        }
        public ValoreArrotondato ImportoAuRibAsta
        {
            get
            {
                return _iAuRibAsta;
            }
        }
        /// <summary>
        /// Write-only; setting it applies one number of decimal digits to all six amounts, so it
        /// should be set before values are rounded into them.
        /// </summary>
        public int CifreDecimaliValuta
        {
            set
            {
                ImportoLordo.SetNumeroCifreDecimali(value);
                ImportoNetto.SetNumeroCifreDecimali(value);
                ImportoLordoSicurezza.SetNumeroCifreDecimali(value);
                ImportoLordoManoOpera.SetNumeroCifreDecimali(value);
                ImportoLordoMaggiorazione.SetNumeroCifreDecimali(value);
                ImportoAuRibAsta.SetNumeroCifreDecimali(value);
            }
        }

        public ImportoVoce()
        {
            Init();
            Alloca();
        }
        private void Init()
        {
            _iLordo = null;
            _iNetto = null;
            _iLordoSicurezza = null;
            _iLordoMOpera = null;
            _iLordoMaggiorazione = null;
            _iAuRibAsta = null;
        }
        private void Alloca()
        {
            // All six are created here, so the getters never return null once construction ends.
            _iLordo = new ValoreArrotondato();
            _iNetto = new ValoreArrotondato();
            _iLordoSicurezza = new ValoreArrotondato(); 
            _iLordoMOpera = new ValoreArrotondato();
            _iLordoMaggiorazione = new ValoreArrotondato();
            _iAuRibAsta = new ValoreArrotondato();
        }

        public void MakeZero()
        {
            // Zero is passed through Arrotonda so each value is rounded with its own current
            // precision instead of being assigned directly.
            ImportoLordo.Arrotonda(0.0m);
            ImportoNetto.Arrotonda(0.0m);
            ImportoLordoSicurezza.Arrotonda(0.0m);
            ImportoLordoManoOpera.Arrotonda(0.0m);
            ImportoLordoMaggiorazione.Arrotonda(0.0m);
            _iAuRibAsta.Arrotonda(0.0m);
        }


        ValoreArrotondato _iLordo;
        ValoreArrotondato _iNetto;
        ValoreArrotondato _iLordoSicurezza;
        ValoreArrotondato _iLordoMOpera;
        ValoreArrotondato _iLordoMaggiorazione;
        ValoreArrotondato _iAuRibAsta;
    }
}
