/*
 * Lets the user open another job, browse the main rows of its price list and drag a whole article,
 * or one of its subdivisions, out of this page. Choosing a job rebuilds the Lavoro object and
 * loads the articles grid through a SQL query on either the Dt5Cla/Dt5Des or the Dt5ClaAP/Dt5DesAP
 * tables, picked by the article-type radio button. Clicking an article loads its subdivisions into
 * the second grid and remembers its short class. The subdivision drag payload carries that short
 * class, so a subdivision drag relies on an article having been clicked first. Hovering with the
 * preview box checked shows a popup with class, unit, six prices and the description.
 */
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.ElencoPrezzi;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Dialoghi.NewOpenLavoro;
using ComWin2016.GestoreDialoghi.ElencoPrezzi;
using ComWin2016.GestoreDialoghi.Libri;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ElreDex.ProgressDialog;
using ElreDex.Stringhe;

namespace ComWin2016.Dialoghi.ElencoPrezzi
{
    /// Interaction logic for DlgPageImportaArticoloEP.xaml
    public partial class DlgPageImportaArticoloEP : UserControl
    {
        //ATTRIBUTI
        private GestioneControlloElencoPrezzi _ptrDlgWinContabilita;
        private GestoreDialogoRedazioneLibro _ptrDlgWinRedazioneLibro;

        /// <summary>
        /// Page number copied into every drag payload; -1 until the host sets Progressivo.
        /// </summary>
        private Int32 _progr;

        /// <summary>
        /// Subdivision rows of the last clicked article; the same list instance stays bound to
        /// grdCtrlSuddivisioni and is cleared and refilled on each click.
        /// </summary>
        private List<DatiFileDt5Cla> vectSuddivisioni;
        private Lavoro _lav;
        /// <summary>
        /// Short class (CLASSEBREVE) of the last clicked article, sent with subdivision drags so
        /// the receiver knows the parent article.
        /// </summary>
        private string classeCortaArticoloSelezionato;

        /// <summary>
        /// Result set behind the articles grid; replaced on every reload and released by
        /// DisposeTable.
        /// </summary>
        DataTable _table;

        bool _utilizzaControlliEP;

        //METODI E FUNZIONI
        #region PROPRIETA'

        /// Proprietà _ptrDlgWinContabilita.
        internal GestioneControlloElencoPrezzi PtrGestioneElencoPrezzi
        {
            get { return _ptrDlgWinContabilita; }
            set { _ptrDlgWinContabilita = value; }
        }
        #endregion

        #region PROPRIETA'
        /// Proprietà _ptrDlgWinRedazioneLibro
        internal GestoreDialogoRedazioneLibro PtrGestioneDlgWinRedazioneLibro
        {
            get { return _ptrDlgWinRedazioneLibro; }
            set { _ptrDlgWinRedazioneLibro = value; }
        }
        #endregion

        #region PROPRIETA'
        /// Proprietà _progr
        internal int Progressivo
        {
            get { return _progr; }
            set { _progr = value; }
        }
        #endregion

        #region PROPRIETA'
        /// Proprietà _lav.
        internal Lavoro PtrLavoro
        {
            get { return _lav; }
            set { _lav = value; }
        }
        #endregion

        #region PROPRIETA'
        /// <summary>
        /// nome del lavoro corrente
        /// </summary>
        internal string NomeLavoroImporta { get; set; }
        #endregion

        #region PROPRIETA'
        /// <summary>
        /// Path del lavoro corrente
        /// </summary>
        internal string PathLavoroImporta { get; set; }
        #endregion

        #region COSTRUTTORI
        /// <summary>
        /// hitInfoList is bound to the popup's items control once here, so later Clear/Add calls on
        /// the collection update the popup directly.
        /// </summary>
        public DlgPageImportaArticoloEP()
        {
            InitializeComponent();

            InitValoriDefault();
            hitInfoItemsControl.ItemsSource = hitInfoList;
            NomeLavoroImporta = "";
            PathLavoroImporta = "";
            _utilizzaControlliEP = true;
        }
        #endregion

