/*
 * Keeps the measurement book's display totals and changes only the registration class. Each load
 * releases the current registration, fills a new RegistrazioneMezziOpera and returns that load's
 * result.
 */
using ComWin2016.Calcoli.Gestione;
using ComWin2016.GestoreDialoghi.Libri;
using System.Data;

namespace ComWin2016.Calcoli.Libri
{
    class LibroMezziOpera : LibroLibrettoMisure
    {
        public LibroMezziOpera(Lavoro ptr) : base(ptr)
        {
            Init();
        }

        private void Init()
        {
            TipoLibretto = TipoLibro.MEZZIOPERA;
        }

        public override bool CaricaRegistrazione(DatiRicercaRegistrazione dtQryReg)
        {
            // The earlier registration is released even if the following load returns false.
            DeAllocaRegistrazione();
            PtrRegistrazione = new RegistrazioneMezziOpera(PtrLavoro);
            return PtrRegistrazione.CaricaRegistrazione(dtQryReg); 
        }

        public override void CaricaRegistrazioneSoloDTG(DataRow row)
        {
            DeAllocaRegistrazione();
            PtrRegistrazione = new RegistrazioneMezziOpera(PtrLavoro);
            PtrRegistrazione.CaricaRegistrazioneSoloDTG(row);
        }
    }
}
