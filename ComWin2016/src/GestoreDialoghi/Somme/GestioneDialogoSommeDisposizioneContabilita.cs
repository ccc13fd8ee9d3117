/*
 * Prepares, loads and saves the sums-at-disposal dialog of the accounting stage. The base manager
 * is built with a null dialog, and this class keeps its own DlgSommeDisposizioneContabilita.
 * DisplayImportiTotali rebuilds two lists from the job's general-data file:
 * VectDisplayImportiTotali, the totals grid ending with the LA, IC and TL rows, and
 * VectImpoIniziali, code and amount pairs. FileToForm loads editable rows from
 * FileSommeDisposizione02 into VectInputRighi and binds them to the grid, and FormToFile writes
 * them back. Formula re-evaluation then refreshes the grid and the overall total, which
 * AggiornaTotali computes from the last totals row.
 */
using System.Data;

using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Perizia;
using ComWin2016.Dialoghi.Somme;
using ComWin2016.Files.ABase;

namespace ComWin2016.GestoreDialoghi.Somme
{
    class GestioneDialogoSommeDisposizioneContabilita : GestioneDialogoSommeDisposizioneComputo
    {
        private DlgSommeDisposizioneContabilita _ptrDlgSommeDisposizioneContabilita;
        /// <summary>
        /// Working amounts for three groups (works, gross labour, safety charges). Rows 0 to 2 of
        /// each group come from the AMisura, ACorpo and InEconomia getters, and row 3 holds their
        /// sum.
        /// </summary>
        private GruppoImporti _grpImporti;

        /// <summary>
        /// Passes null as the base dialog; every grid and text update shown here goes through
        /// _ptrDlgSommeDisposizioneContabilita instead.
        /// </summary>
        public GestioneDialogoSommeDisposizioneContabilita(DlgSommeDisposizioneContabilita ptrD,
                                                           Lavoro ptrL)
            : base(null, ptrL)
        {
            _ptrDlgSommeDisposizioneContabilita = ptrD;
            _grpImporti = new GruppoImporti();
        }


