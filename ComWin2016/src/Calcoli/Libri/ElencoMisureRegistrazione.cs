/*
 * Keeps the measurement rows of one registration in a list, loads them with their attachments
 * through the Lavoro set in PtrLavoro, and writes them back to the same files. Editing methods
 * insert, delete or paste rows and then call RinumeraRighe, so each row's Progressivo equals its
 * 1-based position. SalvaMisure stores only rows whose CdeRTF is not empty, numbers them again
 * from 1, and deletes stored records beyond the new count. PtrLavoro must be set before loading or
 * saving, since the constructor leaves it null.
 */
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Utility;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ElreDex.Arrotondamenti;

using DevExpress.Xpf.Core;


namespace ComWin2016.Calcoli.Libri
{
    class ElencoMisureRegistrazione
    {
        public List<DatiFileCdes> VettoreMisure
        {
            get
            {
                return _vect;
            }
        }

        public Lavoro PtrLavoro
        {
            get
            {
                return _ptrLav;
            }
            set
            {
                _ptrLav = value;
            }
        }


        public ElencoMisureRegistrazione()
        {
            Init();
            Alloca();
        }
        private void Init()
        {
            _vect = null;
            _ptrLav = null;
        }
        private void Alloca()
        {
            _vect = new List<DatiFileCdes>();
        }


        public void ClearMisure()
        {
            VettoreMisure.Clear();
        }

        public void CaricaMisure(int nReg)
        {
            ClearMisure();
            // The list is emptied first, so rows from a previously loaded registration never mix
            // with these; attachments are then loaded into the list the rows just filled.
            PtrLavoro.PtrFileCdes.CaricaMisure(nReg, VettoreMisure);
            PtrLavoro.PtrFileAllegatiRegistrazione.CaricaAllegati(nReg, VettoreMisure);
        }
        public void CreaMisuraVuota()
        {
            VettoreMisure.Add(new DatiFileCdes());
            // Progressivo is set to the new count, which matches the 1-based position only while
            // the existing rows are numbered without gaps.
            VettoreMisure[VettoreMisure.Count - 1].Progressivo = VettoreMisure.Count;
        }
        public double QuantitaTotale()
        {
            double tot = 0;
            foreach (var m in VettoreMisure)
                tot = tot + m.Qta;

            return tot;
        }
        public bool SalvaMisure(int tLibro,int nReg)
        {
            bool ret = false;

            int pMis = 0;
            foreach (var m in VettoreMisure)
            {
                // Rows with empty CdeRTF are skipped and get no number, so stored numbering is
                // compacted: rows A, empty, B are saved as 1 and 2.
                if (!string.IsNullOrEmpty(m.CdeRTF))
                {
                    pMis++;
                    ret = true;

                    m.TipoLibro = tLibro;
                    m.NumeroRegistrazione = nReg;
                    m.Progressivo = pMis;

                    string where = "NRegistrazione=" + nReg.ToString() + " And NProgrMisura=" + pMis.ToString();
                    // An update is tried on the record with this registration and number; if it
                    // reports false, the row is appended as a new record.
                    if (!PtrLavoro.PtrFileCdes.ScriviRecordUpDate(m, where))
                        PtrLavoro.PtrFileCdes.ScriviRecordAppend(m);
                }
            }

            // pMis now holds the count of saved rows, so any stored row numbered above it, left
            // from a longer earlier save, is removed.
            string wm = "NRegistrazione=" + nReg.ToString() + " And NProgrMisura>" + pMis.ToString();
            PtrLavoro.PtrFileCdes.Delete(wm);

            // Attachments are keyed on mis.Progressivo, which the first loop only reassigned for
            // non-empty rows, so they are saved after the rows and only for those rows.
            foreach (var mis in VettoreMisure)
            {
                if (mis!=null && mis.PresenzaAllegati && !string.IsNullOrEmpty(mis.CdeRTF))
                {
                    pMis = 0;
                    for (int i = 0; i < mis.NumeroTotaleAllegati; i++)
                    {
                        pMis++;

                        mis.ElencoAllegati[i].TipoLibro = tLibro;
                        mis.ElencoAllegati[i].NumeroRegistrazione = nReg;
                        mis.ElencoAllegati[i].NumeroRigoRegistrazione = mis.Progressivo;
                        mis.ElencoAllegati[i].NumeroProgressivo = pMis;
                        string where = "NRegistrazione=" + nReg.ToString() + " And NRIGOREG=" + mis.Progressivo.ToString() + " And NPROGR=" + pMis.ToString();
                        if (!PtrLavoro.PtrFileAllegatiRegistrazione.ScriviRecordUpDate(mis.ElencoAllegati[i], where))
                            PtrLavoro.PtrFileAllegatiRegistrazione.ScriviRecordAppend(mis.ElencoAllegati[i]);
                    }

                    // pMis is the attachment count of this row here, so stale attachments with
                    // higher numbers for the same row are deleted.
                    wm = "NRegistrazione=" + nReg.ToString() + " And NRIGOREG=" + mis.Progressivo.ToString() + " And NPROGR>" + pMis.ToString();
                    PtrLavoro.PtrFileAllegatiRegistrazione.Delete(wm);
                }
            }

            return ret;
        }
        public bool IsExistsMisure()
        {
            foreach (var m in VettoreMisure)
            {
                // Uses the same non-empty CdeRTF test that SalvaMisure uses to decide which rows
                // are written.
                if (!string.IsNullOrEmpty(m.CdeRTF))
                    return true;
            }
            return false;
        }



