/*
 * Carries the data for creating a new job: its name, its folder path, and the names to copy
 * partitions and categories from. Both constructors run Init, so every field starts as an empty
 * string; the copying constructor then overwrites all four values from another instance.
 */
using System.Windows;
using System.Windows.Controls;


namespace ComWin2016.Calcoli.Appoggio
{
    /// <summary>
    /// Tempo di dati neccessari alla creazione di un nuovo lavoro
    /// </summary>
    internal class DatiCreazioneNuovoLavoro
    {
        #region Property
        private string  _nLavoro;
        private string  _pthLavoro;
        private string  _cpRipa;
        private string  _cpCatego;  
        //-------------------code----------------
        internal string NomeLavoro
        {
            get { return _nLavoro;  }
            set { _nLavoro = value; }
        }
        internal string PathLavoro
        {
            get { return _pthLavoro;  }
            set { _pthLavoro = value; }
        }
        internal string NomeLavoroCompleto
        {
            // Plain concatenation with no separator added: PathLavoro "C:\Lavori\" and NomeLavoro
            // "Ponte" give "C:\Lavori\Ponte", while a path without a trailing backslash runs
            // straight into the name.
            get { return PathLavoro + NomeLavoro;  }
        }
        internal string CopiaRipartizioniDa
        {
            get { return _cpRipa;  }
            set { _cpRipa = value; }
        }
        internal string CopiaCategorieDa
        {
            get { return _cpCatego;  }
            set { _cpCatego = value; }
        }

        #endregion

        #region Constructor
        //------------
        internal DatiCreazioneNuovoLavoro()
        {
            Init();
        }
        //------------
        internal DatiCreazioneNuovoLavoro(DatiCreazioneNuovoLavoro d)
        {
            Init();
            // Copies the four stored values one by one; passing null throws
            // NullReferenceException.
            Assign(d);
        }

        #endregion

        #region Metodi Privati
        private void Init()
        {
            // Chained assignment sets all four to the empty string, so none starts as null.
            NomeLavoro = PathLavoro = CopiaRipartizioniDa = CopiaCategorieDa = "";
        }
        //----------
        private void Assign(DatiCreazioneNuovoLavoro d)
        {
            NomeLavoro          = d.NomeLavoro;  
            PathLavoro          = d.PathLavoro;  
            CopiaRipartizioniDa = d.CopiaRipartizioniDa;
            CopiaCategorieDa    = d.CopiaCategorieDa;
        }

        #endregion
    }

}
