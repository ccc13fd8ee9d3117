/*
 * Computes the gross totals of the computo metrico book for a work. Loading a registration swaps
 * in a fresh computo registration before the base loader runs, and the Get methods add that
 * registration's rounded gross amount to the book's stored totals. CalcolaTotaliLibro sends a
 * table of registration rows either to a display pass, which multiplies quantity by the selected
 * column's price and rounds each row, or to a file pass, which prices each row through
 * CalcolaPrezzo and a registration of the book's kind and writes gross, safety and labour totals
 * to the work's general data file.
 */
using System;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Prezzi;
using ComWin2016.Calcoli.Utility;
using ComWin2016.GestoreDialoghi.Libri;
using ElreDex.Arrotondamenti;

namespace ComWin2016.Calcoli.Libri
{
    class LibroComputoMetrico : LibroGenerico
    {
        #region Costruttori

        /// <summary>
        /// Init runs after the base constructor, so TipoLibretto is COMPUTO once construction ends.
        /// </summary>
        public LibroComputoMetrico(Lavoro ptr) : base(ptr) => Init();

        #endregion

        #region Init

        private void Init()
        {
            TipoLibretto = TipoLibro.COMPUTO;
        }

        #endregion

        #region Overrides

        public override bool CaricaRegistrazione(DatiRicercaRegistrazione dtQryReg)
        {
            // The previous registration is released first, so only the new computo registration is
            // referenced when base.CaricaRegistrazione runs with dtQryReg.
            DeAllocaRegistrazione();

            PtrRegistrazione = new RegistrazioneComputoMetrico(PtrLavoro);

            return base.CaricaRegistrazione(dtQryReg);
        }

        public override double GetImportoTotaleLordoSingoloLibro()
        {
            // Adds the current registration's rounded gross amount to the book total, so
            // PtrRegistrazione must already be set, for example by CaricaRegistrazione.
            return ImportoTotaleLordoSingoloLibro + PtrRegistrazione.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDouble;
        }

        public override double GetImportoTotaleLordoLibro()
        {
            // After CalcolaTotaliLibroPerDisplay both stored totals hold the same value, so this
            // returns the same result as the single-book getter.
            return ImportoTotaleLordoLibro + PtrRegistrazione.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDouble;
        }

        // Calcola i totali del libro
        public override void CalcolaTotaliLibro(System.Data.DataTable vectReg, bool aggDtg = false)
        {
            // The default false runs the display pass, which only updates this object's totals;
            // true runs the file pass, which also writes them to the work's general data.
            if (aggDtg == false)
                CalcolaTotaliLibroPerDisplay(vectReg);
            else
                CalcolaTotaliLibroPerFile(vectReg);
        }

        // Calcola i totali del libro Per il Display della Registrazione
        public override void CalcolaTotaliLibroPerDisplay(System.Data.DataTable vectReg)
        {
            ValoreArrotondato _Lordo = new ValoreArrotondato();
            _Lordo.SetNumeroCifreDecimali(PtrLavoro.DecimaliValutaColonnaPrezziComputoMetrico);
            // Both totals restart from zero, so each call replaces earlier results, and an empty
            // table leaves them at zero.
            ImportoTotaleLordoSingoloLibro = 0;
            ImportoTotaleLordoLibro = 0;
            foreach(System.Data.DataRow row in vectReg.Rows)
            {
                double QtaCalc = System.Convert.ToDouble(row["QtaCalcolata"]);
                double Prezzo  = System.Convert.ToDouble(row["PrezzoTot" + PtrLavoro.ColonnaPrezziComputoMetrico]);
                // Each row is rounded to the currency decimals before it is added, so the total is
                // the sum of rounded row amounts, not the rounded sum of raw products.
                _Lordo.Arrotonda(QtaCalc * Prezzo);
                ImportoTotaleLordoSingoloLibro += _Lordo.ValoreArrotondatoDouble;
                ImportoTotaleLordoLibro        += _Lordo.ValoreArrotondatoDouble;
            }
        }

