/*
 * Splits the job's bill-of-quantities amounts into net work, safety cost and labour, both as
 * class-wide totals per billing kind (AMisura, ACorpo, InEconomia) and per group of rows. Elabora
 * reads the job settings, creates the price calculator and calls CalcolaImporti. CalcolaImporti
 * builds the groups and walks every registration row. Each row gets rounded amounts that go to
 * AggiornaTotali. It then derives each group's discount, TotaleNetto and TotaleLavoriDaAppaltare.
 * PtrLavoro must be set before Elabora, because every step reads the job through it;
 * MemorizzaImporti then optionally saves the three class-wide triples.
 */
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.FilesComWin;
using System;
using System.Collections.Generic;
using System.Data;

namespace ComWin2016.Calcoli.Prezzi
{
    class CalcoloImportiComputoSicurezza
    {
        /// <summary>
        /// Job being computed; nothing here assigns it except the property setter, and Init sets it
        /// back to null.
        /// </summary>
        Gestione.Lavoro _ptrLavoro;
        /// <summary>
        /// Null until Elabora calls AllocaCalcolaPrezzoSicurezza; every row's unit prices come from
        /// it.
        /// </summary>
        CalcolaPrezzo _cPrezzoSicurezza;
        /// <summary>
        /// Class-wide net totals per billing kind; zeroed at the start of each CalcolaImporti and
        /// summed by AggiornaTotali.
        /// </summary>
        double _totaleAMisura, _totaleACorpo, _totaleInEconomia;
        double _totaleSicurezzaAMisura, _totaleSicurezzaACorpo, _totaleSicurezzaInEconomia;
        double _totaleManoOperaAMisura, _totaleManoOperaACorpo, _totaleManoOperaInEconomia;
        /// <summary>
        /// One entry per group; each entry's row vectors use indexes 0, 1 and 2 for AMisura, ACorpo
        /// and InEconomia, and index 3 for their sum.
        /// </summary>
        List<GruppoImporti> vectElencoImporti;
        /// <summary>
        /// Read from GetDeterminazioneCostiSicurezza in Elabora: 0 prices rows through
        /// CalcolaImportoConElencoPrezzi, 1 through CalcolaImportoConRipartizioni; any other value
        /// accumulates no row, and 2 also forces a single group.
        /// </summary>
        int ricavaSicurezza;
        /// <summary>
        /// When true, labour is part of the discount base and of TotaleNetto, so
        /// TotaleLavoriDaAppaltare does not add it a second time.
        /// </summary>
        bool auRibAstaManoOperaScorporata;
        /// <summary>
        /// Rounder shared by the per-row amounts; its decimals are set in Elabora.
        /// </summary>
        ElreDex.Arrotondamenti.ValoreArrotondato arrotonda;

        #region PROPRIETA
        public Gestione.Lavoro PtrLavoro { get => _ptrLavoro; set => _ptrLavoro = value; }
        /// <summary>
        /// Returns the live list, so callers see it refilled by the next Elabora.
        /// </summary>
        public List<GruppoImporti> VectElencoImporti { get => vectElencoImporti; }
        public double TotaleAMisura { get => _totaleAMisura; set => _totaleAMisura = value; }
        public double TotaleACorpo { get => _totaleACorpo; set => _totaleACorpo = value; }
        public double TotaleInEconomia { get => _totaleInEconomia; set => _totaleInEconomia = value; }
        public double TotaleSicurezzaAMisura { get => _totaleSicurezzaAMisura; set => _totaleSicurezzaAMisura = value; }
        public double TotaleSicurezzaACorpo { get => _totaleSicurezzaACorpo; set => _totaleSicurezzaACorpo = value; }
        public double TotaleSicurezzaInEconomia { get => _totaleSicurezzaInEconomia; set => _totaleSicurezzaInEconomia = value; }
        public double TotaleManoOperaAMisura { get => _totaleManoOperaAMisura; set => _totaleManoOperaAMisura = value; }
        public double TotaleManoOperaACorpo { get => _totaleManoOperaACorpo; set => _totaleManoOperaACorpo = value; }
        public double TotaleManoOperaInEconomia { get => _totaleManoOperaInEconomia; set => _totaleManoOperaInEconomia = value; }
        /// <summary>
        /// Protected so a subclass can install a different calculator in
        /// AllocaCalcolaPrezzoSicurezza.
        /// </summary>
        protected CalcolaPrezzo CalcolaPrezzoSicurezza { get => _cPrezzoSicurezza; set => _cPrezzoSicurezza = value; }
        #endregion

