using System;
using System.Globalization;
using BrareVik.GestioneExcel;

namespace ComWin2016.Calcoli.Conversioni.EP
{
    /// <summary>
    /// Converts the Excel price list of the Brescia builders' association into the price list of a
    /// new job. The first sheet holds one article a row from row 2 (row 1 has the headings):
    /// A code, B description, C unit, D price, E labour percentage; the first row with an empty
    /// code ends the list.
    /// </summary>
    class ConvertiBresciaWindowsExcel : Comune.ConvertiVirtual
    {
        private ElreDex.ProgressDialog.ProgressDialog _ptrDlg;
        public string NomeFileXLS { get => NomeFileSorgente; set => NomeFileSorgente = value; }
        /// <summary>
        /// The conversion runs on the caller's thread, so it shows its progress on this dialog's
        /// bar instead of a worker.
        /// </summary>
        public ElreDex.ProgressDialog.ProgressDialog PtrDlg { get => _ptrDlg; set => _ptrDlg = value; }

        public ConvertiBresciaWindowsExcel()
        {
            _ptrDlg = null;
        }
        // ***********************************************************************************
        // Legge una cella come testo; una cella vuota da' una stringa vuota
        // ***********************************************************************************
        private string LeggiCella(TsExcel xls, string nomeCella)
        {
            int tipo;
            object valore = xls.SelezionaCella(nomeCella, out tipo);
            return tipo == 2 ? xls.GetDouble(valore).ToString(CultureInfo.InvariantCulture) : Convert.ToString(valore) ?? "";
        }
        private double LeggiNumero(TsExcel xls, string nomeCella)
        {
            double valore;
            double.TryParse(LeggiCella(xls, nomeCella).Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out valore);
            return valore;
        }
        // ***********************************************************************************
        // Esegue la procedura di conversione
        // ***********************************************************************************
        public bool Converti()
        {
            TsExcel xls = new TsExcel();
            xls.Alloca();
            if (!xls.OpenXls(NomeFileXLS) || !xls.SelezionaFoglio(1) || !GeneraLavoroElencoPrezzi())
            {
                xls.QuitExcel();
                return false;
            }
            int nRighe = 2;
            while (LeggiCella(xls, "A" + nRighe).Trim().Length != 0) nRighe++;
            PtrDlg.PTRProgressBar.Maximum = nRighe - 2;
            for (int rigo = 2; rigo < nRighe; rigo++)
            {
                PtrDlg.PTRProgressBar.Value = rigo - 1;
                MemorizzaArticoloElencoPrezzi(LeggiCella(xls, "A" + rigo).Trim(), LeggiCella(xls, "B" + rigo).Trim(),
                    LeggiCella(xls, "C" + rigo).Trim(), LeggiNumero(xls, "D" + rigo), LeggiNumero(xls, "E" + rigo));
            }
            xls.QuitExcel();
            ChiudiLavoroElencoPrezzi();
            return true;
        }
    }
}
