/*
 * Moves the header settings of a price list between the SQLite database of the current job and a
 * dialog page with six price slots. FileToForm first fills the six currency lookups and the six
 * rounding lookups from their tables. It then reads the first row of the header query and copies
 * the title, the classification flag and, for each slot, the description, currency code, rounding
 * code and relation into the controls. FormToFile builds a new record from the controls and
 * updates or appends the row whose Progressivo is 1. DisposeDati releases the two lookup tables,
 * so it expects FileToForm to have run first.
 */
namespace ComWin2016.GestoreDialoghi.DtgLavoro
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Data.SQLite;
    using System.Globalization;

    using TipoStdBool = System.Boolean;

    /// <summary>
    /// Keeps the two references passed to the constructor and the two lookup tables that FileToForm
    /// builds, and shares them between its methods.
    /// </summary>
    internal class GestorePaginaDlgPageDtgElencoPrezzi
    {
        /// <summary>
        /// Dialog page whose controls both directions read and write; DisposeDati sets it to null.
        /// </summary>
        ComWin2016.Dialoghi.DatiGenLavoro.DlgPageDtgElencoPrezzi ptrDlgPageDtgElencoPrezzi;
        ComWin2016.Calcoli.Gestione.Lavoro _ptrLavoroAttuale;

        /// <summary>
        /// Currency rows (CodVal, Nazione). One table feeds all six currency lookups, and it is
        /// kept as a field so DisposeDati can dispose it.
        /// </summary>
        DataTable _tableValuta;
        /// <summary>
        /// Rounding rows with every column of the table. One table feeds all six rounding lookups.
        /// </summary>
        DataTable _tableArrot;

        /// <summary>
        /// Read-only access to the job; every database open, close and transaction in this class
        /// goes through it.
        /// </summary>
        ComWin2016.Calcoli.Gestione.Lavoro PtrLavoroAttuale
        {
            get
            {
                return _ptrLavoroAttuale;
            }
        }

        public GestorePaginaDlgPageDtgElencoPrezzi(ComWin2016.Dialoghi.DatiGenLavoro.DlgPageDtgElencoPrezzi ptr,ComWin2016.Calcoli.Gestione.Lavoro ptrLav)
        {
            _ptrLavoroAttuale = ptrLav;
            ptrDlgPageDtgElencoPrezzi = ptr;
        }

        /// <summary>
        /// Opens the database, registers a transaction from connection 0 with the currency file
        /// object, and builds adapter slot 0 with the codes sorted by CodVal. The filled table's
        /// DefaultView is then bound to all six lookups. Because the view is shared, a sort or
        /// filter set on it changes all six lists at once.
        /// </summary>
        private void InizializzaLookUpEdValuta()
        {
            PtrLavoroAttuale.OpenDataBase();
            ComWin2016.Files.ABase.FileValute ptrFileValute = PtrLavoroAttuale.PtrMagazzino.PtrFileValute;
            _tableValuta = new DataTable();
            // An invariant locale makes the table's string comparisons, used for sorting and
            // filtering, independent of the user's regional settings.
            _tableValuta.Locale = System.Globalization.CultureInfo.InvariantCulture;
            ptrFileValute.AddTransazione(PtrLavoroAttuale.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0).StartTransazione());
            ptrFileValute.AddSQLiteDataAdapter(0, @"Select CodVal,Nazione from " + ptrFileValute.NomeTabella + " order by CodVal");
            ((DbDataAdapter)ptrFileValute.VectDataAdapter[0]).Fill(_tableValuta);
            ptrDlgPageDtgElencoPrezzi.lookUpEdValuta1.ItemsSource = _tableValuta.DefaultView;
            ptrDlgPageDtgElencoPrezzi.lookUpEdValuta1.DisplayMember = "CODVAL";
            ptrDlgPageDtgElencoPrezzi.lookUpEdValuta1.ValueMember = "CODVAL";

            ptrDlgPageDtgElencoPrezzi.lookUpEdValuta2.ItemsSource = _tableValuta.DefaultView;
            ptrDlgPageDtgElencoPrezzi.lookUpEdValuta2.DisplayMember = "CODVAL";
            ptrDlgPageDtgElencoPrezzi.lookUpEdValuta2.ValueMember = "CODVAL";

            ptrDlgPageDtgElencoPrezzi.lookUpEdValuta3.ItemsSource = _tableValuta.DefaultView;
            ptrDlgPageDtgElencoPrezzi.lookUpEdValuta3.DisplayMember = "CODVAL";
            ptrDlgPageDtgElencoPrezzi.lookUpEdValuta3.ValueMember = "CODVAL";

            ptrDlgPageDtgElencoPrezzi.lookUpEdValuta4.ItemsSource = _tableValuta.DefaultView;
            ptrDlgPageDtgElencoPrezzi.lookUpEdValuta4.DisplayMember = "CODVAL";
            ptrDlgPageDtgElencoPrezzi.lookUpEdValuta4.ValueMember = "CODVAL";

            ptrDlgPageDtgElencoPrezzi.lookUpEdValuta5.ItemsSource = _tableValuta.DefaultView;
            ptrDlgPageDtgElencoPrezzi.lookUpEdValuta5.DisplayMember = "CODVAL";
            ptrDlgPageDtgElencoPrezzi.lookUpEdValuta5.ValueMember = "CODVAL";

            ptrDlgPageDtgElencoPrezzi.lookUpEdValuta6.ItemsSource = _tableValuta.DefaultView;
            ptrDlgPageDtgElencoPrezzi.lookUpEdValuta6.DisplayMember = "CODVAL";
            ptrDlgPageDtgElencoPrezzi.lookUpEdValuta6.ValueMember = "CODVAL";                       
            // The database is closed before adapter slot 0 is disposed. The rows already live in
            // _tableValuta, because Fill copies them into the table, so the lookups keep their
            // items afterwards.
            PtrLavoroAttuale.CloseDataBase();
            ptrFileValute.DisposeDataAdapter(0,true);
        }

        /// <summary>
        /// Follows the same open, transaction, adapter slot 0, fill, bind, close and dispose steps
        /// as the currency lookups, this time for the rounding codes.
        /// </summary>
        private void InizializzaLookUpEdArrotondamento()
        {
            PtrLavoroAttuale.OpenDataBase();
            ComWin2016.Files.ABase.FileArrotonda01 ptrFileArrotonda01 = PtrLavoroAttuale.PtrMagazzino.PtrFileArrotonda01;
            string nomeFileArrot = ptrFileArrotonda01.NomeTabella;
            // The table name comes from the file object and is joined straight into the SQL. Rows
            // are ordered by CodiArrot so the lookups list the codes in sequence.
            string stringaSQLite = @"Select * from " + nomeFileArrot + " order by CodiArrot";
            _tableArrot = new DataTable();
            _tableArrot.Locale = System.Globalization.CultureInfo.InvariantCulture;
            ptrFileArrotonda01.AddTransazione(PtrLavoroAttuale.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0).StartTransazione());
            ptrFileArrotonda01.AddSQLiteDataAdapter(0, stringaSQLite);
            ((DbDataAdapter)ptrFileArrotonda01.VectDataAdapter[0]).Fill(_tableArrot);
            ptrDlgPageDtgElencoPrezzi.lookUpEdArrot1.ItemsSource = _tableArrot.DefaultView;
            ptrDlgPageDtgElencoPrezzi.lookUpEdArrot1.DisplayMember = "CODIARROT";
            ptrDlgPageDtgElencoPrezzi.lookUpEdArrot1.ValueMember = "CODIARROT";

            ptrDlgPageDtgElencoPrezzi.lookUpEdArrot2.ItemsSource = _tableArrot.DefaultView;
            ptrDlgPageDtgElencoPrezzi.lookUpEdArrot2.DisplayMember = "CODIARROT";
            ptrDlgPageDtgElencoPrezzi.lookUpEdArrot2.ValueMember = "CODIARROT";

            ptrDlgPageDtgElencoPrezzi.lookUpEdArrot3.ItemsSource = _tableArrot.DefaultView;
            ptrDlgPageDtgElencoPrezzi.lookUpEdArrot3.DisplayMember = "CODIARROT";
            ptrDlgPageDtgElencoPrezzi.lookUpEdArrot3.ValueMember = "CODIARROT";

            ptrDlgPageDtgElencoPrezzi.lookUpEdArrot4.ItemsSource = _tableArrot.DefaultView;
            ptrDlgPageDtgElencoPrezzi.lookUpEdArrot4.DisplayMember = "CODIARROT";
            ptrDlgPageDtgElencoPrezzi.lookUpEdArrot4.ValueMember = "CODIARROT";

            ptrDlgPageDtgElencoPrezzi.lookUpEdArrot5.ItemsSource = _tableArrot.DefaultView;
            ptrDlgPageDtgElencoPrezzi.lookUpEdArrot5.DisplayMember = "CODIARROT";
            ptrDlgPageDtgElencoPrezzi.lookUpEdArrot5.ValueMember = "CODIARROT";

            ptrDlgPageDtgElencoPrezzi.lookUpEdArrot6.ItemsSource = _tableArrot.DefaultView;
            ptrDlgPageDtgElencoPrezzi.lookUpEdArrot6.DisplayMember = "CODIARROT";
            ptrDlgPageDtgElencoPrezzi.lookUpEdArrot6.ValueMember = "CODIARROT";

            PtrLavoroAttuale.CloseDataBase();
            ptrFileArrotonda01.DisposeDataAdapter(0,true);
        }

        /// <summary>
        /// The lookups are bound before their Text is set from the record, so each stored code can
        /// match an item in its list.
        /// </summary>
        public void FileToForm()
        {
            InizializzaLookUpEdValuta();
            InizializzaLookUpEdArrotondamento();

            int mm1 = 0;
        
            ComWin2016.Calcoli.FilesElencoPrezzi.DatiFileNrd ptrDatiFileNrd = new Calcoli.FilesElencoPrezzi.DatiFileNrd();
            ComWin2016.Calcoli.FilesElencoPrezzi.FileNrd ptrFile = PtrLavoroAttuale.PtrMagazzino.PtrFileNrd;
            // Runs before StringaQueryDefault is passed to AddCommand below.
            ptrFile.QueryDefault();
            PtrLavoroAttuale.OpenDataBase();
            ptrFile.AddTransazione(PtrLavoroAttuale.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0).StartTransazione());
            // The command and the reader use the index of the transaction just added (Count - 1).
            // For example, if two transactions were already registered, the new one sits at index
            // 2, and the command, reader and DisposeQuery all use slot 2. mm1 holds that index.
            ptrFile.AddCommand(ptrFile.VectTransaction.Count - 1, ptrFile.StringaQueryDefault);
            ptrFile.AddSQLiteDataReader(ptrFile.VectTransaction.Count - 1);
            mm1 = ptrFile.VectTransaction.Count - 1;

            // Only the first row is read. If the query returns no rows, ptrDatiFileNrd keeps the
            // values it had when it was constructed, and those go to the controls.
            if (ptrFile.VectSQLiteDataReader[mm1].Read())
            {
                ptrFile.LeggiRecord(ptrDatiFileNrd, 0);
            }
            // Releases the objects of slot mm1 before the database is closed, so the slot is not
            // left open for the next use of the file object.
            ptrFile.DisposeQuery(mm1, true, true, true, true);
            PtrLavoroAttuale.CloseDataBase();

            // The arrays are used from index 1 to 6, and index 0 is never read here. Slot 1 has no
            // relation field on the page.
            ptrDlgPageDtgElencoPrezzi.txtEdDescrEp.Text=ptrDatiFileNrd.TitoloElencoPrezzi;
            ptrDlgPageDtgElencoPrezzi.chkBoxClassNumSudd.IsChecked = ptrDatiFileNrd.ClassificazioneNumericaSudd;

            ptrDlgPageDtgElencoPrezzi.txtEdDescr1.Text=ptrDatiFileNrd.DescrizionePrezzo[1];
            ptrDlgPageDtgElencoPrezzi.lookUpEdValuta1.Text = ptrDatiFileNrd.CodiceValuta[1];
            ptrDlgPageDtgElencoPrezzi.lookUpEdArrot1.Text = ptrDatiFileNrd.CodiceArrotondamento[1];

            ptrDlgPageDtgElencoPrezzi.txtEdDescr2.Text=ptrDatiFileNrd.DescrizionePrezzo[2];
            ptrDlgPageDtgElencoPrezzi.lookUpEdValuta2.Text = ptrDatiFileNrd.CodiceValuta[2];
            ptrDlgPageDtgElencoPrezzi.lookUpEdArrot2.Text = ptrDatiFileNrd.CodiceArrotondamento[2];
            ptrDlgPageDtgElencoPrezzi.txtEdRelaPrz2.Text=ptrDatiFileNrd.RelazionePrezzo[2];

            ptrDlgPageDtgElencoPrezzi.txtEdDescr3.Text=ptrDatiFileNrd.DescrizionePrezzo[3];
            ptrDlgPageDtgElencoPrezzi.lookUpEdValuta3.Text = ptrDatiFileNrd.CodiceValuta[3];
            ptrDlgPageDtgElencoPrezzi.lookUpEdArrot3.Text = ptrDatiFileNrd.CodiceArrotondamento[3];
            ptrDlgPageDtgElencoPrezzi.txtEdRelaPrz3.Text=ptrDatiFileNrd.RelazionePrezzo[3];

            ptrDlgPageDtgElencoPrezzi.txtEdDescr4.Text=ptrDatiFileNrd.DescrizionePrezzo[4];
            ptrDlgPageDtgElencoPrezzi.lookUpEdValuta4.Text = ptrDatiFileNrd.CodiceValuta[4];
            ptrDlgPageDtgElencoPrezzi.lookUpEdArrot4.Text = ptrDatiFileNrd.CodiceArrotondamento[4];
            ptrDlgPageDtgElencoPrezzi.txtEdRelaPrz4.Text=ptrDatiFileNrd.RelazionePrezzo[4];

            ptrDlgPageDtgElencoPrezzi.txtEdDescr5.Text=ptrDatiFileNrd.DescrizionePrezzo[5];
            ptrDlgPageDtgElencoPrezzi.lookUpEdValuta5.Text = ptrDatiFileNrd.CodiceValuta[5];
            ptrDlgPageDtgElencoPrezzi.lookUpEdArrot5.Text = ptrDatiFileNrd.CodiceArrotondamento[5];
            ptrDlgPageDtgElencoPrezzi.txtEdRelaPrz5.Text=ptrDatiFileNrd.RelazionePrezzo[5];

            ptrDlgPageDtgElencoPrezzi.txtEdDescr6.Text=ptrDatiFileNrd.DescrizionePrezzo[6];
            ptrDlgPageDtgElencoPrezzi.lookUpEdValuta6.Text = ptrDatiFileNrd.CodiceValuta[6];
            ptrDlgPageDtgElencoPrezzi.lookUpEdArrot6.Text = ptrDatiFileNrd.CodiceArrotondamento[6];
            ptrDlgPageDtgElencoPrezzi.txtEdRelaPrz6.Text=ptrDatiFileNrd.RelazionePrezzo[6];

        }

        /// <summary>
        /// Reverses FileToForm, reading slot by slot through the same indexes 1 to 6. It needs no
        /// lookup tables, so it does not depend on FileToForm having filled them.
        /// </summary>
        public void FormToFile()
        {
            ComWin2016.Calcoli.FilesElencoPrezzi.DatiFileNrd ptrDatiFileNrd = new Calcoli.FilesElencoPrezzi.DatiFileNrd();
            ComWin2016.Calcoli.FilesElencoPrezzi.FileNrd ptrFile = PtrLavoroAttuale.PtrMagazzino.PtrFileNrd;
            // Runs before any slot of DescrizionePrezzo, CodiceValuta, CodiceArrotondamento or
            // RelazionePrezzo is written below.
            ptrDatiFileNrd.MakeZero(ComWin2016.Calcoli.Definizioni.DefinizioniGenerali.NUMEROPREZZI);

            // Progressivo is fixed at 1 to match the "Progressivo=1" condition of the update
            // below, so saving always targets the same single header row.
            ptrDatiFileNrd.Progressivo = 1;
            ptrDatiFileNrd.TitoloElencoPrezzi=ptrDlgPageDtgElencoPrezzi.txtEdDescrEp.Text;
            // IsChecked is a nullable bool, and .Value throws InvalidOperationException when it is
            // null. This line therefore expects the checkbox to be checked or unchecked, never
            // indeterminate.
            ptrDatiFileNrd.ClassificazioneNumericaSudd = ptrDlgPageDtgElencoPrezzi.chkBoxClassNumSudd.IsChecked.Value;

            ptrDatiFileNrd.DescrizionePrezzo[1] = ptrDlgPageDtgElencoPrezzi.txtEdDescr1.Text;
            ptrDatiFileNrd.CodiceValuta[1] = ptrDlgPageDtgElencoPrezzi.lookUpEdValuta1.Text;
            ptrDatiFileNrd.CodiceArrotondamento[1] = ptrDlgPageDtgElencoPrezzi.lookUpEdArrot1.Text;

            ptrDatiFileNrd.DescrizionePrezzo[2] = ptrDlgPageDtgElencoPrezzi.txtEdDescr2.Text;
            ptrDatiFileNrd.CodiceValuta[2] = ptrDlgPageDtgElencoPrezzi.lookUpEdValuta2.Text;
            ptrDatiFileNrd.CodiceArrotondamento[2] = ptrDlgPageDtgElencoPrezzi.lookUpEdArrot2.Text;
            ptrDatiFileNrd.RelazionePrezzo[2] = ptrDlgPageDtgElencoPrezzi.txtEdRelaPrz2.Text;

            ptrDatiFileNrd.DescrizionePrezzo[3] = ptrDlgPageDtgElencoPrezzi.txtEdDescr3.Text;
            ptrDatiFileNrd.CodiceValuta[3] = ptrDlgPageDtgElencoPrezzi.lookUpEdValuta3.Text;
            ptrDatiFileNrd.CodiceArrotondamento[3] = ptrDlgPageDtgElencoPrezzi.lookUpEdArrot3.Text;
            ptrDatiFileNrd.RelazionePrezzo[3] = ptrDlgPageDtgElencoPrezzi.txtEdRelaPrz3.Text;

            ptrDatiFileNrd.DescrizionePrezzo[4] = ptrDlgPageDtgElencoPrezzi.txtEdDescr4.Text;
            ptrDatiFileNrd.CodiceValuta[4] = ptrDlgPageDtgElencoPrezzi.lookUpEdValuta4.Text;
            ptrDatiFileNrd.CodiceArrotondamento[4] = ptrDlgPageDtgElencoPrezzi.lookUpEdArrot4.Text;
            ptrDatiFileNrd.RelazionePrezzo[4] = ptrDlgPageDtgElencoPrezzi.txtEdRelaPrz4.Text;

            ptrDatiFileNrd.DescrizionePrezzo[5] = ptrDlgPageDtgElencoPrezzi.txtEdDescr5.Text;
            ptrDatiFileNrd.CodiceValuta[5] = ptrDlgPageDtgElencoPrezzi.lookUpEdValuta5.Text;
            ptrDatiFileNrd.CodiceArrotondamento[5] = ptrDlgPageDtgElencoPrezzi.lookUpEdArrot5.Text;
            ptrDatiFileNrd.RelazionePrezzo[5] = ptrDlgPageDtgElencoPrezzi.txtEdRelaPrz5.Text;

            ptrDatiFileNrd.DescrizionePrezzo[6] = ptrDlgPageDtgElencoPrezzi.txtEdDescr6.Text;
            ptrDatiFileNrd.CodiceValuta[6] = ptrDlgPageDtgElencoPrezzi.lookUpEdValuta6.Text;
            ptrDatiFileNrd.CodiceArrotondamento[6] = ptrDlgPageDtgElencoPrezzi.lookUpEdArrot6.Text;
            ptrDatiFileNrd.RelazionePrezzo[6] = ptrDlgPageDtgElencoPrezzi.txtEdRelaPrz6.Text;

            // The update is tried first. When it returns false, the record is appended instead, so
            // the first save creates the header row and later saves overwrite it.
            if (ptrFile.ScriviRecordUpDate(ptrDatiFileNrd, "Progressivo=1") == false)
            {
                ptrFile.ScriviRecordAppend(ptrDatiFileNrd);
            }
        }

        
        /// <summary>
        /// Drops the references to the job and the dialog page, then disposes both lookup tables.
        /// It uses no null checks, so both tables must have been created by FileToForm, and it must
        /// run only once.
        /// </summary>
        public void DisposeDati()
        {
            _ptrLavoroAttuale = null;
            ptrDlgPageDtgElencoPrezzi = null;
            _tableValuta.Dispose();
            _tableValuta = null;
            _tableArrot.Dispose();
            _tableArrot = null;
        }
    }
}
