/*
 * Validates a "class" code string. It accepts only ASCII letters, digits and the separators '.',
 * '/' and '-'. The dot-separated groups must number at most eight and be one to four characters
 * each, and no two separators may stand side by side. IsClasseCorretta is the only public entry
 * point, and the limits come from fields that the constructor sets through Init.
 */
using System;

namespace ComWin2016.GestoreDialoghi.Utility
{
    class VerificaInputClasse
    {
        /// <summary>
        /// Maximum characters allowed in one group, set to 4 in Init.
        /// </summary>
        int iNumChar;
        /// <summary>
        /// Maximum number of groups, set to 8 in Init.
        /// </summary>
        int iMaxGroup;

        public VerificaInputClasse()
        {
            Init();
        }

        void Init()
        {
            //campo semplice
            iNumChar = 4;
            iMaxGroup = 8;
        }

        /// <summary>
        /// Returns false at the first group that is empty (as from a leading, trailing or doubled
        /// '.') or longer than iNumChar, so "AB.12345" fails on its five-character second group.
        /// </summary>
        private bool VerificaLunghezzaGruppo(string[] s)
        {
            foreach(string d in s)
            {
                if (d.Length == 0 || d.Length > iNumChar)
                {
                    return false;
                }
            }
            return true;
        }

        private bool Doppio(string s,string c)
        {
            if (s.IndexOf(c) != -1)
            {
                return true;
            }
            return false;
        }

        public bool IsClasseCorretta(string cl)
        {
            bool valore = false;
            if (!(string.IsNullOrEmpty(cl)))
            {
                int i;
                int nk = 0;
                for (i = 0; i < cl.Length; i++)
                {
                    // Flags any character outside ASCII 0-9, A-Z, a-z and the three separators;
                    // the loop keeps scanning, but the flag alone makes the result false.
                    if ((cl[i] < '0' || cl[i] > '9') && (cl[i] < 'A' || cl[i] > 'Z') && (cl[i] < 'a' || cl[i] > 'z') &&
                        !(cl[i] == '.' || cl[i] == '/' || cl[i] == '-'))
                    {
                        nk = 1;
                    }
                }
                if (nk == 0)
                {
                    // tokenizzo 3 volte
                    string[] elencoClasse = cl.Split('.');
                    string[] elencoClasseSuddivisaCorrezione = cl.Split('/');
                    string[] elencoClasseSuddivisaDifferenza = cl.Split('-');

                    if (elencoClasse.Length != 0)
                    {
                        // These groups are split on '.' only, so '/' and '-' count toward a
                        // group's length: "AB.12/3" gives "AB" and "12/3", both within four
                        // characters.
                        if (elencoClasse.Length <= iMaxGroup)
                        {
                            valore = VerificaLunghezzaGruppo(elencoClasse);
                        }
                    }
                    else if (elencoClasseSuddivisaCorrezione.Length != 0)
                    {
                        if (elencoClasseSuddivisaCorrezione.Length <= iMaxGroup)
                        {
                            valore = VerificaLunghezzaGruppo(elencoClasseSuddivisaCorrezione);
                        }
                    }
                    else if (elencoClasseSuddivisaDifferenza.Length != 0 && elencoClasseSuddivisaDifferenza.Length <= iMaxGroup)
                    {
                        valore = VerificaLunghezzaGruppo(elencoClasseSuddivisaDifferenza);
                    }
                }
            }
            // verifico altri cadi
            if (valore)
            {
                // Rejects adjacent separators, so "A.-B" fails even though its groups passed the
                // length check.
                if (Doppio(cl, "..") || Doppio(cl, ".-") || Doppio(cl, "./") || Doppio(cl, "--") ||
                Doppio(cl, "-.") || Doppio(cl, "-/") || Doppio(cl, "//") || Doppio(cl, "/.") ||
                Doppio(cl, "/-"))
                {
                    valore = false;
                }
            }
            return valore;
        }
    }
}
