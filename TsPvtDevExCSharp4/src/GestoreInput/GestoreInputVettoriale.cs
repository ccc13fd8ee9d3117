/*
 * Lays out an editable grid of input cells on a WPF canvas, with a numbered column on the left and
 * bold captions above, and scrolls a fixed number of visible rows over the rows of
 * BufferCol.MatriceDati. GenerateOrder adds the cells held in MatricePvt to the canvas, then
 * builds the row-number borders, then the captions, whose positions are read from those borders
 * and from the first row of cells. Display maps the window RigaIniziale..RigaFinale onto visual
 * rows and refreshes the numbers and cells. The key handlers check the active cell before moving
 * RigaAttiva and ColonnaAttiva. They scroll the window when needed, call Display, and focus the
 * next enabled cell, calling themselves again to step past disabled ones.
 */
#region " using "
using System.Collections.Generic;

using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Controls;

using DevExpress.Xpf.Core;

#endregion

namespace TsPvtDevExCSharp4.GestoreInput
{
    /// <summary>
    /// Indexing is 1-based throughout: index 0 of MatricePvt, of each of its rows and of
    /// VectColonnaProgressivo is skipped. Visual row r shows data row RigaIniziale + r - 1.
    /// </summary>
    public class GestoreInputVettoriale : GestoreInputVirtual
    {
        /// <summary>
        /// One TextBlock per visual row, kept in the same order as entries 1..n of
        /// VectColonnaProgressivo.
        /// </summary>
        private List<TextBlock> _vectLabel;
        /// <summary>
        /// Entry 0 heads the row-number column and entry k heads grid column k, so the list ends up
        /// with MatricePvt[1].Count entries.
        /// </summary>
        private List<Border> _vectCaption;


        #region " Constructor  "
        public GestoreInputVettoriale(GroupBox ptrGrpBox, Canvas ptrCanvas)
            : base(ptrGrpBox, ptrCanvas)
        {
            _vectLabel = new List<TextBlock>();
            _vectCaption = new List<Border>();
        }
        #endregion " Constructor  "


        /// <summary>
        /// Builds one silver-bordered number cell per visual row of MatricePvt and adds it to the
        /// canvas. It starts by clearing the list of borders it fills.
        /// </summary>
        private void GenerateLabel()
        {
            int i;
            double dx;
            double dy;

            VectColonnaProgressivo.Clear();
            // The null placeholder keeps VectColonnaProgressivo[i] aligned with visual row i.
            VectColonnaProgressivo.Add(null);
            for (i = 1; i < MatricePvt.Count; i++)
            {

                // The first row sits one AltezzaControllo below TopPrimaRiga, leaving room for the
                // captions. For example, with TopPrimaRiga 10, AltezzaControllo 25 and i 3, dy is
                // 10 + 25 + 50 = 85.
                dy = TopPrimaRiga + AltezzaControllo + ((i - 1) * AltezzaControllo);
                dx = Bordo;
                VectColonnaProgressivo.Add(new Border());
                Canvas.SetTop(VectColonnaProgressivo[i], dy);
                Canvas.SetLeft(VectColonnaProgressivo[i], dx);
                VectColonnaProgressivo[i].Width = LarghezzaColonnaZero;
                VectColonnaProgressivo[i].Height = AltezzaControllo;
                VectColonnaProgressivo[i].BorderThickness = new Thickness(1, 1, 1, 1);
                VectColonnaProgressivo[i].BorderBrush = Brushes.Silver;


                _vectLabel.Add(new TextBlock());
                _vectLabel[_vectLabel.Count - 1].Height = 23;
                _vectLabel[_vectLabel.Count - 1].HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                // The text starts as the visual row number; Display overwrites it with the data
                // row index.
                _vectLabel[_vectLabel.Count - 1].Text = (i).ToString();

                VectColonnaProgressivo[i].Child = _vectLabel[_vectLabel.Count - 1];

                ///Add Canvas
                PtrCanvas.Children.Add(VectColonnaProgressivo[i]);
            }
        }


