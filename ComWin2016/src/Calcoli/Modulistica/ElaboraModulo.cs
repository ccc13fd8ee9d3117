/*
 * Fills a form template with values from the work data held by PtrLavoro and saves the result
 * under a new name. Elabora loads the macro names from an XML file, opens the template in Word
 * automation or in a built-in word processor, replaces every occurrence of each macro, and saves.
 * For each occurrence, EsplodiMacro parses the macro name into a record number, data type and
 * width, and one of the Inserisci helpers writes the matching value where the name was found.
 * Names without '@' go to InserisciDatiDaFunzione, which maps each bracketed name to a routine
 * that writes dates, amounts, lists or Courier-aligned cost tables. Every write goes through the
 * Gestione Word helpers, which test MsWord to choose the editor, so ApriModuloMatrice must run
 * before any write. NumeroProgressivoModulo is shared state that many routines use as the index of
 * the variant, suspension, certificate or verbale that the form describes.
 */
namespace ComWin2016.Calcoli.Modulistica
{
    using System;
    using TsLibreriaGenericaCSharp.ConversioneValori;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Xml.Linq;
    using ElreDex.ProgressDialog;
    using ElreDex.Stringhe;
    using ElreDex.Date;
    using ElreDex.NumeriLettere;
    using ElreDex.Arrotondamenti;
    using ComWin2016.Calcoli.Gestione;
    using ComWin2016.Calcoli.Prezzi;
    using ComWin2016.Calcoli.SospRipreLavori;
    using ComWin2016.Calcoli.Perizia;
    using ComWin2016.Calcoli.ElencoPrezzi;
    using BrareVik.GestioneWord;

    /// <summary>
    /// Fills one form template. It loads the macro names, finds each one in the template and writes
    /// the matching value taken from PtrLavoro, then saves under NomeFileTarget.
    /// NumeroProgressivoModulo selects the variant, suspension, certificate or verbale the form
    /// refers to.
    /// </summary>
    internal class ElaboraModulo
    {
        /// <summary>
        /// Type codes set by EsplodiMacro and read by RicercaSostituisciCampi.
        /// </summary>
        private const int TIPO_STRINGA = 1;
        /// <summary>
        /// Set for "#N" names. InserisciNumero writes the record with the width and decimals parsed
        /// from the name.
        /// </summary>
        private const int TIPO_NUMERO = 2;
        /// <summary>
        /// Set for "#D" names. InserisciData writes the record in the form that TsCsDate.ToStringa
        /// returns.
        /// </summary>
        private const int TIPO_DATA = 3;
        /// <summary>
        /// Set for '$' names that contain a 'D' anywhere. The width is fixed at 8, whatever digits
        /// the name carries.
        /// </summary>
        private const int TIPO_DATA_IN_LETTERE = 4;
        /// <summary>
        /// Set for the other '$' names. InserisciNumeroInLettere writes the record value in words.
        /// </summary>
        private const int TIPO_NUMERO_IN_LETTERE = 5;
        /// <summary>
        /// Set for every name that does not start with '@'. The whole name, brackets included, is
        /// then handed to InserisciDatiDaFunzione.
        /// </summary>
        private const int TIPO_MACRO = 6;

        /// <summary>
        /// Source of every value written into the form. Init leaves it null, and most methods
        /// dereference it without a test, so the caller must assign it before Elabora.
        /// </summary>
        private Lavoro _ptrLavoro;
        /// <summary>
        /// Template path. ApriModuloMatrice passes it unchanged to OpenWord or LoadDocumento.
        /// </summary>
        private string _nFileSource;
        /// <summary>
        /// Output path. SalvaModuloFinale deletes any file already at this path and then saves the
        /// filled form there.
        /// </summary>
        private string _newFile;
        /// <summary>
        /// Backing field of NumeroProgressivoModulo. The function macros read it as an index into
        /// the variant, suspension and certificate lists.
        /// </summary>
        private int _nProgrModulo;
        /// <summary>
        /// Backing field of DisplayWord. When true, the chosen editor window is shown while the
        /// macros are replaced.
        /// </summary>
        private bool _dispWord;
        /// <summary>
        /// Macro list read from MacroModuli.Xml. Its order is the order in which
        /// RicercaSostituisciCampi searches the template.
        /// </summary>
        private List<RigoMacro> _vElencoMacro;
        /// <summary>
        /// Entries are written only by the index overload of InserisciNumeroInLettere. This class
        /// adds no entries, so they must exist before that overload runs.
        /// </summary>
        private List<RigoVettoreModulo> _vCampi;
        /// <summary>
        /// Word automation wrapper. ApriModuloMatrice sets it only when UtilizzoMsOffice is true,
        /// and every write helper chooses the editor by its null test.
        /// </summary>
        private TsWord _tsW;
        /// <summary>
        /// Built-in processor. It is created only when Word is not used and stays null otherwise,
        /// so the write helpers reach it only through the else branches.
        /// </summary>
        private TsWordProcessorNet46x86.Dialoghi.TsWordProcessor _myWord;
        /// <summary>
        /// Fixed-width number formatter. Every amount, percentage and table writer reaches it
        /// through PtrNumToStringa.
        /// </summary>
        private NumToString _nToString;
        /// <summary>
        /// Number-to-words converter. The day and year macros and the balance in words reach it
        /// through PtrTsLetnri.
        /// </summary>
        private TsLetnri _letNri;
        private bool _flagUltimoCertificato;

        #region "Public Property"
        /// <summary>
        /// The work whose data files feed every macro. The setter stores the reference as given and
        /// runs no checks.
        /// </summary>
        public Lavoro PtrLavoro
        {
            get
            {
                return _ptrLavoro;
            }

            set
            {
                _ptrLavoro = value;
            }
        }

        /// <summary>
        /// Template to fill. A load failure reported by the editor makes Elabora return false
        /// without replacing or saving anything.
        /// </summary>
        public string NomeFileSource
        {
            get
            {
                return _nFileSource;
            }

            set
            {
                _nFileSource = value;
            }
        }

        /// <summary>
        /// Where SalvaModuloFinale writes the filled form after it removes any existing file of
        /// that name.
        /// </summary>
        public string NomeFileTarget
        {
            get
            {
                return _newFile;
            }

            set
            {
                _newFile = value;
            }
        }

        /// <summary>
        /// 1-based number of this form in its series. Many macros use it as an index into variants,
        /// suspensions and certificates, and 1 means there is no earlier one.
        /// </summary>
        public int NumeroProgressivoModulo
        {
            get
            {
                return _nProgrModulo;
            }

            set
            {
                _nProgrModulo = value;
            }
        }

        /// <summary>
        /// Must be set before Elabora, because it is read only when ApriModuloMatrice opens the
        /// editor.
        /// </summary>
        public bool DisplayWord
        {
            get
            {
                return _dispWord;
            }

            set
            {
                _dispWord = value;
            }
        }

        /// <summary>
        /// Optional; when it is null, no progress is reported.
        /// </summary>
        public BackgroundWorker PTRWorker;

        public bool FlagUltimoCertificato
        {
            get
            {
                return _flagUltimoCertificato;
            }

            set
            {
                _flagUltimoCertificato = value;
            }
        }
        #endregion

        #region "Protected Property"
        /// <summary>
        /// Read-only to subclasses, but the list itself is mutable, which is how CaricaVettoreMacro
        /// clears and refills it on each run.
        /// </summary>
        protected List<RigoMacro> VectElencoMacro
        {
            get
            {
                return _vElencoMacro;
            }
        }

        /// <summary>
        /// Same pattern as VectElencoMacro, for the entries that the index overload of
        /// InserisciNumeroInLettere writes into.
        /// </summary>
        protected List<RigoVettoreModulo> VettoreCampi
        {
            get
            {
                return _vCampi;
            }
        }

        /// <summary>
        /// A non-null value sends every write helper to Word automation.
        /// </summary>
        public TsWord MsWord   // attuale versione di MS-Word
        {
            get
            {
                return _tsW;
            }
            set
            {
                _tsW = value;
            }
        }

        /// <summary>
        /// One NumToString created in Init serves the whole run, so all amounts share one
        /// formatter.
        /// </summary>
        protected NumToString PtrNumToStringa
        {
            get
            {
                return _nToString;
            }
        }

        /// <summary>
        /// One TsLetnri created in Init. The record overloads of InserisciNumeroInLettere create
        /// their own instance instead.
        /// </summary>
        protected TsLetnri PtrTsLetnri
        {
            get
            {
                return _letNri;
            }
        }
        #endregion

        #region "Costructor"
        /// <summary>
        /// Only delegates to Init. The caller then assigns PtrLavoro, both file names,
        /// NumeroProgressivoModulo and DisplayWord before calling Elabora.
        /// </summary>
        public ElaboraModulo()
        {
            Init();
        }

        /// <summary>
        /// Both editors stay null until ApriModuloMatrice chooses one.
        /// </summary>
        private void Init()
        {
            // PtrLavoro starts null, so running Elabora before assigning it throws when the first
            // macro reads the work data, and Elabora reports that in its message box.
            PtrLavoro = null;
            NomeFileSource = "";
            NomeFileTarget = "";
            // 0 is below the 1-based range, so a form number that is never set reaches the
            // index-based macros as 0.
            NumeroProgressivoModulo = 0;
            // Both lists start empty. CaricaVettoreMacro fills the macro list at the start of each
            // Elabora.
            _vElencoMacro = new List<RigoMacro>();
            _nToString = new NumToString();
            _vCampi = new List<RigoVettoreModulo>();
            _letNri = new TsLetnri();
            // With both editor references null, no template is open yet, and every write helper
            // would fail on the null _myWord.
            MsWord = null;
            _myWord = null;
            FlagUltimoCertificato = false;
        }
        #endregion

        #region "Gestione Word"
        /// <summary>
        /// Each helper writes through Word automation when MsWord is set and through the built-in
        /// processor otherwise. Calling one before ApriModuloMatrice leaves _myWord null, and it
        /// throws NullReferenceException.
        /// </summary>
        protected void ScriviTesto(string txt)
        {
            if (MsWord != null)
            {
                MsWord.ScriviTesto(txt);
            }
            else
            {
                _myWord.ScriviTesto(txt);
            }
        }

        /// <summary>
        /// Line break through whichever editor ApriModuloMatrice created. The list routines call it
        /// between items, so no break trails the last item.
        /// </summary>
        protected void NuovaRiga()
        {
            if (MsWord != null)
            {
                MsWord.NuovaRiga();
            }
            else
            {
                _myWord.NuovaRiga();
            }
        }

        /// <summary>
        /// Bold on. The callers in this class pair it with DisabilitaGrassetto straight after the
        /// bold text, so bold never spreads into the next line.
        /// </summary>
        protected void AbilitaGrassetto()
        {
            if (MsWord != null)
            {
                MsWord.AbilitaGrassetto();
            }
            else
            {
                _myWord.AttivaGrassetto();
            }
        }

        /// <summary>
        /// Bold off. The built-in processor names this call DisattivaGrassetto, while Word uses the
        /// same name as this helper.
        /// </summary>
        protected void DisabilitaGrassetto()
        {
            if (MsWord != null)
            {
                MsWord.DisabilitaGrassetto();
            }
            else
            {
                _myWord.DisattivaGrassetto();
            }
        }

        /// <summary>
        /// Font on. The tables in this class call it with Courier New at 9 so that blank-padded
        /// columns line up, and they call DisabilitaFont at the end.
        /// </summary>
        protected void AbilitaFont(string nFont, int size)
        {
            if (MsWord != null)
            {
                MsWord.AbilitaFont(nFont, size);
            }
            else
            {
                _myWord.AbilitaFont(nFont, size);
            }
        }

        /// <summary>
        /// Only the built-in processor needs the font reset; with Word this does nothing.
        /// </summary>
        protected void DisabilitaFont()
        {
            if (MsWord == null)
            {
                _myWord.DisattivaFont();
            }
        }

        /// <summary>
        /// Centred alignment. The built-in processor names this call AbilitaAllineamentoCentrato.
        /// </summary>
        protected void AbilitaCentratura()
        {
            if (MsWord != null)
            {
                MsWord.AbilitaCentratura();
            }
            else
            {
                _myWord.AbilitaAllineamentoCentrato();
            }
        }

        /// <summary>
        /// Left alignment through whichever editor is active. Both editors use the same method
        /// name.
        /// </summary>
        protected void AbilitaAllineamentoSx()
        {
            if (MsWord != null)
            {
                MsWord.AbilitaAllineamentoSx();
            }
            else
            {
                _myWord.AbilitaAllineamentoSx();
            }
        }

        /// <summary>
        /// Only the built-in processor needs the alignment reset; with Word this does nothing.
        /// </summary>
        protected void DisabilitaAllineamento()
        {
            if (MsWord == null)
            {
                _myWord.DisattivaAllineamento();
            }
        }
        #endregion

        #region "Gestione Elaborazione"
        /// <summary>
        /// Progress text is reported only when PTRWorker is assigned.
        /// </summary>
        protected virtual void MessaggioElaborazione(string s)
        {
            // ProgressDialog.Report hands the text to the worker. RicercaSostituisciCampi passes
            // each macro's Descrizione, once for every occurrence it replaces.
            if (PTRWorker != null)
            {
                ProgressDialog.Report(PTRWorker, s);
            }
        }

        /// <summary>
        /// Reads the macro list from MacroModuli.Xml in PathArchiviBase. The path is joined by
        /// plain concatenation, so PathArchiviBase must end with a separator. Every Rec needs
        /// NomeMacro, ValoreVuoto and Descrizione; a missing attribute returns null, and .Value
        /// throws.
        /// </summary>
        protected virtual void CaricaVettoreMacro()
        {
            string nFile;
            int i;

            // Base archive path from the global settings. It is used as given, with no separator
            // added.
            nFile = MainWindow.GlobalSettaggi.PathArchiviBase;
            nFile += "MacroModuli.Xml";
            // XDocument.Load throws when the file is missing or malformed. Elabora catches that
            // and shows the message before any editor is created.
            XDocument doc = XDocument.Load(nFile);

            // Cleared first, so a second Elabora on the same object does not list macros twice.
            VectElencoMacro.Clear();
            // Records are taken by index i from the Rec children of the root Elenco, so their
            // document order becomes the replacement order.
            for (i = 0; i < doc.Elements("Elenco").Elements("Rec").Count(); i++)
            {
                // A new row is appended, then filled through Count - 1, which is the index of the
                // row just added.
                VectElencoMacro.Add(new RigoMacro());
                VectElencoMacro[VectElencoMacro.Count - 1].NomeMacro =
                    doc.Elements("Elenco").Elements("Rec").ToList()[i].Attribute("NomeMacro").Value;
                // Convert.ToBoolean accepts only "True" or "False" in any case; other text throws
                // FormatException.
                VectElencoMacro[VectElencoMacro.Count - 1].ValoreVuoto =
                    Convert.ToBoolean(doc.Elements("Elenco").Elements("Rec").ToList()[i].Attribute("ValoreVuoto").Value);
                // Descrizione becomes the progress text that MessaggioElaborazione shows while
                // this macro is being replaced.
                VectElencoMacro[VectElencoMacro.Count - 1].DescrizioneMacro =
                    doc.Elements("Elenco").Elements("Rec").ToList()[i].Attribute("Descrizione").Value;
            }
        }

        /// <summary>
        /// Picks the editor once per run from UtilizzoMsOffice. Exactly one of MsWord and _myWord
        /// is set, and every write helper tests MsWord to choose. DisplayWord must already be set.
        /// Returns false when the template cannot be loaded.
        /// </summary>
        protected bool ApriModuloMatrice()
        {
            // UtilizzoMsOffice is read only here. After this, the helpers choose the editor by
            // testing MsWord alone.
            if (MainWindow.GlobalSettaggi.UtilizzoMsOffice)
            {
                MsWord = new TsWord();
                // Alloca runs before Display and OpenWord, and the Word path keeps that order.
                MsWord.Alloca();
                if (DisplayWord)
                {
                    // The Word window is shown only when DisplayWord is true, and OpenWord then
                    // runs in either case.
                    MsWord.Display();
                }

                // OpenWord's result goes straight back to Elabora, which skips replacement and
                // saving when it is false.
                return MsWord.OpenWord(NomeFileSource);
            }
            else
            {
                // A fresh processor is created on every call. MsWord stays null on this path, so
                // every helper uses _myWord.
                _myWord = new TsWordProcessorNet46x86.Dialoghi.TsWordProcessor();
                if (DisplayWord)
                {
                    _myWord.Show();
                }

                // LoadDocumento's result plays the same part as OpenWord's on the Word path.
                return _myWord.LoadDocumento(NomeFileSource);
            }


        }

