/*
 * Holds the figures of a summary-notes print row in six parallel lists: a distribution code,
 * gross, net, labour and safety amounts, and an incidence percentage. The constructor gives each
 * list four entries, at indices 0 to 3, so callers can write by index at once. The properties
 * return the lists themselves, so callers change the contents in place rather than replacing the
 * lists.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;

using TsLibreriaGenericaCSharp;

using ComWin2016.Calcoli;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Files;
using ComWin2016.Files.ABase;

using System.Data.SqlClient;
using ComWin2016.Calcoli.Appoggio;

namespace ComWin2016.Calcoli.Appoggio

{
      class RigoStampaNoteRiassuntive

    {
        /// <summary>
        /// Entries at the same index across these six lists are read together, so all six must keep
        /// the same length for the indices to stay aligned.
        /// </summary>
        List<string> _cRipa;

        List<double> _iLordo;
        List<double> _iNetto;
        List<double> _iMOpera;
        List<double> _iSicu;
        List<double> _percI;

        #region "prop"
        public List<string> CodiceRipartizione
        {
            get { return _cRipa; }
        }

        public List<double> ImportoLordo
        {
            get { return _iLordo; }
        }
        public List<double> ImportoNetto
        {
            get { return _iNetto; }
        }
        public List<double> ImportoManoOpera
        {
            get { return _iMOpera; }
        }

        public List<double> ImportoSicurezza
        {
            get { return _iSicu; }
        }
        public List<double> PercentualeIncidenza
        {
            get { return _percI; }
        }
        #endregion
        public RigoStampaNoteRiassuntive()
        {
            Init();
            Alloca();
        }
        void Init()
        {
            _cRipa = null;

            _iLordo = null;
            _iNetto = null;
            _iMOpera = null;
            _iSicu = null;
            _percI = null;

        }
        void Alloca()
        {
            _cRipa = new List<string>();

            _iLordo = new List<double>();
            _iNetto = new List<double>();
            _iMOpera = new List<double>();
            _iSicu = new List<double>();
            _percI = new List<double>();

            // Each list gets four entries, an empty code or a zero amount, so index 3 is the
            // highest valid index.
            for (int n = 0; n <= 3; n++)
            {
                _cRipa.Add("");

                _iLordo.Add(0);
                _iNetto.Add(0);
                _iMOpera.Add(0);
                _iSicu.Add(0);
                _percI.Add(0);
            }
        }
        public void Assign(RigoStampaNoteRiassuntive r)
        {
        }
    }
}