        /// <summary>
        /// Init runs before Alloca because Init sets the group list to null and Alloca then creates
        /// it.
        /// </summary>
        public CalcoloImportiComputoSicurezza()
        {
            Init();
            Alloca();
        }//Fine metodo

        #region INIT - ALLOCA
        /// <summary>
        /// Also reached from DisposeDati; it sets the group list and calculator to null and leaves
        /// the rounder as it is.
        /// </summary>
        void Init()
        {
            PtrLavoro = null;
            _cPrezzoSicurezza = null;
            this.ricavaSicurezza = 0;
            TotaleAMisura = 0;
            TotaleACorpo = 0;
            TotaleInEconomia = 0;
            TotaleSicurezzaAMisura = 0;
            TotaleSicurezzaACorpo = 0;
            TotaleSicurezzaInEconomia = 0;
            TotaleManoOperaAMisura = 0;
            TotaleManoOperaACorpo = 0;
            TotaleManoOperaInEconomia = 0;
            vectElencoImporti = null;
            auRibAstaManoOperaScorporata = false;
        }//Fine metodo
        void Alloca()
        {
            vectElencoImporti = new List<GruppoImporti>();
            arrotonda = new ElreDex.Arrotondamenti.ValoreArrotondato();
        }//Fine metodo
        #endregion

