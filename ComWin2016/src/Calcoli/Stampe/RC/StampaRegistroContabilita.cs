/*
 * Turns stored registrations into a flat list of print rows for the accounting register: book
 * titles and totals, one article row per registration with its measurements and amount, payment
 * certificates, the advance payment, a brought-forward row and the labour surcharge. Stampa drives
 * it in two passes over StampaRecordElaborati: first the registrations before the print range,
 * only to build up totals, then the ones inside it. Each pass clears VectRecordsStampa, so only
 * the second pass's rows reach the report. totaleLibro, importoPagato and the two "precedente"
 * amounts are instance state, so values built in the first pass carry into the second. Most
 * helpers either append a row and default it, or write into whatever row is currently last, so the
 * order in which they are called decides which row each value lands on.
 */
namespace ComWin2016.Calcoli.Stampe.RC
{
    using ComWin2016.Calcoli.Definizioni;
    using ComWin2016.Calcoli.FilesComWin;
    using ComWin2016.Calcoli.FilesElencoPrezzi;
    using ComWin2016.Calcoli.Gestione;
    using ComWin2016.Calcoli.Libri;
    using ComWin2016.Calcoli.Stampe.Libri;
    using ComWin2016.Calcoli.Stampe.Virtuale;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;
    using ElreDex.Arrotondamenti;
    using ElreDex.Date;
    using ElreDex.Stringhe;

    internal class StampaRegistroContabilita : StampaLibroDefinitivo
    {
        /// <summary>
        /// Certificate number that AssegnaDatiDefault stamps on every row it defaults; the main
        /// loop moves it to the previous certificate just before printing that certificate's totals
        /// and row, so those rows show the certificate their items belong to.
        /// </summary>
        private int numeroSalAttuale;
        private int tipoLibroAttuale;
        /// <summary>
        /// Counts StampaTotaliLibro calls, including those in summary mode that add no row; reset
        /// at the start of each StampaRecordElaborati call.
        /// </summary>
        private int numeroTotali;
        /// <summary>
        /// Amount already liquidated before the print range; it receives ImportoTotale once, when
        /// FlaSommaImportoIniziale is seen, plus any labour surcharge computed in the totals-only
        /// pass, and is shown as the partial amount of the brought-forward row.
        /// </summary>
        private double importoLiquidatoPrecedente;
        /// <summary>
        /// Amount already paid before the print range: importoPagato from the earlier pass, plus
        /// the advance when it was paid before OpzioniStampa.DataIniziale.
        /// </summary>
        private double importoPagatoPrecedente;
        /// <summary>
        /// Running sum of the certificate amounts returned by StampaCertificatiEmessi and
        /// StampaSalProvvisori; never reset in this class, so it spans both passes.
        /// </summary>
        private double importoPagato;
        /// <summary>
        /// Book totals indexed as [book type][book number]; each printed registration adds its
        /// rounded gross amount to the slot of its own book.
        /// </summary>
        private List<List<double>> totaleLibro;
        /// <summary>
        /// Per-certificate count of labour-surcharge item numbers; its entries from index 1 on are
        /// added to ContatoreProgressivo once per StampaRecordElaborati call.
        /// </summary>
        private List<int> progressivoMaggManoOpera;

        //==============================================================================
        //
        //==============================================================================
        public StampaRegistroContabilita()
        {
            // Zeroes every amount and counter and allocates both lists, so the indexing in the
            // other methods finds existing slots.
            Init();
        }

        //------------------------------------------------------------------------------
        //
        //------------------------------------------------------------------------------
        private void Init()
        {

            numeroSalAttuale = 0;
            tipoLibroAttuale = 0;
            numeroTotali = 0;
            importoLiquidatoPrecedente = 0;
            importoPagatoPrecedente = 0;
            importoPagato = 0;

            totaleLibro = new List<List<double>>();
            progressivoMaggManoOpera = new List<int>();

            //Alloca i vettori per i totali libro e maggiorazioni mano d'opera
            for (int i = 0; i <= (DefinizioniGenerali.NUMERO_MAX_SAL); ++i)
            {
                // The loop runs NUMERO_MAX_SAL + 1 times, so index NUMERO_MAX_SAL is valid and
                // index 0 exists but is never summed.
                progressivoMaggManoOpera.Add(0);
            }

            //La dimenzione dei vettore non è NUMERO_MAX_SAL. In quanto
            //serve per memorizzare i tutti i libri ma per gli unici realmente utilizzati
            //comprende il libretto, trafiletti e materiali a piè d'opera, quindi avrà la 
            //stessa dimensione dei libretti di contabilità 
            //Alloca i vettori per i totali libro e maggiorazioni mano d'opera
            for (int i = 0; i <= (DefinizioneTipoLibro.N_OPERECORPO + 10); ++i)
            {
                // Each book type gets NUMERO_MAX_SAL + 1 zeroed slots, one per book number; the
                // outer list has N_OPERECORPO + 11 entries, so the type codes used here index
                // directly without subtracting one.
                totaleLibro.Add(new List<double>());
                for (int j = 0; j <= (DefinizioniGenerali.NUMERO_MAX_SAL); ++j)
                {
                    totaleLibro[i].Add(0);
                }
            }
        }

        //------------------------------------------------------------------------------
        //  Routine per la stampa del certificati di pagamento emessi
        //------------------------------------------------------------------------------
        private double StampaCertificatiEmessi(int nSal, bool flag)
        {
            // Returns the certificate's amount whenever its date is set and 0 when it is empty. A
            // print row is added only for a certificate dated on or after the start of the range
            // with flag false, so callers can add the result to importoPagato in every case and
            // still print only the certificates that belong on these pages.
            string strDataCert = "";
            string strImportoCert = "";
            string strTestoH = "";
            string strTesto;
            double outImpo = 0;

            DatiSal stSal = new DatiSal();

            //Si carica dal file record nSal
            PtrLavoro.PtrFileDatiGeneraliLavoro.GetDatiSal(nSal, ref strDataCert, ref strImportoCert, ref strTestoH);
            // The three strings read from the data file are parsed into a typed record, giving a
            // comparable date and a numeric amount.
            stSal.AssegnaDatiSal(strDataCert, strImportoCert, strTestoH);

            // Dates before the start of the print range belong to earlier pages, so only the
            // amount is returned.
            if (!stSal.DataCertificato.IsEmpty() && stSal.DataCertificato >= OpzioniStampa.DataIniziale && !flag)
            {
                outImpo = stSal.ImportoCertificato;
                strTesto = "Emesso il certificato di pagamento n.o ";
                strTesto += nSal.ToString();
                strTesto += " per ";
                strTesto += VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;

                //Si aggiunge alla variabile generica
                VectRecordsStampa.Add(new RigaStampaStimulSoft());
                // The row just appended is the last one, so Count - 1 is its index.
                var pos = VectRecordsStampa.Count - 1;

                //Si assegnano i dati di default
                AssegnaDatiDefault(pos);

                // Marks the row as a certificate row and fills the certificate sub-record with
                // date, text and amount.
                VectRecordsStampa[pos].StampaCertificatoEmesso = true;
                VectRecordsStampa[pos].RigoCertificatoEmesso.DataCertificato = stSal.DataCertificato.ToStringa;
                VectRecordsStampa[pos].RigoCertificatoEmesso.DescrizioneCertificato = strTesto;
                VectRecordsStampa[pos].RigoCertificatoEmesso.ImportoCertificato = stSal.ImportoCertificato;

                // Called again after setting the fields; this class's override does not touch the
                // certificate row fields.
                AssegnaDatiDefault(pos);

            }
            else if (!stSal.DataCertificato.IsEmpty())
            {
                // Also reached with flag true for an in-range date, so the amount still counts
                // towards the paid total even though no row is printed.
                outImpo = stSal.ImportoCertificato;
            }
            return outImpo;
        }

