/*
 * Lists the top-level articles of the job's price list in a grid bound to a DataTable view, or of
 * the elementary-item tables when vociElementari is true. RefreschElencoArticoli rebuilds the
 * table through a temporary data adapter. PosizionatiSuArticolo selects a row by short class. A
 * double click passes the row's short class to PtrGestioneDlgWinEP, which must be assigned after
 * construction. DisposeDati unbinds the grid and releases the table, the manager and the job.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Input;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.GestoreDialoghi.ElencoPrezzi;

namespace ComWin2016.Dialoghi.ElencoPrezzi
{
    /// <summary>
    /// Scelta dell'articolo dell'elenco prezzi (o delle voci elementari): elenco degli articoli del lavoro,
    /// il doppio click apre l'articolo nel controllo dell'elenco prezzi
    /// </summary>
    public partial class DlgPageSceltaArticolo : UserControl
    {
        private Lavoro _lav;
        /// <summary>
        /// This flag is fixed at construction. It picks which pair of tables is queried, and it is
        /// passed on when an article is opened.
        /// </summary>
        private bool _vociElementari;
        /// <summary>
        /// The table is null before the first load and after DisposeTable.
        /// </summary>
        private DataTable _table;

        /// <summary>
        /// Gestore del controllo dell'elenco prezzi che riceve l'articolo scelto
        /// </summary>
        internal GestioneControlloElencoPrezzi PtrGestioneDlgWinEP { get; set; }

        public DlgPageSceltaArticolo(Lavoro ptr, bool vociElementari)
        {
            InitializeComponent();

            _lav = ptr;
            _vociElementari = vociElementari;
            _table = null;
            PtrGestioneDlgWinEP = null;

            // The grid is filled at construction, before any manager is assigned.
            RefreschElencoArticoli();
        }

        /// <summary>
        /// Ricarica l'elenco degli articoli (suddivisione 0) dall'archivio del lavoro
        /// </summary>
        internal void RefreschElencoArticoli()
        {
            FileDt5Cla fileDt5;
            string sqlCommand;

            if (!_vociElementari)
            {
                fileDt5 = _lav.PtrMagazzino.PtrFileDt5Cla;
                // Each class row is joined with its description on the same long class and
                // subdivision. Only Suddivisione1 = 0 rows are kept, sorted by ClasseLunga.
                sqlCommand = "Select cla.ClasseBreve,cla.ClasseLunga,des.DescrizioneQRY,cla.Um" +
                             " From Dt5Cla cla, Dt5Des des Where (des.ClasseLunga=cla.ClasseLunga) And (des.Suddivisione1=cla.Suddivisione1)" +
                             " And cla.Suddivisione1=0 Order By cla.ClasseLunga";
            }
            else
            {
                fileDt5 = _lav.PtrMagazzino.PtrFileDt5ClaAP;
                sqlCommand = "Select cla.ClasseBreve,cla.ClasseLunga,des.DescrizioneQRY,cla.Um" +
                             " From Dt5ClaAP cla, Dt5DesAP des Where (des.ClasseLunga=cla.ClasseLunga) And (des.Suddivisione1=cla.Suddivisione1)" +
                             " And cla.Suddivisione1=0 Order By cla.ClasseLunga";
            }

            // The adapter is later read and disposed at index 0, so the one added here is expected
            // to be the first in the vector.
            fileDt5.AddSQLiteDataAdapterNOTransaction(sqlCommand);

            // The previous table is released before a new one replaces it.
            DisposeTable();
            _table = new DataTable();
            // With the invariant culture, string comparison and sorting in the table do not depend
            // on the user's regional settings.
            _table.Locale = CultureInfo.InvariantCulture;
            fileDt5.VectDataAdapter[0].Fill(_table);

            grdCtrlElencoArticoliScelta.ItemsSource = _table.DefaultView;
            grdCtrlElencoArticoliScelta.RefreshData();

            // Once Fill has run, the DataTable keeps its rows, so the adapter can be disposed.
            fileDt5.DisposeDataAdapterNOTransaction(0, true);
        }

        /// <summary>
        /// Seleziona nell'elenco la riga dell'articolo con la classe breve indicata
        /// </summary>
        internal void PosizionatiSuArticolo(string clsCorta)
        {
            // This is a linear scan, and the first match wins. The column lookup ignores case,
            // while string.Compare is case-sensitive and culture-aware. If no row matches, the
            // current selection is left as it is.
            foreach (DataRowView row in _table.DefaultView)
            {
                if (string.Compare(row["CLASSEBREVE"].ToString(), clsCorta) == 0)
                {
                    grdCtrlElencoArticoliScelta.SelectedItem = row;
                    break;
                }
            }
        }

        /// <summary>
        /// Adatta la pagina alla cornice che la contiene, entro l'altezza del controllo principale
        /// </summary>
        internal void AggiustaDimensioniUCtrl(System.Windows.Controls.Border frame, double hCtrl)
        {
            this.Width = frame.ActualWidth;
            // The height is capped at hCtrl. For example, a 600-high frame with hCtrl 450 gives a
            // height of 450.
            this.Height = Math.Min(frame.ActualHeight, hCtrl);
        }

        private void grdCtrlElencoArticoliScelta_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataRowView row = grdCtrlElencoArticoliScelta.SelectedItem as DataRowView;
            // Nothing happens when no row is selected or no manager has been assigned.
            if (row != null && PtrGestioneDlgWinEP != null)
            {
                PtrGestioneDlgWinEP.EditDatiArticolo(row["CLASSEBREVE"].ToString(), _vociElementari);
            }
        }

        public void DisposeTable()
        {
            if (_table != null)
            {
                _table.Dispose();
                _table = null;
            }
        }

        public void DisposeDati()
        {
            // The grid is unbound before the table is disposed, so it no longer points at a
            // released view.
            grdCtrlElencoArticoliScelta.ItemsSource = null;
            DisposeTable();
            PtrGestioneDlgWinEP = null;
            _lav = null;
        }
    }
}