        #region CALCOLO IMPORTI
        /// <summary>
        /// Rebuilds the groups and totals from scratch: groups first, then row amounts through the
        /// pricing method chosen by ricavaSicurezza, then per-group discount, net and contract
        /// totals, all read from index 3 of the row vectors.
        /// </summary>
        void CalcolaImporti(bool ricavaRighi, bool xStampa)
        {
            double sval1;
            int i, cg;
            // A separate rounder for the discount, with the same currency decimals as the per-row
            // one.
            ElreDex.Arrotondamenti.ValoreArrotondato vArrotondato = new ElreDex.Arrotondamenti.ValoreArrotondato();

            vArrotondato.SetNumeroCifreDecimali(this._ptrLavoro.DecimaliValutaColonnaPrezziComputoMetrico);
            FileCreg pFCreg = this._ptrLavoro.PtrFileCreg;
            FilesElencoPrezzi.FileDt5Cla pFCla = this.PtrLavoro.PtrMagazzino.PtrFileDt5Cla;
            // Emptied so that repeated Elabora calls do not pile up groups.
            vectElencoImporti.Clear();
            // Groups come from the ripartizioni only when grouping is asked for and
            // ricavaSicurezza is not 2; otherwise a single group with an empty code is used.
            if (ricavaRighi && (this.ricavaSicurezza != 2))
            {
                RicavaGruppiIve(xStampa);
            }
            else
            {
                // With ricavaRighi false, AggiornaTotali adds every row to every group, so this
                // lone group receives all rows.
                vectElencoImporti.Add(new GruppoImporti());
                cg = vectElencoImporti.Count - 1;
                vectElencoImporti[cg].CodiceRipa = "";
                vectElencoImporti[cg].DescrizioneRipa = "";
                vectElencoImporti[cg].Progressivo = 0;
                vectElencoImporti[cg].InizializzaRighi(xStampa);
            }//Fine if
            // Totals are reset here, not only in Init, so each run starts from zero.
            TotaleAMisura = 0;
            TotaleACorpo = 0;
            TotaleInEconomia = 0;
            TotaleSicurezzaAMisura = 0;
            TotaleSicurezzaACorpo = 0;
            TotaleSicurezzaInEconomia = 0;
            TotaleManoOperaAMisura = 0;
            TotaleManoOperaACorpo = 0;
            TotaleManoOperaInEconomia = 0;

            DataTable dtLavori = new DataTable();
            this.PtrLavoro.PtrFileCreg.ElencoRegistrazioniPerSommeDisposizione(dtLavori);
            foreach (DataRow dtRow in dtLavori.Rows)
            {
                // Rows are skipped when ricavaSicurezza is neither 0 nor 1.
                if (this.ricavaSicurezza == 0)
                {
                    CalcolaImportoConElencoPrezzi(ricavaRighi, dtRow);
                }
                else if (this.ricavaSicurezza == 1)
                {
                    CalcolaImportoConRipartizioni(ricavaRighi, dtRow);
                }
            }//Fine lettura

            dtLavori.Dispose();
            dtLavori = null;

            // The percentage is applied with its sign and added: Lavori total 1000 with percentage
            // -10 gives sval1 -100 and TotaleNetto 900.
            if (_ptrLavoro.PtrFileDatiGeneraliLavoro.GetPercAuRibAsta() != 0)
            {//Calcola gli importi di ribasso d'asta
                for (i = 0; i < vectElencoImporti.Count; i++)
                {
                    if (!auRibAstaManoOperaScorporata)
                    {
                        sval1 = (vectElencoImporti[i].VectRighiLavori[3].Importo) / 100 * _ptrLavoro.PtrFileDatiGeneraliLavoro.GetPercAuRibAsta();
                    }
                    else
                    {
                        // Here labour is part of the base: Lavori 1000 plus labour 200 at -10
                        // gives a discount of -120.
                        sval1 = (vectElencoImporti[i].VectRighiLavori[3].Importo + vectElencoImporti[i].VectRighiManoOperaLordo[3].Importo) / 100 * _ptrLavoro.PtrFileDatiGeneraliLavoro.GetPercAuRibAsta();
                    }//Fine if AuRibAstaManoOperaScorporata

                    // The discount is rounded to the job's currency decimals before it is stored
                    // and added.
                    vArrotondato.Arrotonda(sval1);
                    vectElencoImporti[i].ImportoAuRibAsta = vArrotondato.ValoreArrotondatoDouble;
                    if (!auRibAstaManoOperaScorporata)
                    {
                        vectElencoImporti[i].TotaleNetto = vectElencoImporti[i].VectRighiLavori[3].Importo + vectElencoImporti[i].ImportoAuRibAsta;
                    }
                    else
                    {
                        vectElencoImporti[i].TotaleNetto = vectElencoImporti[i].VectRighiLavori[3].Importo + vectElencoImporti[i].VectRighiManoOperaLordo[3].Importo + vectElencoImporti[i].ImportoAuRibAsta;
                    }
                }
            }
            else//Se il ribasso d'asta è nullo il totale netto è semplicemente uguale alla somma dei lavori
            {
                for (i = 0; i < vectElencoImporti.Count; i++)
                {
                    if (!auRibAstaManoOperaScorporata)
                    {
                        vectElencoImporti[i].TotaleNetto = vectElencoImporti[i].VectRighiLavori[3].Importo;
                    }
                    else
                    {
                        vectElencoImporti[i].TotaleNetto = vectElencoImporti[i].VectRighiLavori[3].Importo + vectElencoImporti[i].VectRighiManoOperaLordo[3].Importo;
                    }//Fine if AuRibAstaManoOperaScorporata
                }
            }//Fine else
            // Labour ends up counted once either way: Lavori 900, safety 50, labour 100 with no
            // discount gives netto 900 and contract total 1050, or, with labour scorporata, netto
            // 1000 and contract total 1050.
            for (i = 0; i < vectElencoImporti.Count; i++)
            {
                if (!auRibAstaManoOperaScorporata)
                {
                    vectElencoImporti[i].TotaleLavoriDaAppaltare = vectElencoImporti[i].TotaleNetto + vectElencoImporti[i].VectRighiSicurezza[3].Importo + vectElencoImporti[i].VectRighiManoOperaLordo[3].Importo;
                }
                else
                {
                    vectElencoImporti[i].TotaleLavoriDaAppaltare = vectElencoImporti[i].TotaleNetto + vectElencoImporti[i].VectRighiSicurezza[3].Importo;
                }
            }
        }//Fine metodo

