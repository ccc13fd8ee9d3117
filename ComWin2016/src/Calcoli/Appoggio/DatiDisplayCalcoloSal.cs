/*
 * Builds and fills a fixed table of 23 labelled rows for a SAL calculation. The constructor stores
 * the work and creates the rows. Callers then reset with MakeZero, add amounts with the Add
 * methods, and derive the later rows in order. CalcoloAumentoRibassoAsta needs rows 13 and 15
 * already filled, and CalcolaTrattenute, CalcolaAnticipazione and CalcolaImportoImpresa all read
 * the finished net in row 15. Amounts subject to the auction adjustment are also grouped by
 * percentage in a side list, which only CalcoloAumentoRibassoAsta reads. Rows are reached by fixed
 * index everywhere, so the row order set in Alloca is part of how this class works.
 */
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Utility;
using System.Collections.Generic;
using ElreDex.Arrotondamenti;
namespace ComWin2016.Calcoli.Appoggio
{
    class DatiDisplayCalcoloSal
    {
        private Lavoro _ptrLav;
        /// <summary>
        /// Rows are read and written by fixed index throughout this class, so reordering the list
        /// built in Alloca would send amounts to the wrong rows.
        /// </summary>
        private List<RigoDatiCalcoloSal> _vectDisplayCalcoloSal;
        /// <summary>
        /// One entry per distinct auction percentage: Sicurezza holds the percentage and Netto
        /// holds the sum of the amounts added at that rate.
        /// </summary>
        private List<TotaleLibroSicurezza> _vectCalcoloAuRibAsta;

        public List<RigoDatiCalcoloSal> VettoreDisplayCalcoloSal
        {
            get
            {
                return _vectDisplayCalcoloSal;
            }
        }

        //---------------------------------------------------------------------
        public DatiDisplayCalcoloSal(Lavoro ptr)
        {
            // Init must run before the work is stored, because it sets _ptrLav to null. Alloca
            // must run after, because row 14's label reads the auction percentage from the work,
            // so a null work throws here.
            Init();
            _ptrLav = ptr; 
            Alloca();
        }

        //----------------------------------------------------------------
        private void Init()
        {
            _ptrLav = null;
            _vectDisplayCalcoloSal = null;
            _vectCalcoloAuRibAsta = null;
        }

        //----------------------------------------------------------------------
        private void Alloca()
        {
            _vectCalcoloAuRibAsta = new List<TotaleLibroSicurezza>();
            _vectDisplayCalcoloSal = new List<RigoDatiCalcoloSal>()
            {
                // riga 0
                new RigoDatiCalcoloSal()
                {
                    // Rows 0 to 8 follow the book types, and AddImportoLibro reaches them as the
                    // type's integer value minus one.
                    DescrizioneLibro = DefinizioneTipoLibro.D_LIBRETTOMISURE
                },
                // riga 1
                new RigoDatiCalcoloSal()
                {
                    DescrizioneLibro = DefinizioneTipoLibro.D_MANOOPERA
                },
                // riga 2
                new RigoDatiCalcoloSal()
                {
                    DescrizioneLibro = DefinizioneTipoLibro.D_MEZZIOPERA
                },
                  // riga 3
                new RigoDatiCalcoloSal()
                {
                    DescrizioneLibro = DefinizioneTipoLibro.D_MATERIALI
                },
                  // riga 4
                new RigoDatiCalcoloSal()
                {
                    DescrizioneLibro = DefinizioneTipoLibro.D_LISTADEIFERRI
                },
                  // riga 5
                new RigoDatiCalcoloSal()
                {
                    DescrizioneLibro = DefinizioneTipoLibro.D_LISTAFATTURE
                },
                  // riga 6
                new RigoDatiCalcoloSal()
                {
                    DescrizioneLibro = DefinizioneTipoLibro.D_MATERIALIPIEOPERA
                },
                  // riga 7
                new RigoDatiCalcoloSal()
                {
                    DescrizioneLibro = DefinizioneTipoLibro.D_RISERVEIMPRESA
                },
                  // riga 8
                new RigoDatiCalcoloSal()
                {
                    DescrizioneLibro = DefinizioneTipoLibro.D_OPERECORPO
                },
                  // riga 9
                new RigoDatiCalcoloSal()
                {
                    DescrizioneLibro = "Maggiorazione su Mano Opera/Fatture"
                },
                   // riga 10
                new RigoDatiCalcoloSal()
                {
                    DescrizioneLibro = "Importo Mano d'Opera Scorporata"
                },
                   // riga 11
                new RigoDatiCalcoloSal()
                {
                    DescrizioneLibro = "Totale Libri/Liste soggetto ad aum./rib. asta"
                },
                   // riga 12
                new RigoDatiCalcoloSal()
                {
                    DescrizioneLibro = "Totale Libri/Liste NON soggetto ad aum./rib. asta"
                },
                   // riga 13
                new RigoDatiCalcoloSal()
                {
                    DescrizioneLibro = "TOTALE LORDO LIBRI/LISTE"
                },
                   // riga 14
                new RigoDatiCalcoloSal()
                {
                    DescrizioneLibro = "Aumento/Ribasso d'Asta del " + _ptrLav.PtrFileDatiGeneraliLavoro.GetPercAuRibAsta().ToString() + " %"
                },
                   // riga 15
                new RigoDatiCalcoloSal()
                {
                    DescrizioneLibro = "Importo Totale Netto Lavori "
                },
                   // riga 16
                new RigoDatiCalcoloSal()
                {
                    DescrizioneLibro =  DefinizioneTipoLibro.D_MANOOPERA
                },
                   // riga 17
                new RigoDatiCalcoloSal()
                {
                    DescrizioneLibro =  DefinizioneTipoLibro.D_LISTAFATTURE
                },
                   // riga 18
                new RigoDatiCalcoloSal()
                {
                    DescrizioneLibro = "Importo Mano d'Opera Scorporata"
                },
                  // riga 19
                new RigoDatiCalcoloSal()
                {
                    DescrizioneLibro = "Importo Certificati Precedenti "
                },
                   // riga 20
                new RigoDatiCalcoloSal()
                {
                    DescrizioneLibro = "Importo Trattenute"
                },
                      // riga 21
                new RigoDatiCalcoloSal()
                {
                    DescrizioneLibro = "Importo Anticipazione"
                },
                      // riga 22
                new RigoDatiCalcoloSal()
                {
                    DescrizioneLibro = "Importo all'Impresa"
                },


            };
        }

