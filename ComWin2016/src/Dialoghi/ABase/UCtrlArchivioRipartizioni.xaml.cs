/*
 * Edits, per level, the table of partitions ("ripartizioni") reached through a GestioneDatabase
 * connection, in a WPF user control. AggiornaDatiForm clears the fields and fills the lookup with
 * level-1 codes. Choosing a code in the lookup, or leaving the code box with a new value, loads
 * that record through FileToForm, which also records it in _oldCodice. FormToFile writes the form
 * back by updating the row with the same level and code, or appending one when the update reports
 * false, and the delete button removes that row. DeAlloca releases the database manager and the
 * list and nulls both, so after it every other method would dereference null fields.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Controls;
using DevExpress.Xpf.Core;

using ComWin2016.Calcoli.Database;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Files.ABase;

using ComWin2016.GestoreDialoghi.Utility;

namespace ComWin2016.Dialoghi.ABase
{
    /// <summary>
    /// Logica di interazione per UCtrlArchivioRipartizioni.xaml
    /// </summary>
    public partial class UCtrlArchivioRipartizioni : UserControl
    {
        //-----------------------------------------------
        //  Inizio : Dati Privati
        //-----------------------------------------------
        private GestioneDatabase _gstDB;
        /// <summary>
        /// Codes shown in the lookup; the same list instance is handed to ElencoRipartizioni on
        /// each refresh and rebound as ItemsSource.
        /// </summary>
        List<DatiFileRipartizioni> _vectRipa;

        /// <summary>
        /// Last code loaded by FileToForm; txtCodice_LostFocus compares against it, so leaving the
        /// box without changing the code does not reload and wipe pending edits.
        /// </summary>
        private string _oldCodice;

        /// <summary>
        /// Level chosen with the three level radio buttons (1 to 3); it is part of every read,
        /// delete and write filter.
        /// </summary>
        private int _livelloSelect;
        /// <summary>
        /// Type 0 to 4 chosen with the type radio buttons; it selects which of the five Sicu/Mano
        /// pairs holds the percentages, e.g. 0 uses txtSicu1/txtMano1 and 4 uses txtSicu5/txtMano5.
        /// </summary>
        private int _tipoSuddivisioneSelect;
        //-----------------------------------------------
        //  Fine:     Dati Privati
        //-----------------------------------------------
        public UCtrlArchivioRipartizioni(Lavoro ptr)
        {
            InitializeComponent();

            _oldCodice = "";

            // Alloca has to run here, because the next line already uses _gstDB.
            Alloca();

            _gstDB.PtrLavoroAttuale = ptr;
            _livelloSelect = 1;
            _tipoSuddivisioneSelect = 0;

            // Without a Lavoro, the general base archives are allocated instead.
            if (ptr == null)
            {
                _gstDB.AllocaDataBaseArchiviDiBaseGenerali();
            }
        }
        //----------------------------------------------
        //  Gestione
        //----------------------------------------------
        private void Alloca()
        {
            _gstDB = new GestioneDatabase();
            _vectRipa = new List<DatiFileRipartizioni>();
        }
        private void AggiornaElencoRipartizioni(int livello)
        {
            FileRipartizioni qRipartizioni = new FileRipartizioni();
            // Each method builds its own FileRipartizioni on connection 0 of the database manager
            // and disposes it when done.
            qRipartizioni.PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            qRipartizioni.GeneraTabella();

            // Fills _vectRipa with the codes of the requested level.
            qRipartizioni.ElencoRipartizioni(livello, _vectRipa, true);

            // Resetting to null first makes the lookup rebind, since the same list instance is
            // assigned again.
            this.lookUpEditQryArchivio.ItemsSource = null;
            this.lookUpEditQryArchivio.ItemsSource = _vectRipa;

            // Display and value are both Codice, so the lookup's Text is the code that the
            // selection handler passes to FileToForm.
            this.lookUpEditQryArchivio.DisplayMember = "Codice";
            this.lookUpEditQryArchivio.ValueMember = "Codice";
            this.lookUpEditQryArchivio.RefreshData();

            qRipartizioni.DisposeDati();
        }
        internal void AggiornaDatiForm()
        {
            InitCampiEdit();
            AggiornaElencoRipartizioni(1);
        }
        /// <summary>
        /// With azzeraEdit false the description is kept; the type radio handler uses this so that
        /// only the radios and percentages are reset.
        /// </summary>
        private void InitCampiEdit(bool azzeraEdit = true)
        {
            
            // btnCambiaCodiceRipa_Click shows its question only when this Text is non-empty.
            this.btnCambiaCodiceRipa.Text = "";
            if (azzeraEdit)
            {

                this.usCtrlDescrizione.redCtrl.Text = "";
            }

            // Radios return to Generico; callers that need another type check it afterwards.
            this.rdBtnTipoLavGenerico.IsChecked = true;
            this.rdBtnTipoLavMisura.IsChecked = false;
            this.rdBtnTipoLavCorpo.IsChecked = false;
            this.rdBtnTipoLavEconomia.IsChecked = false;
            this.rdBtnTipoLavSicurezza.IsChecked = false;

            // All five pairs are zeroed so that only the pair of the current type shows values.
            this.txtSicu1.Value = 0;
            this.txtMano1.Value = 0;

            this.txtSicu2.Value = 0;
            this.txtMano2.Value = 0;

            this.txtSicu3.Value = 0;
            this.txtMano3.Value = 0;

            this.txtSicu4.Value = 0;
            this.txtMano4.Value = 0;
            
            this.txtSicu5.Value = 0;
            this.txtMano5.Value = 0;
            
        }
        private void FileToForm(string cod)
        {
            // Cleared first, so a blank code or one with no stored row leaves zeroed fields.
            InitCampiEdit();

            FileRipartizioni qRipartizioni = null;
            DatiFileRipartizioni record = new DatiFileRipartizioni();

            // Stored before reading, so a later LostFocus with the same text does not reload.
            _oldCodice = cod;

            // A blank or whitespace code skips the database and shows the fresh record's defaults.
            if (!String.IsNullOrEmpty(cod.Trim()))
            {
                qRipartizioni = new FileRipartizioni();

                qRipartizioni.PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
                qRipartizioni.GetDati(_livelloSelect, cod, record);

                qRipartizioni.DisposeDati();
            }

            // The requested code is copied into the record so the code box shows it even when no
            // row was read.
            record.Codice = cod;

            this.txtCodice.Text = record.Codice;
            // The description may be stored as RTF or as plain text; IsTestoRtf decides whether
            // RtfText or Text receives it.
            if (UtilityDialoghi.IsTestoRtf(record.DescrizioneRTF))
            {
                this.usCtrlDescrizione.redCtrl.RtfText = record.DescrizioneRTF;
            }
            else
            {
                this.usCtrlDescrizione.redCtrl.Text = record.DescrizioneRTF;
            }
            
            // The loaded type becomes the current selection, so FormToFile saves into the same
            // pair.
            _tipoSuddivisioneSelect = record.ACorpo;

            // A value outside 0 to 4 leaves Generico checked from InitCampiEdit and fills no pair.
            if (record.ACorpo == 0)
            {
                this.rdBtnTipoLavGenerico.IsChecked = true;
            }
            else if (record.ACorpo == 1)
            {
                this.rdBtnTipoLavMisura.IsChecked = true;
            }
            else if (record.ACorpo == 2)
            {
                this.rdBtnTipoLavCorpo.IsChecked = true;
            }
            else if (record.ACorpo == 3)
            {
                this.rdBtnTipoLavEconomia.IsChecked = true;
            }
            else if (record.ACorpo == 4)
            {
                this.rdBtnTipoLavSicurezza.IsChecked = true;
            }

            // Stored doubles are cast to decimal for the editors; e.g. ACorpo 2 fills txtSicu3 and
            // txtMano3.
            if (record.ACorpo == 0)
            {
                this.txtSicu1.Value = (decimal)record.PercSicurezza;
                this.txtMano1.Value = (decimal)record.PercManoOpera;
            }
            else if (record.ACorpo == 1)
            {
                this.txtSicu2.Value = (decimal)record.PercSicurezza;
                this.txtMano2.Value = (decimal)record.PercManoOpera;
            }
            else if (record.ACorpo == 2)
            {
                this.txtSicu3.Value = (decimal)record.PercSicurezza;
                this.txtMano3.Value = (decimal)record.PercManoOpera;
            }
            else if (record.ACorpo == 3)
            {
                this.txtSicu4.Value = (decimal)record.PercSicurezza;
                this.txtMano4.Value = (decimal)record.PercManoOpera;
            }
            else if (record.ACorpo == 4)
            {
                this.txtSicu5.Value = (decimal)record.PercSicurezza;
                this.txtMano5.Value = (decimal)record.PercManoOpera;
            }
            
        }

        //----------------------------------------------------------
        //                      Eventi Controllo
        //----------------------------------------------------------
        //------------------
        //  Eventi controllo focus
        //------------------
        private void txtCodice_LostFocus(object sender, RoutedEventArgs e)
        {
            // Reloads only when the text differs from the last loaded code.
            if (String.Compare(_oldCodice, this.txtCodice.Text) != 0)
            {

                FileToForm(this.txtCodice.Text);
            }
        }
        //------------------
        //  Eventi lookUpEdit
        //------------------
        private void lookUpEditQryArchivio_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // An empty selection is ignored, so clearing the lookup does not blank the form.
            if (!String.IsNullOrEmpty(this.lookUpEditQryArchivio.Text.Trim()))
            {

                FileToForm(this.lookUpEditQryArchivio.Text);
            }
        }
        //------------------
        //  Eventi button
        //------------------
        private void btnElimina_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is deleted unless the user answers Yes and the code is non-blank.
            if (MessageBox.Show("Desiderate eliminare i dati della tabella ?", "Conferma", MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                                                                                                                MessageBoxResult.Yes)
            {

                if (!String.IsNullOrEmpty(this.txtCodice.Text.Trim()))
                {
                    FileRipartizioni qRipartizioni = new FileRipartizioni();
                    qRipartizioni.PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);

                    // The row is identified by level and code together; the code passes through
                    // VerificaStringa before being quoted.
                    string sWhere = "LivelloRipartizione=" + _livelloSelect.ToString() + " And "
                                  + " Codice='" + qRipartizioni.VerificaStringa(this.txtCodice.Text) + "'";
                    qRipartizioni.Delete(sWhere);

                    // Clears the form and resets _oldCodice to empty.
                    FileToForm("");

                    qRipartizioni.DisposeDati();
                    qRipartizioni = null;

                    // Reloads the current level so the deleted code leaves the lookup.
                    AggiornaElencoRipartizioni(_livelloSelect);
                }
            }
        }
        /// <summary>
        /// Writes nothing when the code is blank.
        /// </summary>
        internal void FormToFile()
        {
            FileRipartizioni qRipartizioni = null;
            DatiFileRipartizioni record = null;

            if (!String.IsNullOrEmpty(this.txtCodice.Text.Trim()))
            {
                record = new DatiFileRipartizioni();

                qRipartizioni = new FileRipartizioni();
                qRipartizioni.PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);

                record.Codice = this.txtCodice.Text;
                // The description is stored twice: as RTF and, in DescrizioneQUERY, as plain text.
                record.DescrizioneRTF = this.usCtrlDescrizione.redCtrl.RtfText;
                record.DescrizioneQUERY = this.usCtrlDescrizione.redCtrl.Text;

                record.LivelloRipartizione = _livelloSelect;
                // Only the pair matching this type is read; the other four pairs are not saved.
                record.ACorpo = _tipoSuddivisioneSelect;

                if (record.ACorpo == 0)
                {
                    record.PercSicurezza = (double)this.txtSicu1.Value;
                    record.PercManoOpera = (double)this.txtMano1.Value;
                }
                else if (record.ACorpo == 1) 
                {
                    record.PercSicurezza = (double)this.txtSicu2.Value;
                    record.PercManoOpera = (double)this.txtMano2.Value;
                }
                else if (record.ACorpo == 2)
                {
                    record.PercSicurezza = (double)this.txtSicu3.Value;
                    record.PercManoOpera = (double)this.txtMano3.Value;
                }
                else if (record.ACorpo == 3)
                {
                    record.PercSicurezza = (double)this.txtSicu4.Value;
                    record.PercManoOpera = (double)this.txtMano4.Value;
                }
                else if (record.ACorpo == 4)
                {
                    record.PercSicurezza = (double)this.txtSicu5.Value;
                    record.PercManoOpera = (double)this.txtMano5.Value;
                }
                
                string sWhere = "LivelloRipartizione=" + _livelloSelect.ToString() + " And "
                              + " Codice='" + qRipartizioni.VerificaStringa(record.Codice) + "'";

                // Update first, append as fallback: saving a new code "X" at level 2 finds no row
                // to update, so the record is appended.
                if (!qRipartizioni.ScriviRecordUpDate(record, sWhere))
                {
                    qRipartizioni.ScriviRecordAppend(record);
                }
                qRipartizioni.DisposeDati();
                qRipartizioni = null;
                record = null;

                // Refreshes the lookup so a new code appears in the list.
                AggiornaElencoRipartizioni(_livelloSelect);
            }
        }
        internal void DeAlloca()
        {
            // The database manager is disposed before the references are dropped.
            _gstDB.DisposeDati();

            _vectRipa.Clear();

            _gstDB = null;
            _vectRipa = null;
        }

        /// <summary>
        /// Codes belong to one level, so switching level reloads the list and clears the form; the
        /// level 2 and 3 handlers do the same.
        /// </summary>
        private void rdBtnLivello1_Click(object sender, RoutedEventArgs e)
        {
            _livelloSelect = 1;
            AggiornaElencoRipartizioni(_livelloSelect);
            FileToForm("");
        }

        private void rdBtnLivello2_Click(object sender, RoutedEventArgs e)
        {
            _livelloSelect = 2;
            AggiornaElencoRipartizioni(_livelloSelect);
            FileToForm("");
        }

        private void rdBtnLivello3_Click(object sender, RoutedEventArgs e)
        {
            _livelloSelect = 3;
            AggiornaElencoRipartizioni(_livelloSelect);
            FileToForm("");
        }

        /// <summary>
        /// Shared by the five type radios; the sender picks the type, e.g. rdBtnTipoLavCorpo sets
        /// 2. Percentages typed for the previous type are zeroed, but the description is kept.
        /// </summary>
        private void rdBtnTipoLavGenerico_Click(object sender, RoutedEventArgs e)
        {
            InitCampiEdit(false);

            if (sender == this.rdBtnTipoLavGenerico)
            {
                _tipoSuddivisioneSelect = 0;
                this.rdBtnTipoLavGenerico.IsChecked = true;
            }
            else if (sender == this.rdBtnTipoLavMisura)
            {
                _tipoSuddivisioneSelect = 1;
                this.rdBtnTipoLavMisura.IsChecked = true;
            }
            else if (sender == this.rdBtnTipoLavCorpo)
            {
                _tipoSuddivisioneSelect = 2;
                this.rdBtnTipoLavCorpo.IsChecked = true;
            }
            // Each test compares the sender with a different button, so at most one assignment
            // runs.
            if (sender == this.rdBtnTipoLavEconomia)
            {
                _tipoSuddivisioneSelect = 3;
                this.rdBtnTipoLavEconomia.IsChecked = true;
            }
            if (sender == this.rdBtnTipoLavSicurezza)
            {
                _tipoSuddivisioneSelect = 4;
                this.rdBtnTipoLavSicurezza.IsChecked = true;
            }
        }

        /// <summary>
        /// The question appears only when the button's Text is non-empty, and InitCampiEdit clears
        /// that Text.
        /// </summary>
        private void btnCambiaCodiceRipa_Click(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(this.btnCambiaCodiceRipa.Text))
            {
                DXMessageBox.Show("Desiderate continuare con il cambio del codice ?",
                                   "Conferma",
                                   MessageBoxButton.YesNo,
                                   MessageBoxImage.Question
                                   );
            }
        }
    }
}
