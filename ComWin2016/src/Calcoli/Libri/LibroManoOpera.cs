/*
 * Builds on the measurement book and changes only how registrations load and how the auction
 * percentage update runs. Each load releases the current registration and reads the job's
 * ManoOperaComeLibrettoMisure flag to choose RegistrazioneManoOperaComeLM when it is set and
 * RegistrazioneManoOperaStandard otherwise. Display totals come unchanged from
 * LibroLibrettoMisure.
 */
using ComWin2016.Calcoli.Gestione;
using ComWin2016.GestoreDialoghi.Libri;
using System.Data;

namespace ComWin2016.Calcoli.Libri
{
    class LibroManoOpera : LibroLibrettoMisure
    {
        public LibroManoOpera(Lavoro ptr) : base(ptr)
        {
            Init();
        }

        private void Init()
        {
            TipoLibretto = TipoLibro.MANOOPERA;
        }
        
        public override bool CaricaRegistrazione(DatiRicercaRegistrazione dtQryReg)
        {
            DeAllocaRegistrazione();
            // The flag is read at every load, so changing it affects the next registration loaded,
            // not the current one.
            if (PtrLavoro.ManoOperaComeLibrettoMisure)
            {
                PtrRegistrazione = new RegistrazioneManoOperaComeLM(PtrLavoro);
            }
            else 
            {
                PtrRegistrazione = new RegistrazioneManoOperaStandard(PtrLavoro);
            }
            return PtrRegistrazione.CaricaRegistrazione(dtQryReg);
        }

        public override void CaricaRegistrazioneSoloDTG(DataRow row)
        {
            DeAllocaRegistrazione();
            if (PtrLavoro.ManoOperaComeLibrettoMisure)
            {
                PtrRegistrazione = new RegistrazioneManoOperaComeLM(PtrLavoro);
            }
            else
            {
                PtrRegistrazione = new RegistrazioneManoOperaStandard(PtrLavoro);
            }
            PtrRegistrazione.CaricaRegistrazioneSoloDTG(row);
        }

        public override void AggiornaAumentoRibassoAsta(double auRibAsta, bool vociContab)
        {
            // When AumentoRibassoAstaMOpera is off, the call returns without any change.
            if (PtrLavoro.AumentoRibassoAstaMOpera)
            {
                base.AggiornaAumentoRibassoAsta(auRibAsta, vociContab);
            }
        }

    }
}
