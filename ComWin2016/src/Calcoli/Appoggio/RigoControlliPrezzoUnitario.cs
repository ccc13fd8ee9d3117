/*
 * Binds one row of price editors to a PrezzoArticolo. Two eight-slot lists hold the row's borders
 * and text editors, and slot 0 is never assigned, so it stays null. AssegnaBorder and
 * AssegnaTextEdit must run before SetDatiPrezzi or GetDatiPrezzi, because those read or write text
 * slots 1 to 7 directly and throw a NullReferenceException on any slot still null. SetDatiPrezzi
 * shows the article's values as text, GetDatiPrezzi parses the text back into the same article,
 * and AzzeraValori sets the row to zero.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;

using TsLibreriaGenericaCSharp.ConversioneValori;

using ComWin2016.Calcoli.ElencoPrezzi;

namespace ComWin2016.Calcoli.Appoggio
{
    class RigoControlliPrezzoUnitario : ConvertiStringheAndNumeri
    {
        List<Border> _vectBorder;
        List<TextEdit> _vectTextEdit;

        #region "prop"
        internal List<Border> ColonnaBorder
        {
            get { return _vectBorder; }
            set { _vectBorder = value; }
        }

        internal List<TextEdit> ColonnaTextEdit
        {
            get { return _vectTextEdit; }
            set { _vectTextEdit = value; }
        }
        #endregion

        internal RigoControlliPrezzoUnitario()
        {
            Init();
            Alloca();
        }
        void Init()
        {
            _vectBorder = null;
            _vectTextEdit = null;
        }
        /// <summary>
        /// Fills both lists with eight nulls, at indices 0 to 7, so the Assegna methods can write
        /// by index; assigning into an empty list would throw ArgumentOutOfRangeException.
        /// </summary>
        void Alloca()
        {
            _vectBorder = new List<Border>();
            _vectTextEdit = new List<TextEdit>();

            for (int n = 0; n <= 7; n++)
            {
                _vectBorder.Add(null);
                _vectTextEdit.Add(null);
            }
        }

        /// <summary>
        /// Border slots 1, 2 and 7 are set to null, so only the four safety and labour columns get
        /// a border.
        /// </summary>
        internal void AssegnaBorder(Border brdPercSicu, Border brdPrzSicu, Border brdPercMOpera, Border brdPrzMOpera)
        {
            ColonnaBorder[1] = null;
            ColonnaBorder[2] = null;
            ColonnaBorder[3] = brdPercSicu;
            ColonnaBorder[4] = brdPrzSicu;
            ColonnaBorder[5] = brdPercMOpera;
            ColonnaBorder[6] = brdPrzMOpera;
            ColonnaBorder[7] = null;
        }

        internal void AssegnaTextEdit(TextEdit przLavo, TextEdit percSicu, TextEdit przSicu, TextEdit percMOpera, TextEdit przMOpera, TextEdit przTot, TextEdit decPrz)
        {
            ColonnaTextEdit[1] = przLavo;
            ColonnaTextEdit[2] = percSicu;
            ColonnaTextEdit[3] = przSicu;
            ColonnaTextEdit[4] = percMOpera;
            ColonnaTextEdit[5] = przMOpera;
            ColonnaTextEdit[6] = przTot;
            ColonnaTextEdit[7] = decPrz;
        }

        internal void SetDatiPrezzi(PrezzoArticolo ptr)
        {
            ColonnaTextEdit[1].Text = DoubleToStringa(ptr.PrezzoNetto);
            ColonnaTextEdit[2].Text = DoubleToStringa(ptr.PercentualeSicurezza);
            ColonnaTextEdit[3].Text = DoubleToStringa(ptr.PrezzoSicurezza);
            ColonnaTextEdit[4].Text = DoubleToStringa(ptr.PercentualeManoOpera);
            ColonnaTextEdit[5].Text = DoubleToStringa(ptr.PrezzoManoOpera);
            ColonnaTextEdit[6].Text = DoubleToStringa(ptr.PrezzoTotale);
            // The integer decimals count is cast to double so it goes through the same
            // number-to-text conversion as the prices.
            ColonnaTextEdit[7].Text = DoubleToStringa((double)ptr.DecimaliValuta);
        }

        internal void GetDatiPrezzi(PrezzoArticolo ptr)
        {
            ptr.PrezzoNetto = StringaToDouble(ColonnaTextEdit[1].Text);
            ptr.PercentualeSicurezza = StringaToDouble(ColonnaTextEdit[2].Text);
            ptr.PrezzoSicurezza = StringaToDouble(ColonnaTextEdit[3].Text);
            ptr.PercentualeManoOpera = StringaToDouble(ColonnaTextEdit[4].Text);
            ptr.PrezzoManoOpera = StringaToDouble(ColonnaTextEdit[5].Text);
            ptr.PrezzoTotale = StringaToDouble(ColonnaTextEdit[6].Text);
            // Convert.ToInt32 throws FormatException unless the text is a whole number: "2" gives
            // 2, but "2,5" throws. Null text gives 0.
            ptr.DecimaliValuta = Convert.ToInt32(ColonnaTextEdit[7].Text);
        }

        internal void AzzeraValori()
        {
            // Skips null slots, such as slot 0 and any not yet assigned, so this can run before
            // AssegnaTextEdit without throwing.
            foreach (TextEdit te in ColonnaTextEdit)
            {
                if (te != null)
                    te.Text = "0";
            }
        }
    }
}