        /// <summary>
        /// Needs GenerateLabel to have run first, since it reads VectColonnaProgressivo[1], and
        /// needs row 1 of MatricePvt for the column positions. Every caption is placed one
        /// AltezzaControllo above the first row, in the gap GenerateLabel left.
        /// </summary>
        private void GenerateCaption()
        {
            ///Caption colonna progressivo
            _vectCaption.Add(new Border());
            Canvas.SetTop(_vectCaption[_vectCaption.Count - 1], Canvas.GetTop(VectColonnaProgressivo[1]) - AltezzaControllo);
            Canvas.SetLeft(_vectCaption[_vectCaption.Count - 1], Canvas.GetLeft(VectColonnaProgressivo[1]));
            _vectCaption[_vectCaption.Count - 1].Width = VectColonnaProgressivo[1].Width;
            _vectCaption[_vectCaption.Count - 1].Height = AltezzaControllo;
            _vectCaption[_vectCaption.Count - 1].BorderThickness = new Thickness(1, 1, 1, 1);
            _vectCaption[_vectCaption.Count - 1].BorderBrush = Brushes.Silver;
            // Title 1 belongs to the row-number column; the fill is applied only when one is set.
            if (TitoliColonneInputVettore[1].Riempimento != null)
            {
                _vectCaption[_vectCaption.Count - 1].Background = TitoliColonneInputVettore[1].Riempimento;
            }
            TextBlock _textBlock = new TextBlock();
            _textBlock.Height = 23;
            _textBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            _textBlock.FontWeight = FontWeights.Bold;
            _textBlock.Text = TitoliColonneInputVettore[1].Titolo;

            _vectCaption[_vectCaption.Count - 1].Child = _textBlock;

            ///Add Canvas
            PtrCanvas.Children.Add(_vectCaption[_vectCaption.Count - 1]);



            ///Caption colonna da 1..
            for (int st = 1; st < MatricePvt[1].Count; st++)
            {


                _vectCaption.Add(new Border());
                Canvas.SetTop(_vectCaption[_vectCaption.Count - 1], Canvas.GetTop(VectColonnaProgressivo[1]) - AltezzaControllo);
                // Each caption takes its left edge and width from the row-1 cell of its column, so
                // headers follow the column layout.
                Canvas.SetLeft(_vectCaption[_vectCaption.Count - 1], Canvas.GetLeft(MatricePvt[1][st]));
                _vectCaption[_vectCaption.Count - 1].Width = MatricePvt[1][st].Width;
                _vectCaption[_vectCaption.Count - 1].Height = AltezzaControllo;
                ///Stile
                _vectCaption[_vectCaption.Count - 1].BorderThickness = new Thickness(1, 1, 1, 1);
                _vectCaption[_vectCaption.Count - 1].BorderBrush = Brushes.Silver;

                // Offset by one because title 1 is taken by the number column.
                // TitoliColonneInputVettore must therefore be indexable up to MatricePvt[1].Count.
                if (TitoliColonneInputVettore[st + 1].Riempimento != null)
                {
                    _vectCaption[_vectCaption.Count - 1].Background = TitoliColonneInputVettore[st + 1].Riempimento;
                }

                TextBlock _textBlock1 = new TextBlock();
                _textBlock1.Height = 23;
                _textBlock1.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                _textBlock1.FontWeight = FontWeights.Bold;
                _textBlock1.Text = TitoliColonneInputVettore[st + 1].Titolo;

                _vectCaption[_vectCaption.Count - 1].Child = _textBlock1;

                ///Add Canvas
                PtrCanvas.Children.Add(_vectCaption[_vectCaption.Count - 1]);
            }

        }

