/*
 * Holds a code with two parallel string lists of variable names and their descriptions. The list
 * properties have no setters, so the lists created in the constructor stay with the object for its
 * lifetime. Only their contents change, through MakeZero and AssegnaDatiNullivettore.
 */
using System.Collections.Generic;

namespace ComWin2016.Files.ABase
{
    class DatiFileFormulePrecalcolate02
    {
        private string _codice;
        private List<string> _nomeVariabile;
        private List<string> _descrizioneVariabile;
        public string Codice
        {
            get { return _codice; }
            set { _codice = value; }
        }
        public List<string> NomeVariabile
        {
            get { return _nomeVariabile; }
        }
        public List<string> DescrizioneVariabile
        {
            get { return _descrizioneVariabile; }
        }
        public DatiFileFormulePrecalcolate02()
        {
            Init();
            Alloca();
        }
        private void Init()
        {
            _codice = "";
            _nomeVariabile = null;
            _descrizioneVariabile = null;
        }
        private void Alloca()
        {
            _nomeVariabile = new List<string>();
            _descrizioneVariabile = new List<string>();
        }
        public void MakeZero()
        {
            Codice = "";
            NomeVariabile.Clear();
            DescrizioneVariabile.Clear();
        }
        /// <summary>
        /// Appends 12 empty name and description pairs after whatever is already there. It does not
        /// clear first, so two calls in a row leave 24 entries.
        /// </summary>
        public void AssegnaDatiNullivettore()
        {
            for (int i = 1; i <= 12; i++)
            {
                NomeVariabile.Add("");
                DescrizioneVariabile.Add("");
            }
        }

    }
}
