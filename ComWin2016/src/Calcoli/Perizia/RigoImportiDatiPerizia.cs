/*
 * Holds one row of perizia amounts: a description and four amounts for the act of submission, new
 * funding, and safety costs before and after the change. Azzera restores the default description
 * and zero amounts, and GetDataPerizia reads a date back out of the description's last word.
 */
using System;

using ElreDex.Date;

using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.FilesComWin;

namespace ComWin2016.Calcoli.Perizia
{
    class RigoImportiDatiPerizia
    {
        private string _descr;
        private double _iAttoSottomissione;
        private double _iNuovoStanziamento;
        private double _iSicurezzaOrigine;
        private double _iSicurezzaModificato;

        public string Descrizione
        {
            get { return _descr; }
            set { _descr = value; }
        }

        public double ImportoAttoSottomissione
        {
            get { return _iAttoSottomissione; }
            set { _iAttoSottomissione = value; }
        }

        public double ImportoNuovoStanziamento
        {
            get { return _iNuovoStanziamento; }
            set { _iNuovoStanziamento = value; }
        }

        public double ImportoSicurezzaOrigine
        {
            get { return _iSicurezzaOrigine; }
            set { _iSicurezzaOrigine = value; }
        }

        public double ImportoSicurezzaModificato
        {
            get { return _iSicurezzaModificato; }
            set { _iSicurezzaModificato = value; }
        }

        public RigoImportiDatiPerizia()
        {
            Init();
        }

        public void Init()
        {
            Azzera();
        }

        /// <summary>
        /// The default description ends in spaces, so GetDataPerizia finds no date in it and
        /// returns an empty TsCsDate.
        /// </summary>
        public void Azzera()
        {
            Descrizione = "Perizia in data  ";
            ImportoAttoSottomissione = 0.0;
            ImportoNuovoStanziamento = 0.0;
            ImportoSicurezzaOrigine = 0.0;
            ImportoSicurezzaModificato = 0.0;
        }
        
        public void AssegnaDatiPerizie(string descr, double impoAtto, double impoSt, double impoSicuOri, double impoSicuModi)
        {
            Descrizione = descr;
            ImportoAttoSottomissione = impoAtto;
            ImportoNuovoStanziamento = impoSt;
            ImportoSicurezzaOrigine = impoSicuOri;
            ImportoSicurezzaModificato = impoSicuModi;
        }

        /// <summary>
        /// Splits the description on single spaces and takes the last token. The token is parsed as
        /// a date only if it contains a slash or a dot; otherwise the default TsCsDate is returned.
        /// A description ending with a space has an empty last token and gets the default.
        /// </summary>
        public ElreDex.Date.TsCsDate GetDataPerizia()
        {
            string[] strToken = Descrizione.Split(' ');
            if(strToken[strToken.Length-1].IndexOf('/')!=-1 || strToken[strToken.Length-1].IndexOf('.')!=-1)
                return new ElreDex.Date.TsCsDate(strToken[strToken.Length-1]);

            return new TsCsDate();
        }
    }
}