        /// <summary>
        /// Replaces each macro in the order of the records in MacroModuli.Xml. Uses Word automation
        /// when MsWord is set and the built-in processor otherwise.
        /// </summary>
        protected void RicercaSostituisciCampi()
        {
            DatiMacroEsplosaNew datiMacro;

            // One DatiMacroEsplosaNew serves every occurrence of every macro. EsplodiMacro
            // rewrites its fields each time, and ValoreVuoto is copied onto it afterwards.
            datiMacro = new DatiMacroEsplosaNew();

            // Each macro in turn is searched through the whole document. All its occurrences are
            // replaced before the next macro in the list is searched.
            foreach (RigoMacro vMacro in VectElencoMacro)
            {
                if (MsWord != null)
                {
                    // The first CercaTesto is a separate test, so MessaggioElaborazione only runs
                    // for macros present in the template. The do-while then repeats until the name
                    // is no longer found, so each pass must overwrite the found text or the loop
                    // never ends.
                    if (MsWord.CercaTesto(vMacro.NomeMacro))
                    {
                        do
                        {
                            // The progress text is reported once per occurrence, so a macro found
                            // three times is reported three times.
                            MessaggioElaborazione(vMacro.DescrizioneMacro);

                            EsplodiMacro(vMacro.NomeMacro, datiMacro);
                            // ValoreVuoto comes from the XML record, not from the name, so it is
                            // set after EsplodiMacro.
                            datiMacro.ValoreVuoto = vMacro.ValoreVuoto;
                            // TipoDato picks the writer: plain text, number, date, number in
                            // words, or a function macro. TIPO_DATA_IN_LETTERE has no branch in
                            // this chain.
                            if (datiMacro.TipoDato == TIPO_STRINGA)
                            {
                                InserisciStringa(datiMacro);
                            }
                            else if (datiMacro.TipoDato == TIPO_NUMERO)
                            {
                                InserisciNumero(datiMacro);
                            }
                            else if (datiMacro.TipoDato == TIPO_DATA)
                            {
                                InserisciData(datiMacro);
                            }
                            else if (datiMacro.TipoDato == TIPO_NUMERO_IN_LETTERE)
                            {
                                InserisciNumeroInLettere(datiMacro);
                            }
                            else if (datiMacro.TipoDato == TIPO_MACRO)
                            {
                                // Function macros receive the whole name as EsplodiMacro stored
                                // it, for example "[PROG_MODULO]", and InserisciDatiDaFunzione
                                // compares it by exact text.
                                InserisciDatiDaFunzione(datiMacro.NomeFunzione);
                            }
                            else
                            {
                                // A type without a branch here, such as TIPO_DATA_IN_LETTERE, ends
                                // the scan for this macro and leaves that occurrence in the
                                // document.
                                break;
                            }
                        } while (MsWord.CercaTesto(vMacro.NomeMacro));
                    }
                }
                else
                {
                    // Same dispatch as the Word branch; a new type must be added to both.
                    while (_myWord.CercaTesto(vMacro.NomeMacro))
                    {
                        // Here the search itself is the loop test, so the progress text also
                        // appears only for macros present in the document.
                        MessaggioElaborazione(vMacro.DescrizioneMacro);

                        EsplodiMacro(vMacro.NomeMacro, datiMacro);
                        datiMacro.ValoreVuoto = vMacro.ValoreVuoto;
                        if (datiMacro.TipoDato == TIPO_STRINGA)
                        {
                            InserisciStringa(datiMacro);
                        }
                        else if (datiMacro.TipoDato == TIPO_NUMERO)
                        {
                            InserisciNumero(datiMacro);

                        }
                        else if (datiMacro.TipoDato == TIPO_DATA)
                        {
                            InserisciData(datiMacro);
                        }
                        else if (datiMacro.TipoDato == TIPO_NUMERO_IN_LETTERE)
                        {
                            InserisciNumeroInLettere(datiMacro);
                        }
                        else if (datiMacro.TipoDato == TIPO_MACRO)
                        {
                            InserisciDatiDaFunzione(datiMacro.NomeFunzione);
                        }
                        else
                        {
                            // As on the Word path, a type without a branch leaves this occurrence
                            // in place and moves on to the next macro in the list.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits a macro name into datiMacro. A name starting with '@' reads one record of the
        /// general work data and has the form
        /// "@&lt;record&gt;#&lt;type&gt;&lt;width&gt;[.&lt;decimals&gt;]". Any other name is a
        /// function macro handled by InserisciDatiDaFunzione. RicercaSostituisciCampi passes the
        /// same instance for every macro, so a field this method does not set keeps its value from
        /// the previous call.
        /// </summary>
        protected void EsplodiMacro(string macro, DatiMacroEsplosaNew datiMacro)
        {
            int nSl;
            int nPnt;
            int nPuntiDec;
            string s;

            // s is the unmodified macro name. Every position below is an index into it.
            s = macro;
            // Cleared on every call, so a record macro never carries the function name of an
            // earlier function macro.
            datiMacro.NomeFunzione = "";
            // An empty name makes Substring(0, 1) throw ArgumentOutOfRangeException, and Elabora
            // reports it in its message box.
            if (s.Substring(0, 1) == "@")
            {
                // The record number is the text between '@' and the first '#': "@12#S40" gives
                // Record 12. A name without '#' makes nSl -1, and Substring then throws.
                nSl = s.IndexOf("#");
                // Convert.ToInt32 throws FormatException when the text between '@' and '#' is not
                // an integer.
                datiMacro.Record = Convert.ToInt32(s.Substring(1, nSl - 1));
                // 'S' is plain text, and the digits after it are the maximum number of characters,
                // so "@12#S40" writes at most 40.
                if (s.Substring(nSl + 1, 1) == "S")
                {
                    // Everything after "#S" must be an integer. "@12#S" with nothing after it
                    // gives an empty string, and Convert.ToInt32 throws FormatException.
                    datiMacro.NumeroInteri = Convert.ToInt32(s.Substring(nSl + 2));
                    datiMacro.NumeroDecimali = 0;
                    datiMacro.TipoDato = TIPO_STRINGA;
                }
                else if (s.Substring(nSl + 1, 1) == "$")
                {
                    // '$' is a value written in words. A 'D' anywhere in the name makes it a date
                    // in words with a fixed width of 8. That test runs first, so the 'D' wins over
                    // any width written in the name.
                    nPnt = s.IndexOf(".");
                    // nPuntiDec first holds the position of 'D'. The same variable is reused below
                    // for the position of 'N'.
                    nPuntiDec = s.IndexOf("D");
                    if (nPuntiDec != -1)
                    {
                        datiMacro.NumeroInteri = 8;
                        datiMacro.NumeroDecimali = 0;
                        datiMacro.TipoDato = TIPO_DATA_IN_LETTERE;
                        return;
                    }

                    // The width sits between 'N' and '.', and the decimals follow the '.':
                    // "@5#$N12.2" gives 12 and 2. Without a '.', everything after 'N' is the
                    // width.
                    nPuntiDec = s.IndexOf("N");
                    if (nPnt == -1)
                    {
                        // Without '.', the width is all text after 'N'. In "@5#$N12", 'N' is at 4,
                        // so Substring(5) gives "12", and the decimals are 0.
                        datiMacro.NumeroInteri = Convert.ToInt32(s.Substring(nPuntiDec + 1));
                        datiMacro.NumeroDecimali = 0;
                    }
                    else
                    {
                        // In "@5#$N12.2", 'N' is at 4 and '.' at 7, so Substring(5, 7 - 4 - 1)
                        // gives "12", and Substring(8) gives the "2" decimals.
                        datiMacro.NumeroInteri = Convert.ToInt32(s.Substring(nPuntiDec + 1, nPnt - nPuntiDec - 1));
                        datiMacro.NumeroDecimali = Convert.ToInt32(s.Substring(nPnt + 1));
                    }

                    datiMacro.TipoDato = TIPO_NUMERO_IN_LETTERE;
                }
                else if (s.Substring(nSl + 1, 1) == "N")
                {
                    // The first '.' in the name separates the width from the decimals.
                    nPnt = s.IndexOf(".");
                    if (nPnt == -1)
                    {
                        // Without '.', all text after "#N" is the width. "@7#N10" gives 10 with 0
                        // decimals.
                        datiMacro.NumeroInteri = Convert.ToInt32(s.Substring(nSl + 2));
                        datiMacro.NumeroDecimali = 0;
                    }
                    else
                    {
                        // Worked example: in "@7#N10.2", nSl is 2 and nPnt is 6, so the width is
                        // Substring(4, 2) = "10" and the decimals are "2".
                        datiMacro.NumeroInteri = Convert.ToInt32(s.Substring(nSl + 2, nPnt - 1 - nSl - 1));
                        datiMacro.NumeroDecimali = Convert.ToInt32(s.Substring(nPnt + 1));
                    }

                    // The number branch leaves Record from above and sets the width and decimals
                    // that InserisciNumero reads.
                    datiMacro.TipoDato = TIPO_NUMERO;
                }
                else if (s.Substring(nSl + 1, 1) == "D")
                {
                    // A width of 8 is stored, but InserisciData does not read NumeroInteri, so the
                    // date keeps the length that ToStringa gives it.
                    datiMacro.NumeroInteri = 8;
                    datiMacro.NumeroDecimali = 0;
                    datiMacro.TipoDato = TIPO_DATA;
                }
            }
            else
            {
                // A name without '@', such as "[IMPO_CONTRATTO]", is matched by exact text in
                // InserisciDatiDaFunzione. Record 0 marks it as having no data record.
                datiMacro.Record = 0;
                datiMacro.NumeroInteri = 0;
                datiMacro.NumeroDecimali = 0;
                datiMacro.TipoDato = TIPO_MACRO;
                // NomeFunzione keeps the full text, brackets included, because
                // InserisciDatiDaFunzione compares against bracketed literals.
                datiMacro.NomeFunzione = s;
            }
        }


        /// <summary>
        /// Record 0 prints dots. An empty value prints a space when ValoreVuoto is true, and dots
        /// otherwise.
        /// </summary>
        protected void InserisciStringa(DatiMacroEsplosaNew datiMacro)
        {
            string str;
            int nn;

            // str must be initialised because GetSingoloRecord takes it by ref.
            str = "";
            if (datiMacro.Record != 0)
            {
                // GetSingoloRecord fills str with the stored text of record datiMacro.Record.
                PtrLavoro.PtrFileDatiGeneraliLavoro.GetSingoloRecord(datiMacro.Record, ref str);
                if (!String.IsNullOrEmpty(str))
                {
                    // A value longer than the width is cut: a 15-character value with width 7
                    // keeps its first 7 characters. A shorter value is written whole.
                    nn = datiMacro.NumeroInteri;
                    if (str.Length < datiMacro.NumeroInteri)
                    {
                        nn = str.Length;
                    }

                    ScriviTesto(str.Substring(0, nn));
                }
                else
                {
                    // ValoreVuoto comes from the XML record. RicercaSostituisciCampi copies it
                    // onto datiMacro just before this call.
                    if (datiMacro.ValoreVuoto == true)
                    {
                        ScriviTesto(" ");
                    }
                    else
                    {
                        ScriviTesto("..........");
                    }
                }
            }
            else
            {
                ScriviTesto("..........");
            }
        }

        /// <summary>
        /// Null or empty text becomes a single space, so the placeholder is still overwritten.
        /// </summary>
        protected void InserisciStringa(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                str = " ";
            }

            // Non-empty text goes to ScriviTesto unchanged, with no width limit, unlike the record
            // overload.
            ScriviTesto(str);
        }

        protected void InserisciNumero(DatiMacroEsplosaNew datiMacro)
        {
            string str = "";
            double vNum;
            int numInt;

            // Record 0 comes only from names without '@', so a number macro with record 0 prints
            // dots instead of a value.
            if (datiMacro.Record != 0)
            {
                PtrLavoro.PtrFileDatiGeneraliLavoro.GetSingoloRecord(datiMacro.Record, ref str);
                if (!String.IsNullOrEmpty(str))
                {
                    // Every '.' is turned into ',' before parsing with FormatoVirgola, so a stored
                    // '.' and a stored ',' reach the parser as the same separator. Text that is
                    // not numeric throws FormatException, and Elabora reports it.
                    vNum = Convert.ToDouble(str.Replace('.', ','), ConvertiStringheAndNumeri.FormatoVirgola);
                }
                else
                {
                    // An empty record counts as 0 and is still written, unlike the dots that
                    // InserisciStringa writes for empty text.
                    vNum = 0;
                }

                // numInt is taken before the decimals may be replaced below, so the width from the
                // name is always kept.
                numInt = datiMacro.NumeroInteri;
                // A width above 11 with decimals takes the decimals of the accounting price column
                // instead of those in the name, so "@7#N12.2" uses
                // DecimaliValutaColonnaPrezziContabilita.
                if (datiMacro.NumeroDecimali > 0 && datiMacro.NumeroInteri > 11)
                {
                    // This writes into the shared datiMacro. EsplodiMacro sets NumeroDecimali
                    // again for every recognised type, so the change lasts only for this
                    // occurrence.
                    datiMacro.NumeroDecimali = PtrLavoro.DecimaliValutaColonnaPrezziContabilita;
                }

                if (datiMacro.NumeroDecimali != 0)
                {
                    // Numtrip lays vNum out in a field numInt characters wide with the chosen
                    // decimals. The final true argument is passed the same way by every caller in
                    // this class.
                    str = PtrNumToStringa.Numtrip(vNum, numInt, datiMacro.NumeroDecimali, true);

                    // TrimStart removes the leading padding of the fixed-width Numtrip text.
                    ScriviTesto(str.TrimStart());
                }
                else
                {
                    // Convert.ToInt32 rounds to the nearest integer, with ties to even: 2.5 gives
                    // 2 and 3.5 gives 4.
                    ScriviTesto(Convert.ToInt32(vNum).ToString());
                }
            }
            else
            {
                ScriviTesto("..........");
            }
        }

        /// <summary>
        /// Written as plain digits through InserisciStringa, so 0 prints "0" and never the single
        /// space used for empty text.
        /// </summary>
        protected void InserisciNumero(int n)
        {
            InserisciStringa(n.ToString());
        }

        /// <summary>
        /// Record 0 and an empty value both print dots.
        /// </summary>
        protected void InserisciData(DatiMacroEsplosaNew datiMacro)
        {
            string str;
            TsCsDate dt;

            // A fresh TsCsDate per call, so no date from an earlier macro can remain.
            dt = new TsCsDate();
            if (datiMacro.Record != 0)
            {
                str = "";
                PtrLavoro.PtrFileDatiGeneraliLavoro.GetSingoloRecord(datiMacro.Record, ref str);
                if (!String.IsNullOrEmpty(str))
                {
                    // Set parses the stored text, and ToStringa writes it back in display form.
                    dt.Set(str);
                    ScriviTesto(dt.ToStringa);
                }
                else
                {
                    ScriviTesto("..........");
                }
            }
            else
            {
                ScriviTesto("..........");
            }
        }

        /// <summary>
        /// An empty or invalid date prints a single space through InserisciStringa.
        /// </summary>
        protected void InserisciData(TsCsDate dt)
        {
            // Both tests must pass. An empty date and a non-empty but invalid one both end up as a
            // single space.
            if (!dt.IsEmpty() && dt.IsDataCorrect)
            {
                InserisciStringa(dt.ToStringa);
            }
            else
            {
                InserisciStringa("");
            }
        }

        /// <summary>
        /// This overload stores the words in VettoreCampi[prog] instead of the document, so prog
        /// must be a valid index there. The record is read without a test for 0, and an empty value
        /// counts as 0.
        /// </summary>
        protected void InserisciNumeroInLettere(int prog, DatiMacroEsplosaNew datiMacro)
        {
            string str;
            double vNum;
            string s;
            TsLetnri nri;

            str = "";
            // This overload passes the record number to GetSingoloRecord unchanged, including 0.
            PtrLavoro.PtrFileDatiGeneraliLavoro.GetSingoloRecord(datiMacro.Record, ref str);
            if (!String.IsNullOrEmpty(str))
            {
                // Same separator handling as InserisciNumero: every '.' becomes ',' before
                // FormatoVirgola parses it.
                vNum = Convert.ToDouble(str.Replace('.', ','), ConvertiStringheAndNumeri.FormatoVirgola);
            }
            else
            {
                vNum = 0;
            }

            nri = new TsLetnri();
            // Converti gets true here and false in the document overload. What the flag changes
            // lies inside TsLetnri.
            s = nri.Converti(vNum, true);
            // The words go into the existing entry at prog, and nothing is written to the
            // document.
            VettoreCampi[prog].ValoreMacro = s;
        }

        /// <summary>
        /// Record 0 prints dots. An empty value is written as zero in words.
        /// </summary>
        protected void InserisciNumeroInLettere(DatiMacroEsplosaNew datiMacro)
        {
            string str;
            double vNum;
            string s;
            TsLetnri nri;

            if (datiMacro.Record != 0)
            {
                str = "";
                PtrLavoro.PtrFileDatiGeneraliLavoro.GetSingoloRecord(datiMacro.Record, ref str);
                if (!String.IsNullOrEmpty(str))
                {
                    vNum = Convert.ToDouble(str.Replace('.', ','), ConvertiStringheAndNumeri.FormatoVirgola);
                }
                else
                {
                    vNum = 0;
                }

                // A new TsLetnri is created for each value instead of the shared PtrTsLetnri, and
                // Converti gets false, as in the function macros.
                nri = new TsLetnri();
                s = nri.Converti(vNum, false);
                ScriviTesto(s);
            }
            else
            {
                ScriviTesto("..........");
            }
        }

        /// <summary>
        /// Amounts always use 2 decimals in a width of 20, and TrimStart removes the padding.
        /// </summary>
        protected void InserisciImporto(double v)
        {
            string s;

            // Every amount macro goes through this method, so all amounts share a width of 20 with
            // 2 decimals before the padding is trimmed.
            s = PtrNumToStringa.Numtrip(v, 20, 2, true);
            ScriviTesto(s.TrimStart());
        }

        /// <summary>
        /// Function macros are matched by exact name. The chain is tested from top to bottom, and
        /// the first equal name wins. An empty or unknown name prints dots, so it stays visible in
        /// the finished form.
        /// </summary>
        protected virtual void InserisciDatiDaFunzione(string nomeFunc)
        {
            string stringa;
            // dt is reused by the branches that set a cut-off date and by those that receive a
            // date from a getter.
            TsCsDate dt = new TsCsDate();

            if (string.IsNullOrEmpty(nomeFunc))
            {
                ScriviTesto("..........");
            }
            else if (nomeFunc == "[IMPO_CONTRATTO]")
            {
                // The contract amount from the work data, written in the 2-decimal amount format
                // of InserisciImporto.
                InserisciImporto(PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoContratto());
            }
            else if (nomeFunc == "[IMPO_CONTRATTO_LAVORI]")
            {
                // Only the awarded works part of the contract, in the same amount format.
                InserisciImporto(PtrLavoro.PtrFileDatiGeneraliLavoro.GetTotaleLavoriAggiudicati());
            }
            else if (nomeFunc == "[IMPO_CONTRATTO_SICUREZZA]")
            {
                // Only the safety charges part of the contract, in the same amount format.
                InserisciImporto(PtrLavoro.PtrFileDatiGeneraliLavoro.GetTotaleOneriSicurezza());
            }
            else if (nomeFunc == "[GG_CONS_LAVORI_LETTERE]")
            {
                // The day and the year go through Converti into words, while MeseDellAnno already
                // gives the month as text.
                stringa = PtrTsLetnri.Converti(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataConsegnaLavori().Giorno, false);
                InserisciStringa(stringa);
            }
            else if (nomeFunc == "[MESE_CONS_LAVORI_LETTERE]")
            {
                // Month of the delivery date, as the text that MeseDellAnno returns.
                InserisciStringa(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataConsegnaLavori().MeseDellAnno);
            }
            else if (nomeFunc == "[ANNO_CONS_LAVORI_LETTERE]")
            {
                // GetAnno supplies the year as a number, which Converti turns into words.
                stringa = PtrTsLetnri.Converti(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataConsegnaLavori().GetAnno(), false);
                InserisciStringa(stringa);
            }
            else if (nomeFunc == "[GG_INIZIO_LAVORI_LETTERE]")
            {
                // Same pattern as the delivery date, applied to the start date of the work.
                stringa = PtrTsLetnri.Converti(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataInizioLavori().Giorno, false);
                InserisciStringa(stringa);
            }
            else if (nomeFunc == "[MESE_INIZIO_LAVORI_LETTERE]")
            {
                InserisciStringa(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataInizioLavori().MeseDellAnno);
            }
            else if (nomeFunc == "[ANNO_INIZIO_LAVORI_LETTERE]")
            {
                stringa = PtrTsLetnri.Converti(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataInizioLavori().GetAnno(), false);
                InserisciStringa(stringa);
            }
            else if (nomeFunc == "[PROG_MODULO]")
            {
                // Plain digits of the form number, so form 3 prints "3".
                InserisciStringa(NumeroProgressivoModulo.ToString());
            }
            else if (nomeFunc == "[ANNO_CONS_PARZ_LAVORI_LETTERE]")
            {
                // Partial delivery, suspension and resumption dates are picked by
                // NumeroProgressivoModulo, so the form number decides which event the form
                // describes.
                stringa = PtrTsLetnri.Converti(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataConsegnaParzialeLavori(NumeroProgressivoModulo).GetAnno(), false);
                InserisciStringa(stringa);
            }
            else if (nomeFunc == "[MESE_CONS_PARZ_LAVORI_LETTERE]")
            {
                // Month of the partial delivery numbered by the form. Form 2 reads partial
                // delivery 2.
                InserisciStringa(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataConsegnaParzialeLavori(NumeroProgressivoModulo).MeseDellAnno);
            }
            else if (nomeFunc == "[GG_CONS_PARZ_LAVORI_LETTERE]")
            {
                stringa = PtrTsLetnri.Converti(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataConsegnaParzialeLavori(NumeroProgressivoModulo).Giorno, false);
                InserisciStringa(stringa);
            }
            else if (nomeFunc == "[RIF_CONS_LAV_PARZ_PREC]")
            {
                // Refers back to the previous partial delivery verbale, or prints a space on the
                // first form.
                DicituraRifConsLavParzialePrecedente();
            }
            else if (nomeFunc == "[ELENCO_VERB_CONS_PARZ_LAVORI]")
            {
                // Lists every partial delivery verbale that has a date, numbered as printed.
                ElencoVerbaliConsegnaLavoriParziale();
            }
            else if (nomeFunc == "[ANNO_SOSP_LAVORI_LETTERE]")
            {
                // The year of the suspension picked by the form number, so form 2 reads suspension
                // 2.
                stringa = PtrTsLetnri.Converti(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataSospensioneLavori(NumeroProgressivoModulo).GetAnno(), false);
                InserisciStringa(stringa);
            }
            else if (nomeFunc == "[MESE_SOSP_LAVORI_LETTERE]")
            {
                InserisciStringa(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataSospensioneLavori(NumeroProgressivoModulo).MeseDellAnno);
            }
            else if (nomeFunc == "[GIORNO_SOSP_LAVORI_LETTERE]")
            {
                stringa = PtrTsLetnri.Converti(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataSospensioneLavori(NumeroProgressivoModulo).Giorno, false);
                InserisciStringa(stringa);
            }
            else if (nomeFunc == "[ANNO_SOSP_LAVORI_PARZ_LETTERE]")
            {
                // The year of the partial suspension, read through the Anno property and converted
                // to words.
                stringa = PtrTsLetnri.Converti(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataSospensioneLavoriParziale(NumeroProgressivoModulo).Anno, false);
                InserisciStringa(stringa);
            }
            else if (nomeFunc == "[MESE_SOSP_LAVORI_PARZ_LETTERE]")
            {
                InserisciStringa(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataSospensioneLavoriParziale(NumeroProgressivoModulo).MeseDellAnno);
            }
            else if (nomeFunc == "[GIORNO_SOSP_LAVORI_PARZ_LETTERE]")
            {
                stringa = PtrTsLetnri.Converti(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataSospensioneLavoriParziale(NumeroProgressivoModulo).Giorno, false);
                InserisciStringa(stringa);
            }
            else if (nomeFunc == "[ANNO_RIPR_LAVORI_LETTERE]")
            {
                // The year of the resumption of the suspension numbered by the form, read through
                // Anno.
                stringa = PtrTsLetnri.Converti(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataRipresaLavori(NumeroProgressivoModulo).Anno, false);
                InserisciStringa(stringa);
            }
            else if (nomeFunc == "[MESE_RIPR_LAVORI_LETTERE]")
            {
                InserisciStringa(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataRipresaLavori(NumeroProgressivoModulo).MeseDellAnno);
            }
            else if (nomeFunc == "[GIORNO_RIPR_LAVORI_LETTERE]")
            {
                stringa = PtrTsLetnri.Converti(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataRipresaLavori(NumeroProgressivoModulo).Giorno, false);
                InserisciStringa(stringa);
            }
            else if (nomeFunc == "[ANNO_RIPR_LAVORI_PARZ_LETTERE]")
            {
                stringa = PtrTsLetnri.Converti(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataRipresaLavoriParziale(NumeroProgressivoModulo).Anno, false);
                InserisciStringa(stringa);
            }
            else if (nomeFunc == "[MESE_RIPR_LAVORI_PARZ_LETTERE]")
            {
                InserisciStringa(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataRipresaLavoriParziale(NumeroProgressivoModulo).MeseDellAnno);
            }
            else if (nomeFunc == "[GIORNO_RIPR_LAVORI_PARZ_LETTERE]")
            {
                stringa = PtrTsLetnri.Converti(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataRipresaLavoriParziale(NumeroProgressivoModulo).Giorno, false);
                InserisciStringa(stringa);
            }
            else if (nomeFunc == "[DATA_SOSP_LAVORI]")
            {
                // The full date of the suspension numbered by the form, in ToStringa form.
                InserisciStringa(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataSospensioneLavori(NumeroProgressivoModulo).ToStringa);
            }
            else if (nomeFunc == "[DATA_SOSP_PARZ_LAVORI]")
            {
                InserisciStringa(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataSospensioneLavoriParziale(NumeroProgressivoModulo).ToStringa);
            }
            else if (nomeFunc == "[GG_SOSP_LAVORI]")
            {
                // Days of the suspension numbered by the form, written as digits.
                InserisciStringa(PtrLavoro.PtrFileDatiGeneraliLavoro.GetGiorniSospensioneLavori(NumeroProgressivoModulo).ToString());
            }
            else if (nomeFunc == "[GG_SOSP_PARZ_LAVORI]")
            {
                InserisciStringa(PtrLavoro.PtrFileDatiGeneraliLavoro.GetGiorniSospensioneLavoriParziale(NumeroProgressivoModulo).ToString());
            }
            else if (nomeFunc == "[NEW_DATA_SCAD_LAVORI]")
            {
                // The new deadline counts only the events up to the resumption date of this form's
                // suspension.
                dt = PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataRipresaLavori(NumeroProgressivoModulo);
                // stampa true writes the new deadline here, and the returned date is not used.
                CalcoloNewDataFineLavori(dt, true);
            }
            else if (nomeFunc == "[ELENCO_RIPR_LAVORI]" || nomeFunc == "[ELENCO_SOSP_RIPR_LAVORI]")
            {
                // Both names write the same list of suspensions and resumptions.
                ElencoSospensioniRipreseLavori();
            }
            else if (nomeFunc == "[ELENCO_RIPR_LAVORI_T2]")
            {
                TsCsDate _dtVerbale = new TsCsDate();
                // 31/12/9999 is later than any stored date, so every suspension and resumption is
                // listed.
                _dtVerbale.Set("31/12/9999");
                ElencoSospensioniRipreseLavoriDalAl(_dtVerbale);
            }
            else if (nomeFunc == "[ELENCO_RIPR_LAVORI_PERIZ_PRECE]")
            {
                // Only suspensions that both started and ended by the date of the variant numbered
                // by the form.
                ElencoSospensioniRipreseLavoriPeriziaAttuale(NumeroProgressivoModulo);
            }
            else if (nomeFunc == "[DATA_CERT_PAG]")
            {
                // Each SAL branch makes its own VettoreDatiSal and gives it PtrLavoro before
                // calling any getter.
                VettoreDatiSal cSal = new VettoreDatiSal();
                cSal.PtrLavoro = PtrLavoro;
                dt = cSal.GetDataCertificatoPagamento(NumeroProgressivoModulo);
                // Date of the payment certificate numbered by the form, in ToStringa form.
                InserisciStringa(dt.ToStringa);
            }
            else if (nomeFunc == "[IMPO_CERT_PAG]")
            {
                VettoreDatiSal cSal = new VettoreDatiSal();
                cSal.PtrLavoro = PtrLavoro;
                // Amount of the payment certificate numbered by the form.
                InserisciImporto(cSal.GetImportoCertificatoPagamento(NumeroProgressivoModulo));
            }
            else if (nomeFunc == "[IMPO_IVA_CERT_PAG]")
            {
                VettoreDatiSal cSal = new VettoreDatiSal();
                cSal.PtrLavoro = PtrLavoro;
                // The IVA amount of the payment certificate numbered by the form.
                InserisciImporto(cSal.GetImportoIvaCertificatoPagamento(NumeroProgressivoModulo));
            }
            else if (nomeFunc == "[DATA_ESEC_SAL]")
            {
                VettoreDatiSal cSal = new VettoreDatiSal();
                cSal.PtrLavoro = PtrLavoro;
                // Date of the SAL numbered by the form.
                dt = cSal.GetDataSal(NumeroProgressivoModulo);
                InserisciStringa(dt.ToStringa);
            }
            else if (nomeFunc == "[DATA_EMISSIONE_SAL_ATTUALE]")
            {
                // When no SAL exists yet, dots are printed instead of asking for SAL 0.
                if (PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotaleSal() != 0)
                {
                    VettoreDatiSal cSal = new VettoreDatiSal();
                    cSal.PtrLavoro = PtrLavoro;
                    // The latest SAL is the one numbered GetNumeroTotaleSal, so with 4 SAL this
                    // reads SAL 4.
                    dt = cSal.GetDataEmissioneSal(PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotaleSal());
                    InserisciStringa(dt.ToStringa);
                }
                else
                {
                    InserisciStringa("..........");
                }
            }
            else if (nomeFunc == "[IMPO_NETTO_SAL]")
            {
                VettoreDatiSal cSal = new VettoreDatiSal();
                cSal.PtrLavoro = PtrLavoro;
                // Net amount of the SAL numbered by the form, not of the latest SAL.
                InserisciImporto(cSal.GetImportoNettoSal(NumeroProgressivoModulo));
            }
            else if (nomeFunc == "[ELENCO_PROROGHE]")
            {
                // 31/12/2999 acts as "no cut-off": every extension dated up to then is included.
                dt.Set("31/12/2999");
                ElencoProroghe(dt);
            }
            else if (nomeFunc == "[ELENCO_PROROGHE_PERIZIA]")
            {
                // The cut-off is the date of the variant numbered by the form, as returned by
                // DataPerizia.
                dt = DataPerizia(NumeroProgressivoModulo);
                ElencoProroghePerizia(dt);
            }
            else if (nomeFunc == "[ULT_LAVORI_CALCOLATA]")
            {
                dt.Set("31/12/2999");
                // Every suspension and extension counts, so this writes the final extended
                // deadline.
                CalcoloNewDataFineLavori(dt, true);
            }
            else if (nomeFunc == "[ELENCO_NEW_CONTRATTI]")
            {
                dt.Set("31/12/2999");
                // dt is passed in, but ElencoNuoviContrattiPerizia lists variants 1 to
                // GetNumeroTotalePerizie whatever its value.
                ElencoNuoviContrattiPerizia(dt);
            }
            else if (nomeFunc == "[TOT_GG_PROROGHE_PROROGHE_PERIZIA]")
            {
                dt.Set("31/12/2999");
                // Ordinary plus variant extension days, all of them through the far cut-off.
                InserisciStringa(TotaleGiorniProrogheNormaliProroghePerizia(dt).ToString());
            }
            else if (nomeFunc == "[TOT_GG_PROROGHE_PROROGHE_PERIZI_T2]")
            {
                // The _T2 form cuts off at the resumption of the suspension numbered by the form.
                InserisciStringa(TotaleGiorniProrogheNormaliProroghePerizia(NumeroProgressivoModulo).ToString());
            }
            else if (nomeFunc == "[TOT_GG_PROROGHE]")
            {
                dt.Set("31/12/2999");
                // Only the ordinary extensions, through the far cut-off.
                InserisciStringa(TotaleGiorniProrogheNormali(dt).ToString());
            }
            else if (nomeFunc == "[TOT_GG_PROROGHE_PERIZIA]")
            {
                dt.Set("31/12/2999");
                InserisciStringa(TotaleGiorniProroghePerizia(dt).ToString());
            }
            else if (nomeFunc == "[TOT_GG_SOSP_RIPR_LAVORI]")
            {
                dt.Set("31/12/2999");
                // All suspension days, filtered by start date through the far cut-off.
                InserisciStringa(TotaleGiorniSospensioneRipreseLavori(dt).ToString());
            }
            else if (nomeFunc == "[TOT_GG_SOSP_RIPR_LAVORI_T2]")
            {
                // Suspension days up to the resumption of the suspension numbered by the form.
                InserisciStringa(TotaleGiorniSospensioneRipreseLavori(NumeroProgressivoModulo).ToString());
            }
            else if (nomeFunc == "[SOMMA_GG_TOTALE_LAVORI]")
            {
                dt.Set("31/12/2999");
                // Total duration is contract days plus suspension days plus all extensions: 365 +
                // 40 + 30 = 435.
                InserisciStringa((PtrLavoro.PtrFileDatiGeneraliLavoro.GetGiorniDurataOpera() + TotaleGiorniSospensioneRipreseLavori(dt) + TotaleGiorniProrogheNormaliProroghePerizia(dt)).ToString());
            }
            else if (nomeFunc == "[IMPO_LORDO_SAL_ATTUALE]")
            {
                // Gross amount of the latest SAL, or 0 when no SAL exists.
                InserisciImporto(ImportoLordoSalAttuale());
            }
            else if (nomeFunc == "[IMPO_NETTO_SAL_ATTUALE]")
            {
                InserisciImporto(ImportoNettoSalAttuale());
            }
            else if (nomeFunc == "[PERC_SAL_CONTRATTO]")
            {
                // PercentualeSalContratto writes the percentage itself and returns nothing.
                PercentualeSalContratto();
            }
            else if (nomeFunc == "[NUMERO_CERT_PAGAMENTO_EMESSI]")
            {
                // Written as digits, so with no SAL and the flag at 0 this prints "-1".
                InserisciStringa(NumeroCertificatiPagamentoEmessi().ToString());
            }
            else if (nomeFunc == "[IMPO_TOTALE_CERT_PAGAM_EMESSI]")
            {
                InserisciImporto(TotaleCertificatiPagamentoEmessi());
            }
            else if (nomeFunc == "[IMPO_SAL_MENO_CERT_EMESSI]")
            {
                // A signed amount, so a balance below zero prints negative.
                InserisciImporto(TotaleDeltaSalCertificatiPagamento());
            }
            else if (nomeFunc == "[IMPO_SAL_MENO_CERT_EMESSI_LETTERE]")
            {
                // The same balance written in words with the cents as digits.
                TotaleDeltaSalCertificatiPagamentoLettere();
            }
            else if (nomeFunc == "[DESCR_ULT_LAVORI_STATO_FINALE]")
            {
                DescrizioneUltimazioneLavoriStatoFinale();
            }
            else if (nomeFunc == "[ELENCO_NUOVI_PREZZI_EP]")
            {
                // New-price articles of the verbale numbered by the form.
                ElencoNewPrezziPerizia(NumeroProgressivoModulo);
            }
            else if (nomeFunc == "[QUADRO_ECONOMICO_ATTUALE]")
            {
                dt = PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataConsegnaLavori();
                // Acts of submission dated up to the delivery date are added to the printed table.
                StampaQuadroEconomicoAttuale(PtrLavoro.PtrFileDatiGeneraliLavoro, dt, true);
            }
            else if (nomeFunc == "[QUADRO_ECONOMICO_ATTUALE_SOSP_LAVORI]")
            {
                // The cost table with acts counted up to the suspension numbered by the form.
                StampaQuadroEconomicoAttualeSospensioneLavori(PtrLavoro.PtrFileDatiGeneraliLavoro);
            }
            else if (nomeFunc == "[QUADRO_ECONOMICO_ATTUALE_RIPRE_LAVORI]")
            {
                StampaQuadroEconomicoAttualeRipresaLavori(PtrLavoro.PtrFileDatiGeneraliLavoro);
            }
            else if (nomeFunc == "[QUADRO_ECONOMICO_ATTUALE_ULTLAV]")
            {
                StampaQuadroEconomicoAttualeUltimazioneLavori(PtrLavoro.PtrFileDatiGeneraliLavoro);
            }
            else if (nomeFunc == "[ANNO_VERB_NEW_PREZZI_LETTERE]")
            {
                // Year, day and month of the new-prices verbale numbered by the form, each with
                // twenty dots when it has no date.
                StampaAnnoLettereVerbaleNewPrezzi(NumeroProgressivoModulo);
            }
            else if (nomeFunc == "[GIORNO_VERB_NEW_PREZZI_LETTERE]")
            {
                StampaGiornoLettereVerbaleNewPrezzi(NumeroProgressivoModulo);
            }
            else if (nomeFunc == "[MESE_VERB_NEW_PREZZI_LETTERE]")
            {
                StampaMeseLettereVerbaleNewPrezzi(NumeroProgressivoModulo);
            }
            else if (nomeFunc == "[ANNO_ATTO_SOTTOMISSIONE_LETTERE]")
            {
                StampaAnnoLettereAttoSottomissione(NumeroProgressivoModulo);
            }
            else if (nomeFunc == "[ANNO_ATTO_SOTTOMISSIONE_NUMERO]")
            {
                // The year of the act as digits, unlike the words of the branch above.
                StampaAnnoNumeroAttoSottomissione(NumeroProgressivoModulo);
            }
            else if (nomeFunc == "[GG_ATTO_SOTTOMISSIONE_LETTERE]")
            {
                StampaGiornoLettereAttoSottomissione(NumeroProgressivoModulo);
            }
            else if (nomeFunc == "[GG_ATTO_SOTTOMISSIONE_NUMERO]")
            {
                StampaGiornoNumeroAttoSottomissione(NumeroProgressivoModulo);
            }
            else if (nomeFunc == "[MESE_ATTO_SOTTOMISSIONE_LETTERE]")
            {
                StampaMeseLettereAttoSottomissione(NumeroProgressivoModulo);
            }
            else if (nomeFunc == "[ELENCO_CONTR_PERIZIE_PRECEDENTI]")
            {
                // Additional contracts of the variants before the one numbered by the form.
                StampaElencoContrattiPeriziePrecedenti(NumeroProgressivoModulo);
            }
            else if (nomeFunc == "[IMPO_ATTO_SOTTOMISSIONE]")
            {
                // stampa true writes the act amount, and the return value is not used here.
                StampaImportoAttoSottomissione(NumeroProgressivoModulo, true);
            }
            else if (nomeFunc == "[IMPO_LAVORI_ATTO_SOTTOMISSIONE]")
            {
                StampaImportoLavoriAttoSottomissione(NumeroProgressivoModulo, true);
            }
            else if (nomeFunc == "[IMPO_SICU_ATTO_SOTTOMISSIONE]")
            {
                StampaImportoSicurezzaAttoSottomissione(NumeroProgressivoModulo, true);
            }
            else if (nomeFunc == "[GG_PROROGA_PERIZIA]")
            {
                // Days of the variant extension numbered by the form, 0 when the number is above
                // the list's Count.
                StampaGiorniProrogaAttoSottomissione(NumeroProgressivoModulo);
            }
            else if (nomeFunc == "[IMPO_CONTRATTO_PERIZIA_ATTUALE]")
            {
                // Contract total including the acts of submission, straight from the work data.
                InserisciImporto(PtrLavoro.PtrFileDatiGeneraliLavoro.GetLavoriPiuAttoSottomissione());
            }
            else if (nomeFunc == "[IMPO_CONTR_LAVORI_PERIZIA_ATTUALE]")
            {
                // Works share is that total minus the variant's safety, for example 121,000 -
                // 4,000 = 117,000.
                InserisciImporto(PtrLavoro.PtrFileDatiGeneraliLavoro.GetLavoriPiuAttoSottomissione() -
                    PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoSicurezzaPerizia());
            }
            else if (nomeFunc == "[IMPO_CONTR_SICU_PERIZIA_ATTUALE]")
            {
                InserisciImporto(PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoSicurezzaPerizia());
            }
            else if (nomeFunc == "[INCR_PERC_PERIZIA_ATTUALE]")
            {
                StampaIncrementoPercentualePeriziaAttuale(NumeroProgressivoModulo);
            }
            else if (nomeFunc == "[INCR_PERC_PERIZIE_TOTALI]")
            {
                StampaIncrementoPercentualeTuttePerizie(NumeroProgressivoModulo);
            }
            else if (nomeFunc == "[TOTALE_COMPUTO_PERIZIA_ATTUALE]")
            {
                // Same getter as [IMPO_CONTRATTO_PERIZIA_ATTUALE], so the two macros print the
                // same amount.
                InserisciImporto(PtrLavoro.PtrFileDatiGeneraliLavoro.GetLavoriPiuAttoSottomissione());
            }
            else if (nomeFunc == "[IMPO_PROGETTO_PRINCIPALE]")
            {
                // Contract amount of the original-project tables plus their somme.
                StampaImportoProgettoPrincipalePerizia();
            }
            else if (nomeFunc == "[QUADRO_ECONOMICO_PROGETTO]")
            {
                StampaQuadroEconomicoOriginale(NumeroProgressivoModulo);
            }
            else if (nomeFunc == "[QUADRO_ECONOMICO_APPALTO]")
            {
                StampaQuadroEconomicoAppalto(NumeroProgressivoModulo, true);
            }
            else if (nomeFunc == "[QUADRO_ECONOMICO_ATTUALE_P1]")
            {
                StampaQuadroEconomicoAttualeP1(NumeroProgressivoModulo);
            }

            else if (nomeFunc == "[PERC_RIBASSO_CALC]")
            {
                // The percentage goes through InserisciImporto, so it is shown in the 2-decimal
                // amount format.
                InserisciImporto(CalcoloPercentualeRibasso());
            }
            else if (nomeFunc == "[IMPORTO_PROGETTO_APPALTO]")
            {
                // Same routine as [QUADRO_ECONOMICO_APPALTO], but with stampa false only the total
                // is inserted.
                InserisciImporto(StampaQuadroEconomicoAppalto(NumeroProgressivoModulo, false));
            }
            else if (nomeFunc == "[QUADRO_IMPO_NEW_STANZIAMENTO]")
            {
                // One row per variant up to the one numbered by the form, then totals and the net
                // balance.
                StampaQuadroPeriziaNewStanziamento(NumeroProgressivoModulo);
            }
            else if (nomeFunc == "[MAGGIOR_IMPORTO_LAVORI_PERIZIA]")
            {
                // stampa true prints the three-line calculation in Courier, and the returned
                // amount is discarded.
                StampaQuadroCalcoloAttoSottomissione(NumeroProgressivoModulo, true);
            }
            else if (nomeFunc == "[IMPORTO_MAGGIOR_IMPORTO_LAVORI_PERIZIA]")
            {
                // With stampa false only the amount of the act is inserted, not the table.
                InserisciImporto(StampaQuadroCalcoloAttoSottomissione(NumeroProgressivoModulo, false));
            }
            else if (nomeFunc == "[EL_CONTR_IMPO_PERIZIE_PRECEDENTI]")
            {
                StampaElencoContrattiAggiuntiviConImporto(NumeroProgressivoModulo);
            }
            else if (nomeFunc == "[EL_CONTRATTI_IMPO_PERIZIE]")
            {
                StampaElencoContrattiAggiuntiviImportiTuttePerizie();
            }
            else if (nomeFunc == "[QUADRO_PERIZIA_ATTUALE]")
            {
                // The call needs the four ref outputs, but this branch does not use them.
                double impoContratto = 0,
                impoLavori = 0,
                impoManoOpera = 0,
                impoSicu = 0;
                // origine false takes the percentage from the work data, and stampa true prints
                // the table.
                StampaQuadroEconomicoSommePeriziaAttuale(NumeroProgressivoModulo, PtrLavoro, false, true, ref impoContratto, ref impoLavori, ref impoManoOpera, ref impoSicu);
            }
            else if (nomeFunc == "[IMPO_TOTALE_PERIZIA_ATTUALE]")
            {
                double impoContratto = 0,
                impoLavori = 0,
                impoManoOpera = 0,
                impoSicu = 0;
                // With stampa false only the total of the table is inserted.
                InserisciImporto(StampaQuadroEconomicoSommePeriziaAttuale(NumeroProgressivoModulo,
                    PtrLavoro, false, false, ref impoContratto, ref impoLavori, ref impoManoOpera, ref impoSicu));
            }
            else if (nomeFunc == "[ELENCO_QUADRI_PERIZIE_PRECEDENTI]")
            {
                // Only the variants before the form's own, so form 1 prints a space.
                StampaElencoQuadriEconomiciPeriziePrecedenti(NumeroProgressivoModulo);
            }
            else if (nomeFunc == "[ELENCO_QUADRI_PERIZIE_PRECEDENT_T2]")
            {
                StampaElencoQuadriEconomiciPerizie();
            }
            else if (nomeFunc == "[CRON_SOSP_RIPR_PROR_VERB_RIPRESA]")
            {
                // Chronology up to the suspension that this resumption verbale ends.
                StampaElencoCronologiaSospRipreseProrogheLavoriVerbaleRipresa(NumeroProgressivoModulo);
            }
            else if (nomeFunc == "[ELENCO_VERBALI_NEW_PREZZI]")
            {
                StampaElencoVerbaliNuoviPrezzi();
            }
            else if (nomeFunc == "[SOMMA_SPESE_AD_OGGI]")
            {
                // Certificates issued plus the advance, written as an amount.
                StampaSommaCertificaPagamentoAnticipazione(true);
            }
            else if (nomeFunc == "[DESCR_TMP_UTILE_RITARDO]")
            {
                StampaDescrizioneTempoUtileFineLavori();
            }
            else if (nomeFunc == "[ANNO_FINE_EFF_LAVORI_LETTERE]")
            {
                // Year of the effective end of the work in words.
                stringa = PtrTsLetnri.Converti(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataUltimazioneEffettivaLavori().GetAnno(), false);
                InserisciStringa(stringa);
            }
            else if (nomeFunc == "[MESE_FINE_EFF_LAVORI_LETTERE]")
            {
                InserisciStringa(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataUltimazioneEffettivaLavori().MeseDellAnno);
            }
            else if (nomeFunc == "[GIORNO_FINE_EFF_LAVORI_LETTERE]")
            {
                stringa = PtrTsLetnri.Converti(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataUltimazioneEffettivaLavori().Giorno, false);
                InserisciStringa(stringa);
            }
            else if (nomeFunc == "[ANNO_FINE_EFF_LAVORI_PRORO_LETTERE]")
            {
                // End date including the extension, read through
                // GetDataUltimazioneEffettivaLavoriConProroga.
                stringa = PtrTsLetnri.Converti(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataUltimazioneEffettivaLavoriConProroga().Anno, false);
                InserisciStringa(stringa);
            }
            else if (nomeFunc == "[GG_FINE_EFF_LAVORI_PRORO_LETTERE]")
            {
                stringa = PtrTsLetnri.Converti(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataUltimazioneEffettivaLavoriConProroga().Giorno, false);
                InserisciStringa(stringa);
            }
            else if (nomeFunc == "[MESE_FINE_EFF_LAVORI_PRORO_LETTERE]")
            {
                InserisciStringa(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataUltimazioneEffettivaLavoriConProroga().MeseDellAnno);
            }
            else if (nomeFunc == "[DATA_CERT_COLLAUDO]")
            {
                // Effective end plus 90 days, or dots when the end is missing.
                StampaDataMassimaCertificatoCollaudo();
            }
            else if (nomeFunc == "[DATA_COLLAUDO]")
            {
                // Effective end plus 180 days, or dots when the end is missing.
                StampaDataMassimaCollaudo();
            }
            else if (nomeFunc == "[QUADRO_SAL_FINALE]")
            {
                StampaQuadroSalFinale();
            }
            else if (nomeFunc == "[QUADRO_FINALE_SOLO_LAVORI]")
            {
                StampaQuadroFinaleSoloLavori(true);
            }
            else if (nomeFunc == "[SOMMA_AUTORIZZATA]")
            {
                // With stampa false only the authorized sum is inserted.
                InserisciImporto(StampaQuadroFinaleSoloLavori(false));
            }
            else if (nomeFunc == "[IMPORTO_PENALE]")
            {
                // An amount of 0 is written when the work was not late.
                InserisciImporto(StampaImportoPenale());
            }
            else if (nomeFunc == "[GG_RITARDO_FINE_LAVORI]")
            {
                // stampa defaults to true, so the days are written and the return value is
                // dropped.
                StampaGiorniRitardoFineLavori();
            }
            else if (nomeFunc == "[DESCR_RIF_PERI_PREC]")
            {
                if (NumeroProgressivoModulo > 1)
                {
                    // Only from the second variant on is there a previous one to refer to.
                    ScriviTesto("rispetto alla perizia precedente");
                }
                else
                {
                    ScriviTesto(" ");
                }
            }
            else if (nomeFunc == "[ELENCO_CAUZIONI_ATTO_SOTTO]")
            {
                StampaElencoCauzioniAttiSottomissione();
            }
            else if (nomeFunc == "[ELENCO_INCARICHI]")
            {
                StampaElencoIncarichi();
            }
            else if (nomeFunc == "[NUMERO_ARTICOLI_NUOVI_PREZZI]")
            {
                StampaNoArticoliNuoviPrezzi();
            }
            else if (nomeFunc == "[NUMERO_ARTICOLI_NUOVI_PREZZI_PERIZIA]")
            {
                StampaNoArticoliNuoviPrezziPerizia(NumeroProgressivoModulo);
            }
            else if (nomeFunc == "[ELENCO_SUBAPPALTI]")
            {
                TsCsDate _dtDummy = new TsCsDate();
                // The far date turns off the date filter of StampaElencoSubappalti, so only its
                // stop at the first empty record limits the list.
                _dtDummy.Set("31/12/9999");
                StampaElencoSubappalti(_dtDummy);
            }
            else if (nomeFunc == "[ELENCO_SUBAPPALTI_PERIZ_PRECE]")
            {
                StampaElencoSubappaltiPeriziaPrecedente(NumeroProgressivoModulo);
            }
            else if (nomeFunc == "[ELENCO_SUBAPPALTI_INPSINAIL]")
            {
                StampaElencoSubappaltiDurc();
            }
            else if (nomeFunc == "[ELENCO_DANNI_FRZ_MAGGIORE]")
            {
                StampaElencoDanniForzaMaggiore();
            }
            else if (nomeFunc == "[ELENCO_ACCORDI_BONARI]")
            {
                StampaElencoAccordiBonari();
            }
            else if (nomeFunc == "[ELENCO_DATE_ATTI_SOTT_CONTINUO]")
            {
                StampaElencoAttiSottomissioneContinuo();
            }
            else if (nomeFunc == "[IMPO_CONTRATTO]")
            {
                double dValore;

                dValore = PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoLavoriAMisura();
                dValore += PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoLavoriACorpo();
                dValore += PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoLavoriInEconomia();
                InserisciStringa(PtrNumToStringa.Numtrip(dValore, 18, 2, true));
            }
            else if (nomeFunc == "[IMPO_CONTRATTO_MANO_OPERA]")
            {
                // The labour share, summed over measured, lump-sum and time-and-materials work.
                double dValore;

                dValore = PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoManoOperaLordoLavoriAMisura();
                dValore += PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoManoOperaLordoLavoriACorpo();
                dValore += PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoManoOperaLordoLavoriInEconomia();
                // The Numtrip text goes through InserisciStringa untrimmed, so the padding of the
                // 18-character field stays in the form.
                InserisciStringa(PtrNumToStringa.Numtrip(dValore, 18, 2, true));
            }
            else if (nomeFunc == "[IMPO_CONTRATTO_SICUREZZA]")
            {
                double dValore;

                dValore = PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoOneriSicurezzaLavoriAMisura();
                dValore += PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoOneriSicurezzaLavoriACorpo();
                dValore += PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoOneriSicurezzaLavoriInEconomia();
                InserisciStringa(PtrNumToStringa.Numtrip(dValore, 18, 2, true));
            }
            else if (nomeFunc == "[PERCENTUALE_ANTICIPAZIONE]")
            {
                double dImpoContratto;
                double dImpoAnticipazione;
                ValoreArrotondato dValore = new ValoreArrotondato();
                double dValoreDouble;

                // Rounding is set to 2 decimals before any value is passed in.
                dValore.SetNumeroCifreDecimali(2);

                dImpoContratto = PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoContratto();
                dImpoAnticipazione = PtrLavoro.PtrFileDatiGeneraliLavoro.GetImpoAnticipazione();

                // The advance as a percentage of the contract, rounded to 2 decimals: 20,000 on
                // 100,000 gives 20.00. A zero contract prints zero rather than dividing.
                if (dImpoContratto != 0)
                {
                    // The ratio is multiplied by 100 before rounding, so 0.2 becomes 20 and then
                    // 20.00.
                    dValoreDouble = (dImpoAnticipazione / dImpoContratto) * 100;
                    dValore.Arrotonda(dValoreDouble);
                    InserisciStringa(PtrNumToStringa.Numtrip(dValore.ValoreArrotondatoDouble, 18, 2, true));
                }
                else
                {
                    InserisciStringa(PtrNumToStringa.Numtrip(0, 18, 2, true));
                }
            }
            else if (nomeFunc == "[ELENCO_DURC_SUBBAPPALTI]")
            {
                StampaElencoDURCSubappalti();
            }
            else
            {
                ScriviTesto("..........");
            }
        }

        /// <summary>
        /// Writes the result to NomeFileTarget and closes the editor. After this the editor cannot
        /// be reused, and a new ApriModuloMatrice is needed.
        /// </summary>
        protected void SalvaModuloFinale()
        {
            // An existing target is deleted first, so the save never meets a file of the same
            // name.
            if (System.IO.File.Exists(NomeFileTarget))
            {
                System.IO.File.Delete(NomeFileTarget);
            }
            // The editor that opened the template also saves and closes it.
            if (MsWord != null)
            {
                MsWord.SalvaConNome(NomeFileTarget);
                // QuitWord ends the automation session after the save.
                MsWord.QuitWord();
            }
            else
            {
                _myWord.SalvaConNome(NomeFileTarget);
                // Close ends the built-in processor after the save.
                _myWord.Close();
            }
        }
        #endregion

        #region "Verbale sopralluogo"
        /// <summary>
        /// The first form has nothing to refer back to, so it prints a space. Form 3 refers to
        /// verbale n. 2, with the partial delivery date of number 2.
        /// </summary>
        protected void DicituraRifConsLavParzialePrecedente()
        {
            string s;
            if (NumeroProgressivoModulo == 1)
            {
                ScriviTesto(" ");
            }
            else
            {
                s = "facendo seguito al precedente verbale di consegna parziale dei lavori n. ";
                // Form 3 builds "... n. 2 del <date of partial delivery 2>, ", and the trailing ",
                // " runs on into the template text after the macro.
                s += (NumeroProgressivoModulo - 1).ToString();
                s += " del ";
                s += PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataConsegnaParzialeLavori(NumeroProgressivoModulo - 1).ToString();
                s += ", ";
                ScriviTesto(s);
            }
        }

        /// <summary>
        /// Verbali are numbered by the rows actually printed, so a row with an empty date takes no
        /// number. A line break comes before every item but the first.
        /// </summary>
        protected void ElencoVerbaliConsegnaLavoriParziale()
        {
            string s;
            int i = 0;
            bool flag = false;
            // The list class is VettoreDataInizioLavoriParziale, but its rows are read through the
            // suspension fields of RigoDataSospensioneRipresaLavori.
            VettoreDataInizioLavoriParziale cVect = new VettoreDataInizioLavoriParziale();

            cVect.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            // The rows are loaded before the loop, and each non-empty DataSospensioneLavori
            // becomes one verbale line.
            cVect.CaricaDateSospensioneRipresaLavori();

            foreach (SospRipreLavori.RigoDataSospensioneRipresaLavori rigo in cVect.DatiSospRipre)
            {
                if (!rigo.DataSospensioneLavori.IsEmpty())
                {
                    i++;
                    if (i > 1)
                    {
                        NuovaRiga();
                    }

                    // Each line reads "- Verbale n.o 2 in data" followed by the date in ToStringa
                    // form.
                    s = "- Verbale n.o ";
                    s += i.ToString();
                    s += " in data ";
                    s += rigo.DataSospensioneLavori.ToStringa;
                    ScriviTesto(s);
                    flag = true;
                }
            }

            // Two blanks still replace the macro when nothing is listed.
            if (!flag)
            {
                ScriviTesto("  ");
            }
        }
        #endregion

        #region "Metodi vari"
        /// <summary>
        /// Moves the contract deadline by every day counted up to dt. Suspensions count when their
        /// resumption falls on or before dt, and ordinary and variant extensions count when granted
        /// on or before dt. Example: 20 days of suspension plus a 10-day extension push a deadline
        /// 30 days later. An empty deadline stays empty and prints a space. With stampa false the
        /// date is only computed.
        /// </summary>
        protected TsCsDate CalcoloNewDataFineLavori(TsCsDate dt, bool stampa)
        {
            int i;
            TsCsDate dat = new TsCsDate();
            VettoreDataSospensioneRipresaLavori cVettSospRipre = new VettoreDataSospensioneRipresaLavori();
            VettoreProroghe cVettPro = new VettoreProroghe();
            VettoreProroghePerizia cVettPer = new VettoreProroghePerizia();

            // All three lists load from the same work data before any counting starts.
            cVettSospRipre.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            cVettSospRipre.CaricaDateSospensioneRipresaLavori();

            cVettPro.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            cVettPro.CaricaProroghe();

            cVettPer.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            cVettPer.CaricaProroghePerizia();

            // i collects the days from all three lists into one offset for the deadline.
            i = 0;
            foreach (SospRipreLavori.RigoDataSospensioneRipresaLavori riga in cVettSospRipre.DatiSospRipre)
            {
                if (!riga.DataSospensioneLavori.IsEmpty())
                {
                    // Suspensions are filtered by resumption date, and the two extension lists by
                    // their own date.
                    if (riga.DataRipresaLavori <= dt)
                    {
                        i = i + riga.NumeroGiorniSospesi;
                    }
                }
            }

            // Ordinary extensions count when their own date is on or before dt.
            foreach (SospRipreLavori.RigoDataSospensioneRipresaLavori riga in cVettPro.DatiSospRipre)
            {
                if (!riga.DataSospensioneLavori.IsEmpty())
                {
                    if (riga.DataSospensioneLavori <= dt)
                    {
                        i = i + riga.NumeroGiorniSospesi;
                    }
                }
            }

            // Extensions granted with an act of submission, under the same test.
            foreach (SospRipreLavori.RigoDataSospensioneRipresaLavori riga in cVettPer.DatiSospRipre)
            {
                if (!riga.DataSospensioneLavori.IsEmpty())
                {
                    if (riga.DataSospensioneLavori <= dt)
                    {
                        i = i + riga.NumeroGiorniSospesi;
                    }
                }
            }

            // The original contract deadline, before any offset is added.
            dat = PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataScadenzaLavori();
            if (!dat.IsEmpty())
            {
                // Adding an int to a TsCsDate moves it by that many days, so i = 30 moves the
                // deadline 30 days.
                dat = dat + i;
            }

            if (stampa)
            {
                if (!dat.IsEmpty())
                {
                    ScriviTesto(dat.ToStringa);
                }
                else
                {
                    ScriviTesto(" ");
                }
            }

            // The date is returned whether or not it was printed, and the callers that pass stampa
            // false compare it with the effective end.
            return dat;
        }

        /// <summary>
        /// Lists every suspension with a start date. A line break comes before every line but the
        /// first, and a space is printed when none exist.
        /// </summary>
        protected void ElencoSospensioniRipreseLavori()
        {
            string s;
            VettoreDataSospensioneRipresaLavori cVett = new VettoreDataSospensioneRipresaLavori();
            bool flag = false;

            cVett.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            cVett.CaricaDateSospensioneRipresaLavori();

            foreach (SospRipreLavori.RigoDataSospensioneRipresaLavori riga in cVett.DatiSospRipre)
            {
                if (!riga.DataSospensioneLavori.IsEmpty())
                {
                    // Each line gives the suspension date, the resumption date and the days
                    // suspended.
                    s = "- Sospensione dei lavori in data ";
                    s += riga.DataSospensioneLavori.ToStringa;
                    s += " e ripresi in data ";
                    s += riga.DataRipresaLavori.ToStringa;
                    s += " per giorni ";
                    s += riga.NumeroGiorniSospesi.ToString();
                    // The break comes before the text, so no break trails the last line.
                    if (flag)
                    {
                        NuovaRiga();
                    }

                    ScriviTesto(s);
                    flag = true;
                }
            }

            if (!flag)
            {
                ScriviTesto(" ");
            }
        }

        /// <summary>
        /// Lists only suspensions whose start and resumption both fall on or before dtPerizia. An
        /// empty dtPerizia lists all of them.
        /// </summary>
        protected void ElencoSospensioniRipreseLavoriDalAl(TsCsDate dtPerizia)
        {
            string s;
            VettoreDataSospensioneRipresaLavori cVett = new VettoreDataSospensioneRipresaLavori();
            bool flag = false;
            bool flgItera;

            cVett.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            cVett.CaricaDateSospensioneRipresaLavori();

            foreach (SospRipreLavori.RigoDataSospensioneRipresaLavori riga in cVett.DatiSospRipre)
            {
                if (!riga.DataSospensioneLavori.IsEmpty())
                {
                    flgItera = true;
                    if (!dtPerizia.IsEmpty())
                    {
                        // A suspension that started after the cut-off is skipped.
                        if (riga.DataSospensioneLavori > dtPerizia)
                        {
                            flgItera = false;
                        }
                    }

                    if (flgItera)
                    {
                        if (!dtPerizia.IsEmpty())
                        {
                            // A suspension still running at the cut-off is skipped as well, even
                            // when it started before.
                            if (riga.DataRipresaLavori > dtPerizia)
                            {
                                flgItera = false;
                            }
                        }
                    }

                    if (flgItera)
                    {
                        // Each line reads "- Dal", the start date, "al", the resumption date and
                        // the days.
                        s = "- Dal ";
                        s += riga.DataSospensioneLavori.ToStringa;
                        s += " al ";
                        s += riga.DataRipresaLavori.ToStringa;
                        s += " per giorni ";
                        s += riga.NumeroGiorniSospesi.ToString();
                        if (flag)
                        {
                            NuovaRiga();
                        }

                        ScriviTesto(s);
                        flag = true;
                    }
                }
            }

            if (!flag)
            {
                ScriviTesto(" ");
            }
        }

        /// <summary>
        /// The cut-off is the date of variant nProgModulo. An empty date from DataPerizia lists
        /// every suspension, because ElencoSospensioniRipreseLavoriDalAl ignores an empty cut-off.
        /// </summary>
        protected void ElencoSospensioniRipreseLavoriPeriziaAttuale(int nProgModulo)
        {
            TsCsDate dt = DataPerizia(nProgModulo);
            ElencoSospensioniRipreseLavoriDalAl(dt);
        }

        /// <summary>
        /// Ordinary extensions dated on or before dt, one per line.
        /// </summary>
        protected void ElencoProroghe(TsCsDate dt)
        {
            string s;
            VettoreProroghe cVett = new VettoreProroghe();
            bool flag = false;

            cVett.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            cVett.CaricaProroghe();

            foreach (SospRipreLavori.RigoDataSospensioneRipresaLavori riga in cVett.DatiSospRipre)
            {
                // Rows without a date are skipped.
                if (!riga.DataSospensioneLavori.IsEmpty())
                {
                    // An extension dated exactly on dt is still listed.
                    if (riga.DataSospensioneLavori <= dt)
                    {
                        s = "- Progoga in data ";
                        s += riga.DataSospensioneLavori.ToStringa;
                        s += " per giorni ";
                        s += riga.NumeroGiorniSospesi.ToString();
                        if (flag)
                        {
                            NuovaRiga();
                        }

                        ScriviTesto(s);
                        flag = true;
                    }
                }
            }

            if (!flag)
            {
                ScriviTesto(" ");
            }
        }

        /// <summary>
        /// Returns an empty date for 0, and also when there are fewer variant records than
        /// nProgModulo. Callers test IsEmpty.
        /// </summary>
        protected TsCsDate DataPerizia(int nProgModulo)
        {
            TsCsDate dtRet = new TsCsDate();
            VectImportiGeneraliPerizia cVect;

            if (nProgModulo != 0)
            {
                // The variant data are loaded from file again on every call.
                cVect = new VectImportiGeneraliPerizia();
                cVect.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
                cVect.CaricaDatiDaFile();
                if (cVect.DatiPerizia.Count >= nProgModulo)
                {
                    // Index nProgModulo is used directly, so variant 1 is DatiPerizia[1].
                    dtRet.Set(cVect.DatiPerizia[nProgModulo].GetDataPerizia());
                }

                // DisposeDati releases the loaded data before the date is returned.
                cVect.DisposeDati();
                cVect = null;
            }

            return dtRet;
        }

        /// <summary>
        /// Extensions granted with an act of submission, dated on or before dt.
        /// </summary>
        protected void ElencoProroghePerizia(TsCsDate dt)
        {
            string s;
            VettoreProroghePerizia cVett = new VettoreProroghePerizia();
            bool flag = false;

            cVett.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            cVett.CaricaProroghePerizia();

            foreach (SospRipreLavori.RigoDataSospensioneRipresaLavori riga in cVett.DatiSospRipre)
            {
                if (!riga.DataSospensioneLavori.IsEmpty())
                {
                    // The same date test and layout as ElencoProroghe, with the act-of-submission
                    // wording.
                    if (riga.DataSospensioneLavori <= dt)
                    {
                        s = "- Progoga per Atto di Sottomissione in data ";
                        s += riga.DataSospensioneLavori.ToStringa;
                        s += " per giorni ";
                        s += riga.NumeroGiorniSospesi.ToString();
                        if (flag)
                        {
                            NuovaRiga();
                        }

                        ScriviTesto(s);
                        flag = true;
                    }
                }
            }

            if (!flag)
            {
                ScriviTesto(" ");
            }
        }

        /// <summary>
        /// One paragraph per variant, from 1 to GetNumeroTotalePerizie, with a line break before
        /// each one after the first. Without variants a space is printed.
        /// </summary>
        protected void ElencoNuoviContrattiPerizia(TsCsDate dt)
        {
            string s;
            string st = "";
            int i, imax;
            double dImpoContratto = 0,
                dNuovoStanz = 0,
                dSicuOri = 0,
                dSicuModi = 0;


            // Number of variants. 0 goes straight to the single space.
            imax = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotalePerizie();
            if (imax != 0)
            {
                for (i = 1; i <= imax; i++)
                {
                    // Fills st and the four amounts by ref for variant i. Only dImpoContratto is
                    // printed.
                    PtrLavoro.PtrFileDatiGeneraliLavoro.GetRigoImportoDatiPerizie(i, ref st, ref dImpoContratto,
                        ref dNuovoStanz, ref dSicuOri, ref dSicuModi);

                    s = "- In data ";
                    s += PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataContratto(i).ToStringa;
                    s += " n. ";
                    s += PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroContratto(i).ToString();
                    s += " di repertorio, registrato in ";
                    s += PtrLavoro.PtrFileDatiGeneraliLavoro.GetLocRegistrContr(i);
                    s += " in data ";
                    s += PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataRegistrContr(i).ToStringa;
                    s += " al Numero ";
                    s += PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumero(i);
                    s += " Modello ";
                    s += PtrLavoro.PtrFileDatiGeneraliLavoro.GetSerie(i);
                    s += " Volume ";
                    s += PtrLavoro.PtrFileDatiGeneraliLavoro.GetVolume(i);
                    s += ", l'importo dell'Atto di Sottomissione è di € ";
                    // The amount is inserted untrimmed, with its 20-character padding.
                    s += PtrNumToStringa.Numtrip(dImpoContratto, 20, 2, true);
                    s += ".";
                    // A break before every paragraph except the first, so no break trails the
                    // list.
                    if (i > 1)
                    {
                        NuovaRiga();
                    }

                    ScriviTesto(s);
                }
            }
            else
            {
                ScriviTesto(" ");
            }
        }

        /// <summary>
        /// Ordinary plus variant extension days dated on or before dt.
        /// </summary>
        protected int TotaleGiorniProrogheNormaliProroghePerizia(TsCsDate dt)
        {
            VettoreProroghe cVettPro = new VettoreProroghe();
            VettoreProroghePerizia cVettPer = new VettoreProroghePerizia();
            int nRet;

            cVettPro.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            cVettPro.CaricaProroghe();

            cVettPer.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            cVettPer.CaricaProroghePerizia();

            nRet = 0;
            // Ordinary extensions first, then variant extensions, each dated on or before dt. 10
            // days plus 15 days give 25.
            foreach (SospRipreLavori.RigoDataSospensioneRipresaLavori riga in cVettPro.DatiSospRipre)
            {
                if (!riga.DataSospensioneLavori.IsEmpty())
                {
                    if (riga.DataSospensioneLavori <= dt)
                    {
                        nRet += riga.NumeroGiorniSospesi;
                    }
                }
            }

            // Variant extensions under the same date test, added to the same total.
            foreach (SospRipreLavori.RigoDataSospensioneRipresaLavori riga in cVettPer.DatiSospRipre)
            {
                if (!riga.DataSospensioneLavori.IsEmpty())
                {
                    if (riga.DataSospensioneLavori <= dt)
                    {
                        nRet += riga.NumeroGiorniSospesi;
                    }
                }
            }

            return nRet;
        }

        /// <summary>
        /// The cut-off is the resumption date of the suspension at index prog. A prog beyond the
        /// list gives 0.
        /// </summary>
        protected int TotaleGiorniProrogheNormaliProroghePerizia(int prog)
        {
            int nRet;
            TsCsDate _datPer = new TsCsDate();
            VettoreDataSospensioneRipresaLavori _cVectSospRipre = new VettoreDataSospensioneRipresaLavori();

            _cVectSospRipre.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            _cVectSospRipre.CaricaDateSospensioneRipresaLavori();

            // prog is compared with Count before the list is indexed.
            if (prog <= _cVectSospRipre.DatiSospRipre.Count)
            {
                // The resumption date of suspension prog becomes the cut-off for the dated
                // overload.
                _datPer.Set(_cVectSospRipre.DatiSospRipre[prog].DataRipresaLavori);
                nRet = TotaleGiorniProrogheNormaliProroghePerizia(_datPer);
            }
            else
            {
                nRet = 0;
            }

            return nRet;

        }

        /// <summary>
        /// Days of ordinary extensions dated on or before dt, skipping rows without a date.
        /// Extensions of 10 and 15 days, both before dt, give 25.
        /// </summary>
        protected int TotaleGiorniProrogheNormali(TsCsDate dt)
        {
            VettoreProroghe cVettPro = new VettoreProroghe();
            int nRet;

            cVettPro.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            cVettPro.CaricaProroghe();

            nRet = 0;

            foreach (SospRipreLavori.RigoDataSospensioneRipresaLavori riga in cVettPro.DatiSospRipre)
            {
                if (!riga.DataSospensioneLavori.IsEmpty())
                {
                    if (riga.DataSospensioneLavori <= dt)
                    {
                        nRet += riga.NumeroGiorniSospesi;
                    }
                }
            }

            return nRet;
        }

        /// <summary>
        /// Same count over the extensions granted with an act of submission.
        /// </summary>
        protected int TotaleGiorniProroghePerizia(TsCsDate dt)
        {
            VettoreProroghePerizia cVettPer = new VettoreProroghePerizia();
            int nRet;

            cVettPer.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            cVettPer.CaricaProroghePerizia();

            nRet = 0;
            foreach (SospRipreLavori.RigoDataSospensioneRipresaLavori riga in cVettPer.DatiSospRipre)
            {
                if (!riga.DataSospensioneLavori.IsEmpty())
                {
                    if (riga.DataSospensioneLavori <= dt)
                    {
                        nRet += riga.NumeroGiorniSospesi;
                    }
                }
            }

            return nRet;
        }

        /// <summary>
        /// Unlike CalcoloNewDataFineLavori, this filters suspensions by start date.
        /// </summary>
        protected int TotaleGiorniSospensioneRipreseLavori(TsCsDate dt)
        {
            VettoreDataSospensioneRipresaLavori cVett = new VettoreDataSospensioneRipresaLavori();
            int nRet;

            cVett.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            cVett.CaricaDateSospensioneRipresaLavori();

            nRet = 0;

            foreach (SospRipreLavori.RigoDataSospensioneRipresaLavori riga in cVett.DatiSospRipre)
            {
                if (!riga.DataSospensioneLavori.IsEmpty())
                {
                    if (riga.DataSospensioneLavori <= dt)
                    {
                        nRet += riga.NumeroGiorniSospesi;
                    }
                }
            }

            return nRet;
        }

        /// <summary>
        /// The cut-off is the resumption date of the suspension at index prog. A prog beyond the
        /// list gives 0.
        /// </summary>
        protected int TotaleGiorniSospensioneRipreseLavori(int prog)
        {
            int nRet;
            TsCsDate _datPer = new TsCsDate();
            VettoreDataSospensioneRipresaLavori _cVectSospRipre = new VettoreDataSospensioneRipresaLavori();

            _cVectSospRipre.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            _cVectSospRipre.CaricaDateSospensioneRipresaLavori();

            if (prog <= _cVectSospRipre.DatiSospRipre.Count)
            {
                // The cut-off is the resumption date of suspension prog, but the dated overload
                // filters by start date.
                _datPer.Set(_cVectSospRipre.DatiSospRipre[prog].DataRipresaLavori);
                nRet = TotaleGiorniSospensioneRipreseLavori(_datPer);
            }
            else
            {
                nRet = 0;
            }

            return nRet;
        }


        /// <summary>
        /// Gross amount of the latest SAL, or 0 when there is none.
        /// </summary>
        protected double ImportoLordoSalAttuale()
        {
            double dValore = 0;
            int nProg;
            VettoreDatiSal cVettSal = new VettoreDatiSal();

            // The number of SAL is also the index of the latest SAL. 0 skips the read and returns
            // 0.
            nProg = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotaleSal();
            if (nProg != 0)
            {
                cVettSal.PtrLavoro = PtrLavoro;
                dValore = cVettSal.GetImportoLordoSal(nProg);
            }

            return dValore;
        }

        /// <summary>
        /// Net amount of the latest SAL, or 0 when there is none.
        /// </summary>
        protected double ImportoNettoSalAttuale()
        {
            double dValore = 0;
            int nProg;
            VettoreDatiSal cVettSal = new VettoreDatiSal();

            nProg = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotaleSal();
            if (nProg != 0)
            {
                cVettSal.PtrLavoro = PtrLavoro;
                dValore = cVettSal.GetImportoNettoSal(nProg);
            }

            return dValore;
        }

        /// <summary>
        /// Net SAL as a percentage of the contract, rounded to 2 decimals. A zero contract prints
        /// blanks instead.
        /// </summary>
        protected void PercentualeSalContratto()
        {
            string s;
            double dImpoContratto;
            ValoreArrotondato dNum = new ValoreArrotondato();

            dNum.SetNumeroCifreDecimali(2);
            dImpoContratto = PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoContratto();
            if (dImpoContratto != 0)
            {
                // Worked example: a net SAL of 45,000 on a contract of 150,000 gives 30.00.
                dNum.Arrotonda((ImportoNettoSalAttuale() / dImpoContratto) * 100);
                // NumeroToStringa formats with the mask "####.##" in a field 20 wide.
                s = PtrNumToStringa.NumeroToStringa(20, dNum.ValoreArrotondatoDouble, "####.##");
                ScriviTesto(s);
            }
            else
            {
                ScriviTesto("   ");
            }
        }

        /// <summary>
        /// The SAL count minus one, unless all certificates are printed with the final statement.
        /// Five SAL with the flag at 0 give 4. With no SAL and the flag at 0 the result is -1, and
        /// loops bounded by it do not run.
        /// </summary>
        protected int NumeroCertificatiPagamentoEmessi()
        {
            int nRet;

            nRet = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotaleSal();

            // GetStampaTuttiCertificatiSalFinale returns a number. Only the value 0 removes one
            // certificate from the count.
            if (PtrLavoro.PtrFileDatiGeneraliLavoro.GetStampaTuttiCertificatiSalFinale() == 0)
            {
                nRet = nRet - 1;
            }

            return nRet;
        }

        /// <summary>
        /// Sum of payment certificates 1 to NumeroCertificatiPagamentoEmessi, so four of 20,000
        /// each give 80,000. A count of 0 or below leaves 0, because the loop then does not run.
        /// </summary>
        protected double TotaleCertificatiPagamentoEmessi()
        {
            int i;
            double dValore = 0;
            VettoreDatiSal cSal;

            if (NumeroCertificatiPagamentoEmessi() != 0)
            {
                cSal = new VettoreDatiSal();
                cSal.PtrLavoro = PtrLavoro;
                // The bound is recomputed at each test by reading the work data again. Its value
                // does not change inside the loop.
                for (i = 1; i <= NumeroCertificatiPagamentoEmessi(); i++)
                {
                    dValore += cSal.GetImportoCertificatoPagamento(i);
                }
            }

            return dValore;
        }

        /// <summary>
        /// Remaining credit is net SAL minus issued certificates minus the advance: 120,000 -
        /// 80,000 - 10,000 = 30,000.
        /// </summary>
        protected double TotaleDeltaSalCertificatiPagamento()
        {
            return ImportoNettoSalAttuale() - TotaleCertificatiPagamentoEmessi() -
                    PtrLavoro.PtrFileDatiGeneraliLavoro.GetImpoAnticipazione();
        }

        /// <summary>
        /// Writes the balance from TotaleDeltaSalCertificatiPagamento in words, with the cents as
        /// two digits after a slash and a leading '-' when it is negative.
        /// </summary>
        protected void TotaleDeltaSalCertificatiPagamentoLettere()
        {
            string s;
            string n;
            string segno = "";
            int numIntero;

            double nImpo = TotaleDeltaSalCertificatiPagamento();
            // A negative balance is made positive for Converti, and its sign is put back in front
            // of the words.
            if (nImpo < 0)
            {
                nImpo *= -1;
                segno = "-";
            }

            // The integer part is written in words, then "/" and two cent digits. 1234.50 gives
            // the words for 1234 followed by "/50", and a whole 12 gives "/00". Cents are
            // truncated, not rounded, and a single digit gets a leading zero.
            if (nImpo - Math.Floor(nImpo) != 0)
            {
                // con decimali
                s = PtrTsLetnri.Converti(Math.Floor(nImpo), false);
                // Rounding to 6 decimals before Floor absorbs binary error. For 1234.29 the
                // fraction is about 0.28999999999996, times 100 is just under 29, Round gives 29.0
                // and Floor keeps 29.
                numIntero = (int)Math.Floor(Math.Round((nImpo - Math.Floor(nImpo)) * 100, 6));
                // Values from 10 to 99 are used as they are, and 5 becomes "05".
                if (numIntero > 9)
                {
                    n = numIntero.ToString();
                }
                else
                {
                    n = numIntero.ToString();
                    n = "0" + n;
                }

                s += "/" + n;
            }
            else
            {
                // A whole amount such as 12 gives the words for 12 followed by "/00".
                s = PtrTsLetnri.Converti(nImpo, false);
                s += "/00";
            }

            s = segno + s;
            ScriviTesto(s);
        }

        /// <summary>
        /// Compares the effective end with the deadline, counting every suspension and extension
        /// through the 31/12/2999 cut-off. A missing or invalid end date prints the bracketed
        /// notice instead.
        /// </summary>
        protected void DescrizioneUltimazioneLavoriStatoFinale()
        {
            TsCsDate dtScad = new TsCsDate();
            TsCsDate dtUlt = new TsCsDate();
            TsCsDate dtDum = new TsCsDate();
            string stringa;
            string ss;
            int nGg;
            double dImp;
            ValoreArrotondato dVal = new ValoreArrotondato();

            // Every penalty figure below is rounded to 2 decimals.
            dVal.SetNumeroCifreDecimali(2);
            dtUlt = PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataUltimazioneEffettivaLavori();
            dtDum.Set("31/12/2999");
            // stampa false computes the extended deadline without writing it.
            dtScad = CalcoloNewDataFineLavori(dtDum, false);

            // IsDataCorrect decides between the comparison and the missing-date notice.
            if (dtUlt.IsDataCorrect)
            {
                if (dtUlt <= dtScad)
                {
                    ScriviTesto("in tempo utile.");
                }
                else
                {
                    stringa = "oltre il tempo contrattuale per giorni ";
                    // The day count is taken as an absolute value. This branch is only reached
                    // when the end is later than the deadline.
                    nGg = (dtUlt.ToDateTime - dtScad.ToDateTime).Days;
                    if (nGg < 0) { nGg = nGg * (-1); }
                    stringa += nGg.ToString();
                    stringa += "; di conseguenza nello stato finale è stata applicata la penale pecuniaria stabilita dal contratto ";
                    stringa += "nella misura giornaliera ";
                    // With a fixed daily amount, the penalty is daily amount × days: 150 × 12 =
                    // 1,800.00.
                    if (PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoPenale() != 0)
                    {
                        stringa += " di € ";
                        // Daily amount in an 18-character field with 2 decimals.
                        stringa += PtrNumToStringa.Numtrip(PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoPenale(), 18, 2, true);
                        stringa += ", determinando una penalità complessiva di € ";
                        dVal.Arrotonda(PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoPenale() * nGg);
                        stringa += PtrNumToStringa.Numtrip(dVal.ValoreArrotondatoDouble, 18, 2, true);
                        stringa += ".";
                    }
                    else
                    {
                        stringa += "del ";
                        // The percentage is formatted with the mask "####.##" and used twice in
                        // the sentence.
                        ss = PtrNumToStringa.NumeroToStringa(20, PtrLavoro.PtrFileDatiGeneraliLavoro.GetPercentualePenale(), "####.##");
                        stringa += ss;
                        stringa += "‰ dell'importo netto contrattuale, determinando una penalità complessiva di € ";
                        // Otherwise the daily rate is contract × percentage / 100, rounded, and
                        // then multiplied by the days: 100,000 × 0.1 / 100 = 100.00 a day, and ×
                        // 12 gives 1,200.00.
                        dVal.Arrotonda(PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoContratto() * PtrLavoro.PtrFileDatiGeneraliLavoro.GetPercentualePenale() / 100);
                        // Rounded twice, first the daily rate and then the total, so the total is
                        // built from the rounded daily rate.
                        dVal.Arrotonda(dVal.ValoreArrotondatoDouble * nGg);
                        dImp = dVal.ValoreArrotondatoDouble;
                        stringa += PtrNumToStringa.Numtrip(dVal.ValoreArrotondatoDouble, 18, 2, true);
                        stringa += " così quantificata: ";
                        stringa += ss;
                        stringa += "% × € ";
                        stringa += PtrNumToStringa.Numtrip(PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoContratto(), 18, 2, true);
                        stringa += " = € ";
                        stringa += PtrNumToStringa.Numtrip(dImp, 18, 2, true);
                        stringa += "; € ";
                        stringa += PtrNumToStringa.Numtrip(dImp, 18, 2, true);
                        stringa += " × ";
                        stringa += nGg.ToString();
                        stringa += " gg. = € ";
                        stringa += PtrNumToStringa.Numtrip(dVal.ValoreArrotondatoDouble, 18, 2, true);
                        stringa += ")";
                    }

                    ScriviTesto(stringa);
                }
            }
            else
            {
                ScriviTesto("[ MANCA LA DATA DI ULTIMAZIONE LAVORI ]");
            }
        }

        /// <summary>
        /// Each new-price article gets its short code in bold and its description. An article with
        /// several rows then lists each further row with its subdivision and price, and a
        /// single-row article shows just its price. Prices come from Prezzo[1] with that price's
        /// own decimals.
        /// </summary>
        protected void ElencoNewPrezziPerizia(int prog)
        {
            bool flag = false;
            bool flgSpecifica;
            int i;
            int colonna;
            ClassificazioneSuddivisioni classSudd = new ClassificazioneSuddivisioni();
            DataTable dt = new DataTable();
            List<FilesElencoPrezzi.DatiFileDt5Cla> vect = new List<FilesElencoPrezzi.DatiFileDt5Cla>();
            string st;

            // The subdivision labels follow the numeric classification setting of the work.
            classSudd.ClassificazioneNumerica = PtrLavoro.SuddivisioniNumeriche;

            // Fills dt with one row per new-price article of verbale prog.
            PtrLavoro.PtrMagazzino.PtrFileDt5Cla.ElencoArticoliPerStampaNuoviPrezzi(dt, prog);
            if (dt.Rows.Count != 0)
            {
                // Column of accounting prices from which DatiArticolo reads the price rows.
                colonna = PtrLavoro.ColonnaPrezziContabilita;
                foreach (DataRow rr in dt.Rows)
                {
                    // vect is cleared for each article, so rows of the previous article do not
                    // remain.
                    vect.Clear();
                    // Loads every row of the article, found by its long code and first
                    // subdivision, into vect.
                    PtrLavoro.PtrMagazzino.PtrFileDt5Cla.DatiArticolo(rr["ClasseLunga"].ToString(), Convert.ToInt32(rr["Suddivisione1"]), colonna, vect,
                        PtrLavoro.TipoCalcoloManoOperaScorporata, false);
                    // More than one row means the article lists subdivisions.
                    flgSpecifica = vect.Count > 1;
                    i = 0;

                    foreach (FilesElencoPrezzi.DatiFileDt5Cla rigo in vect)
                    {
                        // Any article row counts as output, so the two trailing blanks are not
                        // written.
                        flag = true;
                        i++;
                        // The first row supplies the heading: the short code in bold, then the
                        // description, each on its own line.
                        if (i == 1)
                        {
                            AbilitaGrassetto();
                            ScriviTesto(rigo.ClasseCorta);
                            DisabilitaGrassetto();
                            NuovaRiga();
                            ScriviTesto(rigo.DescrizioneQRY);
                            NuovaRiga();
                        }

                        if (flgSpecifica)
                        {
                            // The first row served as the heading, so subdivisions are listed from
                            // the second row.
                            if (i > 1)
                            {
                                // Label of the row's first subdivision, then its description,
                                // price and unit.
                                st = classSudd.GetPrimaSuddivisione(rigo.Suddivisione1);
                                st += " - ";
                                st += rigo.DescrizioneQRY;
                                st += "  € ";
                                st += PtrNumToStringa.Numtrip(rigo.Prezzo[1].PrezzoTotale, 18,
                                    rigo.Prezzo[1].DecimaliValuta, true);
                                st += "/";
                                st += rigo.UnitaMisura;
                                ScriviTesto(st);
                                NuovaRiga();
                            }
                        }
                        else
                        {
                            st = "€ ";
                            st += PtrNumToStringa.Numtrip(rigo.Prezzo[1].PrezzoTotale, 18, rigo.Prezzo[1].DecimaliValuta, true);
                            st += "/";
                            st += rigo.UnitaMisura;
                            ScriviTesto(st);
                            NuovaRiga();
                        }
                    }
                }
            }

            if (!flag)
            {
                ScriviTesto("  ");
            }

            // The table is released here, because a DataTable holds its rows until disposed.
            dt.Dispose();
            dt = null;
        }

        /// <summary>
        /// Acts of submission count up to the suspension date at index NumeroProgressivoModulo.
        /// </summary>
        protected double StampaQuadroEconomicoAttualeSospensioneLavori(FilesComWin.FileDatiGeneraliLavoro fileDtg)
        {
            TsCsDate dtVerbalePeriziaSospe = new TsCsDate();
            VettoreDataSospensioneRipresaLavori cVettSospRipre = new VettoreDataSospensioneRipresaLavori();

            cVettSospRipre.PtrFileDatiGeneraliLavoro = fileDtg;
            cVettSospRipre.CaricaDateSospensioneRipresaLavori();

            // Index NumeroProgressivoModulo has no bound test, so the form number must be a valid
            // index in the suspension list.
            dtVerbalePeriziaSospe.Set(cVettSospRipre.DatiSospRipre[NumeroProgressivoModulo].DataSospensioneLavori);
            return StampaQuadroEconomicoAttuale(fileDtg, dtVerbalePeriziaSospe, true);
        }


        /// <summary>
        /// Acts of submission count up to the resumption date at index NumeroProgressivoModulo.
        /// </summary>
        protected double StampaQuadroEconomicoAttualeRipresaLavori(FilesComWin.FileDatiGeneraliLavoro fileDtg)
        {
            TsCsDate dtVerbalePeriziaSospe = new TsCsDate();
            VettoreDataSospensioneRipresaLavori cVettSospRipre = new VettoreDataSospensioneRipresaLavori();

            cVettSospRipre.PtrFileDatiGeneraliLavoro = fileDtg;
            cVettSospRipre.CaricaDateSospensioneRipresaLavori();

            // Same index rule as the suspension variant, but the resumption date is the cut-off.
            dtVerbalePeriziaSospe.Set(cVettSospRipre.DatiSospRipre[NumeroProgressivoModulo].DataRipresaLavori);
            return StampaQuadroEconomicoAttuale(fileDtg, dtVerbalePeriziaSospe, true);
        }

        /// <summary>
        /// Acts of submission count up to the effective end of the work.
        /// </summary>
        protected double StampaQuadroEconomicoAttualeUltimazioneLavori(FilesComWin.FileDatiGeneraliLavoro fileDtg)
        {
            TsCsDate dtVerbalePeriziaSospe = new TsCsDate();
            // Set copies the effective end into a fresh TsCsDate that serves as the cut-off.
            dtVerbalePeriziaSospe.Set(fileDtg.GetDataUltimazioneEffettivaLavori());
            return StampaQuadroEconomicoAttuale(fileDtg, dtVerbalePeriziaSospe, true);
        }

        /// <summary>
        /// Builds the current cost table from fileDtg and prints it when stampa is true. Returns
        /// ImportoContratto as computed by DatiSommeDoc.TotaleContratto. Acts of submission up to
        /// dtMod are added only in the printed table.
        /// </summary>
        protected double StampaQuadroEconomicoAttuale(FilesComWin.FileDatiGeneraliLavoro fileDtg, TsCsDate dtMod, bool stampa)
        {
            DatiSommeDoc dSom = new DatiSommeDoc();

            // Zero parts are left out, so the table lists only the kinds of work that exist.
            if (fileDtg.GetImportoLavoriAMisura() != 0)
            {
                dSom.AddImportoLavori("Lavori a Misura", fileDtg.GetImportoLavoriAMisura());
            }

            if (fileDtg.GetImportoLavoriACorpo() != 0)
            {
                dSom.AddImportoLavori("Lavori a Corpo", fileDtg.GetImportoLavoriACorpo());
            }

            if (fileDtg.GetImportoLavoriInEconomia() != 0)
            {
                dSom.AddImportoLavori("Lavori in Economia", fileDtg.GetImportoLavoriInEconomia());
            }

            // TotaleLavori sums the works added so far. It must run before the discount reads
            // TotaleImportoLavori.
            dSom.TotaleLavori();
            if (fileDtg.GetImportoManoOperaLordoLavoriAMisura() != 0)
            {
                dSom.AddImportoManoOpera("Mano d'Opera per Lavori a Misura",
                    fileDtg.GetImportoManoOperaLordoLavoriAMisura());
            }

            if (fileDtg.GetImportoManoOperaLordoLavoriACorpo() != 0)
            {
                dSom.AddImportoManoOpera("Mano d'Opera per Lavori a Corpo",
                    fileDtg.GetImportoManoOperaLordoLavoriACorpo());
            }

            if (fileDtg.GetImportoManoOperaLordoLavoriInEconomia() != 0)
            {
                dSom.AddImportoManoOpera("Mano d'Opera per Lavori in Economia",
                    fileDtg.GetImportoManoOperaLordoLavoriInEconomia());
            }

            // Labour total, needed below when labour is scorporata.
            dSom.TotaleManoOpera();

            // The stored percentage sets the label and the sign test below.
            dSom.PercentualeAuRibAsta = fileDtg.GetPercAuRibAsta();
            // The discount amount is gross minus net: a gross of 100,000 and a net of 90,000 give
            // 10,000. When labour is scorporata, it is included in the gross.
            if (!fileDtg.GetAuRibAstaManoOperaScorporata())
            {
                dSom.ImportoAuRibAsta =
                    (dSom.TotaleImportoLavori) -
                    PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoNettoLavori();
            }
            else
            {
                dSom.ImportoAuRibAsta =
                    (
                        (dSom.TotaleImportoLavori) + (dSom.TotaleImportoManoOpera)
                    ) -
                    PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoNettoLavori();
            }

            // A negative percentage makes the amount negative as well, so 10,000 becomes -10,000
            // and keeps the sign of the percentage.
            if (dSom.PercentualeAuRibAsta < 0)
            {
                dSom.ImportoAuRibAsta = dSom.ImportoAuRibAsta * (-1);
            }

            // The net works total is taken from the work data, not recomputed from gross and
            // discount.
            dSom.TotaleNettoLavori = PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoNettoLavori();
            if (PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoOneriSicurezzaLavoriAMisura() != 0)
            {
                dSom.AddOneriSicurezza("Oneri Sicurezza per i Lavori a Misura",
                    fileDtg.GetImportoOneriSicurezzaLavoriAMisura());
            }

            if (PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoOneriSicurezzaLavoriACorpo() != 0)
            {
                dSom.AddOneriSicurezza("Oneri Sicurezza per i Lavori a Corpo",
                    fileDtg.GetImportoOneriSicurezzaLavoriACorpo());
            }

            if (PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoOneriSicurezzaLavoriInEconomia() != 0)
            {
                dSom.AddOneriSicurezza("Oneri Sicurezza per i Lavori in Economia",
                    fileDtg.GetImportoOneriSicurezzaLavoriInEconomia());
            }

            // Totals the safety charges, and TotaleContratto then forms ImportoContratto, which is
            // returned.
            dSom.TotaleOneriSicurezza();
            dSom.TotaleContratto();
            double dRet = dSom.ImportoContratto;
            if (stampa)
            {
                // stAttoSottomissione true lets StampaSommeDisposizione add the acts dated up to
                // dtMod.
                StampaSommeDisposizione(dSom, true, dtMod, fileDtg);
            }

            return dRet;
        }

        /// <summary>
        /// Returns an empty date when verbale prog is not found.
        /// </summary>
        protected TsCsDate DataVerbaleNewPrezzi(int prog)
        {
            TsCsDate dtRet = new TsCsDate();
            FilesComWin.DatiFileDatiVerbaliNewPrezzi cInfo = new FilesComWin.DatiFileDatiVerbaliNewPrezzi();

            // DatiVerbale fills cInfo and returns whether verbale prog exists.
            if (PtrLavoro.PtrFileDatiVerbaliNewPrezzi.DatiVerbale(prog, cInfo))
            {
                // The stored text date is parsed by Set.
                dtRet.Set(cInfo.DataVerbale);
            }

            return dtRet;
        }

        /// <summary>
        /// Year of verbale prog in words, or twenty dots when the verbale has no date.
        /// </summary>
        protected void StampaAnnoLettereVerbaleNewPrezzi(int prog)
        {

            TsCsDate dt;
            dt = new TsCsDate();

            dt.Set(DataVerbaleNewPrezzi(prog));
            if (!dt.IsEmpty())
            {
                string st = PtrTsLetnri.Converti(dt.Anno, false);
                ScriviTesto(st);
            }
            else
            {
                ScriviTesto("....................");
            }
        }

        /// <summary>
        /// Day of verbale prog in words, or twenty dots when the verbale has no date.
        /// </summary>
        protected void StampaGiornoLettereVerbaleNewPrezzi(int prog)
        {
            TsCsDate dt;
            dt = new TsCsDate();

            dt.Set(DataVerbaleNewPrezzi(prog));
            if (!dt.IsEmpty())
            {
                string st = PtrTsLetnri.Converti(dt.Giorno, false);
                ScriviTesto(st);
            }
            else
            {
                ScriviTesto("....................");
            }
        }

        /// <summary>
        /// Month of verbale prog as text, or twenty dots when the verbale has no date.
        /// </summary>
        protected void StampaMeseLettereVerbaleNewPrezzi(int prog)
        {
            TsCsDate dt;
            dt = new TsCsDate();

            dt.Set(DataVerbaleNewPrezzi(prog));
            if (!dt.IsEmpty())
            {
                ScriviTesto(dt.MeseDellAnno);
            }
            else
            {
                ScriviTesto("....................");
            }
        }

        /// <summary>
        /// Date of the variant extension at index prog. A prog above Count leaves the date empty.
        /// </summary>
        protected TsCsDate DataAttoSottomissione(int prog)
        {
            TsCsDate dtRet = new TsCsDate();
            VettoreProroghePerizia cVettSospRipre = new VettoreProroghePerizia();

            cVettSospRipre.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            cVettSospRipre.CaricaProroghePerizia();

            if (prog <= cVettSospRipre.DatiSospRipre.Count)
            {
                dtRet = cVettSospRipre.DatiSospRipre[prog].DataSospensioneLavori;
            }

            return dtRet;
        }

        /// <summary>
        /// Days of the variant extension at index prog, or 0 when prog is above Count.
        /// </summary>
        protected int GiorniProrogaAttoSottomissione(int prog)
        {
            int nRet;
            VettoreProroghePerizia cVettSospRipre = new VettoreProroghePerizia();

            cVettSospRipre.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            cVettSospRipre.CaricaProroghePerizia();

            if (prog <= cVettSospRipre.DatiSospRipre.Count)
            {
                nRet = cVettSospRipre.DatiSospRipre[prog].NumeroGiorniSospesi;
            }
            else
            {
                nRet = 0;
            }

            return nRet;
        }

        /// <summary>
        /// Year of act prog in words, or twenty dots when it has no date.
        /// </summary>
        protected void StampaAnnoLettereAttoSottomissione(int prog)
        {

            TsCsDate dt;
            dt = new TsCsDate();

            dt.Set(DataAttoSottomissione(prog));
            if (!dt.IsEmpty())
            {
                string st = PtrTsLetnri.Converti(dt.GetAnno(), false);
                ScriviTesto(st);
            }
            else
            {
                ScriviTesto("....................");
            }
        }

        /// <summary>
        /// Year of act prog as digits, or twenty dots when it has no date.
        /// </summary>
        protected void StampaAnnoNumeroAttoSottomissione(int prog)
        {
            TsCsDate dt;
            dt = new TsCsDate();

            // Assigned directly rather than through Set, so the object that DataAttoSottomissione
            // returns is used as it is.
            dt = DataAttoSottomissione(prog);
            if (!dt.IsEmpty())
            {
                string st = dt.Anno.ToString();
                ScriviTesto(st);
            }
            else
            {
                ScriviTesto("....................");
            }
        }

        /// <summary>
        /// Day of act prog in words, or twenty dots when it has no date.
        /// </summary>
        protected void StampaGiornoLettereAttoSottomissione(int prog)
        {
            TsCsDate dt;
            dt = new TsCsDate();

            dt.Set(DataAttoSottomissione(prog));
            if (!dt.IsEmpty())
            {
                string st = PtrTsLetnri.Converti(dt.Giorno, false);
                ScriviTesto(st);
            }
            else
            {
                ScriviTesto("....................");
            }
        }

        /// <summary>
        /// Day of act prog as digits, or twenty dots when it has no date.
        /// </summary>
        protected void StampaGiornoNumeroAttoSottomissione(int prog)
        {
            TsCsDate dt;
            dt = new TsCsDate();

            dt.Set(DataAttoSottomissione(prog));
            if (!dt.IsEmpty())
            {
                string st = dt.Giorno.ToString();
                ScriviTesto(st);
            }
            else
            {
                ScriviTesto("....................");
            }
        }


        /// <summary>
        /// Month of act prog as text, or twenty dots when it has no date.
        /// </summary>
        protected void StampaMeseLettereAttoSottomissione(int prog)
        {
            TsCsDate dt;
            dt = new TsCsDate();

            dt.Set(DataAttoSottomissione(prog));
            if (!dt.IsEmpty())
            {
                ScriviTesto(dt.MeseDellAnno);
            }
            else
            {
                ScriviTesto("....................");
            }
        }

        /// <summary>
        /// An empty date becomes dots, leaving room to fill in by hand.
        /// </summary>
        protected string PuntiniData(TsCsDate dt)
        {
            string st;

            if (dt.IsEmpty())
            {
                st = "................";
            }
            else
            {
                st = dt.ToStringa;
            }

            return st;
        }

        /// <summary>
        /// Lists the contracts of variants 1 to prog-1. Safety is origine minus modificato, and
        /// works are the act total minus safety. An act of 50,000 whose safety goes from 5,000 to
        /// 3,000 gives 2,000 for safety and 48,000 for works. When nothing is listed, a space is
        /// printed.
        /// </summary>
        protected void StampaElencoContrattiPeriziePrecedenti(int prog)
        {
            string stringa;
            string ss;
            int i;
            TsCsDate dtcontr = new TsCsDate();
            FilesComWin.FileDatiGeneraliLavoro fileDtg;
            double dImp, dSic;
            VectImportiGeneraliPerizia cVett = new VectImportiGeneraliPerizia();

            fileDtg = PtrLavoro.PtrFileDatiGeneraliLavoro;
            cVett.PtrFileDatiGeneraliLavoro = fileDtg;
            cVett.CaricaDatiDaFile();

            stringa = "";
            // For prog 1 the loop does not run, stringa stays empty and a space is printed.
            for (i = 1; i <= (prog - 1); i++)
            {
                // Safety part of variant i, origine minus modificato.
                dSic = cVett.DatiPerizia[i].ImportoSicurezzaOrigine - cVett.DatiPerizia[i].ImportoSicurezzaModificato;

                stringa = "- Contratto aggiuntivo stipulato in data ";

                dtcontr = fileDtg.GetDataContratto(i);
                stringa += PuntiniData(dtcontr);
                stringa += " n. ";
                stringa += fileDtg.GetNumeroContratto(i);
                stringa += ", registrato in ";
                stringa += fileDtg.GetLocRegistrContr(i);
                stringa += " il ";

                dtcontr = fileDtg.GetDataRegistrContr(i);
                stringa += PuntiniData(dtcontr);
                stringa += " al n. ";
                stringa += fileDtg.GetNumero(i);
                stringa += " Modello ";
                stringa += fileDtg.GetSerie(i);
                stringa += " Volume ";
                stringa += fileDtg.GetVolume(i);
                stringa += " per un importo di € ";
                // stampa false only reads the act amount, so nothing is written in the middle of
                // the sentence.
                dImp = StampaImportoAttoSottomissione(i, false);
                ss = PtrNumToStringa.Numtrip(dImp, 20, 2, true);
                // Trim removes the padding so the amount sits inside the sentence.
                stringa += ss.Trim();
                stringa += " di cui € ";
                ss = PtrNumToStringa.Numtrip(dImp - dSic, 20, 2, true);
                stringa += ss.Trim();
                stringa += " per lavori ed € ";
                ss = PtrNumToStringa.Numtrip(dSic, 20, 2, true);
                stringa += ss.Trim();
                stringa += " per oneri di sicurezza.";
                ScriviTesto(stringa);
                // Each contract ends with a line break, so a break follows the last one too.
                NuovaRiga();

            }

            if (string.IsNullOrEmpty(stringa))
            {
                ScriviTesto(" ");
            }

            cVett.DisposeDati();
        }

        /// <summary>
        /// Act amount of variant prog, written as an amount when stampa is true and returned either
        /// way. A prog above NUMERO_MAX_PERIZIE gives 0.
        /// </summary>
        protected double StampaImportoAttoSottomissione(int prog, bool stampa)
        {
            double dRet;
            VectImportiGeneraliPerizia cVett = new VectImportiGeneraliPerizia();

            cVett.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            cVett.CaricaDatiDaFile();
            dRet = 0;
            // A prog beyond NUMERO_MAX_PERIZIE returns 0.
            if (prog <= Definizioni.DefinizioniGenerali.NUMERO_MAX_PERIZIE)
            {
                // Index prog is used directly, so variant 1 is DatiPerizia[1].
                dRet = cVett.DatiPerizia[prog].ImportoAttoSottomissione;
            }

            if (stampa)
            {
                InserisciImporto(dRet);
            }

            cVett.DisposeDati();
            return dRet;
        }

        /// <summary>
        /// Works part of act prog, the act amount minus the safety change: 30,000 - (2,500 - 1,500)
        /// = 29,000. It is written when stampa is true and returned either way.
        /// </summary>
        protected double StampaImportoLavoriAttoSottomissione(int prog, bool stampa)
        {
            double dRet;
            VectImportiGeneraliPerizia cVett = new VectImportiGeneraliPerizia();

            cVett.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            cVett.CaricaDatiDaFile();
            dRet = 0;
            if (prog <= Definizioni.DefinizioniGenerali.NUMERO_MAX_PERIZIE)
            {
                dRet = cVett.DatiPerizia[prog].ImportoAttoSottomissione -
                    (cVett.DatiPerizia[prog].ImportoSicurezzaOrigine - cVett.DatiPerizia[prog].ImportoSicurezzaModificato);
            }

            if (stampa)
            {
                InserisciImporto(dRet);
            }

            cVett.DisposeDati();
            return dRet;
        }

        /// <summary>
        /// Safety part of act prog, origine minus modificato: 2,500 - 1,500 = 1,000. It is written
        /// when stampa is true and returned either way.
        /// </summary>
        protected double StampaImportoSicurezzaAttoSottomissione(int prog, bool stampa)
        {
            double dRet;
            VectImportiGeneraliPerizia cVett = new VectImportiGeneraliPerizia();

            cVett.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            cVett.CaricaDatiDaFile();
            dRet = 0;
            if (prog <= Definizioni.DefinizioniGenerali.NUMERO_MAX_PERIZIE)
            {
                dRet = cVett.DatiPerizia[prog].ImportoSicurezzaOrigine - cVett.DatiPerizia[prog].ImportoSicurezzaModificato;
            }

            if (stampa)
            {
                InserisciImporto(dRet);
            }

            cVett.DisposeDati();
            return dRet;
        }

        /// <summary>
        /// Days of variant extension prog, written as digits, with 0 when there is none.
        /// </summary>
        protected void StampaGiorniProrogaAttoSottomissione(int prog)
        {
            int nG;

            nG = GiorniProrogaAttoSottomissione(prog);
            ScriviTesto(nG.ToString());
        }

        /// <summary>
        /// Increase of this variant over the contract value before it, in percent with 2 decimals.
        /// For variant 1 the base is the contract. Later variants add the earlier acts to the base:
        /// contract 100,000, earlier acts 10,000 and current 121,000 give (121,000 - 110,000) /
        /// 110,000 = 10.00. A zero result prints the literal "0.00".
        /// </summary>
        protected void StampaIncrementoPercentualePeriziaAttuale(int prog)
        {
            int i;
            double dDouble;
            double dTmp;
            ValoreArrotondato dVal = new ValoreArrotondato();
            VectImportiGeneraliPerizia cVectPerizie;

            dVal.SetNumeroCifreDecimali(2);
            if (prog == 1)
            {
                // Variant 1 gives (current total - contract) / contract as a fraction.
                dDouble = (PtrLavoro.PtrFileDatiGeneraliLavoro.GetLavoriPiuAttoSottomissione() -
                PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoContratto())
                / PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoContratto();
            }
            else
            {
                cVectPerizie = new VectImportiGeneraliPerizia();
                cVectPerizie.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
                cVectPerizie.CaricaDatiDaFile();
                dTmp = 0;
                // The acts of variants 1 to prog-1 raise the base that the increase is measured
                // from.
                for (i = 1; i <= prog - 1; i++)
                {
                    dTmp += cVectPerizie.DatiPerizia[i].ImportoAttoSottomissione;
                }

                dDouble = (PtrLavoro.PtrFileDatiGeneraliLavoro.GetLavoriPiuAttoSottomissione() -
                    (PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoContratto() + dTmp)) /
                    (PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoContratto() + dTmp);

                cVectPerizie.DisposeDati();
            }

            // The fraction becomes a percentage, which is then rounded to 2 decimals.
            dDouble *= 100;
            dVal.Arrotonda(dDouble);
            if (dVal.ValoreArrotondatoDouble != 0)
            {
                // Formatted with the mask "####.##" in a field 20 wide.
                string s = PtrNumToStringa.NumeroToStringa(20, dVal.ValoreArrotondatoDouble, "####.##");
                ScriviTesto(s);
            }
            else
            {
                ScriviTesto("0.00");
            }

        }

        /// <summary>
        /// Increase over the original contract only: going from 100,000 to 121,000 gives 21.00.
        /// </summary>
        protected void StampaIncrementoPercentualeTuttePerizie(int prog)
        {
            double dDouble;
            ValoreArrotondato dVal = new ValoreArrotondato();

            dVal.SetNumeroCifreDecimali(2);
            // Fraction of increase, so 121,000 on 100,000 gives 0.21 before it is multiplied by
            // 100.
            dDouble = (PtrLavoro.PtrFileDatiGeneraliLavoro.GetLavoriPiuAttoSottomissione() -
            PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoContratto())
            / PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoContratto();

            dDouble *= 100;
            dVal.Arrotonda(dDouble);
            if (dVal.ValoreArrotondatoDouble != 0)
            {
                string s = PtrNumToStringa.NumeroToStringa(20, dVal.ValoreArrotondatoDouble, "####.##");
                ScriviTesto(s);
            }
            else
            {
                ScriviTesto("0.00");
            }
        }

        /// <summary>
        /// Contract amount of the original-project copy (the EXT_CMPORIGINE tables) plus its
        /// Importo3 sums. The database is closed before the loop, because the rows are already
        /// copied into dtSomme.
        /// </summary>
        protected void StampaImportoProgettoPrincipalePerizia()
        {
            double impo;
            ComWin2016.Files.ABase.FileSommeDisposizione02 cSomme;
            FilesComWin.FileDatiGeneraliLavoro fileDtg;
            DataTable dtSomme = new DataTable();
            // A second Lavoro on the tables whose names carry the EXT_CMPORIGINE suffix.
            Lavoro lav = new Lavoro("_" + EstensioneNomeTabella.EXT_CMPORIGINE);

            // The copy uses the same data path as the current work.
            lav.DatiPathLavoro = PtrLavoro.DatiPathLavoro;
            cSomme = lav.PtrFileSommeDisposizioneRcl;
            fileDtg = lav.PtrFileDatiGeneraliLavoro;
            // The database is opened only for the two reads below.
            lav.OpenDataBase();
            impo = fileDtg.GetImportoContratto();
            // ElencoSomme copies the somme into dtSomme.
            cSomme.ElencoSomme(dtSomme);
            lav.CloseDataBase();
            foreach (DataRow row in dtSomme.Rows)
            {
                // Importo3 of each somma is added, so a contract of 100,000 with somme of 20,000
                // and 5,000 gives 125,000.
                impo = impo + Convert.ToDouble(row["Importo3"]);
            }

            InserisciImporto(impo);
            // Data of the copy are released after the amount is written.
            lav.DisposeDati();
            dtSomme.Dispose();
            lav = null;
            dtSomme = null;
        }

        /// <summary>
        /// Variant 1 shows the original-project copy, and later variants use the current tables.
        /// When the tables are missing, a space is printed.
        /// </summary>
        protected void StampaQuadroEconomicoOriginale(int prog)
        {
            double dValore = 0;
            Lavoro cLav;

            if (prog == 1)
            {
                cLav = new Lavoro("_" + EstensioneNomeTabella.EXT_CMPORIGINE);
            }
            else
            {
                cLav = new Lavoro();
            }

            cLav.DatiPathLavoro = PtrLavoro.DatiPathLavoro;
            // The tables are allocated, and IsExistsTabelle is checked before they are used.
            cLav.AllocaLavoro(false);
            if (cLav.IsExistsTabelle())
            {
                // origine true reads no percentage from the work data. One variable takes all four
                // ref outputs, and they are discarded.
                StampaQuadroEconomicoSommePeriziaAttuale(prog, cLav, true, true, ref dValore, ref dValore, ref dValore, ref dValore);
            }
            else
            {
                ScriviTesto(" ");
            }

            cLav.DisposeDati();
            cLav = null;
        }


        /// <summary>
        /// Cost table of the first variant's tables (suffix 01), after a line break, with the
        /// percentage from the work data. A space is printed when those tables are missing.
        /// </summary>
        protected void StampaQuadroEconomicoAttualeP1(int prog)
        {
            double dValore = 0;
            Lavoro cLav;

            // ToString("D2") gives two digits, so 1 becomes "01", the tables of the first variant.
            cLav = new Lavoro("_" + EstensioneNomeTabella.EXT_PERIZIA + (1).ToString("D2"));
            cLav.DatiPathLavoro = PtrLavoro.DatiPathLavoro;
            cLav.AllocaLavoro(false);
            if (cLav.IsExistsTabelle())
            {
                NuovaRiga();
                StampaQuadroEconomicoSommePeriziaAttuale(prog, cLav, false, true, ref dValore, ref dValore, ref dValore, ref dValore);
            }
            else
            {
                ScriviTesto(" ");
            }

            cLav.DisposeDati();
            cLav = null;
        }

        /// <summary>
        /// The heading is printed only with stampa. Returns the total including somme, or 0 when
        /// the tender tables are missing.
        /// </summary>
        protected double StampaQuadroEconomicoAppalto(int prog, bool stampa)
        {
            double dValore = 0;
            double dRet;
            Lavoro cLav;

            // Tables named with the EXT_CMPAPPALTO suffix.
            cLav = new Lavoro("_" + EstensioneNomeTabella.EXT_CMPAPPALTO);
            cLav.DatiPathLavoro = PtrLavoro.DatiPathLavoro;
            cLav.AllocaLavoro(false);
            dRet = 0;
            if (cLav.IsExistsTabelle())
            {
                if (stampa)
                {
                    NuovaRiga();
                    AbilitaGrassetto();
                    ScriviTesto("Quadro economico di appalto: ");
                    DisabilitaGrassetto();
                    NuovaRiga();
                    NuovaRiga();
                }

                // origine true. With stampa false only the total is computed.
                dRet = StampaQuadroEconomicoSommePeriziaAttuale(prog, cLav, true, stampa, ref dValore, ref dValore, ref dValore, ref dValore);
            }
            else
            {
                ScriviTesto(" ");
            }

            cLav.DisposeDati();
            cLav = null;
            return dRet;
        }

        /// <summary>
        /// Courier table with one row per variant from 1 to prog. A positive stanziamento goes in
        /// the first amount column and into its total, and a zero or negative one is shown as
        /// positive in the economy column. Totals and the net balance follow, with the balance in
        /// bold.
        /// </summary>
        protected void StampaQuadroPeriziaNewStanziamento(int prog)
        {
            int i, max;
            double dNuovostanziamento, dEconomiaspesa;
            string s, st;
            VectImportiGeneraliPerizia vect = new VectImportiGeneraliPerizia();

            vect.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            st = "                                                                                          ";
            AbilitaFont("Courier New", 9);
            ScriviTesto("----------------------------------------------------------------------------------------");
            NuovaRiga();
            ScriviTesto("PERIZIA IN DATA                                               NUOVO             ECONOMIA");
            NuovaRiga();
            ScriviTesto("                                                       STANZIAMENTO             DI SPESA");
            NuovaRiga();
            ScriviTesto("----------------------------------------------------------------------------------------");
            NuovaRiga();

            vect.CaricaDatiDaFile();
            dNuovostanziamento = 0;
            dEconomiaspesa = 0;
            // max of 89 sets the right edge that the padding below works from.
            max = 89;
            for (i = 1; i <= prog; i++)
            {
                // A description too long for its padding makes the Substring length negative, and
                // it throws.
                s = vect.DatiPerizia[i].Descrizione;
                if (vect.DatiPerizia[i].ImportoNuovoStanziamento > 0)
                {
                    // A positive row is padded to 47 (89 - 42), so its 20-character amount ends at
                    // 67.
                    s += st.Substring(1, max - s.Length - 20 - 22);
                    s += PtrNumToStringa.Numtrip(vect.DatiPerizia[i].ImportoNuovoStanziamento, 20, 2, true);
                    dNuovostanziamento += vect.DatiPerizia[i].ImportoNuovoStanziamento;
                }
                else
                {
                    // A zero or negative row is padded to 68, so its amount ends at 88.
                    s += st.Substring(1, max - s.Length - 20 - 1);
                    if (vect.DatiPerizia[i].ImportoNuovoStanziamento < 0)
                    {
                        s += PtrNumToStringa.Numtrip(vect.DatiPerizia[i].ImportoNuovoStanziamento * -1, 20, 2, true);
                    }
                    else
                    {
                        s += PtrNumToStringa.Numtrip(0, 20, 2, true);
                    }

                    // Zero and negative rows add their negated value, so a row of -5,000 adds
                    // 5,000 to the economy total.
                    dEconomiaspesa += (vect.DatiPerizia[i].ImportoNuovoStanziamento * -1);
                }

                ScriviTesto(s);
                NuovaRiga();
            }

            ScriviTesto("----------------------------------------------------------------------------------------");
            NuovaRiga();
            s = "TOTALE";
            // "TOTALE" is padded to 47 so both totals line up with their columns. The 20 blanks
            // hold the first column when it is zero, which keeps the economy ending at 88.
            s += st.Substring(1, max - s.Length - 42);
            // A zero first total is replaced by 20 blanks.
            if (dNuovostanziamento != 0)
            {
                s += PtrNumToStringa.Numtrip(dNuovostanziamento, 20, 2, true);
            }
            else
            {
                s += "                    ";
            }

            // A zero economy total prints nothing after the space.
            s += " ";
            if (dEconomiaspesa != 0)
            {
                s += PtrNumToStringa.Numtrip(dEconomiaspesa, 20, 2, true);
            }

            ScriviTesto(s);
            NuovaRiga();
            ScriviTesto("----------------------------------------------------------------------------------------");
            NuovaRiga();
            // The net balance goes in the column of its sign. The two labels (44 and 45
            // characters) pad to 47 and 68, like the rows above.
            if ((dNuovostanziamento - dEconomiaspesa) > 0)
            {
                s = "STANZIAMENTO RISPETTO AL PROGETTO ORIGINARIO";
                s += st.Substring(1, max - s.Length - 42);
                s += PtrNumToStringa.Numtrip((dNuovostanziamento - dEconomiaspesa), 20, 2, true);
            }
            else
            {
                s = "ECONOMIA DI SPESA RISP.AL PROGETTO ORIGINARIO";
                s += st.Substring(1, max - s.Length - 20 - 1);
                s += PtrNumToStringa.Numtrip((dNuovostanziamento - dEconomiaspesa) * (-1), 20, 2, true);
            }

            AbilitaGrassetto();
            ScriviTesto(s);
            DisabilitaGrassetto();
            // The Courier font is closed before the data are released.
            DisabilitaFont();
            vect.DisposeDati();
        }

        /// <summary>
        /// Layout 79 wide: each label is padded to 57, then "€ " and a 20-character amount follow.
        /// The '=' line has 59 blanks, so it sits under the amount. The act amount is returned even
        /// when stampa is false.
        /// </summary>
        protected double StampaQuadroCalcoloAttoSottomissione(int prog, bool stampa)
        {
            string s, st;
            int max;
            double dRet;
            VectImportiGeneraliPerizia cPer = new VectImportiGeneraliPerizia();

            cPer.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            cPer.CaricaDatiDaFile();
            st = "                                                                                                                  ";
            if (stampa)
            {
                // Courier at 9 keeps the padded amounts aligned.
                AbilitaFont("Courier New", 9);
                max = 79;
                s = "Importo netto lavori della ";
                s += cPer.DatiPerizia[prog].Descrizione;
                s += st.Substring(1, max - s.Length - 20 - 2);
                s += "€ ";
                // Current total including the acts of submission.
                s += PtrNumToStringa.Numtrip(PtrLavoro.PtrFileDatiGeneraliLavoro.GetLavoriPiuAttoSottomissione(),
                    20, 2, true);
                ScriviTesto(s);
                NuovaRiga();

                // The first variant is compared with the contract, and later ones with the
                // previous variant.
                if (prog == 1)
                {
                    s = "Importo netto di contratto";
                }
                else
                {
                    s = "Importo netto lavori della ";
                    s += cPer.DatiPerizia[prog - 1].Descrizione;
                }

                s += st.Substring(1, max - s.Length - 20 - 2);
                s += "€ ";
                // GetImportoNettoPeriziaPrecedente supplies the figure for the comparison row.
                s += PtrNumToStringa.Numtrip(PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoNettoPeriziaPrecedente(),
                    20, 2, true);
                ScriviTesto(s);
                NuovaRiga();
                ScriviTesto("                                                           ====================");
                NuovaRiga();
                s = "IMPORTO DELL'ATTO DI SOTTOMISSIONE";
                s += st.Substring(1, max - s.Length - 20 - 2);
                s += "€ ";
                s += PtrNumToStringa.Numtrip(cPer.DatiPerizia[prog].ImportoAttoSottomissione, 20, 2, true);
                AbilitaGrassetto();
                ScriviTesto(s);
                DisabilitaGrassetto();
                DisabilitaFont();
            }

            // The act amount is read here as well, so it is returned even when stampa is false.
            dRet = cPer.DatiPerizia[prog].ImportoAttoSottomissione;
            cPer.DisposeDati();
            return dRet;
        }

        /// <summary>
        /// The first variant has no earlier contracts, so only a space is printed.
        /// </summary>
        protected void StampaElencoContrattiAggiuntiviConImporto(int prog)
        {
            if (prog == 1)
            {
                ScriviTesto(" ");
                return;
            }

            int i;
            string stringa, val;
            VectImportiGeneraliPerizia vect = new VectImportiGeneraliPerizia();
            vect.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            vect.CaricaDatiDaFile();
            // Variants 1 to prog-1, each under a "Perizia N.o i" line.
            for (i = 1; i < prog; i++)
            {
                stringa = "Perizia N.o ";
                stringa += i.ToString();
                ScriviTesto(stringa);
                NuovaRiga();
                // The wording depends on the sign of the stanziamento: an extra amount, a
                // reduction, or no change.
                if (vect.DatiPerizia[i].ImportoNuovoStanziamento > 0)
                {
                    // A positive stanziamento names the additional act and its extra amount.
                    stringa = "Atto aggiuntivo protocollo N. ";
                    stringa += PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroContratto(i);
                    stringa += " in data ";
                    stringa += PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataContratto(i).ToStringa;
                    stringa += " per l'importo suppletivo di € ";
                    val = PtrNumToStringa.Numtrip(vect.DatiPerizia[i].ImportoNuovoStanziamento,
                        20, 2, true);
                    stringa += val.Trim();
                    // Only variant 1 is compared with the main contract in the text.
                    if (i == 1)
                    {
                        stringa += " rispetto al contratto principale.";
                    }
                    else
                    {
                        stringa += "al netto del ribasso d'asta.";
                    }
                }
                else if (vect.DatiPerizia[i].ImportoNuovoStanziamento < 0)
                {
                    // A negative stanziamento is shown as positive, as the amount by which the
                    // variant was lower.
                    stringa = "Nessun atto di sottomissione è stato sottoscritto in quanto ";
                    stringa += " l'importo di perizia era inferiore di € ";
                    val = PtrNumToStringa.Numtrip(vect.DatiPerizia[i].ImportoNuovoStanziamento * -1,
                        20, 2, true);
                    stringa += val.Trim();
                    if (i == 1)
                    {
                        stringa += " rispetto al contratto principale.";
                    }
                    else
                    {
                        stringa += "al netto del ribasso d'asta.";
                    }
                }
                else if (vect.DatiPerizia[i].ImportoNuovoStanziamento == 0)
                {
                    stringa = "Nessun atto di sottomissione è stato sottoscritto in quanto ";
                    stringa += " l'importo di perizia non è variato.";
                }

                ScriviTesto(stringa);
                NuovaRiga();
            }

            vect.DisposeDati();
        }


        /// <summary>
        /// Variant i is shown with the tables of suffix i+1, and the last variant with the current
        /// tables. With 3 variants: i=1 uses "02", i=2 uses "03" and i=3 uses the current work.
        /// </summary>
        protected void StampaElencoContrattiAggiuntiviImportiTuttePerizie()
        {
            int i, max;
            string stringa, sImporto;
            double dImpoContratto = 0,
                dimpoLavori = 0,
                dimpoManoOpera = 0,
                dimpoSicu = 0;

            // With no variants, the notice is printed instead.
            if (PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotalePerizie() != 0)
            {
                VectImportiGeneraliPerizia vectPerizie = new VectImportiGeneraliPerizia();
                vectPerizie.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
                vectPerizie.CaricaDatiDaFile();
                max = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotalePerizie();
                for (i = 1; i <= max; i++)
                {
                    Lavoro perizia;
                    if (i < max)
                    {
                        // Suffix i+1 in two digits, so i=1 gives "02".
                        perizia = new Lavoro("_" + EstensioneNomeTabella.EXT_PERIZIA + (i + 1).ToString("D2"));
                    }
                    else
                    {
                        perizia = new Lavoro();
                    }

                    perizia.DatiPathLavoro = PtrLavoro.DatiPathLavoro;
                    // AllocaLavoro(true) here, where the single-table methods above pass false.
                    perizia.AllocaLavoro(true);
                    // Called only for the four ref amounts; printing is off.
                    StampaQuadroEconomicoSommePeriziaAttuale(i, perizia, false, false, ref dImpoContratto,
                        ref dimpoLavori, ref dimpoManoOpera, ref dimpoSicu);

                    perizia.DisposeDati();
                    perizia = null;
                    // The line joins the description, the approval act, its date and the four
                    // amounts from the call above.
                    stringa = "- ";
                    stringa += vectPerizie.DatiPerizia[i].Descrizione;
                    stringa += " approvata con ";
                    stringa += PtrLavoro.PtrFileDatiGeneraliLavoro.GetTipoAttoApprovazionePerizia(i);
                    stringa += " N. ";
                    stringa += PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroAttoApprovazionePerizia(i);
                    stringa += " in data ";
                    stringa += PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataAttoApprovazionePerizia(i);
                    stringa += " dell'importo di contratto € ";
                    sImporto = PtrNumToStringa.Numtrip(dImpoContratto, 20, 2, true);
                    stringa += sImporto.Trim();
                    stringa += " di cui € ";
                    sImporto = PtrNumToStringa.Numtrip(dimpoLavori, 20, 2, true);
                    stringa += sImporto.Trim();
                    stringa += " per lavori, €. ";
                    sImporto = PtrNumToStringa.Numtrip(dimpoManoOpera, 20, 2, true);
                    stringa += sImporto.Trim();
                    stringa += " per mano d'opera ed €. ";
                    sImporto = PtrNumToStringa.Numtrip(dimpoSicu, 20, 2, true);
                    stringa += sImporto.Trim();
                    stringa += " pe oneri di sicurezza";
                    ScriviTesto(stringa);
                    NuovaRiga();
                }

                vectPerizie.DisposeDati();
            }
            else
            {
                ScriviTesto("(Non è stata presentata alcuna perizia di variante )");
            }
        }

        /// <summary>
        /// A stored percentage is used as it is. Only when it is zero is the percentage derived as
        /// (1 - gross of the first variant / gross of the tender) × 100, rounded to 6 decimals. A
        /// tender of 200,000 and a variant of 180,000 give 10.000000. When a copy has no tables,
        /// the current tables stand in for it. A zero tender gross leaves the result at 0.
        /// </summary>
        protected double CalcoloPercentualeRibasso()
        {
            double dRet;
            double dLordoContratto;
            double dLordoPerizia;
            ValoreArrotondato dValore = new ValoreArrotondato();
            Lavoro cLav;

            // 6 decimals for the derived percentage.
            dValore.SetNumeroCifreDecimali(6);
            dRet = PtrLavoro.PtrFileDatiGeneraliLavoro.GetPercAuRibAsta();
            if (dRet == 0)
            {
                cLav = new Lavoro("_" + EstensioneNomeTabella.EXT_CMPAPPALTO);
                cLav.DatiPathLavoro = PtrLavoro.DatiPathLavoro;
                cLav.AllocaLavoro(false);
                // When the tender tables are missing, the current work is loaded instead.
                if (!cLav.IsExistsTabelle())
                {
                    cLav.DisposeDati();
                    cLav = new Lavoro();
                    cLav.DatiPathLavoro = PtrLavoro.DatiPathLavoro;
                    cLav.AllocaLavoro(true);
                }

                dLordoContratto = DatiLordiAppalto(cLav);
                // Released before cLav is reused for the first variant.
                cLav.DisposeDati();
                // Tables of the first variant (suffix 01).
                cLav = new Lavoro("_" + EstensioneNomeTabella.EXT_PERIZIA + (1).ToString("D2"));
                cLav.DatiPathLavoro = PtrLavoro.DatiPathLavoro;
                cLav.AllocaLavoro(false);
                if (!cLav.IsExistsTabelle())
                {
                    cLav.DisposeDati();
                    cLav = new Lavoro();
                    cLav.DatiPathLavoro = PtrLavoro.DatiPathLavoro;
                    cLav.AllocaLavoro(true);
                }

                dLordoPerizia = DatiLordiAppalto(cLav);
                if (dLordoContratto != 0)
                {
                    // The percentage is (1 - variant gross / tender gross) × 100.
                    dValore.Arrotonda(((1 - dLordoPerizia / dLordoContratto) * 100));
                    dRet = dValore.ValoreArrotondatoDouble;
                }

                cLav.DisposeDati();
                cLav = null;
            }

            return dRet;
        }

        /// <summary>
        /// Gross amount is the sum of the lump-sum, measured and time-and-materials totals of the
        /// computo.
        /// </summary>
        protected double DatiLordiAppalto(Lavoro ptrLav)
        {
            double dRet;
            CalcoloImportiComputoSicurezza cCalcoli = new CalcoloImportiComputoSicurezza();
            cCalcoli.PtrLavoro = ptrLav;
            // Elabora computes the computo totals that the next line reads.
            cCalcoli.Elabora(false, false, false);
            dRet = cCalcoli.TotaleAMisura + cCalcoli.TotaleACorpo + cCalcoli.TotaleInEconomia;
            cCalcoli.DisposeDati();
            return dRet;
        }

        /// <summary>
        /// Builds a cost table from the computo of ptrLav and prints it when stampa is true. The
        /// four ref outputs are set before the somme a disposizione are added, so impoContratto
        /// excludes them, while the returned total includes them. When origine is true, the
        /// percentage is not read from the work data.
        /// </summary>
        protected double StampaQuadroEconomicoSommePeriziaAttuale(int prog, Lavoro ptrLav, bool origine, bool stampa,
            ref double impoContratto,
            ref double impoLavori,
            ref double impoManoOpera,
            ref double impoSicu)
        {
            DatiSommeDoc dSom = new DatiSommeDoc();
            ValoreArrotondato dVal = new ValoreArrotondato();
            CalcoloImportiComputoSicurezza cCalcoli = new CalcoloImportiComputoSicurezza();

            dVal.SetNumeroCifreDecimali(2);
            cCalcoli.PtrLavoro = ptrLav;
            cCalcoli.Elabora(false, false, false);
            // Zero totals are not added, so they do not appear in the table.
            if (cCalcoli.TotaleAMisura != 0)
            {
                dSom.AddImportoLavori("Lavori a Misura", cCalcoli.TotaleAMisura);
            }

            if (cCalcoli.TotaleACorpo != 0)
            {
                dSom.AddImportoLavori("Lavori a Corpo", cCalcoli.TotaleACorpo);
            }

            if (cCalcoli.TotaleInEconomia != 0)
            {
                dSom.AddImportoLavori("Lavori in Economia", cCalcoli.TotaleInEconomia);
            }

            if (cCalcoli.TotaleManoOperaAMisura != 0)
            {
                dSom.AddImportoManoOpera("Mano d'Opera per Lavori a Misura", cCalcoli.TotaleManoOperaAMisura);
            }

            if (cCalcoli.TotaleManoOperaACorpo != 0)
            {
                dSom.AddImportoManoOpera("Mano d'Opera per Lavori a Corpo", cCalcoli.TotaleManoOperaACorpo);
            }

            if (cCalcoli.TotaleManoOperaInEconomia != 0)
            {
                dSom.AddImportoManoOpera("Mano d'Opera per Lavori in Economia", cCalcoli.TotaleManoOperaInEconomia);
            }

            // Labour and works totals are formed before the discount uses them.
            dSom.TotaleManoOpera();
            dSom.TotaleLavori();
            if (!origine)
            {
                dSom.PercentualeAuRibAsta = PtrLavoro.PtrFileDatiGeneraliLavoro.GetPercAuRibAsta();
            }

            // The discount is gross × percentage / 100, rounded to 2 decimals, and added to the
            // gross: 100,000 at -12.5 gives -12,500.00 and a net of 87,500.00. With labour
            // scorporata, labour is part of the base.
            if (dSom.PercentualeAuRibAsta != 0)
            {
                // The scorporata flag is read from PtrLavoro, not from ptrLav.
                if (!PtrLavoro.AumentoRibassoAstaMOperaScorporata)
                {
                    dVal.Arrotonda(dSom.TotaleImportoLavori * dSom.PercentualeAuRibAsta / 100);
                }
                else
                {
                    dVal.Arrotonda((dSom.TotaleImportoLavori + dSom.TotaleImportoManoOpera) * dSom.PercentualeAuRibAsta / 100);
                }

                dSom.ImportoAuRibAsta = dVal.ValoreArrotondatoDouble;
            }

            // TotaleNettoLavori is derived here, while StampaQuadroEconomicoAttuale reads it from
            // the work data.
            dSom.TotaleNettoLavori = dSom.TotaleImportoLavori + dSom.ImportoAuRibAsta;
            if (cCalcoli.TotaleSicurezzaAMisura != 0)
            {
                dSom.AddOneriSicurezza("Oneri Sicurezza per i Lavori a Misura", cCalcoli.TotaleSicurezzaAMisura);
            }

            if (cCalcoli.TotaleSicurezzaACorpo != 0)
            {
                dSom.AddOneriSicurezza("Oneri Sicurezza per i Lavori a Corpo", cCalcoli.TotaleSicurezzaACorpo);
            }

            if (cCalcoli.TotaleSicurezzaInEconomia != 0)
            {
                dSom.AddOneriSicurezza("Oneri Sicurezza per i Lavori in Economia", cCalcoli.TotaleSicurezzaInEconomia);
            }

            dSom.TotaleOneriSicurezza();
            dSom.TotaleContratto();
            dSom.DescrizioneTotaleNettoLavori = "IMPORTO TOTALE DEI LAVORI";
            impoContratto = dSom.ImportoContratto;
            impoLavori = dSom.TotaleImportoLavori;
            impoManoOpera = dSom.TotaleImportoManoOpera;
            impoSicu = dSom.TotaleImportoOneriSicurezza;
            DataTable dt = new DataTable();
            // The somme a disposizione are read from PtrLavoro, not from ptrLav.
            PtrLavoro.PtrFileSommeDisposizioneComputo.ElencoSomme(dt);
            foreach (DataRow row in dt.Rows)
            {
                // Zero somme are skipped.
                if (Convert.ToDouble(row["Importo3"]) != 0)
                {
                    dSom.AddSommeDisposizione(row["Descrizione"].ToString(), Convert.ToDouble(row["Importo3"]));
                }
            }

            dt.Dispose();
            dt = null;
            // Adds the somme to the works to form TotaleLavoriSommeDisposizione, the returned
            // value.
            dSom.TotaleSommeELavori();
            double dRet = dSom.TotaleLavoriSommeDisposizione;
            if (stampa)
            {
                // An empty dtMod is enough, because StampaSommeDisposizione reads it only when
                // acts are listed, and false is passed here.
                TsCsDate dtMod = new TsCsDate();
                StampaSommeDisposizione(dSom, false, dtMod, PtrLavoro.PtrFileDatiGeneraliLavoro);
            }

            cCalcoli.DisposeDati();
            return dRet;
        }

        /// <summary>
        /// Variant i is shown with the tables of suffix i+1. The first form has no earlier variant,
        /// so it prints a space.
        /// </summary>
        protected void StampaElencoQuadriEconomiciPeriziePrecedenti(int prog)
        {
            if (prog == 1)
            {
                ScriviTesto(" ");
                return;
            }
            Lavoro perizia = null;
            string stringa, sImporto;
            double dImporto;
            double d = 0;
            VectImportiGeneraliPerizia vect = new VectImportiGeneraliPerizia();
            vect.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            vect.CaricaDatiDaFile();
            // Variants 1 to prog-1.
            for (int i = 1; i < prog; i++)
            {
                NuovaRiga();
                AbilitaGrassetto();
                // A bold "2. " heads each item.
                ScriviTesto("2. ");
                DisabilitaGrassetto();
                stringa = i.ToString();
                stringa += "° ";
                stringa += vect.DatiPerizia[i].Descrizione;
                stringa += " dell'importo di € ";
                perizia = new Lavoro("_" + EstensioneNomeTabella.EXT_PERIZIA + (i + 1).ToString("D2"));
                perizia.DatiPathLavoro = PtrLavoro.DatiPathLavoro;
                perizia.AllocaLavoro(true);
                // stampa false reads only the total for the sentence. The called method does not
                // read its prog argument.
                dImporto = StampaQuadroEconomicoSommePeriziaAttuale(NumeroProgressivoModulo, perizia, false, false, ref d, ref d, ref d, ref d);
                sImporto = PtrNumToStringa.Numtrip(dImporto, 20, 2, true);
                stringa += sImporto.Trim();
                stringa += " di cui € ";
                // The works and safety parts come from PtrLavoro's work data, and the total before
                // them comes from the tables of suffix i+1.
                sImporto = PtrNumToStringa.Numtrip(PtrLavoro.PtrFileDatiGeneraliLavoro.GetLavoriPiuAttoSottomissione() -
                    PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoSicurezzaPerizia(), 20, 2, true);
                stringa += sImporto.Trim();
                stringa += " per lavori a base d'asta e € ";
                sImporto = PtrNumToStringa.Numtrip(PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoSicurezzaPerizia(),
                    20, 2, true);
                stringa += sImporto.Trim();
                stringa += " per oneri di sicurezza per un totale di € ";
                sImporto = PtrNumToStringa.Numtrip(PtrLavoro.PtrFileDatiGeneraliLavoro.GetLavoriPiuAttoSottomissione(),
                    20, 2, true);
                stringa += sImporto.Trim();
                // The wording depends on whether accounting uses unit prices.
                if (PtrLavoro.PtrFileDatiGeneraliLavoro.GetContabilitaPrezziUnitari())
                {
                    stringa += " su offerta prezzi ";
                }
                else
                {
                    stringa += " al netto del ribasso d'asta";
                }

                stringa += " approvata con delibera N. ";
                stringa += PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroContratto(i);
                stringa += " in data ";
                stringa += PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataContratto(i).ToStringa;
                stringa += ".";
                ScriviTesto(stringa);
                NuovaRiga();
                NuovaRiga();
                ScriviTesto("    Il quadro economico risulta essere:");
                NuovaRiga();
                NuovaRiga();

                // Second call on the same tables, this time printing the table under the heading.
                StampaQuadroEconomicoSommePeriziaAttuale(NumeroProgressivoModulo, perizia, false, true, ref d, ref d, ref d, ref d);

                perizia.DisposeDati();
                perizia = null;
            }

            vect.DisposeDati();
        }

        /// <summary>
        /// Prints a heading and table for every variant, each from the tables of suffix i+1, and
        /// the last variant from the current tables.
        /// Without variants two blanks are printed.
        /// </summary>
        protected void StampaElencoQuadriEconomiciPerizie()
        {
            string stringa;
            int i, max;
            double d = 0;
            if (PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotalePerizie() != 0)
            {
                VectImportiGeneraliPerizia vect = new VectImportiGeneraliPerizia();
                vect.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
                vect.CaricaDatiDaFile();
                max = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotalePerizie();
                Lavoro perizia = null;
                for (i = 1; i <= max; i++)
                {
                    NuovaRiga();
                    AbilitaGrassetto();
                    // Bold heading of the form "i - <description>".
                    stringa = i.ToString();
                    stringa += " - ";
                    stringa += vect.DatiPerizia[i].Descrizione;
                    ScriviTesto(stringa);
                    DisabilitaGrassetto();
                    NuovaRiga();
                    if (i < max)
                    {
                        perizia = new Lavoro("_" + EstensioneNomeTabella.EXT_PERIZIA + (i + 1).ToString("D2"));
                    }
                    else
                    {
                        perizia = new Lavoro();
                    }

                    perizia.DatiPathLavoro = PtrLavoro.DatiPathLavoro;
                    perizia.AllocaLavoro(true);
                    // The table is printed for each variant, and the ref outputs are discarded.
                    StampaQuadroEconomicoSommePeriziaAttuale(NumeroProgressivoModulo, perizia,
                        false, true, ref d, ref d, ref d, ref d);

                    perizia.DisposeDati();
                    perizia = null;
                }

                vect.DisposeDati();
            }
            else
            {
                ScriviTesto("  ");
            }
        }

        /// <summary>
        /// prog is the index of the suspension this verbale resumes. Suspensions 1 to prog-1 are
        /// listed, and extensions only when dated strictly before its start. Index 0 is never read,
        /// and the extension loops stop at Count - 1.
        /// </summary>
        protected void StampaElencoCronologiaSospRipreseProrogheLavoriVerbaleRipresa(int prog)
        {
            int i;
            bool flag;
            TsCsDate dtVerb = new TsCsDate();
            string stringa;
            VettoreDataSospensioneRipresaLavori cVettSospRipre = new VettoreDataSospensioneRipresaLavori();
            VettoreProroghe cVettPro = new VettoreProroghe();
            VettoreProroghePerizia cVettPer = new VettoreProroghePerizia();

            cVettSospRipre.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            cVettSospRipre.CaricaDateSospensioneRipresaLavori();

            cVettPro.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            cVettPro.CaricaProroghe();

            cVettPer.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            cVettPer.CaricaProroghePerizia();

            // Index prog has no bound test, so prog must be a valid index. Its start date is the
            // cut-off for both extension lists.
            dtVerb.Set(cVettSospRipre.DatiSospRipre[prog].DataSospensioneLavori);
            flag = false;
            // Suspensions before this one, skipping rows without a date.
            for (i = 1; i < prog; i++)
            {
                if (!cVettSospRipre.DatiSospRipre[i].DataSospensioneLavori.IsEmpty())
                {
                    stringa = "- Lavori sospesi in data ";
                    stringa += cVettSospRipre.DatiSospRipre[i].DataSospensioneLavori.ToStringa;
                    stringa += " e ripresi in data ";
                    stringa += cVettSospRipre.DatiSospRipre[i].DataRipresaLavori.ToStringa;
                    stringa += " per gg. ";
                    stringa += cVettSospRipre.DatiSospRipre[i].NumeroGiorniSospesi.ToString();
                    ScriviTesto(stringa);
                    NuovaRiga();
                    flag = true;
                }
            }

            // Ordinary extensions from index 1.
            for (i = 1; i <= cVettPro.DatiSospRipre.Count - 1; i++)
            {
                if (!cVettPro.DatiSospRipre[i].DataSospensioneLavori.IsEmpty())
                {
                    // Strictly before the cut-off, so an extension on the same day is not listed.
                    if (cVettPro.DatiSospRipre[i].DataSospensioneLavori < dtVerb)
                    {
                        stringa = "- Lavori prorogati in data ";
                        stringa += cVettPro.DatiSospRipre[i].DataSospensioneLavori.ToStringa;
                        stringa += " per gg. ";
                        stringa += cVettPro.DatiSospRipre[i].NumeroGiorniSospesi.ToString();
                        ScriviTesto(stringa);
                        NuovaRiga();
                        flag = true;
                    }
                }
            }

            for (i = 1; i <= cVettPer.DatiSospRipre.Count - 1; i++)
            {
                if (!cVettPer.DatiSospRipre[i].DataSospensioneLavori.IsEmpty())
                {
                    if (cVettPer.DatiSospRipre[i].DataSospensioneLavori < dtVerb)
                    {
                        stringa = "- Lavori prorogati per Atto di Sottomissione in data ";
                        stringa += cVettPer.DatiSospRipre[i].DataSospensioneLavori.ToStringa;
                        stringa += " per gg. ";
                        stringa += cVettPer.DatiSospRipre[i].NumeroGiorniSospesi.ToString();
                        ScriviTesto(stringa);
                        NuovaRiga();
                        flag = true;
                    }
                }
            }

            if (!flag)
            {
                ScriviTesto(" ");
            }

        }

        /// <summary>
        /// The position i in the list is used as the verbale number when counting its articles.
        /// </summary>
        protected void StampaElencoVerbaliNuoviPrezzi()
        {
            FilesComWin.FileDatiVerbaliNewPrezzi cFile = PtrLavoro.PtrFileDatiVerbaliNewPrezzi;
            string stringa;
            int i;
            List<FilesComWin.DatiFileDatiVerbaliNewPrezzi> vect = new List<FilesComWin.DatiFileDatiVerbaliNewPrezzi>();
            // ElencoDati fills vect with every verbale record.
            cFile.ElencoDati(vect);
            i = 0;
            foreach (FilesComWin.DatiFileDatiVerbaliNewPrezzi verbale in vect)
            {
                i++;
                stringa = "In data ";
                // DataVerbale is already text and is inserted as stored.
                stringa += verbale.DataVerbale;
                stringa += " n. ";
                stringa += verbale.NumeroRepertorio;
                stringa += " di repertorio, con il quale sono stati concordati n. ";
                // Number of articles counted for verbale i.
                stringa += (NumeroNewPrezziVerbale(i)).ToString();
                stringa += " nuovi prezzi.";
                if (i > 1)
                {
                    NuovaRiga();
                }

                ScriviTesto(stringa);
            }

            if (i == 0)
            {
                ScriviTesto(" ");
            }
        }

        /// <summary>
        /// Number of new-price articles recorded for verbale prog.
        /// </summary>
        protected int NumeroNewPrezziVerbale(int prog)
        {
            int nRet;
            DataTable dt;

            dt = new DataTable();
            // Fills dt with the articles of verbale prog, and the row count is the result.
            PtrLavoro.PtrMagazzino.PtrFileDt5Cla.ElencoArticoliPerStampaNuoviPrezzi(dt, prog);
            nRet = dt.Rows.Count;
            dt.Dispose();
            dt = null;
            return nRet;
        }

        /// <summary>
        /// Issued certificates plus the advance.
        /// </summary>
        protected double StampaSommaCertificaPagamentoAnticipazione(bool stampa = true)
        {
            int i, max;
            double imposal;
            VettoreDatiSal cVettSal = new VettoreDatiSal();

            cVettSal.PtrLavoro = PtrLavoro;
            // The SAL vector is loaded from file before VettoreSal is indexed.
            cVettSal.CaricaSalDaFile();
            max = NumeroCertificatiPagamentoEmessi();
            imposal = 0;
            // Three certificates of 20,000 plus a 10,000 advance give 70,000.
            for (i = 1; i <= max; i++)
            {
                imposal += cVettSal.VettoreSal[i].ImportoCertificato;
            }

            imposal += PtrLavoro.PtrFileDatiGeneraliLavoro.GetImpoAnticipazione();
            if (stampa)
            {
                InserisciImporto(imposal);
            }

            return imposal;
        }

        /// <summary>
        /// Same comparison as DescrizioneUltimazioneLavoriStatoFinale, without the penalty. On or
        /// before the extended deadline it writes "in tempo utile.", and later it writes the number
        /// of days late.
        /// </summary>
        protected void StampaDescrizioneTempoUtileFineLavori()
        {
            TsCsDate dtScad = new TsCsDate();
            TsCsDate dtUlt = new TsCsDate();
            TsCsDate dtDum = new TsCsDate();
            string stringa;
            int nGg;

            dtDum.Set("31/12/2999");
            // The extended deadline with every event counted, computed without writing.
            dtScad.Set(CalcoloNewDataFineLavori(dtDum, false));
            dtUlt.Set(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataUltimazioneEffettivaLavori());
            if (dtUlt.IsDataCorrect)
            {
                if (dtUlt <= dtScad)
                {
                    ScriviTesto("in tempo utile.");
                }
                else
                {
                    stringa = "oltre il tempo contrattuale per giorni ";
                    nGg = (dtUlt.ToDateTime - dtScad.ToDateTime).Days;
                    if (nGg < 0) { nGg *= -1; }
                    stringa += nGg.ToString();
                    stringa += ".";
                    ScriviTesto(stringa);
                }
            }
            else
            {
                ScriviTesto("[ MANCA LA DATA DI ULTIMAZIONE LAVORI ]");
            }
        }

        /// <summary>
        /// Effective end plus 90 days. Dots are printed when the end is missing.
        /// </summary>
        protected void StampaDataMassimaCertificatoCollaudo()
        {
            if (!PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataUltimazioneEffettivaLavori().IsEmpty())
            {
                TsCsDate dt = new TsCsDate();
                dt.Set(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataUltimazioneEffettivaLavori());
                // Adding an int moves the date by that many days.
                dt = dt + 90;
                ScriviTesto(dt.ToStringa);
            }
            else
            {
                ScriviTesto("...............");
            }
        }

        /// <summary>
        /// Effective end plus 180 days. Dots are printed when the end is missing.
        /// </summary>
        protected void StampaDataMassimaCollaudo()
        {
            if (!PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataUltimazioneEffettivaLavori().IsEmpty())
            {
                TsCsDate dt = new TsCsDate();
                dt.Set(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataUltimazioneEffettivaLavori());
                dt = dt + 180;
                ScriviTesto(dt.ToStringa);
            }
            else
            {
                ScriviTesto("...............");
            }
        }

        /// <summary>
        /// Layout 80 wide: each label is padded to 60, then "€ " and an 18-character amount end at
        /// column 80. The '=' lines are 62 blanks plus 18 signs. The balance is the net SAL minus
        /// the advance and all issued certificates: 120,000 - 10,000 - 80,000 leaves 30,000.
        /// </summary>
        protected void StampaQuadroSalFinale()
        {
            string s, st;
            int i, max, nIntero;
            double dSomma, dPagamenti;
            VettoreDatiSal cVettSal = new VettoreDatiSal();

            cVettSal.PtrLavoro = PtrLavoro;
            // The two halves make a long run of blanks from which the padding is cut.
            st = "                                                                  ";
            st += "                                                                  ";
            nIntero = 80;

            AbilitaFont("Courier New", 9);
            dPagamenti = 0;
            s = "Importo netto dei lavori ";
            s += st.Substring(1, (nIntero - s.Length - 18 - 2));
            s += "€ ";
            s += PtrNumToStringa.Numtrip(ImportoNettoSalAttuale(), 18, 2, true);
            ScriviTesto(s);
            NuovaRiga();
            NuovaRiga();
            ScriviTesto("Da cui detraendo:");
            NuovaRiga();
            // dSomma holds the net SAL, and dPagamenti gathers the deductions.
            dSomma = ImportoNettoSalAttuale();
            if (PtrLavoro.PtrFileDatiGeneraliLavoro.GetImpoAnticipazione() != 0)
            {
                // The advance is listed and deducted only when its payment date is set.
                if (PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataPagAnticipazione().IsEmpty())
                {
                    s = "Acconto";
                }
                else
                {
                    s = "Acconto pagato in data ";
                    s += PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataPagAnticipazione().ToStringa;
                    s += st.Substring(1, (nIntero - s.Length - 18 - 2));
                    s += "€ ";
                    s += PtrNumToStringa.Numtrip(PtrLavoro.PtrFileDatiGeneraliLavoro.GetImpoAnticipazione(), 18, 2, true);
                    // The deductions start with the advance.
                    dPagamenti = PtrLavoro.PtrFileDatiGeneraliLavoro.GetImpoAnticipazione();
                    ScriviTesto(s);
                    NuovaRiga();
                }
            }

            // Certificates 1 to the issued count. A count of 0 or below lists none.
            max = NumeroCertificatiPagamentoEmessi();
            cVettSal.CaricaSalDaFile();
            for (i = 1; i <= max; i++)
            {
                s = i.ToString();
                s += ") In data ";
                s += cVettSal.VettoreSal[i].DataCertificato.ToStringa;
                s += st.Substring(1, (nIntero - s.Length - 18 - 2));
                s += "€ ";
                s += PtrNumToStringa.Numtrip(cVettSal.VettoreSal[i].ImportoCertificato, 18, 2, true);
                dPagamenti += cVettSal.VettoreSal[i].ImportoCertificato;
                ScriviTesto(s);
                NuovaRiga();
            }

            s = st.Substring(1, nIntero - 18);
            s += "==================";
            ScriviTesto(s);
            NuovaRiga();
            s = "Sommano i pagamenti";
            s += st.Substring(1, (nIntero - s.Length - 18 - 2));
            s += "€ ";
            s += PtrNumToStringa.Numtrip(dPagamenti, 18, 2, true);
            ScriviTesto(s);
            NuovaRiga();
            s = st.Substring(1, (nIntero - 18));
            s += "==================";
            ScriviTesto(s);
            NuovaRiga();
            s = "Resta a credito dell'Impresa";
            s += st.Substring(1, (nIntero - s.Length - 18 - 2));
            s += "€ ";
            s += PtrNumToStringa.Numtrip(dSomma - dPagamenti, 18, 2, true);
            AbilitaGrassetto();
            ScriviTesto(s);
            DisabilitaGrassetto();
            // The font is reset before the final line break.
            DisabilitaFont();
            NuovaRiga();
        }

        /// <summary>
        /// Layout 89 wide with 18-character amounts. Returns the authorized sum, which is the
        /// current contract plus every act of submission. The economy is that sum minus the net
        /// SAL: 100,000 + 15,000 - 110,000 = 5,000. With stampa false nothing is written, but the
        /// value is still returned.
        /// </summary>
        protected double StampaQuadroFinaleSoloLavori(bool stampa = true)
        {
            int i, max, nIntero;
            double dSomma;
            double dPreced;
            string s, st;
            TsCsDate dtAtto = new TsCsDate();
            VectImportiGeneraliPerizia cPer = new VectImportiGeneraliPerizia();

            cPer.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            // dtAtto is a new, empty date passed as the cut-off for acts, and the cost table is
            // printed only when stampa is true.
            dSomma = StampaQuadroEconomicoAttuale(PtrLavoro.PtrFileDatiGeneraliLavoro, dtAtto, stampa);
            nIntero = 89;
            st = "                                                                  ";
            st += "                                                                  ";
            cPer.CaricaDatiDaFile();
            max = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotalePerizie();
            dPreced = 0;
            // Each variant's act adds to dPreced, and its line is printed only with stampa.
            for (i = 1; i <= max; i++)
            {
                dPreced += cPer.DatiPerizia[i].ImportoAttoSottomissione;
                s = cPer.DatiPerizia[i].Descrizione;
                s += st.Substring(1, (nIntero - s.Length - 18 - 2));
                s += "€ ";
                s += PtrNumToStringa.Numtrip(cPer.DatiPerizia[i].ImportoAttoSottomissione, 18, 2, true);
                if (stampa)
                {
                    ScriviTesto(s);
                    NuovaRiga();
                }
            }

            // The acts block and its totals appear only when at least one act has an amount.
            if (dPreced != 0)
            {
                s = st.Substring(1, (nIntero - 18));
                s += "==================";
                if (stampa)
                {
                    ScriviTesto(s);
                    NuovaRiga();
                }

                s = "Importo totale Atti di Sottomissione";
                s += st.Substring(1, (nIntero - s.Length - 18 - 2));
                s += "€ ";
                s += PtrNumToStringa.Numtrip(dPreced, 18, 2, true);
                if (stampa)
                {
                    ScriviTesto(s);
                    NuovaRiga();
                }

                s = st.Substring(1, (nIntero - 18));
                s += "==================";
                if (stampa)
                {
                    ScriviTesto(s);
                    NuovaRiga();
                }

                s = "IMPORTO TOTALE NUOVO CONTRATTO";
                s += st.Substring(1, (nIntero - s.Length - 18 - 2));
                s += "€ ";
                // The new contract total is dSomma + dPreced.
                s += PtrNumToStringa.Numtrip((dSomma + dPreced), 18, 2, true);
                if (stampa)
                {
                    AbilitaGrassetto();
                    ScriviTesto(s);
                    NuovaRiga();
                    DisabilitaGrassetto();
                }
            }

            s = "Spese effettuate per lavori e sicurezza";
            s += st.Substring(1, (nIntero - s.Length - 18 - 2));
            s += "€ ";
            s += PtrNumToStringa.Numtrip(ImportoNettoSalAttuale(), 18, 2, true);
            if (stampa)
            {
                ScriviTesto(s);
                NuovaRiga();
            }

            s = st.Substring(1, (nIntero - 18));
            s += "==================";
            if (stampa)
            {
                ScriviTesto(s);
                NuovaRiga();
            }

            s = "Economia di spesa";
            s += st.Substring(1, (nIntero - s.Length - 18 - 2));
            s += "€ ";
            s += PtrNumToStringa.Numtrip((dSomma + dPreced - ImportoNettoSalAttuale()), 18, 2, true);
            if (stampa)
            {
                ScriviTesto(s);
                NuovaRiga();
            }

            cPer.DisposeDati();
            return dSomma + dPreced;
        }

        /// <summary>
        /// Same penalty rule as DescrizioneUltimazioneLavoriStatoFinale. Returns 0 when the work
        /// finished on time or the end date is invalid.
        /// </summary>
        protected double StampaImportoPenale()
        {
            TsCsDate dtUltimazione = new TsCsDate();
            TsCsDate dtScadenza = new TsCsDate();
            TsCsDate dtDum = new TsCsDate();
            int nGiorni;
            double _retVal;
            ValoreArrotondato _cVal = new ValoreArrotondato();

            _cVal.SetNumeroCifreDecimali(2);
            // dtDum holds the effective end.
            dtDum = PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataUltimazioneEffettivaLavori();
            dtScadenza.Set("31/12/2999");
            // The extended deadline with every event counted, computed without writing.
            dtUltimazione.Set(CalcoloNewDataFineLavori(dtScadenza, false));
            _retVal = 0;
            // Only a valid end date after the deadline gives a penalty.
            if (dtDum.IsDataCorrect && (dtDum > dtUltimazione))
            {
                nGiorni = (dtDum.ToDateTime - dtUltimazione.ToDateTime).Days;
                if (nGiorni < 0)
                {
                    nGiorni = nGiorni * (-1);
                }

                if (PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoPenale() != 0)
                {
                    // With a fixed daily amount: 200 × 5 days = 1,000.00.
                    _cVal.Arrotonda(PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoPenale() * nGiorni);
                    _retVal = _cVal.ValoreArrotondatoDouble;
                }
                else
                {
                    // The daily rate comes from the percentage and is rounded, then multiplied by
                    // the days.
                    _cVal.Arrotonda(PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoContratto() * PtrLavoro.PtrFileDatiGeneraliLavoro.GetPercentualePenale() / 100);
                    _cVal.Arrotonda(_cVal.ValoreArrotondatoDouble * nGiorni);
                    _retVal = _cVal.ValoreArrotondatoDouble;
                }
            }

            return _retVal;
        }

        /// <summary>
        /// Days past the extended deadline. Returns 0 when the work is not late or the end date is
        /// invalid.
        /// </summary>
        protected int StampaGiorniRitardoFineLavori(bool stampa = true)
        {
            TsCsDate dtUltimazione = new TsCsDate();
            TsCsDate dtScadenza = new TsCsDate();
            TsCsDate dtDum = new TsCsDate();
            int nGiorni;

            dtDum.Set(PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataUltimazioneEffettivaLavori());
            dtScadenza.Set("31/12/2999");
            // stampa false computes the deadline without writing it.
            dtUltimazione = CalcoloNewDataFineLavori(dtScadenza, false);
            nGiorni = 0;
            if (dtDum.IsDataCorrect && (dtDum > dtUltimazione))
            {
                nGiorni = (dtDum.ToDateTime - dtUltimazione.ToDateTime).Days;
                if (nGiorni < 0)
                {
                    nGiorni = nGiorni * (-1);
                }
            }

            if (stampa)
            {
                ScriviTesto(nGiorni.ToString());
            }

            return nGiorni;
        }


        /// <summary>
        /// Only acts with a non-zero cauzione are listed. s stays empty when there are none, and
        /// then the notice is printed.
        /// </summary>
        protected void StampaElencoCauzioniAttiSottomissione()
        {
            int i, imax;
            string s = "";

            imax = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotalePerizie();
            for (i = 1; i <= imax; i++)
            {
                // Acts with a zero cauzione are skipped.
                if (PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoCauzione(i) != 0)
                {
                    s = "Atto di sottomissione n.o ";
                    s += i.ToString();
                    s += " - Contratto in data ";
                    s += PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataContratto(i).ToStringa;
                    s += " N.o ";
                    s += PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroContratto(i);
                    s += " di repertorio registrato il ";
                    s += PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataRegistrContr(i).ToStringa;
                    s += " a ";
                    s += PtrLavoro.PtrFileDatiGeneraliLavoro.GetLocRegistrContr(i);
                    s += ", cauzione versata per un importo di € ";
                    s += PtrNumToStringa.Numtrip(PtrLavoro.PtrFileDatiGeneraliLavoro.GetImportoCauzione(i), 18, 2, true);
                    s += ", la polizza ";
                    s += PtrLavoro.PtrFileDatiGeneraliLavoro.GetTipoNumeroDataCauzione(i);
                    s += " alla ";
                    s += PtrLavoro.PtrFileDatiGeneraliLavoro.GetNomeDittaStipulaPolizzaCauzione(i);
                    ScriviTesto(s);
                    NuovaRiga();
                }
            }

            if (string.IsNullOrEmpty(s))
            {
                ScriviTesto("Nessuna cauzione richiesta per atto di sottomissione.");
                NuovaRiga();
            }
        }

        /// <summary>
        /// Stops at the first record with an empty Stringa[0], so later records are not read.
        /// Fields appear in the order 2, 3, 4, 1, 0.
        /// </summary>
        protected void StampaElencoIncarichi()
        {
            string s = "";
            FilesComWin.FileElencoIncarichi cFile = PtrLavoro.PtrFileElencoIncarichi;
            List<FilesComWin.DatiFileElencoIncarichi> vect = new List<FilesComWin.DatiFileElencoIncarichi>();
            cFile.ElencoDati(vect);
            // Records are read in the order that ElencoDati returns them.
            foreach (FilesComWin.DatiFileElencoIncarichi incarico in vect)
            {
                if (string.IsNullOrEmpty(incarico.Stringa[0]))
                {
                    break;
                }
                else
                {
                    s = "- con ";
                    s += incarico.Stringa[2];
                    s += " N. ";
                    s += incarico.Stringa[3];
                    s += " in data ";
                    s += incarico.Stringa[4];
                    s += " l’incarico di ";
                    s += incarico.Stringa[1];
                    s += " allo ";
                    s += incarico.Stringa[0];
                    ScriviTesto(s);
                    NuovaRiga();
                }
            }

            if (string.IsNullOrEmpty(s))
            {
                ScriviTesto(" ");
                NuovaRiga();
            }
        }

        /// <summary>
        /// Zero articles prints dots instead of 0.
        /// </summary>
        protected void StampaNoArticoliNuoviPrezzi()
        {
            int nn;

            // -1 is passed as the verbale number to NumeroNewPrezziVerbale.
            nn = NumeroNewPrezziVerbale(-1);
            if (nn == 0)
            {
                ScriviTesto("......");
            }
            else
            {
                ScriviTesto(nn.ToString());
            }
        }

        /// <summary>
        /// Finds the last verbale, in list order, dated on or before this variant and not before
        /// the previous one, and reads its reference variant. The articles of verbali 1 up to that
        /// reference are then summed: a reference of 3 adds the counts of verbali 1, 2 and 3.
        /// Variant 1 has no lower bound.
        /// </summary>
        protected void StampaNoArticoliNuoviPrezziPerizia(int nProgrModulo)
        {
            int nTot = 0;
            TsCsDate dtNewPrezzo = new TsCsDate();
            TsCsDate dtPerizia = new TsCsDate();
            TsCsDate dtPeriziaPrec = new TsCsDate();

            dtPerizia.Set(DataPerizia(nProgrModulo));
            if (nProgrModulo > 1)
            {
                // Date of the previous variant, used as the lower bound.
                dtPeriziaPrec.Set(DataPerizia(nProgrModulo - 1));
            }

            if (!dtPerizia.IsEmpty())
            {
                FilesComWin.FileDatiVerbaliNewPrezzi fileVer = PtrLavoro.PtrFileDatiVerbaliNewPrezzi;
                List<FilesComWin.DatiFileDatiVerbaliNewPrezzi> classe = new List<FilesComWin.DatiFileDatiVerbaliNewPrezzi>();
                fileVer.ElencoDati(classe);
                int nProgPerRiferimento = 0;
                foreach (FilesComWin.DatiFileDatiVerbaliNewPrezzi rigoNpdati in classe)
                {
                    // Verbali without a date are skipped.
                    if (!string.IsNullOrEmpty(rigoNpdati.DataVerbale))
                    {
                        dtNewPrezzo.Set(rigoNpdati.DataVerbale);
                        if (dtNewPrezzo <= dtPerizia)
                        {
                            // Without a previous variant date there is no lower bound. Otherwise
                            // the verbale must not fall before that date.
                            if (dtPeriziaPrec.IsEmpty() || (!dtPeriziaPrec.IsEmpty() && dtNewPrezzo >= dtPeriziaPrec))
                            {
                                // Each match overwrites the reference, so the last match in list
                                // order wins.
                                nProgPerRiferimento = rigoNpdati.NumeroPeriziaRiferimento;
                            }
                        }
                    }
                }

                if (nProgPerRiferimento != 0)
                {
                    // Verbali 1 to the reference are counted.
                    for (int i = 1; i <= nProgPerRiferimento; i++)
                    {
                        nTot = nTot + NumeroNewPrezziVerbale(i);
                    }
                }
            }

            if (nTot == 0)
            {
                ScriviTesto("......");
            }
            else
            {
                ScriviTesto(nTot.ToString());
            }
        }

        /// <summary>
        /// Subcontracts up to the date of variant nProgModulo. An empty date from DataPerizia lists
        /// them all.
        /// </summary>
        protected void StampaElencoSubappaltiPeriziaPrecedente(int nProgModulo)
        {
            TsCsDate dt = new TsCsDate();
            dt.Set(DataPerizia(nProgModulo));
            StampaElencoSubappalti(dt);
        }

        /// <summary>
        /// Stops at the first record with an empty Stringa[4]. Records dated after dataPerizia are
        /// skipped, and an empty dataPerizia lists them all.
        /// </summary>
        protected void StampaElencoSubappalti(TsCsDate dataPerizia)
        {
            bool flag;
            string stringa = "";
            FilesComWin.FileElencoSubappalti cFile = PtrLavoro.PtrFileElencoSubappalti;
            List<FilesComWin.DatiFileElencoSubappalti> classe = new List<FilesComWin.DatiFileElencoSubappalti>();
            cFile.ElencoDati(classe);
            foreach (FilesComWin.DatiFileElencoSubappalti sub in classe)
            {
                if (string.IsNullOrEmpty(sub.Stringa[4]))
                {
                    break;
                }
                else
                {
                    flag = false;
                    if (!string.IsNullOrEmpty(sub.Stringa[4]))
                    {
                        flag = true;
                    }

                    if (flag && !dataPerizia.IsEmpty())
                    {
                        TsCsDate dtTmp = new TsCsDate();
                        // Stringa[4] is parsed as the authorisation date.
                        dtTmp.Set(sub.Stringa[4]);
                        if (dtTmp > dataPerizia)
                        {
                            flag = false;
                        }
                    }

                    if (flag)
                    {
                        // The line joins fields 1, 2, 5, 7, 3 and 4 of the record.
                        stringa = "- ";
                        stringa += sub.Stringa[1];
                        stringa += " per l'importo netto di €. ";
                        stringa += sub.Stringa[2];
                        stringa += " all'Impresa ";
                        stringa += sub.Stringa[5];
                        stringa += " con sede in ";
                        stringa += sub.Stringa[7];
                        stringa += ". Il Responsabile del Procedimento, con atto n. ";
                        stringa += sub.Stringa[3];
                        stringa += " del  ";
                        stringa += sub.Stringa[4];
                        stringa += ", ha autorizzato l'affidamento in subappalto come richiesto ";
                        ScriviTesto(stringa);
                        NuovaRiga();
                    }
                }
            }

            if (string.IsNullOrEmpty(stringa))
            {
                ScriviTesto(" ");
            }
        }

        /// <summary>
        /// Stops at the first record with an empty Stringa[5].
        /// </summary>
        protected void StampaElencoSubappaltiDurc()
        {
            string s = "";
            FilesComWin.FileElencoSubappalti cFile = PtrLavoro.PtrFileElencoSubappalti;
            List<FilesComWin.DatiFileElencoSubappalti> classe = new List<FilesComWin.DatiFileElencoSubappalti>();
            cFile.ElencoDati(classe);
            foreach (FilesComWin.DatiFileElencoSubappalti rigo in classe)
            {
                if (string.IsNullOrEmpty(rigo.Stringa[5]))
                {
                    break;
                }
                else
                {
                    // The line uses fields 5, 10 and 11 of the record.
                    s = "L'Impresa ";
                    s += rigo.Stringa[5];
                    s += " ha adempiuto agli obblighi assicurativi e previdenziali come risulta dal certificato D.U.R.C. n.o ";
                    s += rigo.Stringa[10];
                    s += " del ";
                    s += rigo.Stringa[11];
                    ScriviTesto(s);
                    NuovaRiga();
                }
            }

            if (string.IsNullOrEmpty(s))
            {
                ScriviTesto(" ");
            }
        }

        /// <summary>
        /// The table is generated before reading. The connection is checked open before
        /// GeneraTabella and again before ElencoDati. Listing stops at the first record without
        /// DataDenuncia.
        /// </summary>
        protected void StampaElencoDanniForzaMaggiore()
        {
            string s = "";
            FilesComWin.FileDanniForzaMaggiore cFile = new FilesComWin.FileDanniForzaMaggiore();

            // The file reads through connection 0 of the work's database.
            cFile.PtrConnessioneSQLiteNet4CSharp = PtrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);


            _ptrLavoro.VerifyOpen(0);
            cFile.GeneraTabella();
            PtrLavoro.VerifyOpen(0);

            List<FilesComWin.DatiFileDanniForzaMaggiore> classe = new List<FilesComWin.DatiFileDanniForzaMaggiore>();
            // Records are listed in the order ElencoDati returns.
            cFile.ElencoDati(classe);
            foreach (FilesComWin.DatiFileDanniForzaMaggiore rigo in classe)
            {
                if (rigo.DataDenuncia.IsEmpty())
                {
                    break;
                }
                else
                {
                    s = "- denuncia in data ";
                    s += rigo.DataDenuncia.ToStringa;
                    s += ", in data ";
                    s += rigo.DataVerbale.ToStringa;
                    s += " sono stati accertati  dal Direttore Dei Lavori  i fatti accaduti riportati nel verbale in pari data. ";

                    ScriviTesto(s);
                    NuovaRiga();
                }
            }

            if (string.IsNullOrEmpty(s))
            {
                ScriviTesto(" ");
            }

            cFile.DisposeDati();
            cFile = null;

        }

        /// <summary>
        /// Same pattern as the force majeure list. Numbering counts only printed records, and
        /// listing stops at the first empty DataVerbale.
        /// </summary>
        protected void StampaElencoAccordiBonari()
        {
            string s = "";
            FilesComWin.FileAccordoBonario cFile = new FilesComWin.FileAccordoBonario();

            // Connection 0 is used, as for the force majeure list.
            cFile.PtrConnessioneSQLiteNet4CSharp = PtrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);

            _ptrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0).VerifyOpen();

            cFile.GeneraTabella();
            _ptrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0).VerifyOpen();

            int i = 0;
            List<FilesComWin.DatiFileAccordoBonario> classe = new List<FilesComWin.DatiFileAccordoBonario>();
            cFile.ElencoDati(classe);
            foreach (FilesComWin.DatiFileAccordoBonario rigo in classe)
            {
                if (rigo.DataVerbale.IsEmpty())
                {
                    break;
                }
                else
                {
                    i++;
                    s = i.ToString();
                    s += " accordo una somma per lavori pari a €. ";
                    // The amount is inserted with its own ToString, not through Numtrip.
                    s += rigo.Importo.ToString();
                    s += " come risulta dl verbale N. ";
                    s += rigo.NumeroVerbale.ToString();
                    s += " in data ";
                    s += rigo.DataVerbale.ToStringa;
                    ScriviTesto(s);
                    NuovaRiga();
                }
            }

            if (string.IsNullOrEmpty(s))
            {
                ScriviTesto(" ");
            }

            cFile.DisposeDati();
            cFile = null;
        }