        #region INIZIALIZZA VALORI DEFAULT
        /// <summary>
        /// Resets every field to the empty state; Progressivo becomes -1 and no job is loaded, so
        /// PopolaElencoArticoli does nothing until ApriLavoro runs.
        /// </summary>
        void InitValoriDefault()
        {
            _table = null;
            PtrGestioneElencoPrezzi = null;
            PtrGestioneDlgWinRedazioneLibro = null;
            classeCortaArticoloSelezionato  = "";

            this.Progressivo = -1;
            PtrLavoro = null;
            vectSuddivisioni = new List<DatiFileDt5Cla>();
        }
        #endregion

        #region ALLOCA e DISPOSE
        /// <summary>
        /// DisposeDati runs first so the previous job's table and Lavoro are released before the
        /// new Lavoro replaces the reference.
        /// </summary>
        void Alloca()
        {
            DisposeDati();
            PtrLavoro = new Lavoro();
        }
        #endregion

        /// <summary>
        /// Only clicks on a column cell of a real data row count; the special row handles are
        /// filtered out by IsValidGetRowHandle.
        /// </summary>
        private void grdCtrlElencoArticoliImporta_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var hitInfo = GetHitInfo(e);
            if (hitInfo.Column != null)
            {
                if (IsValidGetRowHandle(hitInfo.RowHandle))
                {
                    // The long class is the key that PopolaElencoSuddivisoni uses to select the
                    // subdivision rows of this article.
                    PopolaElencoSuddivisoni(grdCtrlElencoArticoliImporta.GetCellDisplayText(hitInfo.RowHandle, "CLASSELUNGA"));

                    // Stored after the subdivisions load; a later subdivision drag sends this
                    // value as the parent article.
                    classeCortaArticoloSelezionato = grdCtrlElencoArticoliImporta.GetCellDisplayText(hitInfo.RowHandle, "CLASSEBREVE");
                }
            }
        }

        /// <summary>
        /// Direct cast, so it throws InvalidCastException if the grid view is not a TableView.
        /// </summary>
        TableView TableView
        {
            get
            {
                return (TableView)grdCtrlElencoArticoliImporta.View;
            }
        }
        /// <summary>
        /// Assumes the view is either a TableView or a CardView; any other view type makes the
        /// second cast throw.
        /// </summary>
        GridViewHitInfoBase GetHitInfo(RoutedEventArgs e)
        {
            if (grdCtrlElencoArticoliImporta.View is TableView)
                return TableView.CalcHitInfo(e.OriginalSource as DependencyObject);
            return ((CardView)grdCtrlElencoArticoliImporta.View).CalcHitInfo(e.OriginalSource as DependencyObject);
        }
        /// <summary>
        /// Rejects only the invalid, auto-filter and new-item handles; every other handle value is
        /// accepted.
        /// </summary>
        bool IsValidGetRowHandle(int rowHandle)
        {
            if (rowHandle == GridControl.InvalidRowHandle)
                return false;
            if (rowHandle == GridControl.AutoFilterRowHandle)
                return false;
            if (rowHandle == GridControl.NewItemRowHandle)
                return false;
            return true;
        }

        /// <summary>
        /// Reloads the article list on every key release, so the filter follows the text as it is
        /// typed.
        /// </summary>
        private void txtEdQryClsDescr_KeyUp(object sender, KeyEventArgs e)
        {
            PopolaElencoArticoli();

        }

        /// <summary>
        /// Switching the search mode clears the text, so the reload returns the unfiltered list.
        /// </summary>
        private void rdBtnQryClasse_Click(object sender, RoutedEventArgs e)
        {
            txtEdQryClsDescr.Text = "";
            PopolaElencoArticoli();

        }

        // Raddoppio degli apici per l'inserimento del testo nel comando SQL
        static string ApiciSql(string testo)
        {
            if (testo == null) return "";
            return testo.Replace("'", "''");
        }

