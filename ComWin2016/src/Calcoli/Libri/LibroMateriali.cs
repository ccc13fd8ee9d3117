/*
 * Each load replaces the current entry with a new RegistrazioneMateriali built on the same job,
 * whether the entry comes from a search query or from a grid row.
 */
using ComWin2016.Calcoli.Gestione;
using ComWin2016.GestoreDialoghi.Libri;
using System.Data;

namespace ComWin2016.Calcoli.Libri
{
    /// <summary>
    /// Loads entries through RegistrazioneMateriali, so they are saved under the materials book type.
    /// </summary>
    class LibroMateriali : LibroLibrettoMisure
    {
        public LibroMateriali(Lavoro ptr) : base(ptr)
        {
            Init();
        }

        private void Init()
        {
            // Runs after the base constructor, so this book type replaces any value the base set.
            TipoLibretto = TipoLibro.MATERIALI;
        }

        public override bool CaricaRegistrazione(DatiRicercaRegistrazione dtQryReg)
        {
            DeAllocaRegistrazione();
            PtrRegistrazione = new RegistrazioneMateriali(PtrLavoro);
            // A failed lookup comes back as false, while the new entry still stays attached.
            return PtrRegistrazione.CaricaRegistrazione(dtQryReg); 
        }

        public override void CaricaRegistrazioneSoloDTG(DataRow row)
        {
            DeAllocaRegistrazione();
            PtrRegistrazione = new RegistrazioneMateriali(PtrLavoro);
            // Unlike the query load, this reports no result to the caller.
            PtrRegistrazione.CaricaRegistrazioneSoloDTG(row);
        }
    }
}