        /// <summary>
        /// Starts with a space, so the macro is replaced even without extensions. Each date is
        /// followed by ", ". Index 0 is skipped, and the loop is bounded by both
        /// NUMERO_MAX_PROROGHE and Count.
        /// </summary>
        protected void StampaElencoAttiSottomissioneContinuo()
        {
            int i;
            string stringa;
            VettoreProroghe cVettPro = new VettoreProroghe();
            cVettPro.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            cVettPro.CaricaProroghe();
            stringa = " ";
            // i runs from 1, and the i < Count test guards the index.
            for (i = 1; i <= Definizioni.DefinizioniGenerali.NUMERO_MAX_PROROGHE; i++)
            {
                if (i < cVettPro.DatiSospRipre.Count)
                {
                    if (!cVettPro.DatiSospRipre[i].DataSospensioneLavori.IsEmpty())
                    {
                        stringa += cVettPro.DatiSospRipre[i].DataSospensioneLavori.ToStringa;
                        stringa += ", ";
                    }
                }
            }

            ScriviTesto(stringa);
        }


        /// <summary>
        /// Courier table 89 wide: each label is padded to 69, then "€ " and an 18-character amount
        /// end at column 89. The '=' lines are 71 blanks plus 18 signs. A label longer than 69
        /// characters makes the Substring length negative, and it throws.
        /// </summary>
        protected void StampaSommeDisposizione(DatiSommeDoc dtSommeDoc, bool stAttoSottomissione,
                TsCsDate dtMod, FilesComWin.FileDatiGeneraliLavoro fileDtg)
        {
            int i, nMax, max;
            bool flagEsiste;
            double dValAttoSottomissione;
            string stringa;
            string stTabella;
            VectImportiGeneraliPerizia cPer = new VectImportiGeneraliPerizia();

            // A long run of blanks from which the padding is cut.
            stTabella = "                                                                  ";
            stTabella += "                                                                  ";
            max = 89;
            flagEsiste = false;
            AbilitaFont("Courier New", 9);
            // The loop bounds use Count - 1, so an empty list skips its loop.
            nMax = dtSommeDoc.ImportoLavori.Count - 1;

            for (i = 0; i <= nMax; i++)
            {
                // Zero items are not printed.
                if (dtSommeDoc.ImportoLavori[i] != 0)
                {
                    stringa = dtSommeDoc.DescrizioneImportoLavori[i];
                    stringa += stTabella.Substring(1, (max - stringa.Length - 18 - 2));
                    stringa += "€ ";
                    stringa += PtrNumToStringa.Numtrip(dtSommeDoc.ImportoLavori[i], 18, 2, true);
                    ScriviTesto(stringa);
                    NuovaRiga();
                    flagEsiste = true;
                }
            }

            // Works total under its rule line, in bold.
            if (dtSommeDoc.TotaleImportoLavori != 0)
            {
                stringa = stTabella.Substring(1, (max - 18));
                stringa += "==================";
                ScriviTesto(stringa);
                NuovaRiga();
                stringa = "IMPORTO TOTALE DEI LAVORI";
                stringa += stTabella.Substring(1, (max - stringa.Length - 18 - 2));
                stringa += "€ ";
                stringa += PtrNumToStringa.Numtrip(dtSommeDoc.TotaleImportoLavori, 18, 2, true);
                AbilitaGrassetto();
                ScriviTesto(stringa);
                NuovaRiga();
                DisabilitaGrassetto();
                flagEsiste = true;
            }

            // When labour is scorporata it is printed before the discount line, because the
            // discount is computed on it too. Otherwise it follows the net works total.
            if (fileDtg.GetAuRibAstaManoOperaScorporata())
            {
                nMax = dtSommeDoc.ImportoManoOpera.Count - 1;
                for (i = 0; i <= nMax; i++)
                {
                    if (dtSommeDoc.ImportoManoOpera[i] != 0)
                    {
                        stringa = dtSommeDoc.DescrizioneManoOpera[i];
                        stringa += stTabella.Substring(1, (max - stringa.Length - 18 - 2));
                        stringa += "€ ";
                        stringa += PtrNumToStringa.Numtrip(dtSommeDoc.ImportoManoOpera[i], 18, 2, true);
                        ScriviTesto(stringa);
                        NuovaRiga();
                        flagEsiste = true;
                    }
                }

                if (dtSommeDoc.TotaleImportoManoOpera != 0)
                {
                    stringa = stTabella.Substring(1, (max - 18));
                    stringa += "==================";
                    ScriviTesto(stringa);
                    NuovaRiga();
                    stringa = "IMPORTO TOTALE MANO D'OPERA";
                    stringa += stTabella.Substring(1, (max - stringa.Length - 18 - 2));
                    stringa += "€ ";
                    stringa += PtrNumToStringa.Numtrip(dtSommeDoc.TotaleImportoManoOpera, 18, 2, true);
                    AbilitaGrassetto();
                    ScriviTesto(stringa);
                    NuovaRiga();
                    DisabilitaGrassetto();
                    flagEsiste = true;
                }

                // The combined total appears only when both labour and works are non-zero.
                if ((dtSommeDoc.TotaleImportoManoOpera != 0) && (dtSommeDoc.TotaleImportoLavori != 0))
                {
                    stringa = stTabella.Substring(1, (max - 18));
                    stringa += "==================";
                    ScriviTesto(stringa);
                    NuovaRiga();
                    stringa = "IMPORTO TOTALE COMPLESSIVO";
                    stringa += stTabella.Substring(1, (max - stringa.Length - 18 - 2));
                    stringa += "€ ";
                    stringa += PtrNumToStringa.Numtrip((dtSommeDoc.TotaleImportoManoOpera + dtSommeDoc.TotaleImportoLavori), 18, 2, true);
                    AbilitaGrassetto();
                    ScriviTesto(stringa);
                    NuovaRiga();
                    DisabilitaGrassetto();
                    flagEsiste = true;
                }
            }

            // A positive percentage is labelled as an increase, and a negative one as a discount.
            if (dtSommeDoc.PercentualeAuRibAsta != 0)
            {
                if (dtSommeDoc.PercentualeAuRibAsta > 0)
                {
                    stringa = "Aumento d'asta ";
                }
                else
                {
                    stringa = "Ribasso d'asta ";
                }

                // The percentage is formatted with the mask, with the extra false argument passed
                // to NumeroToStringa.
                string s = PtrNumToStringa.NumeroToStringa(20, dtSommeDoc.PercentualeAuRibAsta, "####.##", false);
                stringa += s;
                stringa += " %";
                stringa += stTabella.Substring(1, (max - stringa.Length - 18 - 2));
                stringa += "€ ";
                stringa += PtrNumToStringa.Numtrip(dtSommeDoc.ImportoAuRibAsta, 18, 2, true);
                ScriviTesto(stringa);
                NuovaRiga();
                stringa = stTabella.Substring(1, (max - 18));
                stringa += "==================";
                ScriviTesto(stringa);
                NuovaRiga();
                stringa = "IMPORTO TOTALE NETTO DEI LAVORI";
                stringa += stTabella.Substring(1, (max - stringa.Length - 18 - 2));
                stringa += "€ ";
                stringa += PtrNumToStringa.Numtrip(dtSommeDoc.TotaleNettoLavori, 18, 2, true);
                AbilitaGrassetto();
                ScriviTesto(stringa);
                NuovaRiga();
                DisabilitaGrassetto();
                flagEsiste = true;
            }

            // Labour that is not scorporata comes after the net works.
            if (!fileDtg.GetAuRibAstaManoOperaScorporata())
            {
                nMax = dtSommeDoc.ImportoManoOpera.Count - 1;
                for (i = 0; i <= nMax; i++)
                {
                    if (dtSommeDoc.ImportoManoOpera[i] != 0)
                    {
                        stringa = dtSommeDoc.DescrizioneManoOpera[i];
                        stringa += stTabella.Substring(1, (max - stringa.Length - 18 - 2));
                        stringa += "€ ";
                        stringa += PtrNumToStringa.Numtrip(dtSommeDoc.ImportoManoOpera[i], 18, 2, true);
                        ScriviTesto(stringa);
                        NuovaRiga();
                        flagEsiste = true;
                    }
                }

                if (dtSommeDoc.TotaleImportoManoOpera != 0)
                {
                    stringa = stTabella.Substring(1, (max - 18));
                    stringa += "==================";
                    ScriviTesto(stringa);
                    NuovaRiga();
                    stringa = "IMPORTO TOTALE MANO D'OPERA";
                    stringa += stTabella.Substring(1, (max - stringa.Length - 18 - 2));
                    stringa += "€ ";
                    stringa += PtrNumToStringa.Numtrip(dtSommeDoc.TotaleImportoManoOpera, 18, 2, true);
                    AbilitaGrassetto();
                    ScriviTesto(stringa);
                    NuovaRiga();
                    DisabilitaGrassetto();
                    flagEsiste = true;
                }
            }

            // Safety lines follow labour.
            nMax = dtSommeDoc.ImportoOneriSicurezza.Count - 1;

            for (i = 0; i <= nMax; i++)
            {
                if (dtSommeDoc.ImportoOneriSicurezza[i] != 0)
                {
                    stringa = dtSommeDoc.DescrizioneOneriSicurezza[i];
                    stringa += stTabella.Substring(1, (max - stringa.Length - 18 - 2));
                    stringa += "€ ";
                    stringa += PtrNumToStringa.Numtrip(dtSommeDoc.ImportoOneriSicurezza[i], 18, 2, true);
                    ScriviTesto(stringa);
                    NuovaRiga();
                    flagEsiste = true;
                }
            }

            if (dtSommeDoc.TotaleImportoOneriSicurezza != 0)
            {
                stringa = stTabella.Substring(1, (max - 18));
                stringa += "==================";
                ScriviTesto(stringa);
                NuovaRiga();
                stringa = "IMPORTO TOTALE DEGLI ONERI SULLA SICUREZZA";
                stringa += stTabella.Substring(1, (max - stringa.Length - 18 - 2));
                stringa += "€ ";
                stringa += PtrNumToStringa.Numtrip(dtSommeDoc.TotaleImportoOneriSicurezza, 18, 2, true);
                AbilitaGrassetto();
                ScriviTesto(stringa);
                NuovaRiga();
                DisabilitaGrassetto();
                flagEsiste = true;
            }

            // The contract line appears only when ImportoContratto is non-zero.
            if (dtSommeDoc.ImportoContratto != 0)
            {
                stringa = stTabella.Substring(1, (max - 18));
                stringa += "==================";
                ScriviTesto(stringa);
                NuovaRiga();
                // An empty DescrizioneTotaleNettoLavori falls back to the contract label, and
                // StampaQuadroEconomicoSommePeriziaAttuale sets it to the works label.
                if (dtSommeDoc.DescrizioneTotaleNettoLavori.Length == 0)
                {
                    stringa = "IMPORTO DEL CONTRATTO DI APPALTO";
                }
                else
                {
                    stringa = dtSommeDoc.DescrizioneTotaleNettoLavori;
                }

                stringa += stTabella.Substring(1, (max - stringa.Length - 18 - 2));
                stringa += "€ ";
                stringa += PtrNumToStringa.Numtrip(dtSommeDoc.ImportoContratto, 18, 2, true);
                AbilitaGrassetto();
                ScriviTesto(stringa);
                NuovaRiga();
                DisabilitaGrassetto();
                flagEsiste = true;
            }

            cPer.PtrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro;
            // Variant data are loaded even when no act is to be listed.
            cPer.CaricaDatiDaFile();
            dValAttoSottomissione = 0;

            // Only acts dated on or before dtMod are added. DatiPerizia is read from index 0 here.
            if (stAttoSottomissione)
            {
                nMax = cPer.DatiPerizia.Count - 1;

                for (i = 0; i <= nMax; i++)
                {
                    if ((cPer.DatiPerizia[i].ImportoAttoSottomissione != 0) && (cPer.DatiPerizia[i].GetDataPerizia().ToDateTime <= dtMod.ToDateTime))
                    {
                        stringa = "Atto di Sottomissione in data ";
                        stringa += cPer.DatiPerizia[i].GetDataPerizia().ToStringa;
                        stringa += stTabella.Substring(1, (max - stringa.Length - 18 - 2));
                        stringa += "€ ";
                        stringa += PtrNumToStringa.Numtrip(cPer.DatiPerizia[i].ImportoAttoSottomissione, 18, 2, true);
                        ScriviTesto(stringa);
                        NuovaRiga();
                        dValAttoSottomissione += cPer.DatiPerizia[i].ImportoAttoSottomissione;
                    }
                }

                if (dValAttoSottomissione != 0)
                {
                    stringa = stTabella.Substring(1, (max - 18));
                    stringa += "==================";
                    ScriviTesto(stringa);
                    NuovaRiga();
                    stringa = "Totale Importo Atto di Sottomissione";
                    stringa += stTabella.Substring(1, (max - stringa.Length - 18 - 2));
                    stringa += "€ ";
                    stringa += PtrNumToStringa.Numtrip(dValAttoSottomissione, 18, 2, true);
                    AbilitaGrassetto();
                    ScriviTesto(stringa);
                    NuovaRiga();
                    DisabilitaGrassetto();
                    stringa = stTabella.Substring(1, (max - 18));
                    stringa += "==================";
                    ScriviTesto(stringa);
                    NuovaRiga();
                    stringa = "Importo Netto dei Lavori";
                    stringa += stTabella.Substring(1, (max - stringa.Length - 18 - 2));
                    stringa += "€ ";
                    // Net works are the acts plus the contract amount: 15,000 + 100,000 = 115,000.
                    stringa += PtrNumToStringa.Numtrip((dValAttoSottomissione + dtSommeDoc.ImportoContratto), 18, 2, true);
                    AbilitaGrassetto();
                    ScriviTesto(stringa);
                    NuovaRiga();
                    DisabilitaGrassetto();
                }
            }

            cPer.DisposeDati();
            // The somme block appears only when their total is non-zero.
            if (dtSommeDoc.TotaleSommeDisposizione != 0)
            {
                NuovaRiga();
                AbilitaGrassetto();
                ScriviTesto("Somme a disposizione dell'Ente");
                DisabilitaGrassetto();
                NuovaRiga();
                NuovaRiga();
                nMax = dtSommeDoc.ImportoSommeDisposizione.Count - 1;

                for (i = 0; i <= nMax; i++)
                {
                    if (dtSommeDoc.ImportoSommeDisposizione[i] != 0)
                    {
                        stringa = dtSommeDoc.DescrizioneSommeDisposizione[i];
                        stringa += stTabella.Substring(1, (max - stringa.Length - 18 - 2));
                        stringa += "€ ";
                        stringa += PtrNumToStringa.Numtrip(dtSommeDoc.ImportoSommeDisposizione[i], 18, 2, true);
                        ScriviTesto(stringa);
                        NuovaRiga();
                        flagEsiste = true;
                    }
                }

                if (dtSommeDoc.TotaleSommeDisposizione != 0)
                {
                    stringa = stTabella.Substring(1, (max - 18));
                    stringa += "==================";
                    ScriviTesto(stringa);
                    NuovaRiga();
                    stringa = "Importo Totale Somme a Disposizione ";
                    stringa += stTabella.Substring(1, (max - stringa.Length - 18 - 2));
                    stringa += "€ ";
                    stringa += PtrNumToStringa.Numtrip(dtSommeDoc.TotaleSommeDisposizione, 18, 2, true);
                    ScriviTesto(stringa);
                    NuovaRiga();
                    stringa = stTabella.Substring(1, (max - 18));
                    stringa += "==================";
                    ScriviTesto(stringa);
                    NuovaRiga();
                    stringa = "IMPORTO TOTALE COMPLESSIVO";
                    stringa += stTabella.Substring(1, (max - stringa.Length - 18 - 2));
                    stringa += "€ ";
                    // TotaleLavoriSommeDisposizione, as formed by TotaleSommeELavori.
                    stringa += PtrNumToStringa.Numtrip(dtSommeDoc.TotaleLavoriSommeDisposizione, 18, 2, true);
                    AbilitaGrassetto();
                    ScriviTesto(stringa);
                    NuovaRiga();
                    DisabilitaGrassetto();
                    flagEsiste = true;
                }
            }


            // A single space keeps the macro replaced when no line was printed.
            if (!flagEsiste)
            {
                ScriviTesto(" ");
            }

            // The font is reset at the end, whatever was printed.
            DisabilitaFont();
        }