        //------------------------------------------------------------------------------
        //                   Routine per la stampa dei certificati provvisori
        //------------------------------------------------------------------------------
        private double StampaSalProvvisori(int totSal)
        {
            // Adds a heading row saying provisional quantities are cancelled, a spacer row, then
            // one row per certificate 1 to totSal that has a date, and returns the sum of those
            // amounts. For example, with totSal 3, certificates 1 and 2 worth 1000 and 2500 and
            // certificate 3 undated, two rows are added and 3500 is returned.
            int nSal;
            string strTesto;
            double outImporto = 0;
            VettoreDatiSal vDatiSal = new VettoreDatiSal();

            // The work pointer must be set before CaricaSalDaFile, which reads the certificates
            // through it.
            vDatiSal.PtrLavoro = PtrLavoro;

            //Si aggiunge alla variabile generica
            VectRecordsStampa.Add(new RigaStampaStimulSoft());
            var pos = VectRecordsStampa.Count - 1;

            //Si assegnano i dati di default
            AssegnaDatiDefault(pos);

            VectRecordsStampa[pos].StampaSalProvvisori = true;
            VectRecordsStampa[pos].DescrizioneArticolo = DescrizioneRTF("SI ANNULLANO LE QUANTITA' PROVVISORIE E SI RIPORTANO QUELLE DEFINITIVE", FontDescrizioneArticolo.NomeFont, FontDescrizioneArticolo.Dimensione, FontDescrizioneArticolo.Grassetto, FontDescrizioneArticolo.Corsivo, true, true);

            //Si assegnano i dati di default
            AssegnaDatiDefault(pos);

            //RECORD VUOTO
            //Si aggiunge alla variabile generica
            VectRecordsStampa.Add(new RigaStampaStimulSoft());
            pos = VectRecordsStampa.Count - 1;

            //Si assegnano i dati di default
            AssegnaDatiDefault(pos);

            // Second row has no text and only separates the heading from the certificate list.
            VectRecordsStampa[pos].StampaSalProvvisori = true;

            //Si carica il vetore dati sal
            vDatiSal.CaricaSalDaFile();
            // VettoreSal is indexed from 1, so it needs at least totSal + 1 entries.
            for (nSal = 1; nSal <= totSal; ++nSal)
            {
                // Undated certificates are treated as not issued: they get no row and add nothing
                // to the returned sum.
                if (!vDatiSal.VettoreSal[nSal].DataCertificato.IsEmpty())
                {
                    strTesto = "Emesso il certificato di pagamento n.o ";
                    strTesto += nSal.ToString();
                    strTesto += " per ";
                    strTesto += VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;

                    //Si aggiunge alla variabile generica
                    VectRecordsStampa.Add(new RigaStampaStimulSoft());
                    pos = VectRecordsStampa.Count - 1;

                    //Si assegnano i dati di default
                    AssegnaDatiDefault(pos);

                    VectRecordsStampa[pos].StampaSalProvvisori = true;
                    VectRecordsStampa[pos].DataMisura = vDatiSal.VettoreSal[nSal].DataCertificato.ToDateTimeNew;
                    VectRecordsStampa[pos].DescrizioneArticolo = DescrizioneRTF(strTesto, FontDescrizioneArticolo.NomeFont, FontDescrizioneArticolo.Dimensione, FontDescrizioneArticolo.Grassetto, FontDescrizioneArticolo.Corsivo, true, true);
                    VectRecordsStampa[pos].ImportoCertificato = vDatiSal.VettoreSal[nSal].ImportoCertificato;

                    outImporto = outImporto + vDatiSal.VettoreSal[nSal].ImportoCertificato;
                }
            }
            return outImporto;
        }

        //------------------------------------------------------------------------------
        //                   Routine per la stampa dei totali libro
        //------------------------------------------------------------------------------
        private void StampaTotaliLibro(int nLibro, double totale)
        {
            // Maps the book type code to the title of its total row; type 8 and unknown codes give
            // an empty title. The row is added only outside summary mode, while numeroTotali is
            // counted in both modes.
            string strTesto;

            switch (nLibro)
            {
                case 1:
                    strTesto = "TOTALE LIBRETTO MISURE";
                    break;

                // Merged weekly lists print a generic title instead of the labour-only one.
                case 2:
                    if (!PtrLavoro.PtrFileDatiGeneraliLavoro.GetAccorpamentoListe())
                    {
                        strTesto = "TOTALE LISTA MANO D'OPERA";
                    }
                    else
                    {
                        strTesto = "TOTALE LISTA SETTIMANALE";
                    }
                    break;

                case 3:
                    strTesto = "TOTALE LISTA MEZZI D'OPERA";
                    break;

                case 4:
                    strTesto = "TOTALE LISTA MATERIALI";
                    break;

                case 5:
                    strTesto = "TOTALE LISTA DEI FERRI";
                    break;

                case 6:
                    strTesto = "TOTALE ANTICIPAZIONI";
                    break;

                case 7:
                    strTesto = "TOTALE LISTA MATERIALI A PIE' D'OPERA";
                    break;

                case 8:
                    strTesto = "";
                    break;

                case 9:
                    strTesto = "TOTALE LIBRETTO OPERE A CORPO";
                    break;

                default:
                    strTesto = "";
                    break;
            }
            if (!OpzioniStampa.StampaSommarioLibro)
            {
                VectRecordsStampa.Add(new RigaStampaStimulSoft());
                var pos = VectRecordsStampa.Count - 1;
                AssegnaDatiDefault(pos);

                VectRecordsStampa[pos].TitoloTotaleLibro = strTesto;
                VectRecordsStampa[pos].ImportoTotaleLibro = totale;
            }


            numeroTotali++;
        }

