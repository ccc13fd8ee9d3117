using System;
using System.Collections.Generic;

namespace ComWin2016.Calcoli.ElencoPrezzi
{
    /// <summary>
    /// Holds an item class in both the short dotted form (e.g. "12.3") and the long form of
    /// right-aligned four-character blocks (e.g. "  12   3"), plus its subdivision numbers. Assign
    /// keeps the two forms in step; setting ClasseLunga or ClasseCorta directly does not.
    /// </summary>
    internal class ClasseArticolo
    {
        // ==========================================
        // PROPRIETÀ PUBLICHE
        // ==========================================

        /// <summary>
        /// Classe articolo lunga (dove i livelli sono suddivisi da 4 caratteri lunghi)
        /// </summary>
        private string clsLunga;
        public string ClasseLunga
        {
            get { return clsLunga; }
            set { clsLunga = value; }
        }

        /// <summary>
        /// Classe articolo corta (dove i livelli sono suddivisi da caratteri di lunghezza variabile)
        /// </summary>
        private string clsCorta;
        public string ClasseCorta
        {
            get { return clsCorta; }
            set { clsCorta = value; }
        }

        /// <summary>
        /// Classificazione presente nel db prima della modifica : utilizzato per Aggiorna articoli
        /// </summary>
        private string clsVecchia;
        public string ClasseVecchia
        {
            get { return clsVecchia; }
            set { clsVecchia = value; }
        }

        /// <summary>
        /// Prima suddivisione di questa classe di articolo
        /// </summary>
        private int primaSudd;
        public int PrimaSuddivisione
        {
            get { return primaSudd; }
            set { primaSudd = value; }
        }

        /// <summary>
        /// Seconda suddivisione di questa classe di articolo
        /// </summary>
        private int secondaSudd;
        public int SecondaSuddivisione
        {
            get { return secondaSudd; }
            set { secondaSudd = value; }
        }

        /// <summary>
        /// Prima suddivisione della classe di questo articolo PRIMA delle modifiche
        /// </summary>
        private int primaSuddVecchia;
        public int PrimaSuddivisioneVecchia
        {
            get { return primaSuddVecchia; }
            set { primaSuddVecchia = value; }
        }

        /// <summary>
        /// Seconda suddivisione di questa classe di articolo PRIMA delle modifiche
        /// </summary>
        private int secondaSuddVecchia;
        public int SecondaSuddivisioneVecchia
        {
            get { return secondaSuddVecchia; }
            set { secondaSuddVecchia = value; }
        }