        /// <summary>
        /// Reads every subcontract row inside one transaction. iRec is the index of the transaction
        /// just added, and DisposeQuery releases it before CloseDataBase.
        /// </summary>
        protected void StampaElencoDURCSubappalti()
        {
            List<FilesComWin.DatiFileElencoSubappalti> vect = new List<FilesComWin.DatiFileElencoSubappalti>();
            FilesComWin.FileElencoSubappalti cFile = _ptrLavoro.PtrFileElencoSubappalti;
            // QueryDefault prepares StringaQueryDefault before the command is added.
            cFile.QueryDefault();
            // The database is opened for the transaction and closed after DisposeQuery.
            _ptrLavoro.OpenDataBase();
            vect.Clear();
            cFile.AddTransazione(_ptrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0).StartTransazione());
            cFile.AddCommand(cFile.VectTransaction.Count - 1, cFile.StringaQueryDefault);
            cFile.AddSQLiteDataReader(cFile.VectTransaction.Count - 1);
            int iRec = cFile.VectTransaction.Count - 1;
            // Each row read is added as a new record and filled by LeggiRecord.
            while (cFile.VectSQLiteDataReader[iRec].Read())
            {
                vect.Add(new FilesComWin.DatiFileElencoSubappalti());
                cFile.LeggiRecord(vect[vect.Count - 1], 0);
            }

