/*
 * Handles the LISTADEIFERRI book as a variant of the measurement book, creating a fresh
 * RegistrazioneFerri on each load.
 */
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Utility;
using ComWin2016.GestoreDialoghi.Libri;

namespace ComWin2016.Calcoli.Libri
{
    class LibroFerri: LibroLibrettoMisure
    {
        #region Costruttori

        public LibroFerri(Lavoro ptr) : base(ptr)
        {
            Init();
        }

        #endregion

        #region Init

        private void Init()
        {
            TipoLibretto = TipoLibro.LISTADEIFERRI;
        }

        #endregion

        #region Overrides

        public override bool CaricaRegistrazione(DatiRicercaRegistrazione dtQryReg)
        {
            DeAllocaRegistrazione();

            PtrRegistrazione = new RegistrazioneFerri(PtrLavoro);

            // The registration loads itself from dtQryReg, skipping the base loader.
            return PtrRegistrazione.CaricaRegistrazione(dtQryReg);
        }
        #endregion
    }
}