        /// <summary>
        /// Clears and rebuilds both totals lists on each call, so repeated calls do not accumulate
        /// rows. In the display list each group shows its detail rows in Importo1 and its subtotal
        /// in Importo2. Only the final LA, IC and TL rows also fill Importo3, which AggiornaTotali
        /// reads.
        /// </summary>
        private void InitVettoreImportiIniziali()
        {
            int n, i = 0, j = -1;
            double imTBG = 0;
            double imCalcolato = 0d;
            FileDatiGeneraliLavoro file = PtrLavoro.PtrFileDatiGeneraliLavoro;

            _grpImporti.InizializzaRighi(false);

            // elaborazione colonne
            _grpImporti.VectRighiLavori[0].Importo = file.GetImportoLavoriAMisura();
            _grpImporti.VectRighiLavori[1].Importo = file.GetImportoLavoriACorpo();
            _grpImporti.VectRighiLavori[2].Importo = file.GetImportoLavoriInEconomia();
            // Row 3 becomes the sum of rows 0 to 2. The works and labour subtotals also get a
            // fixed caption, while the safety subtotal keeps the caption it already had.
            _grpImporti.VectRighiLavori[3].Importo = (_grpImporti.VectRighiLavori[0].Importo +
                                                      _grpImporti.VectRighiLavori[1].Importo +
                                                      _grpImporti.VectRighiLavori[2].Importo);
            _grpImporti.VectRighiLavori[3].Descrizione = "IMPORTO DEI LAVORI - ( BG )";

            _grpImporti.VectRighiManoOperaLordo[0].Importo = file.GetImportoManoOperaLordoLavoriAMisura();
            _grpImporti.VectRighiManoOperaLordo[1].Importo = file.GetImportoManoOperaLordoLavoriACorpo();
            _grpImporti.VectRighiManoOperaLordo[2].Importo = file.GetImportoManoOperaLordoLavoriInEconomia();
            _grpImporti.VectRighiManoOperaLordo[3].Importo = (_grpImporti.VectRighiManoOperaLordo[0].Importo +
                                                              _grpImporti.VectRighiManoOperaLordo[1].Importo +
                                                              _grpImporti.VectRighiManoOperaLordo[2].Importo);
            _grpImporti.VectRighiManoOperaLordo[3].Descrizione = "IMPORTO DELLA MANO D'OPERA - ( MG )";

            _grpImporti.VectRighiSicurezza[0].Importo = file.GetImportoOneriSicurezzaLavoriAMisura();
            _grpImporti.VectRighiSicurezza[1].Importo = file.GetImportoOneriSicurezzaLavoriACorpo();
            _grpImporti.VectRighiSicurezza[2].Importo = file.GetImportoOneriSicurezzaLavoriInEconomia();
            _grpImporti.VectRighiSicurezza[3].Importo = (_grpImporti.VectRighiSicurezza[0].Importo +
                                                         _grpImporti.VectRighiSicurezza[1].Importo +
                                                         _grpImporti.VectRighiSicurezza[2].Importo);

            int nColContabilita = PtrLavoro.ColonnaPrezziContabilita;

            VectImpoIniziali.Clear();
            // The bound is inclusive, so this allocates NumeroRigheVettori * 15 + 2 blank entries.
            // For example, 4 gives 62 entries.
            for (n = 0; n <= _grpImporti.NumeroRigheVettori * 15 + 1; n++)
            {
                VectImpoIniziali.Add(new RigoImportiTotaliSomme());
            }

            // j starts at -1 and is pre-incremented, so the first code lands in slot 0. Slots then
            // follow this order: works rows, labour rows, MN, safety rows, PS, LA, IC, TL.
            for (i = 0; i <= _grpImporti.VectRighiLavori.Count - 1; i++)
            {
                j++;
                VectImpoIniziali[j].Codice = _grpImporti.VectRighiLavori[i].Codice;
                VectImpoIniziali[j].Importo = _grpImporti.VectRighiLavori[i].Importo;
                imTBG += _grpImporti.VectRighiLavori[i].Importo;
            }

            double imMn = 0d;
            for (i = 0; i <= _grpImporti.VectRighiManoOperaLordo.Count - 1; i++)
            {
                j++;
                VectImpoIniziali[j].Codice = _grpImporti.VectRighiManoOperaLordo[i].Codice;
                VectImpoIniziali[j].Importo = _grpImporti.VectRighiManoOperaLordo[i].Importo;
                // Unlike imTBG, imMn skips row 3, which already holds the subtotal, so "MN" gets
                // the labour amount of rows 0 to 2 only.
                if (i < _grpImporti.VectRighiManoOperaLordo.Count - 1)
                {
                    imMn += _grpImporti.VectRighiManoOperaLordo[i].Importo;
                }
            }

            j++;
            VectImpoIniziali[j].Codice = "MN";
            VectImpoIniziali[j].Importo = imMn;

            double impoOneriSic = 0d;
            for (i = 0; i <= _grpImporti.VectRighiSicurezza.Count - 1; i++)
            {
                j++;
                VectImpoIniziali[j].Codice = _grpImporti.VectRighiSicurezza[i].Codice;
                VectImpoIniziali[j].Importo = _grpImporti.VectRighiSicurezza[i].Importo;

                impoOneriSic += _grpImporti.VectRighiSicurezza[i].Importo;
            }

            j++;
            VectImpoIniziali[j].Codice = "PS";
            VectImpoIniziali[j].Importo = impoOneriSic;

            // The last slot is labelled LA in advance, whatever position j reaches later.
            VectImpoIniziali[VectImpoIniziali.Count - 1].Codice = "LA";

            // The display list is built top to bottom. For each group, rows before the last go
            // into Importo1, and the last (subtotal) row goes into Importo2, which feeds the
            // running contract total imCalcolato.
            VectDisplayImportiTotali.Clear();

            // lavori
            for (i = 0; i < _grpImporti.VectRighiLavori.Count - 1; i++)
            {
                VectDisplayImportiTotali.Add(new DatiFileSommeDisposizione());
                VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Descrizione = _grpImporti.VectRighiLavori[i].Descrizione;
                VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Importo1 = _grpImporti.VectRighiLavori[i].Importo;
            }
            VectDisplayImportiTotali.Add(new DatiFileSommeDisposizione());
            VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Descrizione = _grpImporti.VectRighiLavori[_grpImporti.VectRighiLavori.Count - 1].Descrizione;
            VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Importo2 = _grpImporti.VectRighiLavori[_grpImporti.VectRighiLavori.Count - 1].Importo;
            // imCalcolato starts from the works subtotal BG.
            imCalcolato = VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Importo2;

            // mano d'opera scorporata prima dell'aumento/ribasso d'asta
            if (PtrLavoro.AumentoRibassoAstaMOperaScorporata)
            {
                // When AumentoRibassoAstaMOperaScorporata is set, the labour rows come before the
                // auction row, otherwise after it. Either way the labour subtotal is added once to
                // imCalcolato, so only the row order differs.
                for (i = 0; i < _grpImporti.VectRighiManoOperaLordo.Count - 1; i++)
                {
                    VectDisplayImportiTotali.Add(new DatiFileSommeDisposizione());
                    VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Descrizione = _grpImporti.VectRighiManoOperaLordo[i].Descrizione;
                    VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Importo1 = _grpImporti.VectRighiManoOperaLordo[i].Importo;
                }
                VectDisplayImportiTotali.Add(new DatiFileSommeDisposizione());
                VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Descrizione = _grpImporti.VectRighiManoOperaLordo[_grpImporti.VectRighiManoOperaLordo.Count - 1].Descrizione;
                VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Importo2 = _grpImporti.VectRighiManoOperaLordo[_grpImporti.VectRighiManoOperaLordo.Count - 1].Importo;
                imCalcolato += VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Importo2;
            }

            // aumento/ribasso d'asta
            VectDisplayImportiTotali.Add(new DatiFileSommeDisposizione());
            // The caption follows the sign of the percentage: positive gives Aumento, negative
            // gives Ribasso, zero gives the combined caption. The amount is written only when
            // non-zero, so a zero amount leaves Importo2 at its default.
            if (file.GetPercAuRibAsta() > 0d)
            {
                VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Descrizione = "Aumento d'asta";
            }
            else if (file.GetPercAuRibAsta() < 0d)
            {
                VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Descrizione = "Ribasso d'asta";
            }
            else
            {
                VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Descrizione = "Aumento/Ribasso d'asta";
            }
            double imAuRibAsta = file.GetImportoAuRibAsta();
            if (imAuRibAsta != 0d)
            {
                VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Importo2 = imAuRibAsta;
            }

            // mano d'opera dopo l'aumento/ribasso d'asta
            if (!PtrLavoro.AumentoRibassoAstaMOperaScorporata)
            {
                for (i = 0; i < _grpImporti.VectRighiManoOperaLordo.Count - 1; i++)
                {
                    VectDisplayImportiTotali.Add(new DatiFileSommeDisposizione());
                    VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Descrizione = _grpImporti.VectRighiManoOperaLordo[i].Descrizione;
                    VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Importo1 = _grpImporti.VectRighiManoOperaLordo[i].Importo;
                }
                VectDisplayImportiTotali.Add(new DatiFileSommeDisposizione());
                VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Descrizione = _grpImporti.VectRighiManoOperaLordo[_grpImporti.VectRighiManoOperaLordo.Count - 1].Descrizione;
                VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Importo2 = _grpImporti.VectRighiManoOperaLordo[_grpImporti.VectRighiManoOperaLordo.Count - 1].Importo;
                imCalcolato += VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Importo2;
            }

            // oneri della sicurezza
            for (i = 0; i < _grpImporti.VectRighiSicurezza.Count - 1; i++)
            {
                VectDisplayImportiTotali.Add(new DatiFileSommeDisposizione());
                VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Descrizione = _grpImporti.VectRighiSicurezza[i].Descrizione;
                VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Importo1 = _grpImporti.VectRighiSicurezza[i].Importo;
            }
            // LA is computed as BG + MG + auction amount + safety subtotal. Example: BG 100,000,
            // MG 20,000, auction -10,000 and safety 5,000 give 115,000.
            imCalcolato += imAuRibAsta;
            VectDisplayImportiTotali.Add(new DatiFileSommeDisposizione());
            VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Descrizione = _grpImporti.VectRighiSicurezza[_grpImporti.VectRighiSicurezza.Count - 1].Descrizione;
            VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Importo2 = _grpImporti.VectRighiSicurezza[_grpImporti.VectRighiSicurezza.Count - 1].Importo;
            imCalcolato += VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Importo2;

            VectDisplayImportiTotali.Add(new DatiFileSommeDisposizione());
            VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Descrizione = "IMPORTO DI CONTRATTO CALCOLATO - (LA)";
            VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Importo2 = imCalcolato;
            VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Importo3 = imCalcolato;
            // j continues after PS, so LA, IC and TL fill the next three slots.
            j++;
            VectImpoIniziali[j].Codice = "LA";
            VectImpoIniziali[j].Importo = imCalcolato;

            VectDisplayImportiTotali.Add(new DatiFileSommeDisposizione());
            VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Descrizione = "IMPORTO DI CONTRATTO EFFETTIVO - (IC)";
            // IC is read from the file rather than computed, so it can differ from the LA row
            // shown just above it.
            VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Importo2 = file.GetImportoContratto();
            VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Importo3 = file.GetImportoContratto();
            j++;
            VectImpoIniziali[j].Codice = "IC";
            VectImpoIniziali[j].Importo = file.GetImportoContratto();

            // perizie
            VectImportiGeneraliPerizia vectPerizie = new VectImportiGeneraliPerizia();
            // The file is assigned, then loaded, then recalculated, all before
            // ImportoTotalePerizie is read for TL.
            vectPerizie.PtrFileDatiGeneraliLavoro = file;
            vectPerizie.CaricaDatiDaFile();
            vectPerizie.Ricalcola();

            VectDisplayImportiTotali.Add(new DatiFileSommeDisposizione());
            VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Descrizione = "TOTALE LAVORI APPALTATI - (TL)";
            // TL is IC plus the perizie total; for example IC 115,000 and perizie 8,000 give
            // 123,000. The same value is copied to Importo3 and to the TL slot of
            // VectImpoIniziali.
            VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Importo2 = file.GetImportoContratto() + vectPerizie.ImportoTotalePerizie;
            VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Importo3 = VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Importo2;
            j++;
            VectImpoIniziali[j].Codice = "TL";
            VectImpoIniziali[j].Importo = VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Importo2;
        }


