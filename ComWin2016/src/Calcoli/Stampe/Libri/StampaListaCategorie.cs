/*
 * Prints the record table as a costed list in two passes, each of which clears VectRecordsStampa
 * and rebuilds it row by row. Each row gets breakdown headers, article text, measures and a totals
 * line. At the end of the first pass, a summary record with the accumulated amounts and their
 * wording is added to the last-page list. Before the second pass, if safety prices are not to be
 * printed, rows whose safety share reaches 100% are removed from the table in place. What the
 * rebuild leaves in VectRecordsStampa is the second pass's output, with the first-page heading set
 * on record 0. StampaTotaliVoce computes each row's net, safety and labour amounts, adjusts them
 * for rounding and adds them to the running totals kept by the base class.
 */
namespace ComWin2016.Calcoli.Stampe.Libri
{
    using ComWin2016;
    using ComWin2016.Calcoli;
    using ComWin2016.Calcoli.ElencoPrezzi;
    using ComWin2016.Calcoli.FilesElencoPrezzi;
    using ComWin2016.Calcoli.Stampe.Virtuale;
    using ComWin2016.Files;
    using ComWin2016.Files.ABase;
    using ComWin2016.GestoreDialoghi;
    using ComWin2016.GestoreDialoghi.Libri;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using ElreDex;
    using ElreDex.Arrotondamenti;
    using ElreDex.NumeriLettere;

    internal class StampaListaCategorie : StampaStimaLavori
    {
        /// <summary>
        /// Converts amounts to words for the unit price, the grand total, and the safety and labour
        /// totals.
        /// </summary>
        private TsLetnriEuro let;
        /// <summary>
        /// Holds the summary rows for the last page; one is added at the end of each first pass,
        /// and the list is never cleared here.
        /// </summary>
        private List<ComWin2016.Calcoli.Stampe.Virtuale.RigaStampaStimulSoft> _vectUltimaPagina;

        public List<ComWin2016.Calcoli.Stampe.Virtuale.RigaStampaStimulSoft> VectRecordsStampaUltimaPagina
        {
            get
            {
                return this._vectUltimaPagina;
            }
        }

        public StampaListaCategorie()
        {
            this.Init();
            this.Alloca();
        }

        private void Init()
        {
            this.let = null;
        }

        private void Alloca()
        {
            this.let = new TsLetnriEuro();
            this._vectUltimaPagina = new List<ComWin2016.Calcoli.Stampe.Virtuale.RigaStampaStimulSoft>();
        }

