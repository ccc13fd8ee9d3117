/*
 * Lets the user browse, edit, save and delete rounding tables. Each table is a header (code and
 * description) kept through FileArrotonda01 and a set of ranges kept through FileArrotonda02, each
 * range holding a start value, end value, rounding amount and rounding type. The grid shows the
 * type as a word, while the store keeps only its first letter. FileToForm loads a table when the
 * lookup or a changed code asks for it, and FormToFile saves the grid as one record of parallel
 * lists. The caller fills the lookup with AggiornaDatiForm and calls DeAlloca last.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using ComWin2016.Calcoli.Database;
using ComWin2016.Files.ABase;
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Dialoghi.ABase
{
    /// <summary>
    /// Logica di interazione per UCtrlArchivioTabelleArrotondamento.xaml
    /// </summary>
    public partial class UCtrlArchivioTabelleArrotondamento : UserControl
    {
        /// <summary>
        /// Database allocation shared by every file object here; each one uses its connection 0.
        /// </summary>
        private GestioneDatabase _gstDB;

        private List<DatiFileArrotonda01> _vectTabelle;
        /// <summary>
        /// Grid rows: the stored ranges converted to display form, followed by 20 blank rows.
        /// </summary>
        private List<RigoInputTabellaArrotonda> _vect;

        /// <summary>
        /// Code last loaded by FileToForm, compared on lost focus so the same code is not reloaded.
        /// </summary>
        private string _oldCodice;

        public UCtrlArchivioTabelleArrotondamento(Lavoro ptr)
        {
            InitializeComponent();
            _oldCodice = "";
            Alloca();
            // The given Lavoro is set as current even when null; only a null Lavoro makes the
            // control allocate the general base archives.
            _gstDB.PtrLavoroAttuale = ptr;
            if (ptr == null)
            {
                _gstDB.AllocaDataBaseArchiviDiBaseGenerali();
            }
        }


        private void Alloca()
        {
            _gstDB = new GestioneDatabase();
            _vectTabelle = new List<DatiFileArrotonda01>();
            _vect = new List<RigoInputTabellaArrotonda>();
        }
        private void AggiornaElencoTabelleArrotondamento()
        {
            FileArrotonda01 objDB = new FileArrotonda01() { PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0) };

            objDB.GeneraTabella();

            objDB.ElencoTabelle(_vectTabelle, true);
            // Clearing ItemsSource first makes the lookup rebind to the refilled list instance.
            lookUpEditQryArchivio.ItemsSource = null;
            lookUpEditQryArchivio.ItemsSource = _vectTabelle;
            lookUpEditQryArchivio.DisplayMember = "Codice";
            lookUpEditQryArchivio.ValueMember = "Codice";
            lookUpEditQryArchivio.RefreshData();
            objDB.DisposeDati();
        }
        internal void AggiornaDatiForm()
        {
            AggiornaElencoTabelleArrotondamento();
        }
        private void FileToForm(string cod)
        {
            DatiFileArrotonda01 vRec = new DatiFileArrotonda01();
            DatiFileArrotonda02 vRecR = new DatiFileArrotonda02();

            // Recorded first, so an unchanged code in the box does not trigger another reload.
            _oldCodice = cod;

            _vect.Clear();

            if (!String.IsNullOrEmpty(cod.Trim()))
            {
                FileArrotonda01 objDB = new FileArrotonda01() { PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0) };

                objDB.GetDatiTabella(cod, vRec);

                objDB.DisposeDati();

                FileArrotonda02 objDBR = new FileArrotonda02();
                objDBR.PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
                objDBR.GeneraTabella();

                // The ranges arrive as four parallel lists indexed alike; the loop runs over
                // ValoreIniziale's count and reads the same index from the others.
                objDBR.GetDatiTabella(cod, vRecR);
                for (int i = 0; i <= vRecR.ValoreIniziale.Count - 1; i++)
                {
                    _vect.Add(new RigoInputTabellaArrotonda());
                    _vect[_vect.Count - 1].ValoreIniziale = vRecR.ValoreIniziale[i];
                    _vect[_vect.Count - 1].ValoreFinale = vRecR.ValoreFinale[i];
                    _vect[_vect.Count - 1].Arrotondamento = vRecR.Arrotondamento[i];
                    // Stored letter to display word: "M" gives Matematico, "S" gives Superiore,
                    // and any other value gives Inferiore.
                    _vect[_vect.Count - 1].TipoArrotondamento = vRecR.TipoArrotondamento[i] == "M" ? "Matematico" : vRecR.TipoArrotondamento[i] == "S" ? "Superiore" : "Inferiore";
                }
                objDBR.DisposeDati();
                objDBR = null;
            }

            // Set after the read so a new, unstored code stays in the box and can be saved.
            vRec.Codice = cod;
            // 20 blank rows give room for new ranges.
            for (int i = 1; i <= 20; i++)
            {
                _vect.Add(new RigoInputTabellaArrotonda());
            }

            txtCodice.Text = vRec.Codice;
            txtRagSoc1.Text = vRec.Descrizione;

            grdDati.ItemsSource = _vect;
            grdDati.RefreshData();
        }
        private void txtCodice_LostFocus(object sender, RoutedEventArgs e)
        {
            // Reloads only when the code text differs, letter case included, from the one last
            // loaded.
            if (String.Compare(_oldCodice, txtCodice.Text) != 0)
            {
                FileToForm(txtCodice.Text);
            }
        }
        private void lookUpEditQryArchivio_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Blank selections leave the form as it is.
            if (!String.IsNullOrEmpty(lookUpEditQryArchivio.Text.Trim()))
            {
                FileToForm(lookUpEditQryArchivio.Text);
            }
        }
        private void btnElimina_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Desiderate eliminare i dati della tabella ?", "Conferma", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                if (!String.IsNullOrEmpty(txtCodice.Text.Trim()))
                {
                    FileArrotonda01 objDB = new FileArrotonda01();
                    objDB.PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
                    FileArrotonda02 objDBR = new FileArrotonda02() { PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0) };

                    // The same CodiArrot filter removes the header and its ranges.
                    String filtroDati = "CodiArrot='" + objDB.VerificaStringa(txtCodice.Text) + "'";
                    objDB.Delete(filtroDati);
                    objDBR.Delete(filtroDati);

                    // Clears the form and resets _oldCodice before the lookup is refreshed.
                    FileToForm("");

                    objDB.DisposeDati();
                    objDB = null;
                    objDBR.DisposeDati();

                    AggiornaElencoTabelleArrotondamento();
                }
            }
        }

        internal void FormToFile()
        {
            if (!String.IsNullOrEmpty(txtCodice.Text.Trim()))
            {
                DatiFileArrotonda01 vRec = new DatiFileArrotonda01();
                DatiFileArrotonda02 vRecR = new DatiFileArrotonda02();
                FileArrotonda01 objDB = new FileArrotonda01();
                objDB.PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
                FileArrotonda02 objDBR = new FileArrotonda02();
                objDBR.PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);

                vRec.Codice = txtCodice.Text;
                vRec.Descrizione = txtRagSoc1.Text;

                String filtroDati = "CODIARROT='" + objDB.VerificaStringa(vRec.Codice) + "'";

                // Tries to update the header for this code; when the update returns false, the
                // header is appended instead.
                if (!objDB.ScriviRecordUpDate(vRec, filtroDati)) objDB.ScriviRecordAppend(vRec);

                vRecR.Codice = vRec.Codice;

                // Rows with a zero rounding amount are skipped, so ranges cleared to zero are not
                // saved.
                for (int i = 0; i <= _vect.Count - 1; i++)
                {
                    if (_vect[i].Arrotondamento != 0)
                    {
                        vRecR.Codice = vRec.Codice;
                        vRecR.ValoreIniziale.Add(_vect[i].ValoreIniziale);
                        vRecR.ValoreFinale.Add(_vect[i].ValoreFinale);
                        vRecR.Arrotondamento.Add(_vect[i].Arrotondamento);
                        // Only the first letter of the display word is stored, e.g. "Superiore"
                        // becomes "S"; a blank type is stored as "M".
                        vRecR.TipoArrotondamento.Add(!String.IsNullOrEmpty(_vect[i].TipoArrotondamento.Trim()) ? _vect[i].TipoArrotondamento.Substring(0, 1) : "M");
                    }
                }
                // All kept ranges are written in one call as a single record of parallel lists.
                objDBR.ScriviRecord(vRecR);

                objDB.DisposeDati();
                objDB = null;
                objDBR.DisposeDati();
                objDBR = null;

                AggiornaElencoTabelleArrotondamento();
            }
        }

        /// <summary>
        /// Must be the last call: it releases the database, empties the lists and sets the fields
        /// to null.
        /// </summary>
        internal void DeAlloca()
        {
            _gstDB.DisposeDati();

            _vectTabelle.Clear();
            _vect.Clear();

            _gstDB = null;
            _vectTabelle = null;
            _vect = null;
        }
    }
}
