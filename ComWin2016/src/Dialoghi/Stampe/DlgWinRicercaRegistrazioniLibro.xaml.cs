/*
 * Shows the registrations of a book in a grid so the user can pick one as the starting point for a
 * print, and hands that choice back as print options. The caller passes the job to the
 * constructor, sets the search options, then shows the window. On load, the columns are built for
 * either the COMPUTO layout or the accounting layout, and the grid is filled from the job's
 * registration file. Each valid left click on a cell copies that row's values into the holding
 * fields and shows the partition descriptions, and OK builds the return options from those fields.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using ComWin2016.Calcoli.Gestione;
using System.Data;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using ElreDex.Date;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ComWin2016.Calcoli.Utility;
using ComWin2016.Files.ABase;
namespace ComWin2016.Dialoghi.Stampe
{
    public partial class DlgWinRicercaRegistrazioniLibro : DXWindow
    {
        /// <summary>
        /// Job whose registration and partition files feed the grid and the description lookups; it
        /// is set only by the constructor.
        /// </summary>
        private Lavoro _ptrLavoro;
        /// <summary>
        /// Search options from the caller; Loaded and the click handler read TipoLibroStampa from
        /// it, so it must be set before the window is shown.
        /// </summary>
        private DatiOpzioniStampa _dtOpzRicerca;
        /// <summary>
        /// Stays null when the window is closed with Cancel or the title bar, so null means that no
        /// choice was confirmed.
        /// </summary>
        private DatiOpzioniStampa _dtOpzRitorno;

        #region variabili di appoggio
        /// <summary>
        /// Values of the last clicked row, overwritten on each valid click and copied into the
        /// return options by OK; if OK comes before any click, they keep their starting values.
        /// </summary>
        private int _nLibro;
        private string _codRipa1;
        private string _codRipa2;
        private string _codRipa3;
        private TsCsDate _dt;
        private string _classe;
        private int _suddivisione;
        #endregion
            
        internal DatiOpzioniStampa PtrDatiOpzioniRicerca
        {
            set { _dtOpzRicerca = value; }
        }

        internal DatiOpzioniStampa PtrDatiOpzioniRitorno
        {
            get { return _dtOpzRitorno; }
        }


        public DlgWinRicercaRegistrazioniLibro(Lavoro ptr)
        {
            InitializeComponent();
            // Init clears _ptrLavoro, so the job must be assigned after this call or it would be
            // lost.
            Init();

            _ptrLavoro = ptr;
        }
        private void Init()
        {
            _ptrLavoro = null;
            _dtOpzRicerca = null;
            _dtOpzRitorno = null;

            txtBlockDescrRipa1.Text = "";
            txtBlockDescrRipa2.Text = "";
            txtBlockDescrRipa3.Text = "";

            _dt = new TsCsDate();
        }
        /// <summary>
        /// The column set built here must match the fields that the click handler reads back by
        /// name.
        /// </summary>
        private void DXWindow_Loaded_1(object sender, RoutedEventArgs e)
        {
            if (_dtOpzRicerca.TipoLibroStampa == TipoLibro.COMPUTO)
            {
                AddColonneComputo();
            }
            else
            {
                AddColonneContabilita();
            }

            DataTable dtTable = new DataTable();

            // The job's registration file fills the table from the search options; the grid binds
            // to its columns through the FieldName of each column added above.
            _ptrLavoro.PtrFileCreg.ElencoRegistrazioniDaRicercarePerStampa(_dtOpzRicerca, dtTable );

            gridViewElencoRegistr.ItemsSource = dtTable;

            gridViewElencoRegistr.RefreshData();

        }

        /// <summary>
        /// Appends a column and then sets it up through the last index, so each call configures
        /// only the column it just added; every column is fixed to the left, fixed in width and
        /// read-only, so the grid acts as a pick list.
        /// </summary>
        private void AddColonnaGridViewRicercaReg(String name, String header, String field, double width)
        {
            gridViewElencoRegistr.Columns.Add(new DevExpress.Xpf.Grid.GridColumn());
            gridViewElencoRegistr.Columns[gridViewElencoRegistr.Columns.Count - 1].Name = name;
            gridViewElencoRegistr.Columns[gridViewElencoRegistr.Columns.Count - 1].Header = header;
            gridViewElencoRegistr.Columns[gridViewElencoRegistr.Columns.Count - 1].FieldName = field;
            gridViewElencoRegistr.Columns[gridViewElencoRegistr.Columns.Count - 1].Width = width;
            gridViewElencoRegistr.Columns[gridViewElencoRegistr.Columns.Count - 1].FixedWidth = true;
            gridViewElencoRegistr.Columns[gridViewElencoRegistr.Columns.Count - 1].Fixed = DevExpress.Xpf.Grid.FixedStyle.Left;
            gridViewElencoRegistr.Columns[gridViewElencoRegistr.Columns.Count - 1].ReadOnly = true;
        }

        /// <summary>
        /// The COMPUTO layout has no book number or date columns, which is why the click handler
        /// leaves those values at zero for this type; clearing first makes a repeated call replace
        /// the columns rather than append to them.
        /// </summary>
        private void AddColonneComputo()
        {
            
            gridViewElencoRegistr.Columns.Clear();

            AddColonnaGridViewRicercaReg("CodRipa1", "Cod.Ripart. 1", "RIPARTIZIONE1", 90);
            AddColonnaGridViewRicercaReg("CodRipa2", "Cod.Ripart. 2", "RIPARTIZIONE2", 100);
            AddColonnaGridViewRicercaReg("CodRipa3", "Cod.Ripart. 3", "RIPARTIZIONE3", 100);
            AddColonnaGridViewRicercaReg("clsArticolo", "Classe", "CLASSEBREVE", 200);
            AddColonnaGridViewRicercaReg("suddArticolo", "Sudd.", "SUDDIVISIONETXT", 50);
            AddColonnaGridViewRicercaReg("descrArticolo", "Descrizione", "SUBSTRING", 580);

        }
        private void AddColonneContabilita()
        {
            gridViewElencoRegistr.Columns.Clear();

            AddColonnaGridViewRicercaReg("nLibro", "N.Libro", "NUMEROLIBRO", 100);
            AddColonnaGridViewRicercaReg("dtLibro", "Data Registr.", "DATAMISURA", 150);
            AddColonnaGridViewRicercaReg("codRipa1", "Cod.Ripart. 1", "RIPARTIZIONE1", 100);
            AddColonnaGridViewRicercaReg("codRipa2", "Cod.Ripart. 2", "RIPARTIZIONE2", 100);
            AddColonnaGridViewRicercaReg("codRipa3", "Cod.Ripart. 3", "RIPARTIZIONE3", 100);
            AddColonnaGridViewRicercaReg("clsArticolo", "Classe", "CLASSEBREVE", 200);
            AddColonnaGridViewRicercaReg("suddArticolo", "Sudd.", "SUDDIVISIONETXT", 50);
            AddColonnaGridViewRicercaReg("descrArticolo", "Descrizione", "SUBSTRING", 400);
        }

        /// <summary>
        /// Null when the grid's view is not a TreeListView; GetHitInfo checks the view type before
        /// using it.
        /// </summary>
        private DevExpress.Xpf.Grid.TreeListView TableView
        {
            get { return gridViewElencoRegistr.View as DevExpress.Xpf.Grid.TreeListView; }
        }

        /// <summary>
        /// Finds the row and column under the mouse from the event's original source, doing the hit
        /// test with the TreeListView or else with the CardView.
        /// </summary>
        private DevExpress.Xpf.Grid.GridViewHitInfoBase GetHitInfo(RoutedEventArgs e)
        {
            if (gridViewElencoRegistr.View is DevExpress.Xpf.Grid.TreeListView)
            {
                return TableView.CalcHitInfo(e.OriginalSource as DependencyObject);
            }
            else
            {
                DevExpress.Xpf.Grid.CardView tmpCard = gridViewElencoRegistr.View as DevExpress.Xpf.Grid.CardView;

                return tmpCard.CalcHitInfo(e.OriginalSource as DependencyObject);
            }

        }
        /// <summary>
        /// Rejects Int32.MinValue and the two other fixed handles listed, which the click handler
        /// treats as not being a data row; any other handle is accepted.
        /// </summary>
        private bool IsValidGetRowHandle(int rowHandle)
        {
            if (rowHandle == System.Int32.MinValue) return false;
            if (rowHandle == -2147483647) return false;
            if (rowHandle == -999997) return false;
            return true;
        }

        
        private void gridViewElencoRegistr_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DevExpress.Xpf.Grid.GridViewHitInfoBase hitInfo = GetHitInfo(e);

            // Both a column and a data row are needed, so clicks that hit no cell change nothing.
            if (hitInfo.Column != null && IsValidGetRowHandle(hitInfo.RowHandle))
            {
                // Reset on each click so that, for COMPUTO rows, the book number and date returned
                // are zero rather than left over from an earlier pick.
                _nLibro = 0;
                _dt.MakeZero();

                if (_dtOpzRicerca.TipoLibroStampa != TipoLibro.COMPUTO)
                {
                    // Values are read back from the displayed cell text, so the number and the
                    // date are parsed from what the grid shows.
                    _nLibro = Convert.ToInt32(gridViewElencoRegistr.GetCellDisplayText(hitInfo.RowHandle, "NUMEROLIBRO"));
                    _dt.Set(gridViewElencoRegistr.GetCellDisplayText(hitInfo.RowHandle, "DATAMISURA"));
                }

                _codRipa1 = gridViewElencoRegistr.GetCellDisplayText(hitInfo.RowHandle, "RIPARTIZIONE1");
                _codRipa2 = gridViewElencoRegistr.GetCellDisplayText(hitInfo.RowHandle, "RIPARTIZIONE2");
                _codRipa3 = gridViewElencoRegistr.GetCellDisplayText(hitInfo.RowHandle, "RIPARTIZIONE3");

                _classe = gridViewElencoRegistr.GetCellDisplayText(hitInfo.RowHandle, "CLASSEBREVE");
                String pSubb = gridViewElencoRegistr.GetCellDisplayText(hitInfo.RowHandle, "SUDDIVISIONETXT");

                // The subdivision is held as text in the grid and is turned into a number here for
                // the return options.
                _suddivisione = UtilityDialoghiVari.NumeroSuddivisione(pSubb);

                // A description is refreshed only for a level whose code is non-empty; the text
                // block for an empty level keeps whatever it showed before.
                if (!String.IsNullOrEmpty(_codRipa1))
                {
                    DisplayDescrizioneRipartizione(1, _codRipa1);
                }
                if (!String.IsNullOrEmpty(_codRipa2))
                {
                    DisplayDescrizioneRipartizione(2, _codRipa2);
                }
                if (!String.IsNullOrEmpty(_codRipa3))
                {
                    DisplayDescrizioneRipartizione(3, _codRipa3);
                }

            }
        }

        /// <summary>
        /// Looks up the partition by level and code in the job's partition file and shows its
        /// description in the text block for that level; a level other than 1 to 3 still does the
        /// lookup but shows nothing.
        /// </summary>
        private void DisplayDescrizioneRipartizione(int liv, String cod)
        {
            DatiFileRipartizioni _dtRip = new DatiFileRipartizioni();

            _ptrLavoro.PtrFileRipartizioni.DatiRipartizione(liv, cod, _dtRip);

            if(liv == 1)
            {
                txtBlockDescrRipa1.Text = _dtRip.DescrizioneQUERY;
            }
            if(liv == 2)
            {
                txtBlockDescrRipa2.Text = _dtRip.DescrizioneQUERY;
            }
            if(liv == 3)
            {
                txtBlockDescrRipa3.Text = _dtRip.DescrizioneQUERY;
            }
            
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // A new options object is built on each OK, copying the book type from the search
            // options and the starting values from the last clicked row.
            _dtOpzRitorno = new DatiOpzioniStampa();

            _dtOpzRitorno.TipoLibroStampa = _dtOpzRicerca.TipoLibroStampa;
            _dtOpzRitorno.NumeroLibroIniziale = _nLibro;
            _dtOpzRitorno.CodiceInizialeRipartizione1 = _codRipa1;
            _dtOpzRitorno.CodiceInizialeRipartizione2 = _codRipa2;
            _dtOpzRitorno.CodiceInizialeRipartizione3 = _codRipa3;
            _dtOpzRitorno.DataIniziale = _dt ;
            // Class and subdivision are set through Assign on the start-class object of the new
            // options.
            _dtOpzRitorno.ClasseArticoloIniziale.Assign(_classe, _suddivisione, 0);

            this.Close();
        }

        private void btnAnnulla_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

    }
}