        public virtual void EliminaRigheMisure(ObservableCollectionCore<object> rowsSelected)
        {
            // Scans from the end of the list and matches the selected rows from the last one
            // backwards, so they are expected in list order. After each removal the scan restarts
            // from the new end. Example: with four rows and the second and fourth selected, index
            // 3 matches the fourth and is removed, then indexes 2 and 1 are tested and index 1
            // matches the second.
            int nLastProg = VettoreMisure.Count;

            int j = rowsSelected.Count - 1;
            while (VettoreMisure.Count > 0 && j >= 0 && nLastProg > 0 && VettoreMisure.Count > nLastProg - 1)
            {
                nLastProg--;
                if (VettoreMisure.Count > nLastProg && VettoreMisure[nLastProg].IsEquals((DatiFileCdes)rowsSelected[j]))
                {
                    VettoreMisure.RemoveAt(nLastProg);
                    j--;
                    nLastProg = VettoreMisure.Count;
                }
            }

            RinumeraRighe();
        }
        public virtual void RinumeraRighe()
        {
            int i = 0;
            foreach (var m in VettoreMisure)
            {
                i++;
                m.Progressivo = i;
            }
        }
        public virtual void AggiungiNuovaRigaMisura(ObservableCollectionCore<object> rowsSelected, bool rigaSopra)
        {
            foreach (var m in VettoreMisure)
            {
                if (m.IsEquals((DatiFileCdes)rowsSelected[0]))
                {
                    // Progressivo is 1-based, so subtracting 1 gives the list index; for
                    // Progressivo 3 the new row goes at index 2 above or index 3 below. If no row
                    // matches the first selection, nothing is inserted.
                    int nStart = ((DatiFileCdes)rowsSelected[0]).Progressivo - 1;
                    if (nStart < 0)
                        nStart = 0;
                    int pos;
                    if (rigaSopra)
                        pos = nStart;
                    else
                        pos = nStart + 1;

                    if (pos < 0)
                        pos = 0;
                    VettoreMisure.Insert(pos, new DatiFileCdes());
                    RinumeraRighe();
                    break;
                }
            }
        }
        public virtual void AggiungiNuovaRigaMisura(int rigaPartenza, bool rigaSopra)
        {
            // rigaPartenza is used directly as a 0-based index, so pos must stay between 0 and
            // Count or List.Insert throws.
            int pos;
            if (rigaSopra)
                pos = rigaPartenza;
            else
                pos = rigaPartenza + 1;

            VettoreMisure.Insert(pos, new DatiFileCdes());
            RinumeraRighe();
        }