        //------------------------------------------------------------------------------
        //RIFERIMENTI: StampaRecordElaborati
        //------------------------------------------------------------------------------
        private void StampaRiserveImpresa(int progr, DataRow row)
        {

            // Prints the contractor reserve text one line per row. The first line goes into the
            // row that is already last, the blank row the caller prepared, and gets the item
            // number; each later line gets a fresh row. With no text lines nothing is written and
            // the caller's row stays empty.
            bool flagInizio = false;
            var pos = 0;
            var nRegistrazione = Convert.ToInt32(row["NRegistrazione"]);

            List<DatiFileCdes> vetCdeRTF = new List<DatiFileCdes>();
            PtrLavoro.PtrFileCdes.CaricaMisure(nRegistrazione, vetCdeRTF);

            foreach (DatiFileCdes p in vetCdeRTF)
            {
                if (flagInizio)
                {
                    VectRecordsStampa.Add(new RigaStampaStimulSoft());
                }
                // On the first pass through the loop no row has been added, so pos points at the
                // caller's row.
                pos = VectRecordsStampa.Count - 1;

                AssegnaDatiDefault(pos);

                if (!flagInizio)
                {
                    flagInizio = true;
                    // Empty class and null DataRow, so only the item number is set and the measure
                    // date and schema are left at their defaults.
                    StampaNProgressivoClasse(pos, progr, "", null);
                }
                VectRecordsStampa[pos].Formula = p.CdeRTF;
            }
        }

        //------------------------------------------------------------------------------
        //
        //------------------------------------------------------------------------------
        private void StampaAnticipazione(TsCsDate data, double importo)
        {
            // Adds no row: the advance text, date and amount are written into whatever row is
            // currently last, after re-applying the defaults to it.
            var pos = VectRecordsStampa.Count - 1;
            AssegnaDatiDefault(pos);
            VectRecordsStampa[pos].StampaAnticipazione = true;
            VectRecordsStampa[pos].DataCertificato = data.ToDateTimeNew;
            VectRecordsStampa[pos].DescrizioneCertificato = "Anticipazione pagata per un importo di ";
            VectRecordsStampa[pos].DescrizioneCertificato += VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
            VectRecordsStampa[pos].ImportoTotale = importo;
        }

        //------------------------------------------------------------------------------
        //
        //------------------------------------------------------------------------------
        private void StampaTitoloLibroLista(int tipoLibro, int nLibro)
        {
            // Title text per book type; type 8 lists contractor reserves and type 6 advances. The
            // title row and a blank spacer row are added only outside summary mode.
            string strTesto;

            switch (tipoLibro)
            {
                case 1:
                    strTesto = "LIBRETTO MISURE N.O ";
                    break;

                case 2:
                    if (!PtrLavoro.PtrFileDatiGeneraliLavoro.GetAccorpamentoListe())
                    {
                        strTesto = "LISTA SETTIMANALE DELLA MANO D'OPERA N.O ";
                    }
                    else
                    {
                        strTesto = "LISTA SETTIMANALE N.O ";
                    }
                    break;

                case 3:
                    strTesto = "LISTA SETTIMANALE DEI MEZZI D'OPERA N.O ";
                    break;

                case 4:
                    strTesto = "LISTA SETTIMANALE DEI MATERIALI N.O ";
                    break;

                case 5:
                    strTesto = "LISTA SETTIMANALE DEI FERRI N.O ";
                    break;

                case 6:
                    strTesto = "ANTICIPAZIONI";
                    break;

                case 7:
                    strTesto = "LISTA SETTIMANALE DEI MATERIALI A PIE' D'OPERA N.O ";
                    break;

                case 8:
                    strTesto = "RISERVA IMPRESA N.O ";
                    break;

                case 9:
                    strTesto = "OPERE A CORPO N.O ";
                    break;

                default:
                    strTesto = "";
                    break;
            }


            if (!OpzioniStampa.StampaSommarioLibro)
            {
                VectRecordsStampa.Add(new RigaStampaStimulSoft());
                var pos = VectRecordsStampa.Count - 1;
                AssegnaDatiDefault(pos);

                if (!string.IsNullOrEmpty(strTesto) && tipoLibro != DefinizioneTipoLibro.N_LISTAFATTURE)
                {
                    // For example, type 1 with book 3 gives "LIBRETTO MISURE N.O 3".
                    strTesto += nLibro.ToString();
                }
                VectRecordsStampa[pos].TitoloLibro = strTesto;

                //RECORD VUOTO
                //Si aggiunge alla variabile generica
                VectRecordsStampa.Add(new RigaStampaStimulSoft());
                // Spacer row after the title, so the title does not share a row with the first
                // item.
                pos = VectRecordsStampa.Count - 1;

                //Si assegnano i dati di default
                AssegnaDatiDefault(pos);
            }
        }

        //------------------------------------------------------------------------------
        //
        //------------------------------------------------------------------------------
        private void StampaMaggiorazioneManoOpera(ref int progre, bool flag, ref double impo, List<List<double>> totLibro, int nl)
        {
            // Handles the contractor-profit surcharge on labour. With a percentage of 0 nothing
            // happens and progre is not advanced. Otherwise the item number advances, and with
            // flag false a row is printed for the rounded labour total of book nl times the
            // percentage. With flag true the surcharge is computed on impo and added to
            // importoLiquidatoPrecedente instead. For example, a labour total of 12000 and 10
            // percent give a printed amount of 1200.
            StringBuilder strPict = new StringBuilder();
            string strTesto;
            ValoreArrotondato inVal = new ValoreArrotondato();
            NumToString nToS = new NumToString();

            //Setta il numero delle cifre decimali
            inVal.SetNumeroCifreDecimali(VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);

            double maggMO = PtrLavoro.PtrFileDatiGeneraliLavoro.GetMaggUtiliImpresa();

            if (maggMO != 0)
            {
                ++progre;

                if (!flag)
                {
                    inVal.Arrotonda((totLibro[DefinizioneTipoLibro.N_MANOOPERA][nl] / 100) * maggMO);

                    strTesto = "Maggiorazione sulla mano d'opera per utili";
                    strTesto += " impresa del ";
                    strTesto += nToS.NumeroToStringa(7, maggMO, "###.###");
                    strTesto += "% su ";
                    strTesto += VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
                    strTesto += " ";

                    // Mask of 15 digits; with 2 decimals the character three from the end becomes
                    // '.', giving "|############.##".
                    strPict.Append("|###############");
                    if (VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali > 0)
                    {
                        strPict[(strPict.Length) - VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali - 1] = '.';
                    }

                    // The labour base amount is formatted into the text with the mask built above,
                    // in a field 21 characters wide.
                    strTesto += nToS.NumeroToStringa(21, totLibro[DefinizioneTipoLibro.N_MANOOPERA][nl],
                        strPict.ToString());

                    // In summary mode the surcharge is still computed and the item number still
                    // advances, but no row is added.
                    if (!OpzioniStampa.StampaSommarioLibro)
                    {
                        VectRecordsStampa.Add(new RigaStampaStimulSoft());
                        var pos = VectRecordsStampa.Count - 1;

                        AssegnaDatiDefault(pos);

                        VectRecordsStampa[pos].NumeroProgressivo = progre;
                        VectRecordsStampa[pos].DescrizioneArticolo = DescrizioneRTF(strTesto, FontDescrizioneArticolo.NomeFont, FontDescrizioneArticolo.Dimensione, FontDescrizioneArticolo.Grassetto, FontDescrizioneArticolo.Corsivo, false, true);
                        VectRecordsStampa[pos].ImportoParziale = inVal.ValoreArrotondatoDouble;
                    }
                }
                else
                {
                    inVal.Arrotonda((impo / 100) * maggMO);
                    importoLiquidatoPrecedente += inVal.ValoreArrotondatoDouble;
                }
            }
        }

