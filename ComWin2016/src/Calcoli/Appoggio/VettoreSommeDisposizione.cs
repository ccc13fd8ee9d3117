/*
 * Keeps the list of sum rows for a job and recalculates them from the job's data. PtrLavoro must
 * be set before any public method runs, since each one reads the job's files or decimal settings
 * through it. CaricaSommeDaFile loads the title, the percentage and the works total, then adds one
 * row per stored record and totals them. Ricalcola rereads the works total and recomputes the
 * rows, writing the accumulated exceeding sums plus the percentage on works into the last row.
 * _totaleSomme is shared by the recalculation and the totalling, and it holds the result of
 * whichever ran last.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ElreDex.Arrotondamenti;

using ComWin2016.Calcoli;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Files.ABase;

namespace ComWin2016.Calcoli.Appoggio
{

    class VettoreSommeDisposizione : List<RigoSommaDisposizione  >
    {
        Lavoro _ptrLavoro;
        string _titoSomme;
        double _percIva;
        double _totLavori;
        double _totaleSomme;


        #region "prop"
        public Lavoro PtrLavoro
        {
            get { return _ptrLavoro; }
            set { _ptrLavoro = value; }
        }
        public string TitoloSomme
        {
            get { return _titoSomme; }
            set { _titoSomme = value; }
        }
        public double PercentualeIva
        {
            get { return _percIva; }
            set { _percIva= value; }
        }

        public double TotaleLavori
        {
            get { return _totLavori; }
            set { _totLavori = value; }
        }
        #endregion

        public VettoreSommeDisposizione()
        {
            Init();
        }
        void Init()
        {
            _ptrLavoro = null;

            TitoloSomme = "";
            PercentualeIva = 0;
            TotaleLavori = 0;
            _totaleSomme = 0;

            Clear();
        }

        void CaricaDatiGeneraliDaFile()
        {

            string percIva = "";
            string titoSommDispo = "";

            // titolo somme e percentuale iva
            PtrLavoro.PtrFileDatiGeneraliLavoro.GetTitoloSommeDisposizione(ref titoSommDispo, ref percIva);

              TitoloSomme=  titoSommDispo;
              PercentualeIva = Convert.ToDouble(percIva);

            // calcolo l'importo totale lavori
            LeggiImportoTotaleLavori();

        }

        /// <summary>
        /// Loads the works total into _totLavori through the ref argument. When
        /// GetNumeroTotalePerizie returns 0 it stops there. Otherwise it adds the rounded
        /// GetPercAuRibAsta percentage of that total: a total of 10000 with a percentage of 5 adds
        /// 500, giving 10500. imp1 to imp3 are filled but not used.
        /// </summary>
        void LeggiImportoTotaleLavori()
        {
            double imp1=0;
            double imp2=0;
            double imp3 = 0;
            double percAuRibAsta=0;

            ValoreArrotondato ar = new ValoreArrotondato();
            ar.SetNumeroCifreDecimali(PtrLavoro.DecimaliValutaColonnaPrezziComputoMetrico );

            if (PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotalePerizie() == 0)
            {
                PtrLavoro.PtrFileDatiGeneraliLavoro.GetTotaliLibriListe(401,  ref _totLavori, ref imp1, ref imp2, ref imp3);
                return;
            }

          PtrLavoro.PtrFileDatiGeneraliLavoro.GetTotaliLibriListe(401, ref _totLavori, ref imp1, ref imp2, ref imp3);

            percAuRibAsta = PtrLavoro.PtrFileDatiGeneraliLavoro.GetPercAuRibAsta();
            if (percAuRibAsta != 0)
            {
                ar.Arrotonda(TotaleLavori / 100 * percAuRibAsta);
                TotaleLavori = TotaleLavori + ar.ValoreArrotondatoDouble ;
            }
        }

        /// <summary>
        /// Returns totLav times percIva over 100, rounded to nDec decimals: 10000 at 22 with 2
        /// decimals gives 2200.00. A zero percentage yields a rounded 0.
        /// </summary>
        double CalcoloIvaLavori(double totLav, double percIva , int nDec)
        {
            ValoreArrotondato v = new ValoreArrotondato();

            v.SetNumeroCifreDecimali(nDec);
            if (percIva != 0)
            v.Arrotonda( (totLav / 100) * percIva);
            else
                v.Arrotonda(0.0);

            return v.ValoreArrotondatoDouble;
        }


        /// <summary>
        /// Each row's CalcoloSomma returns the row's amount and hands back a second value through
        /// sommeDisposizione. Those second values are summed into sommeEccedenti.
        /// </summary>
        void RicalcolaSomme()
        {
            double sommeDisposizione=0;
            double sommeEccedenti = 0;

            _totaleSomme = 0;
            for (var indice = 0; indice < Count; indice++)
            {
                _totaleSomme = _totaleSomme + this[indice].CalcoloSomma(TotaleLavori, PtrLavoro.DecimaliValutaColonnaPrezziContabilita, ref sommeDisposizione);
                sommeEccedenti = sommeEccedenti + sommeDisposizione;
            }
           
            // *** finale 

            sommeEccedenti = sommeEccedenti + CalcoloIvaLavori(TotaleLavori,_percIva, PtrLavoro.DecimaliValutaColonnaPrezziContabilita);
            // With no rows there is nowhere to put the final sum, so it is dropped. Otherwise the
            // last row's amount is replaced, not added to.
            if (Count != 0)
                this[this.Count -1].ImportoRigo.Arrotonda(sommeEccedenti);
            
        }

        double TotaleSomme()
        {
            _totaleSomme = 0;
            for (var indice = 0; indice < Count; indice++)
            {
                _totaleSomme = _totaleSomme + this[indice].ImportoRigo.ValoreArrotondatoDouble;
            }
            return _totaleSomme;
        }

        #region "metodi pubblici"
        public void CaricaSommeDaFile()                             // carica le somme dopo l'apertura del lavoro
        {
            CaricaDatiGeneraliDaFile();                         // carica i dati generali

            FileSommeDisposizione02 db;

            db = PtrLavoro.PtrFileSommeDisposizioneRcl;

            DataTable dt = new DataTable ();
            db.ElencoSomme(dt);
            Clear();
            foreach (DataRow row in dt.Rows)
            {
                Add(new RigoSommaDisposizione());
                // Rows with a blank description are still added, which keeps one row per record,
                // but they stay at their defaults.
                if (!string.IsNullOrEmpty (row["Descrizione"].ToString ().Trim  ()))
                this[ Count - 1 ].AssegnaDatiSomme(row[ "Descrizione" ].ToString (), 
                                    "0,0" ,
                                    Convert.ToDouble( row[ "Importo3" ]).ToString () ,"0,0");
            }

            // Sets _totaleSomme from the loaded rows; the returned value is not used here.
            TotaleSomme();
        }

        public void Ricalcola()
        {
            LeggiImportoTotaleLavori();
            RicalcolaSomme();
        }

        /// <summary>
        /// Unlike Ricalcola, this keeps the current TotaleLavori, so a value set through the
        /// property is used as it stands.
        /// </summary>
        public void RicalcolaForzato()
        {
            RicalcolaSomme();
        }
        public double GetImportoTotaleSomme()
        {
            return TotaleSomme();
        }
        #endregion
    }
}
