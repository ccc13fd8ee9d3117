/*
 * Snapshots the current work into a numbered set of perizia tables, and on the first perizia also
 * into a separate origin set. GeneraNuovaPerizia drives the copies in a fixed order: measures,
 * registrations, general data, the two groups of somme a disposizione, and finally the stored
 * perizia count. Every copy method builds a target table object whose name carries a suffix,
 * points it at database connection 0, creates the table, reads the source rows into a DataTable
 * and appends them one by one. Subclasses override the copy steps or EliminaPerizia to change what
 * a perizia holds or to undo one.
 */
using System.Data;
using System.Data.Common;
using System.Globalization;

using ElreDex.Date;

using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.FilesComWin;

namespace ComWin2016.Calcoli.Perizia
{
    class PeriziaGenerica
    {
        /// <summary>
        /// Work whose tables are read and written; it must be set before any copy method runs,
        /// because every one of them dereferences it.
        /// </summary>
        private Lavoro _ptrLavoro;
        /// <summary>
        /// Number of the perizia being generated, or in RipristinaLavoroPerizia the one to restore
        /// from; it picks the two-digit table suffix and, in GeneraNuovaPerizia, whether the origin
        /// tables are also written (only when it equals 1).
        /// </summary>
        private int _nPeriGen;

        // Comunicazioni di processo
        public System.ComponentModel.BackgroundWorker PTRWorker = null;

        public Lavoro PtrLavoro
        {
            get { return _ptrLavoro; }
            set { _ptrLavoro = value; }
        }

        public int NumeroPeriziaDaGenerare
        {
            get { return _nPeriGen; }
            set { _nPeriGen = value; }
        }

        public PeriziaGenerica()
        {
            Init();
        }

        /// <summary>
        /// Resets worker, work and perizia number. Each subclass declares its own private Init, so
        /// this is the only reset of these fields, and the base constructor runs it before the
        /// subclass constructor.
        /// </summary>
        private void Init()
        {
            PTRWorker = null;
            _ptrLavoro = null;
            NumeroPeriziaDaGenerare = 0;
        }

        /// <summary>
        /// Sends s as the user state of a progress report at 0 percent, so a listener can show it
        /// as a status line; with no worker attached the message is dropped.
        /// </summary>
        protected void MessaggioElaborazione(string s)
        {
            if (PTRWorker != null)
                PTRWorker.ReportProgress(0, s);
        }

        /// <summary>
        /// Copies the measure rows selected by qry from the work's FileCdes into a new table
        /// suffixed with the perizia number in two digits (perizia 3 gives 03), or with the origin
        /// suffix when origine is true. The table is generated before any row is read, and one
        /// DatiFileCdes is refilled from each row and appended before the next row overwrites it.
        /// </summary>
        protected virtual void CopiaFileCdes(string qry,bool origine)
        {
            MessaggioElaborazione("Copia delle misure inserite nelle registrazioni ");
            FilesComWin.FileCdes ptrTar = null;

            if (!origine)
                ptrTar = new FileCdes("_" + EstensioneNomeTabella.EXT_PERIZIA + NumeroPeriziaDaGenerare.ToString("D2"));
            else
                ptrTar = new FileCdes("_" + EstensioneNomeTabella.EXT_CMPORIGINE);

            ptrTar.PtrConnessioneSQLiteNet4CSharp = _ptrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            PtrLavoro.VerifyOpen(0);
            ptrTar.GeneraTabella();
            PtrLavoro.VerifyOpen(0);

            DataTable ptrTavola = new DataTable();
            // Invariant culture keeps the DataTable's string comparisons independent of the user's
            // regional settings.
            ptrTavola.Locale = CultureInfo.InvariantCulture;

            PtrLavoro.PtrFileCdes.GetDataAdapterNOTransaction(qry, ptrTavola);

            DatiFileCdes ptrDati = new DatiFileCdes();
            foreach (DataRow ptrRiga in ptrTavola.Rows)
            {
                PtrLavoro.PtrFileCdes.LeggiRecordNOTransaction(ptrDati, ptrRiga);

                ptrTar.ScriviRecordAppend(ptrDati);
            }
            PtrLavoro.VerifyClose(0);

            ptrTavola.Dispose();
            ptrTavola = null;
            ptrTar.DisposeDati();
            ptrTar = null;
        }