        //------------------------------------------------------------------------------
        //
        //------------------------------------------------------------------------------
        protected override void AssegnaDatiDefault(int pos)
        {
            // -1 comes from reading Count - 1 on an empty list; skipping it avoids an out-of-range
            // index.
            if (pos == -1)
            {
                return;
            }

            // The base class fills its own defaults first, and this override then writes the
            // page-level data on top of them, so these values take precedence.
            base.AssegnaDatiDefault(pos);

            VectRecordsStampa[pos].Gruppo = Gruppo;
            VectRecordsStampa[pos].NumeroPaginaIniziale = OpzioniStampa.NumeroPaginaIniziale;
            VectRecordsStampa[pos].TitoloStampa = OpzioniStampa.TitoloStampa;
            VectRecordsStampa[pos].RagioneSocialeDitta = RagioneSocialeDitta;
            VectRecordsStampa[pos].NomeFileLavoro = OpzioniStampa.NomeFileLavoro;
            VectRecordsStampa[pos].DescrizioneLavoro = DescrizioneLavoro;
            VectRecordsStampa[pos].ForzaSaltoPagina = ForzaSaltoPagina;
            VectRecordsStampa[pos].SiglaValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
            // Chained assignment: the brought-forward sub-record and the row itself both get the
            // currency's decimal count.
            VectRecordsStampa[pos].RigoTotaleRiporto.DecimaliValuta = VectRecordsStampa[pos].DecimaliValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;
            // Takes numeroSalAttuale at the moment of the call, so defaulting a row again after
            // the current certificate changes updates its certificate number.
            VectRecordsStampa[pos].NumeroCertificato = numeroSalAttuale;
            VectRecordsStampa[pos].StampaDelleFirme = OpzioniStampa.StampaDelleFirme;
            // Signatures for this register are copied from the signature data onto every row.
            VectRecordsStampa[pos].Firma1Libro = PtrFFirme.Firma1Rc;
            VectRecordsStampa[pos].Firma2Libro = PtrFFirme.Firma2Rc;
            VectRecordsStampa[pos].Firma3Libro = PtrFFirme.Firma3Rc;
            VectRecordsStampa[pos].TitoloStampa = OpzioniStampa.TitoloStampa;
        }

