/*
 * Exports the work to an Excel sheet named "Computo" through a TsExcel object. Testata sets the
 * column widths, the title, the work description and the captions in row 4. Esporta then writes
 * each print record below that: one row for each partition line, item line and measure, plus a
 * totals row. Finally it saves the workbook to NomeFileXls and quits Excel. The Excel object is
 * created in Esporta and set to null at its end, so Testata and StampaRipartizione work only
 * during that call.
 */
using ComWin2016.Calcoli.Esportazioni.Virtuale;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.Stampe.Virtuale;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ComWin2016.Calcoli.Esportazioni.Excel
{
    class EsportaLavoroToExcel : EsportazioneLavoroVirtual
    {
        /// <summary>
        /// Created and allocated in Esporta and null outside it; Testata and StampaRipartizione use
        /// it without checks.
        /// </summary>
        private BrareVik.GestioneExcel.TsExcel _applExcel;
        public string NomeFileXls
        {
            get { return NomeFileTarget; }
            set { NomeFileTarget = value; }
        }

        public EsportaLavoroToExcel()
        {
            Init();
        }
        private void Init()
        {
            _applExcel = null;
        }
        /// <summary>
        /// Columns A to H hold the order number, price reference, description, quantity, unit, unit
        /// price, partial amount and total amount. The title spans A1:H1 and the work description
        /// A2:H3, so records start below row 4.
        /// </summary>
        private void Testata()
        {
            _applExcel.LarghezzaColonna("A", 9);
            _applExcel.LarghezzaColonna("B", 17.86);
            _applExcel.LarghezzaColonna("C", 54);
            _applExcel.LarghezzaColonna("D", 14.71);
            _applExcel.LarghezzaColonna("E", 8.43);
            _applExcel.LarghezzaColonna("F", 22);
            _applExcel.LarghezzaColonna("G", 22);
            _applExcel.LarghezzaColonna("H", 22);
            _applExcel.UnisciCelle("A1", "H1", System.Drawing.Color.White, "CN", OpzioniStampa.TitoloStampa, true, 14, System.Drawing.Color.Red);
            _applExcel.UnisciCelle("A2", "H3", System.Drawing.Color.White, "CN", DescrizioneLavoro, true, 10, System.Drawing.Color.Black);
            _applExcel.BordaCelle("A4", "H4", System.Drawing.Color.Black, 1, false, "");
            _applExcel.AltezzaRiga("4",31);
            _applExcel.AssegnaValore("A4", "N.o Ordine", true, "", "", false);
            _applExcel.AssegnaValore("B4", "Riferimento Prezzi", false, "", "", false);
            _applExcel.AssegnaValore("C4", "Descrizione", false, "", "", false);
            _applExcel.AssegnaValore("D4", "Quantità", false, "DX", "", false);
            _applExcel.AssegnaValore("E4", "Unità Misura", true, "DX", "", false);
            _applExcel.AssegnaValore("F4", "Prezzo Unitario", false, "DX", "", false);
            _applExcel.AssegnaValore("G4", "Importo Parziale", false, "DX", "", false);
            _applExcel.AssegnaValore("H4", "Importo Totale", false , "DX", "", false);
        }
        /// <summary>
        /// Writes a non-blank partition description in column C on the row after riga, then moves
        /// riga one row further so a blank row follows. For example, riga 5 writes to C6 and leaves
        /// riga at 7, so the next write lands on row 8.
        /// </summary>
        private void StampaRipartizione(string txt,ref int riga)
        {
            if( !string.IsNullOrEmpty(txt.Trim()))
            {
                riga++;
                _applExcel.AssegnaValore("C" + riga.ToString(), txt, true, "JU", "TOP", true);
                riga++;
            }
        }

        /// <summary>
        /// Returns true whenever it completes; errors from the Excel calls surface as exceptions.
        /// </summary>
        public bool Esporta()
        {
            bool ret;
            int riga,numeroOrdine;
            ret = true;
            // Row 4 is the caption row, and each write first moves riga down.
            riga = 4;
            numeroOrdine = 0;
            
            _applExcel = new BrareVik.GestioneExcel.TsExcel();
            _applExcel.Alloca();
            _applExcel.GeneraNuovoFoglio("Computo");
            Testata();
            foreach (RigaStampaStimulSoft reg in VectRecordsStampa)
            {
                MessaggioElaborazione("Registrazione con classe [" + reg.ClasseArticolo + " ]");
                // Each record starts after one blank row. For example, the first record with a
                // class, a description and two measures leaves row 5 blank, puts the class on row
                // 6, the measures on rows 7 and 8 and the totals on row 9.
                riga++;
                StampaRipartizione(reg.DescrizioneRipartizioneRTF1,ref riga);
                StampaRipartizione(reg.DescrizioneRipartizioneRTF2, ref riga);
                StampaRipartizione(reg.DescrizioneRipartizioneRTF3, ref riga);
                if (reg.ClasseArticolo.Trim() != "")
                {
                    // Only records with a class get an order number, counted from 1.
                    numeroOrdine++;
                    riga++;
                    _applExcel.AssegnaValore("A" + riga.ToString(), numeroOrdine.ToString(), false, "", "TOP", false);
                    _applExcel.AssegnaValore("B" + riga.ToString(), reg.ClasseArticolo, false, "", "TOP",false);
                    if (!string.IsNullOrEmpty(reg.DescrizioneArticolo.Trim()))
                    {
                        _applExcel.AssegnaValore("C" + riga.ToString(), reg.DescrizioneArticolo,true, "JU", "TOP", false);
                    }
                    // A subdivision goes on its own row under the description, or on the class row
                    // itself when there is no description.
                    if(!string.IsNullOrEmpty(reg.DescrizioneArticolo.Trim()) && !string.IsNullOrEmpty(reg.DescrizioneSuddivisioneArticolo.Trim()))
                    {
                        riga++;
                        _applExcel.AssegnaValore("C" + riga.ToString(), reg.SuddivisioneArticolo + " - " + reg.DescrizioneSuddivisioneArticolo, true, "JU", "TOP", false);
                    }
                    else if (string.IsNullOrEmpty(reg.DescrizioneArticolo.Trim()) && !string.IsNullOrEmpty(reg.DescrizioneSuddivisioneArticolo.Trim()))
                    {
                        _applExcel.AssegnaValore("C" + riga.ToString(), reg.SuddivisioneArticolo + " - " + reg.DescrizioneSuddivisioneArticolo, true, "JU", "TOP", false);
                    }
                }
                foreach (DatiFileCdes v in reg.VettoreMisure)
                {
                    riga++;
                    _applExcel.AssegnaValore("C" + riga.ToString(), v.CdeRTF, true, "JU", "TOP", false);
                    _applExcel.AssegnaValore("D" + riga.ToString(), v.Qta, v.NumeroDecimaliQta, true, "");
                }
                // The totals row follows the measures; its D cell gets the "D" option when
                // RigaUgualeQtaTotale is set.
                riga++;
                if (!OpzioniStampa.RigaUgualeQtaTotale)
                {
                    _applExcel.AssegnaValore("D" + riga.ToString(), reg.RigoTotale.QtaTotale, reg.RigoTotale.DecimaliMisura, true, "");
                }
                else
                {
                    _applExcel.AssegnaValore("D" + riga.ToString(), reg.RigoTotale.QtaTotale, reg.RigoTotale.DecimaliMisura, true, "D");
                }
                _applExcel.AssegnaValore("E" + riga.ToString(), reg.RigoTotale.UnitaMisura, false, "", "",false);
                _applExcel.AssegnaValore("F" + riga.ToString(), reg.RigoTotale.Prezzo, reg.RigoTotale.DecimaliPrezzo, true, "");
                _applExcel.AssegnaValore("G" + riga.ToString(), reg.RigoTotale.ImportoParziale, reg.RigoTotale.DecimaliValuta, true,"");
                _applExcel.AssegnaValore("H" + riga.ToString(), reg.RigoTotale.ImportoTotale, reg.RigoTotale.DecimaliValuta, true, "");
            }
            // Saves to NomeFileXls, then quits Excel and drops the object.
            _applExcel.SalvaConNomeAndFormato(NomeFileXls);
            _applExcel.QuitExcel();
            _applExcel = null;
            return ret;
        }

    }
}
