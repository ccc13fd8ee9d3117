/*
 * Handles the invoice list book as a variant of the measurement book. It loads invoice
 * registrations, totals its rows from a dedicated invoices-and-reserves query, and splits
 * quantities for discrepancy checks between computo rows and all others. Auction increase or
 * discount updates do nothing for this book.
 */
using System;
using ElreDex.Arrotondamenti;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Prezzi;
using ComWin2016.Calcoli.Utility;
using ComWin2016.GestoreDialoghi.Libri;

namespace ComWin2016.Calcoli.Libri
{
    class LibroFatture : LibroLibrettoMisure
    {
        #region Costruttori

        public LibroFatture(Lavoro ptr) : base(ptr)
        {
            Init();
        }

        #endregion

        #region Init

        private void Init()
        {
            TipoLibretto = TipoLibro.LISTAFATTURE;
        }

        #endregion

        #region Overrides

        public override bool CaricaRegistrazione(DatiRicercaRegistrazione dtQryReg)
        {
            DeAllocaRegistrazione();

            PtrRegistrazione = new RegistrazioneFatture(PtrLavoro);

            // The new registration loads itself from dtQryReg directly, without the base loader.
            return PtrRegistrazione.CaricaRegistrazione(dtQryReg);
        }

        public override void CalcolaImportoTotaleLibro(DatiRicercaRegistrazione dtQryReg, bool aggDtg = false)
        {
            System.Data.DataTable vectReg = new System.Data.DataTable();

            // Classe in the caller's query is zeroed before rows are listed, and the change
            // remains after return.
            dtQryReg.Classe.MakeZero();

            PtrLavoro.PtrFileCreg.ElencoRegistrazioniLibroPerCalcoloImpoTotaleFattureRiserve(dtQryReg, vectReg, aggDtg);

            // aggDtg reaches both the query and CalcolaTotaliLibro, which uses it to pick the
            // display or file pass.
            CalcolaTotaliLibro(vectReg,aggDtg);

            vectReg.Dispose();
            vectReg = null;
        }

        public override void ElaboraQuantitaTotaliDiscordanze(DatiRicercaRegistrazione dtQryReg, out double qtaComputo, out double qtaContab, bool detraiVoceAttuale)
        {
            qtaComputo = qtaContab = 0;

            System.Data.DataTable vectReg = new System.Data.DataTable();
            PtrLavoro.PtrFileCreg.ElaboraQuantitaTotaliDiscordanzeFattureRiserve(dtQryReg, vectReg, detraiVoceAttuale);

            foreach(System.Data.DataRow row in vectReg.Rows )
            {
                // Computo rows feed qtaComputo and every other book type feeds qtaContab; e.g. 5
                // in computo plus 3 and 2 elsewhere give 5 and 5.
                if(System.Convert.ToInt32(row["TipoLibro"]) == DefinizioneTipoLibro.N_COMPUTO)
                {
                    qtaComputo = qtaComputo + Convert.ToDouble(row["QtaCalcolata"]);
                }
                else
                {
                    qtaContab = qtaContab + Convert.ToDouble(row["QtaCalcolata"]);
                }
            }
            vectReg.Dispose();
            vectReg = null;
        }

        public override void AggiornaAumentoRibassoAsta(double auRibAsta, bool vociContab)
        {
            // Returning at once means auction changes never alter this book.
            return;
        }

        #endregion
    }
}