        //--------------------------------------------------------------------------
        // Routine per emettere i record della registrazione in s[stampa in fase
        // di validazione di un libretto di misure
        //--------------------------------------------------------------------------
        protected override void StampaRecordElaborati(DataTable recordDaStampare, bool calcoloSoloTotali = true)
        {
            // Builds the print rows for one set of registrations. Rows are assumed ordered by
            // certificate, book type and book number, because book titles, book totals and
            // certificates are emitted only when those values change from the previous row.
            int i;
            // Number of provisional certificates; registrations tied to certificates 1 to tSal are
            // skipped, because StampaSalProvvisori lists those certificates instead.
            int tSal;
            int contaggIndex = 0;
            int nSal = 0;
            int tLibroVecchio = -1;
            int nLibroVecchio;
            int tipoLibro;
            int pos;

            double importoAnticipato = 0;
            double importoDefNotaAccredito = 0;
            double propImpoAnticipato;

            bool flagNuovaRest;
            bool flagAnticipo;
            bool flagRitenute;
            bool flagMaggUtili;
            bool flagCalcoliUtili = false;
            bool flagTotOperecorpoParziale;
            string strNdcAccordo;

            TsCsDate dataPagamentoAnticipazioneDate = new TsCsDate();

            //Determina il numero di sal > numero pagina provvisori <====
            tSal = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroSalProvvisori();

            // Reset per call, so each pass counts only its own book totals.
            numeroTotali = 0;

            //Determina la data del pagamento anticipazione
            dataPagamentoAnticipazioneDate = PtrLavoro.PtrFileDatiGeneraliLavoro.GetDataPagAnticipazione();

            //Determina l'importo del pagamento anticipazione
            propImpoAnticipato = PtrLavoro.PtrFileDatiGeneraliLavoro.GetImpoAnticipazione();

            //Svuota il vettore di stampa
            VectRecordsStampa.Clear();

            RegistrazioneGenerica pRegLibro = null;

            //Crea la classe di registrazioni per gestire i libri
            tipoLibro = Convert.ToInt32(recordDaStampare.Rows[0]["TipoLibro"]);
            switch (tipoLibro)
            {
                case 1:
                    pRegLibro = new RegistrazioneLibrettoMisure(PtrLavoro);
                    break;

                case 2:
                    // The labour list has two handlers, chosen by a work-level setting read from
                    // the general data file.
                    if (PtrLavoro.PtrFileDatiGeneraliLavoro.GetAuRibSuManoOpera())
                    {
                        pRegLibro = new RegistrazioneManoOperaComeLM(PtrLavoro);
                    }
                    else
                    {
                        pRegLibro = new RegistrazioneManoOperaStandard(PtrLavoro);
                    }
                    break;

                case 3:
                    pRegLibro = new RegistrazioneMezziOpera(PtrLavoro);
                    break;

                case 4:
                    pRegLibro = new RegistrazioneMateriali(PtrLavoro);
                    break;

                case 5:
                    pRegLibro = new RegistrazioneFerri(PtrLavoro);
                    break;

                case 6:
                    pRegLibro = new RegistrazioneFatture(PtrLavoro);
                    break;

                case 7:
                    pRegLibro = new RegistrazioneMaterialiPieOpera(PtrLavoro);
                    break;

                case 8:
                    pRegLibro = new RegistrazioneRiserveImpresa(PtrLavoro);
                    break;

                case 9:
                    pRegLibro = new RegistrazioneOpereCorpo(PtrLavoro);
                    break;
            }

            flagNuovaRest = true;
            flagRitenute = false;
            flagAnticipo = false;
            flagMaggUtili = false;

            contaggIndex = 0;
            nLibroVecchio = 0;
            // Both start at 0, so the first printed registration always counts as a new book and
            // gets its title.
            tLibroVecchio = 0;


            // tipoLibro was seeded from the first row, so the registration handler is rebuilt only
            // when the book type changes between consecutive rows.
            foreach (DataRow rigaR in recordDaStampare.Rows)
            {
                // Reset for each row; it is set only when the brought-forward row is added, so
                // that row takes the place of this item's blank row.
                flagTotOperecorpoParziale = false;

                if (tipoLibro != Convert.ToInt32(rigaR["TipoLibro"]))
                {
                    tipoLibro = Convert.ToInt32(rigaR["TipoLibro"]);
                    switch (tipoLibro)
                    {
                        case 1:
                            pRegLibro = new RegistrazioneLibrettoMisure(PtrLavoro);
                            break;

                        case 2:
                            if (PtrLavoro.PtrFileDatiGeneraliLavoro.GetAuRibSuManoOpera())
                            {
                                pRegLibro = new RegistrazioneManoOperaComeLM(PtrLavoro);
                            }
                            else
                            {
                                pRegLibro = new RegistrazioneManoOperaStandard(PtrLavoro);
                            }
                            break;

                        case 3:
                            pRegLibro = new RegistrazioneMezziOpera(PtrLavoro);
                            break;

                        case 4:
                            pRegLibro = new RegistrazioneMateriali(PtrLavoro);
                            break;

                        case 5:
                            pRegLibro = new RegistrazioneFerri(PtrLavoro);
                            break;

                        case 6:
                            pRegLibro = new RegistrazioneFatture(PtrLavoro);
                            break;

                        case 7:
                            pRegLibro = new RegistrazioneMaterialiPieOpera(PtrLavoro);
                            break;

                        case 8:
                            pRegLibro = new RegistrazioneRiserveImpresa(PtrLavoro);
                            break;

                        case 9:
                            pRegLibro = new RegistrazioneOpereCorpo(PtrLavoro);
                            break;
                    }
                }

                MessaggioElaborazione("Lettura della registrzione con classe [ " + rigaR["ClasseBreve"].ToString() + " ]");

                // The registration is loaded and its total computed before its certificate, type
                // and book number are read, and before ImportoTotaleVoce is added to the book
                // total below.
                pRegLibro.CaricaRegistrazione(rigaR);
                pRegLibro.CalcolaImportoTotaleRegistrazione();

                // Rows defaulted while this registration is handled carry its certificate number
                // unless a certificate change below resets it.
                numeroSalAttuale = pRegLibro.PtrDatiGenRegistrazione.NumeroSal;
                // Book type scaled by ten, e.g. type 2 becomes 20.
                tipoLibroAttuale = pRegLibro.PtrDatiGenRegistrazione.TipoLibro * 10;
                if (pRegLibro.PtrDatiGenRegistrazione.TipoLibro != DefinizioneTipoLibro.N_LISTAFATTURE)
                {
                    // Only registrations with no certificate yet (0 or 999) or a certificate after
                    // the provisional ones are printed; the weekly invoice list is always
                    // excluded.
                    if (pRegLibro.PtrDatiGenRegistrazione.NumeroSal == 999 || pRegLibro.PtrDatiGenRegistrazione.NumeroSal == 0
                        || pRegLibro.PtrDatiGenRegistrazione.NumeroSal > tSal)
                    {
                        // Summary mode prints none of the detail rows, so the whole block,
                        // including the totals per book, is skipped for it.
                        if (!OpzioniStampa.StampaSommarioLibro)
                        {
                            // contaggIndex is always 0 in the program, so this branch does not
                            // run.
                            if (contaggIndex > 0)
                            {
                                importoPagato += StampaCertificatiEmessi(contaggIndex, true);
                                contaggIndex = 0;
                            }

                            // Runs once per call: the progressive number is advanced by the slots
                            // reserved for labour surcharges, so item numbers keep counting past
                            // them.
                            if (!flagMaggUtili)
                            {
                                flagMaggUtili = true;
                                for (i = 1; i < progressivoMaggManoOpera.Count; ++i)
                                {
                                    ContatoreProgressivo = ContatoreProgressivo + progressivoMaggManoOpera[i];
                                }
                            }

                            //================ Emette il sommario del registro di contabilità
                            if (FlaSommaImportoIniziale)
                            {
                                // Cleared on use, so the earlier pass's totals are folded in only
                                // once, at the first printed registration.
                                FlaSommaImportoIniziale = false;

                                // ImportoTotale holds what StampaTotaliVoce summed during the
                                // totals-only pass; for example, earlier items of 1000 and 500
                                // give 1500 here.
                                importoLiquidatoPrecedente = importoLiquidatoPrecedente + ImportoTotale;
                                importoPagatoPrecedente = importoPagatoPrecedente + importoPagato;
                            }

                            // The brought-forward row and the provisional certificate list are
                            // emitted only before the first printed registration.
                            if (!flagRitenute)
                            {
                                flagRitenute = true;

                                //================================
                                if (!flagAnticipo && !dataPagamentoAnticipazioneDate.IsEmpty())
                                {
                                    // An advance paid before the print range counts as already
                                    // paid and goes into the brought-forward total; one paid
                                    // inside the range is printed as its own row further down.
                                    if (dataPagamentoAnticipazioneDate < OpzioniStampa.DataIniziale)
                                    {
                                        flagAnticipo = true;
                                        if (!dataPagamentoAnticipazioneDate.IsEmpty())
                                        {
                                            importoPagatoPrecedente += propImpoAnticipato;
                                        }
                                    }
                                }

                                // With nothing liquidated or paid before, the brought-forward row
                                // is left out. flagTotOperecorpoParziale makes this row the one
                                // the next item's data goes into, instead of adding a blank row.
                                if (importoLiquidatoPrecedente != 0 || importoPagatoPrecedente != 0)
                                {
                                    VectRecordsStampa.Add(new RigaStampaStimulSoft());
                                    pos = VectRecordsStampa.Count - 1;
                                    flagTotOperecorpoParziale = true;

                                    //Si assegnano i dati di default
                                    AssegnaDatiDefault(pos);

                                    VectRecordsStampa[pos].FlagStampaRigoTotaleRiporto = true;
                                    VectRecordsStampa[pos].RigoTotaleRiporto.PrezzoInLettere = "A RIPORTARE";
                                    VectRecordsStampa[pos].RigoTotaleRiporto.ImportoParziale = importoLiquidatoPrecedente;
                                    VectRecordsStampa[pos].RigoTotaleRiporto.ImportoTotale = importoPagatoPrecedente;
                                }

                                // Seeds the current certificate so the change check below does not
                                // emit a certificate row before the first registration.
                                nSal = pRegLibro.PtrDatiGenRegistrazione.NumeroSal;
                                // The provisional list follows the brought-forward row, and its
                                // certificate amounts go into importoPagato.
                                if (tSal > 0)
                                {
                                    importoPagato += StampaSalProvvisori(tSal);
                                }
                            }

                            //Importo anticipazione
                            if (propImpoAnticipato != 0 && !flagAnticipo)
                            {
                                // An in-range advance is printed only once per call; flagAnticipo
                                // blocks it on later registrations.
                                if (dataPagamentoAnticipazioneDate >= OpzioniStampa.DataIniziale)
                                {
                                    flagAnticipo = true;
                                    StampaAnticipazione(dataPagamentoAnticipazioneDate, propImpoAnticipato);
                                }
                            }

                            // When the book changes, the previous book's total is printed first;
                            // flagNuovaRest suppresses this for the first book, which has no
                            // predecessor.
                            if (tLibroVecchio != pRegLibro.PtrDatiGenRegistrazione.TipoLibro
                                || nLibroVecchio != pRegLibro.PtrDatiGenRegistrazione.NumeroLibro)
                            {
                                if (!flagNuovaRest)
                                {
                                    // If the certificate also changes at this book change, the
                                    // total row is stamped with the previous certificate, to which
                                    // the finished book's items belong.
                                    if (nSal != pRegLibro.PtrDatiGenRegistrazione.NumeroSal
                                        && nSal > 0)
                                    {
                                        numeroSalAttuale = nSal;
                                    }
                                    // totaleLibro still holds the finished book's sum, which this
                                    // row prints.
                                    StampaTotaliLibro(tLibroVecchio, totaleLibro[tLibroVecchio][nLibroVecchio]);

                                    // The labour surcharge follows the labour list total. A
                                    // temporary copy is passed by ref because a property cannot be
                                    // passed by ref.
                                    if (tLibroVecchio == DefinizioneTipoLibro.N_MANOOPERA)
                                    {
                                        //==========================
                                        double impoBase = 0;
                                        var progressivoContatoreTemp = ContatoreProgressivo;
                                        // calcoloSoloTotali is passed as the flag: in the
                                        // totals-only pass the surcharge is added to the
                                        // liquidated amount, and in the printing pass it is
                                        // printed.
                                        StampaMaggiorazioneManoOpera(ref progressivoContatoreTemp, calcoloSoloTotali, ref impoBase, totaleLibro,
                                            nLibroVecchio);
                                        ContatoreProgressivo = progressivoContatoreTemp;
                                    }
                                }

                                // From here on a book change prints the previous book's total.
                                flagNuovaRest = false;
                            }



                            // When the certificate changes, the certificate of the previous group
                            // is printed before the new group starts.
                            if (nSal != pRegLibro.PtrDatiGenRegistrazione.NumeroSal)
                            {
                                //'Emessione del certificato di pagamento
                                if (nSal > 0)
                                {
                                    // The certificate row and its defaults show the certificate
                                    // being closed, not the one starting.
                                    numeroSalAttuale = nSal;
                                    // The closing certificate is printed when its date falls in
                                    // the print range, and its amount is added to the paid total.
                                    importoPagato += StampaCertificatiEmessi(nSal, false);
                                }
                                nSal = pRegLibro.PtrDatiGenRegistrazione.NumeroSal;
                                // The new group's certificate becomes current for the rows that
                                // follow.
                                numeroSalAttuale = nSal;
                            }

                            if (tLibroVecchio != pRegLibro.PtrDatiGenRegistrazione.TipoLibro
                                || nLibroVecchio != pRegLibro.PtrDatiGenRegistrazione.NumeroLibro)
                            {
                                flagNuovaRest = false;

                                tLibroVecchio = pRegLibro.PtrDatiGenRegistrazione.TipoLibro;
                                nLibroVecchio = pRegLibro.PtrDatiGenRegistrazione.NumeroLibro;
                                // Adds the title and spacer for the new book; the spacer becomes
                                // the row the first item is written into only when later code
                                // writes to the last row.
                                StampaTitoloLibroLista(tLibroVecchio, nLibroVecchio);
                                // Clearing the previous allocation codes makes each new book
                                // reprint its allocation headings.
                                OldCodiceRipartizione1 = OldCodiceRipartizione2 = OldCodiceRipartizione3 = "";
                            }

                            // One item number per printed registration, counted after any
                            // surcharge numbers already used.
                            ++ContatoreProgressivo;

                            // Blank row that the article, measurement and total routines below
                            // fill in. They write to the last row in the list.
                            if (!flagTotOperecorpoParziale)
                            {
                                //AGGIUNTA dell'ultimo record => Record virtuale e sarà il successivo di quello da stampare
                                VectRecordsStampa.Add(new RigaStampaStimulSoft());
                                // Subsequent routines write into this row through Count - 1.
                                pos = VectRecordsStampa.Count - 1;

                                AssegnaDatiDefault(pos);
                            }

                            // Allocation headings have three levels; a change at one level prints
                            // that heading, clears the lower levels and OldClasse, so the lower
                            // headings and the class are printed again under it.
                            if (PtrLavoro.PtrFileDatiGeneraliLavoro.UtilizzoRipartizioni())
                            {
                                if (string.Compare(OldCodiceRipartizione1, rigaR["Ripartizione1"].ToString()) != 0)
                                {
                                    OldCodiceRipartizione1 = StampaRipartizione(1, rigaR);
                                    OldCodiceRipartizione3 = OldCodiceRipartizione2 ="";
                                
                                    OldClasse = "";
                                }

                                if (string.Compare(OldCodiceRipartizione2, rigaR["Ripartizione2"].ToString()) != 0)
                                {
                                    OldCodiceRipartizione2 = StampaRipartizione(2, rigaR);
                                    OldCodiceRipartizione3 = "";
                                    OldClasse = "";
                                }
                                if (string.Compare(OldCodiceRipartizione3, rigaR["Ripartizione3"].ToString()) != 0)
                                {
                                    OldCodiceRipartizione3 = StampaRipartizione(3, rigaR);
                                    OldClasse = "";
                                }
                            }

                            // Contractor reserves carry only their text lines and no price, so
                            // they do not count towards the closing block, which needs
                            // flagCalcoliUtili.
                            if (pRegLibro.PtrDatiGenRegistrazione.TipoLibro != DefinizioneTipoLibro.N_RISERVEIMPRESA)
                            {
                                flagCalcoliUtili = true;

                                // StampaArticoloEp also returns the unit of measure, which
                                // StampaMisureVoce uses for the decimals and the total row.
                                StampaArticoloEp(ContatoreProgressivo, rigaR, out strNdcAccordo);

                                // Re-read because printing the article can append rows; the book
                                // reference belongs on the last one.
                                pos = VectRecordsStampa.Count - 1;
                                if (Convert.ToInt32(rigaR["TipoLibro"]) == DefinizioneTipoLibro.N_LIBRETTOMISURE)
                                {
                                    // Measurement book entries show "book/page", for example book
                                    // 2 page 15 gives "2/15"; other book types leave it blank.
                                    VectRecordsStampa[pos].RiferimentoLibro = Convert.ToInt32(rigaR["NumeroLibro"]).ToString();
                                    VectRecordsStampa[pos].RiferimentoLibro = VectRecordsStampa[pos].RiferimentoLibro + "/";
                                    VectRecordsStampa[pos].RiferimentoLibro = VectRecordsStampa[pos].RiferimentoLibro + Convert.ToInt32(rigaR["NumeroPagina"]).ToString();
                                }
                                else
                                {
                                    VectRecordsStampa[pos].RiferimentoLibro = "";
                                }

                                StampaMisureVoce(rigaR, strNdcAccordo, 0);
                                // Must come after StampaMisureVoce, which sets the unit that this
                                // call extends.
                                StampaTotaliVoce(rigaR,false);
                            }
                            else
                            {
                                // Reserves use the current item number and write their text
                                // starting in the blank row added above.
                                StampaRiserveImpresa(ContatoreProgressivo, rigaR);
                            }
                            // The book total is indexed by type and book number; book numbers past
                            // NUMERO_MAX_SAL would index past the allocated range.
                            totaleLibro[pRegLibro.PtrDatiGenRegistrazione.TipoLibro][pRegLibro.PtrDatiGenRegistrazione.NumeroLibro] += pRegLibro.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDouble;
                        }
                    }
                }
            }

            //=====> RIGO A RIPORTARE <=====
            if (importoAnticipato != 0 || importoPagato != 0)
            {
                // The closing brought-forward row is added only in summary mode. importoAnticipato
                // and importoDefNotaAccredito keep their initial 0 in this method, so its partial
                // amount is 0 and its total equals importoPagato.
                if (OpzioniStampa.StampaSommarioLibro)
                {
                    VectRecordsStampa.Add(new RigaStampaStimulSoft());
                    pos = VectRecordsStampa.Count - 1;

                    AssegnaDatiDefault(pos);

                    VectRecordsStampa[pos].FlagStampaRigoTotaleRiporto = true;
                    VectRecordsStampa[pos].RigoTotaleRiporto.PrezzoInLettere = "A RIPORTARE";
                    VectRecordsStampa[pos].RigoTotaleRiporto.ImportoParziale = importoAnticipato;
                    VectRecordsStampa[pos].RigoTotaleRiporto.ImportoTotale = importoPagato - importoDefNotaAccredito;
                }

            }

            //==============================> Chiusura generale
            if (flagCalcoliUtili || OpzioniStampa.StampaSommarioLibro)
            {
                // Summary mode reaches the closing block even though it printed no item, since the
                // loop's whole block was skipped for it.
                if (OpzioniStampa.StampaSommarioLibro)
                {
                    flagCalcoliUtili = true;
                }

                // nLibroVecchio is above 0 only when at least one registration was processed, so
                // the last book's total is printed only then.
                if (nLibroVecchio > 0)
                {
                    StampaTotaliLibro(tLibroVecchio, totaleLibro[tLibroVecchio][nLibroVecchio]);
                }

                // The labour surcharge follows the last book's total when that book was a labour
                // list, the same as at a book change inside the loop.
                if (tLibroVecchio == DefinizioneTipoLibro.N_MANOOPERA)
                {
                    //==========================
                    double impoBase = 0;
                    var progressivoContatoreTemp = ContatoreProgressivo;
                    StampaMaggiorazioneManoOpera(ref progressivoContatoreTemp, calcoloSoloTotali, ref impoBase, totaleLibro,
                        nLibroVecchio);
                    ContatoreProgressivo = progressivoContatoreTemp;
                }

                // Cleared only in the printing pass, so totals from the earlier pass stay intact
                // until the printing pass that follows.
                if (nLibroVecchio > 0 && !calcoloSoloTotali)
                {
                    // Only the last book's slot is cleared; slots for books closed inside the loop
                    // keep their sums.
                    totaleLibro[tLibroVecchio][nLibroVecchio] = 0;
                }

                // 999 stands for registrations without a certificate, so no certificate row is
                // printed for them.
                if (nSal > 0 && nSal != 999)
                {
                    importoPagato += StampaCertificatiEmessi(nSal, false);
                }

                // If no row was added, Count - 1 is -1 and this throws.
                pos = VectRecordsStampa.Count - 1;
                VectRecordsStampa[pos].FlagRigaChiusura = true;
            }

        }

