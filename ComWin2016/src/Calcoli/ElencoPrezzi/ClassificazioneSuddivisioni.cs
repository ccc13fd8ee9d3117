using System;

namespace ComWin2016.Calcoli.ElencoPrezzi
{
    /// <summary>
    /// Turns subdivision numbers into labels. They are shown as numbers, or as letters when
    /// ClassificazioneNumerica is false, which is the default.
    /// </summary>
    internal class ClassificazioneSuddivisioni
    {
        // ==========================================
        // PROPRIETÀ PUBBLICHE
        // ==========================================

        /// <summary>
        /// Se tNum è true il tipo di suddivisione è numerico
        /// </summary>
        private bool _tNum;
        public bool ClassificazioneNumerica
        {
            get { return _tNum; }
            set { _tNum = value; }
        }

        /// <summary>
        /// Descrizione della prima suddivisione
        /// </summary>
        private string _dSudd1;
        public string DescrizioneSudd1
        {
            get { return _dSudd1; }
            set { _dSudd1 = value; }
        }

        /// <summary>
        /// Descrizione della seconda suddivisione
        /// </summary>
        private string _dSudd2;
        public string DescrizioneSudd2
        {
            get { return _dSudd2; }
            set { _dSudd2 = value; }
        }


        // ==========================================
        // COSTRUTTORI
        // ==========================================

        /// <summary>
        /// Inizializza i dati
        /// </summary>
        public ClassificazioneSuddivisioni()
        {
            Init();
        }


        // ==========================================
        // FUNZIONI PRIVATE
        // ==========================================

        /// <summary>
        /// Inizializza i dati
        /// </summary>
        private void Init()
        {
            ClassificazioneNumerica = false;
            DescrizioneSudd1 = "";
            DescrizioneSudd2 = "";
        }

        /// <summary>
        /// Traduce in una descrizione la suddivisione che gli viene passata
        /// </summary>
        /// <param name="sudd">numero della suddivisione</param>
        /// <returns></returns>
        private string Converti(int sudd)
        {
            string d;
            if (ClassificazioneNumerica)
            {
                d = sudd.ToString();
            }
            else
            {
                // 96 is the code just before 'a', so 1 gives "a" and 26 gives "z", the reverse of
                // the letter reading in ClasseArticolo. Values outside 1 to 26 give characters
                // that are not letters.
                d = Convert.ToChar((96 + sudd)).ToString();
            }
            return d;
        }


        // ==========================================
        // FUNZIONI PUBBLICHE
        // ==========================================

        /// <summary>
        /// Restituisce la descrizione della prima suddivisione
        /// </summary>
        /// <param name="sudd">numero della suddivisione</param>
        /// <returns></returns>
        public string GetPrimaSuddivisione(int sudd)
        {
            // The label is also stored in DescrizioneSudd1, so that property holds the last one
            // produced.
            DescrizioneSudd1 = Converti(sudd);
            return DescrizioneSudd1;
        }

        /// <summary>
        /// Restituisce la descrizione della seconda suddivisione
        /// </summary>
        /// <param name="sudd">numero della suddivisione</param>
        /// <returns></returns>
        public string GetSecondaSuddivisione(int sudd)
        {
            DescrizioneSudd2 = Converti(sudd);
            return DescrizioneSudd2;
        }

        /// <summary>
        /// Restituisce una descrizione delle suddivisioni passate al metodo
        /// </summary>
        /// <param name="sudd1">numero della prima suddivisione</param>
        /// <param name="sudd2">numero della seconda suddivisione</param>
        /// <returns></returns>
        public string GetSuddivisione(int sudd1, int sudd2)
        {
            string s = GetPrimaSuddivisione(sudd1);
            // A second subdivision of 0 means none, so nothing is appended and DescrizioneSudd2
            // keeps its previous value. In numeric mode (3, 2) gives "3-2"; with letters it gives
            // "cb".
            if (ClassificazioneNumerica && sudd2 != 0)
            {
                s += "-";
            }
            if (sudd2 != 0)
            {
                s += GetSecondaSuddivisione(sudd2);
            }
            return s;
        }


    }
}