        /// <summary>
        /// Removes rows from the caller's table in place and expects at least one row, because the
        /// do-while reads row 0 before checking the count. After a removal, i is decremented so the
        /// following i++ lands on the row that moved into the freed slot: with rows A, B, C and A
        /// removed at i = 0, i goes to -1 and then back to 0, which now holds B.
        /// </summary>
        private void VerificaRecordDaStampare(DataTable recordDaStampare)
        {
            int i = 0;
            do
            {
                string classe = recordDaStampare.Rows[i]["ClasseLunga"].ToString();
                int suddivisione = Convert.ToInt32(recordDaStampare.Rows[i]["Suddivisione1"]);
                string codice1 = recordDaStampare.Rows[i]["Ripartizione1"].ToString();
                string codice2 = recordDaStampare.Rows[i]["Ripartizione2"].ToString();
                string codice3 = recordDaStampare.Rows[i]["Ripartizione3"].ToString();
                // With breakdowns in use and safety type 1, a row is dropped as soon as any of its
                // breakdown codes passes Sicurezza100PerCento, checking the deepest configured
                // level first. A level count other than 1, 2 or 3 removes nothing.
                if (base.PtrLavoro.UtilizzoRipartizioni && (base.PtrLavoro.TipoSicurezza == 1))
                {
                    if (base.PtrLavoro.NumeroLivelliRipartizioni == 3)
                    {
                        if (this.Sicurezza100PerCento(3, codice3))
                        {
                            recordDaStampare.Rows.RemoveAt(i);
                            i--;
                        }
                        else if (this.Sicurezza100PerCento(2, codice2))
                        {
                            recordDaStampare.Rows.RemoveAt(i);
                            i--;
                        }
                        else if (this.Sicurezza100PerCento(1, codice1))
                        {
                            recordDaStampare.Rows.RemoveAt(i);
                            i--;
                        }
                    }
                    else if (base.PtrLavoro.NumeroLivelliRipartizioni == 2)
                    {
                        if (this.Sicurezza100PerCento(2, codice2))
                        {
                            recordDaStampare.Rows.RemoveAt(i);
                            i--;
                        }
                        else if (this.Sicurezza100PerCento(1, codice1))
                        {
                            recordDaStampare.Rows.RemoveAt(i);
                            i--;
                        }
                    }
                    else if ((base.PtrLavoro.NumeroLivelliRipartizioni == 1) && this.Sicurezza100PerCento(1, codice1))
                    {
                        recordDaStampare.Rows.RemoveAt(i);
                        i--;
                    }
                }
                else
                {
                    DatiRicercaRegistrazione dati = new DatiRicercaRegistrazione();
                    PrezzoArticolo prezzo = new PrezzoArticolo(base.PtrLavoro.TipoCalcoloManoOperaScorporata);
                    dati.Classe.Assign(recordDaStampare.Rows[i]["ClasseLunga"].ToString());
                    int suddivisioneEp = Convert.ToInt32(recordDaStampare.Rows[i]["Suddivisione1"]);
                    base.PtrLavoro.PtrMagazzino.PtrFileDt5Cla.RicavaPrezzoUnitario(dati, prezzo, base.OpzioniStampa.ColonnaPrezziStampa);
                    if (prezzo.PercentualeSicurezza >= 100.0)
                    {
                        recordDaStampare.Rows.RemoveAt(i);
                        i--;
                    }
                }
                i++;
            }
            while (i < recordDaStampare.Rows.Count);
        }

        /// <summary>
        /// Returns true when the breakdown record for this level and code has ACorpo equal to 4 or
        /// a safety percentage of at least 100.
        /// </summary>
        private bool Sicurezza100PerCento(int liv, string cod)
        {
            DatiFileRipartizioni ptrRipartizione = new DatiFileRipartizioni();
            base.PtrLavoro.PtrFileRipartizioni.DatiRipartizione(liv, cod, ptrRipartizione);
            return ((ptrRipartizione.ACorpo == 4) ? true : ((ptrRipartizione.PercSicurezza >= 100.0) ? true : false));
        }