        //------------------------------------------------------------------------------
        //
        //------------------------------------------------------------------------------
        protected override void StampaNProgressivoClasse(int pos, int progre, string classe, DataRow row)
        {
            // Sets item number and class; the measure date and schema are filled only when a
            // registration row is given.
            VectRecordsStampa[pos].NumeroProgressivo = progre;
            VectRecordsStampa[pos].ClasseArticolo = classe;


            if (row != null)
            {
                VectRecordsStampa[pos].DataMisura = Convert.ToDateTime(row["DataMisura"]);
                VectRecordsStampa[pos].Schema = row["Schema"].ToString();
            }

        }

        //------------------------------------------------------------------------------
        //
        //------------------------------------------------------------------------------
        protected override void StampaMisureVoce(DataRow row, string um, int progrRegistrazione)
        {
            // Collects every text line after the first line containing "ANNOTAZIONI" in any letter
            // case, and writes them as formatted text into the last measurement of the last row.
            // For example, lines "A", "Annotazioni:", "x", "y" produce "x\r\ny\r\n". With no such
            // line, only the unit and its decimals are set.
            string strStr = "";
            var flag = false;
            int pos = 0;

            var nRegistrazione = Convert.ToInt32(row["NRegistrazione"]);

            List<DatiFileCdes> vetCdeRTF = new List<DatiFileCdes>();
            PtrLavoro.PtrFileCdes.CaricaMisure(nRegistrazione, vetCdeRTF);

            // Decimals for quantities are looked up by the unit returned while printing the
            // article.
            int decimali = PtrLavoro.PtrMagazzino.DecimaliUnitaMisura(um);

            foreach (DatiFileCdes p in vetCdeRTF)
            {
                // The marker line itself is not included; only lines after it are collected.
                if (!flag && p.CdeRTF.ToUpper().IndexOf("ANNOTAZIONI") != -1)
                {
                    flag = true;
                    if (!string.IsNullOrEmpty(strStr))
                    {
                        strStr += "\r\n";
                    }
                }
                else if (flag)
                {
                    strStr += p.CdeRTF;
                    strStr += "\r\n";
                }
            }

            pos = VectRecordsStampa.Count - 1;
            if (!string.IsNullOrEmpty(strStr))
            {
                pos = VectRecordsStampa.Count - 1;

                AssegnaDatiDefault(pos);

                // The annotation text replaces the formatted text of the last measurement entry of
                // the current row.
                VectRecordsStampa[pos].VettoreMisure[VectRecordsStampa[pos].VettoreMisure.Count - 1].CdeRTF = DescrizioneRTF(strStr, FontDescrizioneArticolo.NomeFont, FontDescrizioneArticolo.Dimensione, FontDescrizioneArticolo.Grassetto, FontDescrizioneArticolo.Corsivo, false, true);
            }


            // Sets the unit on the total row. StampaTotaliVoce adds a prefix or suffix to it
            // afterwards, so it must run first.
            VectRecordsStampa[pos].RigoTotale.UnitaMisura = um;
            VectRecordsStampa[pos].RigoTotale.DecimaliMisura = decimali;
        }