        /// <summary>
        /// Sizes the canvas to the far edge of the last column of row 1 and the bottom of the last
        /// row, plus Bordo. For example, a last column at left 300 and width 80 with Bordo 5 gives
        /// a canvas width of 385 and a group box width of 405.
        /// </summary>
        public void AdattaPannello()
        {
            PtrCanvas.Width = Canvas.GetLeft(MatricePvt[1][MatricePvt[1].Count - 1]) + MatricePvt[1][MatricePvt[1].Count - 1].Width + Bordo;
            PtrCanvas.Height = Canvas.GetTop(MatricePvt[MatricePvt.Count - 1][1]) + MatricePvt[MatricePvt.Count - 1][1].Height + Bordo;

            // The group box gets fixed extra room around the canvas: 20 in width, and 25 plus the
            // canvas top margin in height.
            PtrGroupBox.Width = PtrCanvas.Width + 20;
            PtrGroupBox.Height = PtrCanvas.Height + 25 + PtrCanvas.Margin.Top;
        }


        #region " Overridables  "
        /// <summary>
        /// The order matters. The cells go on the canvas first, then the labels, then the captions,
        /// which read the labels' and row-1 cells' positions.
        /// </summary>
        public override void GenerateOrder(bool noAdattaPannello = true)
        {
            int i;
            int p1 = 0;

            ///Matrici
            for (i = 1; i < MatricePvt.Count; i++)
            {
                p1 = p1 + 1;
                for (int j = 1; j < MatricePvt[i].Count; j++)
                {
                    PtrCanvas.Children.Add(MatricePvt[i][j]);
                }
            }

            ///Vettori
            GenerateLabel();
            GenerateCaption();

            // The panel is resized only when the flag is true, which is the default.
            if (noAdattaPannello == true)
            {
                AdattaPannello();
            }
        }


        /// <summary>
        /// Recomputes the window end from RigaIniziale and the page size, then refreshes every
        /// visible row. For example, with RigaIniziale 6, NumeroRighePvt 5 and MatriceDati.Count 9,
        /// RigaFinale is 10, clamped to 8, so data rows 6 to 8 fill visual rows 1 to 3.
        /// </summary>
        public override void Display()
        {
            int i;

            ///Modifico le righe dinamicamente
            RigaFinale = RigaIniziale + NumeroRighePvt - 1;
            // The last usable data row is Count - 1, matching the 1-based rows.
            if (RigaFinale > BufferCol.MatriceDati.Count - 1)
            {
                RigaFinale = BufferCol.MatriceDati.Count - 1;
            }

            for (i = RigaIniziale; i <= RigaFinale; i++)
            {

                // The number text is updated only when the label column exists. This lets Display
                // run on a layout that never called GenerateLabel.
                if (VectColonnaProgressivo.Count != 0)
                {
                    ((TextBlock)VectColonnaProgressivo[i - RigaIniziale + 1].Child).Text = i.ToString();
                }


                // DisplayCell takes the data row and the column, not the visual row.
                for (int j = 1; j <= NumeroColonnePvt; j++)
                {
                    DisplayCell(i, j);
                }
            }
        }


        /// <summary>
        /// Detaches and discards the number borders, labels and captions, then lets the base class
        /// remove the rest.
        /// </summary>
        public override void RemoveControlli()
        {

            int l = 0;
            // Starts at 1 because entry 0 is the null placeholder.
            for (l = 1; l < VectColonnaProgressivo.Count; l++)
            {
                PtrCanvas.Children.Remove(VectColonnaProgressivo[l]);
                VectColonnaProgressivo[l].Child = null;
            }

            //Label
            for (l = 0; l < _vectLabel.Count; l++)
            {
                _vectLabel[l] = null;
            }
            _vectLabel.Clear();
            // Both lists are null after this call, so GenerateLabel and GenerateCaption would
            // throw on this instance afterwards.
            _vectLabel = null;


            VectColonnaProgressivo.Clear();

            //Caption
            for (l = 0; l < _vectCaption.Count; l++)
            {
                PtrCanvas.Children.Remove(_vectCaption[l]);
                _vectCaption[l].Child = null;
                _vectCaption[l] = null;
            }

            _vectCaption.Clear();
            _vectCaption = null;



            // Runs after the local controls are gone.
            base.RemoveControlli();
        }
        #endregion " Overridables  "

        #region " KeyEvent  "

