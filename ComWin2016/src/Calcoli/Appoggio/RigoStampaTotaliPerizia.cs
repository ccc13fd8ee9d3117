/*
 * Keeps the descriptions, amounts and total-row numbers of a report totals row in three lists of
 * eleven entries each. The properties read and write fixed indices: descriptions at 0 and 1,
 * amounts and row numbers at 0 to 3. MakeZero resets every entry to blank or zero.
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
    class RigoStampaTotaliPerizia
    {
        List<string> _d;
        List<double> _i;
        List<int> _rTot;
        #region "prop"

        public string  Descrizione1{get{return _d[ 0 ];} set { _d[0] = value; }}
        public string Descrizione2 { get { return _d[1]; } set { _d[1] = value; } }

        public double Importo1{get{return _i[ 0 ];} set { _i[0] = value; }}
        public double Importo2 { get { return _i[1]; } set { _i[1] = value; } }
        public double Importo3 { get { return _i[2]; } set { _i[2] = value; } }
        public double Importo4 { get { return _i[3]; } set { _i[3] = value; } }

        public int RigoTotale1{get{return _rTot[ 0 ];} set { _rTot[0] = value; }}
        public int RigoTotale2 { get { return _rTot[1]; } set { _rTot[1] = value; } }
        public int RigoTotale3 { get { return _rTot[2]; } set { _rTot[2] = value; } }
        public int RigoTotale4 { get { return _rTot[3]; } set { _rTot[3] = value; } }


        #endregion

        /// <summary>
        /// Alloca must run before Init, because Init clears and refills the lists and Clear on a
        /// null list throws a NullReferenceException.
        /// </summary>
        public RigoStampaTotaliPerizia() { Alloca(); Init(); }
        void Init()
        {
            // Clearing first keeps each list at exactly eleven entries when MakeZero calls this
            // again; without it the lists would grow by eleven on each call.
            _d.Clear();
            _i.Clear();
            _rTot.Clear();

            for (int n = 0; n <= 10; n++)
            {
                _d.Add("");
                _i.Add(0);
                _rTot.Add(0);
            }
        }
        void Alloca()
        {
            _d = new List<string>();
            _i = new List<double>();
            _rTot = new List<int>();
        }
        public void MakeZero() { Init(); }


    }
}