        /// <summary>
        /// Adds one group per ripartizione row; Codice becomes CodiceRipa, which AggiornaTotali
        /// matches against each row's Ripartizione1, and Progressivo is the group's list index.
        /// </summary>
        void RicavaGruppiIve(bool xStampa)
        {
            DataTable dtlavIve = new DataTable();
            int ig;

            this._ptrLavoro.PtrFileRipartizioni.ElencoRipartizioniPerSommeDisposizione(dtlavIve);
            foreach (DataRow dtRow in dtlavIve.Rows)
            {
                vectElencoImporti.Add(new GruppoImporti());
                ig = vectElencoImporti.Count - 1;
                vectElencoImporti[ig].CodiceRipa = dtRow["Codice"].ToString();
                vectElencoImporti[ig].DescrizioneRipa = dtRow["DescrQRY"].ToString();
                vectElencoImporti[ig].Progressivo = ig;
                vectElencoImporti[ig].InizializzaRighi(xStampa);
            }

            dtlavIve.Dispose();
            dtlavIve = null;
        }//Fine metodo
        #endregion

        /// <summary>
        /// Saves one triple of net, safety and labour totals per billing kind, in the order
        /// AMisura, ACorpo, InEconomia.
        /// </summary>
        void MemorizzaImporti()
        {
            FileDatiGeneraliLavoro pFDGen = _ptrLavoro.PtrFileDatiGeneraliLavoro;
            pFDGen.RegistraTotaliComputoNettoSicurezza(121, TotaleAMisura, TotaleSicurezzaAMisura, TotaleManoOperaAMisura);
            pFDGen.RegistraTotaliComputoNettoSicurezza(122, TotaleACorpo, TotaleSicurezzaACorpo, TotaleManoOperaACorpo);
            pFDGen.RegistraTotaliComputoNettoSicurezza(123, TotaleInEconomia, TotaleSicurezzaInEconomia, TotaleManoOperaInEconomia);
        }//Fine metodo