        private void AggiornaTotali()
        {
            double imTotale = 0d;

            // Starts from Importo3 of the last display row, which InitVettoreImportiIniziali sets
            // to TL, then adds each input row's Importo3. The display list must not be empty:
            // before DisplayImportiTotali has run, Count - 1 is -1 and the indexer throws.
            // Example: TL 123,000 plus rows of 15,000 and 5,000 shows 143,000.00, formatted in the
            // current culture.
            imTotale = VectDisplayImportiTotali[VectDisplayImportiTotali.Count - 1].Importo3;
            foreach (DatiFileSommeDisposizione file in VectInputRighi)
            {
                imTotale += file.Importo3;
            }
            _ptrDlgSommeDisposizioneContabilita.txtBlockITotaleProgetto.Text = imTotale.ToString("n2");
        }


        /// <summary>
        /// Re-evaluates every input row, then refreshes the whole grid once and recomputes the
        /// total.
        /// </summary>
        protected override void RielaboraFormuleRigheInput()
        {
            for (int n = 0; n < VectInputRighi.Count; n++)
            {
                ElaboraFormula(n);
            }
            _ptrDlgSommeDisposizioneContabilita.gridCtrlElencoSomme.RefreshData();
            AggiornaTotali();
        }


        public override void DisplayImportiTotali()
        {
            // The totals are rebuilt before binding, so the grid shows values freshly read from
            // the job's general-data file.
            InitVettoreImportiIniziali();
            _ptrDlgSommeDisposizioneContabilita.gridCtrlElencoITotali.ItemsSource = VectDisplayImportiTotali;
        }