        /// <summary>
        /// Same sequence as CopiaFileCdes, for registration rows. PeriziaSuppletiva overrides it to
        /// merge registrations instead, so that class calls the base version when it wants the
        /// plain copy.
        /// </summary>
        protected virtual void CopiaFileCreg(string qry,bool origine)
        {
            MessaggioElaborazione("Copia delle registrazioni inserite ");
            FilesComWin.FileCreg ptrTar = null;

            if (!origine)
                ptrTar = new FileCreg("_" + EstensioneNomeTabella.EXT_PERIZIA + NumeroPeriziaDaGenerare.ToString("D2"));
            else
                ptrTar = new FileCreg("_" + EstensioneNomeTabella.EXT_CMPORIGINE);

            ptrTar.PtrConnessioneSQLiteNet4CSharp = _ptrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            PtrLavoro.VerifyOpen(0);
            ptrTar.GeneraTabella();

            PtrLavoro.VerifyOpen(0);
            DataTable ptrTavola = new DataTable();
            ptrTavola.Locale = CultureInfo.InvariantCulture;

            PtrLavoro.PtrFileCreg.GetDataAdapterNOTransaction(qry, ptrTavola);

            FilesComWin.DatiFileCreg ptrDati = new DatiFileCreg();
            foreach (DataRow ptrRiga in ptrTavola.Rows)
            {
                PtrLavoro.PtrFileCreg.LeggiRecordNOTransaction(ptrDati, ptrRiga);

                ptrTar.ScriviRecordAppend(ptrDati);
            }
            PtrLavoro.VerifyClose(0);
            ptrTavola.Dispose();
            ptrTar.DisposeDati();

            ptrTavola = null;
            ptrTar = null;
        }

        /// <summary>
        /// Copies every general-data row, read with the source's default query, into the suffixed
        /// table. Fields are moved by column name as strings (NumeroOrdine to NumeroRecord,
        /// Dati_DgCod to Codice, Dati_Dg to Valore), so a renamed column makes the DataRow indexer
        /// throw.
        /// </summary>
        protected virtual void CopiaDatiGenerali(bool origine)
        {
            MessaggioElaborazione("Copia dei dati generali del lavoro ");
            FilesComWin.FileDatiGeneraliLavoro ptrTar = null;
            if (!origine)
                ptrTar = new FileDatiGeneraliLavoro("_" + EstensioneNomeTabella.EXT_PERIZIA + NumeroPeriziaDaGenerare.ToString("D2"));
            else
                ptrTar = new FileDatiGeneraliLavoro("_" + EstensioneNomeTabella.EXT_CMPORIGINE);

            ptrTar.PtrConnessioneSQLiteNet4CSharp = _ptrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            PtrLavoro.VerifyOpen(0);
            ptrTar.GeneraTabella();

            PtrLavoro.VerifyOpen(0);
            DataTable ptrTavola = new DataTable();
            ptrTavola.Locale = CultureInfo.InvariantCulture;

            PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataAdapterNOTransaction(PtrLavoro.PtrFileDatiGeneraliLavoro.StringaQueryDefault, ptrTavola);

            DatiFileDatiGeneraliLavoro ptrDati = new FilesComWin.DatiFileDatiGeneraliLavoro();

            foreach (DataRow ptrRiga in ptrTavola.Rows)
            {
                ptrDati.NumeroRecord = ptrRiga["NumeroOrdine"].ToString();
                ptrDati.Codice = ptrRiga["Dati_DgCod"].ToString();
                ptrDati.Valore = ptrRiga["Dati_Dg"].ToString();

                ptrTar.ScriviRecordAppend(ptrDati);
            }
            PtrLavoro.VerifyClose(0);
            ptrTavola.Dispose();
            ptrTar.DisposeDati();

            ptrTavola = null;
            ptrTar = null;
        }

        /// <summary>
        /// Copies the somme a disposizione of the computo; the target gets 1 as its first
        /// constructor argument, where CopiaSommeDisposizioneRcl passes 2. The source rows are
        /// loaded through an adapter added to the source's adapter list and then disposed before
        /// the rows are copied.
        /// </summary>
        protected virtual void CopiaSommeDisposizioneComputo(bool origine)
        {
            MessaggioElaborazione("Copia delle somme a disposizione del computo");
            Files.ABase.FileSommeDisposizione02 ptrTar = null;

            if (!origine)
                ptrTar = new Files.ABase.FileSommeDisposizione02(1, "_" + EstensioneNomeTabella.EXT_PERIZIA + NumeroPeriziaDaGenerare.ToString("D2"));
            else
                ptrTar = new Files.ABase.FileSommeDisposizione02(1, "_" + EstensioneNomeTabella.EXT_CMPORIGINE);


            ptrTar.PtrConnessioneSQLiteNet4CSharp = _ptrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            PtrLavoro.VerifyOpen(0);
            ptrTar.GeneraTabella();

            PtrLavoro.VerifyOpen(0);
            DataTable ptrTavola = new DataTable();
            ptrTavola.Locale = CultureInfo.InvariantCulture;

            // The adapter read back at index 0 is taken to be the one just added, and it is
            // disposed at that same index right after Fill.
            PtrLavoro.PtrFileSommeDisposizioneComputo.AddSQLiteDataAdapterNOTransaction(PtrLavoro.PtrFileSommeDisposizioneComputo.StringaQueryDefault);
            ((DbDataAdapter)PtrLavoro.PtrFileSommeDisposizioneComputo.VectDataAdapter[0]).Fill(ptrTavola);
            PtrLavoro.PtrFileSommeDisposizioneComputo.DisposeDataAdapterNOTransaction(0, true);

            Files.ABase.DatiFileSommeDisposizione ptrDati = new Files.ABase.DatiFileSommeDisposizione();

            foreach (DataRow ptrRiga in ptrTavola.Rows)
            {
                PtrLavoro.PtrFileSommeDisposizioneComputo.LeggiRecordNOTransaction(ptrDati, ptrRiga);

                ptrTar.ScriviRecordAppend(ptrDati);
            }
            PtrLavoro.VerifyClose(0);
            ptrTavola.Dispose();
            ptrTar.DisposeDati();

            ptrTavola = null;
            ptrTar = null;
        }

