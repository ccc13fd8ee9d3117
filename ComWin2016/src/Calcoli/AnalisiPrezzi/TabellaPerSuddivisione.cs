/*
 * Keeps a table of DatiRigoTabellaAp rows and a list of PrezzoArticolo objects, both tied to one
 * calculation type fixed at construction. The constructor allocates both lists and then resets the
 * remaining state through Init. RiordinaRigheTabella orders the rows by their GruppoRiordino key.
 * AccorpaRigheTabella folds each non-group row into an earlier one with the same ClasseCorta and
 * Suddivisione1, summing quantities and per-price costs. Merging scans every later row, so the
 * sort only decides which row of a matching set is kept.
 */
using System. 
        Collections.Generic;
using ComWin2016.Calcoli.Definizioni;
using ComWin2016.Calcoli.ElencoPrezzi;

namespace ComWin2016.Calcoli.AnalisiPrezzi
{        internal class TabellaPerSuddivisione
        {
                /// <summary>
                /// Calculation type passed to every PrezzoArticolo created here and to the scratch
                /// row used while sorting.
                /// </summary>
                private int _tipoCalcoloMOpera;

                private string _oldCodice;

                private int _progrGetTabella;

                private List<DatiRigoTabellaAp> _vectRigheTabella;

                private List<PrezzoArticolo> _vectPrzArticolo;

                public string OldCodice
                {
                        get
                        {
                                return this._oldCodice;
                        }
                        set
                        {
                                this._oldCodice = value;
                        }
                }

                public int ProgressivoGetTabella
                {
                        get
                        {
                                return this._progrGetTabella;
                        }
                        set
                        {
                                this._progrGetTabella = value;
                        }
                }

                public List<DatiRigoTabellaAp> VectRigheTabella
                {
                        get
                        {
                                return this._vectRigheTabella;
                        }
                        set
                        {
                                this._vectRigheTabella = value;
                        }
                }

                public List<PrezzoArticolo> VectPrezzoArticoloDaApplicare
                {
                        get
                        {
                                return this._vectPrzArticolo;
                        }
                        set
                        {
                                this._vectPrzArticolo = value;
                        }
                }

                /// <summary>
                /// Alloca must run before Init, because Init clears the rows list that Alloca
                /// creates.
                /// </summary>
                public TabellaPerSuddivisione(int tipoMopera)
                {
                        this._tipoCalcoloMOpera = tipoMopera;
                        this.Alloca(tipoMopera);
                        this.Init();
                }

                private void Alloca(int tipoMopera)
                {
                        this.VectRigheTabella = new List<DatiRigoTabellaAp>();
                        this.VectPrezzoArticoloDaApplicare = new List<PrezzoArticolo>();
                        // Uses <= so the list holds NUMEROPREZZI + 1 entries, index 0 included;
                        // the per-price costs below are read from 1 to NUMEROPREZZI.
                        for (int a = 0; a <= DefinizioniGenerali.NUMEROPREZZI; a++)
                        {
                                this.VectPrezzoArticoloDaApplicare.Add(new PrezzoArticolo(tipoMopera));
                        }
                }

                /// <summary>
                /// Sets the old code to empty and the progressive counter to zero, and empties the
                /// rows while leaving the price list untouched.
                /// </summary>
                private void Init()
                {
                        this.OldCodice = "";
                        this.ProgressivoGetTabella = 0;
                        this.VectRigheTabella.Clear();
                }

                /// <summary>
                /// Stable bubble sort of rows by GruppoRiordino. With fewer than two rows the key
                /// list has at most one entry, so nothing moves.
                /// </summary>
                public void RiordinaRigheTabella()
                {
                        string scambio;
                        // Scratch row that holds row a's values while rows a and a+1 are
                        // exchanged.
                        DatiRigoTabellaAp elemento = new DatiRigoTabellaAp(this._tipoCalcoloMOpera);
                        List<string> vettStringa = new List<string>();
                        // Collects the sort keys of every row, in the same order as the rows
                        // they belong to.
                        for (int a = 0; a < this.VectRigheTabella.Count; a++)
                        {
                                vettStringa.Add("");
                                scambio = this.VectRigheTabella[a].GruppoRiordino;
                                vettStringa[vettStringa.Count - 1] = scambio;
                        }
                        bool cambiato;
                        // Each pass stops at its first swap and the next pass starts again from
                        // index 0, so the loop ends only after a full pass finds no key greater
                        // than the one after it. Example: keys B, A, C swap once to A, B, C, then
                        // one pass with no swap ends the loop.
                        do
                        {
                                cambiato = false;
                                for (int a = 0; a < vettStringa.Count - 1; a++)
                                {
                                        // Swaps only when the first key is strictly greater, so
                                        // rows with equal keys keep their order; string.Compare
                                        // here uses the current culture.
                                        if (string.Compare(vettStringa[a], vettStringa[a + 1]) > 0)
                                        {
                                                // The keys move together with the rows so that
                                                // vettStringa stays aligned with VectRigheTabella.
                                                scambio = vettStringa[a];
                                                vettStringa[a] = vettStringa[a + 1];
                                                vettStringa[a + 1] = scambio;
                                                elemento.Assign(this.VectRigheTabella[a]);
                                                this.VectRigheTabella[a].Assign(this.VectRigheTabella[a + 1]);
                                                this.VectRigheTabella[a + 1].Assign(elemento);
                                                cambiato = true;
                                                break;
                                        }
                                }
                        } while (cambiato);
                }

                /// <summary>
                /// Keeps the earliest row of each matching set and removes the rest, so the
                /// surviving rows stay in their existing order.
                /// </summary>
                public void AccorpaRigheTabella()
                {
                        for (int a = 0; a < this.VectRigheTabella.Count; a++)
                        {
                                // Group rows are never merged into another row, and no row is
                                // merged into them.
                                if (a < this.VectRigheTabella.Count && this.VectRigheTabella[a].RigaGruppo == false)
                                {
                                        for (int b = a + 1; b < this.VectRigheTabella.Count; b++)
                                        {
                                                if (this.VectRigheTabella[b].RigaGruppo == false && string.Compare(this.VectRigheTabella[b].ClasseCorta, this.VectRigheTabella[a].ClasseCorta) == 0 && this.VectRigheTabella[b].Suddivisione1 == this.VectRigheTabella[a].Suddivisione1)
                                                {
                                                        this.VectRigheTabella[a].Qta += this.VectRigheTabella[b].Qta;
                                                        // Starts at 1, so the cost at index 0 is not summed.
                                                        for (int c = 1; c <= DefinizioniGenerali.NUMEROPREZZI; c++)
                                                        {
                                                                this.VectRigheTabella[a].CostoBaseVoce[c] += this.VectRigheTabella[b].CostoBaseVoce[c];
                                                        }
                                                        // Removing b and decrementing a makes the outer loop
                                                        // come back to row a, which folds in one further
                                                        // match on each visit. Example: three matching rows
                                                        // with quantities 2, 3 and 4 end as a single row
                                                        // with quantity 9.
                                                        this.VectRigheTabella.RemoveAt(b);
                                                        a--;
                                                        break;
                                                }
                                        }
                                }
                        }
                }
        }

}