        //------------------------------------------------------------------------------
        //
        //------------------------------------------------------------------------------
        protected override void StampaTotaliVoce(DataRow row, bool flagTotale)
        {
            string cla;
            int suddi;
            double prezzo;

            // Works on the last row, the one the article and measurements were written into.
            var pos = VectRecordsStampa.Count - 1;

            //Si assegnano i dati di default
            AssegnaDatiDefault(pos);

            ValoreArrotondato inValore = new ValoreArrotondato();
            ValoreArrotondato ritValore = new ValoreArrotondato();

            inValore.SetNumeroCifreDecimali(VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);
            ritValore.SetNumeroCifreDecimali(VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);


            List<DatiFileDt5Cla> outcla = new List<DatiFileDt5Cla>();
            cla = row["ClasseBreve"].ToString();
            suddi = Convert.ToInt32(row["Suddivisione1"]);
            // Looks up the article by class and first subdivision for the printed price column;
            // the first entry supplies the price decimals.
            PtrLavoro.PtrMagazzino.PtrFileDt5Cla.DatiArticolo(cla, suddi, OpzioniStampa.ColonnaPrezziStampa,
                outcla, PtrLavoro.TipoCalcoloManoOperaScorporata);

            VectRecordsStampa[pos].FlagStampaRigoTotale = true;
            // Quantity and price come from the registration row, not from the price list.
            VectRecordsStampa[pos].RigoTotale.QtaTotale = Convert.ToDouble(row["QtaCalcolata"]);
            prezzo = Convert.ToDouble(row["PrezzoVoce"]);
            // Assumes DatiArticolo returned at least one entry for the class; an empty list throws
            // here.
            VectRecordsStampa[pos].RigoTotale.DecimaliPrezzo = VectRecordsStampa[pos].DecimaliPrezzo = outcla[0].Prezzo[OpzioniStampa.ColonnaPrezziStampa].DecimaliValuta;
            VectRecordsStampa[pos].RigoTotale.SiglaValuta = VectRecordsStampa[pos].SiglaValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
            VectRecordsStampa[pos].RigoTotale.DecimaliValuta = VectRecordsStampa[pos].DecimaliValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;

            //Moltilica prezzo * qtaCalcolata
            if (Convert.ToInt32(row["TipoLibro"]) == DefinizioneTipoLibro.N_MATERIALIPIEOPERA)
            {
                // Materials on site count at half value: price 20 and quantity 10 give 100, and
                // the unit is shown as "1/2 * " followed by the unit.
                inValore.Arrotonda((prezzo * VectRecordsStampa[pos].RigoTotale.QtaTotale) / 2);
                VectRecordsStampa[pos].RigoTotale.UnitaMisura = "1/2 * " + VectRecordsStampa[pos].RigoTotale.UnitaMisura;
            }
            else if (Convert.ToInt32(row["TipoLibro"]) == DefinizioneTipoLibro.N_OPERECORPO)
            {
                // Lump-sum works: the quantity is a percentage, so price 5000, qty 30 gives 1500.
                inValore.Arrotonda(prezzo * (VectRecordsStampa[pos].RigoTotale.QtaTotale / 100));
                VectRecordsStampa[pos].RigoTotale.UnitaMisura = VectRecordsStampa[pos].RigoTotale.UnitaMisura + " / %";
            }
            else
            {
                // Plain case: price 12.5 times quantity 4 gives 50, rounded to the currency's
                // decimals.
                inValore.Arrotonda(prezzo * VectRecordsStampa[pos].RigoTotale.QtaTotale);
            }
            VectRecordsStampa[pos].RigoTotale.Prezzo = prezzo;
            // The row shows the rounded amount, and the same rounded value goes into the running
            // total.
            VectRecordsStampa[pos].RigoTotale.ImportoParziale = inValore.ValoreArrotondatoDouble;

            // Running net total; after the first pass it is the amount liquidated before.
            ImportoTotale = ImportoTotale + VectRecordsStampa[pos].RigoTotale.ImportoParziale;

            // When the whole print is a lump-sum book, "/%" is added as well, so lump-sum rows get
            // the suffix twice.
            if (OpzioniStampa.TipoLibroStampa == TipoLibro.OPERECORPO)
            {
                VectRecordsStampa[pos].RigoTotale.UnitaMisura = VectRecordsStampa[pos].RigoTotale.UnitaMisura + "/%";
            }
        }

