/*
 * Reports whether the text contains the RTF header {\rtf1 anywhere, using a plain substring
 * search; a null string throws.
 */
using System;

using System.Windows;


using ComWin2016.Calcoli.Gestione;

using ComWin2016.Calcoli.Stampe.Virtuale;

using DevExpress.Xpf.Core;

namespace ComWin2016.GestoreDialoghi.Utility
{
    class UtilityDialoghi
    {

        static internal bool IsTestoRtf(string txt)
        {
            if (txt.IndexOf("{\\rtf1") == -1)
            {
                return false;
            }
            else
                return true;

        }
    }
}
