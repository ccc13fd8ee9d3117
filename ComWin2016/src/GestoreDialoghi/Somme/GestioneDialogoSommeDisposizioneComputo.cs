/*
 * Builds a table of coded amounts from a CalcoloImportiComputoSicurezza run, shows a read-only
 * summary of them, and lets the user edit rows whose formulas are computed from those amounts and
 * from other rows. InitVettoreImportiIniziali fills two lists: a lookup of codes and amounts,
 * ending with the grand total under code LA, and the rows for the totals grid. FileToForm loads
 * the editable rows from the store, and ElaboraFormula turns each row's formula into a number. In
 * a formula, a token Rn takes the amount of input row n and a token equal to a code takes that
 * code's amount. The result goes into one of three amount columns, and column 3 of both lists is
 * summed as the project total. Inserting or deleting rows renumbers them and rewrites Rn
 * references; FormToFile writes the rows back. Formula codes resolve only after the lookup has
 * been built through DisplayImportiTotali or RielaboraTotali.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System;
using ElreDex.Arrotondamenti;
using ElreDex.ProgressDialog;
using Win = System.Windows;

using ElreDex;

namespace ComWin2016.GestoreDialoghi.Somme
{
    internal class GestioneDialogoSommeDisposizioneComputo
    {
        private Calcoli.Gestione.Lavoro _ptrLavoro;
        /// <summary>
        /// May be null. Code that tests it then skips every grid and text update.
        /// DisplayImportiTotali, ElaboraFormulaRigo and FormToFile dereference it without a check,
        /// so they need a window.
        /// </summary>
        private Dialoghi.Somme.DlgWinSommeDisposizioneComputo _ptrDlgWInSommeDisposizioneComputo;
        /// <summary>
        /// Lookup from code to amount, used when formulas are expanded. Slots are filled in
        /// calculation order, and the last slot always holds the sum of every list's
        /// works-to-contract total under code LA.
        /// </summary>
        private List<Calcoli.Appoggio.RigoImportiTotaliSomme> _vectImpoIniziali;
        /// <summary>
        /// Rows for the read-only totals grid. Only the per-list works-to-contract row sets
        /// Importo3, and that is the part of this list that AggiornaTotali adds to the project
        /// total.
        /// </summary>
        private List<Files.ABase.DatiFileSommeDisposizione> _vectDisplayImportiTotali;
        /// <summary>
        /// The editable rows. A row's 1-based position, kept in NProgressivo by RinumeraRigheInput,
        /// is the n that Rn references in formulas point at, so any insert or delete must renumber
        /// the rows and rewrite references.
        /// </summary>
        private List<Files.ABase.DatiFileSommeDisposizione> _vectInputRighi;

        protected Calcoli.Gestione.Lavoro PtrLavoro
        {
            get { return _ptrLavoro; }
        }

        protected List<Calcoli.Appoggio.RigoImportiTotaliSomme> VectImpoIniziali
        {
            get { return _vectImpoIniziali; }
        }

        protected List<Files.ABase.DatiFileSommeDisposizione> VectDisplayImportiTotali
        {
            get { return _vectDisplayImportiTotali; }
        }

        protected List<Files.ABase.DatiFileSommeDisposizione> VectInputRighi
        {
            get { return _vectInputRighi; }
        }

        /// <summary>
        /// Returns the live list held by this object, so the caller sees later edits and shares the
        /// same row objects.
        /// </summary>
        public List<Files.ABase.DatiFileSommeDisposizione> VectInputRighiSomme
        {
            get { return VectInputRighi; }
        }

        /// <summary>
        /// All three lists start empty. FileToForm fills the input rows, and
        /// InitVettoreImportiIniziali fills the two computed lists.
        /// </summary>
        public GestioneDialogoSommeDisposizioneComputo(Dialoghi.Somme.DlgWinSommeDisposizioneComputo ptrD, Calcoli.Gestione.Lavoro ptrL)
        {
            _ptrLavoro = ptrL;
            _ptrDlgWInSommeDisposizioneComputo = ptrD;
            _vectImpoIniziali = new List<Calcoli.Appoggio.RigoImportiTotaliSomme>();
            _vectDisplayImportiTotali = new List<Files.ABase.DatiFileSommeDisposizione>();
            _vectInputRighi = new List<Files.ABase.DatiFileSommeDisposizione>();
        }

        /// <summary>
        /// Runs the price calculation and flattens each list's groups of rows (works, labour,
        /// safety) with their totals into the code lookup and the display rows. It then frees the
        /// calculation's data. xStampa matters only when no window is attached.
        /// </summary>
        private void InitVettoreImportiIniziali(bool xStampa)
        {
            var xDatiGenerali = _ptrLavoro.PtrFileDatiGeneraliLavoro;

            ValoreArrotondato xNumero = new ValoreArrotondato();

            Calcoli.Prezzi.CalcoloImportiComputoSicurezza calcolo = null;

            // The calculation runs under a progress dialog when a window exists or xStampa is
            // false. Only the headless print path (no window and xStampa true) runs it inline. All
            // three branches call Elabora with the same arguments.
            if (_ptrDlgWInSommeDisposizioneComputo != null)
            {
                ProgressDialog.Execute(null, "Attendere: Elaborazione degli Importi", bw =>
                {
                    calcolo = new Calcoli.Prezzi.CalcoloImportiComputoSicurezza();
                    calcolo.PtrLavoro = _ptrLavoro;
                    calcolo.Elabora(true, true, false);
                }, ProgressDialogSettings.WithSubLabel);
            }
            else
            {
                if (xStampa == false)
                {
                    ProgressDialog.Execute(null, "Attendere: Elaborazione degli Importi", bw =>
                    {
                        calcolo = new Calcoli.Prezzi.CalcoloImportiComputoSicurezza();
                        calcolo.PtrLavoro = _ptrLavoro;
                        calcolo.Elabora(true, true, false);
                    }, ProgressDialogSettings.WithSubLabel);
                }
                else
                {
                    calcolo = new Calcoli.Prezzi.CalcoloImportiComputoSicurezza();
                    calcolo.PtrLavoro = _ptrLavoro;
                    calcolo.Elabora(true, true, false);
                }
            }




            int xNDec = _ptrLavoro.ColonnaPrezziComputoMetrico;
            xNumero.SetNumeroCifreDecimali(_ptrLavoro.DecimaliValutaColonnaPrezziComputoMetrico);

            //elaborazione vettore totali per ogni elenco
            //  transazione di 15 righe per ogni elenco
            _vectImpoIniziali.Clear();
            // The lookup is preallocated with Count*15+2 slots. For example, 2 lists give indexes
            // 0 to 31, and index 31 is kept for LA. The filling loop below only overwrites slots
            // and never adds any.
            for (int i = 0; i <= calcolo.VectElencoImporti.Count * 15 + 1; i++)
            {
                _vectImpoIniziali.Add(new Calcoli.Appoggio.RigoImportiTotaliSomme());
            }

            // z is one write cursor shared by all lists, so each list's codes follow straight
            // after the previous list's. Its order is: each works row, the net total, each labour
            // row, the labour total, each safety row, then the works-to-contract total.
            int j, z = -1;
            for (int i = 0; i < calcolo.VectElencoImporti.Count; i++)
            {
                // totale in economia
                for (j = 0; j <= calcolo.VectElencoImporti[i].VectRighiLavori.Count - 1; j++)
                {
                    z++;
                    _vectImpoIniziali[z].Codice = calcolo.VectElencoImporti[i].VectRighiLavori[j].Codice;
                    _vectImpoIniziali[z].Importo = calcolo.VectElencoImporti[i].VectRighiLavori[j].Importo;
                }
                // totale netto
                z++;
                _vectImpoIniziali[z].Codice = calcolo.VectElencoImporti[i].CodiceImportoNettoLavori;
                _vectImpoIniziali[z].Importo = calcolo.VectElencoImporti[i].TotaleNetto;

                // totale mano d'opera
                for (j = 0; j <= calcolo.VectElencoImporti[i].VectRighiManoOperaLordo.Count - 1; j++)
                {
                    z++;
                    _vectImpoIniziali[z].Codice = calcolo.VectElencoImporti[i].VectRighiManoOperaLordo[j].Codice;
                    _vectImpoIniziali[z].Importo = calcolo.VectElencoImporti[i].VectRighiManoOperaLordo[j].Importo;
                }
                z++;
                _vectImpoIniziali[z].Codice = calcolo.VectElencoImporti[i].CodiceImportoManoOperaLordo;
                _vectImpoIniziali[z].Importo = calcolo.VectElencoImporti[i].TotaleManoOperaLordo;

                // totale sicurezza
                for (j = 0; j <= calcolo.VectElencoImporti[i].VectRighiSicurezza.Count - 1; j++)
                {
                    z++;
                    _vectImpoIniziali[z].Codice = calcolo.VectElencoImporti[i].VectRighiSicurezza[j].Codice;
                    _vectImpoIniziali[z].Importo = calcolo.VectElencoImporti[i].VectRighiSicurezza[j].Importo;
                }
                z++;
                _vectImpoIniziali[z].Codice = calcolo.VectElencoImporti[i].CodiceTotaleLavoriDaAppaltare;
                _vectImpoIniziali[z].Importo = calcolo.VectElencoImporti[i].TotaleLavoriDaAppaltare;
                // Adds each list's works-to-contract total into the last slot. For example, lists
                // with totals 1000 and 500 give LA = 1500.
                _vectImpoIniziali[_vectImpoIniziali.Count - 1].Importo += calcolo.VectElencoImporti[i].TotaleLavoriDaAppaltare;
            }
            // totale lavori
            _vectImpoIniziali[_vectImpoIniziali.Count - 1].Codice = "LA";

            //elaborazione vettore per la display
            _vectDisplayImportiTotali.Clear();
            for (int i = 0; i <= calcolo.VectElencoImporti.Count - 1; i++)
            {
                // A list with a non-empty DescrizioneRipa gets a heading row with only a
                // description.
                if (!string.IsNullOrEmpty(calcolo.VectElencoImporti[i].DescrizioneRipa))
                {
                    _vectDisplayImportiTotali.Add(new Files.ABase.DatiFileSommeDisposizione());
                    _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Descrizione = calcolo.VectElencoImporti[i].DescrizioneRipa;
                }

                // totale in economia
                for (j = 0; j < calcolo.VectElencoImporti[i].VectRighiLavori.Count - 1; j++)
                {
                    // Within each group, every row but the last is shown in column 1, and the last
                    // row, used as the group total, is shown in column 2. The [Count - 1] accesses
                    // need every group to contain at least one row, otherwise they throw.
                    _vectDisplayImportiTotali.Add(new Files.ABase.DatiFileSommeDisposizione());
                    _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Descrizione = calcolo.VectElencoImporti[i].VectRighiLavori[j].Descrizione;
                    _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Importo1 = calcolo.VectElencoImporti[i].VectRighiLavori[j].Importo;
                }
                _vectDisplayImportiTotali.Add(new Files.ABase.DatiFileSommeDisposizione());
                _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Descrizione = calcolo.VectElencoImporti[i].VectRighiLavori[calcolo.VectElencoImporti[i].VectRighiLavori.Count - 1].Descrizione;
                _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Importo2 = calcolo.VectElencoImporti[i].VectRighiLavori[calcolo.VectElencoImporti[i].VectRighiLavori.Count - 1].Importo;

                // totale mano d'opera se scorporata
                if (_ptrLavoro.AumentoRibassoAstaMOperaScorporata == true)
                {
                    for (j = 0; j < calcolo.VectElencoImporti[i].VectRighiManoOperaLordo.Count - 1; j++)
                    {
                        _vectDisplayImportiTotali.Add(new Files.ABase.DatiFileSommeDisposizione());
                        _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Descrizione = calcolo.VectElencoImporti[i].VectRighiManoOperaLordo[j].Descrizione;
                        _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Importo1 = calcolo.VectElencoImporti[i].VectRighiManoOperaLordo[j].Importo;
                    }
                    _vectDisplayImportiTotali.Add(new Files.ABase.DatiFileSommeDisposizione());
                    _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Descrizione = calcolo.VectElencoImporti[i].VectRighiManoOperaLordo[calcolo.VectElencoImporti[i].VectRighiManoOperaLordo.Count - 1].Descrizione;
                    _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Importo2 = calcolo.VectElencoImporti[i].VectRighiManoOperaLordo[calcolo.VectElencoImporti[i].VectRighiManoOperaLordo.Count - 1].Importo;
                }

                // totale aumento-ribasso d'asta
                _vectDisplayImportiTotali.Add(new Files.ABase.DatiFileSommeDisposizione());

                // The adjustment row's label follows the sign of the auction percentage: positive
                // means increase, negative means reduction, and zero gives the combined label.
                if (_ptrLavoro.PtrFileDatiGeneraliLavoro.GetPercAuRibAsta() > 0)
                {
                    _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Descrizione = "Aumento d'asta";
                }
                else if (_ptrLavoro.PtrFileDatiGeneraliLavoro.GetPercAuRibAsta() < 0)
                {
                    _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Descrizione = "Ribasso d'asta";
                }
                else
                {
                    _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Descrizione = "Aumento/Ribasso d'asta";
                }

                // When the adjustment amount is zero, Importo2 is left unset, so the row shows
                // only its label.
                if (calcolo.VectElencoImporti[i].ImportoAuRibAsta != 0)
                {
                    _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Importo2 = calcolo.VectElencoImporti[i].ImportoAuRibAsta;
                }

                // totale netto
                _vectDisplayImportiTotali.Add(new Files.ABase.DatiFileSommeDisposizione());
                _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Descrizione = calcolo.VectElencoImporti[i].DescrizioneImportoNettoLavori;
                _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Importo2 = calcolo.VectElencoImporti[i].TotaleNetto;

                // totale mano d'opera se non scorporata
                if (_ptrLavoro.AumentoRibassoAstaMOperaScorporata == false)
                {
                    // Labour that is not split off is shown after the net total, using the same
                    // last-row-as-total layout as the other groups.
                    for (j = 0; j < calcolo.VectElencoImporti[i].VectRighiManoOperaLordo.Count - 1; j++)
                    {
                        _vectDisplayImportiTotali.Add(new Files.ABase.DatiFileSommeDisposizione());
                        _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Descrizione = calcolo.VectElencoImporti[i].VectRighiManoOperaLordo[j].Descrizione;
                        _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Importo1 = calcolo.VectElencoImporti[i].VectRighiManoOperaLordo[j].Importo;
                    }
                    _vectDisplayImportiTotali.Add(new Files.ABase.DatiFileSommeDisposizione());
                    _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Descrizione = calcolo.VectElencoImporti[i].VectRighiManoOperaLordo[calcolo.VectElencoImporti[i].VectRighiManoOperaLordo.Count - 1].Descrizione;
                    _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Importo2 = calcolo.VectElencoImporti[i].VectRighiManoOperaLordo[calcolo.VectElencoImporti[i].VectRighiManoOperaLordo.Count - 1].Importo;
                }

                // totale sicurezza
                for (j = 0; j < calcolo.VectElencoImporti[i].VectRighiSicurezza.Count - 1; j++)
                {
                    _vectDisplayImportiTotali.Add(new Files.ABase.DatiFileSommeDisposizione());
                    _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Descrizione = calcolo.VectElencoImporti[i].VectRighiSicurezza[j].Descrizione;
                    _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Importo1 = calcolo.VectElencoImporti[i].VectRighiSicurezza[j].Importo;
                }
                _vectDisplayImportiTotali.Add(new Files.ABase.DatiFileSommeDisposizione());
                _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Descrizione = calcolo.VectElencoImporti[i].VectRighiSicurezza[calcolo.VectElencoImporti[i].VectRighiSicurezza.Count - 1].Descrizione;
                _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Importo2 = calcolo.VectElencoImporti[i].VectRighiSicurezza[calcolo.VectElencoImporti[i].VectRighiSicurezza.Count - 1].Importo;

                // totale lavori da appaltare
                _vectDisplayImportiTotali.Add(new Files.ABase.DatiFileSommeDisposizione());
                // The heading text is prefixed to the description. An empty DescrizioneRipa still
                // leaves the " - " separator at the start.
                string xT = calcolo.VectElencoImporti[i].DescrizioneRipa + " - " + calcolo.VectElencoImporti[i].DescrizioneTotaleLavoriDaAppaltare;
                _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Descrizione = xT;
                _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Importo2 = calcolo.VectElencoImporti[i].TotaleLavoriDaAppaltare;
                // Only this row sets Importo3, which feeds the LA grid summary and AggiornaTotali.
                _vectDisplayImportiTotali[_vectDisplayImportiTotali.Count - 1].Importo3 = calcolo.VectElencoImporti[i].TotaleLavoriDaAppaltare;
            }

            // Called after every value has been copied into the two lists, because nothing reads
            // calcolo after this point.
            calcolo.DisposeDati();
        }

        /// <summary>
        /// Sets NProgressivo to the 1-based list position, so that the row numbers match the Rn
        /// references used after an insert or delete.
        /// </summary>
        private void RinumeraRigheInput()
        {
            int xN = 0;
            foreach (Files.ABase.DatiFileSommeDisposizione rr in _vectInputRighi)
            {
                xN++;
                rr.NProgressivo = xN;
            }
        }

        /// <summary>
        /// Evaluates the rows top to bottom. A formula that reads an earlier row sees that row's
        /// value from this pass, while a formula that reads a later row sees the later row's value
        /// from before this pass.
        /// </summary>
        protected virtual void RielaboraFormuleRigheInput()
        {
            for (int i = 0; i < _vectInputRighi.Count; i++)
            {
                ElaboraFormula(i);
            }
            if (_ptrDlgWInSommeDisposizioneComputo != null)
            {
                _ptrDlgWInSommeDisposizioneComputo.gridCtrlElencoSomme.RefreshData();
            }

            AggiornaTotali();
        }

        /// <summary>
        /// Returns false and leaves the row untouched if the row has no column code or no formula.
        /// Otherwise it expands the upper-cased formula, hands the string to TsPvc, and rounds the
        /// result to the currency decimals of the price column.
        /// </summary>
        protected bool ElaboraFormula(int pos)
        {
            if (string.IsNullOrEmpty(_vectInputRighi[pos].CodiceCampo) || string.IsNullOrEmpty(_vectInputRighi[pos].Formula))
                return false;

            string xCampo = _vectInputRighi[pos].CodiceCampo;
            string xFormula = _vectInputRighi[pos].Formula.ToUpper();

            ValoreArrotondato xNumero = new ValoreArrotondato();
            TsPvc xR = new TsPvc();

            xNumero.SetNumeroCifreDecimali(_ptrLavoro.DecimaliValutaColonnaPrezziComputoMetrico);

            string xStr = ElaboraStringaFormula(xFormula);

            xR.Assign(xStr);

            xNumero.Arrotonda(xR.Risultato());

            // All three columns are cleared first, so a row keeps a value only in the column its
            // code selects. A code other than C1, C2, S2, C3 or S3 leaves every column at zero but
            // still returns true.
            _vectInputRighi[pos].Importo1 = _vectInputRighi[pos].Importo2 = _vectInputRighi[pos].Importo3 = 0;

            if (String.Compare(xCampo, "C1") == 0)
                _vectInputRighi[pos].Importo1 = xNumero.ValoreArrotondatoDouble;
            else if (String.Compare(xCampo, "S2") == 0 || String.Compare(xCampo, "C2") == 0)
                _vectInputRighi[pos].Importo2 = xNumero.ValoreArrotondatoDouble;
            else if (String.Compare(xCampo, "S3") == 0 || String.Compare(xCampo, "C3") == 0)
                _vectInputRighi[pos].Importo3 = xNumero.ValoreArrotondatoDouble;
            return true;
        }

        /// <summary>
        /// Splits the formula into operand and operator tokens, replaces row references and known
        /// codes with numbers, and joins the tokens again. For example, "R1+LA*2" becomes the
        /// tokens R1, +, LA, *, 2.
        /// </summary>
        private string ElaboraStringaFormula(string f)
        {
            int i, j, n, Posizione;
            double TmpRiga;
            string MemRiga, riga, Campo;
            string Tmp = "";
            List<string> formula = new List<string>();

            // suddivide la formula in elementi (operandi e operatori)
            riga = f;
            i = -1;
            n = 0;
            // Slot 0 is a placeholder, so the tokens sit in slots 1 to n and both later loops
            // start at 1.
            formula.Add("");
            while (riga.Length > 0)
            {
                i++;
                Tmp += riga[i].ToString();
                // Tmp holds one character here whenever the previous token has just been taken, so
                // each operator or parenthesis becomes its own one-character token and the
                // remaining text is cut past it.
                if ((Tmp == "(") || (Tmp == "+") || (Tmp == "-") || (Tmp == "/") || (Tmp == "*") || (Tmp == ")"))
                {
                    n++;
                    formula.Add(Tmp);
                    riga = riga.Substring(1);
                    Tmp = "";
                    i = -1;
                }
                else
                {
                    if ((i + 1) < riga.Length)
                    {
                        // An operand ends just before the next operator. It is stored whole, so
                        // multi-character operands such as 12.5 or LA stay as one token.
                        if ((riga[i + 1] == '(') || (riga[i + 1] == '+') || (riga[i + 1] == '-') || (riga[i + 1] == '/') || (riga[i + 1] == '*') || (riga[i + 1] == ')'))
                        {
                            n++;
                            formula.Add(Tmp);
                            riga = riga.Substring(i + 1);
                            Tmp = "";
                            i = -1;
                            continue;
                        }
                    }
                    // The last operand in the string is stored and the loop ends because riga
                    // becomes empty.
                    if ((i + 1) >= riga.Length)
                    {
                        n++;
                        formula.Add(Tmp);
                        riga = "";
                        Tmp = "";
                        i = -1;
                    }
                }
            }

            // sostituisce i riferimenti a importi calcolati
            for (i = 1; i <= n; i++)
            {
                // Any token starting with R is read as a row reference, using the column chosen by
                // that row's code. An out-of-range row or an unknown code gives 0. Convert.ToInt32
                // throws FormatException if the rest of the token is not an integer.
                if (formula[i][0] == 'R')
                {
                    Posizione = System.Convert.ToInt32(formula[i].Substring(1)) - 1;
                    if (Posizione >= 0 && Posizione < _vectInputRighi.Count)
                    {
                        Campo = _vectInputRighi[Posizione].CodiceCampo;
                        if (String.Compare(Campo, "C1") == 0)
                            TmpRiga = _vectInputRighi[Posizione].Importo1;
                        else if (String.Compare(Campo, "S2") == 0 || String.Compare(Campo, "C2") == 0)
                            TmpRiga = _vectInputRighi[Posizione].Importo2;
                        else if (String.Compare(Campo, "S3") == 0 || String.Compare(Campo, "C3") == 0)
                            TmpRiga = _vectInputRighi[Posizione].Importo3;
                        else
                            TmpRiga = 0;
                    }
                    else
                        TmpRiga = 0;

                    // The number is formatted with the current culture, which is why commas are
                    // turned into dots before the string is returned.
                    formula[i] = TmpRiga.ToString();
                }

                // The code lookup runs after the row step and uses the first match. For example,
                // with LA = 1500, the token LA becomes "1500".
                if (formula[i].Length > 0)
                {
                    for (j = 0; j < _vectImpoIniziali.Count; j++)
                    {
                        if (String.Compare(_vectImpoIniziali[j].Codice, formula[i]) == 0)
                        {
                            formula[i] = _vectImpoIniziali[j].Importo.ToString();
                            break;
                        }
                    }
                }
            }

            // ricompone la formula
            riga = "";
            for (i = 1; i <= n; i++)
                riga += formula[i];

            // Decimal commas from a comma-decimal culture become dots, so 1234,5 turns into
            // 1234.5. Commas typed in the formula itself are replaced too.
            return riga.Replace(',', '.');
        }

        /// <summary>
        /// The project total is the sum of Importo3 over the computed display rows and the input
        /// rows. It is written with two decimals only when a window exists.
        /// </summary>
        private void AggiornaTotali()
        {
            double xTotale = 0;
            foreach (Files.ABase.DatiFileSommeDisposizione rr in _vectDisplayImportiTotali)
            {
                xTotale += rr.Importo3;
            }
            foreach (Files.ABase.DatiFileSommeDisposizione rr in _vectInputRighi)
            {
                xTotale += rr.Importo3;
            }
            if (_ptrDlgWInSommeDisposizioneComputo != null)
            {
                _ptrDlgWInSommeDisposizioneComputo.txtBlockITotaleProgetto.Text = xTotale.ToString("n2");
            }
        }

        /// <summary>
        /// Rebuilds the computed lists with a progress dialog, binds the totals grid, and adds a
        /// column-3 sum labelled as the LA total.
        /// </summary>
        public virtual void DisplayImportiTotali()
        {
            InitVettoreImportiIniziali(false);

            _ptrDlgWInSommeDisposizioneComputo.gridCtrlElencoITotali.ItemsSource = _vectDisplayImportiTotali;

            _ptrDlgWInSommeDisposizioneComputo.gridCtrlElencoITotali.TotalSummary.Add(DevExpress.Data.SummaryItemType.Sum, "Importo3").DisplayFormat = "IMP.LAVORI (LA): {0:n2}";
        }

        /// <summary>
        /// Reads every stored row into the input list through a data adapter, binds the input grid
        /// with sums for all three columns, and shows the saved description. The total includes
        /// computed rows only if they have already been built.
        /// </summary>
        public virtual void FileToForm()
        {
            string xDescrizione = "";
            string xIva = "";

            Files.ABase.FileSommeDisposizione02 xFile = _ptrLavoro.PtrFileSommeDisposizioneComputo;

            DataTable xTabella = new DataTable();

            xTabella.Locale = CultureInfo.InvariantCulture;

            // The adapter is added at index 0 of VectDataAdapter and released by index 0 after the
            // rows are read.
            xFile.AddSQLiteDataAdapterNOTransaction(xFile.StringaQueryDefault);
            ((System.Data.Common.DbDataAdapter)xFile.VectDataAdapter[0]).Fill(xTabella);

            foreach (DataRow dataRow in xTabella.Rows)
            {
                _vectInputRighi.Add(new Files.ABase.DatiFileSommeDisposizione());
                xFile.LeggiRecordNOTransaction(_vectInputRighi[_vectInputRighi.Count - 1], dataRow);
            }
            xFile.DisposeDataAdapterNOTransaction(0, true);

            xTabella.Dispose();
            xTabella = null;

            // With nothing stored, one row numbered 1 with code C3 is added, so the grid has a row
            // to edit and its value counts toward the project total.
            if (VectInputRighi.Count == 0)
            {
                VectInputRighi.Add(new Files.ABase.DatiFileSommeDisposizione());
                VectInputRighi[0].NProgressivo = 1;
                VectInputRighi[0].CodiceCampo = "C3";
            }

            if (_ptrDlgWInSommeDisposizioneComputo != null)
            {
                _ptrDlgWInSommeDisposizioneComputo.gridCtrlElencoSomme.ItemsSource = _vectInputRighi;

                _ptrDlgWInSommeDisposizioneComputo.gridCtrlElencoSomme.TotalSummary.Add(DevExpress.Data.SummaryItemType.Sum, "Importo1").DisplayFormat = "{0:n2}";
                _ptrDlgWInSommeDisposizioneComputo.gridCtrlElencoSomme.TotalSummary.Add(DevExpress.Data.SummaryItemType.Sum, "Importo2").DisplayFormat = "{0:n2}";
                _ptrDlgWInSommeDisposizioneComputo.gridCtrlElencoSomme.TotalSummary.Add(DevExpress.Data.SummaryItemType.Sum, "Importo3").DisplayFormat = "{0:n2}";

                // Only the description part of the stored title is shown.
                _ptrLavoro.PtrFileDatiGeneraliLavoro.GetTitoloSommeDisposizione(ref xDescrizione, ref xIva);

                _ptrDlgWInSommeDisposizioneComputo.txtDescrSommeDisp.Text = xDescrizione;
            }

            AggiornaTotali();
        }

        /// <summary>
        /// Removes the selected rows one at a time, working from the last selected item back to the
        /// first. Each item is found by scanning the list from the end with IsEquals. After each
        /// removal, the Rn references in the rows that followed are moved down by one.
        /// </summary>
        public void EliminaRigheMisure(DevExpress.Xpf.Core.ObservableCollectionCore<object> rowsSelected)
        {
            int i, j, k, d, num;
            string stringa;
            string stringa1;
            bool trovato;

            num = _vectInputRighi.Count;
            d = rowsSelected.Count - 1;
            // num walks down from the end of the list. A match removes the row, moves to the
            // previous selected item, and starts the scan again from the new end.
            while (_vectInputRighi.Count > 0 && d >= 0 && _vectInputRighi.Count > num - 1)
            {
                num--;
                if (_vectInputRighi.Count > num &&
                    _vectInputRighi[num].IsEquals((Files.ABase.DatiFileSommeDisposizione)rowsSelected[d]))
                {
                    int pos = ((Files.ABase.DatiFileSommeDisposizione)rowsSelected[d]).NProgressivo;

                    _vectInputRighi.RemoveAt(num);
                    for (k = num; k < _vectInputRighi.Count; k++)
                    {
                        // The removed row had number num+1, so rows that were numbered num+2 to
                        // the old count each drop by one. For example, removing row 2 of 4 turns
                        // the formula "R3+R4" into "R2+R3". Numbers are taken in ascending order
                        // so that a term already lowered is never matched again.
                        for (i = num + 2; i <= _vectInputRighi.Count + 1; i++)
                        {
                            if (!string.IsNullOrEmpty(_vectInputRighi[k].Formula))
                            {
                                stringa = "R" + i.ToString();
                                stringa1 = "R" + (i - 1).ToString();
                                // Only references that make up a whole '+'-separated term are
                                // rewritten, and only in rows after the removed one. A term such
                                // as R3*2 is left as it is, and so are references in earlier rows
                                // or references to the removed row.
                                string[] xF = _vectInputRighi[k].Formula.ToUpper().Split('+');
                                trovato = false;
                                for (j = 0; j < xF.Length; j++)
                                {
                                    if (String.Compare(xF[j], stringa) == 0)
                                    {
                                        xF[j] = stringa1;
                                        trovato = true;
                                        break;
                                    }
                                }
                                if (trovato == true)
                                {
                                    _vectInputRighi[k].Formula = "";
                                    for (j = 0; j < xF.Length; j++)
                                    {
                                        _vectInputRighi[k].Formula += xF[j];
                                        if (j != xF.Length - 1)
                                        {
                                            _vectInputRighi[k].Formula += "+";
                                        }
                                    }
                                }
                            }
                        }
                    }
                    d--;
                    num = _vectInputRighi.Count;
                }
            }
            // Renumbers first so that NProgressivo matches the rewritten references, then
            // recomputes every formula and the total.
            RinumeraRigheInput();
            RielaboraFormuleRigheInput();
            AggiornaTotali();
        }

        /// <summary>
        /// Inserts an empty row after the first selected row, found with IsEquals, and adds one to
        /// every Rn reference, in all rows, that points at a row after the insertion point.
        /// </summary>
        public void AggiungiNuovaRigaMisura(DevExpress.Xpf.Core.ObservableCollectionCore<object> rowsSelected)
        {
            foreach (Files.ABase.DatiFileSommeDisposizione rr in _vectInputRighi)
            {
                if (rr.IsEquals((Files.ABase.DatiFileSommeDisposizione)rowsSelected[0]))
                {
                    // devo inserire la nuova riga dopo quella corrente
                    int p = ((Files.ABase.DatiFileSommeDisposizione)rowsSelected[0]).NProgressivo - 1;
                    if (p < 0)
                        p = 0;

                    // NProgressivo is 1-based, so p is the selected row's index and the new row
                    // goes at p+1. The new row's own number is pos+1.
                    int pos = p + 1;
                    if (pos < 0)
                        pos = 0;
                    _vectInputRighi.Insert(pos, new Files.ABase.DatiFileSommeDisposizione());

                    int k, j, i;
                    string stringa;
                    string stringa1;
                    bool trovato;
                    for (k = _vectInputRighi.Count - 1; k >= 0; k--)
                    {
                        // Rows that were numbered pos+1 and higher now come one later. Numbers are
                        // taken from high to low so that an R5→R6 rewrite cannot be caught again
                        // by a later R4→R5 step. For example, inserting after row 1 of 3 turns
                        // "R1+R2+R3" into "R1+R3+R4".
                        for (i = _vectInputRighi.Count - 1; i > pos; i--)
                        {
                            if (!string.IsNullOrEmpty(_vectInputRighi[k].Formula))
                            {
                                stringa = "R" + i.ToString();
                                stringa1 = "R" + (i + 1).ToString();
                                // As with deletion, only whole '+'-separated terms are matched,
                                // and a rewritten formula is saved in upper case.
                                string[] xF = _vectInputRighi[k].Formula.ToUpper().Split('+');
                                trovato = false;
                                for (j = 0; j < xF.Length; j++)
                                {
                                    if (String.Compare(xF[j], stringa) == 0)
                                    {
                                        xF[j] = stringa1;
                                        trovato = true;
                                        break;
                                    }
                                }
                                if (trovato == true)
                                {
                                    _vectInputRighi[k].Formula = "";
                                    for (j = 0; j < xF.Length; j++)
                                    {
                                        _vectInputRighi[k].Formula += xF[j];
                                        if (j != xF.Length - 1)
                                        {
                                            _vectInputRighi[k].Formula += "+";
                                        }
                                    }
                                }
                            }
                        }
                    }
                    RinumeraRigheInput();
                    RielaboraFormuleRigheInput();
                    AggiornaTotali();
                    break;
                }
            }
        }

        /// <summary>
        /// A row index of -1 recomputes every row and refreshes the whole grid. Any other index
        /// recomputes only that row, and the grid row is refreshed only when the row had both a
        /// code and a formula.
        /// </summary>
        public virtual void ElaboraFormulaRigo(int nRigaAttuale)
        {
            if (nRigaAttuale != -1)
            {
                if (ElaboraFormula(nRigaAttuale))
                {
                    _ptrDlgWInSommeDisposizioneComputo.gridCtrlElencoSomme.RefreshRow(nRigaAttuale);
                }
            }
            else
            {
                RielaboraFormuleRigheInput();
                _ptrDlgWInSommeDisposizioneComputo.gridCtrlElencoSomme.RefreshData();
            }
        }

        /// <summary>
        /// Empties the store and appends the rows in list order, so the saved order fixes the Rn
        /// numbering after reload. The window's description is saved as the title.
        /// </summary>
        public virtual void FormToFile()
        {
            Files.ABase.FileSommeDisposizione02 xFile = _ptrLavoro.PtrFileSommeDisposizioneComputo;

            xFile.Delete("");

            foreach (Files.ABase.DatiFileSommeDisposizione d in _vectInputRighi)
            {
                xFile.ScriviRecordAppend(d);
            }

            _ptrLavoro.PtrFileDatiGeneraliLavoro.SetTitoloSommeDisposizione(_ptrDlgWInSommeDisposizioneComputo.txtDescrSommeDisp.Text, 0);
        }

        /// <summary>
        /// Rebuilds the code lookup and then recomputes every formula, so formulas see the new
        /// amounts. When xStampa is true and no window is attached, the calculation runs without a
        /// progress dialog.
        /// </summary>
        public virtual void RielaboraTotali(bool xStampa = false)
        {
            InitVettoreImportiIniziali(xStampa);
            RielaboraFormuleRigheInput();
        }
    }
}