        /// <summary>
        /// Safety and labour are rounded on their own and subtracted from the rounded gross:
        /// quantity 3, przTot 20, przSicu 2, przManoOpera 5 give sImpSic 6, sImpDis 15 and sImp 60
        /// - 6 - 15 = 39.
        /// </summary>
        void CalcolaImportoConElencoPrezzi(bool ricavarighi, DataRow row)
        {
            double sImp, sImpSic, sImpDis;
            decimal przTot = 0.0M;
            decimal przNetto = 0.0M;
            decimal przSicu = 0.0M;
            decimal przManoOpera = 0.0M;
            decimal percManoOpera = 0.0M;

            // The column name is formed from the active price column number, for example
            // PrezzoTot1. PrezzoUnitarioConSicurezza then overwrites przTot through ref.
            przTot = Convert.ToDecimal(row["PrezzoTot" + this.PtrLavoro.ColonnaPrezziComputoMetrico.ToString()]);

            this._cPrezzoSicurezza.PrezzoUnitarioConSicurezza(row["ClasseLunga"].ToString(), Convert.ToInt32(row["Suddivisione1"]),
                this.PtrLavoro.ColonnaPrezziComputoMetrico, row["Ripartizione1"].ToString(), row["Ripartizione2"].ToString(), row["Ripartizione3"].ToString(),
                ref przTot, ref przNetto, ref przSicu, ref przManoOpera, ref percManoOpera, 0);
            // Rounding happens per row before summing, so the totals equal the sum of the printed
            // row amounts.
            this.arrotonda.Arrotonda(Convert.ToDouble(row["QtaCalcolata"]) * (double)przSicu);
            sImpSic = this.arrotonda.ValoreArrotondatoDouble;
            this.arrotonda.Arrotonda(Convert.ToDouble(row["QtaCalcolata"]) * (double)przManoOpera);
            sImpDis = this.arrotonda.ValoreArrotondatoDouble;

            this.arrotonda.Arrotonda(Convert.ToDouble(row["QtaCalcolata"]) * (double)przTot);
            sImp = this.arrotonda.ValoreArrotondatoDouble - sImpSic - sImpDis;
            // The billing kind comes from the three ripartizione codes, while Ripartizione1 alone
            // picks the receiving group.
            AggiornaTotali(this.TipoSuddivisioneLavoro(row["Ripartizione1"].ToString(), row["Ripartizione2"].ToString(), row["Ripartizione3"].ToString()),
                sImp, sImpSic, sImpDis, row["Ripartizione1"].ToString(), ricavarighi);
        }//Fine metodo CalcolaImportoConElencoPrezzi
        /// <summary>
        /// Same split as CalcolaImportoConElencoPrezzi, but gross and labour are rounded first and
        /// the safety amount is computed only when the safety unit price is non-zero.
        /// </summary>
        void CalcolaImportoConRipartizioni(bool ricavaRighi, DataRow row)
        {
            double sImp, sImpSic, sImpDis;
            decimal przTot = 0.0M, przNetto = 0.0M, przSicu = 0.0M, przManoOpera = 0.0M, percManoOpera = 0.0M;

            przTot = Convert.ToDecimal(row["PrezzoTot" + this.PtrLavoro.ColonnaPrezziComputoMetrico.ToString()]);
            this._cPrezzoSicurezza.PrezzoUnitarioConSicurezza(row["ClasseLunga"].ToString(), Convert.ToInt32(row["Suddivisione1"]),
                this.PtrLavoro.ColonnaPrezziComputoMetrico, row["Ripartizione1"].ToString(), row["Ripartizione2"].ToString(), row["Ripartizione3"].ToString(),
                ref przTot, ref przNetto, ref przSicu, ref przManoOpera, ref percManoOpera, 0);
            this.arrotonda.Arrotonda(Convert.ToDouble(row["QtaCalcolata"]) * (double)przTot);
            sImp = this.arrotonda.ValoreArrotondatoDouble;
            this.arrotonda.Arrotonda(Convert.ToDouble(row["QtaCalcolata"]) * (double)przManoOpera);
            sImpDis = this.arrotonda.ValoreArrotondatoDouble;
            // Labour is taken out of the gross before safety.
            sImp -= sImpDis;
            // A zero przSicu leaves the safety share at zero and the whole gross amount, less
            // labour, as net.
            if (przSicu != 0.0M)
            {
                this.arrotonda.Arrotonda(Convert.ToDouble(row["QtaCalcolata"]) * (double)przSicu);
                sImpSic = this.arrotonda.ValoreArrotondatoDouble;
                sImp -= sImpSic;
            }
            else
            {
                sImpSic = 0;
            }//Fine if
            AggiornaTotali(this.TipoSuddivisioneLavoro(row["Ripartizione1"].ToString(), row["Ripartizione2"].ToString(), row["Ripartizione3"].ToString()),
                sImp, sImpSic, sImpDis, row["Ripartizione1"].ToString(), ricavaRighi);
        }//Fine motodo CalcolaImportoConRipartizioni

        /// <summary>
        /// Returns the ACorpo value of the first level, in order 1, 2, 3, whose value is non-zero.
        /// For example b1 = 0, b2 = 2, b3 = 3 returns 2, and b1 = 3 returns 3 whatever b2 and b3
        /// are. Empty codes and jobs without ripartizioni count as 0, which AggiornaTotali treats
        /// as AMisura.
        /// </summary>
        int TipoSuddivisioneLavoro(string r1, string r2, string r3)
        {
            int tipoSuddSic, b1, b2, b3;
            ComWin2016.Files.ABase.FileRipartizioni pFRip = this._ptrLavoro.PtrFileRipartizioni;
            b1 = b2 = b3 = 0;
            // One buffer is reused for all three lookups; each b value is read right after its own
            // lookup.
            ComWin2016.Files.ABase.DatiFileRipartizioni row = new ComWin2016.Files.ABase.DatiFileRipartizioni();
            if (_ptrLavoro.UtilizzoRipartizioni)
            {
                if (!String.IsNullOrEmpty(r1))
                {
                    pFRip.DatiRipartizione(1, r1, row);
                    b1 = Convert.ToInt32(row.ACorpo);
                }
                if (!String.IsNullOrEmpty(r2))
                {
                    pFRip.DatiRipartizione(2, r2, row);
                    b2 = Convert.ToInt32(row.ACorpo);
                }
                if (!String.IsNullOrEmpty(r3))
                {
                    pFRip.DatiRipartizione(3, r3, row);
                    b3 = Convert.ToInt32(row.ACorpo);
                }
            }
            else
            {
                tipoSuddSic = 0;
            }
            tipoSuddSic = b1;
            if (b1 == 0 && b2 != 0)
            {
                tipoSuddSic = b2;
            }//Fine if
            if (b1 == 0 && b2 == 0 && b3 != 0)
            {
                tipoSuddSic = b3;
            }//Fine if

            return tipoSuddSic;
        }//Fine metodo