        /// <summary>
        /// Esegue la stampa
        /// </summary>
        public override bool Stampa()
        {
            // Runs in two passes: registrations before the print range are processed first with
            // calcoloSoloTotali true, only to accumulate ImportoTotale and the paid amounts;
            // FlaSommaImportoIniziale is set afterwards so the second pass folds those sums into
            // the brought-forward row. Reversing the order would leave the brought-forward totals
            // at zero.
            AllocaRecordStampa();

            // Splits the registrations into those inside the print range and the earlier ones,
            // using the print options.
            PtrLavoro.PtrFileCreg.ElencoRegistrazioniDaStampareRC(OpzioniStampa, RecordsStampa,
                RecordsStampaPrimeRegistrazioni, false);

            if (RecordsStampaPrimeRegistrazioni.Rows.Count != 0)
            {
                // Called with the default calcoloSoloTotali of true, so the book totals and labour
                // surcharge only build up amounts; the rows it builds are cleared by the next
                // call.
                StampaRecordElaborati(RecordsStampaPrimeRegistrazioni);
                FlaSommaImportoIniziale = true;
            }

            // With nothing inside the print range the report is not produced, even when the
            // earlier registrations were processed.
            if (RecordsStampa.Rows.Count == 0)
            {
                return false;
            }
            // The printing pass: calcoloSoloTotali is false, so surcharges are printed and the
            // last book's total slot is cleared.
            StampaRecordElaborati(RecordsStampa, false);
            DeAllocaRecordsStampa();
            return true;
        }
    }
}
