/*
 * Builds a summary that splits the priced items into works by measure, lump-sum works, works in
 * economy and safety costs. For each item, StampaTotaliVoce rounds the net, safety and combined
 * amounts onto the last print row and adds the combined amount to ImportoTotale. It then adds the
 * net amount to one of three lists, chosen by the ACorpo flag of the item's level-1 allocation,
 * and adds any safety amount to a fourth list. StampaRecordElaborati runs the base pass and
 * discards its rows. It then totals each list, absorbs any rounding gap against ImportoTotale, and
 * emits header, per-allocation and total rows with incidence percentages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ElreDex.Arrotondamenti;
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ComWin2016.Files.ABase;
namespace ComWin2016.Calcoli.Stampe.Libri
{
    internal class StampaPartiLavorazioniOmogenee : StampaLibriVirtuale
    {
        /// <summary>
        /// One accumulator per category. Each entry holds an allocation code in
        /// CodiceRipartizione[1] and its summed amount in ImportoLordo[1]; after
        /// ValoreImportoTotale, the last entry also carries the category total in ImportoLordo[2].
        /// </summary>
        private List<RigoStampaNoteRiassuntive> _vectLavori;
        private List<RigoStampaNoteRiassuntive> _vectOpereCorpo;
        private List<RigoStampaNoteRiassuntive> _vectEconomia;
        private List<RigoStampaNoteRiassuntive> _vectSicurezza;
        /// <summary>
        /// Shared lookup buffer that DatiRipartizione overwrites. StampaTotaliVoce reads its ACorpo
        /// and StampaVettore its description, each straight after its own lookup, so its content
        /// only holds until the next lookup.
        /// </summary>
        private DatiFileRipartizioni ptrRipa;
        public StampaPartiLavorazioniOmogenee() : base()
        {
            DefinizioneFontStampe();
            _vectLavori = new List<RigoStampaNoteRiassuntive>();
            _vectOpereCorpo = new List<RigoStampaNoteRiassuntive>();
            _vectEconomia = new List<RigoStampaNoteRiassuntive>();
            _vectSicurezza = new List<RigoStampaNoteRiassuntive>();
            ptrRipa = new DatiFileRipartizioni();
        } //StampaPartiLavorazioniOmogenee

        ~StampaPartiLavorazioniOmogenee()
        {
            _vectLavori.Clear(); _vectLavori = null;
            _vectOpereCorpo.Clear(); _vectOpereCorpo = null;
            _vectEconomia.Clear(); _vectEconomia = null;
            _vectSicurezza.Clear(); _vectSicurezza = null;
            ptrRipa = null;
        } //~StampaPartiLavorazioniOmogenee

        /// <summary>
        /// Adds impo to the entry whose code matches ripa, found by linear search with
        /// string.Compare, or appends a new entry at the end. Repeated codes merge: adding 100 and
        /// then 50 under one code leaves a single entry worth 150, so list order is the order in
        /// which codes first appear.
        /// </summary>
        private void AddValoriVettore(List<RigoStampaNoteRiassuntive> vect, double impo, string ripa)
        {
            int cont;
            int posizione = -1;

            if (vect.Count != 0)
            {
                for (cont = 0; cont < vect.Count; cont++)
                {
                    if (string.Compare(vect[cont].CodiceRipartizione[1], ripa) == 0)
                    {
                        posizione = cont;
                        break;
                    }
                }
            }

            if (posizione == -1)
            {
                vect.Add(new RigoStampaNoteRiassuntive());
                posizione = vect.Count - 1;
            }

            // Rewriting the code changes nothing for an existing entry and sets it for a freshly
            // appended one.
            vect[posizione].CodiceRipartizione[1] = ripa;
            vect[posizione].ImportoLordo[1] += impo;
        } //AddValoriVettore

        /// <summary>
        /// Sums ImportoLordo[1] and writes the sum into the last entry's ImportoLordo[2], which
        /// StampaRecordElaborati reads as the category total and may adjust. An empty list gives 0
        /// and, because the write is skipped when the total is 0, is never indexed.
        /// </summary>
        private double ValoreImportoTotale(List<RigoStampaNoteRiassuntive> vect)
        {
            double totale = 0;

            foreach (RigoStampaNoteRiassuntive rigoRiep in vect)
            {
                totale += rigoRiep.ImportoLordo[1];
            }

            if (totale != 0)
            {
                vect[vect.Count - 1].ImportoLordo[2] = totale;
            }

            return totale;
        } //ValoreImportoTotale

        /// <summary>
        /// Sets each entry's incidence as its share of totale in percent, rounded to two decimals:
        /// 250 out of 1000 gives 0.25, then 25 after multiplying by 100.
        /// </summary>
        private void CalcolaPercentualeIncidenza(List<RigoStampaNoteRiassuntive> vect, double totale)
        {
            double perc;
            ValoreArrotondato valoreImporto = new ValoreArrotondato();

            valoreImporto.SetNumeroCifreDecimali(2);

            foreach (RigoStampaNoteRiassuntive rigoRiep in vect)
            {
                perc = rigoRiep.ImportoLordo[1] / totale;
                valoreImporto.Arrotonda(perc * 100);
                rigoRiep.PercentualeIncidenza[1] = valoreImporto.ValoreArrotondatoDouble;
            }
        } //CalcolaPercentualeIncidenza

        /// <summary>
        /// Appends one totals row holding the title in the third description column, the amount,
        /// the decimals of the printed price column and a percentage.
        /// </summary>
        private void StampaTotali(string titolo, double totale, double perc)
        {
            VectRecordsStampa.Add(new RigaStampaStimulSoft());
            int posizione = VectRecordsStampa.Count - 1;
            AssegnaDatiDefault(posizione);

            VectRecordsStampa[posizione].DescrizioneRipartizione3RTF = titolo;
            VectRecordsStampa[posizione].ImportoTotale = totale;
            VectRecordsStampa[posizione].DecimaliValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;
            VectRecordsStampa[posizione].PercentualeIncidenzaRipartizione2 = perc;
        } //StampaTotali

        /// <summary>
        /// Emits nothing for an empty list. Otherwise it emits one header row with the title, then
        /// one row per entry in list order, each with the allocation description looked up at the
        /// grouping level, its amount and its incidence.
        /// </summary>
        private void StampaVettore(string titolo, List<RigoStampaNoteRiassuntive> vect)
        {
            if (vect.Count != 0)
            {
                VectRecordsStampa.Add(new RigaStampaStimulSoft());
                int posizione = VectRecordsStampa.Count - 1;
                AssegnaDatiDefault(posizione);
                VectRecordsStampa[posizione].DescrizioneRipartizione1RTF = titolo;

                foreach (RigoStampaNoteRiassuntive rigoRiep in vect)
                {
                    VectRecordsStampa.Add(new RigaStampaStimulSoft());
                    posizione = VectRecordsStampa.Count - 1;
                    AssegnaDatiDefault(posizione);

                    PtrLavoro.PtrFileRipartizioni.DatiRipartizione(OpzioniStampa.RaggruppaSuLivello, rigoRiep.CodiceRipartizione[1], ptrRipa);
                    VectRecordsStampa[posizione].DescrizioneRipartizione2RTF = ptrRipa.DescrizioneQUERY;
                    VectRecordsStampa[posizione].Prezzo = rigoRiep.ImportoLordo[1];
                    VectRecordsStampa[posizione].DecimaliValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;
                    VectRecordsStampa[posizione].PercentualeIncidenzaRipartizione1 = rigoRiep.PercentualeIncidenza[1];
                }
            }
        } //StampaVettore

        /// <summary>
        /// Prices one item on the last print line already added and routes its amounts into the
        /// category lists. The work amount is Pnetto times quantity and the safety amount is
        /// Psicurezza times quantity, each rounded separately to the currency decimals.
        /// </summary>
        protected override void StampaTotaliVoce(DataRow row, bool flagTotale)
        {
            decimal Plordo, Pnetto, Psicurezza, PmanoOpera, PercManoOpera, PrezzoVisualizzato;
            ValoreArrotondato valoreImporto = new ValoreArrotondato();
            // The row for this item is the last one already in VectRecordsStampa; every value
            // below is written onto it.
            int posizione = VectRecordsStampa.Count - 1;

            valoreImporto.SetNumeroCifreDecimali(VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);

            // The level-1 allocation is looked up whatever the grouping level, so ACorpo below
            // classifies the item by that level.
            PtrLavoro.PtrFileRipartizioni.DatiRipartizione(1, row["Ripartizione1"].ToString(), ptrRipa);

            VectRecordsStampa[posizione].QtaTotale = Convert.ToDouble(row["QtaCalcolata"]);
            PrezzoVisualizzato = Plordo = Pnetto = Psicurezza = PmanoOpera = PercManoOpera = 0.0M;
            PtrCalcolaPrezzo.PtrTabellaArrotondamento = OpzioniStampa.PtrTabellaArrotondamentoPrezzi;
            PtrCalcolaPrezzo.PrezzoUnitarioConSicurezza(row["ClasseLunga"].ToString(), Convert.ToInt32(row["Suddivisione1"]), OpzioniStampa.ColonnaPrezziStampa, row["Ripartizione1"].ToString(),
                                                        row["Ripartizione2"].ToString(), row["Ripartizione3"].ToString(), ref Plordo, ref Pnetto, ref Psicurezza, ref PmanoOpera, ref PercManoOpera, OpzioniStampa.PercentualeVariazionePrezzi);
            PrezzoVisualizzato = Pnetto + Psicurezza;
            VectRecordsStampa[posizione].PrezzoNetto = (double)Pnetto;
            // Net, safety and combined amounts are each rounded from their own product, so
            // ImportoNetto plus ImportoSicurezza need not equal ImportoParziale. The category
            // lists take the first two while ImportoTotale sums the third, and
            // StampaRecordElaborati later corrects the gap.
            valoreImporto.Arrotonda(Pnetto * (decimal)VectRecordsStampa[posizione].QtaTotale);
            VectRecordsStampa[posizione].ImportoNetto = valoreImporto.ValoreArrotondatoDouble;

            VectRecordsStampa[posizione].PrezzoSicurezza = (double)Psicurezza;
            valoreImporto.Arrotonda(Psicurezza * (decimal)VectRecordsStampa[posizione].QtaTotale);
            VectRecordsStampa[posizione].ImportoSicurezza = valoreImporto.ValoreArrotondatoDouble;

            valoreImporto.Arrotonda(PrezzoVisualizzato * (decimal)VectRecordsStampa[posizione].QtaTotale);
            VectRecordsStampa[posizione].Prezzo = (double)PrezzoVisualizzato;
            VectRecordsStampa[posizione].ImportoParziale = valoreImporto.ValoreArrotondatoDouble;
            ImportoTotale += VectRecordsStampa[posizione].ImportoParziale;

            // ACorpo 0 or 1 counts as works by measure, 2 as lump-sum and 3 as economy; any other
            // value routes the net amount to no list, while safety is still recorded.
            if (ptrRipa.ACorpo <= 1)
            {
                // The key column depends on the grouping level; level 2, for example, reads column
                // Ripartizione2.
                AddValoriVettore(_vectLavori, VectRecordsStampa[posizione].ImportoNetto, row["Ripartizione" + OpzioniStampa.RaggruppaSuLivello.ToString()].ToString());
            }
            else if (ptrRipa.ACorpo == 2)
            {
                AddValoriVettore(_vectOpereCorpo, VectRecordsStampa[posizione].ImportoNetto, row["Ripartizione" + OpzioniStampa.RaggruppaSuLivello.ToString()].ToString());
            }
            else if (ptrRipa.ACorpo == 3)
            {
                AddValoriVettore(_vectEconomia, VectRecordsStampa[posizione].ImportoNetto, row["Ripartizione" + OpzioniStampa.RaggruppaSuLivello.ToString()].ToString());
            }

            // Only nonzero safety is recorded, so allocations without safety do not appear in the
            // safety section.
            if (VectRecordsStampa[posizione].ImportoSicurezza != 0)
            {
                AddValoriVettore(_vectSicurezza, VectRecordsStampa[posizione].ImportoSicurezza, row["Ripartizione" + OpzioniStampa.RaggruppaSuLivello.ToString()].ToString());
            }
        } //StampaTotaliVoce

        protected override void StampaRecordElaborati(DataTable recordDaStampare, bool azzeraVettoreStampa = true)
        {
            double importoA, importoS, correzioneValore;

            // The base pass runs first; the category lists are summarised only after it, with
            // whatever they have accumulated by then.
            base.StampaRecordElaborati(recordDaStampare, azzeraVettoreStampa);

            //Produzione testo
            ContatoreProgressivo = Gruppo = 0; //0 serve per attualizzare il contatore delle ripartizioni al primo livello
            // From here on, VectRecordsStampa holds only the summary rows built below.
            VectRecordsStampa.Clear();
            // Each call also stamps its list's last entry with the category total that the totals
            // rows read.
            importoA = ValoreImportoTotale(_vectLavori) + ValoreImportoTotale(_vectOpereCorpo) + ValoreImportoTotale(_vectEconomia);
            importoS = ValoreImportoTotale(_vectSicurezza);
            correzioneValore = 0;

            //Controllo nel caso vi siano incongruenze sulla stampa ( con 0,02 , 0,03 € in una voce importante) elimino le difformità !!
            if ((importoA + importoS) != ImportoTotale)
            {
                // The gap goes to the first category, in the order measure, lump-sum, economy,
                // that has a nonzero total, and is also taken off importoA. For example,
                // ImportoTotale 1000.00 against category sums of 1000.02 gives a correction of
                // 0.02, so a measure total of 600.02 prints as 600.00. If no category qualifies,
                // the correction stays 0. Only totals change; per-allocation amounts keep their
                // values.
                if (_vectLavori.Count != 0 && _vectLavori[_vectLavori.Count - 1].ImportoLordo[2] != 0)
                {
                    // The signed difference is subtracted, so the total moves toward ImportoTotale
                    // whether the category sums exceed it or fall short of it.
                    correzioneValore = (importoA + importoS) - ImportoTotale;
                    _vectLavori[_vectLavori.Count - 1].ImportoLordo[2] = _vectLavori[_vectLavori.Count - 1].ImportoLordo[2] - correzioneValore;
                }
                else if (_vectOpereCorpo.Count != 0 && _vectOpereCorpo[_vectOpereCorpo.Count - 1].ImportoLordo[2] != 0)
                {
                    correzioneValore = (importoA + importoS) - ImportoTotale;
                    _vectOpereCorpo[_vectOpereCorpo.Count - 1].ImportoLordo[2] = _vectOpereCorpo[_vectOpereCorpo.Count - 1].ImportoLordo[2] - correzioneValore;

                }
                else if (_vectEconomia.Count != 0 && _vectEconomia[_vectEconomia.Count - 1].ImportoLordo[2] != 0)
                {
                    correzioneValore = (importoA + importoS) - ImportoTotale;
                    _vectEconomia[_vectEconomia.Count - 1].ImportoLordo[2] = _vectEconomia[_vectEconomia.Count - 1].ImportoLordo[2] - correzioneValore;
                }
                importoA = importoA - correzioneValore;
            }

            // All three works categories divide by the combined works total, so each incidence is
            // a share of the whole and the three sections add up to about 100. Safety uses its own
            // total further down.
            CalcolaPercentualeIncidenza(_vectLavori, importoA);
            CalcolaPercentualeIncidenza(_vectOpereCorpo, importoA);
            CalcolaPercentualeIncidenza(_vectEconomia, importoA);
            StampaVettore("OPERE A MISURA", _vectLavori);
            StampaVettore("OPERE A CORPO", _vectOpereCorpo);
            StampaVettore("OPERE A ECONOMIA", _vectEconomia);

            // A category total is printed only when its list is non-empty and its total is
            // nonzero; its percentage column is 0.
            if (_vectLavori.Count != 0)
            {
                if (_vectLavori[_vectLavori.Count - 1].ImportoLordo[2] != 0)
                {
                    StampaTotali("TOTALE LAVORI A MISURA", _vectLavori[_vectLavori.Count - 1].ImportoLordo[2], 0);
                }
            }

            if (_vectOpereCorpo.Count != 0)
            {
                if (_vectOpereCorpo[_vectOpereCorpo.Count - 1].ImportoLordo[2] != 0)
                {
                    StampaTotali("TOTALE LAVORI A CORPO", _vectOpereCorpo[_vectOpereCorpo.Count - 1].ImportoLordo[2], 0);
                }
            }

            if (_vectEconomia.Count != 0)
            {
                if (_vectEconomia[_vectEconomia.Count - 1].ImportoLordo[2] != 0)
                {
                    StampaTotali("TOTALE LAVORI IN ECONOMIA", _vectEconomia[_vectEconomia.Count - 1].ImportoLordo[2], 0);
                }
            }

            // The combined works total is always printed, even when every list is empty, with 100
            // as its percentage.
            StampaTotali("TOTALE COMPLESSIVO DEI LAVORI", importoA, 100);

            // The safety section and the final combined row exist only when safety has a nonzero
            // total.
            if (_vectSicurezza.Count != 0)
            {
                if (_vectSicurezza[_vectSicurezza.Count - 1].ImportoLordo[2] != 0)
                {
                    CalcolaPercentualeIncidenza(_vectSicurezza, importoS);
                    StampaVettore("SICUREZZA", _vectSicurezza);
                    StampaTotali("TOTALE ONERI DELLA SICUREZZA DEI LAVORI", _vectSicurezza[_vectSicurezza.Count - 1].ImportoLordo[2], 100);

                    //Aggiunta totale lavori comprensivo della sicurezza se presenti valori|
                    VectRecordsStampa.Add(new RigaStampaStimulSoft());
                    int posizione = VectRecordsStampa.Count - 1;
                    AssegnaDatiDefault(posizione);

                    VectRecordsStampa[posizione].DescrizioneArticolo = "IMPORTO TOTALE DEI LAVORI";
                    VectRecordsStampa[posizione].ImportoNetto = importoA;
                    VectRecordsStampa[posizione].DescrizioneArticoloBreve = "IMPORTO TOTALE DEGLI ONERI PER LA SICUREZZA";
                    VectRecordsStampa[posizione].ImportoSicurezza = _vectSicurezza[_vectSicurezza.Count - 1].ImportoLordo[2];
                    VectRecordsStampa[posizione].ImportoParziale = importoA + importoS;
                    VectRecordsStampa[posizione].DecimaliValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;
                }
            }
        } //StampaRecordElaborati
    } //StampaPartiLavorazioniOmogenee
} //Namespace
