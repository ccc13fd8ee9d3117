/*
 * Collects the amounts for a cost summary. Works, safety charges, labour, submission acts and
 * available sums each keep a list of amounts with a parallel list of descriptions, and some have a
 * stored total. The constructor allocates every list, then resets all values to zero or empty.
 * Callers append entries with the Add methods and then call the Totale methods in order.
 * TotaleNettoLavori must be set from outside and TotaleOneriSicurezza run before TotaleContratto,
 * which must in turn run before TotaleSommeELavori, because each step reads totals stored by the
 * earlier ones.
 */
using System;
using System.Collections.Generic;

namespace ComWin2016.Calcoli.Modulistica
{
    class DatiSommeDoc
    {
        /// <summary>
        /// The Add methods append to an amount list and its description list together, so entries
        /// added that way line up by index.
        /// </summary>
        private List<double> _iLavori;
        private List<String> _descrILavori;
        private double _totILavori;

        /// <summary>
        /// The percentage and the discounted amount are only stored here; no method in this class
        /// derives one from the other or uses them in a total.
        /// </summary>
        private double _percAuRibAsta;
        private double _iAuRibAsta;

        private double _totNettoLavori;
        private String _descTotNettoLavori;

        private List<double> _ioOneriSicurezza;
        private List<String> _descrOneriSicurezza;
        private double _totIOneriSicurezza;

        private List<double> _iManoOpera;
        private List<String> _descrManoOpera;
        private double _totIManoOpera;

        /// <summary>
        /// Filled by TotaleContratto from the stored net works and safety totals, not from the
        /// lists directly.
        /// </summary>
        private double _iContratto;

        /// <summary>
        /// No Add or total method exists for these lists here; they are only allocated and cleared,
        /// so any content comes through the getters.
        /// </summary>
        private List<double> _iAttoSottomissione;
        private List<String> _descrAttoSottomissione;

        private List<double> _iSommeDisposizione;
        private List<String> _descrSommeDisposizione;
        private double _totSommeDisposizione;

        private double _totLavoriSommeDisposizione;

        /// <summary>
        /// The list getters return the live lists, so a caller adding straight to one list skips
        /// its paired description list and can break the index alignment.
        /// </summary>
        public List<double> ImportoLavori
        {
            get { return _iLavori; }
        }
        public List<String> DescrizioneImportoLavori
        {
            get { return _descrILavori; }
        }
        public double TotaleImportoLavori
        {
            get { return _totILavori; }
            set { _totILavori = value; }
        }

        public double PercentualeAuRibAsta
        {
            get { return _percAuRibAsta; }
            set { _percAuRibAsta = value; }
        }

        public double ImportoAuRibAsta
        {
            get { return _iAuRibAsta; }
            set { _iAuRibAsta = value; }
        }

        public double TotaleNettoLavori
        {
            get { return _totNettoLavori; }
            set { _totNettoLavori = value; }
        }

        public String DescrizioneTotaleNettoLavori
        {
            get { return _descTotNettoLavori; }
            set { _descTotNettoLavori = value; }
        }

        public List<double> ImportoOneriSicurezza
        {
            get { return _ioOneriSicurezza; }
        }

        public List<String> DescrizioneOneriSicurezza
        {
            get { return _descrOneriSicurezza; }
        }

        public double TotaleImportoOneriSicurezza
        {
            get { return _totIOneriSicurezza; }
            set { _totIOneriSicurezza = value; }
        }

        public List<double> ImportoManoOpera
        {
            get { return _iManoOpera; }
        }

        public List<String> DescrizioneManoOpera
        {
            get { return _descrManoOpera; }
        }

        public double TotaleImportoManoOpera
        {
            get { return _totIManoOpera; }
            set { _totIManoOpera = value; }
        }

        public double ImportoContratto
        {
            get { return _iContratto; }
            set { _iContratto = value; }
        }

        public List<double> ImportoAttoSottomissione
        {
            get { return _iAttoSottomissione; }
        }

        public List<String> DescrizioneAttoSottomissione
        {
            get { return _descrAttoSottomissione; }
        }

        public List<double> ImportoSommeDisposizione
        {
            get { return _iSommeDisposizione; }
        }

        public List<String> DescrizioneSommeDisposizione
        {
            get { return _descrSommeDisposizione; }
        }

        public double TotaleSommeDisposizione
        {
            get { return _totSommeDisposizione; }
            set { _totSommeDisposizione = value; }
        }

        public double TotaleLavoriSommeDisposizione
        {
            get { return _totLavoriSommeDisposizione; }
            set { _totLavoriSommeDisposizione = value; }
        }

