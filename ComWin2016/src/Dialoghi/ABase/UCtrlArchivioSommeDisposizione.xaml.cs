/*
 * Lets the user browse, edit, save and delete coded records, each made of a header (code and
 * description) stored through FileSommeDisposizione01 and numbered detail rows stored through
 * FileSommeDisposizione02, both on connection 0 of one GestioneDatabase. The host calls
 * AggiornaDatiForm to fill the lists, FormToFile to save and DeAlloca last to release the
 * database. Picking a code in the lookup, or leaving the code box with a changed value, reloads
 * the form through FileToForm. FileToForm remembers the loaded code in _oldCodice, so an unchanged
 * code is not reloaded. A fixed grid of fourteen code/description pairs is shown alongside for
 * reference.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using ComWin2016.Calcoli.Database;
using ComWin2016.Files.ABase;

namespace ComWin2016.Dialoghi.ABase
{
    /// <summary>
    /// Logica di interazione per UCtrlArchivioSommeDisposizione.xaml
    /// </summary>
    public partial class UCtrlArchivioSommeDisposizione : UserControl
    {
        /// <summary>
        /// Owns the database allocation; every file object in this control takes connection 0 from
        /// it.
        /// </summary>
        private GestioneDatabase _gstDB;

        /// <summary>
        /// Header records listed in the archive lookup, refilled by AggiornaElencoSomme.
        /// </summary>
        private List<DatiFileSommeDisposizione> _vectSomme;
        /// <summary>
        /// Fixed reference pairs shown in grdSigleITotali; they are built in code, never read from
        /// the database and never saved.
        /// </summary>
        private List<DatiFileSommeDisposizione> _vectSigleImporti;
        /// <summary>
        /// Detail rows bound to grdRighiSomme: the stored rows of the loaded code followed by 100
        /// blank rows for entry.
        /// </summary>
        private List<DatiFileSommeDisposizione> _vectRighiSomme;

        /// <summary>
        /// Starts empty, so the first lost focus with any typed code triggers a load.
        /// </summary>
        private string _oldCodice;

        public UCtrlArchivioSommeDisposizione()
        {
            InitializeComponent();
            _oldCodice = "";
            // Alloca must run before the next line, since it creates the _gstDB that the call
            // uses.
            Alloca();
            _gstDB.AllocaDataBaseArchiviDiBaseGenerali();
        }


        private void Alloca()
        {
            _gstDB        = new GestioneDatabase();
            _vectSomme      = new List<DatiFileSommeDisposizione>();
            _vectSigleImporti = new List<DatiFileSommeDisposizione>();
            _vectRighiSomme = new List<DatiFileSommeDisposizione>();
        }
        private void AggiornaElencoSomme()
        {
            FileSommeDisposizione01 objDB = new FileSommeDisposizione01() { PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0) };

            objDB.GeneraTabella();

            objDB.ElencoSomme(_vectSomme, true);
            // Clearing ItemsSource first makes the lookup rebind, because the same list instance
            // is reassigned after ElencoSomme refills it.
            lookUpEditQryArchivio.ItemsSource = null;
            lookUpEditQryArchivio.ItemsSource = _vectSomme;
            // The code is both shown and used as the value, so the lookup's Text is the code that
            // FileToForm receives.
            lookUpEditQryArchivio.DisplayMember = "Codice";
            lookUpEditQryArchivio.ValueMember = "Codice";
            lookUpEditQryArchivio.RefreshData();
            objDB.DisposeDati();
        }
        private void InizializzaComboBoxCodiceImporto()
        {
            // Five fixed code choices; items are appended to the existing ones, not replaced.
            cmbBoxTipoCodici.Items.Add("C1");
            cmbBoxTipoCodici.Items.Add("C2");
            cmbBoxTipoCodici.Items.Add("C3");
            cmbBoxTipoCodici.Items.Add("S2");
            cmbBoxTipoCodici.Items.Add("S3");

            // Fourteen fixed pairs grouped as works, labour, safety costs and the total to be
            // contracted; FormToFile does not use them.
            _vectSigleImporti.Add(new DatiFileSommeDisposizione() { Codice = "LM", Descrizione = "Lavori a Misura" });
            _vectSigleImporti.Add(new DatiFileSommeDisposizione() { Codice = "LC", Descrizione = "Lavori a Corpo" });
            _vectSigleImporti.Add(new DatiFileSommeDisposizione() { Codice = "LE", Descrizione = "Lavori in Economia" });
            _vectSigleImporti.Add(new DatiFileSommeDisposizione() { Codice = "BG", Descrizione = "IMPORTO DEI LAVORI A BASE DI GARA" });
            _vectSigleImporti.Add(new DatiFileSommeDisposizione() { Codice = "IN", Descrizione = "IMPORTO NETTO DEI LAVORI A BASE DI GARA" });

            _vectSigleImporti.Add(new DatiFileSommeDisposizione() { Codice = "MM", Descrizione = "Mano d'Opera per Lavori a Misura" });
            _vectSigleImporti.Add(new DatiFileSommeDisposizione() { Codice = "MC", Descrizione = "Mano d'Opera per Lavori a Corpo" });
            _vectSigleImporti.Add(new DatiFileSommeDisposizione() { Codice = "ME", Descrizione = "Mano d'Opera per Lavori in Economia" });
            _vectSigleImporti.Add(new DatiFileSommeDisposizione() { Codice = "MG", Descrizione = "IMPORTO DELLA MANO D'OPERA A BASE DI GARA" });

            _vectSigleImporti.Add(new DatiFileSommeDisposizione() { Codice = "OM", Descrizione = "Oneri per la sicurezza a Misura" });
            _vectSigleImporti.Add(new DatiFileSommeDisposizione() { Codice = "OC", Descrizione = "Oneri per la sicurezza a Corpo" });
            _vectSigleImporti.Add(new DatiFileSommeDisposizione() { Codice = "OE", Descrizione = "Oneri per la sicurezza in Economia" });
            _vectSigleImporti.Add(new DatiFileSommeDisposizione() { Codice = "PS", Descrizione = "IMPORTO ONERI PER ATTUAZIONE PIANI DI SICUREZZA" });

            _vectSigleImporti.Add(new DatiFileSommeDisposizione() { Codice = "LA", Descrizione = "IMPORTO DEI LAVORI DA APPALTARE" });

            grdSigleITotali.ItemsSource = _vectSigleImporti;
            grdSigleITotali.RefreshData();
        }
        internal void AggiornaDatiForm()
        {
            // The fixed lists are filled before the archive list is read from the database.
            InizializzaComboBoxCodiceImporto();
            AggiornaElencoSomme();
        }
        private void FileToForm(string cod)
        {
            DatiFileSommeDisposizione vRec = new DatiFileSommeDisposizione();

            // Recorded before loading, so a later lost focus with the same text does not reload
            // the form and discard unsaved grid edits.
            _oldCodice = cod;

            // Cleared on every call, so a blank code leaves only the 100 empty rows.
            _vectRighiSomme.Clear();

            // A blank or whitespace-only code skips both reads and shows an empty form.
            if (!String.IsNullOrEmpty(cod.Trim()))
            {
                FileSommeDisposizione01 objDB = new FileSommeDisposizione01() { PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0) };

                objDB.GetDati(cod, vRec);

                objDB.DisposeDati();

                FileSommeDisposizione02 objDBS02 = new FileSommeDisposizione02() { PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0) };

                // The row table is prepared with GeneraTabella before it is read; the header table
                // is read here without it.
                objDBS02.GeneraTabella();

                objDBS02.GetDati(cod, _vectRighiSomme);
                objDBS02.DisposeDati();
            }

            // Set after the read so the typed code stays in the box even when nothing was found,
            // which lets a new code be entered and saved.
            vRec.Codice = cod;
            // 100 blank rows give room for new entries in the grid.
            for (int i = 1; i <= 100; i++)
            {
                _vectRighiSomme.Add(new DatiFileSommeDisposizione());
            }
            // Renumbers every row from 1, e.g. 3 stored rows plus 100 blanks become NProgressivo 1
            // to 103.
            for (int i = 0; i <= _vectRighiSomme.Count - 1; i++)
            {
                _vectRighiSomme[i].NProgressivo = i + 1;
            }

            txtCodice.Text = vRec.Codice;
            txtDescr.Text = vRec.Descrizione;

            grdRighiSomme.ItemsSource = _vectRighiSomme;
            grdRighiSomme.RefreshData();
        }
        private void txtCodice_LostFocus(object sender, RoutedEventArgs e)
        {
            // Culture-aware, case-sensitive comparison, so a change in letter case alone also
            // reloads.
            if (String.Compare(_oldCodice, txtCodice.Text) != 0)
            {
                FileToForm(txtCodice.Text);
            }
        }
        private void lookUpEditQryArchivio_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Blank selections are ignored rather than clearing the form.
            if (!String.IsNullOrEmpty(lookUpEditQryArchivio.Text.Trim()))
            {
                FileToForm(lookUpEditQryArchivio.Text);
            }
        }
        private void btnElimina_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is deleted unless the user answers Yes and the code box is not blank.
            if (MessageBox.Show("Desiderate eliminare i dati delle somme a disposzizione ?", "Conferma", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                if (!String.IsNullOrEmpty(txtCodice.Text.Trim()))
                {
                    FileSommeDisposizione01 objDB = new FileSommeDisposizione01();
                    objDB.PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
                    FileSommeDisposizione02 objDBS02 = new FileSommeDisposizione02() { PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0) };

                    // One filter on the Codice column removes both the header and all its detail
                    // rows.
                    String filtroDati = "Codice='" + objDB.VerificaStringa(txtCodice.Text) + "'";
                    objDB.Delete(filtroDati);
                    objDBS02.Delete(filtroDati);

                    // Clears the form and resets _oldCodice before the lookup is refreshed.
                    FileToForm("");

                    objDB.DisposeDati();
                    objDB = null;
                    objDBS02.DisposeDati();

                    // Refreshes the lookup so the deleted code no longer appears.
                    AggiornaElencoSomme();
                }
            }
        }

        /// <summary>
        /// Saves the header and the filled detail rows of the code in the box; nothing is written
        /// when the code is blank.
        /// </summary>
        internal void FormToFile()
        {
            if (!String.IsNullOrEmpty(txtCodice.Text.Trim()))
            {
                int i;

                DatiFileSommeDisposizione vRec = new DatiFileSommeDisposizione();
                FileSommeDisposizione01 objDB = new FileSommeDisposizione01();
                objDB.PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
                FileSommeDisposizione02 objDBS02 = new FileSommeDisposizione02();
                objDBS02.PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);

                vRec.Codice = txtCodice.Text;
                vRec.Descrizione = txtDescr.Text;

                String filtroDati = "CODICE='" + objDB.VerificaStringa(vRec.Codice) + "'";

                // Tries to update the header matching the code; when the update returns false, the
                // header is appended as a new record.
                if (!objDB.ScriviRecordUpDate(vRec, filtroDati)) objDB.ScriviRecordAppend(vRec);

                int j = 0;
                // Only rows with a description are saved, numbered compactly: filled rows at grid
                // positions 1, 2 and 5 are stored as NProgressivo 1, 2 and 3, each updated first
                // and appended when the update returns false.
                for (i = 0; i <= _vectRighiSomme.Count - 1; i++)
                {
                    if (!String.IsNullOrEmpty(_vectRighiSomme[i].Descrizione))
                    {
                        j++;
                        String filtroRigo = filtroDati + " And NProgressivo=" + j.ToString();

                        // The in-memory row takes the saved code and number, so it matches its
                        // stored record.
                        _vectRighiSomme[i].Codice = vRec.Codice;
                        _vectRighiSomme[i].NProgressivo = j;
                        if (!objDBS02.ScriviRecordUpDate(_vectRighiSomme[i], filtroRigo)) objDBS02.ScriviRecordAppend(_vectRighiSomme[i]);
                    }
                }
                // Removes stored rows beyond the last one written, e.g. a code that had 5 rows and
                // now has 3 loses rows 4 and 5; with no filled rows j is 0 and every row of the
                // code goes.
                objDBS02.Delete(filtroDati + " And NProgressivo>" + j.ToString());

                objDB.DisposeDati();
                objDB = null;
                objDBS02.DisposeDati();
                objDBS02 = null;

                // Refreshes the lookup so a newly added code appears.
                AggiornaElencoSomme();
            }
        }

        /// <summary>
        /// Must be the last call: it releases the database, empties the lists and sets every field
        /// to null.
        /// </summary>
        internal void DeAlloca()
        {
            _gstDB.DisposeDati();

            _vectSomme.Clear();
            _vectRighiSomme.Clear();
            _vectSigleImporti.Clear();

            _gstDB = null;
            _vectSomme = null;
            _vectRighiSomme = null;
            _vectSigleImporti = null;
        }
    }
}