        /// <summary>
        /// Moves the active row down one data row after the current cell passes IsValoriCorretti,
        /// scrolling one row when the move leaves the window. With chiama 0, a disabled target cell
        /// makes it repeat the downward move. With chiama 1, as called from KeyCtrlFrecciaDx, it
        /// moves right along the new row instead. It returns false only when the current cell fails
        /// validation.
        /// </summary>
        public override bool KeyFrecciaGiu(int chiama = 0)
        {
            ///Valido
            if (MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].IsValoriCorretti() == true)
            {


                ///Se ho ancora dei record 
                if (RigaAttiva < (BufferCol.MatriceDati.Count - 1))
                {

                    // Reached only while a later data row exists, so RigaAttiva stays at or below
                    // Count - 1.
                    RigaAttiva++;

                    ///In ogni caso vado su
                    ///Se sto sforando display devo fare lo scroll..
                    if ((RigaAttiva - RigaIniziale + 1) > NumeroRighePvt)
                    {
                        // The window start advances only while its end is short of the last data
                        // row. Display then recomputes RigaFinale anyway.
                        if (RigaFinale < (BufferCol.MatriceDati.Count - 1))
                        {
                            RigaIniziale++;
                        }

                        RigaFinale++;
                        Display();

                        //Setto focus //
                        if ((RigaAttiva - RigaIniziale + 1) <= NumeroRighePvt
                            && MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].GetEnable() == true)
                        {
                            MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].SetFocus();
                        }
                        else
                        {
                            // Skips the disabled cell by moving down again, only in plain arrow
                            // mode.
                            if (chiama == 0)
                            {
                                KeyFrecciaGiu(0);
                            }
                        }

                    }
                    else ///Altrimenti setto focus e basta
                    {

                        //Setto focus //
                        if ((RigaAttiva - RigaIniziale + 1) <= NumeroRighePvt && MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].GetEnable() == true)
                        {
                            MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].SetFocus();
                        }
                        else
                        {
                            if (chiama == 0)
                            {
                                KeyFrecciaGiu(0);
                            }
                        }

                    }


                    // In chiama 1 mode, a disabled cell on the new row sends the move rightwards.
                    // The bounds checks keep the MatricePvt lookup inside the grid.
                    if (ColonnaAttiva > 0
                        && MatricePvt.Count - 1 >= RigaAttiva - RigaIniziale + 1
                        && MatricePvt[1].Count - 1 >= ColonnaAttiva
                        && (RigaAttiva - RigaIniziale + 1) <= NumeroRighePvt
                        && MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].GetEnable() == false
                        && chiama == 1)
                    {
                        KeyCtrlFrecciaDx();
                    }

                } /// Fine se ho ancora dei record

            }
            else ///I valori non sono corretti
            {

                return false;
            }
            // It also returns true when the active row was already the last one and nothing moved.
            return true;
        }


        /// <summary>
        /// Mirror of KeyFrecciaGiu for moving up. On data row 1 it does nothing and returns true.
        /// In chiama 1 mode a disabled target sends the move left through KeyCtrlFrecciaSx.
        /// </summary>
        public override bool KeyFrecciaSu(int chiama = 0)
        {

            if (RigaAttiva > 1)
            {

                ///Valido
                if (MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].IsValoriCorretti() == true)
                {

                    // The new row is at least 1, because the move only happens when RigaAttiva >
                    // 1.
                    RigaAttiva--;

                    ///In ogni caso vado su
                    ///Se sto sforando display devo fare lo scroll..
                    if ((RigaAttiva - RigaIniziale + 1) <= 0)
                    {
                        // Scrolls back one row, never before row 1.
                        if (RigaIniziale > 1)
                        {
                            RigaIniziale--;
                        }

                        SetRigaFinale();
                        Display();

                        //Setto focus //
                        if ((RigaAttiva - RigaIniziale + 1) <= NumeroRighePvt
                            && MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].GetEnable() == true)
                        {
                            MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].SetFocus();
                        }
                        else
                        {
                            // Skips the disabled cell by moving up again, only in plain arrow
                            // mode.
                            if (chiama == 0)
                            {
                                KeyFrecciaSu(0);
                            }
                        }

                    }
                    else ///Altrimenti setto focus e basta
                    {

                        //Setto focus //
                        if ((RigaAttiva - RigaIniziale + 1) <= NumeroRighePvt && MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].GetEnable() == true)
                        {
                            MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].SetFocus();
                        }
                        else
                        {
                            if (chiama == 0)
                            {
                                KeyFrecciaSu(0);
                            }
                        }

                    }


                    // Unlike the downward case, only the page-height check guards this MatricePvt
                    // lookup.
                    if (ColonnaAttiva > 0
                      && (RigaAttiva - RigaIniziale + 1) <= NumeroRighePvt
                      && MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].GetEnable() == false
                      && chiama == 1)
                    {
                        KeyCtrlFrecciaSx();
                    }

                }
                else
                {

                    return false;

                }


            }

            return true;
        }

        /// <summary>
        /// Moves one page down, keeping the active row's offset inside the window where possible.
        /// The target cell gets focus only if it is enabled; disabled cells are not skipped.
        /// </summary>
        public override bool KeyFrecciaPgDn()
        {
            if (MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].IsValoriCorretti() == true)
            {
                // The window already shows the last data row, so it shows the last full page
                // instead.
                if (RigaFinale == (BufferCol.MatriceDati.Count - 1))
                {
                    // For example, with Count 21 (rows 1 to 20) and 5 visible rows, the window
                    // starts at 16. The start is never below 1 when there are fewer rows than the
                    // page.
                    RigaIniziale = BufferCol.MatriceDati.Count - 1 - NumeroRighePvt + 1;
                    if (RigaIniziale < 1)
                    {
                        RigaIniziale = 1;
                    }

                    SetRigaFinale();
                    RigaAttiva = RigaFinale;
                    Display();

                    //Setto focus //
                    if ((RigaAttiva - RigaIniziale + 1) <= NumeroRighePvt && MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].GetEnable() == true)
                    {
                        MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].SetFocus();
                    }
                }
                else
                {
                    // For example, with start 13, active 14, Count 21 and 5 rows, start becomes 18
                    // and active 19. Since 18 + 4 > 20, start is pulled back to 16, and row 19
                    // shows in visual row 4.
                    RigaIniziale = RigaIniziale + NumeroRighePvt;
                    RigaAttiva = RigaAttiva + NumeroRighePvt;
                    if ((RigaIniziale + NumeroRighePvt - 1) > (BufferCol.MatriceDati.Count - 1))
                    {
                        RigaIniziale = BufferCol.MatriceDati.Count - 1 - NumeroRighePvt + 1;
                        if (RigaIniziale < 1)
                        {
                            RigaIniziale = 1;
                        }
                    }
                    if (RigaAttiva > (BufferCol.MatriceDati.Count - 1))
                    {
                        RigaAttiva = BufferCol.MatriceDati.Count - 1;
                    }

                    SetRigaFinale();
                    Display();
                    //Setto focus //
                    if ((RigaAttiva - RigaIniziale + 1) <= NumeroRighePvt && MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].GetEnable() == true)
                    {
                        MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].SetFocus();
                    }
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Moves one page up. Both the window start and the active row are clamped at 1.
        /// </summary>
        public override bool KeyFrecciaPgUp()
        {
            if (MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].IsValoriCorretti() == true)
            {
                // Already at the top, so it delegates to KeyCtrlHome, which validates the cell
                // again.
                if (RigaIniziale == 1)
                {
                    KeyCtrlHome();
                }
                else
                {
                    // For example, with start 4, active 6 and 5 rows, start becomes -1 and is
                    // clamped to 1, and active becomes 1.
                    RigaIniziale = RigaIniziale - NumeroRighePvt;
                    RigaAttiva = RigaAttiva - NumeroRighePvt;
                    if (RigaIniziale < 1)
                    {
                        RigaIniziale = 1;
                    }
                    if (RigaAttiva < 1)
                    {
                        RigaAttiva = 1;
                    }

                    SetRigaFinale();
                    Display();
                    //Setto focus //
                    if ((RigaAttiva - RigaIniziale + 1) <= NumeroRighePvt && MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].GetEnable() == true)
                    {
                        MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].SetFocus();
                    }
                }
            }
            else
            {
                return false;
            }


            return true;
        }


        /// <summary>
        /// Moves to the next enabled cell to the right, wrapping to column 1 of the next row after
        /// the last data column. It returns false only when the current cell fails validation.
        /// </summary>
        public override bool KeyCtrlFrecciaDx()
        {

            ///Valido
            if (MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].IsValoriCorretti() == false)
            {
                return false;
            }



            ///Se sono sull'ultima colonna passo alla riga successiva
            if (ColonnaAttiva + 1 > BufferCol.MatriceDati[1].Count - 1)
            {

                // Wraps only while the active visual row and column still lie inside MatricePvt.
                if (MatricePvt.Count - 1 >= RigaAttiva - RigaIniziale + 1
                    && MatricePvt[1].Count - 1 >= ColonnaAttiva)
                {


                    ColonnaAttiva = 1;
                    // chiama 1 makes a disabled cell in column 1 keep the move going rightwards
                    // instead of down.
                    KeyFrecciaGiu(1);
                }

            }
            else ///Sono dentro la matrice fisica
            {

                // ColonnaAttiva is incremented only after focus is given to the enabled neighbour.
                if ((RigaAttiva - RigaIniziale + 1) <= NumeroRighePvt
                    && MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva + 1].GetEnable() == true)
                {
                    MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva + 1].SetFocus();
                    ColonnaAttiva++;
                }
                else /// Non posso mettere il focus
                {

                    // The neighbour is disabled or off-page, so it steps one column further and
                    // repeats until an enabled cell is found or the row wraps.
                    if (ColonnaAttiva <= BufferCol.MatriceDati[1].Count - 1)
                    {
                        if ((ColonnaAttiva + 1 <= BufferCol.MatriceDati[1].Count - 1
                             && MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva + 1].GetEnable() == false)
                            || ColonnaAttiva + 1 > BufferCol.MatriceDati.Count - 1)
                        {
                            ColonnaAttiva++;
                        }

                        KeyCtrlFrecciaDx();
                    }

                }

            }

            return true;
        }


        /// <summary>
        /// Jumps to the last page with the last data row active. If that cell is disabled, it
        /// searches upward through KeyFrecciaSu.
        /// </summary>
        public override bool KeyCtrlEnd()
        {
            if (MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].IsValoriCorretti() == true)
            {

                RigaIniziale = BufferCol.MatriceDati.Count - 1 - NumeroRighePvt + 1;
                if (RigaIniziale < 1)
                {
                    RigaIniziale = 1;
                }

                SetRigaFinale();
                RigaAttiva = RigaFinale;
                Display();

                //Setto focus //
                if ((RigaAttiva - RigaIniziale + 1) <= NumeroRighePvt && MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].GetEnable() == true)
                {
                    MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].SetFocus();
                }
                else
                {
                    // Plain mode, so disabled cells are skipped upward.
                    KeyFrecciaSu(0);
                }
            }
            else
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// Jumps to the first page with data row 1 active. If that cell is disabled, it searches
        /// downward through KeyFrecciaGiu.
        /// </summary>
        public override bool KeyCtrlHome()
        {
            if (MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].IsValoriCorretti() == true)
            {

                RigaIniziale = 1;

                SetRigaFinale();
                RigaAttiva = 1;
                Display();

                //Setto focus //
                if ((RigaAttiva - RigaIniziale + 1) <= NumeroRighePvt && MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].GetEnable() == true)
                {
                    MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].SetFocus();
                }
                else
                {
                    KeyFrecciaGiu(0);
                }
            }
            else
            {
                return false;
            }
            return true;

        }
        #endregion " KeyEvent  "
    }
}
