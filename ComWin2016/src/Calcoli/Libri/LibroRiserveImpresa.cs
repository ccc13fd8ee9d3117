/*
 * Builds on LibroFatture. Each load releases the current registration and fills a
 * RegistrazioneRiserveImpresa, and both the ContabilizzazioniVoci and AggiornaAumentoRibassoAsta
 * overrides return at once.
 */
using ComWin2016.Calcoli.Gestione;
using ComWin2016.GestoreDialoghi.Libri;
using ElreDex.Date;

namespace ComWin2016.Calcoli.Libri
{
    class LibroRiserveImpresa : LibroFatture
    {
        public LibroRiserveImpresa(Lavoro ptr) : base(ptr)
        {
            Init();
        }

        private void Init()
        {
            TipoLibretto = TipoLibro.RISERVEIMPRESA;
        }
       
        public override bool CaricaRegistrazione(DatiRicercaRegistrazione dtQryReg)
        {
            DeAllocaRegistrazione();
            PtrRegistrazione = new RegistrazioneRiserveImpresa(PtrLavoro);
            return PtrRegistrazione.CaricaRegistrazione(dtQryReg); 
        }

        /// <summary>
        /// Returns immediately, so the call has no effect for this book type.
        /// </summary>
        public override void ContabilizzazioniVoci(TsCsDate dataContab, TsCsDate dataTrasf)
        {
            return;
        }

        public override void AggiornaAumentoRibassoAsta(double auRibAsta, bool vociContab)
        {
            return;
        }
    }
}
