/*
 * Undoes perizie by restoring the work's computo from a stored perizia snapshot. EliminaPerizia
 * deletes the working computo rows and copies the chosen perizia's registrations and measures back
 * under fresh registration numbers. It then drops that perizia's tables and every later one,
 * clears their per-perizia fields in the general data, and lowers the stored perizia count. The
 * value 100 in NumeroPeriziaDaGenerare means restoring from perizia 1 and removing everything,
 * origin tables included.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;

using ElreDex.Date;

using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Calcoli.Perizia
{
    class RipristinaLavoroPerizia : PeriziaGenerica
    {
        public RipristinaLavoroPerizia()
        {
            Init();
        }

        private void Init() { }
        
        /// <summary>
        /// Appends perizia nPeriz's computo registrations to the work in the snapshot's sort order.
        /// Each registration's measures are loaded by its old number, and then the registration and
        /// its measures take the next counter value; for example, counter 120 and 15 stored
        /// registrations give 121 to 135.
        /// </summary>
        private void CopiaRegistrazioneDaPeriz(int nPeriz)
        {
            MessaggioElaborazione("Copia delle registrazioni dalla perizia n. " + nPeriz.ToString());
            FilesComWin.FileCreg ptrSorCreg = new FilesComWin.FileCreg("_" + EstensioneNomeTabella.EXT_PERIZIA + nPeriz.ToString("D2"));
            FilesComWin.FileCdes ptrSorCdes = new FilesComWin.FileCdes("_" + EstensioneNomeTabella.EXT_PERIZIA + nPeriz.ToString("D2"));
            
            ptrSorCreg.PtrConnessioneSQLiteNet4CSharp = PtrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            ptrSorCdes.PtrConnessioneSQLiteNet4CSharp = PtrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            PtrLavoro.VerifyOpen(0);
            
            DataTable ptrTavola = new DataTable();
            ptrTavola.Locale = CultureInfo.InvariantCulture;

            string s = "Select * from " + ptrSorCreg.NomeTabella + " Where TipoLibro=0" +
                        " Order by TipoLibro,NumeroLibro,Ripartizione1,Ripartizione2,Ripartizione3,DataMisura,ClasseLunga,Suddivisione1";

            ptrSorCreg.GetDataAdapterNOTransaction(s, ptrTavola);

            List<FilesComWin.DatiFileCdes> ptrArrayMis = new List<FilesComWin.DatiFileCdes>();
            FilesComWin.DatiFileCreg ptrDatiCreg = new FilesComWin.DatiFileCreg();

            int nNumeroRegistrazioniLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroRegistrazioniLavoro();
            foreach (DataRow ptrRiga in ptrTavola.Rows)
            {
                ptrArrayMis.Clear();
                ptrSorCreg.LeggiRecordNOTransaction(ptrDatiCreg, ptrRiga);
                // This lookup must come before the renumbering below, because the stored measures
                // are keyed by the old number.
                ptrSorCdes.CaricaMisure(ptrDatiCreg.NumeroRegistrazione, ptrArrayMis);

                ++nNumeroRegistrazioniLavoro;
                ptrDatiCreg.NumeroRegistrazione = nNumeroRegistrazioniLavoro;
                foreach (FilesComWin.DatiFileCdes ptrMis in ptrArrayMis)
                    ptrMis.NumeroRegistrazione = ptrDatiCreg.NumeroRegistrazione;

                // Writes go to the work's own FileCreg and FileCdes, not to the snapshot tables.
                PtrLavoro.PtrFileCreg.ScriviRecordAppend(ptrDatiCreg);
                foreach (FilesComWin.DatiFileCdes ptrMis in ptrArrayMis)
                    PtrLavoro.PtrFileCdes.ScriviRecordAppend(ptrMis);
            }
            PtrLavoro.PtrFileDatiGeneraliLavoro.SetNumeroRegistrazioniLavoro(nNumeroRegistrazioniLavoro);
            PtrLavoro.VerifyClose(0);
            ptrTavola.Dispose();
            ptrSorCreg.DisposeDati();
            ptrSorCdes.DisposeDati();

            ptrTavola=null;
            ptrSorCreg=null;
            ptrSorCdes=null;
        }
        
        /// <summary>
        /// Drops the five tables of perizia nPeriz and of every later one up to the stored total,
        /// and blanks those perizie's offer, contract, registration, deposit and approval fields in
        /// the general data. Example: nPeriz 3 with total 5 clears perizie 3, 4 and 5; if the total
        /// is below nPeriz the loop does nothing.
        /// </summary>
        private void EliminaTabelle(int nPeriz)
        {
            // An empty TsCsDate is the value written into every date field being cleared.
            TsCsDate ptrData = new TsCsDate();

            string strTabellaFile;
            int nPeriziaTotGenerate = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotalePerizie();

            FilesComWin.FileDatiGeneraliLavoro ptrFileLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            
            for(int i=nPeriz; i<=nPeriziaTotGenerate; ++i)
            {
                MessaggioElaborazione("Eliminazione dei dati dalla perizia n. " + i.ToString());
                strTabellaFile = "_" + EstensioneNomeTabella.EXT_PERIZIA + i.ToString("D2");

                // Elimina tabelle
                PtrLavoro.PtrFileDatiGeneraliLavoro.EliminaTabella(strTabellaFile);
                PtrLavoro.PtrFileSommeDisposizioneComputo.EliminaTabella(strTabellaFile);
                PtrLavoro.PtrFileSommeDisposizioneRcl.EliminaTabella(strTabellaFile);
                PtrLavoro.PtrFileCreg.EliminaTabella(strTabellaFile);
                PtrLavoro.PtrFileCdes.EliminaTabella(strTabellaFile);

                // Setdati in dati generali
                ptrFileLavoro.SetDataOfferta(ptrData, i);
                ptrFileLavoro.SetDataContratto(ptrData, i);
                ptrFileLavoro.SetNumeroContratto("", i);
                ptrFileLavoro.SetResoEsecutivo("", i);
                ptrFileLavoro.SetVistoInData(ptrData, i);
                ptrFileLavoro.SetDataRegistrContr(ptrData, i);
                ptrFileLavoro.SetLocRegistrContr("", i);
                ptrFileLavoro.SetSerie("", i);
                ptrFileLavoro.SetNumero("", i);
                ptrFileLavoro.SetVolume("", i);
                ptrFileLavoro.SetImportoCauzione(0.0, i);
                ptrFileLavoro.SetTipoNumeroDataCauzione("", i);
                ptrFileLavoro.SetNomeDittaStipulaPolizzaCauzione("", i);
                ptrFileLavoro.SetTipoAttoApprovazionePerizia("", i);
                ptrFileLavoro.SetNumeroAttoApprovazionePerizia("", i);
                ptrFileLavoro.SetDataAttoApprovazionePerizia(ptrData, i);
            }
            
            // Origin tables are written together with perizia 1, so they are dropped only when the
            // removal starts at 1.
            if(nPeriz==1)
            {
                MessaggioElaborazione("Eliminazione dei dati di Origine");
                strTabellaFile = "_" + EstensioneNomeTabella.EXT_CMPORIGINE;
                PtrLavoro.PtrFileDatiGeneraliLavoro.EliminaTabella(strTabellaFile);
                PtrLavoro.PtrFileSommeDisposizioneComputo.EliminaTabella(strTabellaFile);
                PtrLavoro.PtrFileSommeDisposizioneRcl.EliminaTabella(strTabellaFile);
                PtrLavoro.PtrFileCreg.EliminaTabella(strTabellaFile);
                PtrLavoro.PtrFileCdes.EliminaTabella(strTabellaFile);
            }
        }

        /// <summary>
        /// Deletes the working computo first, so the restored rows replace it rather than add to
        /// it.
        /// </summary>
        public override void EliminaPerizia()
        {
            PtrLavoro.PtrFileCreg.Delete("TipoLibro=0");
            PtrLavoro.PtrFileCdes.Delete("TipoLibro=0");

            // 100 restores from perizia 1 and clears all; any other N restores from perizia N and
            // removes N onwards. Example: N 3 with five perizie keeps 1 and 2 and sets the total
            // to 2, while 100 sets it to 0.
            if (NumeroPeriziaDaGenerare == 100)
            {   // Copia dalla prima perizia
                CopiaRegistrazioneDaPeriz(1);
                EliminaTabelle(1);
            }
            else
            {   // Copia la perizia n-1 = NumeroPeriziaDaGenerare-1
                CopiaRegistrazioneDaPeriz(NumeroPeriziaDaGenerare);
                EliminaTabelle(NumeroPeriziaDaGenerare);
            }

            // Assegna il numero totale delle perizie e sentenze redatte
            int nPeriziaTotGenerate = (NumeroPeriziaDaGenerare == 100 ? 0 : NumeroPeriziaDaGenerare - 1);
            PtrLavoro.PtrFileDatiGeneraliLavoro.SetNumeroTotalePerizie(nPeriziaTotGenerate);
        }
    }
}