        //-----------------------------------------------------------------
        public void MakeZero()
        {
            // Only amounts are reset here. Labels stay, so a percentage label written into row 21
            // by CalcolaAnticipazione is kept.
            foreach (RigoDatiCalcoloSal t in _vectDisplayCalcoloSal)
                t.MakeZeroImporti();
            _vectCalcoloAuRibAsta.Clear();
        }
        //-------------------
        public void AddImportoLibro(TipoLibro tLibretto,double v)
        {
            if (tLibretto == TipoLibro.MANOOPERA)
            {
                // Labour counted like the measurement book goes to its gross row and then through
                // the auction adjustment. Otherwise it is added straight to the net in row 15,
                // which CalcoloAumentoRibassoAsta later adds onto instead of overwriting.
                if (_ptrLav.ManoOperaComeLibrettoMisure)
                    _vectDisplayCalcoloSal[UtilityDialoghiVari.TipoLibroToInt(tLibretto) - 1].ImportoLordo += v;
                else
                    _vectDisplayCalcoloSal[15].Importo2 += v; // sottrae importo netto
            }
            else
                _vectDisplayCalcoloSal[UtilityDialoghiVari.TipoLibroToInt(tLibretto) - 1].ImportoLordo += v;
        }
        //------------------------------------------------------------------
        public void AddImportoSoggettoAuRibAsta(double v, double percAurRibaAsta)
        {
            // The amount always goes into the row 11 gross total, and it is also grouped by its
            // percentage below.
            _vectDisplayCalcoloSal[11].ImportoLordo += v;
            int i;
            int pos=-1;
            // The search compares percentages with exact double equality. For example, calls with
            // (1000, -10), (500, -10) and (200, 5) give two groups: -10 holding 1500 and 5 holding
            // 200.
            for (i = 0; i < _vectCalcoloAuRibAsta.Count; i++)
            {
                if (_vectCalcoloAuRibAsta[i].Sicurezza == percAurRibaAsta)
                {
                    pos = i;
                    break;
                }
            }
            // No group exists yet for this percentage, so a new one is appended and becomes the
            // target.
            if (pos == -1)
            {
                _vectCalcoloAuRibAsta.Add(new TotaleLibroSicurezza());
                pos = _vectCalcoloAuRibAsta.Count - 1;
                _vectCalcoloAuRibAsta[pos].Sicurezza = percAurRibaAsta;
            }
            _vectCalcoloAuRibAsta[pos].Netto += v; 
        }
        //-------------------------------------------------------
        public void AddImportoMaggiorazioneMOperaFatture(double v)
        {
            _vectDisplayCalcoloSal[9].ImportoLordo += v;
        }
        //-------------------------------------------------------------------
        public void AddImportoNONSoggettoAuRibAsta(double v1)
        {
            _vectDisplayCalcoloSal[12].ImportoLordo += v1;
        }
        //-----------------------------------------------------------------
        public void AddImportoTotaleLordoLavori(double v1)
        {
            // Row 13's second column is the base that CalcoloAumentoRibassoAsta later adds into
            // the net.
            _vectDisplayCalcoloSal[13].ImportoLordo += v1;
            _vectDisplayCalcoloSal[13].Importo2 += v1;
        }
        //------------------------
        public void CalcoloAumentoRibassoAsta()
        {
           ValoreArrotondato oddArr = new ValoreArrotondato();
            oddArr.SetNumeroCifreDecimali(2);
            double t = 0;
            foreach (TotaleLibroSicurezza tlr in _vectCalcoloAuRibAsta)
            {
                // Zero-percent groups add nothing. Each other group is rounded to two decimals
                // before summing, so t can differ from rounding the grand total. With the groups
                // above, 1500 × -10 / 100 = -150 and 200 × 5 / 100 = 10, so t = -140.
                if (tlr.Sicurezza != 0)
                {
                    oddArr.Arrotonda((tlr.Netto * tlr.Sicurezza) / 100);
                    t+=oddArr.ValoreArrotondatoDouble;
                }
             }
            // Row 14 is assigned, but row 15 accumulates, so a second call without MakeZero would
            // add row 13 and t into the net again.
            _vectDisplayCalcoloSal[14].Importo2=t;
            // Row 15 keeps the labour AddImportoLibro has already added as net.
            _vectDisplayCalcoloSal[15].Importo2 += _vectDisplayCalcoloSal[13].Importo2 + t;
        }
        //-------------------------------------------------------------------
        public void AddImportoNettoLavori(double v)
        {
            // Amounts added here go straight into the net and skip the auction adjustment.
            _vectDisplayCalcoloSal[15].Importo2 += v;
        }
        //--------------------------------------------------------------------
        public void AddImportoManoOperaScorporata(double v)
        {
            // When the flag is set, the separated labour goes to the gross column of row 10.
            // Otherwise it goes to row 18's second column.
            if (_ptrLav.AumentoRibassoAstaMOperaScorporata)
                _vectDisplayCalcoloSal[10].ImportoLordo += v;
            else
                _vectDisplayCalcoloSal[18].Importo2 += v; // non fa parte del netto   
        }
        //---------------------------
        public void CertificatiPrecedenti(int nSal)
        {
           // Resetting first makes nSal of 1 or less give zero, and keeps repeated calls from
           // accumulating.
           _vectDisplayCalcoloSal[19].Importo2 = 0;
           if (nSal > 1)
           {
               VettoreDatiSal vectSal = new VettoreDatiSal();
               vectSal.PtrLavoro = _ptrLav;
               // The SAL records are reloaded from file on every call.
               vectSal.CaricaSalDaFile();
                // Sums entries 1 to nSal - 1. For nSal = 3 that is entries 1 and 2, and entry 0 is
                // never added.
                for (int i = 1; i < nSal; i++)
                 _vectDisplayCalcoloSal[19].Importo2 += vectSal.VettoreSal[i].ImportoCertificato;
           }
        }
        //---------------------------------------
        public void CalcolaTrattenute(int nSal)
        {
            string vectEsclusione = "";
            string vectDescrizioneEsclusioni = "";
            DatiRitenuteSal dati = new DatiRitenuteSal();
            // The withholding settings for this SAL come back as two strings filled by reference,
            // and are handed to DatiRitenuteSal before computing.
            _ptrLav.PtrFileDatiGeneraliLavoro.GetDatiRitenute(nSal, ref vectEsclusione, ref vectDescrizioneEsclusioni);
            dati.AssegnaDatiRitenute(vectEsclusione, vectDescrizioneEsclusioni);
            // The base is the net in row 15, so this must run after CalcoloAumentoRibassoAsta and
            // after every addition to the net.
            _vectDisplayCalcoloSal[20].Importo2 = dati.CalcolaRitenute(_vectDisplayCalcoloSal[15].Importo2, _ptrLav.DecimaliValutaColonnaPrezziContabilita);
        }
        public void CalcolaAnticipazione(int nSal)
        {
            string vectEsclusione = "";
            string vectDescrizioneEsclusioni = "";
            DatiRitenuteSal dati = new DatiRitenuteSal();
            _ptrLav.PtrFileDatiGeneraliLavoro.GetDatiRitenute(nSal, ref vectEsclusione, ref vectDescrizioneEsclusioni);
            dati.AssegnaDatiRitenute(vectEsclusione, vectDescrizioneEsclusioni);
            // The label gets the percentage only when it is nonzero. Otherwise the label from
            // Alloca, or from an earlier call, stays.
            if (dati.AnticipazioneSuiLavorix100 != 0)
            {
                _vectDisplayCalcoloSal[21].DescrizioneLibro = "Importo Anticipazione del " + dati.AnticipazioneSuiLavorix100.ToString() + " %";
            }
            // Computed from the net in row 15, the contract amount and the currency decimals used
            // for accounting prices.
            _vectDisplayCalcoloSal[21].Importo2 = dati.CalcolaAnticipazione(_vectDisplayCalcoloSal[15].Importo2, _ptrLav.PtrFileDatiGeneraliLavoro.GetImportoContratto(), _ptrLav.DecimaliValutaColonnaPrezziContabilita);
        }
        //--------------------------
        public double CalcolaImportoImpresa()
        {
            // Amount to the company = net − previous certificates − withholdings − advance. For
            // example, 10000 − 4000 − 50 − 1000 = 4950. It is stored in row 22 and also returned.
            _vectDisplayCalcoloSal[22].Importo2 = _vectDisplayCalcoloSal[15].Importo2 - _vectDisplayCalcoloSal[19].Importo2 - _vectDisplayCalcoloSal[20].Importo2 - _vectDisplayCalcoloSal[21].Importo2  ;
            return _vectDisplayCalcoloSal[22].Importo2;
        }
    }
}