            // DisposeQuery releases the transaction's command, reader and transaction.
            cFile.DisposeQuery(iRec, true, true, true, true);
            _ptrLavoro.CloseDataBase();
            int i = vect.Count;
            // Ten more records are appended, numbered after the rows read, so with 3 rows read
            // they are numbered 4 to 13.
            for (int iii = 0; iii < 10; iii++)
            {
                i++;
                vect.Add(new FilesComWin.DatiFileElencoSubappalti());
                vect[vect.Count - 1].NumeroSubappalto = i;
            }

            string s = "";
            foreach (FilesComWin.DatiFileElencoSubappalti sub in vect)
            {
                // Only records with Stringa5 are printed, so the ten records added above, which
                // carry only a number, are skipped.
                if (!string.IsNullOrEmpty(sub.Stringa5))
                {
                    s = "- " + sub.Stringa5;
                    ScriviTesto(s);
                    NuovaRiga();
                    // Data9 and Data11 are inserted with ToString.
                    s = "Inizio lavori D.U.R.C. N. " + sub.Stringa8 + " in data " + sub.Data9.ToString();
                    ScriviTesto(s);
                    NuovaRiga();
                    s = "Fine lavori D.U.R.C. N. " + sub.Stringa10 + " in data " + sub.Data11.ToString();
                    ScriviTesto(s);
                    NuovaRiga();
                }
            }

            if (string.IsNullOrEmpty(s))
            {
                ScriviTesto(" ");
                NuovaRiga();
            }
        }
        #endregion

        #region "Funzioni virtuali da implementare"
        /// <summary>
        /// Order: load the macro list, open the template, replace, then save. The replacement walks
        /// the loaded list and writes into the opened document. When the template does not open,
        /// nothing is saved and false is returned.
        /// </summary>
        public virtual bool Elabora()
        {
            bool val;

            // val stays false unless the template opens and the save runs.
            val = false;
            try
            {
                // The macro list loads before the editor is created, so a bad XML file fails
                // before any editor opens.
                CaricaVettoreMacro();
                if (ApriModuloMatrice())
                {
                    RicercaSostituisciCampi();
                    // An exception during replacement reaches the catch before SalvaModuloFinale
                    // runs, so no output file is written.
                    SalvaModuloFinale();

                    val = true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are shown in a message box instead of being passed to the caller.
                System.Windows.Forms.MessageBox.Show(ex.Message, "Elabora Modulo", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return false;
            }

            return val;
        }
        #endregion
    }
}
