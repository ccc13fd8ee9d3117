/*
 * Drives a Microsoft Excel instance through COM interop so callers can open or create workbooks,
 * pick a worksheet, read typed cell values, and write values, colours, alignment, borders and
 * sizes. All methods share three COM references: the application, the current workbook and the
 * current worksheet. Calls must come in order: Alloca creates the application, OpenXls or
 * GeneraNuovoFoglio sets the workbook, and SelezionaFoglio or GeneraNuovoFoglio sets the worksheet
 * that every cell method uses. QuitDocument releases the sheet and workbook and keeps Excel
 * running; QuitExcel also shuts Excel down.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace BrareVik.GestioneExcel
{
    public partial class TsExcel
    {
        /// <summary>
        /// Path passed to the last successful OpenXls; stays empty after GeneraNuovoFoglio.
        /// </summary>
        private string _nomeFileExcel;
        /// <summary>
        /// Null until Alloca runs; Display, OpenXls, SelezionaFoglio(int) and GeneraNuovoFoglio
        /// dereference it without checking.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Application excelApp;
        private Microsoft.Office.Interop.Excel.Workbook xlWorkBook;
        /// <summary>
        /// Target of every cell, border and size method, which use it without a null check, so a
        /// sheet must be selected or created first.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Worksheet xlWorksheet;

        public TsExcel()
        {
            Init();
        }

        /// <summary>
        /// Puts the object in its empty state, with no Excel process and no file, so nothing is
        /// open until Alloca is called.
        /// </summary>
        private void Init()
        {
            _nomeFileExcel = "";
            excelApp = null;
            xlWorkBook = null;
            xlWorksheet = null;
        }

        /// <summary>
        /// Tests for a lock by opening the file read-only with FileShare.None. Any IOException
        /// counts as "open": the message is shown and true is returned. FileNotFoundException
        /// derives from IOException, so a missing path also returns true. Other exceptions, such as
        /// UnauthorizedAccessException, propagate. The stream is closed at once in finally, so the
        /// check holds no lock afterwards.
        /// </summary>
        private bool IsFileOpen(string path)
        {
            System.IO.FileStream stream = null;
            bool lvResult = false;

            try
            {
                stream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None);

            }
            catch (System.IO.IOException ex)
            {
                MessageBox.Show(ex.Message, "TsExcel - IsFileOpen", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                lvResult = true;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return (lvResult);

        }

        public void Alloca()
        {
            excelApp = new Microsoft.Office.Interop.Excel.Application();
        }

        public void Display()
        {
            // Shows the Excel window. Without this the automated instance runs hidden.
            excelApp.Visible = true;
        }

        /// <summary>
        /// Releases the references child-first: worksheet, then workbook, then application. The
        /// workbook is closed with false, so unsaved changes are discarded. GC.Collect then asks
        /// the runtime to finalize any leftover wrappers so the Excel process can exit.
        /// </summary>
        public void QuitExcel()
        {
            if (xlWorksheet != null)
            {
                if (System.Runtime.InteropServices.Marshal.IsComObject(xlWorksheet)) System.Runtime.InteropServices.Marshal.ReleaseComObject(xlWorksheet);
                xlWorksheet = null;
            }
            if (xlWorkBook != null)
            {
                xlWorkBook.Close(false);
                if (System.Runtime.InteropServices.Marshal.IsComObject(xlWorkBook)) System.Runtime.InteropServices.Marshal.ReleaseComObject(xlWorkBook);
                xlWorkBook = null;
            }
            // Alloca must have run first, otherwise Quit throws on a null reference.
            excelApp.Quit();
            if (System.Runtime.InteropServices.Marshal.IsComObject(excelApp)) System.Runtime.InteropServices.Marshal.ReleaseComObject(excelApp);
            this.excelApp = null;
            GC.Collect();
        }

        /// <summary>
        /// Same cleanup as QuitExcel except the application is left running, so another OpenXls or
        /// GeneraNuovoFoglio can follow without calling Alloca again.
        /// </summary>
        public void QuitDocument()
        {
            if (xlWorksheet != null)
            {
                if (System.Runtime.InteropServices.Marshal.IsComObject(xlWorksheet)) System.Runtime.InteropServices.Marshal.ReleaseComObject(xlWorksheet);
                xlWorksheet = null;
            }

            if (xlWorkBook != null)
            {
                xlWorkBook.Close(false);
                if (System.Runtime.InteropServices.Marshal.IsComObject(xlWorkBook)) System.Runtime.InteropServices.Marshal.ReleaseComObject(xlWorkBook);
                xlWorkBook = null;
            }
            GC.Collect();
        }

        /// <summary>
        /// Does nothing when no workbook is open; otherwise saves to the workbook's current path.
        /// </summary>
        public void Salva()
        {
            if (xlWorkBook != null)
            {
                xlWorkBook.Save();
            }
        }

        public void SalvaConNome(string nFile)
        {
            if (xlWorkBook != null)
            {
                // Only the file name and an unchanged access mode are given, so Excel keeps its
                // default format and options for the other arguments.
                xlWorkBook.SaveAs(nFile, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            }

        }

        /// <summary>
        /// NOME FILE - FORMATO
        /// xlWorkbookNormal = -4143,  <><> .xls
        /// </summary>
        public void SalvaConNomeAndFormato(string nFile)
        {
            if (xlWorkBook != null)
            {
                // Saves in the legacy .xls format with read-only recommendation and backup both
                // off. The shared access mode turns the workbook into a shared workbook, and
                // local-session changes win any save conflict.
                xlWorkBook.SaveAs(nFile, Microsoft.Office.Interop.Excel.XlFileFormat.xlWorkbookNormal, Type.Missing, Type.Missing, false, false, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlShared, Microsoft.Office.Interop.Excel.XlSaveConflictResolution.xlLocalSessionChanges, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            }

        }

        /// <summary>
        /// Returns false without opening anything when IsFileOpen reports a lock or any
        /// IOException. Otherwise the file opens writable, replacing the workbook reference, and
        /// its path is remembered. Alloca must have run, because excelApp is used directly.
        /// </summary>
        public bool OpenXls(string nFile)
        {
            bool lvResult = false;

            if (!IsFileOpen(nFile))
            {
                xlWorkBook = excelApp.Workbooks.Open(nFile, 0, false, 5, "", "", false, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                _nomeFileExcel = nFile;
                lvResult = true;
            }
            return lvResult;
        }

        /// <summary>
        /// Looks up a sheet by name in the current workbook. An unknown name raises a COMException,
        /// which is turned into false. On success the sheet also becomes Excel's active sheet.
        /// </summary>
        public bool SelezionaFoglio(string nome)
        {
            if (xlWorkBook != null)
            {
                try
                {
                    xlWorksheet = xlWorkBook.Sheets[nome];
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    return false;
                }
                if (xlWorksheet != null)
                {
                    xlWorksheet.Activate();
                    return true;
                }
            }
            return false;
        }

        public bool SelezionaFoglio(int numero)
        {
            if (xlWorkBook != null)
            {
                try
                {
                    // Indexes the application's Worksheets collection, not xlWorkBook's, while the
                    // guard above still requires xlWorkBook to be set. Indexes are 1-based, so 0
                    // or a value past the count hits the COMException path and returns false.
                    xlWorksheet = excelApp.Worksheets[numero];
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    return false;
                }
                if (xlWorksheet != null)
                {
                    xlWorksheet.Activate();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a new workbook, overwriting the xlWorkBook reference, then takes its last
        /// worksheet. Worksheets is 1-based, so Count picks the last one: with three sheets that is
        /// Worksheets[3]. The chosen sheet is renamed and becomes the current one.
        /// </summary>
        public void GeneraNuovoFoglio(string _name)
        {
            xlWorkBook = excelApp.Workbooks.Add(Type.Missing);
            xlWorksheet = xlWorkBook.Worksheets[xlWorkBook.Worksheets.Count];
            xlWorksheet.Name = _name;
        }

        /// <summary>
        /// Returns an empty string when no sheet is selected.
        /// </summary>
        public string GetNomeFoglio()
        {
            string nomeFoglio = "";
            if (xlWorksheet != null)
            {
                nomeFoglio = xlWorksheet.Name;
            }
            return nomeFoglio;
        }

        /// <summary>
        /// 1 = string - 2 = numerico - 3 = datetime
        /// </summary>
        public object SelezionaCella(string nomeCella, out int tipo)
        {
            // Value is read first because only it returns dates as DateTime, while Value2 gives
            // the raw serial number. For any non-date the cell is read again through Value2, so
            // currency cells arrive as double rather than decimal. Examples: a date cell yields a
            // DateTime and tipo 3; 12.5 yields a double and tipo 2; an empty cell yields null.
            dynamic valoreCella;
            valoreCella = xlWorksheet.Range[nomeCella].Value;
            if (!(valoreCella is DateTime))
                valoreCella = xlWorksheet.Range[nomeCella].Value2;
            // Stays -1 for null and for any other type, such as a boolean cell.
            tipo = -1;
            if ((valoreCella != null) && (valoreCella.GetType() == Type.GetType("System.String")))        // stringa
            {
                tipo = 1;
            }
            else
            if ((valoreCella != null) && (valoreCella.GetType() == Type.GetType("System.Double")))      // numerico
            {
                tipo = 2;
            }
            else
            if ((valoreCella != null) && (valoreCella.GetType() == Type.GetType("System.DateTime")))    // data
            {
                tipo = 3;
            }

            return valoreCella;
        }

        /// <summary>
        /// The dynamic argument is converted at run time. A value with no implicit conversion, such
        /// as a double passed here, throws a RuntimeBinderException instead of being formatted.
        /// </summary>
        public string GetStringa(dynamic valore)
        {
            return valore;
        }

        public double GetDouble(dynamic valore)
        {
            return valore;
        }

        /// <summary>
        /// Maps the codes DX, CN, SX and JU to right, centre, left and justify. Null, empty or
        /// unknown codes leave the current alignment untouched.
        /// </summary>
        private void AllineaTestoOrizzontale(Microsoft.Office.Interop.Excel.Range rng, string allTesto)
        {
            if (!String.IsNullOrEmpty(allTesto))
            {
                switch (allTesto)
                {
                    case "DX":
                        rng.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight;   // Destra
                        break;

                    case "CN":
                        rng.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;   
                        break;

                    case "SX":
                        rng.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;   
                        break;

                    case "JU":
                        rng.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignJustify;   
                        break;

                }
            }

        }

        /// <summary>
        /// Maps TOP, CN and BOT to top, centre and bottom; any other code changes nothing.
        /// </summary>
        private void AllineaTestoVerticale(Microsoft.Office.Interop.Excel.Range rng, string allTesto)
        {
            if (!String.IsNullOrEmpty(allTesto))
            {
                switch (allTesto)
                {
                    case "TOP":
                        rng.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignTop;   // Alto
                        break;

                    case "CN":
                        rng.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;  
                        break;

                    case "BOT":
                        rng.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignBottom;  
                        break;
                }
            }

        }

        public void AssegnaValore(string nomeCella, DateTime valore)
        {
            Microsoft.Office.Interop.Excel.Range rng;

            rng = xlWorksheet.Range[nomeCella];
            // The date is written as its OLE Automation serial number, which is how Excel stores
            // dates. No number format is set here, so a General-formatted cell shows the plain
            // number.
            rng.Value2 = valore.ToOADate();
        }

        public void SettaSfondoCella(string nomeCella, Color colore)
        {
            Microsoft.Office.Interop.Excel.Range rng;

            rng = xlWorksheet.Range[nomeCella];
            // ToOle packs the colour the way Excel expects, red in the low byte; for example,
            // Color.Red becomes 255.
            rng.Interior.Color = ColorTranslator.ToOle(colore);
        }

        public void SettaColoreTesto(string nomeCella, Color colore)
        {
            Microsoft.Office.Interop.Excel.Range rng;

            rng = xlWorksheet.Range[nomeCella];
            rng.Font.Color = ColorTranslator.ToOle(colore);
        }

        /// <summary>
        /// Merges the range from cellaInizio to cellaFine and applies the same horizontal codes as
        /// AllineaTestoOrizzontale; an unknown code leaves alignment as is. After the text is
        /// written, bold, size and colour are applied to the whole merged range.
        /// </summary>
        public void UnisciCelle(string cellaInizio
                                                        , string cellaFine
                                                        , Color coloreSfondo
                                                        , string allineaTesto
                                                        , string testo
                                                        , bool grassetto
                                                        , int sizeTesto
                                                        , Color coloreTesto)
        {
            Microsoft.Office.Interop.Excel.Range rng;

            rng = xlWorksheet.Range[cellaInizio,cellaFine];
            rng.Merge(Type.Missing);
            rng.Font.Color = ColorTranslator.ToOle(coloreTesto);

            switch (allineaTesto)
            {
                case "DX":
                    rng.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight;   // Destra
                    break;

                case "CN":
                    rng.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;   
                    break;

                case "SX":
                    rng.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;   
                    break;

                case "JU":
                    rng.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignJustify;   
                    break;

            }

            // stringa
            AssegnaValore(cellaInizio, testo, true, "", "", false);

            // bold
            rng.Font.Bold = grassetto;

            // size testo
            rng.Font.Size = sizeTesto;

            // colore del testo
            rng.Font.Color = ColorTranslator.ToOle(coloreTesto);

        }

        /// <summary>
        /// When tuttiBordi is true, colour and weight go to every border of the range. A
        /// spessoreBordo of 0 gives thin lines; any other value, negative included, gives medium.
        /// When it is false, only the four outer edges get a weight, and this branch applies no
        /// colour.
        /// </summary>
        public void BordaCelle(string cellaInizio
                                            , string cellaFine
                                            , Color coloreBordo
                                            , int spessoreBordo
                                            , bool tuttiBordi = true
                                            , string lineStyle = "")
        {
            Microsoft.Office.Interop.Excel.Range rng;

            rng = xlWorksheet.Range[cellaInizio, cellaFine];
            if (tuttiBordi)
            {
                rng.Borders.Color = ColorTranslator.ToOle(coloreBordo);
                if (spessoreBordo == 0)
                {
                    rng.Borders.Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin;
                }
                else
                {
                    rng.Borders.Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;

                }
            }
            else
            {
                // BOTTOM
                rng.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Weight = (spessoreBordo == 0) ? Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin : Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
                // TOP
                rng.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Weight = (spessoreBordo == 0) ? Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin : Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
                // RIGHT
                rng.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].Weight = (spessoreBordo == 0) ? Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin : Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
                // LEFT
                rng.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].Weight = (spessoreBordo == 0) ? Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin : Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
            }
        }

        /// <summary>
        /// lineStyle = D per doppia linea
        /// </summary>
        public void BordaCella(string cellaInizio
                            , string cellaFine
                            , Color coloreBordo
                            , int spessoreBordo
                            , string bordo = ""
                            , string lineStyle = "")
        {
            // With no bordo, this formats every border just like BordaCelle. Otherwise only the
            // named outer edge (TOP, BOT, SX or DX) is drawn through BordaSingolaCella, and an
            // unknown code changes nothing.
            Microsoft.Office.Interop.Excel.Range rng;

            rng = xlWorksheet.Range[cellaInizio, cellaFine];
            if (String.IsNullOrEmpty(bordo))
            {
                rng.Borders.Color = ColorTranslator.ToOle(coloreBordo);
                if (spessoreBordo == 0)
                {
                    rng.Borders.Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin;
                }
                else
                {
                    rng.Borders.Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;

                }
            }
            else
            {
                switch (bordo)
                {
                    case "TOP":
                        BordaSingolaCella(rng.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop], spessoreBordo, lineStyle);
                        break;

                    case "BOT":
                        BordaSingolaCella(rng.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom], spessoreBordo, lineStyle);
                        break;

                    case "SX":
                        BordaSingolaCella(rng.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft], spessoreBordo, lineStyle);
                        break;

                    case "DX":
                        BordaSingolaCella(rng.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight], spessoreBordo, lineStyle);
                        break;
                }
            }
        }

        /// <summary>
        /// The style "D" forces a thick double line and ignores spBordo. Any other style only sets
        /// the weight: thin for 0 and medium otherwise.
        /// </summary>
        private void BordaSingolaCella(Microsoft.Office.Interop.Excel.Border brd, int spBordo, string stileLine)
        {
            if (stileLine == "D")
            {
                brd.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlDouble;   // doppia linea
                brd.Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThick;
            }
            else
            {
                brd.Weight = (spBordo == 0) ? Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin : Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
            }
        }

        public void LarghezzaColonna(string colonna, double larghezza)
        {
            Microsoft.Office.Interop.Excel.Range rng;
            string nomeCella;

            // A single column letter becomes a whole-column reference; for example, "B" becomes
            // "B:B".
            nomeCella = colonna + ":" + colonna;
            rng = xlWorksheet.Range[nomeCella];
            rng.ColumnWidth = larghezza;
        }

        public void AltezzaRiga(string colonna, double h)
        {
            Microsoft.Office.Interop.Excel.Range rng;
            string nomeCella;

            // The argument is used as a row number, so "5" becomes "5:5", the whole of row 5.
            nomeCella = colonna + ":" + colonna;
            rng = xlWorksheet.Range[nomeCella];
            rng.RowHeight = h;
        }

    }
}