        double PercentualeRipartizione(int livello, DataRow row)
        {
            string cod;
            ComWin2016.Files.ABase.FileRipartizioni pFRip = this._ptrLavoro.PtrFileRipartizioni;
            ComWin2016.Files.ABase.DatiFileRipartizioni riga = new ComWin2016.Files.ABase.DatiFileRipartizioni();
            cod = "";
            if (livello == 3)
            {
                cod = row["Ripartizione1"].ToString();
            }
            else if (livello == 2)
            {
                cod = row["Ripartizione2"].ToString();
            }
            else if (livello == 1)
            {
                cod = row["Ripartizione3"].ToString();
            }//Fine if
            pFRip.DatiRipartizione(livello, cod, riga);

            return riga.PercSicurezza;
        }//Fine motodo PercentualeRipartizione

        /// <summary>
        /// Kinds below 2, including 0, go to AMisura, 2 to ACorpo and 3 to InEconomia. Kind 4 adds
        /// only the safety amount to the class-wide totals. In the groups, kind 4's net amount is
        /// kept out of Lavori entirely, and its safety amount goes to indexes 0 and 3.
        /// </summary>
        void AggiornaTotali(int tipoSuddLavoro, double netto, double sicurezza, double manoOpera, string codRipa1, bool ricavaRighi)
        {
            int i;

            if (tipoSuddLavoro < 2)//AMisura + Sicurezza
            {
                this.TotaleAMisura += netto;
                this.TotaleSicurezzaAMisura += sicurezza;
                this.TotaleManoOperaAMisura += manoOpera;
            }
            else if (tipoSuddLavoro == 2)//ACorpo + Sicurezza
            {
                this.TotaleACorpo += netto;
                this.TotaleSicurezzaACorpo += sicurezza;
                this.TotaleManoOperaACorpo += manoOpera;
            }
            else if (tipoSuddLavoro == 3)//InEconomia + Sicurezza
            {
                this.TotaleInEconomia += netto;
                this.TotaleSicurezzaInEconomia += sicurezza;
                this.TotaleManoOperaInEconomia += manoOpera;
            }
            else if (tipoSuddLavoro == 4)//AMisura Senza sicurezza
            {
                this.TotaleSicurezzaAMisura += sicurezza;
            }//Fine if
            // A group takes the row when its CodiceRipa equals codRipa1 under String.Compare
            // (culture-aware, case-sensitive), or always when ricavaRighi is false; groups sharing
            // a code each receive the amounts.
            for (i = 0; i <= vectElencoImporti.Count - 1; i++)
            {
                if ((String.Compare(vectElencoImporti[i].CodiceRipa, codRipa1) == 0) || !ricavaRighi)
                {
                    if (tipoSuddLavoro < 2)//AMisura + Sicurezza
                    {
                        vectElencoImporti[i].VectRighiLavori[0].Importo += netto;
                        vectElencoImporti[i].VectRighiSicurezza[0].Importo += sicurezza;
                        vectElencoImporti[i].VectRighiManoOperaLordo[0].Importo += manoOpera;
                    }
                    else if (tipoSuddLavoro == 2)//ACorpo + Sicurezza
                    {
                        vectElencoImporti[i].VectRighiLavori[1].Importo += netto;
                        vectElencoImporti[i].VectRighiSicurezza[1].Importo += sicurezza;
                        vectElencoImporti[i].VectRighiManoOperaLordo[1].Importo += manoOpera;
                    }
                    else if (tipoSuddLavoro == 3)//InEconomia + Sicurezza
                    {
                        vectElencoImporti[i].VectRighiLavori[2].Importo += netto;
                        vectElencoImporti[i].VectRighiSicurezza[2].Importo += sicurezza;
                        vectElencoImporti[i].VectRighiManoOperaLordo[2].Importo += manoOpera;
                    }
                    else if (tipoSuddLavoro == 4)//AMisura senza sicurezza
                    {
                        vectElencoImporti[i].VectRighiSicurezza[0].Importo += sicurezza;
                    }//Fine if
                    // Index 3 is the running sum that CalcolaImporti reads for the discount, the
                    // net total and the contract total.
                    if (tipoSuddLavoro != 4)
                    {
                        vectElencoImporti[i].VectRighiLavori[3].Importo += netto;
                    }//Fine if(TipoSuddLavoro != 4)
                    vectElencoImporti[i].VectRighiSicurezza[3].Importo += sicurezza;
                    vectElencoImporti[i].VectRighiManoOperaLordo[3].Importo += manoOpera;
                }
            }

        }//Fine metodo

