/*
 * Drives the options dialog for printing the price-analysis tables. It fills the start and end
 * table pickers from a database query, shows the description of the picked table and builds the
 * report. The properties for the work, the analysis dialog and the shared virtual-print dialog
 * must be set before Alloca is called. Alloca sets the title and loads the start list. Choosing a
 * start table then rebuilds the end list through AggiornaElencoTabelleFine. AvviaStampa copies the
 * dialog state into a DatiOpzioniStampa, runs the chosen printing class behind a progress dialog,
 * and hands its records to a Stimulsoft report.
 */
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.ComponentModel;

using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.LookUp;


using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.ElencoPrezzi;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ComWin2016.Dialoghi;
using ComWin2016.Dialoghi.Stampe;
using Stimulsoft.Report;
using System;

namespace ComWin2016.GestoreDialoghi.Stampe
{
    class GestioneStampaAnalisiPrezzi
    {
        #region VARIABILI PRIVATE
        private Lavoro _ptrLav;
        /// <summary>
        /// Print options filled by AvviaStampa and passed to the printing class. The constructor
        /// creates them, and Alloca replaces them with a fresh instance.
        /// </summary>
        private DatiOpzioniStampa _opz;
        private DlgOpzioniStampaAnalisiPrezzi _ptrDlgOpzStAP;
        private DlgOpzioniStampeVirtual _dOpzStampeVirtual;
        /// <summary>
        /// Rows behind the start-table picker, holding every analysis table with its class,
        /// subdivision and two descriptions. AggiornaElencoTabelleInizio reloads them.
        /// </summary>
        private DataTable _vectTabelleInizio;
        /// <summary>
        /// Rows behind the end-table picker. They hold only the tables at or after the chosen start
        /// and are rebuilt by AggiornaElencoTabelleFine.
        /// </summary>
        private DataTable _vectTabelleFine;
        #endregion

        #region METODI PROPRIETA'
		/// <summary>
		/// These three references are null after construction and after DisposeDati. Alloca,
		/// AvviaStampa and the list loaders read them without checking, so the caller sets them
		/// first.
		/// </summary>
		public Lavoro PtrLavoro { get => _ptrLav; set => _ptrLav = value; }
		public DlgOpzioniStampaAnalisiPrezzi PtrDlgOpzioniStampaAP { get => _ptrDlgOpzStAP; set => _ptrDlgOpzStAP = value; }
		public DlgOpzioniStampeVirtual PtrDlgOpzioniStampeVirtual { get => _dOpzStampeVirtual; set => _dOpzStampeVirtual = value; }
		#endregion