        /// <summary>
        /// Runs only when a job is loaded; without PtrLavoro the grid keeps its previous contents.
        /// </summary>
        void PopolaElencoArticoli()
        {
            if (PtrLavoro != null)
            {
                FileDt5Cla fileDt5 ;
                // The same radio button picks both the file object and the table names in the
                // query below, so the two always refer to the same table set.
                if (rdBtnTipoArticoloEP.IsChecked.Value == true) fileDt5 = PtrLavoro.PtrMagazzino.PtrFileDt5Cla;
                else fileDt5 = PtrLavoro.PtrMagazzino.PtrFileDt5ClaAP;

                string sqlCommand;

                // Suddivisione1=0 keeps only the main row of each article; the join takes the
                // description row with the same long class and subdivision.
                if (rdBtnTipoArticoloEP.IsChecked.Value == true) sqlCommand = "Select cla.ChiaveAccesso,cla.ClasseBreve,cla.ClasseLunga,des.DescrizioneQRY,cla.Um,cla.PrezzoTot1,cla.PrezzoTot2" +
                                        ",cla.PrezzoTot3,cla.PrezzoTot4,cla.PrezzoTot5,cla.PrezzoTot6,des.DescrizioneQRY" +
                                       " From Dt5Cla cla, Dt5Des des Where (des.ClasseLunga=cla.ClasseLunga) And (des.Suddivisione1=cla.Suddivisione1)" +
                                       " And cla.Suddivisione1=0";
                else sqlCommand = "Select cla.ChiaveAccesso,cla.ClasseBreve,cla.ClasseLunga,des.DescrizioneQRY,cla.Um,cla.PrezzoTot1,cla.PrezzoTot2" +
                                        ",cla.PrezzoTot3,cla.PrezzoTot4,cla.PrezzoTot5,cla.PrezzoTot6,des.DescrizioneQRY" +
                                       " From Dt5ClaAP cla, Dt5DesAP des Where (des.ClasseLunga=cla.ClasseLunga) And (des.Suddivisione1=cla.Suddivisione1)" +
                                       " And cla.Suddivisione1=0";




                // With text present, filters by short class when rdBtnQryClasse is checked,
                // otherwise by description, both as contains matches.
                if (!string.IsNullOrEmpty(txtEdQryClsDescr.Text))
                {
                    if (rdBtnQryClasse.IsChecked.Value == true)
                        sqlCommand += " And cla.ClasseBreve Like '%" + ApiciSql(txtEdQryClsDescr.Text) + "%' ";
                    else
                        sqlCommand += " And des.DescrizioneQRY Like '%" + ApiciSql(txtEdQryClsDescr.Text) + "%' ";
                }

                // SQL ordering is used unless sorting by description; in that case the sort is
                // applied to the DataView after the fill.
                if (rdBtnQryDescrizione.IsChecked.Value == false)
                {
                    sqlCommand += " Order By cla.ChiaveAccesso,cla.ClasseLunga,cla.Suddivisione1";
                }


                // Fill below reads adapter index 0 of the vector, the one released by the disposal
                // at the end of this method.
                fileDt5.AddSQLiteDataAdapterNOTransaction(sqlCommand);


                // Allocazione DAtatable _table
                DisposeTable();
                _table = new DataTable();
                // Invariant culture keeps sorting and comparisons in the table independent of the
                // user's regional settings.
                _table.Locale = CultureInfo.InvariantCulture;
                grdCtrlElencoArticoliImporta.ShowLoadingPanel = true;
                // Fill runs under a progress dialog; the lambda ignores its worker argument and
                // writes straight into _table.
                ProgressDialog.Execute(null, "Attendere : caricamento degli articoli",
                                                           bw => { fileDt5.VectDataAdapter[0].Fill(_table); }, ProgressDialogSettings.Hide);

                if (rdBtnQryDescrizione.IsChecked.Value == true)
                    _table.DefaultView.Sort = "DescrizioneQRY";



                // Binding the DefaultView makes the grid show the description sort set just above.
                grdCtrlElencoArticoliImporta.ItemsSource = _table.DefaultView;
                grdCtrlElencoArticoliImporta.ShowLoadingPanel = false;
                grdCtrlElencoArticoliImporta.RefreshData();
                // Grouping is cleared before regrouping so repeated reloads do not stack group
                // levels.
                grdCtrlElencoArticoliImporta.ClearGrouping();
                grdCtrlElencoArticoliImporta.GroupBy("CHIAVEACCESSO", false);

                // Adapter index 0 is released once the data is copied into _table; the grid uses
                // only the DataTable from here on.
                fileDt5.DisposeDataAdapterNOTransaction(0, true);
            }
        }

