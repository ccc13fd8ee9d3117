/*
 * Two WPF user controls edit settings kept in SQLite tables, reached through connection 0 of a
 * GestioneDatabase. The first moves one signature record between the database and eight text
 * boxes. It reads with an explicit transaction and reader loop, and writes by calling Delete and
 * then appending a record with code "01". The second lists precalculated formulas by code in a
 * lookup and loads one formula into text boxes, with its twelve variable rows split across two
 * grids of nine and three rows. It saves, deletes or reloads the formula by that code. DeAlloca
 * disposes the database manager and nulls the fields, so no other method of the control can run
 * after it.
 */
namespace ComWin2016.Dialoghi.ABase
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    //--- Add
    using DevExpress.Xpf.PdfViewer;
    using ComWin2016.Calcoli.Database;
    using ComWin2016.Files.ABase;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Markup;
    using ComWin2016.Files;
    using DevExpress.XtraRichEdit;
    using DevExpress.Xpf.RichEdit;
    using DevExpress.XtraRichEdit.API.Native;

    /// <summary>
    /// Logica di interazione per UCtrlArchivioFirmeStampe.xaml
    /// </summary>
    public partial class UCtrlArchivioFirmeStampe : UserControl
    {
        /// <summary>
        /// Created by Alloca. Every read and write in the control goes through its connection at
        /// index 0. DeAlloca sets it to null.
        /// </summary>
        GestioneDatabase _gstDB;
        //-------------------------
        public UCtrlArchivioFirmeStampe(Calcoli.Gestione.Lavoro ptr)
        {
            InitializeComponent();
            // Alloca must run before the next line, which sets a property on the object it
            // creates.
            Alloca();
            _gstDB.PtrLavoroAttuale = ptr; //---> Lavoro che verra processato e che contiene tutti i parametri generali
            //-----------------------
            if (ptr == null)
            {
                //--- Alloca tutti i DB sul percorso Impostazioni
                _gstDB.AllocaDataBaseArchiviDiBaseGenerali();
            }
        }
        //------------------------------------
        void Alloca()
        {
            this._gstDB = new GestioneDatabase();
        }
        //--------------------------------
        internal void FileToForm()
        {
            // LeggiRecord fills dati for each row read. If the table has no rows, dati stays as
            // constructed and the boxes get its initial values.
            DatiFileFirmeStampe dati = new DatiFileFirmeStampe();
            FileFirmeStampe f = new FileFirmeStampe();
            
            f.PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);

            f.GeneraTabella();
            Int32 jj = 0;
            // The connection is opened, then a transaction is added and a command with the default
            // query and a reader are attached to that last transaction slot.
            f.PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            f.AddTransazione(f.PtrConnessioneSQLiteNet4CSharp.StartTransazione());
            f.AddCommand(f.VectTransaction.Count - 1, f.StringaQueryDefault);
            f.AddSQLiteDataReader(f.VectTransaction.Count - 1);
            // jj keeps the slot index so that the read loop and DisposeQuery address the same
            // reader.
            jj = f.VectTransaction.Count - 1;
            while (((System.Data.Common.DbDataReader)f.VectSQLiteDataReader[jj]).Read())
            {
                f.LeggiRecord(dati, jj);
            }
            f.PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            f.DisposeQuery(jj, true, true, true, true);
            f.DisposeDati();         
            f = null;

            // Three signatures each for Libretti and Rc, but only two for Certificato.
            txtFirma1LM.Text = dati.Firma1Libretti;
            txtFirma2LM.Text = dati.Firma2Libretti;
            txtFirma3LM.Text = dati.Firma3Libretti;

            txtFirma1RC.Text = dati.Firma1Rc;
            txtFirma2RC.Text = dati.Firma2Rc;
            txtFirma3RC.Text = dati.Firma3Rc;

            txtFirma1CP.Text = dati.Firma1Certificato;
            txtFirma2CP.Text = dati.Firma2Certificato;
        }
        //----------------------------
        internal void FormToFile()
        {
            DatiFileFirmeStampe dati = new DatiFileFirmeStampe();
            FileFirmeStampe f = new FileFirmeStampe();
            f.PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);

            // Delete runs before the append, and every save writes the fixed code "01".
            f.Delete("");

            dati.Codice = "01";
            dati.Firma1Libretti = txtFirma1LM.Text;
            dati.Firma2Libretti = txtFirma2LM.Text;
            dati.Firma3Libretti = txtFirma3LM.Text;

            dati.Firma1Rc = txtFirma1RC.Text;
            dati.Firma2Rc = txtFirma2RC.Text;
            dati.Firma3Rc = txtFirma3RC.Text;

            dati.Firma1Certificato = txtFirma1CP.Text;
            dati.Firma2Certificato = txtFirma2CP.Text;
            f.ScriviRecordAppend(dati);

            f.DisposeDati();
        }

        //---------------------
        internal void DeAlloca()
        {
            //-------------------------------------
            this._gstDB.DisposeDati();
            //-------------------------
            this._gstDB = null;
        }
       //--------------------------------
    }

    /// <summary>
    /// Logica di interazione per UCtrlArchivioFormulePrecalcolate.xaml
    /// </summary>
    public partial class UCtrlArchivioFormulePrecalcolate : UserControl
    {
        /// <summary>
        /// Database manager for this control. AllocaDataBaseArchiviDiBaseGenerali is always called
        /// in the constructor, unlike in the signatures control.
        /// </summary>
        GestioneDatabase _gstDB;
        //-------------------------
        List<DatiFileFormulePrecalcolate01> _vectFormule;
        /// <summary>
        /// Nine variable rows bound to grdVariabNormali. _vect2 holds the three rows bound to
        /// grdVariabFormule. FileToForm rebuilds both, and FormToFile reads them back by fixed
        /// index.
        /// </summary>
        List<RigoNomiVariabili> _vect1;
        List<RigoNomiVariabili> _vect2;

        /// <summary>
        /// Code last loaded by FileToForm. The LostFocus handler compares against it to avoid
        /// reloading the same code.
        /// </summary>
        string _oldCodice;
        //-----------------------------
        public UCtrlArchivioFormulePrecalcolate()
        {
            InitializeComponent();
            // Starts empty, so the first non-empty code typed always differs and triggers a load.
            _oldCodice = "";
             //--- Alloca tutti i DB sul percorso Impostazioni
            Alloca();
            _gstDB.AllocaDataBaseArchiviDiBaseGenerali();
        }
        //------------------------------------
        void Alloca()
        {
            this._gstDB = new GestioneDatabase();
            this._vectFormule = new List<DatiFileFormulePrecalcolate01>();
            this._vect1 = new List<RigoNomiVariabili>();
            this._vect2 = new List<RigoNomiVariabili>();
        }
        //---------------------------------
        void AggiornaElencoFormule()
        { 
            FileFormulePrecalcolate01 f = new FileFormulePrecalcolate01();
            f.PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            f.GeneraTabella();
            f.ElencoFormule(_vectFormule,true);
            // Clearing ItemsSource first makes the control rebind to the same list instance after
            // ElencoFormule has changed its contents.
            lookUpEditQryArchivio.ItemsSource = null;
            lookUpEditQryArchivio.ItemsSource = _vectFormule;
            // The code is used as both display and value, so the lookup's Text is a code that
            // FileToForm can load directly.
            lookUpEditQryArchivio.DisplayMember = "Codice";
            lookUpEditQryArchivio.ValueMember = "Codice";
            lookUpEditQryArchivio.RefreshData();
            f.DisposeDati();
        }
        //--------------------------------
        internal void AggiornaDatiForm()
        {
            AggiornaElencoFormule();
        }
        //--------------------------
        void FileToForm(string cod)
        {
            // A blank or whitespace code skips the database, so dati and dati2 stay as constructed
            // and the form is cleared. The code is still recorded in _oldCodice.
            DatiFileFormulePrecalcolate01 dati = new DatiFileFormulePrecalcolate01();
            DatiFileFormulePrecalcolate02 dati2 = new DatiFileFormulePrecalcolate02();
            //-------------------------------------------------
            _oldCodice = cod;
            _vect1.Clear();
            _vect2.Clear();
            //-----------------------------------------
            if (!string.IsNullOrEmpty(cod.Trim()))
            {
                FileFormulePrecalcolate01 f = new FileFormulePrecalcolate01();
                f.PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
                f.GetDati(cod, dati);
                f.DisposeDati();

                FileFormulePrecalcolate02 f2 = new FileFormulePrecalcolate02();
                f2.PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
                f2.GeneraTabella();
                f2.GetDati(cod, dati2);
                f2.DisposeDati();
            }
            // The typed code is kept even when no stored record matched it, so a new formula can
            // be entered under it.
            dati.Codice = cod;
            //-------------------------
            // A code not stored yet has no variables: twelve blank entries give its nine and three blank rows.
            if (dati2.NomeVariabile.Count == 0)
            {
                dati2.AssegnaDatiNullivettore();
            }
            // Entries 0 to 8 become rows numbered 1 to 9. The lists in dati2 must hold at least
            // twelve entries, or the indexing below throws.
            for (Int32 i = 0; i <= 8; ++i)
            {
                _vect1.Add(new RigoNomiVariabili());
                _vect1[_vect1.Count - 1].Progressivo = i + 1;
                _vect1[_vect1.Count - 1].NomeVariabile = dati2.NomeVariabile[i];
                _vect1[_vect1.Count - 1].DescrizioneVariabile = dati2.DescrizioneVariabile[i];
            }
            // Entries 9 to 11 are renumbered from 1. For example, i = 9 gives Progressivo 1.
            for (Int32 i = 9; i <= 11; ++i)
            {
                _vect2.Add(new RigoNomiVariabili());
                _vect2[_vect2.Count - 1].Progressivo = i - 8;
                _vect2[_vect2.Count - 1].NomeVariabile = dati2.NomeVariabile[i];
                _vect2[_vect2.Count - 1].DescrizioneVariabile = dati2.DescrizioneVariabile[i];
            }
            //-------------------------------------------
            txtCodice.Text = dati.Codice;
            txtDescr.Text = dati.Descrizione;
            txtFormulaPrecalco1.Text = dati.FormulaPrecalcolata1;
            txtFormulaPrecalco2.Text = dati.FormulaPrecalcolata2;
            txtFormulaPrecalco3.Text = dati.FormulaPrecalcolata3;
            txtFormula.Text = dati.Formula;
            //---------------------------------------
            grdVariabNormali.ItemsSource = _vect1;
            grdVariabNormali.RefreshData();
            grdVariabFormule.ItemsSource = _vect2;
            grdVariabFormule.RefreshData();

        }
        //--------------------------------------------
        private void txtCodice_LostFocus(object sender, RoutedEventArgs e)
        {
            // A reload only happens when the text differs from the loaded code, so leaving the box
            // unchanged keeps unsaved grid edits.
            if (string.Compare(_oldCodice, txtCodice.Text) != 0)
            {
                FileToForm(txtCodice.Text);                
            }
        }
        //------------------------------------------
        private void lookUpEditQryArchivio_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // A blank selection is ignored rather than clearing the form.
            if(!string.IsNullOrEmpty(lookUpEditQryArchivio.Text.Trim()))
            {
                FileToForm(lookUpEditQryArchivio.Text);                
            }
        }
        //------------------------------------------
        private void btnElimina_Click(object sender, RoutedEventArgs e)
        {
            if (System.Windows.MessageBox.Show("Desiderate eliminare i dati della formula ?", "Conferma", 
                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                if (!string.IsNullOrEmpty(txtCodice.Text.Trim()))
                {
                    FileFormulePrecalcolate01 fa = new FileFormulePrecalcolate01();
                    fa.PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
                    FileFormulePrecalcolate02 f02= new FileFormulePrecalcolate02();
                    f02.PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);

                    // A single condition, built from the code after VerificaStringa, deletes the
                    // formula from both tables.
                    string str = "CodiForm='" + fa.VerificaStringa(txtCodice.Text) + "'";

                    fa.Delete(str);
                    f02.Delete(str);
                    // Loading the empty code clears the fields and grids and resets _oldCodice.
                    FileToForm("");
                    
                    fa.DisposeDati();
                    fa = null;
                    f02.DisposeDati();

                    // Rebuilds the lookup list so the deleted code disappears from it.
                    AggiornaElencoFormule();
                }
            }
        }
        //-------------------------
        internal void FormToFile()
        {
            // With a blank code, nothing is written and the list is not refreshed.
            if (!string.IsNullOrEmpty(txtCodice.Text.Trim()))
            {
                Int32 jj;

                DatiFileFormulePrecalcolate01 dati = new DatiFileFormulePrecalcolate01();
                DatiFileFormulePrecalcolate02 dati2 = new DatiFileFormulePrecalcolate02();
                FileFormulePrecalcolate01 f = new FileFormulePrecalcolate01();
                f.PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
                FileFormulePrecalcolate02 f2 = new FileFormulePrecalcolate02();
                f2.PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);

                dati.Codice = txtCodice.Text;
                dati.Descrizione = txtDescr.Text;
                dati.FormulaPrecalcolata1 = txtFormulaPrecalco1.Text;
                dati.FormulaPrecalcolata2 = txtFormulaPrecalco2.Text;
                dati.FormulaPrecalcolata3 = txtFormulaPrecalco3.Text;
                dati.Formula = txtFormula.Text;

                string q = "CODIFORM='" + f.VerificaStringa(dati.Codice) + "'";

                // An update is tried first. If ScriviRecordUpDate returns false, the record is
                // appended, so an existing code is overwritten and a new one is inserted.
                if (!f.ScriviRecordUpDate(dati, q))
                {
                    f.ScriviRecordAppend(dati);
                }
                    
                // The nine rows of _vect1 and the three of _vect2, which FileToForm builds.
                for (jj = 0; jj <= 8; ++jj)
                {
                    dati2.Codice = dati.Codice;
                    dati2.NomeVariabile.Add(_vect1[jj].NomeVariabile);
                    dati2.DescrizioneVariabile.Add(_vect1[jj].DescrizioneVariabile);
                }
                for (jj = 0; jj <= 2; ++jj)
                {
                    dati2.Codice = dati.Codice;
                    dati2.NomeVariabile.Add(_vect2[jj].NomeVariabile);
                    dati2.DescrizioneVariabile.Add(_vect2[jj].DescrizioneVariabile);
                }

                // The twelve entries are written in the order 0 to 8, then 9 to 11. This matches
                // the layout FileToForm reads, so a reload puts each variable back in its row.
                f2.ScriviRecord(dati2);

                f.DisposeDati();
                f = null;

                f2.DisposeDati();
                f2 = null;
                
                // Refreshes the lookup so a newly saved code appears in it.
                AggiornaElencoFormule();
            }
        }
        //---------------------
        internal void DeAlloca()
        {
            //-------------------------------------
            this._gstDB.DisposeDati();          
            // The lists are emptied before their fields are set to null. After this, any method
            // using them throws.
            this._vectFormule.Clear();
            this._vect1.Clear();
            this._vect2.Clear();
            //-----------------------
            this._gstDB = null;
            this._vectFormule = null;
            this._vect1 = null;
            this._vect2 = null;
        }
        //---------------------------------
    }
}
