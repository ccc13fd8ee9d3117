/*
 * Builds a summary print of a bill of quantities, grouped by up to three breakdown codes
 * (Ripartizione1 to 3). Stampa collects the register rows and passes them to
 * StampaRecordElaborati. StampaTotaliVoce takes one item row at a time: it prices the row, rounds
 * its amounts and adds them to the _vect entry whose active codes match. After that,
 * AggiungiSommatorieLivelli writes group subtotals into the lower level slots, and
 * CalcolaPercentualiIncidenza turns gross amounts into shares of the book total. VectRecordsStampa
 * is then cleared and refilled with heading and totals rows built from _vect, so these steps share
 * _vect and _livEffettivoRipartiz and must run in this order.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using ElreDex.Arrotondamenti;

namespace ComWin2016.Calcoli.Stampe.Libri
{
    /// <summary>
    /// Overrides the per-item totals and the record printing of StampaStimaLavori, so the rows
    /// finally printed are breakdown totals built from _vect rather than the item records.
    /// </summary>
    class StampaNoteRiassuntive : StampaStimaLavori
    {
        /// <summary>
        /// One entry for each distinct combination of active breakdown codes, kept in order of
        /// first appearance. Its arrays are indexed 1 to 3 by level: the slot of the effective
        /// level holds the entry's own sums, and lower slots receive group subtotals later.
        /// </summary>
        List<Appoggio.RigoStampaNoteRiassuntive> _vect;
        /// <summary>
        /// -1 until the first item row sets it to 1, 2 or 3; it picks the amount slot every entry
        /// accumulates into and how many heading levels are printed per entry.
        /// </summary>
        private int _livEffettivoRipartiz;                              // Dimensioni della matrice di ripartizione

        //Costruttore
        public StampaNoteRiassuntive()
        {
            // Neither field is reset anywhere else in this class, so an instance keeps
            // accumulating over every row it receives.
            _vect = new List<ComWin2016.Calcoli.Appoggio.RigoStampaNoteRiassuntive>();
            _livEffettivoRipartiz = -1;
        }
        // Aggiunge la riga totale di ripartizione
        // E' presente solo se è attiva una ripartizione
        private void AggiungiSommatorieLivelli()
        {
            // Se ho solo il TOTALE gen (nessuna ripartizione),
            // sono gia calcolati gli importi
            if (_livEffettivoRipartiz == 1)
                return;

            int i, conta;
            //Sommatorie livelli
            double sommaLord_3 = 0.0F;
            double sommaLord_2 = 0.0F;
            double sommaNetto_3 = 0.0F;
            double sommaNetto_2 = 0.0F;
            double sommaMOp_3 = 0.0F;
            double sommaMOp_2 = 0.0F;
            double sommaSicur_3 = 0.0F;
            double sommaSicur_2 = 0.0F;
            string vect_1 = "";
            string vect_2 = "";

            // With no entries the level-3 branch is skipped; the level-2 branch reads _vect[0],
            // but level 2 is only ever set by a row that also finds or adds an entry.
            conta = _vect.Count;

            // LIVELLI SU 3 ripartizioni
            if (_livEffettivoRipartiz == 3 &&
                conta != 0)
            {
                // Group keys start from the first entry. Each entry is compared with the current
                // key, not searched for, so a code pair that reappears after a different pair
                // starts a new group.
                vect_1 = _vect[0].CodiceRipartizione[1];
                vect_2 = _vect[0].CodiceRipartizione[2];
                // Level-2 subtotals: sums the level-3 amounts of consecutive entries that share
                // codes 1 and 2 (an inactive level always matches), and stores each sum in slot
                // [2] of the group's last entry.
                for (i = 0; i < conta; i++)
                {
                    bool rip1, rip2;
                    rip1 = true;
                    rip2 = true;
                    // Test se Ripartizione1 attiva
                    if (OpzioniStampa.RipartizioneAttiva1 &&
                        string.Compare(vect_1, _vect[i].CodiceRipartizione[1]) != 0)
                        rip1 = false;
                    // Test se Ripartizione2 attiva
                    if (OpzioniStampa.RipartizioneAttiva2 &&
                        string.Compare(vect_2, _vect[i].CodiceRipartizione[2]) != 0)
                        rip2 = false;

                    // At i = 0 both flags are true, because the key was taken from entry 0, so the
                    // else branch never indexes entry -1.
                    if (rip1 && 
                        rip2)
                    {
                        sommaLord_3 += _vect[i].ImportoLordo[3];
                        sommaNetto_3 += _vect[i].ImportoNetto[3];
                        sommaMOp_3 += _vect[i].ImportoManoOpera[3];
                        sommaSicur_3 += _vect[i].ImportoSicurezza[3];
                    }
                    else
                    {
                        // The code pair changed, so entry i-1 is the last of the previous group
                        // and receives its sums; the new group then starts from entry i's own
                        // amounts and codes.
                        _vect[i - 1].ImportoLordo[2] = sommaLord_3;
                        _vect[i - 1].ImportoNetto[2] = sommaNetto_3;
                        _vect[i - 1].ImportoManoOpera[2] = sommaMOp_3;
                        _vect[i - 1].ImportoSicurezza[2] = sommaSicur_3;
                        sommaLord_3 = _vect[i].ImportoLordo[3];
                        sommaNetto_3 = _vect[i].ImportoNetto[3];
                        sommaMOp_3 = _vect[i].ImportoManoOpera[3];
                        sommaSicur_3 = _vect[i].ImportoSicurezza[3];
                        vect_1 = _vect[i].CodiceRipartizione[1];
                        vect_2 = _vect[i].CodiceRipartizione[2];
                    }
                }
                // Closes the last group, which the loop never closes itself. Example: entries A/X
                // 100, A/X 50, A/Y 30, B/Z 20 give slot [2] values of 150 on entry 1, 30 on entry
                // 2 and 20 on entry 3.
                _vect[conta - 1].ImportoLordo[2] = sommaLord_3;
                _vect[conta - 1].ImportoNetto[2] = sommaNetto_3;
                _vect[conta - 1].ImportoManoOpera[2] = sommaMOp_3;
                _vect[conta - 1].ImportoSicurezza[2] = sommaSicur_3;
                // Level-1 subtotals, again built from the level-3 amounts, go into slot [1] of the
                // last entry of each run with the same code 1; in the example entry 2 gets 180 and
                // entry 3 gets 20. When breakdown 1 is inactive, only the gross slot [1] of the
                // last entry is set, to the ImportoTotale accumulated so far, before
                // CalcolaPercentualiIncidenza replaces it.
                if (OpzioniStampa.RipartizioneAttiva1)
                {
                    vect_1 = _vect[0].CodiceRipartizione[1];
                    for (i = 0; i < conta; i++)
                    {
                        if (string.Compare(vect_1, _vect[i].CodiceRipartizione[1]) == 0)
                        {
                            sommaLord_2 += _vect[i].ImportoLordo[3];
                            sommaNetto_2 += _vect[i].ImportoNetto[3];
                            sommaMOp_2 += _vect[i].ImportoManoOpera[3];
                            sommaSicur_2 += _vect[i].ImportoSicurezza[3];
                        }
                        else
                        {
                            _vect[i - 1].ImportoLordo[1] = sommaLord_2;
                            _vect[i - 1].ImportoNetto[1] = sommaNetto_2;
                            _vect[i - 1].ImportoManoOpera[1] = sommaMOp_2;
                            _vect[i - 1].ImportoSicurezza[1] = sommaSicur_2;
                            sommaLord_2 = _vect[i].ImportoLordo[3];
                            sommaNetto_2 = _vect[i].ImportoNetto[3];
                            sommaMOp_2 = _vect[i].ImportoManoOpera[3];
                            sommaSicur_2 = _vect[i].ImportoSicurezza[3];
                            vect_1 = _vect[i].CodiceRipartizione[1];
                        }
                    }
                    // After the loop i equals conta, so this is the last entry, closing the final
                    // level-1 group.
                    _vect[i - 1].ImportoLordo[1] = sommaLord_2;
                    _vect[i - 1].ImportoNetto[1] = sommaNetto_2;
                    _vect[i - 1].ImportoManoOpera[1] = sommaMOp_2;
                    _vect[i - 1].ImportoSicurezza[1] = sommaSicur_2;
                }
                else
                    _vect[conta - 1].ImportoLordo[1] = ImportoTotale;
            }
            // LIVELLI SU 2 ripartizioni
            else if (_livEffettivoRipartiz == 2)
            {
                // Level 2 has no level-3 amounts, so subtotals are built from slot [2]. With
                // breakdown 1 inactive, every entry falls into one group and the last entry
                // receives the grand sum in slot [1].
                sommaLord_2 = sommaNetto_2 = sommaMOp_2 = sommaSicur_2 = 0.0F;
                vect_1 = _vect[0].CodiceRipartizione[1];
                for (i = 0; i < conta; i++)
                {
                    if (!OpzioniStampa.RipartizioneAttiva1 ||
                        (OpzioniStampa.RipartizioneAttiva1 &&
                        string.Compare(vect_1, _vect[i].CodiceRipartizione[1]) == 0))
                    {
                        sommaLord_2 += _vect[i].ImportoLordo[2];
                        sommaNetto_2 += _vect[i].ImportoNetto[2];
                        sommaMOp_2 += _vect[i].ImportoManoOpera[2];
                        sommaSicur_2 += _vect[i].ImportoSicurezza[2];
                    }
                    else
                    {
                        // Same closing step as in the level-3 case; i is never 0 here because
                        // entry 0 always matches the key taken from it.
                        _vect[i - 1].ImportoLordo[1] = sommaLord_2;
                        _vect[i - 1].ImportoNetto[1] = sommaNetto_2;
                        _vect[i - 1].ImportoManoOpera[1] = sommaMOp_2;
                        _vect[i - 1].ImportoSicurezza[1] = sommaSicur_2;
                        sommaLord_2 = _vect[i].ImportoLordo[2];
                        sommaNetto_2 = _vect[i].ImportoNetto[2];
                        sommaMOp_2 = _vect[i].ImportoManoOpera[2];
                        sommaSicur_2 = _vect[i].ImportoSicurezza[2];
                        vect_1 = _vect[i].CodiceRipartizione[1];
                    }
                }
                // i equals conta here, so the last entry closes the final group.
                _vect[i - 1].ImportoLordo[1] = sommaLord_2;
                _vect[i - 1].ImportoNetto[1] = sommaNetto_2;
                _vect[i - 1].ImportoManoOpera[1] = sommaMOp_2;
                _vect[i - 1].ImportoSicurezza[1] = sommaSicur_2;
            }
        }
        /// <summary>
        /// Replaces ImportoTotale with the gross total of the whole computo metrico book. It then
        /// sets a percentage for each entry and each level whose gross amount is non-zero; slots
        /// that are zero keep whatever percentage they held. It must run after
        /// AggiungiSommatorieLivelli so that the subtotal slots get a percentage too.
        /// </summary>
        private void CalcolaPercentualiIncidenza()
        {
            int i;
            // Percentages are always rounded to two decimals, whatever the currency uses.
            ValoreArrotondato imparr=new ValoreArrotondato();
            imparr.SetNumeroCifreDecimali(2);
            //Calcolo importo totale dei lavori
            GestoreDialoghi.Libri.DatiRicercaRegistrazione datiRicRegis = new GestoreDialoghi.Libri.DatiRicercaRegistrazione();
            Calcoli.Libri.LibroGenerico libroComputo = new Calcoli.Libri.LibroComputoMetrico(PtrLavoro);

            datiRicRegis.TipoLibro = (int)Gestione.TipoLibro.COMPUTO;
            libroComputo.CalcolaImportoTotaleLibro(datiRicRegis, false);
            // Overwrites the running sum built by StampaTotaliVoce, so percentages are shares of
            // the whole book, not only of the rows selected for printing.
            ImportoTotale = libroComputo.ImportoTotaleLordoSingoloLibro;
            foreach (Appoggio.RigoStampaNoteRiassuntive Val in _vect)
            {
                for (i = 1; i <= 3; i++)
                {
                    if (Val.ImportoLordo[i] != 0.0F)
                    {
                        // Example: a slot of 180 in a 1200 total gives 180 / 1200 * 100 = 15.00.
                        imparr.Arrotonda(Val.ImportoLordo[i] / ImportoTotale * 100);
                        Val.PercentualeIncidenza[i] = imparr.ValoreArrotondatoDouble;
                    }
                }
            }
        }
        // Stampa la riga dei totali voce
        protected override void StampaTotaliVoce(DataRow row, bool flagTotale)
        {
            // Unit prices for one item: gross, net, safety, labour and the labour percentage, all
            // zero until one of the branches below fills them.
            decimal pNetto, pSicurez, pMano_op, perc_mano, pLordo;
            int index, j;
            ValoreArrotondato imparr=new ValoreArrotondato();
            // Every amount in this method is rounded to the decimals of the currency in the chosen
            // price column.
            imparr.SetNumeroCifreDecimali(VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);
            // Works on the last record in VectRecordsStampa, which receives this item's quantity,
            // prices and amounts.
            index = VectRecordsStampa.Count - 1;
            VectRecordsStampa[index].QtaTotale = Convert.ToDouble(row["QtaCalcolata"]);
            pNetto = pSicurez = pMano_op = perc_mano = pLordo = 0m;

            //totali per singola voce
            //prezzi con sicurezza
            switch (OpzioniStampa.TipoLibroStampa)
            {
                // For the computo book, prices are recomputed for the item's class, subdivision
                // and breakdown codes, using the chosen column, rounding table and price
                // variation; all five values come back through the ref arguments.
                case Gestione.TipoLibro.COMPUTO:
                    PtrCalcolaPrezzo.PtrTabellaArrotondamento = OpzioniStampa.PtrTabellaArrotondamentoPrezzi; ;
                    PtrCalcolaPrezzo.PrezzoUnitarioConSicurezza(row["ClasseLunga"].ToString(),
                                                               Convert.ToInt32(row["Suddivisione1"]),
                                                               OpzioniStampa.ColonnaPrezziStampa,
                                                               row["Ripartizione1"].ToString(),
                                                               row["Ripartizione2"].ToString(),
                                                               row["Ripartizione3"].ToString(),
                                                               ref pLordo,
                                                               ref pNetto,
                                                               ref pSicurez,
                                                               ref pMano_op,
                                                               ref perc_mano,
                                                               OpzioniStampa.PercentualeVariazionePrezzi);
                    break;
                // Other books take the prices stored on the row, converted to decimal by way of
                // double.
                default:
                    pLordo = (decimal)Convert.ToDouble(row["PrezzoVoce"]);
                    pSicurez = (decimal)Convert.ToDouble(row["PrzSicurezza"]);
                    pMano_op = (decimal)Convert.ToDouble(row["PrzManoOpera"]);
                    perc_mano = (decimal)Convert.ToDouble(row["PercManoOpera"]);
                    // The net price depends on how labour is separated: type 1 subtracts only
                    // safety, types 2 and 3 also subtract labour (type 3 in the if below), and any
                    // other type leaves net at zero.
                    switch (PtrLavoro.TipoCalcoloManoOperaScorporata)
                    {
                        case 1:
                            pNetto = pLordo - pSicurez;
                            break;
                        case 2:
                            pNetto = pLordo - pSicurez - pMano_op;  //Per calcolo su specifiche
                            break;
                    }
                    if (PtrLavoro.TipoCalcoloManoOperaScorporata == 3)
                    {
                        //Sottratto specifiche perch  sottratto tramite Funzione PrezzoUnitarioConSicurezza
                        pNetto = pLordo - pSicurez - pMano_op;  // per calcolo su specifiche
                    }
                    break;
            }


            VectRecordsStampa[index].SiglaValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
            VectRecordsStampa[index].DecimaliValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;

            //Arrotondamento
            imparr.Arrotonda(pLordo * (decimal)VectRecordsStampa[index].QtaTotale);
            // The gross amount is the rounded product of gross price and quantity, and that
            // rounded value is what is added to ImportoTotale and later to the entry.
            VectRecordsStampa[index].Prezzo = (double)pLordo;
            VectRecordsStampa[index].ImportoParziale = imparr.ValoreArrotondatoDouble;
            ImportoTotale += VectRecordsStampa[index].ImportoParziale;

            // Net, labour and safety amounts are computed and balanced only when safety prices are
            // printed; they are still added to the entry at the end in either case.
            if (OpzioniStampa.StampaPrezziSicurezza)
            {
                VectRecordsStampa[index].PercentualeManoOpera = (double)perc_mano;
                //prezzo netto

                if (OpzioniStampa.StampaPrezziSicurezza || OpzioniStampa.StampaManoOperaPercentualeEImporto)             //Per calcolo su specifiche lo stampo in ogni caso
                {
                    // Labour amount is the rounded product of labour price and quantity.
                    VectRecordsStampa[index].PrezzoManoOpera = (double)pMano_op;
                    imparr.Arrotonda(pMano_op * (decimal)VectRecordsStampa[index].QtaTotale);
                    VectRecordsStampa[index].ImportoManoOpera = imparr.ValoreArrotondatoDouble;
                }
                // Net and safety amounts are rounded the same way, each on its own, so their sum
                // with labour can drift from the gross amount.
                VectRecordsStampa[index].PrezzoNetto = (double)pNetto;
                imparr.Arrotonda(pNetto * (decimal)VectRecordsStampa[index].QtaTotale);
                VectRecordsStampa[index].ImportoNetto = imparr.ValoreArrotondatoDouble;
                //prezzo sicurezza
                VectRecordsStampa[index].PrezzoSicurezza = (double)pSicurez;
                imparr.Arrotonda(pSicurez * (decimal)VectRecordsStampa[index].QtaTotale);
                VectRecordsStampa[index].ImportoSicurezza = imparr.ValoreArrotondatoDouble;

                //Il valore lordo dello stampato è quello dell'elenco preci
                if (VectRecordsStampa[index].ImportoNetto +
                    VectRecordsStampa[index].ImportoSicurezza +
                    VectRecordsStampa[index].ImportoManoOpera != VectRecordsStampa[index].ImportoParziale)
                {
                    // The rounding gap is put on safety when it is non-zero, otherwise on labour.
                    // Example: gross 100.00, net 70.01, labour 20.00 and safety 10.00 add up to
                    // 100.01, so safety becomes 100.00 - 90.01 = 9.99.
                    if (VectRecordsStampa[index].ImportoSicurezza != 0.0F)
                    {
                        VectRecordsStampa[index].ImportoSicurezza = VectRecordsStampa[index].ImportoParziale -
                            (VectRecordsStampa[index].ImportoNetto + VectRecordsStampa[index].ImportoManoOpera);
                    }
                    else if (VectRecordsStampa[index].ImportoManoOpera != 0.0F)
                    {
                        VectRecordsStampa[index].ImportoManoOpera = VectRecordsStampa[index].ImportoParziale -
                            (VectRecordsStampa[index].ImportoNetto + VectRecordsStampa[index].ImportoSicurezza);
                    }
                }
            }

            // Calcolo il LIVELLO LORDO e NETTO
            if (_livEffettivoRipartiz == -1)
            {
                // The level is fixed by the first entry, falling back to 1 when it has no active,
                // non-empty code, and it then holds for the whole print. Example: if the first entry has levels 1 and 2
                // filled and level 3 active but empty, the level becomes 2.
                if (!string.IsNullOrEmpty(row["Ripartizione3"].ToString()) &&
                    OpzioniStampa.RipartizioneAttiva3 == true)
                {
                    _livEffettivoRipartiz = 3;
                }
                else if (!string.IsNullOrEmpty(row["Ripartizione2"].ToString()) &&
                    OpzioniStampa.RipartizioneAttiva2 == true)
                {
                    _livEffettivoRipartiz = 2;
                }
                else
                {
                    _livEffettivoRipartiz = 1;
                }
            }
            // j stays -1 unless an entry with the same active codes is found.
            j = -1;
            // Se esiste almeno una coppia di valori
            if (_vect.Count > 0)
            {
                //Test coppia ripartizioni
                //ciclo per le ripartizioni
                for (int conta = 0; conta < _vect.Count; conta++)
                {
                    // Codes of inactive levels are ignored, so rows that differ only there share
                    // an entry. Every entry is searched, so matching rows merge even when they are
                    // not adjacent.
                    bool flagR1, flagR2, flagR3;
                    flagR1 = flagR2 = flagR3 = true;

                    // Test se Ripartizione1 attiva
                    if (OpzioniStampa.RipartizioneAttiva1 &&
                        string.Compare(_vect[conta].CodiceRipartizione[1], row["Ripartizione1"].ToString()) != 0)
                        flagR1 = false;
                    // Test se Ripartizione2 attiva
                    if (OpzioniStampa.RipartizioneAttiva2 &&
                        string.Compare(_vect[conta].CodiceRipartizione[2], row["Ripartizione2"].ToString()) != 0)
                        flagR2 = false;
                    // Test se Ripartizione3 attiva
                    if (OpzioniStampa.RipartizioneAttiva3 &&
                        string.Compare(_vect[conta].CodiceRipartizione[3], row["Ripartizione3"].ToString()) != 0)
                        flagR3 = false;

                    if (flagR1 && flagR2 && flagR3)
                    {
                        j = conta;
                        break;
                    }
                }
            }
            // A new combination is appended, which is why entries keep the order in which
            // combinations first appear.
            if (j == -1)
            {
                _vect.Add(new ComWin2016.Calcoli.Appoggio.RigoStampaNoteRiassuntive());
                j = _vect.Count - 1;
            }
            // Inactive levels are stored as empty codes; for an existing entry the active codes
            // are rewritten with the same values it matched on.
            _vect[j].CodiceRipartizione[1] = (OpzioniStampa.RipartizioneAttiva1 ? row["Ripartizione1"].ToString() : "");
            _vect[j].CodiceRipartizione[2] = (OpzioniStampa.RipartizioneAttiva2 ? row["Ripartizione2"].ToString() : "");
            _vect[j].CodiceRipartizione[3] = (OpzioniStampa.RipartizioneAttiva3 ? row["Ripartizione3"].ToString() : "");
            // The amounts go into the slot of the effective level only. Lower levels are filled
            // later by AggiungiSommatorieLivelli. _livEffettivoRipartiz is 1 if no active
            // breakdown code was found on the first row.
            _vect[j].ImportoLordo[_livEffettivoRipartiz] += VectRecordsStampa[index].ImportoParziale;
            // Net, labour and safety go into the same level slot as the gross amount.
            _vect[j].ImportoNetto[_livEffettivoRipartiz] += VectRecordsStampa[index].ImportoNetto;
            _vect[j].ImportoManoOpera[_livEffettivoRipartiz] += VectRecordsStampa[index].ImportoManoOpera;
            _vect[j].ImportoSicurezza[_livEffettivoRipartiz] += VectRecordsStampa[index].ImportoSicurezza;
        }

        /// <summary>
        /// Stampa i record di elaborazione
        /// </summary>
        /// <param name="recordDaStampare">Viene passato il paremetro OpzioniStampa.RecordStampa</param>
        /// <param name="azzeraVettoreStampa">Se il flag è a true viene azzerata la datatable di stampa</param>
        protected override void StampaRecordElaborati(System.Data.DataTable recordDaStampare, bool azzeraVettoreStampa = true)
        {
            // The steps after the base call need _vect and _livEffettivoRipartiz filled, and they
            // must run in this order: subtotals first, then percentages, because percentages read
            // the subtotal slots.
            base.StampaRecordElaborati(recordDaStampare, azzeraVettoreStampa);
            AggiungiSommatorieLivelli();
            //Calcolo importo totale dei lavori
            CalcolaPercentualiIncidenza();
            // The item records are dropped and the counters zeroed. From here on,
            // VectRecordsStampa holds only the summary rows built below.
            ContatoreProgressivo = Gruppo = 0;
            VectRecordsStampa.Clear();

            int conta;
            // One lookup buffer is reused for every level and cleared with MakeZero at each step.
            ComWin2016.Files.ABase.DatiFileRipartizioni dati = new ComWin2016.Files.ABase.DatiFileRipartizioni();
            string desR1 = "";
            string desR2 = "";
            // desR1 and desR2 remember the codes last looked up, so a level-1 or level-2
            // description is fetched only when its code changes. A new level-1 code clears desR2,
            // so the level 2 under it is fetched again even if its code repeats. Level 3 is
            // fetched every time.
            foreach (Appoggio.RigoStampaNoteRiassuntive regVet in _vect)
            {
                for (conta = 1; conta <= _livEffettivoRipartiz; conta++)
                {
                    dati.MakeZero();
                    if (conta == 1 && string.Compare(desR1, regVet.CodiceRipartizione[conta]) != 0)
                    {
                        desR1 = regVet.CodiceRipartizione[conta];
                        desR2 = "";
                        // When the code equals the previous one, no lookup is made and dati stays
                        // as MakeZero left it.
                        PtrLavoro.PtrFileRipartizioni.DatiRipartizione(conta, regVet.CodiceRipartizione[conta], dati);
                    }
                    else if (conta == 2 && string.Compare(desR2, regVet.CodiceRipartizione[conta]) != 0)
                    {
                        desR2 = regVet.CodiceRipartizione[conta];
                        PtrLavoro.PtrFileRipartizioni.DatiRipartizione(conta, regVet.CodiceRipartizione[conta], dati);
                    }
                    else if (conta == 3)
                        PtrLavoro.PtrFileRipartizioni.DatiRipartizione(conta, regVet.CodiceRipartizione[conta], dati);

                    // A heading row is added for level 1 or 2 only when the lookup gave a query
                    // description, and for level 3 always. Each row carries the RTF description in
                    // the article font.
                    if (conta == 1 && !string.IsNullOrEmpty(dati.DescrizioneQUERY))
                    {
                        VectRecordsStampa.Add(new ComWin2016.Calcoli.Stampe.Virtuale.RigaStampaStimulSoft());
                        VectRecordsStampa[VectRecordsStampa.Count - 1].DescrizioneRipartizione1RTF = (DescrizioneRTF(dati.DescrizioneRTF,
                            FontDescrizioneArticolo.NomeFont, FontDescrizioneArticolo.Dimensione,
                            FontDescrizioneArticolo.Grassetto, FontDescrizioneArticolo.Corsivo, false, true));
                    }
                    else if (conta == 2 && !string.IsNullOrEmpty(dati.DescrizioneQUERY))
                    {
                        VectRecordsStampa.Add(new ComWin2016.Calcoli.Stampe.Virtuale.RigaStampaStimulSoft());
                        VectRecordsStampa[VectRecordsStampa.Count - 1].DescrizioneRipartizione2RTF = (DescrizioneRTF(dati.DescrizioneRTF,
                            FontDescrizioneArticolo.NomeFont, FontDescrizioneArticolo.Dimensione,
                            FontDescrizioneArticolo.Grassetto, FontDescrizioneArticolo.Corsivo, false, true));
                    }
                    else if (conta == 3)
                    {
                        VectRecordsStampa.Add(new ComWin2016.Calcoli.Stampe.Virtuale.RigaStampaStimulSoft());
                        VectRecordsStampa[VectRecordsStampa.Count - 1].DescrizioneRipartizione3RTF = (DescrizioneRTF(dati.DescrizioneRTF,
                            FontDescrizioneArticolo.NomeFont, FontDescrizioneArticolo.Dimensione,
                            FontDescrizioneArticolo.Grassetto, FontDescrizioneArticolo.Corsivo, false, true));
                    }
                    // When no heading row was added, this and the totals below apply to the row
                    // that was added last, or to a new one when none was added yet (no code).
                    if (VectRecordsStampa.Count == 0)
                        VectRecordsStampa.Add(new ComWin2016.Calcoli.Stampe.Virtuale.RigaStampaStimulSoft());
                    // Default data is applied to the last row at every level, whether or not a
                    // heading row was just added.
                    AssegnaDatiDefault(VectRecordsStampa.Count - 1);

                    // Totals are written only at the deepest level and carry all three slots. The
                    // level-1 and level-2 subtotals therefore print on the row of the last entry
                    // in each group.
                    if (conta == _livEffettivoRipartiz)
                    {
                        // Calcolo importi ripartizioni
                        // LORDO
                        if (regVet.ImportoLordo[1] != 0.0F ||
                           regVet.ImportoLordo[2] != 0.0F ||
                           regVet.ImportoLordo[3] != 0.0F)
                        {
                            // A totals block is filled only when at least one of its three slots
                            // is non-zero.
                            VectRecordsStampa[VectRecordsStampa.Count - 1].RigoTotale.DecimaliMisura = 1;
                            VectRecordsStampa[VectRecordsStampa.Count - 1].RigoTotale.ImportoLordoRipartizione1 =
                                regVet.ImportoLordo[1];
                            VectRecordsStampa[VectRecordsStampa.Count - 1].RigoTotale.ImportoLordoRipartizione2 =
                                regVet.ImportoLordo[2];
                            VectRecordsStampa[VectRecordsStampa.Count - 1].RigoTotale.ImportoLordoRipartizione3 =
                                regVet.ImportoLordo[3];

                            VectRecordsStampa[VectRecordsStampa.Count - 1].RigoTotale.PercentualeIncidenzaRipartizione1 =
                                regVet.PercentualeIncidenza[1];
                            VectRecordsStampa[VectRecordsStampa.Count - 1].RigoTotale.PercentualeIncidenzaRipartizione2 =
                                regVet.PercentualeIncidenza[2];
                            VectRecordsStampa[VectRecordsStampa.Count - 1].RigoTotale.PercentualeIncidenzaRipartizione3 =
                                regVet.PercentualeIncidenza[3];
                        }

                        // Gestione Sicurezza
                        if (OpzioniStampa.StampaPrezziSicurezza)
                        {
                            // NETTO
                            if (regVet.ImportoNetto[1] != 0.0F ||
                                 regVet.ImportoNetto[2] != 0.0F ||
                                 regVet.ImportoNetto[3] != 0.0F)
                            {
                                // Net, labour and safety totals print only with safety prices, the
                                // same option under which StampaTotaliVoce computed and balanced
                                // them; each block again needs a non-zero slot.
                                VectRecordsStampa[VectRecordsStampa.Count - 1].RigoTotaleNetto.DecimaliMisura = 1;
                                VectRecordsStampa[VectRecordsStampa.Count - 1].RigoTotaleNetto.ImportoNettoRipartizione1 =
                                    regVet.ImportoNetto[1];
                                VectRecordsStampa[VectRecordsStampa.Count - 1].RigoTotaleNetto.ImportoNettoRipartizione2 =
                                    regVet.ImportoNetto[2];
                                VectRecordsStampa[VectRecordsStampa.Count - 1].RigoTotaleNetto.ImportoNettoRipartizione3 =
                                    regVet.ImportoNetto[3];
                            }

                            // MANO D/OPERA
                            if (regVet.ImportoManoOpera[1] != 0.0F ||
                                 regVet.ImportoManoOpera[2] != 0.0F ||
                                 regVet.ImportoManoOpera[3] != 0.0F)
                            {
                                VectRecordsStampa[VectRecordsStampa.Count - 1].RigoTotaleMOpera.DecimaliMisura = 1;
                                VectRecordsStampa[VectRecordsStampa.Count - 1].RigoTotaleMOpera.ImportoMOperaRipartizione1 =
                                    regVet.ImportoManoOpera[1];
                                VectRecordsStampa[VectRecordsStampa.Count - 1].RigoTotaleMOpera.ImportoMOperaRipartizione2 =
                                    regVet.ImportoManoOpera[2];
                                VectRecordsStampa[VectRecordsStampa.Count - 1].RigoTotaleMOpera.ImportoMOperaRipartizione3 =
                                    regVet.ImportoManoOpera[3];
                            }

                            // SICUREZZA
                            if (regVet.ImportoSicurezza[1] != 0.0F ||
                                 regVet.ImportoSicurezza[2] != 0.0F ||
                                 regVet.ImportoSicurezza[3] != 0.0F)
                            {
                                VectRecordsStampa[VectRecordsStampa.Count - 1].RigoTotaleSicurezza.DecimaliMisura = 1;
                                VectRecordsStampa[VectRecordsStampa.Count - 1].RigoTotaleSicurezza.ImportoSicurezzaRipartizione1 =
                                    regVet.ImportoSicurezza[1];
                                VectRecordsStampa[VectRecordsStampa.Count - 1].RigoTotaleSicurezza.ImportoSicurezzaRipartizione2 =
                                    regVet.ImportoSicurezza[2];
                                VectRecordsStampa[VectRecordsStampa.Count - 1].RigoTotaleSicurezza.ImportoSicurezzaRipartizione3 =
                                    regVet.ImportoSicurezza[3];
                            }
                        }
                    }
                }
            }
            // The first group always adds a row, so the list is not empty here.
            VectRecordsStampa[VectRecordsStampa.Count - 1].FlagRigaChiusura = true;
        }
        /// <summary>
        /// Returns false without printing when no record was selected, and true after printing.
        /// </summary>
        public override bool Stampa()
        {
            // When breakdowns are in use but not all of them are active, AccorpaRegistrazioni is
            // called instead of allocating the records and listing the registrations directly.
            if (PtrLavoro.UtilizzoRipartizioni &&
                !OpzioniStampa.IsTutteRipartizioniAttive(PtrLavoro))
            {
                AccorpaRegistrazioni();
            }
            else
            {
                AllocaRecordStampa();

                // Fills RecordsStampa and RecordsStampaPrimeRegistrazioni with the registrations
                // that the print options select.
                PtrLavoro.PtrFileCreg.ElencoRegistrazioniDaStampare(OpzioniStampa, RecordsStampa, RecordsStampaPrimeRegistrazioni, false);
            }

            if (RecordsStampa.Rows.Count == 0)
                return false;

            // Passing false means the print table is not cleared by the call; it is released by
            // DeAllocaRecordsStampa right after.
            StampaRecordElaborati(RecordsStampa, false);

            DeAllocaRecordsStampa();

            return true;
        }
    }
}
