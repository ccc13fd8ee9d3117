/*
 * Loads three description texts from the FileTestataPiedeStampe table into three text boxes and
 * saves them back. The constructor creates a private GestioneDatabase for the given job, or for
 * the general base archives when the job is null. FileToForm and FormToFile both reach the table
 * through connection 0 of that object. DeAlloca drops the object, so it has to be the last call.
 */
#pragma warning disable 1591

namespace ComWin2016.Dialoghi.ABase {
    
    
    /// <summary>
    /// Interaction logic for UCtrlArchivioTestataPiedePerStampe.xaml
    /// </summary>
    public partial class UCtrlArchivioTestataPiedePerStampe : System.Windows.Controls.UserControl {
        
        /// <summary>
        /// Created in Alloca and set to null in DeAlloca; every read and write goes through its
        /// PtrAllocaDB connection 0.
        /// </summary>
        private ComWin2016.Calcoli.Database.GestioneDatabase _gstDB;

        /// <summary>
        /// Alloca must come first, because _gstDB is null until it runs and the next line would
        /// throw. A null job makes the database object allocate the general base archives instead.
        /// </summary>
        public UCtrlArchivioTestataPiedePerStampe(ComWin2016.Calcoli.Gestione.Lavoro ptr) {
            this.InitializeComponent();
            this.Alloca();
            this._gstDB.PtrLavoroAttuale = ptr;
            if (ptr == null) {
                this._gstDB.AllocaDataBaseArchiviDiBaseGenerali();
            }
        }
        
        private void Alloca() {
            this._gstDB = new ComWin2016.Calcoli.Database.GestioneDatabase();
        }
        
        /// <summary>
        /// Fills the boxes by the position of each row in the default query's result, not by its
        /// Codice: row 1 goes to the first box, row 2 to the second and row 3 to the third. Any
        /// further rows are counted but ignored. With only two rows, s03 stays "", so the third box
        /// is cleared.
        /// </summary>
        internal void FileToForm() {
            // Variabili locali di lavoro
            int queryNumero;
            ComWin2016.Files.ABase.FileTestataPiedeStampe fileFile;
            int numRecDB;
            ComWin2016.Files.ABase.DatiFileTestataPiedeStampe recFileElenco;
            string s01;
            string s02;
            string s03;
            // Inizio
            queryNumero = 0;
            fileFile = new ComWin2016.Files.ABase.FileTestataPiedeStampe();
            fileFile.PtrConnessioneSQLiteNet4CSharp = this._gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            fileFile.GeneraTabella();
            recFileElenco = new ComWin2016.Files.ABase.DatiFileTestataPiedeStampe();
            // Leggo ed analizzo
            fileFile.PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            fileFile.AddTransazione(fileFile.PtrConnessioneSQLiteNet4CSharp.StartTransazione());
            fileFile.AddCommand(queryNumero, fileFile.StringaQueryDefault);
            fileFile.AddSQLiteDataReader(queryNumero);
            numRecDB = 0;
            s01 = "";
            s02 = "";
            s03 = "";
            while (fileFile.VectSQLiteDataReader[queryNumero].Read()) {
                // The same record object is refilled on every pass, so only the Descrizione copied
                // into s01 to s03 is kept.
                fileFile.LeggiRecord(recFileElenco, 0);
                numRecDB++;
                if (numRecDB == 1) {
                    s01 = recFileElenco.Descrizione;
                }
                else if (numRecDB == 2) {
                    s02 = recFileElenco.Descrizione;
                }
                else if (numRecDB == 3) {
                    s03 = recFileElenco.Descrizione;
                }
            }
            // Rilascio memoria etc
            fileFile.PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            fileFile.DisposeQuery(queryNumero, true, true, true, true);
            fileFile.DisposeDati();
            fileFile = null;
            // Aggiorna Form
            this.textEditPrimaPagina.Text = s01;
            this.textEditUltimaPaginaEco.Text = s02;
            this.textEditUltimaPaginaGen.Text = s03;
        }
        
        /// <summary>
        /// Writes the three boxes as records 01, 02 and 03, in that order. One record object is
        /// reused, and only Codice and Descrizione change between appends.
        /// </summary>
        internal void FormToFile() {
            // Variabili locali di lavoro
            ComWin2016.Files.ABase.FileTestataPiedeStampe fileFile;
            ComWin2016.Files.ABase.DatiFileTestataPiedeStampe recFileDati;
            // Inizio
            fileFile = new ComWin2016.Files.ABase.FileTestataPiedeStampe();
            fileFile.PtrConnessioneSQLiteNet4CSharp = this._gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            recFileDati = new ComWin2016.Files.ABase.DatiFileTestataPiedeStampe();
            // Scrive il file
            fileFile.Delete("");
            recFileDati.Codice = "01";
            recFileDati.Descrizione = this.textEditPrimaPagina.Text;
            fileFile.ScriviRecordAppend(recFileDati);
            recFileDati.Codice = "02";
            recFileDati.Descrizione = this.textEditUltimaPaginaEco.Text;
            fileFile.ScriviRecordAppend(recFileDati);
            recFileDati.Codice = "03";
            recFileDati.Descrizione = this.textEditUltimaPaginaGen.Text;
            fileFile.ScriviRecordAppend(recFileDati);
            // Rilascio memoria etc
            fileFile.DisposeDati();
        }
        
        /// <summary>
        /// Leaves _gstDB null, so calling FileToForm or FormToFile afterwards on the same instance
        /// would throw.
        /// </summary>
        internal void DeAlloca() {
            this._gstDB.DisposeDati();
            this._gstDB = null;
        }
    }
}

#pragma warning restore 1591