        // Calcola i totali del libro per Salvataggio su File
        public override void CalcolaTotaliLibroPerFile(System.Data.DataTable vectReg)
        {
            ValoreArrotondato _Lordo = new ValoreArrotondato();
            _Lordo.SetNumeroCifreDecimali(PtrLavoro.DecimaliValutaColonnaPrezziComputoMetrico);

            decimal PrezzoVoceDiElenco = 0;
            decimal PrezzoNetto = 0;
            decimal PrezzoSicurezza = 0;
            decimal PrezzoManoOpera = 0;
            decimal PercManoOpera = 0;

            double ImpTotLordo = 0;
            double ImpTotLordoSicurezza = 0;
            double ImpTotLordoManoOpera = 0;

            // TipoLibretto must be one of the kinds below, since PtrReg is dereferenced right
            // after the chain.
            RegistrazioneGenerica PtrReg = null;
            if (TipoLibretto == TipoLibro.COMPUTO)
                PtrReg = new RegistrazioneComputoMetrico(PtrLavoro);
            else if (TipoLibretto == TipoLibro.LIBRETTOMISURE)
                PtrReg = new RegistrazioneLibrettoMisure(PtrLavoro);
            else if (TipoLibretto == TipoLibro.MANOOPERA)
            {
                // The GetAuRibSuManoOpera flag picks RegistrazioneManoOperaComeLM when true and
                // RegistrazioneManoOperaStandard otherwise.
                if (PtrLavoro.PtrFileDatiGeneraliLavoro.GetAuRibSuManoOpera())
                    PtrReg = new RegistrazioneManoOperaComeLM(PtrLavoro);
                else
                    PtrReg = new RegistrazioneManoOperaStandard(PtrLavoro);
            }
            else if (TipoLibretto == TipoLibro.MEZZIOPERA)
                PtrReg = new RegistrazioneMezziOpera(PtrLavoro);
            else if (TipoLibretto == TipoLibro.MATERIALI)
                PtrReg = new RegistrazioneMateriali(PtrLavoro);
            else if (TipoLibretto == TipoLibro.LISTADEIFERRI)
                PtrReg = new RegistrazioneFerri(PtrLavoro);
            else if (TipoLibretto == TipoLibro.LISTAFATTURE)
                PtrReg = new RegistrazioneFatture(PtrLavoro);
            else if (TipoLibretto == TipoLibro.MATERIALIPIEOPERA)
                PtrReg = new RegistrazioneMaterialiPieOpera(PtrLavoro);
            else if( TipoLibretto == TipoLibro.RISERVEIMPRESA)
                PtrReg = new RegistrazioneRiserveImpresa(PtrLavoro);
            else if( TipoLibretto == TipoLibro.OPERECORPO)
                PtrReg = new RegistrazioneOpereCorpo(PtrLavoro);


            PtrReg.ImportoTotaleVoce.CifreDecimaliValuta = PtrLavoro.DecimaliValutaColonnaPrezziComputoMetrico;

            // Init oggetto per recupero / imposizione prezzi Materiali/opera
            CalcolaPrezzo PtrCp = new CalcolaPrezzo();
            PtrCp.PtrLavoro = PtrLavoro;

            // Reserves books read no row, so zeros are written at the end; for every kind the
            // second amount passed to SetImportiLibri is 0.
            if (TipoLibretto != TipoLibro.RISERVEIMPRESA)
            {
                // One registration object is reused, so each row overwrites its quantity and
                // prices before its amounts are computed.
                foreach (System.Data.DataRow row in vectReg.Rows)
                {
                     PtrReg.PtrDatiGenRegistrazione.QuantitaCalcolata = System.Convert.ToDouble(row["QtaCalcolata"]);

                    if( TipoLibretto == TipoLibro.LISTAFATTURE || TipoLibretto == TipoLibro.RISERVEIMPRESA )
                    {
                        // Invoice rows get a unit price of 1 with no price lookup, and their
                        // safety and labour prices stay at zero.
                        PrezzoVoceDiElenco = 1.0M;
                    }
                    else
                    {
                        // Only the list price is reset before each lookup; the other values passed
                        // by reference keep what the previous row left unless this call writes
                        // them.
                        PrezzoVoceDiElenco = 0;
                        PtrCp.PrezzoUnitarioConSicurezza(row["ClasseLunga"].ToString(),
                                                         Convert.ToInt32(row["Suddivisione1"]),
                                                         PtrLavoro.ColonnaPrezziComputoMetrico,
                                                         row["Ripartizione1"].ToString(),
                                                         row["Ripartizione2"].ToString(),
                                                         row["Ripartizione3"].ToString(),
                                                         ref PrezzoVoceDiElenco,
                                                         ref PrezzoNetto, ref PrezzoSicurezza, ref PrezzoManoOpera,
                                                         ref PercManoOpera,0);
                    }

                    PtrReg.PtrDatiGenRegistrazione.PrezzoVoce        = (double)PrezzoVoceDiElenco;
                    PtrReg.PtrDatiGenRegistrazione.PrezzoSicurezza   = (double)PrezzoSicurezza;
                    PtrReg.PtrDatiGenRegistrazione.PrezzoManoOpera   = (double)PrezzoManoOpera;

                    // Once the registration has computed this row, its three rounded amounts are
                    // added to the running totals.
                    PtrReg.CalcolaImportoTotaleRegistrazioneFile();
                    ImpTotLordo         += PtrReg.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDouble;
                    ImpTotLordoSicurezza+= PtrReg.ImportoTotaleVoce.ImportoLordoSicurezza.ValoreArrotondatoDouble;
                    ImpTotLordoManoOpera+= PtrReg.ImportoTotaleVoce.ImportoLordoManoOpera.ValoreArrotondatoDouble;
                }
            }

            // Scrive il Record nel File Gen Lavoro
             PtrLavoro.PtrFileDatiGeneraliLavoro.SetImportiLibri(UtilityDialoghiVari.TipoLibroToInt(TipoLibretto),
                                                                 ImpTotLordo,0,
                                                                 ImpTotLordoSicurezza,
                                                                 ImpTotLordoManoOpera);
        }


        #endregion
    }
}
