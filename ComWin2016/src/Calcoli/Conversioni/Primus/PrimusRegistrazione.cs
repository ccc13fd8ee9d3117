/*
 * Holds one measured entry read from a Primus file: its general data record and the list of its
 * measurement lines.
 */
using System.Collections.Generic;
using ComWin2016.Calcoli.FilesComWin;

namespace ComWin2016.Calcoli.Conversioni.Primus
{
    internal class PrimusRegistrazione
    {
        private DatiFileCreg _dtg;
        private List<DatiFileCdes> _vectMisure;
        public DatiFileCreg DatiGenerali
        {
            get { return _dtg; }
            set { _dtg = value; }
        }
        public List<DatiFileCdes> VettoreMisure
        {
            get { return _vectMisure; }
            set { _vectMisure = value; }
        }
        /// <summary>
        /// Init sets both references to null, then Alloca gives each a new empty object, so a new
        /// instance starts with non-null DatiGenerali and VettoreMisure.
        /// </summary>
        public PrimusRegistrazione()
        {
            Init();
            Alloca();
        }
        private void Init()
        {
            DatiGenerali = null;
            VettoreMisure = null;
        }
        private void Alloca()
        {
            DatiGenerali = new DatiFileCreg();
            VettoreMisure = new List<DatiFileCdes>();
        }
    }
}
