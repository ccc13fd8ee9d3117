/*
 * Builds a grid whose cells copy their horizontal position, size, border and colours, column by
 * column, from a given list of template borders. It hides those templates and adds the cells to
 * the canvas. No row-number column or captions are built.
 */
#region " using "
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Collections.Generic;
#endregion


namespace TsPvtDevExCSharp4.GestoreInput
{
    public class GestoreInputVettorialeMaschera : GestoreInputVettoriale
    {

        #region " Constructor  "
        public GestoreInputVettorialeMaschera(GroupBox ptrGrpBox, Canvas ptrCanvas, List<Border> ptrVectBorder)
            : base(ptrGrpBox, ptrCanvas)
        {

            // Entries 1..n of the list act as templates for grid column n; entry 0 is not read
            // here.
            VectCtrlFissi = ptrVectBorder;
        }
        #endregion " Constructor  "

        #region " Overridables  "
        public override void GenerateOrder(bool noAdattaPannello = true)
        {
            int i;
            int p1 = 0;

            ///Matrici
            for (i = 1; i <= MatricePvt.Count - 1; i++)
            {
                for (int j = 1; j <= MatricePvt[1].Count - 1; j++)
                {
                    p1 = p1 + 1;


                    // Only the left edge is copied; each cell keeps its vertical position.
                    Canvas.SetLeft(MatricePvt[i][j], Canvas.GetLeft(VectCtrlFissi[j]));

                    MatricePvt[i][j].Width = VectCtrlFissi[j].Width;
                    // The inner editor is made 7 narrower than its template, using the plain
                    // editor when present and otherwise the lookup editor.
                    if (MatricePvt[i][j].TextEditor != null)
                    {
                        MatricePvt[i][j].TextEditor.Width = VectCtrlFissi[j].Width - 7;
                    }
                    else
                    {
                        MatricePvt[i][j].TextEditorLookUpEdit.Width = VectCtrlFissi[j].Width - 7;
                    }

                    MatricePvt[i][j].Height = VectCtrlFissi[j].Height;
                    MatricePvt[i][j].BorderThickness = new Thickness(VectCtrlFissi[j].BorderThickness.Left, VectCtrlFissi[j].BorderThickness.Top, VectCtrlFissi[j].BorderThickness.Right, VectCtrlFissi[j].BorderThickness.Bottom);
                    MatricePvt[i][j].BorderBrush = VectCtrlFissi[j].BorderBrush;
                    MatricePvt[i][j].Background = VectCtrlFissi[j].Background;



                    // The template is hidden so that only the generated cell shows in its place.
                    VectCtrlFissi[j].Visibility = Visibility.Hidden;
                } //Fine ciclo j
            } //Fine ciclo i

            // The cells are added only after every one of them has been styled.
            for (i = 1; i <= MatricePvt.Count - 1; i++)
            {
                for (int j = 1; j <= MatricePvt[1].Count - 1; j++)
                {
                    PtrCanvas.Children.Add(MatricePvt[i][j]);
                }

            }

            if (noAdattaPannello == true)
            {
                AdattaPannello();
            }

        }
        #endregion " Overridables  "

    }
}
