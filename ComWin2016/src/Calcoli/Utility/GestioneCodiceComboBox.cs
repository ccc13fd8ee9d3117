/*
 * Finds the position of a code among a combo box's items, in the same way for a DevExpress
 * ComboBoxEdit and for a WPF ComboBox.
 */
using System;
using DevExpress.Xpf.Editors;
using System.Windows.Controls;


namespace ComWin2016.Calcoli.Utility
{
    class GestioneCodiceComboBox
    {
        public int GetCodice(ComboBoxEdit cmb, string cod)
        {
            int ptrSel = -1;
            int i = -1;

            foreach (string s in cmb.Items)
            {
                i++;
                // Substring match, not prefix: the first item containing cod anywhere wins, and -1
                // comes back when none does.
                if (s.IndexOf(cod) != -1)
                {
                    ptrSel = i;
                    break;
                }
            }
            return ptrSel;
        }

        public int GetCodice(ComboBox cmb, string cod)
        {
            int ptrSel = -1;
            int i = -1;

            foreach (string s in cmb.Items)
            {
                i++;
                if (s.IndexOf(cod) != -1)
                {
                    ptrSel = i;
                    break;
                }
            }
            return ptrSel;
        }
    }
}
