/*
 * Computes an item's gross amount from its calculated quantity and a price, and recalculates that
 * quantity from the measures list. It also saves the general data record. Saving needs at least
 * one measure: it prices the item through CalcolaPrezzo, fills or clears fields by TipoLibretto,
 * assigns a number when none is set, then updates or appends the record before the base save.
 * Subclasses set TipoLibretto after this constructor, so those checks follow the concrete class.
 */
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Prezzi;
using ComWin2016.Calcoli.Utility;

namespace ComWin2016.Calcoli.Libri
{
    class RegistrazioneComputoMetrico : RegistrazioneGenerica
    {
        public RegistrazioneComputoMetrico(Lavoro ptr) : base(ptr)
        {
            Init();
        }

        private void Init()
        {
            TipoLibretto = TipoLibro.COMPUTO;
        }

        /// <summary>
        /// A frozen item (VoceCongelata) keeps the zero set first. Otherwise the amount is
        /// QuantitaCalcolata × PtrPrezzoArticolo.PrezzoTotale, e.g. 12.5 × 8 = 100. It reads the
        /// stored quantity, so call QuantitaTotale first if the measures changed.
        /// </summary>
        public override void CalcolaImportoTotaleRegistrazione()
        {
            // DALL'ARRIVO DELLA VERSIONE 109 E' STATO ARROTONDATO GLI IMPORTI DECIMALI PER I CAMPI CON I VALORI TOTALE, SICUREZZA,ETC...
            ImportoTotaleVoce.ImportoLordo.Arrotonda(0.0);

            // la congelatura
            if (!PtrDatiGenRegistrazione.VoceCongelata)
            {
                ImportoTotaleVoce.ImportoLordo.Arrotonda(PtrDatiGenRegistrazione.QuantitaCalcolata * PtrPrezzoArticolo.PrezzoTotale);
            }
        }

        /// <summary>
        /// Sums the measures list and stores the result in QuantitaCalcolata, which the amount
        /// methods read.
        /// </summary>
        public override double QuantitaTotale()
        {
            PtrDatiGenRegistrazione.QuantitaCalcolata = PtrElencoMisureRegistrazione.QuantitaTotale();
            return PtrDatiGenRegistrazione.QuantitaCalcolata;
        }

        /// <summary>
        /// Uses the prices stored in the general data, ignores VoceCongelata and also fills the
        /// safety and labour amounts: quantity 10 with PrezzoSicurezza 2 gives 20.
        /// </summary>
        public override void CalcolaImportoTotaleRegistrazioneFile()
        {
            ImportoTotaleVoce.ImportoLordo.Arrotonda(PtrDatiGenRegistrazione.QuantitaCalcolata * PtrDatiGenRegistrazione.PrezzoVoce);
            ImportoTotaleVoce.ImportoLordoSicurezza.Arrotonda(PtrDatiGenRegistrazione.QuantitaCalcolata * PtrDatiGenRegistrazione.PrezzoSicurezza);
            ImportoTotaleVoce.ImportoLordoManoOpera.Arrotonda(PtrDatiGenRegistrazione.QuantitaCalcolata * PtrDatiGenRegistrazione.PrezzoManoOpera);
        }

