/*
 * Loads RegistrazioneOpereCorpo registrations after releasing the current one. Its display totals
 * use the PrezzoTot column chosen by the job's accounting price column and divide each row's
 * product by 100 before rounding. Every row counts in the overall total, and only rows of the
 * current book count in the single-book total.
 */
using ComWin2016.Calcoli.Gestione;
using ComWin2016.GestoreDialoghi.Libri;
using System.Data;

namespace ComWin2016.Calcoli.Libri
{
    class LibroOpereCorpo : LibroLibrettoMisure
    {
        public LibroOpereCorpo(Lavoro ptr) : base(ptr)
        {
            Init();
        }

        private void Init()
        {
            TipoLibretto = TipoLibro.OPERECORPO;
        }

        public override bool CaricaRegistrazione(DatiRicercaRegistrazione dtQryReg)
        {
            DeAllocaRegistrazione();
            PtrRegistrazione = new RegistrazioneOpereCorpo(PtrLavoro);
            return PtrRegistrazione.CaricaRegistrazione(dtQryReg);
        }

        public override void CaricaRegistrazioneSoloDTG(DataRow row)
        {
            DeAllocaRegistrazione();
            PtrRegistrazione = new RegistrazioneOpereCorpo(PtrLavoro);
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
                double QtaCalcolata = System.Convert.ToDouble(row["QtaCalcolata"]);                    
                double PrezzoTot = System.Convert.ToDouble(row["PrezzoTot" + PtrLavoro.ColonnaPrezziContabilita.ToString()]);
                
                // Example: QtaCalcolata 40 and PrezzoTot 5000 give 40 × 5000 / 100 = 2000, rounded
                // to the accounting currency decimals.
                importo.Arrotonda(QtaCalcolata * PrezzoTot / 100);

                if (System.Convert.ToInt32(row["NumeroLibro"]) == PtrRegistrazione.PtrDatiGenRegistrazione.NumeroLibro)
                {
                    ImportoTotaleLordoSingoloLibro += importo.ValoreArrotondatoDouble;
                }

                // There is no SalProvvisorio test here, unlike LibroLibrettoMisure, so rows whose
                // SalProvvisorio is not 0 are added too.
                ImportoTotaleLordoLibro += importo.ValoreArrotondatoDouble;
            }
        }

    }
}