        internal void AttivaImportazioneEP(bool ep)
        {
            _utilizzaControlliEP = ep;
        }


        // ********************************
        // METODI PUBBLICI
        // ********************************
        //DISPOSE
        public void DisposeDati()
        {
            DisposeTable();

            if (PtrLavoro != null)
            {
                PtrLavoro.DisposeDati();
                PtrLavoro = null;
            }

            MainWindow.ForzaLiberaMemoria();
        }


        /// <summary>
        /// Safe to call repeatedly: the null check and reset make a second call do nothing.
        /// </summary>
        public void DisposeTable()
        {
            if (_table != null)
            {
                _table.Dispose();
                _table = null;
            }
        }


        /// <summary>
        /// Opens the job database for the duration of the read and closes it at the end;
        /// transaction, command and reader all use slot 0 of dt5.
        /// </summary>
        void PopolaElencoSuddivisoni(string clsLunga)
        {

            // Apertura dataBASE unico                              //
            // ------------------------------------
            this.PtrLavoro.OpenDataBase();

            // File di magazzino Dt5
            FileDt5Cla dt5 = this.PtrLavoro.PtrMagazzino.PtrFileDt5Cla;

            String sqlCommand;

            // Suddivisione1<>0 excludes the main row already shown in the articles grid; rows with
            // Suddivisione1 0, 1 and 2 for one long class load only 1 and 2.
            if (rdBtnTipoArticoloEP.IsChecked.Value == true) sqlCommand = "Select cla.ClasseLunga,cla.Suddivisione1,cla.Um,cla.PrezzoTot1,cla.PrezzoTot2" +
                                        ",cla.PrezzoTot3,cla.PrezzoTot4,cla.PrezzoTot5,cla.PrezzoTot6,des.DescrizioneQRY" +
                                       " From Dt5Cla cla, Dt5Des des Where (des.ClasseLunga=cla.ClasseLunga) And (des.Suddivisione1=cla.Suddivisione1)" +
                                       " And cla.ClasseLunga='" + ApiciSql(clsLunga) + "' And cla.Suddivisione1<>0";
            else sqlCommand = "Select cla.ClasseLunga,cla.Suddivisione1,cla.Um,cla.PrezzoTot1,cla.PrezzoTot2" +
                                        ",cla.PrezzoTot3,cla.PrezzoTot4,cla.PrezzoTot5,cla.PrezzoTot6,des.DescrizioneQRY" +
                                       " From Dt5ClaAP cla, Dt5DesAP des Where (des.ClasseLunga=cla.ClasseLunga) And (des.Suddivisione1=cla.Suddivisione1)" +
                                       " And cla.ClasseLunga='" + ApiciSql(clsLunga) + "' And cla.Suddivisione1<>0";



            // Ordering by subdivision number keeps the rows in sequence for the numbering step
            // below.
            sqlCommand += " Order By cla.ClasseLunga,cla.Suddivisione1";

            //Creazione Transazione
            dt5.AddTransazione(this.PtrLavoro.PtrAllocaDB.StartTransazione(0));

            // Add Command
            dt5.AddCommand(0, sqlCommand);
            //// Associazione al command del DataReader
            dt5.AddSQLiteDataReader(0);

            // Equipaggiamento vettore locale
            vectSuddivisioni.Clear();
            // Each row becomes a new DatiFileDt5Cla, zeroed with MakeZero before
            // LeggiRecordRidotto fills it, so fields the reduced read does not set stay at zero.
            while (dt5.VectSQLiteDataReader[0].Read())
            {
                // Add del dato al vettore.
                vectSuddivisioni.Add(new DatiFileDt5Cla(0));

                // Puntatore all'ultimo dato aggiunto
                int dato = vectSuddivisioni.Count - 1;

                // Inizializzazione dati
                vectSuddivisioni[dato].MakeZero(0);

                // Lettura dei dati
                dt5.LeggiRecordRidotto(vectSuddivisioni[dato], 0);
            }

            // Dispose del DataReader[0]
            dt5.DisposeQuery(0, true, true, true, true);

            // Numerazione delle classi nel vettore
            ArticoloElencoPrezzi artEp = new ArticoloElencoPrezzi(this.PtrLavoro.PtrMagazzino, rdBtnTipoArticoloVE.IsChecked.Value);
            // The numeric subdivision classification is passed in before NumeraSuddivisioni
            // numbers the collected rows.
            artEp.SuddivisioniNumeriche = this.PtrLavoro.PtrMagazzino.ClassificazioneNumericaSuddivioni();

            artEp.NumeraSuddivisioni(vectSuddivisioni);

            // Riempimento del grid delle suddivisioni
            grdCtrlSuddivisioni.ItemsSource = vectSuddivisioni;
            // The list instance may be the same as before and List<T> raises no change events, so
            // the grid is refreshed explicitly.
            grdCtrlSuddivisioni.RefreshData();

            // Chiusura del Database del lavoro
            this.PtrLavoro.CloseDataBase();

        }