		#region METODI PUBBLICI
		/***********************************/
		public GestioneStampaAnalisiPrezzi()
        {
            // Init nulls every field first. Only the two tables and the options then get real
            // objects, so the work and the dialogs stay null until their properties are assigned.
            Init();
            _vectTabelleInizio = new DataTable();
            _vectTabelleFine = new DataTable();
            _opz = new DatiOpzioniStampa();
        }
        private void Init()
        {
            _ptrLav = null;
            _ptrDlgOpzStAP = null;
            _dOpzStampeVirtual = null;
            _opz = null;
            _vectTabelleInizio = null;
            _vectTabelleFine = null;
        }
        /***********************************/
        private void AggiornaElencoTabelleInizio()
        {
            _vectTabelleInizio.Clear();
            // The columns are, in order: the "short class..subdivision" key shown in the pickers,
            // the class, the subdivision, the class-level description (subdivision 0) and the
            // subdivision's own description. DisplayArticolo reads the class-level description by
            // position 3.
            string sql = "Select (dt5c.ClasseBreve || '..' || dt5c.Suddivisione1) as CONCATENATION,tap.ClasseArticolo,tap.Suddivisione1,dt5d.DESCRIZIONEQRY,dt5d2.DESCRIZIONEQRY ";
            sql += " From TabelleAp tap, Dt5Des dt5d, Dt5Des dt5d2, Dt5Cla dt5c  ";
            sql += " Where dt5c.ClasseLunga=tap.ClasseArticolo And dt5c.Suddivisione1=tap.Suddivisione1 And  ";
            sql += " dt5d.ClasseLunga=tap.ClasseArticolo And dt5d.Suddivisione1=0 And  ";
            sql += " dt5d2.ClasseLunga=tap.ClasseArticolo And dt5d2.Suddivisione1=tap.Suddivisione1  ";
            sql += " Order By tap.ClasseArticolo,tap.Suddivisione1 ";
            PtrLavoro.PtrMagazzino.PtrFileDt5Cla.GetDataAdapterConnect(sql, _vectTabelleInizio);
            // The join can return the same class and subdivision more than once, and it can also
            // return a subdivision-0 row next to real subdivisions. Both are pruned before the
            // table is bound.
            this.EliminaDoppioni(_vectTabelleInizio);
            this.PtrDlgOpzioniStampaAP.lookUpEdDaTabella.ItemsSource = _vectTabelleInizio.DefaultView;
            this.PtrDlgOpzioniStampaAP.lookUpEdDaTabella.DisplayMember = "CONCATENATION";
            this.PtrDlgOpzioniStampaAP.lookUpEdDaTabella.ValueMember = "CONCATENATION";
        }
        /********************************/
        private void EliminaDoppioni(DataTable table)
        {
            // Elimina i valori doppi
            if (table.Rows.Count > 1)
            {
                // The loop starts at -1 so that the first increment gives row 0. After a removal,
                // i-- makes the next pass test the same position against its new neighbour.
                int i = -1;
                do
                {
                    i++;
                    if (i < table.Rows.Count - 1)
                    {
                        // Rows arrive sorted by class and subdivision, so duplicates are adjacent.
                        // The second copy is removed. For example, A/1, A/1 becomes A/1.
                        if (string.Compare(table.Rows[i]["CLASSEARTICOLO"].ToString(), table.Rows[i + 1]["CLASSEARTICOLO"].ToString()) == 0 && Convert.ToInt32(table.Rows[i]["SUDDIVISIONE1"]) == Convert.ToInt32(table.Rows[i + 1]["SUDDIVISIONE1"]))
                        {
                            table.Rows.RemoveAt(i + 1);
                            i--;
                        }
                        else if (string.Compare(table.Rows[i]["CLASSEARTICOLO"].ToString(), table.Rows[i + 1]["CLASSEARTICOLO"].ToString()) == 0 && Convert.ToInt32(table.Rows[i]["SUDDIVISIONE1"]) != Convert.ToInt32(table.Rows[i + 1]["SUDDIVISIONE1"]) && Convert.ToInt32(table.Rows[i]["SUDDIVISIONE1"]) == 0 && Convert.ToInt32(table.Rows[i + 1]["SUDDIVISIONE1"]) != 0)
                        {
                            // When the same class is followed by a non-zero subdivision, the
                            // subdivision-0 row is removed. For example, A/0, A/1, B/0 becomes
                            // A/1, B/0, because after the removal i returns to -1 and row 0 is
                            // rechecked.
                            table.Rows.RemoveAt(i);
                            i--;
                        }
                    }
                }
                while (!(i >= table.Rows.Count - 1));
                // Elimina i valori ripetuti nella colonna DESCRIZIONE
                foreach(DataRow xrow in table.Rows)
                {
                    // The code reads the second selected DESCRIZIONEQRY as DESCRIZIONEQRY1. When
                    // it repeats the class description, it is blanked so the text is not shown
                    // twice. This pass only runs when the table has at least two rows.
                    if (string.Compare(xrow["DESCRIZIONEQRY"].ToString(), xrow["DESCRIZIONEQRY1"].ToString()) == 0)
                    {
                        xrow["DESCRIZIONEQRY1"] = "";
                    }
                }
            }
        }
        /***********************************/
        public void Alloca()
        {
            _opz = new DatiOpzioniStampa();
            this.PtrDlgOpzioniStampeVirtual.chkBoxSenzaPrz.Visibility = Visibility.Hidden;
            this.PtrDlgOpzioniStampeVirtual.chkBoxPercManoOpera.Visibility = Visibility.Hidden;
            this.PtrDlgOpzioniStampeVirtual.chkBoxPrzSicurezza.Visibility = Visibility.Hidden;
            // The work stores the price column one-based, while the list box index is zero-based.
            // Column 2 selects index 1, and AvviaStampa adds the 1 back.
            this.PtrDlgOpzioniStampeVirtual.lstBoxEditNPrzStampa.SelectedIndex = PtrLavoro.ColonnaPrezziComputoMetrico - 1;
            // The title depends on which radio button is checked. The start list is loaded last,
            // because it needs the work's database.
            TitoloStampa();
            AggiornaElencoTabelleInizio();
        }
        /***********************************/
        public void DisposeDati()
        {
            // The shared virtual-print dialog releases its own data first.
            this.PtrDlgOpzioniStampeVirtual.DisposeDati();
            _vectTabelleInizio.Dispose();
            _vectTabelleFine.Dispose();
            // After the tables are disposed, Init leaves every field null, including the
            // references set through the properties.
            Init();
        }
        /***********************************/
        public void TitoloStampa()
        {
            // IsChecked is nullable, and the cast throws if it is null. Any choice other than
            // elementary items gets the tables title.
            if ((bool)(this.PtrDlgOpzioniStampaAP.rdBtnVociElem.IsChecked))
            {
                this.PtrDlgOpzioniStampeVirtual.txtEditTitoloStampa.Text = "VOCI ELEMENTARI UTILIZZATE";
                return;
            }
            this.PtrDlgOpzioniStampeVirtual.txtEditTitoloStampa.Text = "TABELLE DELL'ANALISI DEI PREZZI";
        }
        /***********************************/
        public void EnabledOpzioniEstremiRegistrazioni(bool enable)
        {
            // Enables or disables both range pickers together, so the start and end bounds are
            // always in the same state.
            this.PtrDlgOpzioniStampaAP.lookUpEdDaTabella.IsEnabled = enable;
            this.PtrDlgOpzioniStampaAP.lookUpEdATabella.IsEnabled = enable;
        }
        /***********************************/
        public void DisplayArticolo(LookUpEdit ptrLook, TextBlock ptrTxtBlock, bool fine)
        {
            // The flag chooses which picker's rows are searched: false means the start list and
            // true means the end list.
            DataTable _appoTable;
            if (!fine)
            {
                _appoTable = _vectTabelleInizio;
            }
            else
            {
                _appoTable = _vectTabelleFine;
            }
            ptrTxtBlock.Text = "";
            if (!string.IsNullOrEmpty(ptrLook.Text))
            {
                // Matches the picker text against the concatenated key. Text that is in no row
                // leaves the block empty.
                var query = _appoTable.AsEnumerable().Where(myRow => myRow.Field<string>("Concatenation") == ptrLook.Text);
                if (query != null && query.Any())
                {
                    var viewQuery = query.AsDataView();
                    // viewQuery[0] is read only when at least one row matches; text typed into the
                    // picker that is in no row leaves the description empty.
                    ptrTxtBlock.Text = viewQuery[0][3].ToString();
                }
            }
        }
        /***********************************/
        public void AggiornaElencoTabelleFine()
        {
            // Nothing is rebuilt until a start table is chosen, so the end list keeps its previous
            // rows.
            if (!string.IsNullOrEmpty(this.PtrDlgOpzioniStampaAP.lookUpEdDaTabella.Text))
            {
                _vectTabelleFine.Clear();
                ClasseArticolo ft = new ClasseArticolo();
                // ClasseArticolo turns the picker text into its long class form, which is used in
                // the lower bound below.
                ft.Assign(this.PtrDlgOpzioniStampaAP.lookUpEdDaTabella.Text);
                string sql = "Select (dt5c.ClasseBreve || '..' || dt5c.Suddivisione1) As CONCATENATION,tap.ClasseArticolo,tap.Suddivisione1,dt5d.DESCRIZIONEQRY,dt5d2.DESCRIZIONEQRY ";
                sql += " From TabelleAp tap, Dt5Des dt5d, Dt5Des dt5d2, Dt5Cla dt5c  ";
                sql += " Where dt5c.ClasseLunga=tap.ClasseArticolo And dt5c.Suddivisione1=tap.Suddivisione1 And  ";
                sql += " dt5d.ClasseLunga=tap.ClasseArticolo And dt5d.Suddivisione1=0 And  ";
                sql += " dt5d2.ClasseLunga=tap.ClasseArticolo And dt5d2.Suddivisione1=tap.Suddivisione1  ";
                // This lower bound compares strings, not numbers. Only tables whose
                // "class..subdivision" text sorts at or after the start are kept. Single quotes
                // are doubled and a null value becomes an empty string.
                sql += " And (tap.ClasseArticolo || '..' || tap.Suddivisione1)>='" + (ft.ClasseLungaConSuddivisione ?? "").Replace("'", "''") + "'";
                sql += " Order By tap.ClasseArticolo,tap.Suddivisione1 ";
                PtrLavoro.PtrMagazzino.PtrFileDt5Cla.GetDataAdapterConnect(sql, _vectTabelleFine);
                EliminaDoppioni(_vectTabelleFine);
                PtrDlgOpzioniStampaAP.lookUpEdATabella.ItemsSource = _vectTabelleFine.DefaultView;
                PtrDlgOpzioniStampaAP.lookUpEdATabella.DisplayMember = "CONCATENATION";
                PtrDlgOpzioniStampaAP.lookUpEdATabella.ValueMember = "CONCATENATION";
            }
        }
        /***********************************/
        public void AvviaStampa()
        {
            // Convert.ToInt32 throws on non-numeric text. The same spin edit also feeds
            // NumeroPaginaInizioStampa below.
            _opz.NumeroPaginaIniziale = Convert.ToInt32(PtrDlgOpzioniStampeVirtual.spinEditNPaginaInizioStampa.Text);
            _opz.StampaSoloDescrizioneBreve = (bool)PtrDlgOpzioniStampeVirtual.chkBoxSoloDescrBreve.IsChecked;
            _opz.StampaDescrizioneBreveCompleta = (bool)PtrDlgOpzioniStampeVirtual.chkBoxDescrBreveCompleta.IsChecked;
            _opz.NumeroRigheDescrizione = Convert.ToInt32(PtrDlgOpzioniStampeVirtual.spinEditNRigheArticolo.Text);
            _opz.StampaPrezziSicurezza = (bool)PtrDlgOpzioniStampeVirtual.chkBoxPrzSicurezza.IsChecked;
            _opz.StampaPercentualeManoOpera = (bool)PtrDlgOpzioniStampeVirtual.chkBoxPercManoOpera.IsChecked;
            _opz.StampaSenzaPrezzi = (bool)PtrDlgOpzioniStampeVirtual.chkBoxSenzaPrz.IsChecked;
            _opz.StampaCompleta = (bool)PtrDlgOpzioniStampeVirtual.chkBoxStampaCompleta.IsChecked;
            _opz.NumeroPaginaInizioStampa = Convert.ToInt32(PtrDlgOpzioniStampeVirtual.spinEditNPaginaInizioStampa.Text);
            _opz.ColonnaPrezziStampa = (int)(this.PtrDlgOpzioniStampeVirtual.lstBoxEditNPrzStampa.SelectedIndex) + 1;
            _opz.TitoloStampa = this.PtrDlgOpzioniStampeVirtual.txtEditTitoloStampa.Text;
            _opz.NomeFileLavoro = PtrLavoro.NomeLavoro;
            // A partial print uses the two picker texts as the range. A complete print takes the
            // first and last tables stored in the work's analysis-table file.
            if (!_opz.StampaCompleta)
            {
                _opz.ClasseArticoloIniziale.Assign(this.PtrDlgOpzioniStampaAP.lookUpEdDaTabella.Text);
                _opz.ClasseArticoloFinale.Assign(this.PtrDlgOpzioniStampaAP.lookUpEdATabella.Text);
            }
            else
            {
                _opz.ClasseArticoloIniziale.Assign(PtrLavoro.PtrMagazzino.PtrFileTabelleAP.PrimaTabella());
                _opz.ClasseArticoloFinale.Assign(PtrLavoro.PtrMagazzino.PtrFileTabelleAP.UltimaTabella());
            }
            // NumeroSal is reused here as a print-mode code: 1 for the normal table, 2 for the
            // exploded table and 3 for the elementary items.
            if ((bool)PtrDlgOpzioniStampaAP.rdBtnTabNormale.IsChecked)
            {
                _opz.NumeroSal = 1;
            }
            else if ((bool)PtrDlgOpzioniStampaAP.rdBtnTabEsplosa.IsChecked)
            {
                _opz.NumeroSal = 2;
            }
            else if ((bool)PtrDlgOpzioniStampaAP.rdBtnVociElem.IsChecked)
            {
                _opz.NumeroSal = 3;
            }
            // Mode 2 only shows a notice and returns, so no report is prepared for it.
            if (_opz.NumeroSal == 2)
            {
                DXMessageBox.Show("Da implementare !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            // Stampa normale o Virtuale/WEB
            bool ret = false;
            Calcoli.Stampe.Libri.StampaLibriVirtuale st = null;
            // The lambda runs with the progress dialog's BackgroundWorker. It assigns st and ret
            // through the closure, and both are read after Execute returns.
            ElreDex.ProgressDialog.ProgressDialog.Execute(null,"Preparazione dei dati per la stampa",(BackgroundWorker bw) =>
            {
                if (_opz.NumeroSal == 1)
                {
                    st = new Calcoli.Stampe.AP.StampaTabelleAP();
                }
                else if(_opz.NumeroSal == 3)
                {
                    st = new Calcoli.Stampe.AP.StampaVociElementariUtilizzateAP();
                }
                // The worker is passed on so that the printing class can report progress to the
                // dialog's sub-label.
                st.PTRWorker = bw;
                st.PtrLavoro = PtrLavoro;
                st.OpzioniStampa = _opz;
                ret = st.Stampa();
                // The printing class releases its working data. VectRecordsStampa is still read
                // afterwards to feed the report.
                st.DisposeDati();
            } , ElreDex.ProgressDialog.ProgressDialogSettings.WithSubLabel);
            if (ret)
            {
                // Any previous report held by the virtual-print dialog is released before a new
                // StiReport replaces it.
                this.PtrDlgOpzioniStampeVirtual.DisposeDati();
                this.PtrDlgOpzioniStampeVirtual.PtrReportStimulSw = new StiReport();
                // The layout file follows the same radio choice as the printing class. Mode 1 uses
                // TabellaAP and mode 3 uses ElencoVociElementari.
                if (PtrDlgOpzioniStampaAP.rdBtnTabNormale.IsChecked.Value)
                    this.PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + @"AP\TabellaAP.mrt");
                else if (PtrDlgOpzioniStampaAP.rdBtnVociElem.IsChecked.Value)
                    this.PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + @"AP\ElencoVociElementari.mrt");
                // The records are registered under category "DatiStampa" with the name "Ap", which
                // the report template uses to reach them.
                this.PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.RegBusinessObject("DatiStampa", "Ap", st.VectRecordsStampa);
                this.PtrDlgOpzioniStampeVirtual.Print();
            }
        }
        #endregion
    }
}
