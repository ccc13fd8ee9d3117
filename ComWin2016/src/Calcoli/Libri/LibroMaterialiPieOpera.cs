/*
 * Loads RegistrazioneMaterialiPieOpera registrations after releasing the current one. Its display
 * totals differ from the parent's in three ways. The price comes from the PrezzoTot column picked
 * by the job's accounting price column, and the quantity is halved. Every row counts toward the
 * overall total, with no SalProvvisorio filter.
 */
using ComWin2016.Calcoli.Gestione;
using ComWin2016.GestoreDialoghi.Libri;
using System.Data;

namespace ComWin2016.Calcoli.Libri
{
    class LibroMaterialiPieOpera : LibroLibrettoMisure
    {
        public LibroMaterialiPieOpera(Lavoro ptr) : base(ptr)
        {
            Init();
        }

        private void Init()
        {
            TipoLibretto = TipoLibro.MATERIALIPIEOPERA;
        }

        public override bool CaricaRegistrazione(DatiRicercaRegistrazione dtQryReg)
        {
            DeAllocaRegistrazione();
            PtrRegistrazione = new RegistrazioneMaterialiPieOpera(PtrLavoro);
            return PtrRegistrazione.CaricaRegistrazione(dtQryReg); 
        }

        public override void CaricaRegistrazioneSoloDTG(DataRow row)
        {
            DeAllocaRegistrazione();
            PtrRegistrazione = new RegistrazioneMaterialiPieOpera(PtrLavoro);
            PtrRegistrazione.CaricaRegistrazioneSoloDTG(row);
        }
        public override void CalcolaTotaliLibroPerDisplay(DataTable vectReg)
        {
            ElreDex.Arrotondamenti.ValoreArrotondato importo = new ElreDex.Arrotondamenti.ValoreArrotondato();

            ImportoTotaleLordoSingoloLibro = 0;
            ImportoTotaleLordoLibro = 0;

            importo.SetNumeroCifreDecimali(PtrLavoro.DecimaliValutaColonnaPrezziContabilita);

            foreach (DataRow row in vectReg.Rows)
            {
                // Example: QtaCalcolata 8 and PrezzoTot 12.5 give 4 × 12.5 = 50.
                double Qta = System.Convert.ToDouble(row["QtaCalcolata"])/2; // sono duplicati
                // The column name is built at run time, so ColonnaPrezziContabilita 2 reads
                // PrezzoTot2; a column missing from the table makes the row indexer throw.
                double PrezzoTot = System.Convert.ToDouble(row["PrezzoTot" + PtrLavoro.ColonnaPrezziContabilita.ToString()]);

                importo.Arrotonda(Qta * PrezzoTot);

                // The single-book total needs PtrRegistrazione already loaded, because it supplies
                // the current book number.
                if (System.Convert.ToInt32(row["NumeroLibro"]) == PtrRegistrazione.PtrDatiGenRegistrazione.NumeroLibro)
                {
                    ImportoTotaleLordoSingoloLibro += importo.ValoreArrotondatoDouble;
                }

                ImportoTotaleLordoLibro += importo.ValoreArrotondatoDouble;
            }
        }
    }
}