        /// <summary>
        /// Alloca must come first: Init calls Clear through the list properties, which would throw
        /// on null lists.
        /// </summary>
        public DatiSommeDoc()
        {
            Alloca();
            Init();
        }

        private void Alloca()
        {
            _iLavori = new List<double>();
            _descrILavori = new List<string>();


            _ioOneriSicurezza = new List<double>();
            _descrOneriSicurezza = new List<string>();

            _iManoOpera = new List<double>();
            _descrManoOpera = new List<string>();

            _iAttoSottomissione = new List<double>();
            _descrAttoSottomissione = new List<string>();

            _iSommeDisposizione = new List<double>();
            _descrSommeDisposizione = new List<string>();
        }

        /// <summary>
        /// Resets every list and value to empty or zero; the lists are fresh from Alloca at this
        /// point, so clearing them changes nothing.
        /// </summary>
        private void Init()
        {
            ImportoLavori.Clear();
            DescrizioneImportoLavori.Clear();
            TotaleImportoLavori = 0.0;

            PercentualeAuRibAsta = 0.0;
            ImportoAuRibAsta = 0.0;

            TotaleNettoLavori = 0.0;
            DescrizioneTotaleNettoLavori = "";

            ImportoOneriSicurezza.Clear();
            DescrizioneOneriSicurezza.Clear();
            TotaleImportoOneriSicurezza = 0.0;

            ImportoManoOpera.Clear();
            DescrizioneManoOpera.Clear();
            TotaleImportoManoOpera = 0.0;

            ImportoContratto = 0.0;

            ImportoAttoSottomissione.Clear();
            DescrizioneAttoSottomissione.Clear();

            ImportoSommeDisposizione.Clear();
            DescrizioneSommeDisposizione.Clear();
            TotaleSommeDisposizione = 0.0;

            TotaleLavoriSommeDisposizione = 0.0;
        }

        public void AddImportoLavori(string descr,double i)
        {
            ImportoLavori.Add(i);
            DescrizioneImportoLavori.Add(descr);
        }

        /// <summary>
        /// Restarts the sum from zero on each call, so repeated calls never double count; an empty
        /// list gives 0.0. For example, entries 1000.0 and 250.5 give 1250.5.
        /// </summary>
        public void TotaleLavori()
        {
            TotaleImportoLavori = 0.0;
            foreach (double i in ImportoLavori)
            {
                TotaleImportoLavori += i;
            }
        }

        public void AddOneriSicurezza(string descr, double i)
        {
            ImportoOneriSicurezza.Add(i);
            DescrizioneOneriSicurezza.Add(descr);
        }

        /// <summary>
        /// Same recompute-from-zero sum as TotaleLavori, applied to the safety-charge amounts;
        /// TotaleContratto reads the result.
        /// </summary>
        public void TotaleOneriSicurezza()
        {
            TotaleImportoOneriSicurezza = 0.0;
            foreach (double i in ImportoOneriSicurezza)
            {
                TotaleImportoOneriSicurezza += i;
            }
        }

        public void AddImportoManoOpera(string descr, double i)
        {
            ImportoManoOpera.Add(i);
            DescrizioneManoOpera.Add(descr);
        }

        /// <summary>
        /// Sums the labour amounts the same way; no other total in this class reads the labour
        /// total.
        /// </summary>
        public void TotaleManoOpera()
        {
            TotaleImportoManoOpera = 0.0;
            foreach (double i in ImportoManoOpera)
            {
                TotaleImportoManoOpera += i;
            }
        }

        /// <summary>
        /// Uses the stored totals as they stand, so an outdated total carries through. For example,
        /// a net of 10000.0 plus safety charges of 300.0 gives 10300.0; the gross works total and
        /// labour are not included.
        /// </summary>
        public void TotaleContratto()
        {
            ImportoContratto = TotaleNettoLavori + TotaleImportoOneriSicurezza;
        }

         public void AddSommeDisposizione(string descr, double i)
        {
            ImportoSommeDisposizione.Add(i);
            DescrizioneSommeDisposizione.Add(descr);
        }

        public void TotaleSommeELavori()
        {
            // The chained assignment zeros both totals before the loop adds to the available-sums
            // total.
            TotaleSommeDisposizione=TotaleLavoriSommeDisposizione = 0.0;
            foreach (double i in ImportoSommeDisposizione)
            {
                TotaleSommeDisposizione += i;
            }

            // Depends on ImportoContratto from TotaleContratto. For example, a contract of 10300.0
            // plus available sums of 1500.0 gives 11800.0.
            TotaleLavoriSommeDisposizione = ImportoContratto + TotaleSommeDisposizione;
        }
    }
}