        /// <summary>
        /// Fills the totals line of the last record in VectRecordsStampa, which
        /// StampaRecordElaborati has just prepared for this row. Both rounding helpers use the
        /// decimals of the currency in the chosen price column.
        /// </summary>
        protected override void StampaTotaliVoce(DataRow row, bool flagTotale)
        {
            decimal prezzoManoOpera;
            decimal percManoOpera;
            decimal prezzoNetto;
            decimal prezzoSicurezza;
            decimal prezzo;
            ValoreArrotondato loArroStringa = new ValoreArrotondato();
            ValoreArrotondato loArroImporto = new ValoreArrotondato();
            loArroStringa.SetNumeroCifreDecimali(base.VettoreSigleValute[base.OpzioniStampa.ColonnaPrezziStampa].Decimali);
            loArroImporto.SetNumeroCifreDecimali(base.VettoreSigleValute[base.OpzioniStampa.ColonnaPrezziStampa].Decimali);
            List<DatiFileDt5Cla> ptrVectDatiMisuraEp = new List<DatiFileDt5Cla>();
            string codice = row["ClasseBreve"].ToString();
            int indiceSuddivisioneEp = Convert.ToInt32(row["Suddivisione1"]);
            // The article data is read here only for the price decimals at the end, so at least
            // one entry must come back for index 0.
            base.PtrLavoro.PtrMagazzino.PtrFileDt5Cla.DatiArticolo(codice, indiceSuddivisioneEp, base.OpzioniStampa.ColonnaPrezziStampa, ptrVectDatiMisuraEp, base.PtrLavoro.TipoCalcoloManoOperaScorporata, false);
            int index = base.VectRecordsStampa.Count - 1;
            base.VectRecordsStampa[index].RigoTotale.QtaTotale = Convert.ToDouble(row["QtaCalcolata"]);
            prezzo = prezzoSicurezza = prezzoNetto = percManoOpera = prezzoManoOpera = 0.0m;
            base.PtrCalcolaPrezzo.PtrTabellaArrotondamento = base.OpzioniStampa.PtrTabellaArrotondamentoPrezzi;
            // The price routine returns the full, net, safety and labour unit prices by reference.
            // It works with the print's rounding table and the price variation percentage.
            base.PtrCalcolaPrezzo.PrezzoUnitarioConSicurezza(row["ClasseLunga"].ToString(), Convert.ToInt32(row["Suddivisione1"]), base.OpzioniStampa.ColonnaPrezziStampa, row["Ripartizione1"].ToString(), row["Ripartizione2"].ToString(), row["Ripartizione3"].ToString(), ref prezzo, ref prezzoNetto, ref prezzoSicurezza, ref prezzoManoOpera, ref percManoOpera, base.OpzioniStampa.PercentualeVariazionePrezzi);
            // The full amount is rounded once and kept as the target for the reconciliation below.
            loArroImporto.Arrotonda(prezzo * ((decimal) base.VectRecordsStampa[index].RigoTotale.QtaTotale));
            double importoArrotondato = loArroImporto.ValoreArrotondatoDouble;
            // From here on, prezzo holds the net price, so both the price in words and
            // RigoTotale.Prezzo show the net figure.
            prezzo = prezzoNetto;
            string prezzoInLettere = this.let.Converti((double) prezzo, false);
            base.VectRecordsStampa[index].RigoTotale.PrezzoInLettere = prezzoInLettere;
            // Net, safety and labour amounts are each rounded on their own, so their sum can drift
            // from the rounded full amount by a unit in the last decimal.
            loArroImporto.Arrotonda(prezzoNetto * ((decimal) base.VectRecordsStampa[index].RigoTotale.QtaTotale));
            base.VectRecordsStampa[index].RigoTotale.ImportoNetto = loArroImporto.ValoreArrotondatoDouble;
            loArroImporto.Arrotonda(prezzoSicurezza * ((decimal) base.VectRecordsStampa[index].RigoTotale.QtaTotale));
            base.VectRecordsStampa[index].RigoTotale.ImportoSicurezza = loArroImporto.ValoreArrotondatoDouble;
            loArroImporto.Arrotonda(prezzoManoOpera * ((decimal) base.VectRecordsStampa[index].RigoTotale.QtaTotale));
            base.VectRecordsStampa[index].RigoTotale.ImportoManoOpera = loArroImporto.ValoreArrotondatoDouble;
            double sommaImporti = base.VectRecordsStampa[index].RigoTotale.ImportoNetto + base.VectRecordsStampa[index].RigoTotale.ImportoSicurezza;
            // Labour counts toward the sum only when TipoCalcoloManoOperaScorporata is not 1.
            if (base.PtrLavoro.TipoCalcoloManoOperaScorporata != 1)
            {
                sommaImporti += base.VectRecordsStampa[index].RigoTotale.ImportoManoOpera;
            }
            // When the sum differs from the record's current ImportoParziale, the gap to the
            // rounded full amount goes into safety; if safety is zero and labour is included, it
            // goes into labour. For example, a full amount of 36.60 with net 30.51 and safety 6.08
            // (sum 36.59) turns safety into 6.09.
            if (sommaImporti != base.VectRecordsStampa[index].RigoTotale.ImportoParziale)
            {
                if (base.PtrLavoro.TipoCalcoloManoOperaScorporata != 1)
                {
                    if (base.VectRecordsStampa[index].RigoTotale.ImportoSicurezza != 0.0)
                    {
                        double differenza = importoArrotondato - sommaImporti;
                        base.VectRecordsStampa[index].RigoTotale.ImportoSicurezza += differenza;
                    }
                    else if (base.VectRecordsStampa[index].RigoTotale.ImportoManoOpera != 0.0)
                    {
                        double differenza = importoArrotondato - sommaImporti;
                        base.VectRecordsStampa[index].RigoTotale.ImportoManoOpera += differenza;
                    }
                }
                else if (base.VectRecordsStampa[index].RigoTotale.ImportoSicurezza != 0.0)
                {
                    double differenza = importoArrotondato - sommaImporti;
                    base.VectRecordsStampa[index].RigoTotale.ImportoSicurezza += differenza;
                }
            }
            // The price decimals come from the article's own price column, while the currency
            // symbol and amount decimals come from the shared currency table for the same column.
            base.VectRecordsStampa[index].RigoTotale.DecimaliPrezzo = base.VectRecordsStampa[index].DecimaliPrezzo = ptrVectDatiMisuraEp[0].Prezzo[base.OpzioniStampa.ColonnaPrezziStampa].DecimaliValuta;
            base.VectRecordsStampa[index].RigoTotale.SiglaValuta = base.VectRecordsStampa[index].SiglaValuta = base.VettoreSigleValute[base.OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
            base.VectRecordsStampa[index].RigoTotale.DecimaliValuta = base.VectRecordsStampa[index].DecimaliValuta = base.VettoreSigleValute[base.OpzioniStampa.ColonnaPrezziStampa].Decimali;
            // The row's ImportoParziale is the rounded net amount.
            loArroStringa.Arrotonda(prezzoNetto * ((decimal) base.VectRecordsStampa[index].RigoTotale.QtaTotale));
            base.VectRecordsStampa[index].RigoTotale.Prezzo = (double) prezzo;
            base.VectRecordsStampa[index].RigoTotale.ImportoParziale = loArroStringa.ValoreArrotondatoDouble;
            // Each row is added to the grand totals and to the progressive totals held by the base
            // class; the last-page summary reads these.
            base.ImportoTotale += base.VectRecordsStampa[index].RigoTotale.ImportoParziale;
            base.ImportoComputo += base.VectRecordsStampa[index].RigoTotale.ImportoParziale;
            base.ImportoTotaleNetto += base.VectRecordsStampa[index].RigoTotale.ImportoNetto;
            base.ImportoTotaleManoOpera += base.VectRecordsStampa[index].RigoTotale.ImportoManoOpera;
            base.ImportoTotaleSicurezza += base.VectRecordsStampa[index].RigoTotale.ImportoSicurezza;
            base.ImportoTotaleNettoProgressivo += base.VectRecordsStampa[index].RigoTotale.ImportoNetto;
            base.ImportoTotaleManoOperaProgressivo += base.VectRecordsStampa[index].RigoTotale.ImportoManoOpera;
            base.ImportoTotaleSicurezzaProgressivo += base.VectRecordsStampa[index].RigoTotale.ImportoSicurezza;
        }

        /// <summary>
        /// Each of the two passes rebuilds the output from scratch. Pass 1's results survive only
        /// in the last-page summary; VectRecordsStampa is left holding pass 2's records.
        /// </summary>
        protected override void StampaRecordElaborati(DataTable recordDaStampare, bool azzeraVettoreStampa = true)
        {
            for (int i = 1; i <= 2; i++)
            {
                // The filter runs before pass 2 only when safety prices are not printed, and it
                // changes the table seen by the caller.
                if ((i == 2) && !base.OpzioniStampa.StampaPrezziSicurezza)
                {
                    this.VerificaRecordDaStampare(recordDaStampare);
                }
                string testo;
                bool cambioRipartizione1;
                bool cambioRipartizione2;
                bool cambioRipartizione3;
                bool rigaGiaAggiunta = false;
                // The group counter, the progressive number and the last-seen breakdown codes are
                // reset for each pass. One empty record is added so the first row has a record to
                // fill.
                this.Gruppo = this.ContatoreProgressivo = 0;
                base.VectRecordsStampa.Clear();
                this.OldCodiceRipartizione2 = this.OldCodiceRipartizione3 = this.OldCodiceRipartizione1 = string.Empty;
                base.VectRecordsStampa.Add(new ComWin2016.Calcoli.Stampe.Virtuale.RigaStampaStimulSoft());
                if (base.PtrLavoro.UtilizzoRipartizioni && (recordDaStampare.Rows.Count > 0))
                {
                    this.Gruppo++;
                    // Breakdown headers are printed from the first record, when the second pass
                    // has left one.
                    this.OldCodiceRipartizione1 = base.StampaRipartizione(1, recordDaStampare.Rows[0], null);
                    // Each header takes its own group number, and the code it returns becomes the
                    // last-seen code. Because of this, the first row finds no change and does not
                    // print the headers again or force a page break.
                    this.Gruppo++;
                    this.OldCodiceRipartizione2 = base.StampaRipartizione(2, recordDaStampare.Rows[0], null);
                    this.Gruppo++;
                    this.OldCodiceRipartizione3 = base.StampaRipartizione(3, recordDaStampare.Rows[0], null);
                }
                int indiceRiga = -1;
                int contatoreRighe = 0;
                foreach (DataRow row in recordDaStampare.Rows)
                {
                    indiceRiga++;
                    this.Gruppo++;
                    if (base.PtrLavoro.UtilizzoRipartizioni)
                    {
                        // A page break is forced when a breakdown code changes at or above the
                        // chosen level. The first level only counts if it is active, and the
                        // second and third levels only count if they are also active. On a break,
                        // all last-seen codes are cleared so that every header level is printed
                        // again below.
                        if (base.OpzioniStampa.SaltoPaginaCambioRipartizione != TipoSaltoPagina.NESSUNO)
                        {
                            if (base.OpzioniStampa.RipartizioneAttiva1 && ((base.OpzioniStampa.SaltoPaginaCambioRipartizione == TipoSaltoPagina.PRIMO_LIVELLO) && (string.Compare(this.OldCodiceRipartizione1, row["Ripartizione1"].ToString()) != 0)))
                            {
                                this.OldCodiceRipartizione3 = this.OldCodiceRipartizione2 = this.OldCodiceRipartizione1 = string.Empty;
                                base.ForzaSaltoPagina = true;
                            }
                            else if (base.OpzioniStampa.SaltoPaginaCambioRipartizione == TipoSaltoPagina.SECONDO_LIVELLO)
                            {
                                cambioRipartizione1 = cambioRipartizione2 = false;
                                if (base.OpzioniStampa.RipartizioneAttiva1 && (string.Compare(this.OldCodiceRipartizione1, row["Ripartizione1"].ToString()) != 0))
                                {
                                    cambioRipartizione1 = true;
                                }
                                if (base.OpzioniStampa.RipartizioneAttiva2 && (string.Compare(this.OldCodiceRipartizione2, row["Ripartizione2"].ToString()) != 0))
                                {
                                    cambioRipartizione2 = true;
                                }
                                if (cambioRipartizione1 || cambioRipartizione2)
                                {
                                    this.OldCodiceRipartizione3 = this.OldCodiceRipartizione2 = this.OldCodiceRipartizione1 = string.Empty;
                                    base.ForzaSaltoPagina = true;
                                }
                            }
                            else if (base.OpzioniStampa.SaltoPaginaCambioRipartizione == TipoSaltoPagina.TERZO_LIVELLO)
                            {
                                cambioRipartizione3 = cambioRipartizione2 = cambioRipartizione1 = false;
                                if (base.OpzioniStampa.RipartizioneAttiva1 && (string.Compare(this.OldCodiceRipartizione1, row["Ripartizione1"].ToString()) != 0))
                                {
                                    cambioRipartizione1 = true;
                                }
                                if (base.OpzioniStampa.RipartizioneAttiva2 && (string.Compare(this.OldCodiceRipartizione2, row["Ripartizione2"].ToString()) != 0))
                                {
                                    cambioRipartizione2 = true;
                                }
                                if (base.OpzioniStampa.RipartizioneAttiva3 && (string.Compare(this.OldCodiceRipartizione3, row["Ripartizione3"].ToString()) != 0))
                                {
                                    cambioRipartizione3 = true;
                                }
                                if ((cambioRipartizione1 || cambioRipartizione2) || cambioRipartizione3)
                                {
                                    this.OldCodiceRipartizione3 = this.OldCodiceRipartizione2 = this.OldCodiceRipartizione1 = string.Empty;
                                    base.ForzaSaltoPagina = true;
                                }
                            }
                        }
                        // Every row after the first gets a new record; the first row reuses the
                        // record added before the loop.
                        if ((contatoreRighe > 0) && !rigaGiaAggiunta)
                        {
                            base.VectRecordsStampa.Add(new ComWin2016.Calcoli.Stampe.Virtuale.RigaStampaStimulSoft());
                        }
                        // A change at level 1 prints its header and clears the lower codes and
                        // OldClasse, so the lower headers follow. Level 2 is checked only with at
                        // least two configured levels, and level 3 only with exactly three.
                        if (base.OpzioniStampa.RipartizioneAttiva1 && (string.Compare(this.OldCodiceRipartizione1, row["Ripartizione1"].ToString()) != 0))
                        {
                            this.Gruppo++;
                            this.OldCodiceRipartizione1 = base.StampaRipartizione(1, row, null);
                            this.OldCodiceRipartizione3 = this.OldCodiceRipartizione2 = string.Empty;
                            this.OldClasse = string.Empty;
                        }
                        if (((base.OpzioniStampa.RipartizioneAttiva2 && (base.PtrLavoro.NumeroLivelliRipartizioni >= 2)) && (string.Compare(this.OldCodiceRipartizione2, row["Ripartizione2"].ToString()) != 0)))
                        {
                            this.Gruppo++;
                            this.OldCodiceRipartizione2 = base.StampaRipartizione(2, row, null);
                            this.OldCodiceRipartizione3 = string.Empty;
                            this.OldClasse = string.Empty;
                        }
                        if (((base.OpzioniStampa.RipartizioneAttiva3 && (base.PtrLavoro.NumeroLivelliRipartizioni == 3)) && (string.Compare(this.OldCodiceRipartizione3, row["Ripartizione3"].ToString()) != 0)))
                        {
                            this.Gruppo++;
                            this.OldCodiceRipartizione3 = base.StampaRipartizione(3, row, null);
                            this.OldClasse = string.Empty;
                        }
                    }
                    else if (contatoreRighe != 0)
                    {
                        base.VectRecordsStampa.Add(new ComWin2016.Calcoli.Stampe.Virtuale.RigaStampaStimulSoft());
                    }
                    this.ContatoreProgressivo++;
                    this.MessaggioElaborazione("Stampa registrazione con classe [ " + row["ClasseBreve"].ToString() + " ]");
                    contatoreRighe++;
                    // The steps run in order on the same last record: defaults, article text,
                    // measures, then totals. Whether the next row (index + 1) still belongs to the
                    // same breakdown is passed to StampaTotaliVoce as its flag.
                    this.AssegnaDatiDefault(base.VectRecordsStampa.Count - 1);
                    rigaGiaAggiunta = false;
                    base.StampaArticoloEp(this.ContatoreProgressivo, row, out testo, null, 0);
                    base.StampaMisureVoce(row, testo, this.ContatoreProgressivo);
                    this.StampaTotaliVoce(row, base.VerificaProssimaRegistrazione(this.OldCodiceRipartizione1, this.OldCodiceRipartizione2, this.OldCodiceRipartizione3, indiceRiga + 1, recordDaStampare));
                }
                // The record added before the loop means the list is never empty here, so the last
                // record is always marked as the closing row.
                if (base.VectRecordsStampa.Count > 0)
                {
                    base.VectRecordsStampa[base.VectRecordsStampa.Count - 1].FlagRigaChiusura = true;
                }
                // The pass 1 summary takes the grand totals as they stand at the end of pass 1,
                // before any safety filtering. The safety total in words is stored in Formula and
                // the labour total in words in Schema; each is an empty string when its total is
                // zero.
                if ((i == 1) && (base.VectRecordsStampa.Count > 0))
                {
                    this.VectRecordsStampaUltimaPagina.Add(new ComWin2016.Calcoli.Stampe.Virtuale.RigaStampaStimulSoft());
                    int index = this.VectRecordsStampaUltimaPagina.Count - 1;
                    this.VectRecordsStampaUltimaPagina[index].Gruppo = this.Gruppo;
                    this.VectRecordsStampaUltimaPagina[index].NumeroPaginaIniziale = base.OpzioniStampa.NumeroPaginaIniziale;
                    this.VectRecordsStampaUltimaPagina[index].TitoloStampa = base.OpzioniStampa.TitoloStampa;
                    this.VectRecordsStampaUltimaPagina[index].RagioneSocialeDitta = base.RagioneSocialeDitta;
                    this.VectRecordsStampaUltimaPagina[index].NomeFileLavoro = base.OpzioniStampa.NomeFileLavoro;
                    this.VectRecordsStampaUltimaPagina[index].DescrizioneLavoro = base.DescrizioneLavoro;
                    this.VectRecordsStampaUltimaPagina[index].ForzaSaltoPagina = base.ForzaSaltoPagina;
                    this.VectRecordsStampaUltimaPagina[index].SiglaValuta = base.VettoreSigleValute[base.OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
                    this.VectRecordsStampaUltimaPagina[index].DecimaliValuta = base.VettoreSigleValute[base.OpzioniStampa.ColonnaPrezziStampa].Decimali;
                    // The first-page heading always goes on the first summary row, which is the
                    // newly added row only on the first call.
                    this.VectRecordsStampaUltimaPagina[0].DescrizioneTestata1aPagina = base.OpzioniStampa.DescrizioneTestata1aPagina;
                    this.VectRecordsStampaUltimaPagina[this.VectRecordsStampaUltimaPagina.Count - 1].DescrizioneOpereEconomia = base.OpzioniStampa.DescrizioneOpereEconomia;
                    this.VectRecordsStampaUltimaPagina[this.VectRecordsStampaUltimaPagina.Count - 1].DescrizioneGenerica = base.OpzioniStampa.DescrizioneGenerica;
                    this.VectRecordsStampaUltimaPagina[this.VectRecordsStampaUltimaPagina.Count - 1].ImportoParziale = base.ImportoComputo;
                    // The total in words is left unset when the print is without prices.
                    if (!base.OpzioniStampa.StampaSenzaPrezzi)
                    {
                        testo = this.let.Converti(base.ImportoComputo, false);
                        this.VectRecordsStampaUltimaPagina[this.VectRecordsStampaUltimaPagina.Count - 1].ImportoInLettere = testo;
                    }
                    this.VectRecordsStampaUltimaPagina[this.VectRecordsStampaUltimaPagina.Count - 1].ImportoSicurezza = base.ImportoTotaleSicurezza;
                    testo = "";
                    if (base.ImportoTotaleSicurezza != 0.0)
                    {
                        testo = this.let.Converti(base.ImportoTotaleSicurezza, false);
                    }
                    this.VectRecordsStampaUltimaPagina[this.VectRecordsStampaUltimaPagina.Count - 1].Formula = testo;
                    this.VectRecordsStampaUltimaPagina[this.VectRecordsStampaUltimaPagina.Count - 1].ImportoManoOpera = base.ImportoTotaleManoOpera;
                    testo = "";
                    if (base.ImportoTotaleManoOpera != 0.0)
                    {
                        testo = this.let.Converti(base.ImportoTotaleManoOpera, false);
                    }
                    this.VectRecordsStampaUltimaPagina[this.VectRecordsStampaUltimaPagina.Count - 1].Schema = testo;
                }
                // In pass 2 the first-page heading goes on record 0 of the rebuilt output.
                if ((i == 2) && (base.VectRecordsStampa.Count > 0))
                {
                    base.VectRecordsStampa[0].DescrizioneTestata1aPagina = base.OpzioniStampa.DescrizioneTestata1aPagina;
                }
            }
        }
    }
}
