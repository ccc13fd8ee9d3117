/*
 * Builds a supplementary perizia. The current computo (TipoLibro=0) is snapshotted as in the base
 * class and then deleted from the work, and the consolidated accounting registrations up to a
 * given SAL are merged into new computo registrations. The overridden CopiaFileCreg walks the
 * sorted registrations, groups consecutive rows that share the three ripartition codes,
 * ClasseLunga and Suddivisione1, and writes one computo registration per group carrying all of the
 * group's measures and their summed quantity. New registrations are numbered from the work's
 * registration counter, which is saved back at the end.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;

using ElreDex.Date;

using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.FilesComWin;

namespace ComWin2016.Calcoli.Perizia
{
    class PeriziaSuppletiva:PeriziaGenerica
    {

        /// <summary>
        /// The base constructor has already reset the shared fields; Init here is this class's own
        /// private, empty method.
        /// </summary>
        public PeriziaSuppletiva()
        {
            Init();
        }

        private void Init() { }

        /// <summary>
        /// Merges the registrations selected by qry into computo registrations. ptrWriCreg holds
        /// the first row of the current group and ptrArrayMisure its accumulated measures. Only
        /// adjacent rows are merged, so qry must order by the same keys compared below: keys A, A,
        /// B, A give three registrations, not two.
        /// </summary>
        protected override void CopiaFileCreg(string qry, bool origine)
        {
            MessaggioElaborazione("Copia registrazioni della contabilità nel computo ");
            // Both targets are built with the parameterless constructor, unlike the suffixed
            // snapshot copies, and both share connection 0.
            FilesComWin.FileCreg ptrTarCreg = new FilesComWin.FileCreg();
            FilesComWin.FileCdes ptrTarCdes = new FilesComWin.FileCdes();

            ptrTarCreg.PtrConnessioneSQLiteNet4CSharp = PtrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            ptrTarCdes.PtrConnessioneSQLiteNet4CSharp = PtrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            PtrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0).VerifyOpen();

            DataTable ptrTavola = new DataTable();
            ptrTavola.Locale = CultureInfo.InvariantCulture;

            PtrLavoro.PtrFileCreg.GetDataAdapterNOTransaction(qry, ptrTavola);

            // With no rows it closes the connection and returns before Rows[0] is read, leaving
            // the registration counter untouched.
            if (ptrTavola.Rows.Count == 0)
            {
                PtrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0).VerifyClose();
                ptrTavola.Dispose();
                ptrTarCreg.DisposeDati();
                ptrTarCdes.DisposeDati();
                return;
            }

            List<FilesComWin.DatiFileCdes> ptrArrayMisure = new List<DatiFileCdes>();
            FilesComWin.DatiFileCreg ptrDatiCreg = new DatiFileCreg();
            FilesComWin.DatiFileCreg ptrWriCreg = new DatiFileCreg();

            int nNumeroRegistrazioniLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroRegistrazioniLavoro();
            double dblQta = 0.0;
            // Seeding ptrWriCreg from the first row makes that row match itself, so the first
            // group starts by loading its measures in the if branch.
            PtrLavoro.PtrFileCreg.LeggiRecordNOTransaction(ptrWriCreg, ptrTavola.Rows[0]);
            foreach (DataRow ptrRow in ptrTavola.Rows)
            {
                PtrLavoro.PtrFileCreg.LeggiRecordNOTransaction(ptrDatiCreg, ptrRow);
                if (string.Compare(ptrDatiCreg.CodiceRipartizione1, ptrWriCreg.CodiceRipartizione1) == 0
                    && string.Compare(ptrDatiCreg.CodiceRipartizione2, ptrWriCreg.CodiceRipartizione2) == 0
                    && string.Compare(ptrDatiCreg.CodiceRipartizione3, ptrWriCreg.CodiceRipartizione3) == 0
                    && string.Compare(ptrDatiCreg.ClasseLunga, ptrWriCreg.ClasseLunga) == 0
                    && ptrDatiCreg.Suddivisione1 == ptrWriCreg.Suddivisione1)
                {
                    // Same group: the measures of this registration, looked up by its original
                    // number, join the group's list.
                    PtrLavoro.PtrFileCdes.CaricaMisure(ptrDatiCreg.NumeroRegistrazione, ptrArrayMisure);
                }
                else
                {
                    // Key changed, so the finished group is written. Example: counter 40 and three
                    // groups give registrations 41, 42 and 43, and 43 is saved back.
                    ++nNumeroRegistrazioniLavoro;
                    
                    // The group record keeps the first row's other fields but becomes a computo
                    // record with no book, page or dates, SAL set to 999 and the new number.
                    ptrWriCreg.TipoLibro = DefinizioneTipoLibro.N_COMPUTO;
                    ptrWriCreg.NumeroSal = 999;
                    ptrWriCreg.NumeroPagina = 0;
                    ptrWriCreg.NumeroLibro = 0;
                    ptrWriCreg.DataMisura.MakeZero();
                    ptrWriCreg.DataRegistro.MakeZero();
                    ptrWriCreg.NumeroRegistrazione = nNumeroRegistrazioniLavoro;

                    // Each measure is moved to the computo and to the new registration, and its
                    // Qta is summed into QuantitaCalcolata; the measures are retagged before they
                    // are written below.
                    dblQta = 0.0;
                    foreach (FilesComWin.DatiFileCdes ptrMis in ptrArrayMisure)
                    {
                        ptrMis.TipoLibro = DefinizioneTipoLibro.N_COMPUTO;
                        ptrMis.NumeroRegistrazione = ptrWriCreg.NumeroRegistrazione;
                        dblQta += ptrMis.Qta;
                    }
                    ptrWriCreg.QuantitaCalcolata = dblQta;
                    ptrTarCreg.ScriviRecordAppend(ptrWriCreg);
                    foreach (FilesComWin.DatiFileCdes ptrMis in ptrArrayMisure)
                        ptrTarCdes.ScriviRecordAppend(ptrMis);

                    // The list is cleared and the current row becomes the new group's first record
                    // before its measures are loaded, so they start the next group.
                    ptrArrayMisure.Clear();
                    PtrLavoro.PtrFileCreg.LeggiRecordNOTransaction(ptrWriCreg, ptrRow);
                    PtrLavoro.PtrFileCdes.CaricaMisure(ptrDatiCreg.NumeroRegistrazione, ptrArrayMisure);
                }
            }
            // The last group is never closed inside the loop, so it is written here. ptrDatiCreg
            // holds the last row, whose keys match that group, so its fields serve as the record.
            ++nNumeroRegistrazioniLavoro;
            ptrDatiCreg.TipoLibro = DefinizioneTipoLibro.N_COMPUTO;
            ptrDatiCreg.NumeroSal = 999;
            ptrDatiCreg.NumeroPagina = 0;
            ptrDatiCreg.NumeroLibro = 0;
            ptrDatiCreg.DataMisura.MakeZero();
            ptrDatiCreg.DataRegistro.MakeZero();
            ptrDatiCreg.NumeroRegistrazione = nNumeroRegistrazioniLavoro;

            dblQta = 0.0;
            foreach (FilesComWin.DatiFileCdes ptrMis in ptrArrayMisure)
            {
                ptrMis.TipoLibro = DefinizioneTipoLibro.N_COMPUTO;
                ptrMis.NumeroRegistrazione = ptrDatiCreg.NumeroRegistrazione;
                dblQta += ptrMis.Qta;
            }
            ptrDatiCreg.QuantitaCalcolata = dblQta;
            ptrTarCreg.ScriviRecordAppend(ptrDatiCreg);
            foreach (FilesComWin.DatiFileCdes ptrMis in ptrArrayMisure)
                ptrTarCdes.ScriviRecordAppend(ptrMis);

            // Saving the counter makes later registrations continue after the numbers used here.
            PtrLavoro.PtrFileDatiGeneraliLavoro.SetNumeroRegistrazioniLavoro(nNumeroRegistrazioniLavoro);
            PtrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0).VerifyClose();
            ptrTavola.Dispose();
            ptrTarCreg.DisposeDati();
            ptrTarCdes.DisposeDati();

            ptrTavola = null;
            ptrTarCdes = null;
            ptrTarCreg = null;
        }

        /// <summary>
        /// Unlike the base sequence, the computo snapshot uses base.CopiaFileCdes and
        /// base.CopiaFileCreg, because this class's CopiaFileCreg merges instead of copying. The
        /// working computo rows are deleted after the snapshot and before the merge.
        /// </summary>
        public override void GeneraNuovaPerizia(int nSal)
        {
            string s = "Select * From " + PtrLavoro.PtrFileCdes.NomeTabella + " Where TipoLibro=0" + " Order By NRegistrazione,NProgrMisura";
            base.CopiaFileCdes(s, false);

            if (NumeroPeriziaDaGenerare == 1)
                base.CopiaFileCdes(s, true);

            s = "Select * From " + PtrLavoro.PtrFileCreg.NomeTabella +
                 " Where TipoLibro=0" +
                 " Order By TipoLibro,NumeroLibro,Ripartizione1,Ripartizione2,Ripartizione3,DataMisura,ClasseLunga,Suddivisione1";
            base.CopiaFileCreg(s, false);
            if (NumeroPeriziaDaGenerare == 1)
                base.CopiaFileCreg(s, true);

            PtrLavoro.PtrFileCreg.Delete("TipoLibro=0");
            PtrLavoro.PtrFileCdes.Delete("TipoLibro=0");
            
            // Copia le registrazioni di contabilità dal quale eliminare le misure non consolidate
            s = "Select * From " + PtrLavoro.PtrFileCreg.NomeTabella +
                 " Where TipoLibro<>0" +
                 " And NumeroSal>0" +
                 " And NumeroSal<=" + nSal.ToString() +
                 " And SalProvvisorio=0" +
                 " Order By Ripartizione1,Ripartizione2,Ripartizione3,ClasseLunga,Suddivisione1";
            // The query takes accounting rows with SAL from 1 to nSal and SalProvvisorio 0,
            // ordered by the keys the merge compares; nSal 4, for example, takes SAL 1 to 4.
            CopiaFileCreg(s, false);

            // The remaining copies follow the base sequence, including the origin copy for perizia
            // 1 and storing the perizia count.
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
    }
}