        public override bool SalvaRegistrazione()
        {
            string strSQLWhere;

            // With no measures, nothing is written and false is returned.
            if (IsExistsMisureRegistrazione())
            {
                PtrDatiGenRegistrazione.TipoLibro = UtilityDialoghiVari.TipoLibroToInt(TipoLibretto);

                CalcolaPrezzo CalcolaNP = new CalcolaPrezzo();
                CalcolaNP.PtrLavoro = PtrLavoro;

                // PREZZI
                decimal prLordo = 0;
                decimal prNetto = 0;
                decimal prSic = 0;
                decimal prMO = 0;
                decimal percMO = 0;

                // Prices the item from its class, subdivision, the job's bill price column and the
                // three split codes; the decimal ref outputs are copied as doubles.
                CalcolaNP.PrezzoUnitarioConSicurezza(PtrDatiGenRegistrazione.ClasseLunga,
                                                            PtrDatiGenRegistrazione.Suddivisione1,
                                                            PtrLavoro.ColonnaPrezziComputoMetrico,
                                                            PtrDatiGenRegistrazione.CodiceRipartizione1,
                                                            PtrDatiGenRegistrazione.CodiceRipartizione2,
                                                            PtrDatiGenRegistrazione.CodiceRipartizione3,
                                                            ref prLordo, ref prNetto, ref prSic, ref prMO, ref percMO,0);
                PtrDatiGenRegistrazione.PrezzoVoce = (double)prLordo;
                PtrDatiGenRegistrazione.PrezzoSicurezza = (double)prSic;
                PtrDatiGenRegistrazione.PercentualeManoOpera = (double)percMO;
                PtrDatiGenRegistrazione.PrezzoManoOpera = (double)prMO;

                // Book types other than COMPUTO take the job's auction percentage and surcharges
                // at save time; COMPUTO keeps them at 0.
                if (TipoLibretto != TipoLibro.COMPUTO)
                {
                    PtrDatiGenRegistrazione.AuRibVoce = PtrLavoro.PtrFileDatiGeneraliLavoro.GetPercAuRibAsta();
                    PtrDatiGenRegistrazione.MaggiorazioneFatture = PtrLavoro.PtrFileDatiGeneraliLavoro.GetMaggFatture();
                    PtrDatiGenRegistrazione.MaggiorazioneOperai = PtrLavoro.PtrFileDatiGeneraliLavoro.GetMaggFatture();
                }
                else
                {
                    PtrDatiGenRegistrazione.AuRibVoce = 0;
                    PtrDatiGenRegistrazione.MaggiorazioneFatture = 0;
                    PtrDatiGenRegistrazione.MaggiorazioneOperai = 0;
                }               

                // Invoice and reserve book types get no class and a price of 1, so the amount
                // equals the quantity: quantity 250 gives 250.
                if (TipoLibretto == TipoLibro.LISTAFATTURE || TipoLibretto == TipoLibro.RISERVEIMPRESA)
                {
                    PtrDatiGenRegistrazione.ClasseCorta = "";
                    PtrDatiGenRegistrazione.ClasseLunga = "";
                    PtrDatiGenRegistrazione.Suddivisione1 = 0;
                    PtrDatiGenRegistrazione.NumeroPagina = 1;
                    PtrDatiGenRegistrazione.DataRegistro = PtrDatiGenRegistrazione.DataMisura;
                    PtrDatiGenRegistrazione.PrezzoVoce = 1;
                    PtrDatiGenRegistrazione.PrezzoSicurezza = 0;
                    PtrDatiGenRegistrazione.PercentualeManoOpera = 0;
                    PtrDatiGenRegistrazione.PrezzoManoOpera = 0;
                }

                // A number of 0 marks a new registration, which takes the next number from the
                // job's general data.
                if (PtrDatiGenRegistrazione.NumeroRegistrazione == 0)
                {
                    PtrDatiGenRegistrazione.NumeroRegistrazione =
                        PtrLavoro.PtrFileDatiGeneraliLavoro.NuovoNumeroRegistrazione();
                }

                strSQLWhere = "NRegistrazione=" + PtrDatiGenRegistrazione.NumeroRegistrazione;

                // Updates the row with this number; if the update returns false, the record is
                // appended instead.
                if (!PtrLavoro.PtrFileCreg.ScriviRecordUpDate(PtrDatiGenRegistrazione, strSQLWhere))
                {
                    PtrLavoro.PtrFileCreg.ScriviRecordAppend(PtrDatiGenRegistrazione);
                }

                base.SalvaRegistrazione();
                return true;

            }
            else
            {
                return false;
            }
        }
    }
}