        void PrezzoUnitarioConElencoPrezzi(FileCreg ptrFCreg, int colPrz, ref decimal przNetto, ref decimal przSicu, ref decimal przManoOpera, ref decimal percManoOpera, DataRow row)
        {
            przNetto = Convert.ToDecimal(row["PrezzoNetto" + this._ptrLavoro.ColonnaPrezziComputoMetrico]);
            przSicu = Convert.ToDecimal(row[".PrezzoSicurezza" + this._ptrLavoro.ColonnaPrezziComputoMetrico]);
            przManoOpera = Convert.ToDecimal(row["PrezzoManoOpera" + this._ptrLavoro.ColonnaPrezziComputoMetrico]);
            percManoOpera = Convert.ToDecimal(row["PercManoOpera" + this._ptrLavoro.ColonnaPrezziComputoMetrico]);
        }//Fine metodo

        #region METODI VIRTUALI
        /// <summary>
        /// Called on every Elabora, so each run gets a new calculator bound to the current
        /// PtrLavoro.
        /// </summary>
        protected virtual void AllocaCalcolaPrezzoSicurezza()
        {
            _cPrezzoSicurezza = new CalcolaPrezzo();
            _cPrezzoSicurezza.PtrLavoro = _ptrLavoro;
        }//Fine metodo
        #endregion

        /// <summary>
        /// Needs Elabora to have run first, since the calculator is only created there; Init then
        /// sets the list and the calculator to null.
        /// </summary>
        public void DisposeDati()
        {//Cancella Tutti i dati Allocati
            vectElencoImporti.Clear();
            _cPrezzoSicurezza.DisposeDati();
            Init();
        }//Fine metodo

        /// <summary>
        /// Settings are read before CalcolaImporti because ricavaSicurezza and
        /// auRibAstaManoOperaScorporata steer it; write decides whether the totals are saved, and
        /// xStampa is passed on to each group's InizializzaRighi.
        /// </summary>
        public void Elabora(bool write, bool ricavaRighi, bool xStampa = false)
        {
            this.ricavaSicurezza = this._ptrLavoro.PtrFileDatiGeneraliLavoro.GetDeterminazioneCostiSicurezza();
            this.auRibAstaManoOperaScorporata = this._ptrLavoro.PtrFileDatiGeneraliLavoro.GetAuRibAstaManoOperaScorporata();
            this.arrotonda.SetNumeroCifreDecimali(this._ptrLavoro.DecimaliValutaColonnaPrezziComputoMetrico);

            this.AllocaCalcolaPrezzoSicurezza();

            // Grouping is dropped unless the job reports differing first-level ripartizioni,
            // leaving one group that takes every row.
            if (ricavaRighi && !this._ptrLavoro.PtrFileDatiGeneraliLavoro.GetPrimoLivelloRipaIveDiverse())
            {
                ricavaRighi = false;
            }//Fine if

            this.CalcolaImporti(ricavaRighi, xStampa);

            if (write)
            {
                this.MemorizzaImporti();
            }//Fine if
        }//Fine metodo

    }//Fine classe
}