        public virtual void IncollaMisureSelezionate(ObservableCollectionCore<object> rowsSelected, List<DatiFileCdes> vectMisure, bool append)
        {
            int nStart = 0;

            if (!append)
            {
                foreach (var m in VettoreMisure)
                {
                    if (m.IsEquals((DatiFileCdes)rowsSelected[0]))
                    {
                        // Without a matching row nStart stays 0, and pasted rows go to the top of
                        // the list.
                        nStart = ((DatiFileCdes)rowsSelected[0]).Progressivo - 1;
                    }
                }
                if (nStart < 0)
                    nStart = 0;
            }

            foreach (var m in vectMisure)
            {
                if (append)
                {
                    VettoreMisure.Add(new DatiFileCdes());
                    // Append adds a fresh row filled by Assign, while insert mode places the given
                    // object itself into the list.
                    VettoreMisure[VettoreMisure.Count - 1].Assign(m);
                }
                else
                {
                    VettoreMisure.Insert(nStart, m);
                    // Advancing nStart keeps the pasted rows in their source order instead of
                    // reversing them.
                    nStart++;
                }
            }

            RinumeraRighe();
        }
        public virtual void IncollaMisureDaExcel(ObservableCollectionCore<object> rowsSelected, int nCifreDec, bool append)
        {
            IDataObject iData = System.Windows.Clipboard.GetDataObject();
            if (iData.GetDataPresent(DataFormats.Text))
            {
                ValoreArrotondato arr = new ValoreArrotondato();
                arr.SetNumeroCifreDecimali(nCifreDec);

                int nStart = 0;
                if (!append)
                {
                    foreach (var m in VettoreMisure)
                    {
                        if (m.IsEquals((DatiFileCdes)rowsSelected[0]))
                        {
                            nStart = ((DatiFileCdes)rowsSelected[0]).Progressivo - 1;
                        }
                    }
                    if (nStart < 0)
                        nStart = 0;
                }

                TsPvc tPvc = new TsPvc();

                string[] stringhe;
                // Each clipboard line is one row; empty lines, such as the one after a trailing
                // line break, are skipped.
                stringhe = ((string)iData.GetData(DataFormats.Text)).Split(new string[] { "\r\n" }, StringSplitOptions.None);
                foreach (var ss in stringhe)
                {
                    if (!string.IsNullOrEmpty(ss))
                    {
                        var colonne = ss.Split('\t');

                        if (append)
                        {
                            VettoreMisure.Add(new DatiFileCdes());
                            // In append mode nStart points at the row just added, so the shared
                            // code below fills it.
                            nStart = VettoreMisure.Count - 1;
                        }
                        else
                            VettoreMisure.Insert(nStart, new DatiFileCdes());

                        VettoreMisure[nStart].CdeRTF = UtilityDialoghiVari.VerificaStringaExcel(colonne[0]);

                        // The first tab-separated column is evaluated as an expression; only when
                        // it has no error is its result rounded to nCifreDec digits and stored as
                        // Qta, otherwise Qta keeps the value of a new row.
                        tPvc.Assign(VettoreMisure[nStart].CdeRTF);
                        if (!tPvc.IsError())
                        {
                            arr.Arrotonda(tPvc.Risultato());
                            VettoreMisure[nStart].Qta = arr.ValoreArrotondatoDouble;
                        }

                        nStart++;
                    }
                }

                RinumeraRighe();
            }
        }



        List<DatiFileCdes> _vect;
        Lavoro _ptrLav;
    }
}
