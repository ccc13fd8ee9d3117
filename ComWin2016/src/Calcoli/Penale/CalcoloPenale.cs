/*
 * Computes how many days a work is late and the penalty owed, reading dates and amounts from the
 * object in PtrFileDatiGeneraliLavoro, which must be set before Calcola is called. Calcola first
 * finds the delay days, then computes the daily and total penalty only when the delay is positive.
 * Results are read back from the properties, rounded through a ValoreArrotondato whose digit count
 * follows NumeroCifreDecimaliValuta.
 */
using ElreDex.Arrotondamenti;
using ElreDex.Date;

using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.SospRipreLavori;

namespace ComWin2016.Calcoli.Penale
{
    class CalcoloPenale
    {
        private ValoreArrotondato _arr;

        private int _nCifreDec;
        private int _ggRitardo;

        private FileDatiGeneraliLavoro _ptrFDtg;
        private double _iPenale;
        private double _iTotalePenale;
        private double _percPenale;

        public int NumeroCifreDecimaliValuta
        {
            get { return _nCifreDec; }
            // Keeps the rounding helper in step, so later amounts are rounded to this many decimal
            // digits.
            set
            {
                _nCifreDec = value;
                _arr.SetNumeroCifreDecimali(value);
            }
        }

        public int NumeroGiorniRitardo
        {
            get { return _ggRitardo; }
            set { _ggRitardo = value; }
        }

        public FileDatiGeneraliLavoro PtrFileDatiGeneraliLavoro
        {
            get { return _ptrFDtg; }
            set { _ptrFDtg = value; }
        }

        public double ImportoPenale
        {
            get { return _iPenale; }
            set { _iPenale = value; }
        }

        public double ImportoTotalePenale
        {
            get { return _iTotalePenale; }
            set { _iTotalePenale = value; }
        }

        public double PercentualePenale
        {
            get { return _percPenale; }
            set { _percPenale = value; }
        }

        public CalcoloPenale()
        {
            Init();
        }

        void Init()
        {
            // The helper must exist before NumeroCifreDecimaliValuta is assigned below, because
            // that setter calls _arr.
            _arr = new ValoreArrotondato();

            _arr.SetNumeroCifreDecimali(0);

            NumeroCifreDecimaliValuta = 0;
            NumeroGiorniRitardo = 0;
            PtrFileDatiGeneraliLavoro = null;

            ImportoPenale = 0.0;
            ImportoTotalePenale = 0.0;
            PercentualePenale = 0.0;
        }

        void CalcoloGiorniRitardo()
        {
            TsCsDate d1 = new TsCsDate(), d2 = new TsCsDate(), dtProroga = new TsCsDate();
            TsCsDate dtFine = new TsCsDate();
            TsCsDate dtVerificaProroga = new TsCsDate();
            GestioneDataFineLavori gdfl = new GestioneDataFineLavori();
            
            gdfl.PtrFileDatiGeneraliLavoro = PtrFileDatiGeneraliLavoro;
            gdfl.CaricaDati();


            d2 = PtrFileDatiGeneraliLavoro.GetDataUltimazioneEffettivaLavori();
            dtProroga = PtrFileDatiGeneraliLavoro.GetDataUltimazioneEffettivaLavoriConProroga();

            int nGgProroga = PtrFileDatiGeneraliLavoro.GetGiorniProrogaFineEffettivaLavori();

            dtVerificaProroga = PtrFileDatiGeneraliLavoro.GetDataVerificaProroga();

            // A far-future date is passed to GetDataFineLavori, which returns the end-of-works
            // date that the delay is measured against.
            d1.Set("31/12/9999");
            dtFine = gdfl.GetDataFineLavori(d1);

            NumeroGiorniRitardo = 0;

            // An actual completion date takes precedence. The proroga branch runs only when that
            // date is empty, and with neither date the delay stays 0.
            if (!d2.IsEmpty())
            {
                if (d2 <= dtFine)
                {
                    NumeroGiorniRitardo = 0;

                    return;
                }

                // Example: completion 10 days after dtFine gives 10. The sign is then forced
                // positive.
                NumeroGiorniRitardo = TsCsDate.NumeroGiorniTraDate(d2, dtFine);

                if (NumeroGiorniRitardo < 0)
                {
                    NumeroGiorniRitardo = NumeroGiorniRitardo * (-1);
                }
            }

            else if (!dtVerificaProroga.IsEmpty())
            {
                // The limit is the proroga completion date plus the proroga days. Only a
                // verification date past this limit counts as late, and it is measured against
                // dtFine.
                d1 = dtProroga + nGgProroga;

                if (dtVerificaProroga > d1)
                {
                    NumeroGiorniRitardo = TsCsDate.NumeroGiorniTraDate(dtVerificaProroga, dtFine);

                    if (NumeroGiorniRitardo < 0)
                        NumeroGiorniRitardo = NumeroGiorniRitardo * (-1);
                }
            }
        }

        void CalcoloImportoPenale()
        {
            // The stored penalty amount is used unless a percentage is set, in which case it is
            // replaced by that percentage of the contract amount.
            ImportoPenale = PtrFileDatiGeneraliLavoro.GetImportoPenale();
            PercentualePenale = PtrFileDatiGeneraliLavoro.GetPercentualePenale();

            double imp = PtrFileDatiGeneraliLavoro.GetImportoContratto();

            if (PercentualePenale != 0)
            {
                ImportoPenale = imp * PercentualePenale / 100;
           
                // Example: a contract of 200000 at 0.05 percent gives 100 per day. With 12 days of
                // delay the total is 1200, and each amount is rounded.
                _arr.Arrotonda(ImportoPenale);

                ImportoPenale = _arr.ValoreArrotondatoDouble;
            }

            ImportoTotalePenale = ImportoPenale * NumeroGiorniRitardo;

            _arr.Arrotonda(ImportoTotalePenale);

            ImportoTotalePenale = _arr.ValoreArrotondatoDouble;
        }

        public void Calcola()
        {
            CalcoloGiorniRitardo();
            // With no delay the amounts are left as they are, so they keep their values from Init
            // or from an earlier call.
            if (NumeroGiorniRitardo > 0)
            {
                CalcoloImportoPenale();
            }
        }
    }
}