        /// <summary>
        /// Classe Lunga + numero suddivisione
        /// Utilizzata dai report di riclassificazione per mostrare la suddivisione
        /// </summary>
        public string ClasseLungaConSuddivisione
        {
            get
            {
                if (!string.IsNullOrEmpty(ClasseLunga))
                {
                    // Only the first subdivision is appended. "  12   3" with 2 gives "  12
                    // 3..2", the same ".." form that Assign reads back.
                    return ClasseLunga + ".." + PrimaSuddivisione.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Classe Corta + numero suddivisione
        /// Utilizzata dai report di riclassificazione per mostrare la suddivisione
        /// </summary>
        public string ClasseCortaConSuddivisione
        {
            get
            {
                if (!string.IsNullOrEmpty(ClasseCorta))
                {
                    // "12.3" with 2 gives "12.3..2", which Assign turns back into the same class
                    // and subdivision.
                    return ClasseCorta + ".." + PrimaSuddivisione.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Classificazione lunga + numero di spazi per arrivare a 40 caratteri + numero suddivisione
        /// Questa proprietà viene utilizzata nell'esportazione dell'elenco prezzi per fini di query
        /// </summary>
        public string ClasseLungaConSuddivisioneQuery
        {
            get
            {
                string s = "                                        ";      // 40 spazi
                // Pads to 40 characters so ".." always sits at the same position for classes up to
                // 40 long. An 8-character class gets 32 spaces, and longer classes get no padding.
                if (ClasseLunga.Length < 40)
                {
                    s = s.Substring(0, 40 - ClasseLunga.Length);
                }
                else
                {
                    s = "";
                }
                // An empty class yields "" even though the padding was already computed.
                if (!string.IsNullOrEmpty(ClasseLunga))
                {
                    return ClasseLunga + s + ".." + PrimaSuddivisione.ToString();
                }
                return "";
            }
        }


        // ==========================================
        // COSTRUTTORI
        // ==========================================

        /// <summary>
        /// Inizializza i dati
        /// </summary>
        public ClasseArticolo()
        {
            Init();
        }

        /// <summary>
        /// Inizializza i dati
        /// </summary>
        /// <param name="cls">Classe di un articolo</param>
        public ClasseArticolo(string cls)
        {
            Init();
            Assign(cls);
        }


        // ==========================================
        // FUNZIONI PRIVATE
        // ==========================================

        /// <summary>
        /// Inizializza i dati
        /// </summary>
        private void Init()
        {
            ClasseLunga = "";
            ClasseCorta = "";
            ClasseVecchia = "";
            PrimaSuddivisione = 0;
            SecondaSuddivisione = 0;
            PrimaSuddivisioneVecchia = 0;
            SecondaSuddivisioneVecchia = 0;
        }

        /// <summary>
        /// Cambia i carattere / carattere - o trattino in .
        /// </summary>
        /// <param name="cl">Classe dove il separatore è lo spazio</param>
        /// <returns></returns>
        string CambiaSeparatori(string cl)
        {
            // Every separator becomes '.', so later steps split and look for ".." on one character
            // only. Two adjacent separators of any kind, such as "-/", therefore also mark a
            // subdivision.
            return cl.Replace('-', '.').Replace('/', '.').Replace('-', '.');
        }

        /// <summary>
        /// Individua il numero della suddivisione di un articolo
        /// </summary>
        /// <param name="ns">Stringa di numero suddivisione di un articolo</param>
        /// <returns>numero individuato</returns>
        int NumeroSuddivisione(string ns)
        {
            // '`' and '@' are the characters just before 'a' and 'A', so 'a' or 'A' gives 1 and
            // 'b' or 'B' gives 2. Only the first character is tested, and ns must not be empty.
            if (ns[0] > '`')
            {
                // si tratta di una lettere minuscola
                return ns[0] - '`';
            }
            // Characters below '@', digits included, skip both tests and the whole string is
            // parsed: "12" gives 12, and text that is not a number throws.
            if (ns[0] > '@')
            {
                // si tratta di una lettera maiuscola
                return ns[0] - '@';
            }

            // in tutti gli altri casi impostiamo il numero digitato
            return Convert.ToInt32(ns);
        }


        // ==========================================
        // FUNZIONI PUBBLICHE
        // ==========================================


        /// <summary>
        /// Inizializza i dati
        /// </summary>
        public void MakeZero()
        {
            Init();
        }

        /// <summary>
        /// Separa la classe di un articolo dalla sua suddivisione
        /// </summary>
        /// <param name="cl">Classe di un articolo</param>
        public void Assign(string cl, int nSudd1, int nSudd2)
        {
            // Inizializza
            Init();

            // verifichiamo se l'articolo ha qualcosa nelle espressioni
            if (!string.IsNullOrEmpty(cl))
            {
                // prepara
                string cwork = CambiaSeparatori(cl);

                // verifica se vi sono suddivisioni
                if (cwork.IndexOf("..") != -1)
                {
                    // A number after ".." overrides nSudd1, so "12.3..4" sets 4. The text after
                    // ".." must parse as an integer or Convert throws.
                    nSudd1 = Convert.ToInt32(cwork.Substring(cwork.IndexOf("..") + 2));
                    // From here on only the part before ".." is treated as the class.
                    cwork = cwork.Substring(0, cwork.IndexOf(".."));
                }

                // prima di tutto dobbiamo scoprire se si tratta di una classe corta o di una classe lunga
                string[] v = cwork.Split(new char[] { '.' });
                // The long form starts with a space because its blocks are right-aligned. Any dot,
                // or a first character that is not a space, means the short form.
                if (v.Length > 1 || (v.Length == 1 && v[0][0] != ' '))
                {
                    // si tratta di una classificazione corta. la linea sarà pari alla somma dei gruppi da 4 caratteri
                    ClasseCorta = cwork.Trim();
                    ClasseLunga = "";
                    foreach (string p in v)
                    {
                        // Each level is right-aligned in four characters, so "12.3" becomes "  12
                        // 3". PadLeft never truncates, so a level longer than four shifts the
                        // later blocks; IsClasseCorretta rejects such classes.
                        ClasseLunga += p.PadLeft(4, ' ');
                    }
                }
                else
                {
                    // si tratta di una classificazione lunga
                    ClasseLunga = cwork;

                    // popoliamo la classe corta
                    List<string> vc = new List<string>();
                    string s = cwork;

                    // Cuts the long form into four-character blocks. A last block shorter than
                    // four, from a length that is not a multiple of four, is kept as it is.
                    do
                    {
                        if (s.Length <= 4)
                        {
                            vc.Add(s);
                            break;
                        }
                        vc.Add(s.Substring(0, 4).Trim());
                        s = s.Substring(4);
                        if (s.Length <= 4)
                        {
                            vc.Add(s.Trim());
                            s = "";
                        }
                    }
                    while (s.Length > 4);

                    ClasseCorta = "";
                    foreach (string clc in vc)
                    {
                        // Blank blocks are dropped, so an empty level in the long form does not
                        // appear in the short form.
                        if (clc.Trim().Length != 0)
                        {
                            ClasseCorta = ClasseCorta + clc.Trim() + ".";
                        }
                    }
                    // Removes the dot added after the last kept block.
                    ClasseCorta = ClasseCorta.Substring(0, ClasseCorta.Length - 1);
                }
                // Subdivisions are set only for a non-empty class; for an empty one they stay 0
                // whatever was passed. Init at the start also cleared ClasseVecchia and the old
                // subdivisions.
                PrimaSuddivisione = nSudd1;
                SecondaSuddivisione = nSudd2;
            }
        }

        /// <summary>
        /// Separa la classe di un articolo dalla sua suddivisione
        /// </summary>
        /// <param name="cl">Classe di un articolo</param>
        public void Assign(string cl)
        {
            // assume i valori
            Assign(cl, 0, 0);
        }


        /// <summary>
        /// Verifica se la classificazione è corretta : nessuna linea può essere più lunga di 4 caratteri
        /// </summary>
        /// <param name="cl">Classificazione di un articolo</param>
        /// <returns>true se la classificazione è corretta</returns>
        public bool IsClasseCorretta(string cl)
        {
            // A null or empty class counts as correct.
            if (!string.IsNullOrEmpty(cl))
            {
                // prepara
                string cwork = CambiaSeparatori(cl);

                // verifica
                string[] s = cwork.Split(new char[] { '.' });
                // The number after ".." is checked like any other level. A long-form class has no
                // dots, so it is one piece and fails once it passes four characters.
                foreach (string t in s)
                {
                    if (t.Length > 4)
                    {
                        return false;
                    }
                }
            }
            return true;
        }



    }
}
