/*
 * Loads and saves the final-statement data for a work. This covers the final Durc number and date
 * kept in the general-data file, plus force-majeure damage rows and amicable-settlement rows kept
 * in two SQLite tables on connection 0. The constructor binds two input managers to the dialog's
 * group boxes, canvases and borders. FileToForm opens the connection, makes sure both tables
 * exist, lists their rows padded with blanks, hands them to the managers, and then closes the
 * connection. FormToFile reads the managers back and rewrites each table row by row.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

using ComWin2016.Dialoghi.Modulistica;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.GestoriInput.Modulistica;
using ComWin2016.Calcoli.FilesComWin;

using ElreDex.Date;

namespace ComWin2016.GestoreDialoghi.Modulistica
{
    class GestoreDialogoDatiPerStatoFinale
    {
        private DlgWinDatiPerStatoFinale _ptrDlgWinDatiPerStatoFinale;     // Puntatore al dialogo specifico gestito.
        private Lavoro _ptrLavoro;                                      // Puntatore alla classe principale di gestione del lavoro.

        /// <summary>
        /// Despite its name, this is the Border list for the damage manager: null at slot 0, then
        /// brdDataDenuncia and brdDataAccert.
        /// </summary>
        private List<Border> vectStDtSospRiprLavori;
        private GestoreInputDanniForzaMaggiore inputDanniForzaMaggiore;
        private List<Border> vectStAccordo;
        private GestoreInputAccordoBonario inputAccordoBonario;
        public GestoreDialogoDatiPerStatoFinale(DlgWinDatiPerStatoFinale ptr, Lavoro _ptrL)
        {
            _ptrDlgWinDatiPerStatoFinale = ptr;
            _ptrLavoro = _ptrL;
            InitGestoriInput();
        }

        private void InitGestoriInput()
        {
            vectStDtSospRiprLavori = new List<Border>();
            vectStDtSospRiprLavori.Add(null);
            vectStDtSospRiprLavori.Add(_ptrDlgWinDatiPerStatoFinale.brdDataDenuncia);
            vectStDtSospRiprLavori.Add(_ptrDlgWinDatiPerStatoFinale.brdDataAccert);

            inputDanniForzaMaggiore = new GestoreInputDanniForzaMaggiore(_ptrDlgWinDatiPerStatoFinale.grpBoxForzaMaggiore, _ptrDlgWinDatiPerStatoFinale.cnvForzaMaggione, vectStDtSospRiprLavori);

            vectStAccordo = new List<Border>();
            vectStAccordo.Add(null);
            vectStAccordo.Add(_ptrDlgWinDatiPerStatoFinale.brdImporto);
            vectStAccordo.Add(_ptrDlgWinDatiPerStatoFinale.brdNVerbale);
            vectStAccordo.Add(_ptrDlgWinDatiPerStatoFinale.brdDataVerbale);

            inputAccordoBonario = new GestoreInputAccordoBonario(_ptrDlgWinDatiPerStatoFinale.grpBoxDateProroghe, _ptrDlgWinDatiPerStatoFinale.cnvDateProroghe, vectStAccordo);
          }

        public void FileToForm()
        {
            FileDatiGeneraliLavoro vectFile = _ptrLavoro.PtrFileDatiGeneraliLavoro;

            _ptrDlgWinDatiPerStatoFinale.txtBoxNDurc.Text = vectFile.GetNumeroDoumentoDurcFinale();
            _ptrDlgWinDatiPerStatoFinale.dtEDDataDurc.DateTime = vectFile.GetDataDocumentoDurcFinale().ToDateTime;

            FileDanniForzaMaggiore dbDanni = new FileDanniForzaMaggiore();
            dbDanni.PtrConnessioneSQLiteNet4CSharp = _ptrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            // VerifyOpen(0) is called both before and after GeneraTabella, so the connection is
            // checked again before ElencoDati reads the table.
            _ptrLavoro.VerifyOpen(0);
            dbDanni.GeneraTabella();
            _ptrLavoro.VerifyOpen(0);
            List<DatiFileDanniForzaMaggiore> arrDanni = new List<DatiFileDanniForzaMaggiore>();
            dbDanni.ElencoDati(arrDanni);
            // Pads the list to 33 rows, because the loop runs from Count to 32 inclusive: 5 loaded
            // rows get 28 blanks, while 33 or more loaded rows are left as they are.
            for (int i = arrDanni.Count; i <= 32; i++)
            {
                arrDanni.Add(new DatiFileDanniForzaMaggiore());
            }
            inputDanniForzaMaggiore.SetDati(arrDanni);

            FileAccordoBonario dbAccordo = new FileAccordoBonario();
            dbAccordo.PtrConnessioneSQLiteNet4CSharp = _ptrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            _ptrLavoro.VerifyOpen(0);
            dbAccordo.GeneraTabella();
            _ptrLavoro.VerifyOpen(0);
            List<DatiFileAccordoBonario> arrAccordo = new List<DatiFileAccordoBonario>();
            dbAccordo.ElencoDati(arrAccordo);
            for (int i = arrAccordo.Count; i <= 32; i++)
            {
                arrAccordo.Add(new DatiFileAccordoBonario());
            }
            inputAccordoBonario.SetDati(arrAccordo);

            // The connection is closed only after both tables have been read, and both file
            // objects are disposed afterwards.
            _ptrLavoro.VerifyClose(0);
            dbDanni.DisposeDati();
            dbAccordo.DisposeDati();
            dbDanni = null;
            dbAccordo = null;
        }

        /// <summary>
        /// Writes the form back: the Durc fields go to the general-data file first, then each table
        /// is rewritten from its manager's rows.
        /// </summary>
        public void FormToFile()
        {
            int j;
            TsCsDate data = new TsCsDate();

            FileDatiGeneraliLavoro vectFile = _ptrLavoro.PtrFileDatiGeneraliLavoro;

            vectFile.SetNumeroDoumentoDurcFinale(_ptrDlgWinDatiPerStatoFinale.txtBoxNDurc.Text);
            data.Set(_ptrDlgWinDatiPerStatoFinale.dtEDDataDurc.DateTime);
            vectFile.SetDataDocumentoDurcFinale(data);

            FileDanniForzaMaggiore dbDanni = new FileDanniForzaMaggiore();
            dbDanni.PtrConnessioneSQLiteNet4CSharp = _ptrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            List<DatiFileDanniForzaMaggiore> arrDanni = new List<DatiFileDanniForzaMaggiore>();
            inputDanniForzaMaggiore.GetDati(arrDanni);
            // Delete runs before any append, then every row that GetDati put in the list is
            // appended in list order; an empty list appends nothing.
            dbDanni.Delete("");
            for(j=0; j < arrDanni.Count; j++ )
            {
                dbDanni.ScriviRecordAppend(arrDanni[j]);
            }
            dbDanni.DisposeDati();
            dbDanni = null;

            FileAccordoBonario dbAccordo = new FileAccordoBonario();
            dbAccordo.PtrConnessioneSQLiteNet4CSharp = _ptrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            List<DatiFileAccordoBonario> arrAccordo = new List<DatiFileAccordoBonario>();
            inputAccordoBonario.GetDati(arrAccordo);
            // The settlement table follows the same rewrite order: Delete, then one append per
            // form row.
            dbAccordo.Delete("");
            for (j = 0; j < arrAccordo.Count; j++)
            {
                dbAccordo.ScriviRecordAppend(arrAccordo[j]);
            }
            dbAccordo.DisposeDati();
            dbAccordo = null;
        }
    }
}