        /// <summary>
        /// DatiPathLavoro must be set before AllocaLavoro loads the job, and the articles list is
        /// populated only after the job is loaded.
        /// </summary>
        internal void ApriLavoro(DatiCreazioneNuovoLavoro ptr)
        {
            Alloca();
            this.PtrLavoro.DatiPathLavoro = ptr;
            this.PtrLavoro.AllocaLavoro(true);



            PopolaElencoArticoli();
        }



        #region ANTEPRIMA ELEMENTO PROPRIETA' ARTICOLO MOUSE MOVE
        /// <summary>
        /// Anteprima Articolo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hitInfoPopup_Opened(object sender, EventArgs e)
        {
            // calcolo la posizione fare apparire il popup 
            startPosition = Mouse.GetPosition(grdCtrlElencoArticoliImporta);
        }

        /// <summary>
        /// Mouse position captured when the popup opened; MouseMove places the popup by its offset
        /// from this point.
        /// </summary>
        Point startPosition;

        /// <summary>
        /// Runs on every mouse move while the preview box is checked; the popup follows the pointer
        /// and is rebuilt from the row under it.
        /// </summary>
        private void grdCtrlElencoArticoliImporta_MouseMove(object sender, MouseEventArgs e)
        {
            if (chkBoxDisplayDescrAndPrices.IsChecked.Value == true)
            {
                Point currentPosition = e.GetPosition(grdCtrlElencoArticoliImporta);
                double x = currentPosition.X - startPosition.X;
                // With right-to-left layout the horizontal axis is reversed, so the offset sign is
                // flipped to keep the popup under the pointer.
                if (FlowDirection == FlowDirection.RightToLeft)
                    x = -x;
                hitInfoPopup.HorizontalOffset = x;
                hitInfoPopup.VerticalOffset = currentPosition.Y - startPosition.Y;
                var hitInfo = GetHitInfo(e);

                // Svuoto la lista di anteprima
                hitInfoList.Clear();


                if (hitInfo.Column != null)
                {
                    if (IsValidGetRowHandle(hitInfo.RowHandle))
                    {
                        StringBuilder strBuilder = new StringBuilder();
                        NumToString convStr = new NumToString();

                        //CLASSEBREVE
                        strBuilder.Append(grdCtrlElencoArticoliImporta.GetCellDisplayText(hitInfo.RowHandle, "CLASSEBREVE") + "     U.Misura : " + grdCtrlElencoArticoliImporta.GetCellDisplayText(hitInfo.RowHandle, "UM"));
                        AddHitInfo("Classe : ", strBuilder.ToString());

                        //STAMPA PREZZI
                        strBuilder.Clear();
                        // The cast unboxes the cell value, so each PREZZOTOT cell must hold a
                        // Double; the six prices are joined with " / ".
                        Double prz = (Double)grdCtrlElencoArticoliImporta.GetCellValue(hitInfo.RowHandle, "PREZZOTOT1");
                        strBuilder.Append(convStr.NumeroToStringa(20, prz, "#############.##",true));
                        strBuilder.Append(" / ");

                        prz = (Double)grdCtrlElencoArticoliImporta.GetCellValue(hitInfo.RowHandle, "PREZZOTOT2");
                        strBuilder.Append(convStr.NumeroToStringa(20, prz, "#############.##", true));
                        strBuilder.Append(" / ");

                        prz = (Double)grdCtrlElencoArticoliImporta.GetCellValue(hitInfo.RowHandle, "PREZZOTOT3");
                        strBuilder.Append(convStr.NumeroToStringa(20, prz, "#############.##", true));
                        strBuilder.Append(" / ");

                        prz = (Double)grdCtrlElencoArticoliImporta.GetCellValue(hitInfo.RowHandle, "PREZZOTOT4");
                        strBuilder.Append(convStr.NumeroToStringa(20, prz, "#############.##", true));
                        strBuilder.Append(" / ");

                        prz = (Double)grdCtrlElencoArticoliImporta.GetCellValue(hitInfo.RowHandle, "PREZZOTOT5");
                        strBuilder.Append(convStr.NumeroToStringa(20, prz, "#############.##", true));
                        strBuilder.Append(" / ");

                        prz = (Double)grdCtrlElencoArticoliImporta.GetCellValue(hitInfo.RowHandle, "PREZZOTOT6");
                        strBuilder.Append(convStr.NumeroToStringa(20, prz, "#############.##", true));

                        AddHitInfo("Prezzi :", strBuilder.ToString());




                        //DESCRIZIONEQRY
                        strBuilder.Clear();
                        strBuilder.Append(grdCtrlElencoArticoliImporta.GetCellDisplayText(hitInfo.RowHandle, "DESCRIZIONEQRY"));

                        Int32 n;
                        List<String> rigaDescr = new List<string>();
                        // The description is cut into 48-character chunks with at most 20 lines;
                        // for example a 100-character text gives lines of 48, 48 and 4 characters,
                        // and text beyond 960 characters is dropped.
                        Int32 stepLettura = 48;
                        String testo = strBuilder.ToString();


                        for (n = 0; n < 20; n++)
                        {
                            if (testo.Length <= 0) break;

                            if (testo.Length > stepLettura) rigaDescr.Add(testo.Substring(0, stepLettura));
                            else rigaDescr.Add(testo.Substring(0, testo.Length));

                            if (testo.Length > stepLettura) testo = testo.Substring(stepLettura);
                            else testo = "";
                        }


                        // Lines are joined with a carriage return, with none after the last line.
                        strBuilder.Clear();
                        for (n = 0; n < rigaDescr.Count; n++)
                        {
                            strBuilder.Append(rigaDescr[n]);
                            if (n != rigaDescr.Count - 1) strBuilder.Append("\r");
                        }


                        AddHitInfo("Descrizione :", strBuilder.ToString());

                        hitInfo.Accept(CreateDemoHitTestVisitor());
                        hitInfoPopup.IsOpen = true;
                        // Returns with the popup open; falling through to the next line closes it
                        // when the pointer is not over a valid data row.
                        return;
                    }
                }
                hitInfoPopup.IsOpen = false;

                return;
            }
            else hitInfoPopup.IsOpen = false;

        }


