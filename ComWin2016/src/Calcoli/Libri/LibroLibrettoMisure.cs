/*
 * Loads registrations as RegistrazioneLibrettoMisure objects and sums rounded row amounts for
 * display. Each load first releases the current registration, then creates and fills a new one
 * held in PtrRegistrazione. The totals method later reads PtrRegistrazione to find the current
 * book number, so a registration must be loaded before totals are computed.
 */
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Utility;
using ComWin2016.GestoreDialoghi.Libri;
using System.Data;

namespace ComWin2016.Calcoli.Libri
{
    class LibroLibrettoMisure : LibroComputoMetrico
    {
        /// <summary>
        /// Init runs after the base constructor, so the TipoLibretto it sets replaces the base
        /// value unless a subclass constructor sets it again.
        /// </summary>
        public LibroLibrettoMisure(Lavoro ptr) : base(ptr)
        {
            Init();
        }

        private void Init()
        {
            TipoLibretto = TipoLibro.LIBRETTOMISURE;
        }
       
        public override bool CaricaRegistrazione(DatiRicercaRegistrazione dtQryReg)
        {
            DeAllocaRegistrazione();
            PtrRegistrazione = new RegistrazioneLibrettoMisure(PtrLavoro);
            return PtrRegistrazione.CaricaRegistrazione(dtQryReg); 
        }

        public override void CaricaRegistrazioneSoloDTG(DataRow row)
        {
            DeAllocaRegistrazione();
            PtrRegistrazione = new RegistrazioneLibrettoMisure(PtrLavoro);
            PtrRegistrazione.CaricaRegistrazioneSoloDTG(row);
        }
        /// <summary>
        /// Da chiamare se non cambiano le misure
        /// </summary>
        public override void CalcolaTotaliLibroPerDisplay(DataTable vectReg)
        {
            ElreDex.Arrotondamenti.ValoreArrotondato importo = new ElreDex.Arrotondamenti.ValoreArrotondato();
                  
            // Both totals restart at zero, so an empty table leaves them at 0. Each row is rounded
            // before it is summed: with 2 decimals, 1.5 × 3.333 = 4.9995 adds 5.00.
            ImportoTotaleLordoSingoloLibro = 0;
            ImportoTotaleLordoLibro = 0;

            importo.SetNumeroCifreDecimali(PtrLavoro.DecimaliValutaColonnaPrezziContabilita);

            foreach (DataRow row in vectReg.Rows)
            {
                double QtaCalcolata = System.Convert.ToDouble(row["QtaCalcolata"]);
                    
                double Prezzo = System.Convert.ToDouble(row["PrezzoVoce"]);
                
                importo.Arrotonda(QtaCalcolata * Prezzo);

                if (System.Convert.ToInt32(row["NumeroLibro"]) == PtrRegistrazione.PtrDatiGenRegistrazione.NumeroLibro)
                {
                    ImportoTotaleLordoSingoloLibro += importo.ValoreArrotondatoDouble;
                }

                // Rows with SalProvvisorio other than 0 stay out of the overall total, but they
                // still count in the single-book total above.
                if (System.Convert.ToInt16(row["SalProvvisorio"]) == 0)
                {
                    ImportoTotaleLordoLibro += importo.ValoreArrotondatoDouble;
                }
            }
        }
    }
}
