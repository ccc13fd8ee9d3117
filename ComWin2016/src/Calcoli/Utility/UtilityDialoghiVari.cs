/*
 * Collects helpers shared by the calculation dialogs. Most are static. They fill and enable up to
 * three partition combo boxes from a Lavoro according to its number of partition levels, and
 * convert between TipoLibro and its numeric codes and between subdivision numbers and letters.
 * Others pick codes out of items shaped like "code - description", normalize formula and currency
 * text, wrap plain text as RTF, title the perizia subfolder border, and move dates between a
 * DevExpress DateEdit and TsCsDate. The instance part keeps a Shift flag across key events, so
 * HandledTastoPremuto and DisabilitaShift must be called on the same object.
 */
using ComWin2016.Calcoli.Definizioni;
using ComWin2016.Calcoli.Gestione;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ElreDex.Date;

namespace ComWin2016.Calcoli.Utility
{
    class UtilityDialoghiVari
    {
        /// <summary>
        /// Set by HandledTastoPremuto on a Shift key and cleared only when DisabilitaShift receives
        /// a Shift key event; until then, digit keys count as shifted.
        /// </summary>
        private bool flagShift;

        public UtilityDialoghiVari() {}

        /// <summary>
        /// Replaces the items with the partitions of the given level, as listed by
        /// ElencoRipartizioni, optionally after a blank entry. Index 0 is selected only when the
        /// list is not empty, and with the blank entry on, that is the blank one; an empty list
        /// leaves nothing selected.
        /// </summary>
        void RiempiComboBoxRipa(System.Windows.Controls.ComboBox ptrCmb, int livello, Lavoro ptrLavoro, bool primaRipaVuota)
        {
            ptrCmb.Items.Clear();
            List<string> vectRipa = new List<string>();
            ptrLavoro.PtrFileRipartizioni.ElencoRipartizioni(vectRipa, livello);
            if (primaRipaVuota) ptrCmb.Items.Add("");
            foreach (string s in vectRipa)
            {
                ptrCmb.Items.Add(s);
            }
            if (vectRipa.Count > 0)
                ptrCmb.SelectedIndex = 0;
        }

        /// <summary>
        /// Empty text collapses the border and gives the text block zero height, so the title takes
        /// no room; any other text is shown at height 18.
        /// </summary>
        static void SetTitoloBorderSottocartelleLavoroPerizia(string t, System.Windows.Controls.Border ptrBorder, System.Windows.Controls.TextBlock ptrTxtBlock)
        {
            ptrBorder.Visibility = System.Windows.Visibility.Collapsed;
            ptrTxtBlock.Text = "";
            ptrTxtBlock.Height = 0;
            if (!string.IsNullOrEmpty(t))
            {
                ptrTxtBlock.Text = t;
                ptrTxtBlock.Height = 18;
                ptrBorder.Visibility = System.Windows.Visibility.Visible;
            }
        }
        
        // "a" -> 1, ..., "z" -> 26, else itero in nSudd
        public static int NumeroSuddivisione(string sudd)
        {
            if (!string.IsNullOrEmpty(sudd))
            {
                // Any first character from 'a' up counts as a letter, so "c" gives 3. Digits and
                // uppercase go to Convert.ToInt32, where "12" gives 12 and non-numeric text throws
                // FormatException.
                if (sudd[0] >= 'a')
                    return (sudd[0] - 'a' + 1);
                else
                    return Convert.ToInt32(sudd);
            }
            // Null or empty yields 0, which StringaSuddivisione maps back to an empty string.
            return 0;
        }

        /// <summary>
        /// Returns false for the keys let through: digits without Shift, keypad digits, letters,
        /// and OemMinus with Shift. Everything else returns true, including Shift itself, shifted
        /// top-row digits and any other key.
        /// </summary>
        public bool HandledTastoPremuto(System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.LeftShift || e.Key == System.Windows.Input.Key.RightShift)
                flagShift = true;


            // This test comes before the plain digit test; otherwise shifted top-row digits would
            // also return false.
            if (flagShift == true && e.Key >= System.Windows.Input.Key.D0 && e.Key <= System.Windows.Input.Key.D9)
                return true;
            if (e.Key >= System.Windows.Input.Key.D0 && e.Key <= System.Windows.Input.Key.D9)
                return false;

            if (e.Key >= System.Windows.Input.Key.NumPad0 && e.Key <= System.Windows.Input.Key.NumPad9)
                return false;

