/*
 * Drives a Word instance through COM interop to open a document, find text, type formatted text at
 * the selection, and save or quit. Alloca starts Word and keeps it in _wordApp, and OpenWord then
 * loads a file into _wdDocument; searching, saving and the selection-based methods need both.
 * CercaTesto moves the selection to the first match, so later typing and formatting calls act
 * there. QuitWord closes the document without saving, quits Word and releases both COM objects.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Word;
using System.IO;

namespace BrareVik.GestioneWord
{
    public class TsWord
    {
        private string _nomeFileExcel;
        /// <summary>
        /// Stored as object and cast to Application at each use; it is null until Alloca runs and
        /// again after QuitWord.
        /// </summary>
        private object _wordApp;
        /// <summary>
        /// The single document this instance works on; it is null until OpenWord succeeds and again
        /// after QuitWord.
        /// </summary>
        private Document _wdDocument;


        //**************************************************************************************************************** */
        #region "Property"



        #endregion
        //**************************************************************************************************************** */
        #region "Metodi Pubblici"

        public TsWord()
        {
            Init();
        }

        public void Alloca()
        {
            // Starts a new Word process, which stays hidden until Display is called.
            Application wrdApp = new Application();

            this._wordApp = wrdApp;
        }


        /// <summary>
        /// Opens nFile only if an exclusive test open succeeds, passing Type.Missing for every
        /// optional argument so Word uses its defaults. It returns false, after IsFileOpen has
        /// shown an error box, when the file is locked or cannot be opened.
        /// </summary>
        public bool OpenWord(string nFile)
        {
            if (!IsFileOpen(nFile))
            {
                object fileName = nFile;
                object missing = System.Type.Missing;
                _wdDocument = ((Application)this._wordApp).Documents.Open(ref fileName,
                                                                    ref missing, ref missing, ref missing,
                                                                    ref missing, ref missing, ref missing,
                                                                    ref missing, ref missing, ref missing,
                                                                    ref missing, ref missing, ref missing,
                                                                    ref missing, ref missing, ref missing);
                this._nomeFileExcel = nFile;
                return true;
            }
            return false;
        }

        public void Display()
        {
            ((Application)this._wordApp).Visible = true;
        }

        /// <summary>
        /// Searches the whole document body from Content.Start to Content.End, selecting that range
        /// first. On a match, Execute narrows the range to the found text, and the second Select
        /// moves the selection there. If nothing is found, the whole content stays selected and
        /// false is returned.
        /// </summary>
        public bool CercaTesto(string qryTesto)
        {
            bool trovato = false;
            object missing = null;
            object findText = qryTesto;

            object segmentostart = _wdDocument.Content.Start;
            object segmentoend = _wdDocument.Content.End;

            Microsoft.Office.Interop.Word.Range rng = _wdDocument.Range(ref segmentostart, ref segmentoend);
            rng.Select();

            // Clearing format criteria stops an earlier formatted search from limiting this one to
            // text with particular formatting.
            rng.Find.ClearFormatting();

            if (rng.Find.Execute(ref findText,
                        ref missing, ref missing, ref missing, ref missing,
                        ref missing, ref missing, ref missing, ref missing,
                        ref missing, ref missing, ref missing, ref missing,
                        ref missing, ref missing)
                        )
            {
                rng.Select();
                trovato = true;
            }

            return trovato;
        }

        /// <summary>
        /// Types at the current selection, wherever CercaTesto or earlier typing left it.
        /// </summary>
        public void ScriviTesto(string txt)
        {
            ((Application)this._wordApp).Selection.TypeText(txt);
        }

        /// <summary>
        /// Does nothing when no document is open; otherwise it saves under nFile with Word's
        /// default format.
        /// </summary>
        public void SalvaConNome(string nFile)
        {
            if (_wdDocument != null)
            {
                object fileName = nFile;
                object missing = System.Type.Missing;
                _wdDocument.SaveAs(ref fileName, ref missing, ref missing, ref missing, ref missing,
                                        ref missing, ref missing, ref missing, ref missing, ref missing,
                                        ref missing, ref missing, ref missing, ref missing, ref missing,
                                        ref missing);
            }
        }

        public void QuitWord()
        {
            object missing = System.Type.Missing;
            // False discards unsaved edits, both when closing the document and when quitting Word.
            object saveChanges = false;

            //chiudo documento WORD se aperto
            if (_wdDocument != null)
            {
                _wdDocument.Close(ref saveChanges, ref missing, ref missing);
                // The document is released before the application, and each field is then nulled
                // so no later call reuses a released object.
                if (Marshal.IsComObject(_wdDocument)) Marshal.ReleaseComObject(_wdDocument);
                _wdDocument = null;
            }

            //chiudo applicazione WORD
            Microsoft.Office.Interop.Word.Application wordApp =
                (Microsoft.Office.Interop.Word.Application)this._wordApp;
            wordApp.Quit(ref saveChanges, ref missing, ref missing);
            if (Marshal.IsComObject(wordApp)) Marshal.ReleaseComObject(wordApp);
            _wordApp = null;
            GC.Collect();
        }

        

        public void NuovaRiga()
        {
            ((Application)this._wordApp).Selection.TypeParagraph();
        }

        /// <summary>
        /// Bold applies to the selection and to text typed afterwards, until DisabilitaGrassetto
        /// sets it back to 0.
        /// </summary>
        public void AbilitaGrassetto()
        {
            ((Application)this._wordApp).Selection.Font.Bold = 1;
        }

        public void DisabilitaGrassetto()
        {
            ((Application)this._wordApp).Selection.Font.Bold = 0;
        }

        /// <param name="nomeFont">Arial o Verdana, Time New Roman</param>
        /// <param name="dimensione">8-10-12-14-16...Maxi=20</param>
        public void AbilitaFont(string nomeFont, int dimensione)
        {
            // Size and name apply to the selection and to text typed after it; for example,
            // dimensione 12 becomes 12.0f.
            Selection nSel = ((Application)this._wordApp).Selection;
            nSel.Font.Size = (float)dimensione;
            nSel.Font.Name = nomeFont;
        }

        public void AbilitaCentratura()
        {
            // Each alignment method hands a Word constant to AbilitaAllineamento, which applies it
            // to the paragraphs of the selection.
            AbilitaAllineamento(Microsoft.Office.Interop.Word.WdParagraphAlignment.wdAlignParagraphCenter);
        }

        public void AbilitaGiustificato()
        {
            AbilitaAllineamento(Microsoft.Office.Interop.Word.WdParagraphAlignment.wdAlignParagraphJustify);
        }

        public void AbilitaAllineamentoSx()
        {
            AbilitaAllineamento(Microsoft.Office.Interop.Word.WdParagraphAlignment.wdAlignParagraphLeft);
        }

        public void AbilitaAllineamentoDx()
        {
            AbilitaAllineamento(Microsoft.Office.Interop.Word.WdParagraphAlignment.wdAlignParagraphRight);
        }

        #endregion
        //**************************************************************************************************************** */
        #region "Metodi Privati"

        private void Init()
        {
            _wdDocument = null;
        }

        private bool IsFileOpen(string path)
        {
            FileStream stream = null;

            try
            {
                // FileShare.None succeeds only if no other process holds the file. On success,
                // false is returned and finally closes the stream before Word opens the file.
                stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None);
                return false;
            }
            catch (IOException er)
            {
                // Any IOException shows this box and returns true. This includes a missing file or
                // folder, because those exceptions derive from IOException. Exceptions of other
                // types are not caught here and reach the caller.
                System.Windows.Forms.MessageBox.Show(er.Message, "TsWord - IsFileOpen", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return true;
            }
            finally
            {
                if (stream != null) stream.Close();
            }

            // http://stackoverflow.com/questions/876473/is-there-a-way-to-check-if-a-file-is-in-use
        }

        private void AbilitaAllineamento(Microsoft.Office.Interop.Word.WdParagraphAlignment align)
        {
            ((Application)this._wordApp).Selection.ParagraphFormat.Alignment = align;
        }

        #endregion
        //**************************************************************************************************************** */
    }
}