        /// <summary>
        /// Same steps as CopiaSommeDisposizioneComputo for the contabilità sums, with 2 as the
        /// target's first constructor argument.
        /// </summary>
        protected virtual void CopiaSommeDisposizioneRcl(bool origine)
        {
            MessaggioElaborazione("Copia delle somme a disposizione della contabilità");
            Files.ABase.FileSommeDisposizione02 ptrTar = null;

            if (!origine)
                ptrTar = new ComWin2016.Files.ABase.FileSommeDisposizione02(2, "_" + EstensioneNomeTabella.EXT_PERIZIA + NumeroPeriziaDaGenerare.ToString("D2"));
            else
                ptrTar = new ComWin2016.Files.ABase.FileSommeDisposizione02(2, "_" + EstensioneNomeTabella.EXT_CMPORIGINE);


            ptrTar.PtrConnessioneSQLiteNet4CSharp = _ptrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            PtrLavoro.VerifyOpen(0);
            ptrTar.GeneraTabella();

            PtrLavoro.VerifyOpen(0);
            DataTable ptrTavola = new DataTable();
            ptrTavola.Locale = CultureInfo.InvariantCulture;

            PtrLavoro.PtrFileSommeDisposizioneRcl.AddSQLiteDataAdapterNOTransaction(PtrLavoro.PtrFileSommeDisposizioneRcl.StringaQueryDefault);
            ((DbDataAdapter)PtrLavoro.PtrFileSommeDisposizioneRcl.VectDataAdapter[0]).Fill(ptrTavola);
            PtrLavoro.PtrFileSommeDisposizioneRcl.DisposeDataAdapterNOTransaction(0, true);

            Files.ABase.DatiFileSommeDisposizione ptrDati = new ComWin2016.Files.ABase.DatiFileSommeDisposizione();

            foreach (DataRow ptrRiga in ptrTavola.Rows)
            {
                PtrLavoro.PtrFileSommeDisposizioneRcl.LeggiRecordNOTransaction(ptrDati, ptrRiga);

                ptrTar.ScriviRecordAppend(ptrDati);
            }
            PtrLavoro.VerifyClose(0);
            ptrTavola.Dispose();
            ptrTar.DisposeDati();

            ptrTavola = null;
            ptrTar = null;
        }

        /// <summary>
        /// Runs the copies for perizia NumeroPeriziaDaGenerare. Each copy is repeated with origine
        /// true only for perizia 1, so the origin tables are filled once, from the state before any
        /// perizia. Both queries keep only TipoLibro=0 rows, and measures are ordered by
        /// registration and progressive number.
        /// </summary>
        public virtual void GeneraNuovaPerizia(int nSal)
        {   // Copia le misure ed eventuali sal in misura part Origine
            string s = "Select * From " + PtrLavoro.PtrFileCdes.NomeTabella +
                " Where TipoLibro=0" +
                " Order By NRegistrazione,NProgrMisura";
            CopiaFileCdes(s, false);
            if (NumeroPeriziaDaGenerare == 1)
                CopiaFileCdes(s, true);

            // Copia le registrazioni ed eventuali sal in misura part. Origine
            s = "Select * From " + PtrLavoro.PtrFileCreg.NomeTabella +
                " Where TipoLibro=0" +
                " Order By TipoLibro,NumeroLibro,Ripartizione1,Ripartizione2,Ripartizione3,DataMisura,ClasseLunga,Suddivisione1";
            CopiaFileCreg(s, false);

            if (NumeroPeriziaDaGenerare == 1)
                CopiaFileCreg(s, true);

            // Copia i dati generali
            CopiaDatiGenerali(false);
            if (NumeroPeriziaDaGenerare == 1)
                CopiaDatiGenerali(true);

            // Copia le somme a disposizione
            CopiaSommeDisposizioneComputo(false);
            if (NumeroPeriziaDaGenerare == 1)
                CopiaSommeDisposizioneComputo(true);

            CopiaSommeDisposizioneRcl(false);
            if (NumeroPeriziaDaGenerare == 1)
                CopiaSommeDisposizioneRcl(true);

            // Assegna il numero totale delle perizie e sentenze redatte
            PtrLavoro.PtrFileDatiGeneraliLavoro.SetNumeroTotalePerizie(NumeroPeriziaDaGenerare);
        }

        /// <summary>
        /// Does nothing here; RipristinaLavoroPerizia overrides it to restore the work from a
        /// stored perizia.
        /// </summary>
        public virtual void EliminaPerizia() { }
    }
}
