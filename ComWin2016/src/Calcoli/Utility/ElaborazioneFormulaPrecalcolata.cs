/*
 * Computes a precalculated formula held in two archive records. The three optional sub-formulas
 * are expanded and evaluated first. The main formula then has PI and PF replaced, takes the
 * sub-formula results in place of the names in slots 9 to 11, and has the remaining variable
 * values filled in before it is evaluated. Each expansion swaps variable names for values from
 * _ptrVectValori, turns decimal commas into dots, hands the text to TsPvc and rounds the result to
 * _nCifreDecimali places. The caller builds the object, calls Elabora, then reads Formula (the
 * expanded text, prefixed with the DE value and a colon when one is set) and Risultato.
 */
using System;
using System.Collections.Generic;
using ElreDex.Date;
using ElreDex.Arrotondamenti;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ComWin2016.Calcoli.Utility
{
    class ElaborazioneFormulaPrecalcolata
    {
        /// <summary>
        /// Record 01 supplies the main formula text and the three sub-formulas; record 02 supplies
        /// NomeVariabile, the names matched by position against _ptrVectValori.
        /// </summary>
        Files.ABase.DatiFileFormulePrecalcolate01 _ptrDatiArchFormula1;
        Files.ABase.DatiFileFormulePrecalcolate02 _ptrDatiArchFormula2;
        /// <summary>
        /// Decimal places used by ValoreArrotondato for every evaluated result, sub-formulas
        /// included, so sub-formula values are already rounded when they are put into the main
        /// formula.
        /// </summary>
        int _nCifreDecimali;
        /// <summary>
        /// Entry i of this list holds the value for the variable named at NomeVariabile[i], as the
        /// archive page stores them: nine plain variables, then the three formula ones.
        /// </summary>
        List<GestoreDialoghi.Libri.RigoFormulaPrecalcolata> _ptrVectValori;
        string _descrFormula;				        // descrizione della formula precalcolata

        string _formula;						            // formula espansa
        double _risultato;
        public string Formula { get => _formula; }
        public double Risultato { get => _risultato;  }

        /// <summary>
        /// Init runs first so that _descrFormula and the two results start empty; the value list is
        /// stored as a reference and read again on each Elabora.
        /// </summary>
        public ElaborazioneFormulaPrecalcolata(Files.ABase.DatiFileFormulePrecalcolate01 ptr1, Files.ABase.DatiFileFormulePrecalcolate02 ptr2, int nDec, List<GestoreDialoghi.Libri.RigoFormulaPrecalcolata> _ptr) {
            Init();
            _ptrDatiArchFormula1 = ptr1;
            _ptrDatiArchFormula2 = ptr2;
            _nCifreDecimali = nDec;
            _ptrVectValori = _ptr;
        }

        void Init()
        {
            _ptrDatiArchFormula1 = null;
            _ptrDatiArchFormula2 = null;
            _ptrVectValori = null;
            _nCifreDecimali = 0;
            _descrFormula = "";
            _formula = "";
            _risultato = 0.0;
        }

        /// <summary>
        /// The three sub-formulas are evaluated first, because the main formula refers to their
        /// results through the variable names from slot 9 onward.
        /// </summary>
        void ComponiFormula() {
            // These stay 0.0 when their sub-formula is blank, so the matching slot name is then
            // replaced by "0".
            Double val1 = 0.0, val2 = 0.0, val3 = 0.0;
            int i, nPtr;
            String t, val = "";
            String outString, t1;

            // Cleared first, so after Elabora a blank main formula leaves Risultato at 0.0 and
            // Formula empty.
            _risultato = 0.0;
            _formula = "";

            // elabora la prima variabile, composta da altre variabili
            if (!string.IsNullOrEmpty(_ptrDatiArchFormula1.FormulaPrecalcolata1.Trim()))
                val1 = CalcolaFormulaPrecalcolata(out outString, _ptrDatiArchFormula1.FormulaPrecalcolata1);

            // elabora la seconda variabile, composta da altre variabili
            if (!string.IsNullOrEmpty(_ptrDatiArchFormula1.FormulaPrecalcolata2.Trim()))
                val2 = CalcolaFormulaPrecalcolata(out outString, _ptrDatiArchFormula1.FormulaPrecalcolata2);

            // elabora la terza variabile, composta da altre variabili
            if (!string.IsNullOrEmpty(_ptrDatiArchFormula1.FormulaPrecalcolata3.Trim()))
                val3 = CalcolaFormulaPrecalcolata(out outString, _ptrDatiArchFormula1.FormulaPrecalcolata3);

            // elabora la formula
            if (!string.IsNullOrEmpty(_ptrDatiArchFormula1.Formula.Trim()))
            {
                t = _ptrDatiArchFormula1.Formula;
                // PI and PF are replaced before any variable substitution, and only in the main
                // formula; CalcolaFormulaPrecalcolata later skips the PF slot, so its raw value is
                // never pasted in.
                ElaboraStringaSpeciale(ref t);
                // Slot 9 pairs with val1, slot 10 with val2 and slot 11 with val3. An empty or
                // absent name still uses up its slot, so the later names keep their pairing.
                i = 9;
                nPtr = 1; // cerca valore della variabile sensibile nel vett.valori
                // i advances only when the current name is blank or no longer occurs in t. A found
                // name is therefore replaced on one pass and skipped on the next: "2*L1+L1", with
                // L1 in slot 9 and val1 = 3, becomes "2*3+3".
                while (i < _ptrDatiArchFormula2.NomeVariabile.Count)
                {
                    t1 = _ptrDatiArchFormula2.NomeVariabile[i];
                    if (!string.IsNullOrWhiteSpace(t1))
                    {
                        t1 = t1.Trim();
                        // IndexOf matches substrings, so a name also matches inside any longer
                        // name that contains it.
                        if (t.IndexOf(t1) == -1)
                        {
                            nPtr++;
                            i++;
                            continue;
                        }
                        if (nPtr == 1)
                            val = val1.ToString();
                        else if (nPtr == 2)
                            val = val2.ToString();
                        else if (nPtr == 3)
                            val = val3.ToString();

                        // ToString follows the current culture, and commas become dots so the
                        // expression always uses a dot separator; 2,5 becomes 2.5.
                        t = t.Replace(t1, val.Replace(",", "."));
                    }
                    else
                    {
                        nPtr++;
                        i++;
                    }
                }
                // The slot 9 to 11 names are already gone, so this call fills in the remaining
                // variable values, records DE in _descrFormula, evaluates, and returns the fully
                // expanded text through t.
                _risultato = CalcolaFormulaPrecalcolata(out t, t);
                _formula = t;
                // _descrFormula was set by the call above if a slot named DE lies within the value
                // list's range.
                if (!string.IsNullOrEmpty(_descrFormula))
                    _formula = _descrFormula + ":" + _formula;
            }
        }

        // espande e calcola la formula precalcolata
        double CalcolaFormulaPrecalcolata(out string outString, string expr)
        {
            string t1;
            string t2, val;
            int i;
            TsPvc tsPvc = new TsPvc();

            t1 = expr;
            // cerca il valore della variabile
            i = 0;
            // The loop runs over the value list's length and reads NomeVariabile with the same i,
            // so both lists are read in step. i advances only once its name is absent from t1,
            // after one Replace has removed every occurrence. The DE value becomes the description
            // and is not substituted; PF is left for ElaboraStringaSpeciale.
            while (i < _ptrVectValori.Count)
            {
                t2 = _ptrDatiArchFormula2.NomeVariabile[i].Trim();
                if (!string.IsNullOrEmpty(t2))
                {
                    if (t2 == "DE")
                        _descrFormula = _ptrVectValori[i].Valore;
                    if (t1.IndexOf(t2) != -1 && t2 != "DE" && t2 != "PF")
                    {
                        val = _ptrVectValori[i].Valore;
                        t1 = t1.Replace(t2, val.Replace(",", "."));
                    }
                    else
                        i++;
                }
                else
                    i++;
            }
            // outString is the text before evaluation: "A*B" with A = 2,5 and B = 4 gives "2.5*4".
            outString = t1;
            tsPvc.Assign(t1);

            // The TsPvc result is rounded to _nCifreDecimali places before it is returned.
            ValoreArrotondato val1 = new ValoreArrotondato();
            val1.SetNumeroCifreDecimali(_nCifreDecimali);
            val1.Arrotonda(tsPvc.Risultato());

            return val1.ValoreArrotondatoDouble;
        }

        /// <summary>
        /// Replaces PI with π, written with a dot separator, and PF with the PesoFerro table entry
        /// for the integer stored in the PF slot's value.
        /// </summary>
        void ElaboraStringaSpeciale(ref string expr)
        {
            string t;
            int i, nPtr;
            int n;
            double valore;

            // Matching is on substrings, so PI is also replaced inside any longer name that
            // contains it.
            if (expr.IndexOf("PI") != -1)
            {
                t = (3.1415926535897932384626433832795).ToString();
                expr = expr.Replace("PI", t.Replace(",", "."));
            }
            if (expr.IndexOf("PF") != -1)
            {
                // Searches for the slot named "PF"; its value is the diameter.
                i = 0;
                while (i < _ptrDatiArchFormula2.NomeVariabile.Count)
                {
                    if (_ptrDatiArchFormula2.NomeVariabile[i].Trim() == "PF")
                        break;
                    else
                        i++;
                }
                nPtr = i;
                // Convert.ToInt32 throws on text that is not an integer; a stored 12 yields 0.888.
                n = Convert.ToInt32(_ptrVectValori[nPtr].Valore);
                valore = PesoFerro(n);
                t = valore.ToString().Replace(",", ".");
                expr = expr.Replace("PF", t);
            }
        }

        /// <summary>
        /// Table lookup: 3 to 30 return the listed values, while 1, 2 and anything outside 1..30
        /// return 0.0; for example 16 gives 1.578.
        /// </summary>
        double PesoFerro(int diametro)
        {
            double pf;

            switch (diametro)
            {
                case 1: pf = 0.000; break;
                case 2: pf = 0.000; break;
                case 3: pf = 0.056; break;
                case 4: pf = 0.099; break;
                case 5: pf = 0.154; break;
                case 6: pf = 0.222; break;
                case 7: pf = 0.302; break;
                case 8: pf = 0.395; break;
                case 9: pf = 0.499; break;
                case 10: pf = 0.617; break;
                case 11: pf = 0.746; break;
                case 12: pf = 0.888; break;
                case 13: pf = 1.042; break;
                case 14: pf = 1.208; break;
                case 15: pf = 1.387; break;
                case 16: pf = 1.578; break;
                case 17: pf = 1.782; break;
                case 18: pf = 1.998; break;
                case 19: pf = 2.226; break;
                case 20: pf = 2.466; break;
                case 21: pf = 2.719; break;
                case 22: pf = 2.984; break;
                case 23: pf = 3.262; break;
                case 24: pf = 3.551; break;
                case 25: pf = 3.853; break;
                case 26: pf = 4.168; break;
                case 27: pf = 4.495; break;
                case 28: pf = 4.834; break;
                case 29: pf = 5.185; break;
                case 30: pf = 5.549; break;
                default: pf = 0.0; break;
            }
            return pf;
        }

        /// <summary>
        /// Public entry point; Formula and Risultato hold the outcome only after this call.
        /// </summary>
        public void Elabora() { ComponiFormula(); }

    }
}