        internal void AddHitInfo(string name, string text)
        {
            hitInfoList.Add(new HitTestInfo(name,  text));
        }

        /// <summary>
        /// Observable so that adding or clearing entries updates the bound popup list without
        /// rebinding.
        /// </summary>
        ObservableCollection<HitTestInfo> hitInfoList = new ObservableCollection<HitTestInfo>();

        /// <summary>
        /// Returns null for any view other than a TableView.
        /// </summary>
        GridViewHitTestVisitorBase CreateDemoHitTestVisitor()
        {
            if (grdCtrlElencoArticoliImporta.View is TableView)
                return new DemoTableViewHitTestVisitor(this);
            return null;
        }

        #endregion


        #region  DragDrop Articolo
        /// <summary>
        /// Armed by PreviewMouseDown on a row and cleared after a drag completes; the two flags
        /// keep the two grids' drags independent.
        /// </summary>
        bool dragStarted;
        bool dragStartedSudd;

        /// <summary>
        /// Passaggio a Grafica
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void grdCtrlElencoArticoliImporta_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // A drag starts only when the button went down on a row and the pointer is now over a
            // row with a non-negative handle.
            TableView view = this.tableViewArticoliImporta;
            int srcHandle = view.GetRowHandleByMouseEventArgs(e);
            if (dragStarted)
            {
                hitInfoPopup.IsOpen = false;
                DataObject data = CreateDataObject(srcHandle);
                if (srcHandle >= 0)
                {
                    // DoDragDrop blocks until the drop ends, so the flag is reset only after the
                    // drop has completed.
                    DragDrop.DoDragDrop(view.GetRowElementByMouseEventArgs(e), data, DragDropEffects.Copy | DragDropEffects.Move);
                    dragStarted = false;
                }
            }
        }

        private void grdCtrlElencoArticoliImporta_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (tableViewArticoliImporta.GetRowHandleByMouseEventArgs(e) != GridControl.InvalidRowHandle)
            {
                dragStarted = true;
            }
        }

        /// <summary>
        /// Payload for a whole-article drag: the page number, the grid row handle and whether
        /// elementary items are selected.
        /// </summary>
        private DataObject CreateDataObject(int rowHandle)
        {
            DataObject data = new DataObject();

            DatiPassaggioDragDrop pass = new DatiPassaggioDragDrop();
            pass.AccettaDragDrop = true;
            pass.NumeroProgressivo = this.Progressivo;
            pass.RigaSelezionata = rowHandle;
            pass.ArticoloIntero = true;
            pass.VociElementari = rdBtnTipoArticoloVE.IsChecked.Value;

            data.SetData(typeof(DatiPassaggioDragDrop), pass);

            return data;
        }

        //******************************
        #region Gestione del Grid contenete le suddivisioni
        private void grdCtrlSuddivisioni_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Same arming rule as the articles grid, on its own flag.
            if (tableViewSuddivisioni.GetRowHandleByMouseEventArgs(e) != GridControl.InvalidRowHandle)
            {
                dragStartedSudd = true;
            }
        }

        private void grdCtrlSuddivisioni_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            TableView view = this.tableViewSuddivisioni;
            int rowHandle = view.GetRowHandleByMouseEventArgs(e);
            if (dragStartedSudd)
            {
                if (rowHandle >= 0)
                {
                    hitInfoPopup.IsOpen = false;
                    DataObject data = CreateDataObjectSuddivisioni(rowHandle);
                    DragDrop.DoDragDrop(view.GetRowElementByMouseEventArgs(e), data, DragDropEffects.Copy | DragDropEffects.Move);
                    dragStartedSudd = false;
                }
            }
        }

        /// <summary>
        /// Payload for a subdivision drag: the row handle in the subdivisions grid plus the short
        /// class of the last clicked article, with ArticoloIntero false.
        /// </summary>
        private DataObject CreateDataObjectSuddivisioni(int rowHandle)
        {
            DataObject data = new DataObject();

            DatiPassaggioDragDrop pass = new DatiPassaggioDragDrop();
            pass.AccettaDragDrop = true;
            pass.NumeroProgressivo = this.Progressivo;
            pass.ClasseCortaArticoloPrincipale = classeCortaArticoloSelezionato;

            pass.SuddivisioneSelezionata = rowHandle;
            pass.ArticoloIntero = false;
            pass.VociElementari = rdBtnTipoArticoloVE.IsChecked.Value;

            data.SetData(typeof(DatiPassaggioDragDrop), pass);

            return data;
        }
        #endregion

        #endregion

        /// <summary>
        /// Switching between the two table sets clears the search text and reloads from the newly
        /// chosen tables.
        /// </summary>
        private void rdBtnTipoArticoloEP_Click(object sender, RoutedEventArgs e)
        {
            txtEdQryClsDescr.Text = "";
            PopolaElencoArticoli();

        }

        /// <summary>
        /// The job is opened only when the dialog returns true; the search group header then shows
        /// the chosen job's name.
        /// </summary>
        private void btnApriEpImporta_Click(object sender, RoutedEventArgs e)
        {
            DlgAperturaLavoroEsistente dlg = new DlgAperturaLavoroEsistente();
            
            if (dlg.ShowDialog().Value == true)
            { 
                grpBoxRicerca.Header = "Ricerca - " + dlg.DatiNuovoLavoro.NomeLavoro;                    
                ApriLavoro(dlg.DatiNuovoLavoro);

            }
            dlg = null;
        }
    }
}