        public override void FileToForm()
        {
            FileSommeDisposizione02 file = PtrLavoro.PtrFileSommeDisposizioneRcl;
            DataTable tabellaAppoggio = new DataTable();
            // With invariant culture on the table, its string comparisons do not depend on the
            // user's locale.
            tabellaAppoggio.Locale = System.Globalization.CultureInfo.InvariantCulture;

            // The adapter is created on the default query and used as index 0. It is released with
            // DisposeDataAdapterNOTransaction(0, true) after all rows are read.
            file.AddSQLiteDataAdapterNOTransaction(file.StringaQueryDefault);
            file.VectDataAdapter[0].Fill(tabellaAppoggio);

            // Each table row is decoded by LeggiRecordNOTransaction into a new object appended to
            // VectInputRighi.
            foreach (DataRow dRow in tabellaAppoggio.Rows)
            {
                VectInputRighi.Add(new DatiFileSommeDisposizione());
                file.LeggiRecordNOTransaction(VectInputRighi[VectInputRighi.Count - 1], dRow);
            }
            file.DisposeDataAdapterNOTransaction(0, true);
            tabellaAppoggio.Dispose();
            tabellaAppoggio = null;

            // An empty result still yields one editable row, numbered 1 with field code C3, so the
            // grid always has a row.
            if (VectInputRighi.Count == 0)
            {
                VectInputRighi.Add(new DatiFileSommeDisposizione());
                VectInputRighi[0].NProgressivo = 1;
                VectInputRighi[0].CodiceCampo = "C3";
            }

            _ptrDlgSommeDisposizioneContabilita.gridCtrlElencoSomme.ItemsSource = VectInputRighi;
            // Adds sum footers for the three amount columns, shown with two decimals.
            _ptrDlgSommeDisposizioneContabilita.gridCtrlElencoSomme.TotalSummary.Add(DevExpress.Data.SummaryItemType.Sum, "Importo1").DisplayFormat = "{0:n2}";
            _ptrDlgSommeDisposizioneContabilita.gridCtrlElencoSomme.TotalSummary.Add(DevExpress.Data.SummaryItemType.Sum, "Importo2").DisplayFormat = "{0:n2}";
            _ptrDlgSommeDisposizioneContabilita.gridCtrlElencoSomme.TotalSummary.Add(DevExpress.Data.SummaryItemType.Sum, "Importo3").DisplayFormat = "{0:n2}";
            AggiornaTotali();
        }


        public override void FormToFile()
        {
            FileSommeDisposizione02 file = PtrLavoro.PtrFileSommeDisposizioneRcl;
            // Delete runs before the append loop, and each row is then written with
            // ScriviRecordAppend in VectInputRighi order.
            file.Delete("");

            foreach (DatiFileSommeDisposizione item in VectInputRighi)
            {
                file.ScriviRecordAppend(item);
            }
        }


        /// <param name="nRigaAttuale"></param>
        public override void ElaboraFormulaRigo(int nRigaAttuale)
        {
            // -1 selects every input row for re-evaluation. Otherwise only row nRigaAttuale is
            // evaluated, and that row is refreshed only when ElaboraFormula returns true.
            if (nRigaAttuale != -1)
            {
                if (ElaboraFormula(nRigaAttuale) == true)
                {
                    _ptrDlgSommeDisposizioneContabilita.gridCtrlElencoSomme.RefreshRow(nRigaAttuale);
                }
            }
            else
            {
                RielaboraFormuleRigheInput();
                _ptrDlgSommeDisposizioneContabilita.gridCtrlElencoSomme.RefreshData();
            }
        }
    }
}