            if (e.Key >= System.Windows.Input.Key.A && e.Key <= System.Windows.Input.Key.Z)
                return false;

            if( e.Key == System.Windows.Input.Key.OemMinus && flagShift == true) return false;

            return true;
        }

        /// <summary>
        /// Any Shift key event clears the flag, whichever side set it.
        /// </summary>
        public void DisabilitaShift(System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.LeftShift || e.Key == System.Windows.Input.Key.RightShift)
                flagShift = false;
        }

        /// <summary>
        /// Case labels require the DefinizioneTipoLibro.N_ values to be constants. Unmapped enum
        /// values give -1, which IntToTipoLibro turns into nessunLibro.
        /// </summary>
        public static int TipoLibroToInt(TipoLibro t)
        {
            switch (t)
            {
                case TipoLibro.COMPUTO: return DefinizioneTipoLibro.N_COMPUTO; ;
                case TipoLibro.LIBRETTOMISURE: return DefinizioneTipoLibro.N_LIBRETTOMISURE;
                case TipoLibro.MANOOPERA: return DefinizioneTipoLibro.N_MANOOPERA;
                case TipoLibro.MEZZIOPERA: return DefinizioneTipoLibro.N_MEZZIOPERA;
                case TipoLibro.MATERIALI: return DefinizioneTipoLibro.N_MATERIALI;
                case TipoLibro.LISTADEIFERRI: return DefinizioneTipoLibro.N_LISTADEIFERRI;
                case TipoLibro.LISTAFATTURE: return DefinizioneTipoLibro.N_LISTAFATTURE;
                case TipoLibro.MATERIALIPIEOPERA: return DefinizioneTipoLibro.N_MATERIALIPIEOPERA;
                case TipoLibro.RISERVEIMPRESA: return DefinizioneTipoLibro.N_RISERVEIMPRESA;
                case TipoLibro.OPERECORPO: return DefinizioneTipoLibro.N_OPERECORPO;
                default: return -1;
            }
        }

        /// <summary>
        /// Inverse of TipoLibroToInt; any unmatched number, -1 included, gives
        /// TipoLibro.nessunLibro.
        /// </summary>
        public static TipoLibro IntToTipoLibro(int t)
        {
            switch (t)
            {
                case DefinizioneTipoLibro.N_COMPUTO: return TipoLibro.COMPUTO;
                case DefinizioneTipoLibro.N_LIBRETTOMISURE: return TipoLibro.LIBRETTOMISURE;
                case DefinizioneTipoLibro.N_MANOOPERA: return TipoLibro.MANOOPERA;
                case DefinizioneTipoLibro.N_MEZZIOPERA: return TipoLibro.MEZZIOPERA;
                case DefinizioneTipoLibro.N_MATERIALI: return TipoLibro.MATERIALI;
                case DefinizioneTipoLibro.N_LISTADEIFERRI: return TipoLibro.LISTADEIFERRI;
                case DefinizioneTipoLibro.N_LISTAFATTURE: return TipoLibro.LISTAFATTURE;
                case DefinizioneTipoLibro.N_MATERIALIPIEOPERA: return TipoLibro.MATERIALIPIEOPERA;
                case DefinizioneTipoLibro.N_RISERVEIMPRESA: return TipoLibro.RISERVEIMPRESA;
                case DefinizioneTipoLibro.N_OPERECORPO: return TipoLibro.OPERECORPO;
                default: return TipoLibro.nessunLibro;
            }
        }

        /// <summary>
        /// Inverse of NumeroSuddivisione: 0 gives an empty string and numeric mode returns the
        /// digits. Otherwise 96, the code just before 'a', is added, so 3 gives "c".
        /// </summary>
        public static string StringaSuddivisione(int nSudd, bool suddArtNumeriche)
        {
            string t = nSudd.ToString();
            if (nSudd != 0)
            {
                if (suddArtNumeriche)
                    return t;
                t = (Convert.ToChar(96 + Convert.ToInt32(t))).ToString();
                return t;
            }
            return "";
        }

        // formule = [PRE_COMMENTO: formula]
        // verifica che la formula sia scritta in maniera corretta
        public static string VerificaStringaExcel(string str)
        {
            string stringa = str; // formula
            string preCommento = ""; // commento

            // Only the first colon splits comment from formula, and later colons stay in the
            // formula. An empty comment is dropped along with its colon, so ":2x3" becomes "2*3".
            if (str.IndexOf(":") != -1)
            {
                preCommento = str.Substring(0, str.IndexOf(":"));
                stringa = str.Substring(str.IndexOf(":") + 1);
            }
            // Every lowercase x becomes a multiplication sign and every comma a dot, so
            // "Muro:2x3,5" gives "Muro:2*3.5"; the comment part is left as it was.
            stringa = stringa.Replace('x', '*');
            stringa = stringa.Replace(',', '.');

            // reinserisce il commento
            if (!string.IsNullOrEmpty(preCommento))
                stringa = preCommento + ":" + stringa;
            return stringa;
        }

        public void RiempiComboBoxRipartizioni(
            System.Windows.Controls.ComboBox cmbBoxRipa1,
            System.Windows.Controls.ComboBox cmbBoxRipa2,
            System.Windows.Controls.ComboBox cmbBoxRipa3,
            Lavoro ptrLavoro,
            bool primaRipaVuota)
        {
            // All three boxes start disabled, and when partitions are unused they are also
            // emptied. Levels 1 and 2 enable and fill that many boxes, and any other level count
            // fills all three, each from its own level.
            cmbBoxRipa1.IsEnabled = false;
            cmbBoxRipa2.IsEnabled = false;
            cmbBoxRipa3.IsEnabled = false;
            if (!ptrLavoro.UtilizzoRipartizioni)
            {
                cmbBoxRipa1.Items.Clear();
                cmbBoxRipa2.Items.Clear();
                cmbBoxRipa3.Items.Clear();
                return;
            }

            int nRipa = ptrLavoro.NumeroLivelliRipartizioni;
            if (nRipa == 1)
            {
                cmbBoxRipa1.IsEnabled = true;

                RiempiComboBoxRipa(cmbBoxRipa1, 1, ptrLavoro, primaRipaVuota);
            }
            else if (nRipa == 2)
            {
                cmbBoxRipa1.IsEnabled = true;
                cmbBoxRipa2.IsEnabled = true;

                RiempiComboBoxRipa(cmbBoxRipa1, 1, ptrLavoro, primaRipaVuota);
                RiempiComboBoxRipa(cmbBoxRipa2, 2, ptrLavoro, primaRipaVuota);
            }
            else
            {
                cmbBoxRipa1.IsEnabled = true;
                cmbBoxRipa2.IsEnabled = true;
                cmbBoxRipa3.IsEnabled = true;

                RiempiComboBoxRipa(cmbBoxRipa1, 1, ptrLavoro, primaRipaVuota);
                RiempiComboBoxRipa(cmbBoxRipa2, 2, ptrLavoro, primaRipaVuota);
                RiempiComboBoxRipa(cmbBoxRipa3, 3, ptrLavoro, primaRipaVuota);
            }
        }

        /// <summary>
        /// Same enabling rules as RiempiComboBoxRipartizioni but without refilling, for boxes that
        /// already hold their items.
        /// </summary>
        public static void AbilitaRipartizioni(
            System.Windows.Controls.ComboBox cmbBoxRipa1,
            System.Windows.Controls.ComboBox cmbBoxRipa2,
            System.Windows.Controls.ComboBox cmbBoxRipa3, 
            Lavoro ptrLavoro)
        {
            cmbBoxRipa1.IsEnabled = false;
            cmbBoxRipa2.IsEnabled = false;
            cmbBoxRipa3.IsEnabled = false;
            if (!ptrLavoro.UtilizzoRipartizioni)
            {
                cmbBoxRipa1.Items.Clear();
                cmbBoxRipa2.Items.Clear();
                cmbBoxRipa3.Items.Clear();
                return;
            }

            int nRipa = ptrLavoro.NumeroLivelliRipartizioni;
            if (nRipa == 1)
            {
                cmbBoxRipa1.IsEnabled = true;
            }
            else if (nRipa == 2)
            {
                cmbBoxRipa1.IsEnabled = true;
                cmbBoxRipa2.IsEnabled = true;
            }
            else
            {
                cmbBoxRipa1.IsEnabled = true;
                cmbBoxRipa2.IsEnabled = true;
                cmbBoxRipa3.IsEnabled = true;
            }
        }

        // restituire il codice (elemento prima di " - ")
        public static string CodiceComboBox(System.Windows.Controls.ComboBox cmbBox)
        {
            string codice = "";
            if (cmbBox != null && !string.IsNullOrEmpty(cmbBox.Text))
            {
                // Takes the text before the first " - ", so "A01 - Scavo" gives "A01". Text
                // without the separator is returned whole, and a null box or empty text gives an
                // empty string.
                int index = cmbBox.Text.IndexOf(" - ");
                codice = index != -1 ? cmbBox.Text.Substring(0, index) : cmbBox.Text;
            }
            return codice;
        }

        // ricerca, distinguendo maiuscole/minuscole, del codice dentro la comboBox
        // restituisce ptrSel = -1 se non lo trova
        public static int ComboBoxSelezionaElemento(System.Windows.Controls.ComboBox cmbBox, string codice)
        {
            int ptrSel = -1;
            int i = -1;

            foreach (string s in cmbBox.Items)
            {
                i++;
                // Unlike GetCodice in GestioneCodiceComboBox, the code must equal the part before
                // " - " exactly. Empty items are skipped but still counted, so the returned index
                // matches cmbBox.Items.
                if (!string.IsNullOrEmpty(s))
                {
                    int index = s.IndexOf(" - ");
                    string substring = s;
                    if(index != -1)
                        substring = s.Substring(0, index);

                    if (string.Compare(substring, codice) == 0)
                    {
                        ptrSel = i;
                        break;
                    }
                }
            }
            return ptrSel;
        }

        /// <summary>
        /// A zero price gives decMin. Otherwise decMax counts the characters from the first ',' or
        /// '.' of p.ToString() to the end, separator included. It is raised to decMin when smaller
        /// and falls back to decMin when above 6, and a string with no separator leaves it at 0 and
        /// so gives decMin.
        /// </summary>
        public static int DecimaliValutaPrezzoUnitario(double p, int decMin)
        {
            int decMax;
            if (p == 0.0)
                decMax = decMin;
            else
            {
                int i;
                int iPunto;
                string t = p.ToString();
                decMax = 0;
                iPunto = 0;
                for(i=0; i<t.Length; i++)
                {
                    if (t[i] == ',' || t[i] == '.')
                    {
                        iPunto = i;
                        break;
                    }
                }
                if (iPunto > 0)
                    decMax = t.Length - iPunto;
                if (decMax < decMin)
                    decMax = decMin;
                if (decMax > 6)
                    decMax = decMin;
            }

            return decMax;
        }

        /// <summary>
        /// Overwrites, rather than inserts, the character dec + 1 places from the end with a dot,
        /// so "123,45" with dec 2 becomes "123.45". A string no longer than dec + 1, or a dec of 0
        /// or less, is returned as given.
        /// </summary>
        public static string DecimaliValute(string v, int dec)
        {
            StringBuilder t = new StringBuilder();
            t.Append(v);
            if (t.Length > dec + 1 && dec > 0)
                t[t.Length - (dec + 1)] = '.';
            return t.ToString();
        }

        // formatta il testo nel formato .RTF
        public static string TestoRtf(string txt)
        {
            // Text already containing "{\rtf1" anywhere is treated as RTF and returned unchanged.
            // Other text is placed inside one group, between a fixed header declaring fonts,
            // colors and styles and a closing that ends the paragraph and the document.
            if (txt.IndexOf("{\\rtf1") == -1)
            {
                string inizio = "{\\rtf1\\deff0{\\fonttbl{\\f0 Calibri;}{\\f1 Segoe UI;}}{\\colortbl\\red0\\green0\\blue0 ;\\red0\\green0\\blue255 ;}{\\*\\defchp \\fs22}{\\*\\listoverridetable}{\\stylesheet {\\ql\\fs22 Normal;}{\\*\\cs1\\f1\\fs22 Default Paragraph Font;}{\\*\\cs2\\sbasedon1\\f1\\fs22 Line Number;}{\\*\\cs3\\ul\\fs22\\cf1 Hyperlink;}{\\*\\ts4\\tsrowd\\fs22\\ql\\trautofit1\\tscellpaddfl3\\tscellpaddl108\\tscellpaddfr3\\tscellpaddr108\\tsvertalt\\cltxlrtb Normal Table;}{\\*\\ts5\\tsrowd\\sbasedon4\\fs22\\ql\\trbrdrt\\brdrs\\brdrw10\\trbrdrl\\brdrs\\brdrw10\\trbrdrb\\brdrs\\brdrw10\\trbrdrr\\brdrs\\brdrw10\\trbrdrh\\brdrs\\brdrw10\\trbrdrv\\brdrs\\brdrw10\\trautofit1\\tscellpaddfl3\\tscellpaddl108\\tscellpaddfr3\\tscellpaddr108\\tsvertalt\\cltxlrtb Table Simple 1;}}" +
                                        "\\nouicompat\\splytwnine\\htmautsp\\sectd\\pard\\plain\\ql{\\f1\\fs22\\cf0";
                string fine = "}\\f1\\fs22\\par\\pard\\plain\\ql\\f1\\fs22\\par}";
                return inizio + txt + fine;
            }
            return txt;
        }

        /// <summary>
        /// Uses the same substring test as TestoRtf, so both agree on what counts as RTF.
        /// </summary>
        public static bool IsTestoRtf(string txt)
        {
            if (txt.IndexOf("{\\rtf1") == -1)
                    return false;
            return true;
        }

        /// <summary>
        /// Clears the title first, so a job in neither the origin nor a perizia subfolder ends with
        /// the border hidden. The extension is compared with "_" plus the origin suffix, then with
        /// the perizia suffix plus a two-digit number from NUMERO_MAX_PERIZIE down to 1 (3 gives
        /// "03"); the first match sets the title.
        /// </summary>
        public static void TitoloBorderSottocartelleLavoroPerizia(Lavoro ptrLavoro, System.Windows.Controls.Border ptrBorder, System.Windows.Controls.TextBlock ptrTxtBlock)
        {
            SetTitoloBorderSottocartelleLavoroPerizia("", ptrBorder, ptrTxtBlock);

            if (string.Compare(ptrLavoro.EstensioneTabelleDB, "_" + EstensioneNomeTabella.EXT_CMPORIGINE) == 0)
            {
                SetTitoloBorderSottocartelleLavoroPerizia("SOTTOCARTELLA ORIGINE", ptrBorder, ptrTxtBlock);
                return;
            }

            for (int i = DefinizioniGenerali.NUMERO_MAX_PERIZIE; i >= 1; i--)
            {

                if (string.Compare(ptrLavoro.EstensioneTabelleDB, "_" + EstensioneNomeTabella.EXT_PERIZIA + i.ToString("D2")) == 0)
                {
                    SetTitoloBorderSottocartelleLavoroPerizia("SOTTOCARTELLA PERIZIA " + i.ToString(), ptrBorder, ptrTxtBlock);
                    return;
                }
            }
        }

        /// <summary>
        /// Same matching as the overload above, returning the title instead of showing it, or an
        /// empty string when nothing matches.
        /// </summary>
        public static string TitoloBorderSottocartelleLavoroPerizia(Lavoro ptrLavoro)
        {
            if (string.Compare(ptrLavoro.EstensioneTabelleDB, "_" + EstensioneNomeTabella.EXT_CMPORIGINE) == 0)
            {
                return("SOTTOCARTELLA ORIGINE");
            }
            for (int i = DefinizioniGenerali.NUMERO_MAX_PERIZIE; i >= 1; i--)
            {

                if (string.Compare(ptrLavoro.EstensioneTabelleDB, "_" + EstensioneNomeTabella.EXT_PERIZIA + i.ToString("D2")) == 0)
                {
                    return("SOTTOCARTELLA PERIZIA " + i.ToString());
                }
            }
            return "";
        }

        // dato che in dxdateedit la minima data è 1/1/1753, gestire la data vuota per la data = 01/01/0001
        public static TsCsDate GetData(DevExpress.Xpf.Editors.DateEdit dtEdit)
        {
            // A new TsCsDate is returned as the empty date when the text is blank or is the
            // 01/01/0001 placeholder.
            TsCsDate t = new TsCsDate();
            if (string.IsNullOrEmpty(dtEdit.Text.Trim()))
                return t;
            if (string.Compare(dtEdit.Text, "01/01/0001") == 0)
                return t;
            t.Set(dtEdit.DateTime);
            return t;
        }

        public static void AssegnaDataDXDateEdit(DevExpress.Xpf.Editors.DateEdit dtEdit, TsCsDate dt)
        {
            // An empty date leaves the editor as it is rather than clearing it, so the caller must
            // reset the editor itself when needed.
            if (dt.IsEmpty())
                return;

            dtEdit.DateTime = dt.ToDateTimeDateEdit;
        }
    }
}
