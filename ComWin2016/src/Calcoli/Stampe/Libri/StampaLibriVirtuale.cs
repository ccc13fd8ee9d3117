/*
 * Builds the row list for a printed work book from a job's registrations, grouping them under up
 * to three levels of allocation codes and filling each row with the article text, measurements and
 * amounts. Stampa either merges registrations that share the active allocation codes, class and
 * subdivision, or loads them unchanged, and then StampaRecordElaborati walks them in order. For
 * each registration, StampaArticoloEp, StampaMisureVoce and StampaTotaliVoce all write into the
 * last entry of VectRecordsStampa, so the rows added between those calls decide what shares a
 * printed row. Shared state includes the Old* heading codes, the amount accumulators, the Gruppo
 * and ContatoreProgressivo counters and the one-shot flags read by AssegnaDatiDefault.
 */
using ComWin2016;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ComWin2016.Calcoli.Utility;
using ComWin2016.Files.ABase;
using ElreDex.Arrotondamenti;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace ComWin2016.Calcoli.Stampe.Libri
{
    /// <summary>
    /// Adds the book-specific steps to the shared print base. Every protected step is virtual, so a
    /// derived book printer can replace a single step while keeping the call order set by
    /// StampaRecordElaborati and Stampa.
    /// </summary>
    internal class StampaLibriVirtuale : StampaVirtuale
    {
        /// <summary>
        /// One measurement list per registration number, indexed by NRegistrazione. The
        /// measurements of merged registrations are gathered in the list of the first registration
        /// of their group. It stays null unless AccorpaRegistrazioni has run, and StampaMisureVoce
        /// uses that null check to choose between these lists and reading the measurements from
        /// file.
        /// </summary>
        private List <List<DatiFileCdes>> _matrMisure;                      // Matrice di supporto per gestire gli accorpamenti
        /// <summary>
        /// One-shot page-break request. AssegnaDatiDefault copies it into the row it fills and then
        /// clears it, so only the first row filled after it is set carries the break.
        /// </summary>
        private bool _fSaltoPagina;                                         // Forza un salto pagina
        /// <summary>
        /// Book number of the current heading, read from the NumeroLibro column whenever a heading
        /// of any level is printed. Init starts it at -1.
        /// </summary>
        private int _nLibroAtt;                                             // Indica il libro attuale

        protected List<List<DatiFileCdes>> MatriceMisure { get { return _matrMisure; } }
        protected bool ForzaSaltoPagina { get { return _fSaltoPagina; } set { _fSaltoPagina = value; }}
        protected int NumeroLibroAttuale { get { return _nLibroAtt; } set { _nLibroAtt = value; } }
             
        /// <summary>
        /// Definisco il font per le stampe delle ripastizioni
        /// </summary>
        protected virtual void DefinizioneFontStampe()
        {
            // The level fonts are stored at indexes 1 to 3 of FontDescrizioneRipartizione,
            // matching the livello value StampaRipartizione uses to pick them; index 0 is not set
            // here. Level 2 differs from levels 1 and 3 only by italics.
            FontDescrizioneArticolo.NomeFont = "Arial";
            FontDescrizioneArticolo.Dimensione = 8;

            FontDescrizioneRipartizione[1].NomeFont = "Arial";
            FontDescrizioneRipartizione[1].Dimensione = 8;
            FontDescrizioneRipartizione[1].Grassetto = true;

            FontDescrizioneRipartizione[2].NomeFont = "Arial";
            FontDescrizioneRipartizione[2].Dimensione = 8;
            FontDescrizioneRipartizione[2].Grassetto = true;
            FontDescrizioneRipartizione[2].Corsivo = true;

            FontDescrizioneRipartizione[3].NomeFont = "Arial";
            FontDescrizioneRipartizione[3].Dimensione = 8;
            FontDescrizioneRipartizione[3].Grassetto = true;
        }

        /// <summary>
        /// Init runs first, so the state fields are reset before the fonts are set.
        /// DefinizioneFontStampe is virtual, so an override in a derived class runs from here,
        /// before that derived class's own constructor body.
        /// </summary>
        public StampaLibriVirtuale():base()
        {
            Init();
            DefinizioneFontStampe();
        }

        /// <summary>
        /// Stabilisce se la registrazione puntata da row corrispondi ad un codice ripartizioni diverso da quello fornito come argomento.
        /// </summary>
        /// <param name="row">Indice di registrazione da analizzare.</param>
        /// <returns>true se la registrazion preventiva precedente è uguale a row false altrimenti.</returns>
        protected virtual bool IsCodiceRipartizioniUguali(DataRow row)
        {
            // Every level starts as equal. A level counts as changed only when allocations are in
            // use, the level is enabled in the print options and within the job's level count, the
            // row's code is non-empty and it differs from the stored Old code. An empty code on
            // the row therefore never splits a group. Example: with OldCodiceRipartizione1 "A",
            // level 1 active and Ripartizione1 "B" on the row, RipartVal1 becomes false and the
            // method returns false.
            bool RitVal = true;
            bool RipartVal1 = RitVal;
            bool RipartVal2 = RitVal;
            bool RipartVal3 = RitVal;

            if (PtrLavoro.UtilizzoRipartizioni)
            {
                if (OpzioniStampa.RipartizioneAttiva1 && !string.IsNullOrEmpty(row["Ripartizione1"].ToString())
                      && string.Compare(OldCodiceRipartizione1, row["Ripartizione1"].ToString()) != 0)
                    RipartVal1 = false;
                if (OpzioniStampa.RipartizioneAttiva2 && PtrLavoro.NumeroLivelliRipartizioni >= 2 && !string.IsNullOrEmpty(row["Ripartizione2"].ToString())
                    && string.Compare(OldCodiceRipartizione2, row["Ripartizione2"].ToString()) != 0)
                    RipartVal2 = false;
                if (OpzioniStampa.RipartizioneAttiva3 && PtrLavoro.NumeroLivelliRipartizioni == 3 && !string.IsNullOrEmpty(row["Ripartizione3"].ToString())
                    && string.Compare(OldCodiceRipartizione3, row["Ripartizione3"].ToString()) != 0)
                    RipartVal3 = false;
            }
            // A difference at any single level makes the whole check fail, so a change at any
            // active level starts a new group.
            if (!(RipartVal1 && RipartVal2 && RipartVal3))
                return false;

            return true;
        }

        /// <summary>
        /// Seleziona i records da stampare e li accorpa.
        /// </summary>
        protected virtual void AccorpaRegistrazioni()
        {
            AllocaRecordStampa();
            // RecordsStampaTemp receives the full selection that the merging loop below reads row
            // by row.
            RecordsStampaTemp = new DataTable();

            PtrLavoro.PtrFileCreg.ElencoRegistrazioniDaStampare(OpzioniStampa, RecordsStampaTemp, null, false); 
            // RecordsStampa is filled with the same selection and then emptied a few lines below.
            // It keeps only the column layout that ImportRow needs when the group heads are copied
            // back in.
            PtrLavoro.PtrFileCreg.ElencoRegistrazioniDaStampare(OpzioniStampa, RecordsStampa, null, false);

            // A fresh matrix replaces any earlier one. From here on MatriceMisure is non-null,
            // which makes StampaMisureVoce read measurements from it instead of from file.
            _matrMisure = new List<List<DatiFileCdes>>();
            RecordsStampa.Rows.Clear();

            // The loop runs up to and including the registration count, giving count + 1 lists, so
            // every NRegistrazione from 0 to the count is a valid index. With 5 registrations the
            // lists run from 0 to 5.
            for (int i = 0; i <= PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroRegistrazioniLavoro(); i++)
                MatriceMisure.Add(new List<DatiFileCdes>());

            // regDest holds the registration number of the current group head, and rows that match
            // the head add their measurements to its list. It is -1 until the first head is found.
            int regDest = -1;
            foreach (DataRow row in RecordsStampaTemp.Rows)
            {
                // A row starts a new group when any active allocation code, the long class code or
                // the first subdivision differs from the values stored for the previous head;
                // otherwise the row is merged into that head. Each row is compared only with the
                // last head, so only rows that follow each other in the selection order are
                // merged.
                if (IsCodiceRipartizioniUguali(row) == false
                    || string.Compare(OldClasse, row["ClasseLunga"].ToString()) != 0
                    || OldSuddivisione != Convert.ToInt32(row["Suddivisione1"]))
                {
                    // The stored allocation codes are updated only for active levels that have a
                    // non-empty code, which mirrors the test in IsCodiceRipartizioniUguali. An
                    // empty code keeps the previous one.
                    if (PtrLavoro.UtilizzoRipartizioni)
                    {
                        if (OpzioniStampa.RipartizioneAttiva1 && !string.IsNullOrEmpty(row["Ripartizione1"].ToString()))
                            OldCodiceRipartizione1 = row["Ripartizione1"].ToString();
                        if (OpzioniStampa.RipartizioneAttiva2 && PtrLavoro.NumeroLivelliRipartizioni >= 2 && !string.IsNullOrEmpty(row["Ripartizione2"].ToString()))
                            OldCodiceRipartizione2 = row["Ripartizione2"].ToString();
                        if (OpzioniStampa.RipartizioneAttiva3 && PtrLavoro.NumeroLivelliRipartizioni == 3 && !string.IsNullOrEmpty(row["Ripartizione3"].ToString()))
                            OldCodiceRipartizione3 = row["Ripartizione3"].ToString();
                    }
                    OldClasse = row["ClasseLunga"].ToString();
                    OldSuddivisione = Convert.ToInt32(row["Suddivisione1"]);

                    // The head's own measurements are loaded into its list and the row is copied
                    // to RecordsStampa, so each group prints once, under the head's registration
                    // number.
                    regDest = Convert.ToInt32(row["NRegistrazione"]);
                    PtrLavoro.PtrFileCdes.CaricaMisure(regDest, MatriceMisure[regDest]);

                    RecordsStampa.ImportRow(row);
                }
                else
                {
                    // A merged row is not copied. Its registration's measurements are loaded into
                    // the head's list (regDest) rather than its own, so the head row prints them
                    // all.
                    int regSorg = Convert.ToInt32(row["NRegistrazione"]);
                    PtrLavoro.PtrFileCdes.CaricaMisure(regSorg, MatriceMisure[regDest]);
                }
            }

            // QtaCalcolata of each head is the sum of all quantities collected in its list, and
            // StampaTotaliVoce later prices that quantity. Example: head 3 with measurements 2.5
            // and 1.5, plus merged registration 7 with 4, gives 8.
            foreach (DataRow row in RecordsStampa.Rows)
            {
                double Qta = 0;

                foreach (DatiFileCdes dati in MatriceMisure[Convert.ToInt32(row["NRegistrazione"])])
                    Qta += dati.Qta;
                row["QtaCalcolata"] = Qta;
            }
        }

        /// <summary>
        /// Assegna i dati conpilati e da completare al row puntato da pos del vettore di stampa
        /// </summary>
        /// <param name="pos">indice del vettore di stampa da completare</param>
        protected virtual void AssegnaDatiDefault(int pos)
        {
            // Callers pass Count - 1, so -1 means the print vector is empty and there is no row to
            // fill.
            if (pos == -1)
                return;

            // Gruppo is copied as it stands at call time, so rows filled after
            // StampaRecordElaborati increments it belong to the new group.
            VectRecordsStampa[pos].Gruppo = Gruppo;
            VectRecordsStampa[pos].NumeroPaginaIniziale = OpzioniStampa.NumeroPaginaIniziale;
            VectRecordsStampa[pos].TitoloStampa = OpzioniStampa.TitoloStampa;
            VectRecordsStampa[pos].RagioneSocialeDitta = RagioneSocialeDitta;
            VectRecordsStampa[pos].NomeFileLavoro = OpzioniStampa.NomeFileLavoro;
            VectRecordsStampa[pos].DescrizioneLavoro = DescrizioneLavoro;
            VectRecordsStampa[pos].ForzaSaltoPagina = ForzaSaltoPagina;
            // The currency symbol and decimals come from the price column chosen for the print,
            // the same index used for prices in StampaTotaliVoce.
            VectRecordsStampa[pos].SiglaValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;

            RigaStampaStimulSoft row = VectRecordsStampa[pos];
            RigoTotaliStimulSoft r1 = VectRecordsStampa[pos].RigoTotale;
            RigoTotaliStimulSoft r2 = VectRecordsStampa[pos].RigoTotaleMOpera;
            RigoTotaliStimulSoft r3 = VectRecordsStampa[pos].RigoTotaleNetto;
            // One chained assignment gives the row and all five of its total rows the same
            // currency decimals, so every amount on the row is formatted alike.
            VectRecordsStampa[pos].RigoTotaleRiporto.DecimaliValuta =
                VectRecordsStampa[pos].RigoTotaleSicurezza.DecimaliValuta = r3.DecimaliValuta = r2.DecimaliValuta =
                    r1.DecimaliValuta = row.DecimaliValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;
            
            // One-shot transfer of the running totals carried over from an earlier pass (see
            // Stampa). The first row filled afterwards shows them as starting amounts, and the
            // accumulators restart at zero so those amounts are not counted twice.
            if (FlaSommaImportoIniziale)
            {
                FlaSommaImportoIniziale = false;
                VectRecordsStampa[pos].RigoTotale.ImportoInizialeParziale = ImportoComputo;
                VectRecordsStampa[pos].RigoTotale.ImportoInizialeTotale = ImportoProgressivoRipartizioni;
                VectRecordsStampa[pos].RigoTotaleNetto.ImportoInizialeNetto = ImportoTotaleNettoProgressivo;
                VectRecordsStampa[pos].RigoTotaleMOpera.ImportoInizialeManoOpera = ImportoTotaleManoOperaProgressivo;
                VectRecordsStampa[pos].RigoTotaleSicurezza.ImportoInizialeSicurezza = ImportoTotaleSicurezzaProgressivo;

                ImportoComputo = 0;
                ImportoProgressivoRipartizioni = 0;
                ImportoTotaleNettoProgressivo = 0;
                ImportoTotaleManoOperaProgressivo = 0;
                ImportoTotaleSicurezzaProgressivo = 0;
            }

            // Clearing the flag here makes the page break apply only to the row filled in this
            // call. A later call on the same row copies false back into it, which is why
            // StampaRecordElaborati puts the break on a row of its own.
            ForzaSaltoPagina = false;
        }

        /// <summary>
        /// Stampa la ripartizione di liveloo indicato.
        /// </summary>
        /// <param name="livello">Livello della ripartizione.</param>
        /// <param name="row">Riga del file da stampare </param>
        protected virtual string StampaRipartizione(int livello, DataRow row, string cod = null)
        {
            // Returns empty when the level is beyond the job's level count or is not enabled.
            // Callers store the return value as the Old code for that level, so a skipped level
            // leaves its Old code empty.
            string codiceRipartizione = "";

            if (livello > PtrLavoro.NumeroLivelliRipartizioni)
                return codiceRipartizione;

            if (livello == 1 && OpzioniStampa.RipartizioneAttiva1)
            {
                // With a row, the code is read from the matching Ripartizione column; with a null
                // row, the cod argument is used instead.
                codiceRipartizione = row != null ? row["Ripartizione1"].ToString() : cod;
                VectRecordsStampa[VectRecordsStampa.Count - 1].CodiceRipartizioneStampa1 = codiceRipartizione;
            }
            else if (livello == 2 && OpzioniStampa.RipartizioneAttiva2)
            {
                codiceRipartizione = row != null ? row["Ripartizione2"].ToString() : cod;
                VectRecordsStampa[VectRecordsStampa.Count - 1].CodiceRipartizioneStampa2 = codiceRipartizione;
            }
            else if (livello == 3 && OpzioniStampa.RipartizioneAttiva3)
            {
                codiceRipartizione = row != null ? row["Ripartizione3"].ToString() : cod; 
                VectRecordsStampa[VectRecordsStampa.Count - 1].CodiceRipartizioneStampa3 = codiceRipartizione;
            }

            // Description and default data are set only for a non-empty code, so a blank code on
            // an enabled level only writes the empty code onto the row.
            if (!string.IsNullOrEmpty(codiceRipartizione))
            {
                DatiFileRipartizioni dati = new DatiFileRipartizioni();
                PtrLavoro.PtrFileRipartizioni.DatiRipartizione(livello, codiceRipartizione, dati);


                // Descriptions are stored at index livello - 1, while fonts are taken at index
                // livello, matching the 1-based fonts set in DefinizioneFontStampe. With
                // FlagNoDescrizioniRTF set, the plain DescrizioneQUERY text is used and no font
                // applies.
                if (!OpzioniStampa.FlagNoDescrizioniRTF)
                    VectRecordsStampa[VectRecordsStampa.Count - 1].DescrizioneRipartizioneRTF[livello - 1] =
                        DescrizioneRTF(dati.DescrizioneRTF, FontDescrizioneRipartizione[livello].NomeFont,
                        FontDescrizioneRipartizione[livello].Dimensione, FontDescrizioneRipartizione[livello].Grassetto,
                        FontDescrizioneRipartizione[livello].Corsivo, false, true);
                else
                    VectRecordsStampa[VectRecordsStampa.Count - 1].DescrizioneRipartizioneRTF[livello - 1] = dati.DescrizioneQUERY;

                // Fills the common header data on the heading row, which also consumes any pending
                // page-break or initial-amount flag.
                AssegnaDatiDefault(VectRecordsStampa.Count - 1);
            }
            return codiceRipartizione;
        }

        protected virtual void StampaNProgressivoClasse(int pos, int progre, string classe, DataRow row)
        {
            VectRecordsStampa[pos].NumeroProgressivo = progre;
            VectRecordsStampa[pos].ClasseArticolo = classe;
        }

        /// <summary>
        /// Stampa due righe di tipo EP e fornisce come valore di ritorno l'unita di misura.
        /// </summary>
        /// <param name="progre">progressivo della registrazione di stampa.</param>
        /// <param name="row">riga del file creg da stampare o null.</param>
        /// <param name="um">stringa conentente L'unità di misura associata al articolo ep da stampare.</param>
        protected virtual void StampaArticoloEp(int progre, DataRow row, out string um, string classe = null, int sudd = 0)
        {
            int pos;
            // DatiArticolo fills this list. Entry 0 is read for the class (description, unit,
            // price decimals) and entry 1 for the subdivision when sudd is above zero.
            List<DatiFileDt5Cla> datiArticolo = new List<DatiFileDt5Cla>();
            
            // stampo la classe e la suddivisione

            pos = VectRecordsStampa.Count - 1;
            AssegnaDatiDefault(pos);

            // With a row, the class and subdivision come from its short class code and
            // Suddivisione1 and override the arguments. With a null row, the classe and sudd
            // arguments are used.
            if (row != null)
            {
                classe = row["ClasseBreve"].ToString();
                sudd = Convert.ToInt32(row["Suddivisione1"]);
            }
            PtrLavoro.PtrMagazzino.PtrFileDt5Cla.DatiArticolo(classe, sudd, OpzioniStampa.ColonnaPrezziStampa,
                datiArticolo,
                PtrLavoro.TipoCalcoloManoOperaScorporata, (!OpzioniStampa.FlagNoDescrizioniRTF));

            StampaNProgressivoClasse(pos, progre, classe, row);

            pos = VectRecordsStampa.Count - 1;
            AssegnaDatiDefault(pos);

            // um stays empty when the class equals the last printed one and there is no
            // subdivision. The measurements that follow then get the decimals DecimaliUnitaMisura
            // returns for an empty unit.
            um = "";
            // The class text, unit and price decimals are written only when the class differs from
            // OldClasse, so consecutive items of the same class show the description once.
            // StampaRecordElaborati clears OldClasse at each new heading to force it again.
            if (string.Compare(OldClasse, classe) != 0)
            {
                OldClasse = classe;

                // There are three layouts. The first prints the full text, optionally preceded by
                // the short text and a line break. The second prints only the short text in RTF,
                // and the third only the short text as plain text. In the two short-only layouts,
                // the full text is used when the short one is empty.
                if (!OpzioniStampa.StampaSoloDescrizioneBreve)
                {
                    if (OpzioniStampa.StampaDescrizioneBreveCompleta && !string.IsNullOrEmpty(datiArticolo[0].DescrizioneBreve.ToString()))
                    {
                        if (!OpzioniStampa.FlagNoDescrizioniRTF)
                            VectRecordsStampa[pos].DescrizioneArticolo =
                                DescrizioneRTF(datiArticolo[0].DescrizioneBreve, FontDescrizioneArticolo.NomeFont,
                                FontDescrizioneArticolo.Dimensione, FontDescrizioneArticolo.Grassetto,
                                FontDescrizioneArticolo.Corsivo, true, false);
                        else
                            VectRecordsStampa[pos].DescrizioneArticolo = datiArticolo[0].DescrizioneBreve;
                        
                        VectRecordsStampa[pos].DescrizioneArticolo += "\r\n";
                    }

                    // The full text is appended with +=, so when the short text was not written,
                    // it is added to whatever DescrizioneArticolo already held on this row.
                    if (!OpzioniStampa.FlagNoDescrizioniRTF)
                        VectRecordsStampa[pos].DescrizioneArticolo +=
                            DescrizioneRTF(datiArticolo[0].DescrizioneQRY, FontDescrizioneArticolo.NomeFont,
                            FontDescrizioneArticolo.Dimensione, FontDescrizioneArticolo.Grassetto,
                            FontDescrizioneArticolo.Corsivo, true, true);
                    else
                        VectRecordsStampa[pos].DescrizioneArticolo += datiArticolo[0].DescrizioneQRY;
                }
                else if (!OpzioniStampa.FlagNoDescrizioniRTF)
                {
                    if (!string.IsNullOrEmpty(datiArticolo[0].DescrizioneBreve))
                        VectRecordsStampa[pos].DescrizioneArticolo =
                            DescrizioneRTF(datiArticolo[0].DescrizioneBreve, FontDescrizioneArticolo.NomeFont,
                            FontDescrizioneArticolo.Dimensione, FontDescrizioneArticolo.Grassetto,
                            FontDescrizioneArticolo.Corsivo, true, false);
                    else
                        VectRecordsStampa[pos].DescrizioneArticolo =
                            DescrizioneRTF(datiArticolo[0].DescrizioneQRY, FontDescrizioneArticolo.NomeFont,
                            FontDescrizioneArticolo.Dimensione, FontDescrizioneArticolo.Grassetto,
                            FontDescrizioneArticolo.Corsivo, true, true);
                }
                else
                {
                    if (!string.IsNullOrEmpty(datiArticolo[0].DescrizioneBreve))
                        VectRecordsStampa[pos].DescrizioneArticolo = datiArticolo[0].DescrizioneBreve;
                    else
                        VectRecordsStampa[pos].DescrizioneArticolo = datiArticolo[0].DescrizioneQRY;
                }

                // The unit and price decimals come from the class entry; a subdivision below may
                // replace the unit.
                um = datiArticolo[0].UnitaMisura;
                VectRecordsStampa[pos].DecimaliPrezzo = datiArticolo[0].Prezzo[OpzioniStampa.ColonnaPrezziStampa].DecimaliValuta;
                VectRecordsStampa[pos].SiglaValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
                VectRecordsStampa[pos].DecimaliValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;
            }

            // For a subdivision above zero, its label and its own description (entry 1) are added
            // and its unit replaces the class unit. The price decimals still come from the class
            // entry 0.
            if (sudd > 0)
            {
                pos = VectRecordsStampa.Count - 1;
                AssegnaDatiDefault(pos);

                VectRecordsStampa[pos].SuddivisioneArticolo =
                    UtilityDialoghiVari.StringaSuddivisione(sudd, PtrLavoro.SuddivisioniNumeriche);

                if (!OpzioniStampa.FlagNoDescrizioniRTF)
                    VectRecordsStampa[pos].DescrizioneSuddivisioneArticolo = 
                        DescrizioneRTF(datiArticolo[1].DescrizioneQRY, FontDescrizioneArticolo.NomeFont,
                        FontDescrizioneArticolo.Dimensione, FontDescrizioneArticolo.Grassetto,
                        FontDescrizioneArticolo.Corsivo, true, true);
                else
                    VectRecordsStampa[pos].DescrizioneSuddivisioneArticolo = datiArticolo[1].DescrizioneQRY;

                um = datiArticolo[1].UnitaMisura;
                VectRecordsStampa[pos].DecimaliPrezzo = datiArticolo[0].Prezzo[OpzioniStampa.ColonnaPrezziStampa].DecimaliValuta;
                VectRecordsStampa[pos].SiglaValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
                VectRecordsStampa[pos].DecimaliValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;
            }
        }

        /// <summary>
        /// Preleva le misure della registrazione puntata da row e le stampa.
        /// </summary>
        /// <param name="row"></param>
        protected virtual void StampaMisureVoce(DataRow row, string um, int progrRegistrazione)
        {
            // MatriceMisure is non-null only after AccorpaRegistrazioni. Merged prints therefore
            // read the collected measurements from memory without attachments, and all other
            // prints load them per registration, attachments included.
            if (MatriceMisure != null)
                StampaMisureVoceDaMatrice(row, um);
            else
                StampaMisureVoceDaFile(row, um, progrRegistrazione);
        }

        protected virtual void StampaMisureVoceDaMatrice(DataRow row, string um)
        {
            int pos = 0, i;
            // The registration number indexes MatriceMisure. For a merged group it is the head's
            // number, whose list holds the measurements of every merged registration.
            int nReg = Convert.ToInt32(row["NRegistrazione"]);
            int nCDecimali = PtrLavoro.PtrMagazzino.DecimaliUnitaMisura(um);
            double Qta = 0;

            pos = VectRecordsStampa.Count - 1;

            foreach (DatiFileCdes d1 in MatriceMisure[nReg])
            {
                // Each measurement is copied into a new object instead of being added directly.
                // The RTF conversion below then rewrites the copy and leaves the MatriceMisure
                // entries unchanged.
                VectRecordsStampa[pos].VettoreMisure.Add(new DatiFileCdes());

                i = VectRecordsStampa[pos].VettoreMisure.Count - 1;

                VectRecordsStampa[pos].VettoreMisure[i].CdeRTF = d1.CdeRTF;
                VectRecordsStampa[pos].VettoreMisure[i].Qta = d1.Qta;
                VectRecordsStampa[pos].VettoreMisure[i].NumeroDecimaliQta = nCDecimali;
                Qta += d1.Qta;
            }

            // Every measurement on the row is converted to RTF with the article font after all the
            // copies are made.
            foreach (DatiFileCdes d2 in VectRecordsStampa[pos].VettoreMisure)
                d2.CdeRTF = DescrizioneRTF(d2.CdeRTF, FontDescrizioneArticolo.NomeFont,
                FontDescrizioneArticolo.Dimensione, FontDescrizioneArticolo.Grassetto,
                FontDescrizioneArticolo.Corsivo, false, true);

            AssegnaDatiDefault(pos);

            // This quantity is replaced by QtaCalcolata when StampaTotaliVoce runs next on the
            // same row.
            VectRecordsStampa[pos].RigoTotale.QtaTotale = Qta;
            VectRecordsStampa[pos].RigoTotale.UnitaMisura = um;
            VectRecordsStampa[pos].RigoTotale.DecimaliMisura = nCDecimali;
        }

        protected virtual void StampaMisureVoceDaFile(DataRow row, string um, int progrRegsitrazione)
        {
            int pos = 0, i;
            int nReg = Convert.ToInt32(row["NRegistrazione"]);
            List<DatiFileCdes> vCdes = new List<DatiFileCdes>();

            // Measurements are loaded fresh for each call. Attachments are loaded into the same
            // list only when the print options ask for them.
            PtrLavoro.PtrFileCdes.CaricaMisure(nReg, vCdes);

            if (OpzioniStampa.TipoStampaAllegati != TipoStampaAllegatiMisure.NESSUNO)
                PtrLavoro.PtrFileAllegatiRegistrazione.CaricaAllegati(nReg, vCdes);

            int nCDecimali = PtrLavoro.PtrMagazzino.DecimaliUnitaMisura(um);
            double Qta = 0;

            pos = VectRecordsStampa.Count - 1;

            foreach (DatiFileCdes d1 in vCdes)
            {
                VectRecordsStampa[pos].VettoreMisure.Add(new DatiFileCdes());
      
                i = VectRecordsStampa[pos].VettoreMisure.Count - 1;
                VectRecordsStampa[pos].VettoreMisure[i].CdeRTF = d1.CdeRTF;
                VectRecordsStampa[pos].VettoreMisure[i].Qta = d1.Qta;
                VectRecordsStampa[pos].VettoreMisure[i].NumeroDecimaliQta = nCDecimali;
                Qta += d1.Qta;

                // INTEGRALE keeps image attachments on the measurement, loading each image from
                // the job folder, and writes other attachments as a text reference. SEMPLICE
                // writes a text reference for every attachment and also adds image ones to
                // VectElencoAllegati, each with its progressive registration number and the print
                // header data.
                switch (OpzioniStampa.TipoStampaAllegati)
                {
                    case TipoStampaAllegatiMisure.INTEGRALE:
                        foreach (DatiAllegatoRegistrazione d2 in d1.ElencoAllegati)
                            if (d2.TipoAllegato == (int)TipoAllegato.IMMAGINE)
                            {
                                VectRecordsStampa[pos].VettoreMisure[i].ElencoAllegati.
                                    Add(new DatiAllegatoRegistrazione(d2));
                                VectRecordsStampa[pos].VettoreMisure[i].ElencoAllegati[VectRecordsStampa[pos].VettoreMisure[i].ElencoAllegati.Count - 1].Immagine =
                                System.Drawing.Image.FromFile(PtrLavoro.NomeLavoroCompleto + "\\" + d2.NomeFileAllegato);
                            }
                            else
                            {
                                VectRecordsStampa[pos].VettoreMisure[i].CdeRTF += "\r\n";
                                VectRecordsStampa[pos].VettoreMisure[i].CdeRTF +=
                                    "( Allegato n. " + d2.NumeroProgressivoAllegato.ToString() + " - " + d2.Descrizione + " )";
                            }
                        break;

                    case TipoStampaAllegatiMisure.SEMPLICE:
                        // Set on the row as soon as SEMPLICE mode is in effect, even for
                        // measurements without attachments.
                        VectRecordsStampa[pos].StampaCertificatoEmesso = true;

                        foreach (DatiAllegatoRegistrazione d2 in d1.ElencoAllegati)
                        {
                            VectRecordsStampa[pos].VettoreMisure[i].CdeRTF += "\r\n";
                            VectRecordsStampa[pos].VettoreMisure[i].CdeRTF +=
                                "( Allegato n. " + d2.NumeroProgressivoAllegato.ToString() + " - " + d2.Descrizione + " )";
                            if (d2.TipoAllegato == (int)TipoAllegato.IMMAGINE)
                                VectElencoAllegati.Add(new RigoStampaAllegato
                                {
                                    NumeroAllegato = d2.NumeroProgressivoAllegato,
                                    DescrizioneAllegato = d2.Descrizione,
                                    NumeroRegistrazione = progrRegsitrazione,
                                    NumweroRigaRegistrazione = d2.NumeroRigoRegistrazione,
                                    Allegato = System.Drawing.Image.FromFile(PtrLavoro.NomeLavoroCompleto + "\\" + d2.NomeFileAllegato),

                                NumeroPaginaIniziale = OpzioniStampa.NumeroPaginaIniziale,
                                TitoloStampa = OpzioniStampa.TitoloStampa,
                                RagioneSocialeDitta = RagioneSocialeDitta,
                                NomeFileLavoro = OpzioniStampa.NomeFileLavoro,
                                DescrizioneLavoro = DescrizioneLavoro
                                });
                        }

                        break;
                }

                // After the switch, an empty attachment entry is appended to every measurement, in
                // every mode, NESSUNO included.
                VectRecordsStampa[pos].VettoreMisure[i].ElencoAllegati.Add(new DatiAllegatoRegistrazione());
            }

            // For export prints the measurement text is left unconverted, including the attachment
            // references appended above.
            if (!OpzioniStampa.StampaPerEsportazione)
                foreach (DatiFileCdes d2 in VectRecordsStampa[pos].VettoreMisure)
                    d2.CdeRTF = DescrizioneRTF(d2.CdeRTF, FontDescrizioneArticolo.NomeFont,
                    FontDescrizioneArticolo.Dimensione, FontDescrizioneArticolo.Grassetto,
                    FontDescrizioneArticolo.Corsivo, false, true);

            AssegnaDatiDefault(pos);
            // As in the matrix path, this quantity is replaced by QtaCalcolata when
            // StampaTotaliVoce runs.
            VectRecordsStampa[pos].RigoTotale.QtaTotale = Qta;
            VectRecordsStampa[pos].RigoTotale.UnitaMisura = um;
            VectRecordsStampa[pos].RigoTotale.DecimaliMisura = nCDecimali;
        }
        
        /// <summary>
        /// Stampa i totali della voce puntata da row.
        /// </summary>
        /// <param name="row">riga da stampare</param>
        protected virtual void StampaTotaliVoce(DataRow row, bool flagTotale)
        {
            string codiceClasse;
            int suddivisione;
            decimal prezzoUnitario, prezzoNetto, prezzoSicurezza, prezzoMOpera, PercMOpera;
            // Two rounders use the currency decimals: imp for the item amount, and impns, reused
            // in turn, for the net, safety and labour amounts.
            ValoreArrotondato imp = new ValoreArrotondato(), impns = new ValoreArrotondato();
            imp.SetNumeroCifreDecimali(VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);
            impns.SetNumeroCifreDecimali(VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);
            List<DatiFileDt5Cla> datiArticolo = new List<DatiFileDt5Cla>();
            
            codiceClasse = row["ClasseBreve"].ToString();
            suddivisione = Convert.ToInt32(row["Suddivisione1"]);
            // Only the price decimals of entry 0 are used from this article data; the price itself
            // comes from the branch below.
            PtrLavoro.PtrMagazzino.PtrFileDt5Cla.DatiArticolo(codiceClasse, suddivisione, OpzioniStampa.ColonnaPrezziStampa,
                datiArticolo, PtrLavoro.TipoCalcoloManoOperaScorporata, false);

            int pos = VectRecordsStampa.Count - 1;
            // The quantity to price is QtaCalcolata from the row, which replaces the sum set by
            // StampaMisureVoce. qta keeps a copy that the book-type rules below may scale.
            double qta = VectRecordsStampa[pos].RigoTotale.QtaTotale = Convert.ToDouble(row["QtaCalcolata"]);
            prezzoMOpera = prezzoNetto = prezzoSicurezza = prezzoUnitario = PercMOpera = 0.0M;

            // For the estimate (computo), the price is recomputed from the price list, the allocation
            // codes, the price rounding table and the percentage price change. For other book
            // types, the price and its parts stored on the registration are used.
            if (OpzioniStampa.TipoLibroStampa == ComWin2016.Calcoli.Gestione.TipoLibro.COMPUTO)
            {
                // The rounding table from the print options is set on the price calculator before
                // the price is computed.
                PtrCalcolaPrezzo.PtrTabellaArrotondamento = OpzioniStampa.PtrTabellaArrotondamentoPrezzi;

                PtrCalcolaPrezzo.PrezzoUnitarioConSicurezza(row["ClasseLunga"].ToString(),
                    Convert.ToInt32(row["Suddivisione1"]),
                    OpzioniStampa.ColonnaPrezziStampa,
                    row["Ripartizione1"].ToString(),
                    row["Ripartizione2"].ToString(),
                    row["Ripartizione3"].ToString(),
                    ref prezzoUnitario, ref prezzoNetto, ref prezzoSicurezza, ref prezzoMOpera, ref PercMOpera,
                    OpzioniStampa.PercentualeVariazionePrezzi);
            }
            else
            {
                prezzoUnitario = Convert.ToDecimal(row["PrezzoVoce"]);
                prezzoSicurezza = Convert.ToDecimal(row["PrzSicurezza"]);
                prezzoMOpera = Convert.ToDecimal(row["PrzManoOpera"]);
                PercMOpera = Convert.ToDecimal(row["PercManoOpera"]);
              
                // The net price depends on the labour mode. Mode 1 removes only safety, modes 2
                // and 3 remove both safety and labour, and any other mode leaves it at 0. Example:
                // price 100, safety 5 and labour 20 give 95 in mode 1 and 75 in modes 2 and 3.
                if (PtrLavoro.TipoCalcoloManoOperaScorporata == 1)
                    prezzoNetto = prezzoUnitario - prezzoSicurezza;
                else if (PtrLavoro.TipoCalcoloManoOperaScorporata == 2)
                    prezzoNetto = prezzoUnitario - prezzoSicurezza - prezzoMOpera;
                
                if (PtrLavoro.TipoCalcoloManoOperaScorporata == 3)
                    prezzoNetto = prezzoUnitario - prezzoSicurezza - prezzoMOpera;
            }

            VectRecordsStampa[pos].RigoTotale.DecimaliPrezzo = datiArticolo[0].Prezzo[OpzioniStampa.ColonnaPrezziStampa].DecimaliValuta;
            VectRecordsStampa[pos].RigoTotale.SiglaValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
            VectRecordsStampa[pos].RigoTotale.DecimaliValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;

            // MATERIALIPIEOPERA prices half the quantity and labels the price "1/2 *". OPERECORPO
            // treats the quantity as a percentage, so price 1000 with quantity 35 gives 350, and
            // the unit gets "/%". qta is scaled the same way, so the net, safety and labour
            // amounts below match the item amount.
            if (OpzioniStampa.TipoLibroStampa == ComWin2016.Calcoli.Gestione.TipoLibro.MATERIALIPIEOPERA)
            {
                imp.Arrotonda(prezzoUnitario * (decimal)VectRecordsStampa[pos].RigoTotale.QtaTotale / 2.0M);
                VectRecordsStampa[pos].RigoTotale.PrezzoInLettere = "1/2 *";
                qta = qta / 2;
            }
            else if(OpzioniStampa.TipoLibroStampa == ComWin2016.Calcoli.Gestione.TipoLibro.OPERECORPO)
            {
                imp.Arrotonda(prezzoUnitario * (decimal)(VectRecordsStampa[pos].RigoTotale.QtaTotale / 100));
                qta = qta / 100;
            }
            else
                imp.Arrotonda(prezzoUnitario * (decimal)VectRecordsStampa[pos].RigoTotale.QtaTotale);

            // The item amount is added both to the group accumulator ImportoTotale and to
            // ImportoComputo. ImportoComputo is cleared only by AssegnaDatiDefault when it carries
            // the first-pass totals forward.
            VectRecordsStampa[pos].RigoTotale.Prezzo = (double)prezzoUnitario;
            VectRecordsStampa[pos].RigoTotale.ImportoParziale = imp.ValoreArrotondatoDouble;
            ImportoTotale += VectRecordsStampa[pos].RigoTotale.ImportoParziale;
            ImportoComputo += VectRecordsStampa[pos].RigoTotale.ImportoParziale;

            if (OpzioniStampa.TipoLibroStampa == TipoLibro.OPERECORPO)
                VectRecordsStampa[pos].RigoTotale.UnitaMisura += "/%";

            // flagTotale is true on the last item of a heading group. The group total is written
            // on this row, added to the progressive total across headings and restarted at zero.
            if (flagTotale)
            {
                VectRecordsStampa[pos].RigoTotale.ImportoTotale = ImportoTotale;
                ImportoProgressivoRipartizioni += ImportoTotale;
                ImportoTotale = 0;
            }

            // With safety prices on, the same row also gets its net, safety and labour parts. Each
            // part is rounded on its own from price times the scaled qta and added to its group
            // and progressive accumulators.
            if (OpzioniStampa.StampaPrezziSicurezza)
            {
                pos = VectRecordsStampa.Count - 1;
                AssegnaDatiDefault(pos);

                // stampo il prezzo netto
                VectRecordsStampa[pos].FlagStampaRigoNetto = true;
                VectRecordsStampa[pos].RigoTotaleNetto.DecimaliPrezzo = datiArticolo[0].Prezzo[OpzioniStampa.ColonnaPrezziStampa].DecimaliValuta;
                VectRecordsStampa[pos].RigoTotaleNetto.SiglaValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
                VectRecordsStampa[pos].RigoTotaleNetto.DecimaliValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;

                VectRecordsStampa[pos].RigoTotaleNetto.PrezzoNetto = (double)prezzoNetto;

                impns.Arrotonda(prezzoNetto * (decimal)qta);
                VectRecordsStampa[pos].RigoTotaleNetto.ImportoNetto = impns.ValoreArrotondatoDouble;
                ImportoTotaleNetto += VectRecordsStampa[pos].RigoTotaleNetto.ImportoNetto;
                ImportoTotaleNettoProgressivo += VectRecordsStampa[pos].RigoTotaleNetto.ImportoNetto;

                //stampo il costo per la sicurezza
                VectRecordsStampa[pos].FlagStampaRigoSicurezza = true;
                VectRecordsStampa[pos].RigoTotaleSicurezza.DecimaliPrezzo = datiArticolo[0].Prezzo[OpzioniStampa.ColonnaPrezziStampa].DecimaliValuta;
                VectRecordsStampa[pos].RigoTotaleSicurezza.SiglaValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
                VectRecordsStampa[pos].RigoTotaleSicurezza.DecimaliValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;

                VectRecordsStampa[pos].RigoTotaleSicurezza.PrezzoSicurezza = (double)prezzoSicurezza;
                impns.Arrotonda(prezzoSicurezza * (decimal)qta);
                VectRecordsStampa[pos].RigoTotaleSicurezza.ImportoSicurezza = impns.ValoreArrotondatoDouble;
                ImportoTotaleSicurezza += VectRecordsStampa[pos].RigoTotaleSicurezza.ImportoSicurezza;
                ImportoTotaleSicurezzaProgressivo += VectRecordsStampa[pos].RigoTotaleSicurezza.ImportoSicurezza;


                VectRecordsStampa[pos].FlagStampaRigoSicurezza = true;

                //stampo i prezzi relativi alla mano d'opera solo se richiesto

                //stampo le dizioni (2) e (3) di richiamo precompilate nei moduli di stampa
                VectRecordsStampa[pos].RigoTotaleMOpera.PercentualeManoOpera = (double)PercMOpera;
                VectRecordsStampa[pos].FlagStampaRigoMOpera = true;
                VectRecordsStampa[pos].RigoTotaleMOpera.DecimaliPrezzo = datiArticolo[0].Prezzo[OpzioniStampa.ColonnaPrezziStampa].DecimaliValuta;
                VectRecordsStampa[pos].RigoTotaleMOpera.SiglaValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
                VectRecordsStampa[pos].RigoTotaleMOpera.DecimaliValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;

                VectRecordsStampa[pos].RigoTotaleMOpera.PercentualeManoOpera = (double)PercMOpera;

                if (OpzioniStampa.StampaPrezziSicurezza || OpzioniStampa.StampaManoOperaPercentualeEImporto)
                {
                    VectRecordsStampa[pos].RigoTotaleMOpera.PrezzoManoOpera = (double)prezzoMOpera;

                    impns.Arrotonda(prezzoMOpera * (decimal)qta);
                    VectRecordsStampa[pos].RigoTotaleMOpera.ImportoManoOpera = impns.ValoreArrotondatoDouble;
                }

                // The labour amount is added to the accumulators in every labour mode, including
                // mode 1, where it is left out of the check below.
                ImportoTotaleManoOpera += VectRecordsStampa[pos].RigoTotaleMOpera.ImportoManoOpera;
                ImportoTotaleManoOperaProgressivo += VectRecordsStampa[pos].RigoTotaleMOpera.ImportoManoOpera;


                //stampo il costo del materiale relativo a tutta la voce (Netto +Sicurezza + Mano D'opera)
                double controllo = VectRecordsStampa[pos].RigoTotaleNetto.ImportoNetto + VectRecordsStampa[pos].RigoTotaleSicurezza.ImportoSicurezza;

                // In mode 1 labour is included in the net price, so only net and safety should add
                // up to the item amount. In the other modes labour is a separate part.
                if (PtrLavoro.TipoCalcoloManoOperaScorporata != 1)
                    controllo += VectRecordsStampa[pos].RigoTotaleMOpera.ImportoManoOpera;

                // Rounding each part separately can leave the parts off the rounded item amount.
                // The difference goes into the safety amount when that is non-zero; otherwise,
                // outside mode 1, it goes into labour, and the running totals get the same
                // correction. Example: parts of 33.33 + 33.33 + 33.33 against an amount of 100.00
                // move 0.01 into safety. When both parts are zero, the difference stays.
                if (controllo != VectRecordsStampa[pos].RigoTotale.ImportoParziale)
                {
                    if (PtrLavoro.TipoCalcoloManoOperaScorporata != 1)
                    {
                        if (VectRecordsStampa[pos].RigoTotaleSicurezza.ImportoSicurezza != 0)
                        {
                            double Errore = VectRecordsStampa[pos].RigoTotale.ImportoParziale - controllo;
                            VectRecordsStampa[pos].RigoTotaleSicurezza.ImportoSicurezza += Errore;
                            ImportoTotaleSicurezza += Errore;
                            ImportoTotaleSicurezzaProgressivo += Errore;
                        }
                        else if (VectRecordsStampa[pos].RigoTotaleMOpera.ImportoManoOpera != 0)
                        {
                            double Errore = VectRecordsStampa[pos].RigoTotale.ImportoParziale - controllo;
                            VectRecordsStampa[pos].RigoTotaleMOpera.ImportoManoOpera += Errore;
                            ImportoTotaleManoOpera += Errore;
                            ImportoTotaleManoOperaProgressivo += Errore;
                        }
                    }
                    else
                    {
                        if (VectRecordsStampa[pos].RigoTotaleSicurezza.ImportoSicurezza != 0)
                        {
                            double Errore = VectRecordsStampa[pos].RigoTotale.ImportoParziale - controllo;
                            VectRecordsStampa[pos].RigoTotaleSicurezza.ImportoSicurezza += Errore;
                            ImportoTotaleSicurezza += Errore;
                            ImportoTotaleSicurezzaProgressivo += Errore;
                        }
                    }
                }


                // The group totals for the three parts are written and restarted only on the last
                // item of a heading group, in step with ImportoTotale above.
                if (flagTotale)
                {
                    VectRecordsStampa[pos].RigoTotaleNetto.ImportoTotaleNetto = ImportoTotaleNetto;
                    ImportoTotaleNetto = 0;
                }

                if (flagTotale)
                {
                    VectRecordsStampa[pos].RigoTotaleSicurezza.ImportoTotaleSicurezza = ImportoTotaleSicurezza;
                    ImportoTotaleSicurezza = 0;
                }

                if (flagTotale)
                {
                    VectRecordsStampa[pos].RigoTotaleMOpera.ImportoTotaleManoOpera = ImportoTotaleManoOpera;
                    ImportoTotaleManoOpera = 0;
                }

                if (OpzioniStampa.StampaSenzaPrezzi)
                {
                    VectRecordsStampa[pos].FlagStampaRigoNetto = true;
                    VectRecordsStampa[pos].FlagStampaRigoSicurezza = true;
                    VectRecordsStampa[pos].FlagStampaRigoMOpera = true;
                }
            }
        }
        
        /// <summary>
        /// Stabilisce se l'argomento corrisponda alla prossima stampa.
        /// </summary>
        /// <param name="riparti1">Codice ripartizione ponteziale della prossima registrazione.</param>
        /// <returns>True se sarà effettuata la stampa di altri records false altrimenti.</returns>
        protected virtual bool VerificaProssimaRegistrazione(string riparti1, string riparti2, string riparti3,
            int cntRecsStampa, DataTable recordDaStampare)
        {
            // Returns true when the item just printed closes its heading group, either because
            // there is no further row or because the next row's code differs at any of the three
            // levels. All three columns are compared whatever levels are active, so a level whose
            // stored Old code stays empty counts as changed whenever the next row has a code
            // there.
            bool RitVal = false;

            // verifico se ho terminato i records da stampare.
            if(cntRecsStampa >= recordDaStampare.Rows.Count)
            {
                RitVal = true;
                return RitVal;
            }

            // verifico se la regstrazione successiva ha un codice della prima ripartizione diversa.
            if (string.Compare(recordDaStampare.Rows[cntRecsStampa]["Ripartizione1"].ToString(), riparti1) != 0)
                RitVal = true;

            // verifico se la regstrazione successiva ha un codice della seconda ripartizione diversa.
            if (string.Compare(recordDaStampare.Rows[cntRecsStampa]["Ripartizione2"].ToString(), riparti2) != 0)
                RitVal = true;

            // verifico se la regstrazione successiva ha un codice della terza ripartizione diversa.
            if (string.Compare(recordDaStampare.Rows[cntRecsStampa]["Ripartizione3"].ToString(), riparti3) != 0)
                RitVal = true;


            return RitVal;
        }

        /// <summary>
        /// Stampa il DataTable fornito come argomento.
        /// </summary>
        /// <param name="azzeraVettoreStampa">true per azzerare gruppo e contatore progressivo prima della stampa</param>
        protected virtual void StampaRecordElaborati(DataTable recordDaStampare, bool azzeraVettoreStampa = true)
        {
            string um;
            int i, j;
            bool FlagForzaSaltoPagina = false;

            // azzeraVettoreStampa is false for the main pass that follows a first-registrations
            // pass, so numbering and groups continue from where that pass stopped.
            if (azzeraVettoreStampa)
                Gruppo = ContatoreProgressivo = 0;

            // The print vector is emptied, so rows built by an earlier call are discarded, while
            // the amount accumulators and counters carry over between calls.
            VectRecordsStampa.Clear();

            OldCodiceRipartizione1 = OldCodiceRipartizione2 = OldCodiceRipartizione3 = "";

            // An initial row is added first, so every step below can write into
            // VectRecordsStampa[Count - 1].
            VectRecordsStampa.Add(new RigaStampaStimulSoft());

            // Row 0 is read without a check, so when allocations are in use the table must not be
            // empty; Stampa calls this only with non-empty tables. The headings of the first row
            // are printed up front, each with its own Gruppo value.
            if (PtrLavoro.UtilizzoRipartizioni)
            {
                NumeroLibroAttuale = Convert.ToInt32(recordDaStampare.Rows[0]["NumeroLibro"]);
                Gruppo++;
                OldCodiceRipartizione1 = StampaRipartizione(1, recordDaStampare.Rows[0]);
                Gruppo++;
                OldCodiceRipartizione2 = StampaRipartizione(2, recordDaStampare.Rows[0]);
                Gruppo++;
                OldCodiceRipartizione3 = StampaRipartizione(3, recordDaStampare.Rows[0]);
            }


            // i is the index of the current row, so i + 1 points at the next one for
            // VerificaProssimaRegistrazione. j counts the rows already handled and is 0 only for
            // the first.
            i = -1;
            FlagForzaSaltoPagina = false;
            j = 0;
            foreach (DataRow row in recordDaStampare.Rows)
            {
                i++;
                Gruppo++;

                if (PtrLavoro.UtilizzoRipartizioni)
                {
                    // Controllo mettere un salto pagina
                    if (OpzioniStampa.SaltoPaginaCambioRipartizione != TipoSaltoPagina.NESSUNO)
                    {
                        // Breaks the page on a level-1 change. The stored codes are cleared so the
                        // heading blocks below reprint every level on the new page. The current
                        // last row is closed, and a new row is added that takes the break flag
                        // through AssegnaDatiDefault. A further row is then added to carry the
                        // content, so later AssegnaDatiDefault calls cannot clear that flag.
                        if (OpzioniStampa.RipartizioneAttiva1 && OpzioniStampa.SaltoPaginaCambioRipartizione
                            == TipoSaltoPagina.PRIMO_LIVELLO
                            && string.Compare(OldCodiceRipartizione1, row["Ripartizione1"].ToString()) != 0)
                        {
                            OldCodiceRipartizione1 = OldCodiceRipartizione3 = OldCodiceRipartizione2 = "";
                            ForzaSaltoPagina = FlagForzaSaltoPagina = true;
                            VectRecordsStampa[VectRecordsStampa.Count - 1].FlagRigaChiusura = true;
                            VectRecordsStampa.Add(new RigaStampaStimulSoft());
                            AssegnaDatiDefault(VectRecordsStampa.Count - 1);
                            VectRecordsStampa.Add(new RigaStampaStimulSoft());
                        }
                        else if (OpzioniStampa.SaltoPaginaCambioRipartizione == TipoSaltoPagina.SECONDO_LIVELLO)
                        {
                            // At the second-level setting, a change in either of the first two
                            // enabled levels breaks the page; the third-level setting below also
                            // checks level 3.
                            bool CondizioneSalto1 = false, CondizioneSalto2 = false;

                            if (OpzioniStampa.RipartizioneAttiva1 && string.Compare(OldCodiceRipartizione1, row["Ripartizione1"].ToString()) != 0)
                                CondizioneSalto1 = true;
                            if (OpzioniStampa.RipartizioneAttiva2 && string.Compare(OldCodiceRipartizione2, row["Ripartizione2"].ToString()) != 0)
                                CondizioneSalto2 = true;

                            if (CondizioneSalto1 || CondizioneSalto2)
                            {
                                OldCodiceRipartizione1 = OldCodiceRipartizione3 = OldCodiceRipartizione2 = "";
                                ForzaSaltoPagina = FlagForzaSaltoPagina = true;
                                VectRecordsStampa[VectRecordsStampa.Count - 1].FlagRigaChiusura = true;
                                VectRecordsStampa.Add(new RigaStampaStimulSoft());
                                AssegnaDatiDefault(VectRecordsStampa.Count - 1);
                                VectRecordsStampa.Add(new RigaStampaStimulSoft());
                            }
                        }
                        else if (OpzioniStampa.SaltoPaginaCambioRipartizione == TipoSaltoPagina.TERZO_LIVELLO)
                        {
                            bool CondizioneSalto1 = false, CondizioneSalto2 = false, CondizioneSalto3 = false;

                            if (OpzioniStampa.RipartizioneAttiva1 && string.Compare(OldCodiceRipartizione1, row["Ripartizione1"].ToString()) != 0)
                                CondizioneSalto1 = true;
                            if (OpzioniStampa.RipartizioneAttiva2 && string.Compare(OldCodiceRipartizione2, row["Ripartizione2"].ToString()) != 0)
                                CondizioneSalto2 = true;
                            if (OpzioniStampa.RipartizioneAttiva3 && string.Compare(OldCodiceRipartizione3, row["Ripartizione3"].ToString()) != 0)
                                CondizioneSalto3 = true;

                            if (CondizioneSalto1 || CondizioneSalto2 || CondizioneSalto3)
                            {
                                OldCodiceRipartizione1 = OldCodiceRipartizione3 = OldCodiceRipartizione2 = "";
                                ForzaSaltoPagina = FlagForzaSaltoPagina = true;

                                VectRecordsStampa[VectRecordsStampa.Count - 1].FlagRigaChiusura = true;
                                VectRecordsStampa.Add(new RigaStampaStimulSoft());
                                AssegnaDatiDefault(VectRecordsStampa.Count - 1);
                                VectRecordsStampa.Add(new RigaStampaStimulSoft());
                            }
                        }
                    }

                    // controllo se mettere un salto pagina fra una voce e l'altra
                    if(OpzioniStampa.SaltoPaginaTraVoci && j != 0)
                    {
                        // With a break between items, every item after the first starts a new page
                        // using the same pattern of closed row, flag row and content row. A blank
                        // spacing row is added before later items only when no break rows were
                        // just added for them.
                        ForzaSaltoPagina = FlagForzaSaltoPagina = true;
                        VectRecordsStampa[VectRecordsStampa.Count - 1].FlagRigaChiusura = true;
                        VectRecordsStampa.Add(new RigaStampaStimulSoft());
                        AssegnaDatiDefault(VectRecordsStampa.Count - 1);
                        VectRecordsStampa.Add(new RigaStampaStimulSoft());
                    }

                    // controllo se si deve inserire un row di spaziatura.
                    if (j > 0 && FlagForzaSaltoPagina == false)
                        VectRecordsStampa.Add(new RigaStampaStimulSoft());


                    // A heading is reprinted when its code changes or when every item gets its own
                    // page. The lower stored codes and OldClasse are cleared, so the lower
                    // headings and the article description print again beneath it.
                    if (OpzioniStampa.RipartizioneAttiva1)
                    {
                        if (string.Compare(OldCodiceRipartizione1, row["Ripartizione1"].ToString()) != 0
                            || OpzioniStampa.SaltoPaginaTraVoci)
                        {
                            Gruppo++;
                            NumeroLibroAttuale = Convert.ToInt32(row["NumeroLibro"]);
                            OldCodiceRipartizione1 = StampaRipartizione(1, row);
                            OldCodiceRipartizione2 = OldCodiceRipartizione3 = "";
                            OldClasse = "";
                        }
                        else
                            VectRecordsStampa[VectRecordsStampa.Count - 1].CodiceRipartizioneStampa1 = row["Ripartizione1"].ToString();
                    }

                    // Levels 2 and 3 also require the job to have at least that many levels. When
                    // a code is unchanged, it is just copied onto the current row.
                    if (OpzioniStampa.RipartizioneAttiva2 && PtrLavoro.NumeroLivelliRipartizioni >= 2)
                    {
                        if (string.Compare(OldCodiceRipartizione2, row["Ripartizione2"].ToString()) != 0
                            || OpzioniStampa.SaltoPaginaTraVoci)
                        {
                            Gruppo++;
                            NumeroLibroAttuale = Convert.ToInt32(row["NumeroLibro"]);
                            OldCodiceRipartizione2 = StampaRipartizione(2, row);
                            OldCodiceRipartizione3 = "";
                            OldClasse = "";
                        }
                        else
                            VectRecordsStampa[VectRecordsStampa.Count - 1].CodiceRipartizioneStampa2 = row["Ripartizione2"].ToString();
                    }

                    if (OpzioniStampa.RipartizioneAttiva3 && PtrLavoro.NumeroLivelliRipartizioni == 3)
                    {
                        if (string.Compare(OldCodiceRipartizione3, row["Ripartizione3"].ToString()) != 0
                            || OpzioniStampa.SaltoPaginaTraVoci)
                        {
                            Gruppo++;
                            NumeroLibroAttuale = Convert.ToInt32(row["NumeroLibro"]);
                            OldCodiceRipartizione3 = StampaRipartizione(3, row);
                            OldClasse = "";
                        }
                        else
                            VectRecordsStampa[VectRecordsStampa.Count - 1].CodiceRipartizioneStampa3 = row["Ripartizione3"].ToString();
                    }
                }
                else if (j != 0)
                    VectRecordsStampa.Add(new RigaStampaStimulSoft());
               
                // Without allocations, the branch above separates items after the first with one
                // blank row. The progress message shows the short class of the item being built.
                MessaggioElaborazione("Stampa registrazione con classe [ " + row["ClasseBreve"].ToString() + " ]");
                
                // The item number is incremented before the article step that prints it, so
                // numbering starts at 1 after a reset.
                ContatoreProgressivo++;

                j++;
                // Cleared before the item is built, so the spacing check for the next item sees
                // only the break rows added for that item.
                FlagForzaSaltoPagina = false;

                // Article, measurements and totals are written in this order into the same last
                // row. um from the article step sets the measurement decimals, and
                // StampaTotaliVoce overwrites the quantity set by StampaMisureVoce.
                StampaArticoloEp(ContatoreProgressivo, row, out um);
                StampaMisureVoce(row, um, ContatoreProgressivo);
             
                // The group-total flag compares the next row against the Old codes as they stand
                // after this item's headings.
                StampaTotaliVoce(row, 
                    VerificaProssimaRegistrazione(OldCodiceRipartizione1, OldCodiceRipartizione2, OldCodiceRipartizione3, i + 1, recordDaStampare)
                    );
             }

            // The last row is marked as closing the print; the count is at least 1 here because of
            // the initial row.
            if (VectRecordsStampa.Count > 0 )
                VectRecordsStampa[VectRecordsStampa.Count - 1].FlagRigaChiusura = true;
        }
         
        /// <summary>
        /// Inizializza gli attributi della classe.
        /// </summary>
        private void Init()
        {
            // A null matrix makes measurements be read from file until AccorpaRegistrazioni builds
            // one; -1 marks that no book number has been read yet.
            _matrMisure = null;
            ForzaSaltoPagina = false;
            NumeroLibroAttuale = -1;
        }

        /// <summary>
        /// Chiama tutte le funzioni che prduccono i dati da stampare.
        /// </summary>
        public virtual bool Stampa()
        {
            // Merging is used only when allocations are in use and not all levels are enabled, so
            // registrations that differ only on a disabled level collapse into one item. Otherwise
            // the records and the first registrations are loaded separately.
            if (PtrLavoro.UtilizzoRipartizioni && !OpzioniStampa.IsTutteRipartizioniAttive(PtrLavoro))
                AccorpaRegistrazioni();
            else
            {
                AllocaRecordStampa();
                PtrLavoro.PtrFileCreg.ElencoRegistrazioniDaStampare(OpzioniStampa, RecordsStampa, RecordsStampaPrimeRegistrazioni, false);

                // The first registrations are built first only to accumulate their amounts; their
                // rows are discarded when the main pass clears the vector. FlaSommaImportoIniziale
                // then makes the main pass show those amounts as starting values on its first
                // filled row.
                if (RecordsStampaPrimeRegistrazioni.Rows.Count != 0)
                {
                    StampaRecordElaborati(RecordsStampaPrimeRegistrazioni);
                    FlaSommaImportoIniziale = true;
                }
            }

            // With nothing to print, the method returns false before StampaRecordElaborati, which
            // would otherwise read row 0 of an empty table when allocations are in use.
            if (RecordsStampa.Rows.Count == 0)
                return false;

            // The main pass does not reset Gruppo or ContatoreProgressivo, so it continues any
            // numbering from the first-registrations pass.
            StampaRecordElaborati(RecordsStampa, false);
            DeAllocaRecordsStampa();

            return true;
        }
    }
}
