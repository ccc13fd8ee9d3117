/*
 * Builds the rows of the register summary: each counted entry of each book article, grouped by
 * S.A.L., with the entry's order number in the register, a total for each S.A.L., and the labour
 * surcharge at the end of the labour chapter. CreaVettoreSom first numbers the register entries up
 * to the requested S.A.L. Stampa then walks the rows of the summary query in order and compares
 * each row with the previous one's book type, class, subdivisions and S.A.L. to decide when to
 * close a S.A.L. total, add a page break or print a new article description. The running
 * quantities and amounts are fields shared by Stampa and the helpers, so the helpers depend on
 * Stampa updating them before each call. Every report row is added through NuovaRiga, which also
 * fills in the header and currency data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ElreDex.Arrotondamenti;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Libri;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ComWin2016.Calcoli.Utility;

namespace ComWin2016.Calcoli.Stampe.RC
{
    /// <summary>
    /// Sommario del registro di contabilita': per ogni articolo di ogni libro le voci registrate nei S.A.L.
    /// fino a quello richiesto, con il numero d'ordine del registro, la quantita' e l'importo, e il totale
    /// di ogni S.A.L.
    /// </summary>
    class StampaSommarioRC : StampaVirtuale
    {
        #region Variabili di classe
        /// <summary>
        /// Report rows built by this print, in order. NuovaRiga appends to this list, not to the
        /// base class's VectRecordsStampa.
        /// </summary>
        List<RigaStampaStimulSoft> _vElencoRecs;
        /// <summary>
        /// Numbered register entries. StampaRigoSom removes each entry it matches, so two identical
        /// entries get successive numbers.
        /// </summary>
        List<DatiVociSommario> _vVociSom;
        RegistrazioneGenerica _reg;
        int _oldSudd1, _oldSudd2;
        /// <summary>
        /// Per-article figures within one S.A.L. (_qTotSal, _iTotSal), the article's quantity
        /// across its S.A.L. totals (_qTot), and the labour amount that gets the surcharge
        /// (_iParz).
        /// </summary>
        double _oldPrezzo, _qTot, _qTotSal, _iTotSal, _iParz;
        /// <summary>
        /// _flgUm lets only the first description row of an article carry the unit of measure.
        /// </summary>
        bool _flgManoOpera, _flgStampa, _flgUm, _auRibAstaManoOpera, _classNumSudd;
        #endregion

        #region Proprieta'
        public List<RigaStampaStimulSoft> VectElencoRecordsStampa { get => _vElencoRecs; }
        protected RegistrazioneGenerica Registrazione { get => _reg; }
        protected int OldSuddivisione1 { get => _oldSudd1; set => _oldSudd1 = value; }
        protected int OldSuddivisione2 { get => _oldSudd2; set => _oldSudd2 = value; }
        protected double OldPrezzo { get => _oldPrezzo; set => _oldPrezzo = value; }
        protected double QtaTotale { get => _qTot; set => _qTot = value; }
        protected double QtaTotaleSal { get => _qTotSal; set => _qTotSal = value; }
        protected double ImportoTotaleSal { get => _iTotSal; set => _iTotSal = value; }
        /// <summary>
        /// Importo della mano d'opera su cui si calcola la maggiorazione a fine capitolo.
        /// </summary>
        protected double ImportoParziale { get => _iParz; set => _iParz = value; }
        protected bool FlagManoOpera { get => _flgManoOpera; set => _flgManoOpera = value; }
        protected bool FlagStampa { get => _flgStampa; set => _flgStampa = value; }
        protected bool FlagUnitaMisura { get => _flgUm; set => _flgUm = value; }
        protected bool AuRibAstaManoOpera { get => _auRibAstaManoOpera; set => _auRibAstaManoOpera = value; }
        protected bool ClassNumSudd { get => _classNumSudd; set => _classNumSudd = value; }
        #endregion

        public StampaSommarioRC() : base()
        {
            _vElencoRecs = new List<RigaStampaStimulSoft>();
            _vVociSom = new List<DatiVociSommario>();
            _reg = null;
            // Font used by every DescrizioneRTF call in this class.
            FontDescrizioneArticolo.NomeFont = "Arial";
            FontDescrizioneArticolo.Dimensione = 8;
        }

        #region Metodi di elaborazione
        /// <summary>
        /// Numera le voci del registro di contabilita' (stesso ordine della stampa del registro) fino al S.A.L.
        /// indicato: il numero d'ordine di ogni voce e' quello che il sommario riporta.
        /// </summary>
        protected void CreaVettoreSom(int numeroSal)
        {
            DataTable t = new DataTable();
            _vVociSom.Clear();
            // Fills t with the register rows in the order of the register print. The numbering
            // below depends on that order.
            PtrLavoro.PtrFileCreg.ElencoRegistrazioniDaStampareRC(OpzioniStampa, t, null, true);
            foreach (DataRow row in t.Rows)
            {
                // Skipped rows do not use up a number. With S.A.L. values 1, 3, 2 and numeroSal 2,
                // the first row gets 1 and the third gets 2.
                if (Convert.ToInt32(row["NumeroSal"]) > numeroSal)
                    continue;
                DatiVociSommario v = new DatiVociSommario();
                // Count + 1 gives consecutive numbers starting at 1.
                v.NumeroProgressivoVoce = _vVociSom.Count + 1;
                v.ClasseArticolo = row["ClasseLunga"].ToString();
                v.NumeroSuddivisione1 = Convert.ToInt32(row["Suddivisione1"]);
                v.NumeroSuddivisione2 = Convert.ToInt32(row["Suddivisione2"]);
                v.Ripartizione1 = row["Ripartizione1"].ToString();
                v.Ripartizione2 = row["Ripartizione2"].ToString();
                v.Ripartizione3 = row["Ripartizione3"].ToString();
                v.NumeroSal = Convert.ToInt32(row["NumeroSal"]);
                // Dates are set only when not DBNull. A missing date keeps its default, and
                // StampaRigoSom compares dates through ToStringa.
                if (!row.IsNull("DataMisura"))
                    v.DataVoce.Set(Convert.ToDateTime(row["DataMisura"]));
                if (!row.IsNull("DataRegistro"))
                    v.DataRegistro.Set(Convert.ToDateTime(row["DataRegistro"]));
                _vVociSom.Add(v);
            }
            t.Dispose();
        }

        /// <summary>
        /// Crea la registrazione adatta al libro della riga.
        /// </summary>
        protected void AllocaRegistrazione(DataRow row)
        {
            // Replaces _reg on every call. Code 2 picks one of two labour classes based on
            // GetAuRibSuManoOpera. Codes 3 to 9 each map to one class, and any other code becomes
            // a libretto misure registration.
            switch (Convert.ToInt32(row["TipoLibro"]))
            {
                case 2:
                    if (PtrLavoro.PtrFileDatiGeneraliLavoro.GetAuRibSuManoOpera())
                        _reg = new RegistrazioneManoOperaComeLM(PtrLavoro);
                    else
                        _reg = new RegistrazioneManoOperaStandard(PtrLavoro);
                    break;
                case 3: _reg = new RegistrazioneMezziOpera(PtrLavoro); break;
                case 4: _reg = new RegistrazioneMateriali(PtrLavoro); break;
                case 5: _reg = new RegistrazioneFerri(PtrLavoro); break;
                case 6: _reg = new RegistrazioneFatture(PtrLavoro); break;
                case 7: _reg = new RegistrazioneMaterialiPieOpera(PtrLavoro); break;
                case 8: _reg = new RegistrazioneRiserveImpresa(PtrLavoro); break;
                case 9: _reg = new RegistrazioneOpereCorpo(PtrLavoro); break;
                default: _reg = new RegistrazioneLibrettoMisure(PtrLavoro); break;
            }
        }

        /// <summary>
        /// Completa l'ultima riga con i dati di testata e della valuta.
        /// </summary>
        protected void AssegnaDatiMancanti()
        {
            // Works on the last row, so a row must already be in the list.
            RigaStampaStimulSoft r = _vElencoRecs[_vElencoRecs.Count - 1];
            r.NumeroPaginaIniziale = OpzioniStampa.NumeroPaginaIniziale;
            r.TitoloStampa = OpzioniStampa.TitoloStampa;
            r.RagioneSocialeDitta = RagioneSocialeDitta;
            r.NomeFileLavoro = OpzioniStampa.NomeFileLavoro;
            r.DescrizioneLavoro = DescrizioneLavoro;
            // The currency sigla and decimals come from the price column chosen in the options and
            // are written on both the row and its total row.
            r.SiglaValuta = r.RigoTotale.SiglaValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
            r.DecimaliValuta = r.RigoTotale.DecimaliValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;
        }

        /// <summary>
        /// Appends a row, fills its header and returns it. Every row of the summary is created
        /// here.
        /// </summary>
        RigaStampaStimulSoft NuovaRiga()
        {
            _vElencoRecs.Add(new RigaStampaStimulSoft());
            AssegnaDatiMancanti();
            return _vElencoRecs[_vElencoRecs.Count - 1];
        }

        /// <summary>
        /// Riga con la classe, la suddivisione e la descrizione dell'articolo della registrazione; l'unita' di
        /// misura solo se FlagUnitaMisura, che poi si spegne.
        /// </summary>
        protected void StampaDescrizioneArticolo(RegistrazioneGenerica reg)
        {
            List<DatiFileDt5Cla> dati = new List<DatiFileDt5Cla>();
            int sudd = reg.PtrDatiGenRegistrazione.Suddivisione1;
            // Fills dati. From how it is used here, dati[0] holds the article and dati[1] the
            // subdivision.
            PtrLavoro.PtrMagazzino.PtrFileDt5Cla.DatiArticolo(reg.PtrDatiGenRegistrazione.ClasseCorta, sudd, OpzioniStampa.ColonnaPrezziStampa,
                dati, PtrLavoro.TipoCalcoloManoOperaScorporata, false);
            RigaStampaStimulSoft r = NuovaRiga();
            r.TitoloLibro = DefinizioneTipoLibro.NomeLibro(reg.PtrDatiGenRegistrazione.TipoLibro);
            r.ClasseArticolo = reg.PtrDatiGenRegistrazione.ClasseCorta;
            // If the article is not found, the row keeps only the book title and the class.
            if (dati.Count == 0)
                return;
            r.DescrizioneArticolo = DescrizioneRTF(dati[0].DescrizioneQRY, FontDescrizioneArticolo.NomeFont, FontDescrizioneArticolo.Dimensione, false, false, true, true);
            string um = dati[0].UnitaMisura;
            // The subdivision is shown only when sudd is above 0 and a second entry exists. In
            // that case the unit of measure comes from the subdivision.
            if (sudd > 0 && dati.Count > 1)
            {
                r.SuddivisioneArticolo = UtilityDialoghiVari.StringaSuddivisione(sudd, ClassNumSudd);
                r.DescrizioneSuddivisioneArticolo = DescrizioneRTF(dati[1].DescrizioneQRY, FontDescrizioneArticolo.NomeFont, FontDescrizioneArticolo.Dimensione, false, false, true, true);
                um = dati[1].UnitaMisura;
            }
            if (FlagUnitaMisura)
            {
                r.UnitaMisura = r.RigoTotale.UnitaMisura = um;
                r.DecimaliMisura = r.RigoTotale.DecimaliMisura = PtrLavoro.PtrMagazzino.DecimaliUnitaMisura(um);
                // Turned off so that only this row carries the unit until Stampa turns it back on
                // for the next article.
                FlagUnitaMisura = false;
            }
        }

        /// <summary>
        /// Riga di una voce: numero d'ordine nel registro, data, S.A.L., quantita' e importo.
        /// </summary>
        protected void StampaRigoSom(RegistrazioneGenerica reg)
        {
            FilesComWin.DatiFileCreg d = reg.PtrDatiGenRegistrazione;
            RigaStampaStimulSoft r = NuovaRiga();
            // Finds the first numbered entry whose S.A.L., class, subdivisions, ripartizioni and
            // both dates all match. If none matches, NumeroProgressivo keeps its default value.
            DatiVociSommario v = _vVociSom.Find(x => x.NumeroSal == d.NumeroSal && string.Compare(x.ClasseArticolo, d.ClasseLunga) == 0
                && x.NumeroSuddivisione1 == d.Suddivisione1 && x.NumeroSuddivisione2 == d.Suddivisione2
                && string.Compare(x.Ripartizione1, d.CodiceRipartizione1) == 0 && string.Compare(x.Ripartizione2, d.CodiceRipartizione2) == 0
                && string.Compare(x.Ripartizione3, d.CodiceRipartizione3) == 0
                && string.Compare(x.DataVoce.ToStringa, d.DataMisura.ToStringa) == 0 && string.Compare(x.DataRegistro.ToStringa, d.DataRegistro.ToStringa) == 0);
            if (v != null)
            {
                r.NumeroProgressivo = v.NumeroProgressivoVoce;
                _vVociSom.Remove(v);
            }
            r.NumeroCertificato = d.NumeroSal;
            // The measure date is set only when its string is not empty.
            if (!string.IsNullOrEmpty(d.DataMisura.ToStringa))
                r.DataMisura = d.DataMisura.ToDateTimeNew;
            r.DescrizioneCertificato = d.DataRegistro.ToStringa;
            r.RigoTotale.Prezzo = d.PrezzoVoce;
            r.RigoTotale.QtaParziale = d.QuantitaCalcolata;
            // Stampa adds this entry's quantity before calling, so the running S.A.L. quantity
            // shown includes this entry.
            r.RigoTotale.QtaTotale = QtaTotaleSal;
            r.RigoTotale.ImportoParziale = reg.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDouble;
        }

        /// <summary>
        /// Totale delle voci dell'articolo nel S.A.L. indicato; somma l'importo al totale e azzera quello del S.A.L.
        /// </summary>
        protected void StampaTotaleSal(int numeroSal)
        {
            // Entries of 100 and 50 in one S.A.L. give a total row of 150 and add 150 to
            // ImportoTotale. QtaTotaleSal is not reset here because Stampa restarts it on the next
            // change.
            RigaStampaStimulSoft r = NuovaRiga();
            r.FlagStampaRigoTotale = true;
            r.NumeroCertificato = numeroSal;
            r.RigoTotale.PrezzoInLettere = "Totale S.A.L. n. " + numeroSal.ToString();
            r.RigoTotale.QtaTotale = QtaTotaleSal;
            r.RigoTotale.ImportoTotale = ImportoTotaleSal;
            ImportoTotale += ImportoTotaleSal;
            QtaTotale += QtaTotaleSal;
            ImportoTotaleSal = 0;
        }

        /// <summary>
        /// Riga che dice che l'articolo non ha voci nel S.A.L. indicato.
        /// </summary>
        protected void StampaNessunaVoceInSal(int numeroSal)
        {
            RigaStampaStimulSoft r = NuovaRiga();
            r.NumeroCertificato = numeroSal;
            r.RigoTotale.PrezzoInLettere = "Nessuna voce nel S.A.L. n. " + numeroSal.ToString();
        }

        /// <summary>
        /// A fine capitolo della mano d'opera: maggiorazione per utili d'impresa sull'importo raccolto in
        /// ImportoParziale, che poi si azzera.
        /// </summary>
        protected void StampaMaggiorazioneManoOpera(int tipoLibro, int numeroSal)
        {
            double perc = PtrLavoro.PtrFileDatiGeneraliLavoro.GetMaggUtiliImpresa();
            // Printed only with a non-zero percentage, FlagManoOpera set, and the labour book
            // type.
            if (perc != 0 && FlagManoOpera && tipoLibro == DefinizioneTipoLibro.N_MANOOPERA)
            {
                ValoreArrotondato imp = new ValoreArrotondato();
                imp.SetNumeroCifreDecimali(VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);
                // For example, ImportoParziale 1000 at 10 gives 100, rounded to the decimals of
                // the chosen currency.
                imp.Arrotonda(ImportoParziale / 100 * perc);
                RigaStampaStimulSoft r = NuovaRiga();
                r.NumeroCertificato = numeroSal;
                r.DescrizioneArticolo = DescrizioneRTF("Maggiorazione sulla mano d'opera per utili impresa del " + perc.ToString() + "%",
                    FontDescrizioneArticolo.NomeFont, FontDescrizioneArticolo.Dimensione, false, false);
                r.RigoTotale.ImportoParziale = ImportoParziale;
                r.RigoTotale.ImportoTotale = imp.ValoreArrotondatoDouble;
                ImportoTotale += imp.ValoreArrotondatoDouble;
            }
            // Reset even when no surcharge is printed, so the next labour chapter starts from
            // zero.
            ImportoParziale = 0;
        }
        #endregion

        #region Stampa
        /// <summary>
        /// Come StampaSommarioRCRipartizioni, senza le ripartizioni. Restituisce false se non ci sono voci.
        /// </summary>
        public virtual bool Stampa()
        {
            int numeroSal = OpzioniStampa.NumeroSal;
            // S.A.L. numbers up to this value are excluded further down.
            int numeroSalProvvisori = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroSalProvvisori();
            AuRibAstaManoOpera = PtrLavoro.PtrFileDatiGeneraliLavoro.GetAuRibSuManoOpera();
            ClassNumSudd = PtrLavoro.PtrMagazzino.ClassificazioneNumericaSuddivioni();

            // Must run before any entry row is printed, since StampaRigoSom reads and uses up
            // _vVociSom.
            CreaVettoreSom(numeroSal);
            AllocaRecordStampa();
            PtrLavoro.PtrFileCreg.ElencoRegistrazioniDaStampareSOM(OpzioniStampa, RecordsStampa);
            if (RecordsStampa.Rows.Count == 0)
                return false;

            // The first row sets the previous-row values, so the first loop pass sees no change.
            // The first article's description is printed before the loop.
            AllocaRegistrazione(RecordsStampa.Rows[0]);
            Registrazione.CaricaRegistrazioneSoloDTG(RecordsStampa.Rows[0]);
            int tipoLibroOld = Registrazione.PtrDatiGenRegistrazione.TipoLibro;
            OldClasse = Registrazione.PtrDatiGenRegistrazione.ClasseLunga;
            OldSuddivisione1 = Registrazione.PtrDatiGenRegistrazione.Suddivisione1;
            OldSuddivisione2 = Registrazione.PtrDatiGenRegistrazione.Suddivisione2;
            int numeroSalOld = Registrazione.PtrDatiGenRegistrazione.NumeroSal;
            QtaTotale = QtaTotaleSal = ImportoTotale = ImportoTotaleSal = ImportoParziale = 0;
            FlagManoOpera = FlagStampa = false;
            // Lets the first description row show the unit of measure.
            FlagUnitaMisura = true;
            StampaDescrizioneArticolo(Registrazione);

            foreach (DataRow row in RecordsStampa.Rows)
            {
                AllocaRegistrazione(row);
                Registrazione.CaricaRegistrazioneSoloDTG(row);
                // Each row gets a new registration, and its amount is computed before the filters.
                Registrazione.CalcolaImportoTotaleRegistrazione();
                FilesComWin.DatiFileCreg d = Registrazione.PtrDatiGenRegistrazione;
                // come nel sommario per ripartizioni: solo voci contabilizzate, non congelate e con data di registro
                if (d.NumeroSal > numeroSal || d.TipoLibro == DefinizioneTipoLibro.N_COMPUTO || d.TipoLibro == DefinizioneTipoLibro.N_LISTAFATTURE
                    || d.TipoLibro == DefinizioneTipoLibro.N_MATERIALIPIEOPERA || d.TipoLibro == DefinizioneTipoLibro.N_RISERVEIMPRESA
                    || d.VoceCongelata || string.IsNullOrEmpty(d.DataRegistro.ToStringa))
                    continue;
                // Values 0 and 999 are exempt. With 2 provisional S.A.L., numbers 1 and 2 are
                // skipped and 3 onward are kept.
                if (d.NumeroSal != 999 && d.NumeroSal != 0 && d.NumeroSal <= numeroSalProvvisori)
                    continue;

                MessaggioElaborazione("Analisi dell'articolo con classe " + d.ClasseLunga);
                // An article is identified by book type, class and both subdivisions. A difference
                // in any of them is a change.
                bool cambioArticolo = tipoLibroOld != d.TipoLibro || string.Compare(OldClasse, d.ClasseLunga) != 0
                    || OldSuddivisione1 != d.Suddivisione1 || OldSuddivisione2 != d.Suddivisione2;

                // Closes the previous S.A.L. total before a new article or a new S.A.L. starts.
                if (cambioArticolo || numeroSalOld != d.NumeroSal)
                    StampaTotaleSal(numeroSalOld);
                // If the previous article's last S.A.L. was not the requested one, a note says it
                // had no entries there. For example, last S.A.L. 2 with numeroSal 3 prints
                // "Nessuna voce nel S.A.L. n. 3".
                if (cambioArticolo && numeroSalOld != numeroSal)
                    StampaNessunaVoceInSal(numeroSal);

                if (tipoLibroOld != d.TipoLibro)
                {
                    // finito il capitolo della mano d'opera si segna la maggiorazione
                    if (tipoLibroOld == DefinizioneTipoLibro.N_MANOOPERA)
                    {
                        // Set only around the call, because StampaMaggiorazioneManoOpera prints
                        // nothing while it is false.
                        FlagManoOpera = true;
                        StampaMaggiorazioneManoOpera(tipoLibroOld, numeroSalOld);
                        FlagManoOpera = false;
                    }
                    // An empty row whose NuovaPagina starts the next book on a new page.
                    NuovaRiga().NuovaPagina = 1;
                }

                if (cambioArticolo)
                {
                    FlagStampa = FlagUnitaMisura = true;
                    StampaDescrizioneArticolo(Registrazione);
                    // The new article's quantities start from zero.
                    QtaTotale = QtaTotaleSal = 0;
                    FlagStampa = false;
                }

                // Quantity restarts on a new article or S.A.L. and otherwise accumulates. Entries
                // of 2 and then 3 in one S.A.L. show 2 and then 5.
                if (cambioArticolo || numeroSalOld != d.NumeroSal)
                    QtaTotaleSal = d.QuantitaCalcolata;
                else
                    QtaTotaleSal += d.QuantitaCalcolata;
                // Added before StampaRigoSom. Labour entries also feed ImportoParziale for the
                // surcharge.
                ImportoTotaleSal += Registrazione.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDouble;
                StampaRigoSom(Registrazione);
                if (d.TipoLibro == DefinizioneTipoLibro.N_MANOOPERA)
                    ImportoParziale += Registrazione.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDouble;

                // These become the previous-row values that the next row is compared with.
                tipoLibroOld = d.TipoLibro;
                OldClasse = d.ClasseLunga;
                OldSuddivisione1 = d.Suddivisione1;
                OldSuddivisione2 = d.Suddivisione2;
                numeroSalOld = d.NumeroSal;
                OldPrezzo = d.PrezzoVoce;
            }

            // Handles the last group as a change would, with a total, a possible no-entry note and
            // a possible surcharge, but without a page break.
            StampaTotaleSal(numeroSalOld);
            if (numeroSalOld != numeroSal)
                StampaNessunaVoceInSal(numeroSal);
            if (tipoLibroOld == DefinizioneTipoLibro.N_MANOOPERA)
            {
                FlagManoOpera = true;
                StampaMaggiorazioneManoOpera(tipoLibroOld, numeroSalOld);
                FlagManoOpera = false;
            }
            // Returns true even when every row was skipped by the filters.
            return true;
        }
        #endregion
    }
}
