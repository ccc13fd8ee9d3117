/*
 * Draws WPF shapes and text onto a Canvas assigned through PtrCanvas, which stays null after
 * construction and must be set before any drawing call. Each Add method builds a new Shape, Label
 * or Border and configures its stroke, fill, font and position from integer codes or
 * caller-supplied brushes. It then appends the element to the canvas's Children and forces a
 * render through the Refresh extension, so elements accumulate until Clear empties the canvas. The
 * two text-box methods first call PrepareTransformations, which rebuilds a world-to-device matrix
 * and its inverse from the canvas's current ActualWidth and ActualHeight. Only the first of those
 * overloads uses the inverted point for placement.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace ElreDex.Disegno
{
    public class TsDisegno
    {
        Canvas _cnv;
        public Canvas PtrCanvas
        {
            get { return _cnv; }
            set { _cnv = value; }
        }
        /// <summary>
        /// Affine map from world coordinates to canvas pixels, rebuilt by PrepareTransformations on
        /// every text-box call so that it follows the canvas size at that moment.
        /// </summary>
        private Matrix WtoDMatrix;
        /// <summary>
        /// Inverse of WtoDMatrix, mapping canvas pixels back to world coordinates; DtoW applies it.
        /// </summary>
        private Matrix DtoWMatrix;
        public TsDisegno()
        {
            Init();
        }
        /// <summary>
        /// Leaves PtrCanvas null; every drawing method dereferences it, so callers get a
        /// NullReferenceException until a canvas is assigned.
        /// </summary>
        void Init()
        {
            this.PtrCanvas = null;
        }
        /// <summary>
        /// Removes every child of the canvas, including elements added by other code, then renders
        /// so the empty canvas shows at once.
        /// </summary>
        public void Clear()
        {
            PtrCanvas.Children.Clear();
            PtrCanvas.Refresh();
        }
        public void Refresh()
        {
            PtrCanvas.Refresh();
        }
        /// <summary>
        /// Draws a segment in canvas coordinates. A spessLinea of 0 selects thickness 2. colore
        /// codes 1 to 5 pick a solid colour, and any other value, 0 included, gives black.
        /// </summary>
        public void AddLine(double x1, double y1, double x2, double y2, int spessLinea = 0, int colore = 0, bool tratteggio = false)
        {
            System.Windows.Shapes.Line Linea = new System.Windows.Shapes.Line();
            // This black brush is only a starting value; the switch below always replaces it.
            Linea.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
            Linea.StrokeThickness = (spessLinea == 0) ? 2 : spessLinea;
            Linea.X1 = x1;
            Linea.Y1 = y1;
            Linea.X2 = x2;
            Linea.Y2 = y2;
            switch (colore)
            {
                case 1: //rosso
                    Linea.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 2: //blu
                    Linea.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Blue);
                    break;
                case 3://verde
                    Linea.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Green);
                    break;
                case 4://marrone
                    Linea.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Maroon);
                    break;
                case 5://viola
                    Linea.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Purple);
                    break;
                default://nero
                    Linea.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    break;
            }
            // Dash lengths are multiples of the stroke thickness, so with thickness 2 the pattern
            // {4, 3} draws 8 units on and 6 off.
            if (tratteggio) Linea.StrokeDashArray = new System.Windows.Media.DoubleCollection(new double[] { 4, 3 });
            PtrCanvas.Children.Add(Linea);
            PtrCanvas.Refresh();
        }
        /// <summary>
        /// Same segment with a fixed thickness of 2 and the caller's brush, without a dashing
        /// option.
        /// </summary>
        public void AddLine(double x1, double y1, double x2, double y2, System.Windows.Media.Brush colLinea)
        {
            System.Windows.Shapes.Line Linea = new System.Windows.Shapes.Line();
            Linea.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
            Linea.StrokeThickness = 2;
            Linea.X1 = x1;
            Linea.Y1 = y1;
            Linea.X2 = x2;
            Linea.Y2 = y2;
            // Replaces the black placeholder set above; a null colLinea leaves the line with no
            // stroke, so nothing is visible.
            Linea.Stroke = colLinea;
            PtrCanvas.Children.Add(Linea);
            PtrCanvas.Refresh();
        }
        /// <summary>
        /// Reads only the first two points of vPnt as the segment's ends; any further points are
        /// ignored, and fewer than two makes the indexer throw.
        /// </summary>
        public void AddLine(PointCollection vPnt, System.Windows.Media.Brush colLinea, bool tratteggio)
        {
            System.Windows.Shapes.Line Linea = new System.Windows.Shapes.Line();
            Linea.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
            Linea.StrokeThickness = 2;
            Linea.X1 = vPnt[0].X;
            Linea.Y1 = vPnt[0].Y;
            Linea.X2 = vPnt[1].X;
            Linea.Y2 = vPnt[1].Y;
            Linea.Stroke = colLinea;
            if (tratteggio) Linea.StrokeDashArray = new System.Windows.Media.DoubleCollection(new double[] { 4, 3 });
            PtrCanvas.Children.Add(Linea);
            PtrCanvas.Refresh();
        }
        /// <summary>
        /// Adds a closed polygon through vectPoint and returns it so the caller can restyle or
        /// remove it later. colore codes 1 to 9 choose the outline colour (black otherwise), and
        /// spessLinea 0 means thickness 2. riempimento codes 1 to 5 choose a fill; any other value
        /// leaves Fill unset, so only the outline is drawn. Passing _refresh false skips the
        /// render, letting a caller add many polygons and call Refresh once.
        /// </summary>
        public System.Windows.Shapes.Polygon AddPoligono(PointCollection vectPoint, int colore = 0, int spessLinea = 0, int riempimento = 0, bool tratteggio = false, bool _refresh = true)
        {

            System.Windows.Shapes.Polygon polygon = new System.Windows.Shapes.Polygon();

            switch (colore)
            {
                case 1: //rosso
                    polygon.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 2: //blu
                    polygon.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Blue);
                    break;
                case 3://verde
                    polygon.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Green);
                    break;
                case 4://marrone
                    polygon.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Maroon);
                    break;
                case 5://viola
                    polygon.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Purple);
                    break;
                case 6://grigio
                    polygon.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);
                    break;
                case 7://bianco
                    polygon.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                    break;
                case 8://celeste
                    polygon.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Aquamarine);
                    break;
                case 9://giallo chiaro
                    polygon.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Yellow);
                    break;
                default://nero
                    polygon.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    break;
            }
            polygon.StrokeThickness = (spessLinea == 0) ? 2 : spessLinea;
            polygon.Points = vectPoint;
            polygon.Opacity = 100;
            //riempimento
            switch (riempimento)
            {
                case 1: //bianco
                    // A LinearGradientBrush with equal start and end colours paints a uniform
                    // fill; angle 0 runs the gradient left to right.
                    polygon.Fill = new LinearGradientBrush(Colors.White, Colors.White, 0);
                    break;
                case 2://azzurro
                    polygon.Fill = new LinearGradientBrush(Colors.Aquamarine, Colors.Aquamarine, 0);
                    break;
                case 3://grigio
                    polygon.Fill = new LinearGradientBrush(Colors.DarkGray, Colors.DarkGray, 0);
                    break;
                case 4://rosso
                    // The only true gradient among the fills: dark grey on the left blending into
                    // red on the right across the polygon's bounds.
                    polygon.Fill = new LinearGradientBrush(Colors.DarkGray, Colors.Red, 0);
                    break;
                case 5://giallo
                    polygon.Fill = new LinearGradientBrush(Colors.Yellow, Colors.Yellow, 0);
                    break;
                default:
                    break;
            }
            if (tratteggio) polygon.StrokeDashArray = new System.Windows.Media.DoubleCollection(new double[] { 4, 3 });
            PtrCanvas.Children.Add(polygon);
            // Goes through this class's Refresh, which renders PtrCanvas the same way the other
            // methods do directly.
            if (_refresh) Refresh();
            return polygon;
        }
        /// <summary>
        /// Brush-based polygon with thickness 2 and no dash option; it always renders immediately.
        /// </summary>
        public System.Windows.Shapes.Polygon AddPoligono(PointCollection vectPoint, System.Windows.Media.Brush colFill, System.Windows.Media.Brush colBordo)
        {
            System.Windows.Shapes.Polygon polygon = new System.Windows.Shapes.Polygon();
            polygon.StrokeThickness = 2;
            polygon.Points = vectPoint;
            polygon.Opacity = 100;
            polygon.Stroke = colBordo;
            polygon.Fill = colFill;
            PtrCanvas.Children.Add(polygon);
            PtrCanvas.Refresh();
            return polygon;
        }
        /// <summary>
        /// Draws an open chain through vPoint; unlike the polygon overloads, it does not close the
        /// shape back to the first point. A null colore falls back to black.
        /// </summary>
        public void AddPolyline(PointCollection vPoint, System.Windows.Media.Brush colore = null, double spLinea = 2)
        {
            System.Windows.Shapes.Polyline polyLine = new System.Windows.Shapes.Polyline();
            polyLine.Points = vPoint;
            polyLine.StrokeThickness = spLinea;
            polyLine.Stroke = (colore == null) ? Brushes.Black : colore;
            PtrCanvas.Children.Add(polyLine);
            PtrCanvas.Refresh();
        }
        /// <summary>
        /// Places an l by h rectangle whose bottom-left corner is at (x, y); the top is set to y -
        /// h because canvas y grows downward. For x 10, y 100, l 40 and h 30, it covers x 10 to 50
        /// and y 70 to 100. StrokeThickness is not set, so the Shape default of 1 applies.
        /// </summary>
        public void AddRettangolo(double l, double h, double x, double y, System.Windows.Media.Brush colFill, System.Windows.Media.Brush colBordo)
        {
            System.Windows.Shapes.Rectangle rectangle = new System.Windows.Shapes.Rectangle();
            rectangle.Stroke = colBordo;
            rectangle.Fill = colFill;
            rectangle.Height = h;
            rectangle.Width = l;
            PtrCanvas.Children.Add(rectangle);
            Canvas.SetTop(rectangle, y - h);
            Canvas.SetLeft(rectangle, x);
            PtrCanvas.Refresh();
        }
        /// <summary>
        /// Builds an isosceles triangle whose base starts at (x, y) and is 2l long, with the apex l
        /// along and h above; l is therefore half the base. With x 0, y 0, l 10 and h 5, the points
        /// are (0,0), (10,-5) and (20,0). Drawing and rendering go through the brush overload of
        /// AddPoligono.
        /// </summary>
        public void AddTriangolo(double l, double h, double x, double y, System.Windows.Media.Brush colFill, System.Windows.Media.Brush colBordo)
        {
            System.Windows.Media.PointCollection Points = new PointCollection();
            double cmx = x;
            double cmy = y;
            Points.Add(new Point(cmx + 0, cmy + 0));
            Points.Add(new Point(cmx + l, cmy - h));
            Points.Add(new Point(cmx + l * 2, cmy + 0));
            AddPoligono(Points, colFill, colBordo);

        }
        /// <summary>
        /// Places a w by h ellipse whose bounding box has its top-left corner at (xi, yi). Fill
        /// codes 1 to 4 match the first four polygon fills, and other values leave it unfilled.
        /// Stroke colour codes 1 to 5 work as in AddLine, with black otherwise. spStroke is used as
        /// given, without a zero-to-2 substitution.
        /// </summary>
        public void AddEllipse(double xi, double yi, double w, double h, double spStroke = 2, int coloreStroke = 0, int riempimento = 0)
        {
            System.Windows.Shapes.Ellipse pshEllipse = new System.Windows.Shapes.Ellipse();
            Canvas.SetLeft(pshEllipse, xi);
            Canvas.SetTop(pshEllipse, yi);
            pshEllipse.Width = w;
            pshEllipse.Height = h;
            //riempimento
            switch (riempimento)
            {
                case 1: //bianco
                    pshEllipse.Fill = new System.Windows.Media.LinearGradientBrush(System.Windows.Media.Colors.White, System.Windows.Media.Colors.White, 0);
                    break;
                case 2://azzurro
                    pshEllipse.Fill = new System.Windows.Media.LinearGradientBrush(System.Windows.Media.Colors.Aquamarine, System.Windows.Media.Colors.Aquamarine, 0);
                    break;
                case 3://grigio
                    pshEllipse.Fill = new System.Windows.Media.LinearGradientBrush(System.Windows.Media.Colors.DarkGray, System.Windows.Media.Colors.DarkGray, 0);
                    break;
                case 4://rosso
                    pshEllipse.Fill = new System.Windows.Media.LinearGradientBrush(System.Windows.Media.Colors.DarkGray, System.Windows.Media.Colors.Red, 0);
                    break;
                default:
                    break;
            }
            pshEllipse.StrokeThickness = spStroke;
            switch (coloreStroke)
            {
                case 1: //rosso
                    pshEllipse.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 2: //blu
                    pshEllipse.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Blue);
                    break;
                case 3://verde
                    pshEllipse.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Green);
                    break;
                case 4://marrone
                    pshEllipse.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Maroon);
                    break;
                case 5://viola
                    pshEllipse.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Purple);
                    break;
                default://nero
                    pshEllipse.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    break;
            }
            PtrCanvas.Children.Add(pshEllipse);
            PtrCanvas.Refresh();
        }
        /// <summary>
        /// Adds a bold Label at (x, y), with hFont 0 becoming 16. A non-null coloreBrush takes
        /// precedence over the colore code, which otherwise maps 1 to 5 as in AddLine. A nonzero
        /// gradiRotazione rotates the label clockwise by that many degrees about its top-left
        /// corner, the default render-transform origin.
        /// </summary>
        public void AddTestoLabel(double x, double y, string testo, double hFont, int colore, int gradiRotazione, Brush coloreBrush = null)
        {
            System.Windows.Controls.Label labelTesto = new System.Windows.Controls.Label();
            Canvas.SetLeft(labelTesto, x);
            Canvas.SetTop(labelTesto, y);
            labelTesto.Content = testo;
            if (hFont == 0)
                hFont = 16;
            labelTesto.FontSize = hFont;
            labelTesto.FontWeight = FontWeights.Bold;
            if (coloreBrush == null)
            {
                switch (colore)
                {
                    case 1: //rosso
                        labelTesto.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                        break;
                    case 2: //blu
                        labelTesto.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Blue);
                        break;
                    case 3://verde
                        labelTesto.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Green);
                        break;
                    case 4://marrone
                        labelTesto.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Maroon);
                        break;
                    case 5://viola
                        labelTesto.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Purple);
                        break;
                    default://nero
                        labelTesto.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                        break;
                }
            }
            else labelTesto.Foreground = coloreBrush;
            if (gradiRotazione != 0)
            {
                labelTesto.RenderTransform = new RotateTransform(gradiRotazione);
            }
            PtrCanvas.Children.Add(labelTesto);
            PtrCanvas.Refresh();
        }

        /// <summary>
        /// Puts text inside a Border lungh wide and fixed at 30 high, placed at the point that DtoW
        /// gives for (x, y). Text is vertically centred. allineaTesto 1, 2 or 3 aligns it left,
        /// centre or right, and any other value keeps the TextBlock default. Bold is applied only
        /// when grassetto is true.
        /// </summary>
        public void AddTestoLabelRect(double x, double y, double lungh, string testo, bool grassetto, double hFont, int colore, int gradiRotazione, int allineaTesto = 2, Brush coloreBrush = null)
        {
            // Rebuilds both matrices from the canvas's current ActualWidth and ActualHeight, so
            // the mapping changes whenever the canvas is resized.
            PrepareTransformations();
            WtoD(new Point(x, y));
            // DtoW computes ((x - 10) / scaleX - 10, (y - 10) / scaleY - 1). On a 500 by 300
            // canvas, scaleX is 480/510 and scaleY is 280/301, so (100, 50) becomes (85.625, 42).
            Point puntoVerificaMetodoCStyle = DtoW(new Point(x, y));
            x = puntoVerificaMetodoCStyle.X;
            y = puntoVerificaMetodoCStyle.Y;
            Border border = new Border();
            border.Width = lungh;
            border.Height = 30;
            Canvas.SetLeft(border, x);
            Canvas.SetTop(border, y);
            TextBlock testoBlocco = new TextBlock();
            testoBlocco.Text = testo;
            if (hFont == 0)
                hFont = 16;
            testoBlocco.FontSize = hFont;
            if (grassetto) testoBlocco.FontWeight = FontWeights.Bold;
            if (coloreBrush == null)
            {
                switch (colore)
                {
                    case 1: //rosso
                        testoBlocco.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                        break;
                    case 2: //blu
                        testoBlocco.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Blue);
                        break;
                    case 3://verde
                        testoBlocco.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Green);
                        break;
                    case 4://marrone
                        testoBlocco.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Maroon);
                        break;
                    case 5://viola
                        testoBlocco.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Purple);
                        break;
                    default://nero
                        testoBlocco.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                        break;
                }
            }
            else testoBlocco.Foreground = coloreBrush;
            //centriamo il testo
            testoBlocco.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            if (allineaTesto == 1)
                testoBlocco.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            else if (allineaTesto == 2)
                testoBlocco.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            else if (allineaTesto == 3)
                testoBlocco.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;

            border.Child = testoBlocco;
            if (gradiRotazione != 0)
            {
                // Origin (0.5, 0.5) is relative to the Border's size, so the box turns about its
                // centre instead of its top-left corner.
                border.RenderTransformOrigin = new Point(0.5, 0.5);
                border.RenderTransform = new RotateTransform(gradiRotazione);
            }
            PtrCanvas.Children.Add(border);
            PtrCanvas.Refresh();
        }
        /// <summary>
        /// Sizes the Border from the measured width and height of testo in font nFont at size
        /// hFont. It places the box at the untransformed (x, y): top-left by default, or
        /// bottom-left when sopra is true. The text is black unless coloreBrush is given. Rotation
        /// here uses the default top-left origin, unlike in the other AddTestoLabelRect overload.
        /// </summary>
        public void AddTestoLabelRect(double x, double y, double lSeg, string testo, bool grassetto, string nFont, double hFont, int gradiRotazione, bool sopra = false, int allineaTesto = 2, Brush coloreBrush = null)
        {
            PrepareTransformations();
            WtoD(new Point(x, y));
            Point puntoVerificaMetodoCStyle = DtoW(new Point(x, y));
            ElreDex.StringaGrafica.StringheGrafiche miaStringaGrafica = new StringaGrafica.StringheGrafiche();
            double miaLunghezza, miaAltezza;
            // Measurement uses hFont as passed; the zero-to-16 substitution further down applies
            // only to the TextBlock's FontSize.
            miaStringaGrafica.GetLarghezzaAltezzaStringa(testo, nFont, hFont, out miaLunghezza, out miaAltezza);
            double lungh = miaLunghezza, altezzaCalcolata = miaAltezza;
            // Width takes the first value returned by GetLarghezzaAltezzaStringa, raised to lSeg
            // when lSeg is positive and larger, and Height takes the second. Values 80 and 20 with
            // lSeg 100 give a box 100 wide and 20 high.
            if ((lSeg > 0) && (lungh < lSeg)) lungh = lSeg;
            Border border = new Border();
            border.Width = lungh;
            border.Height = altezzaCalcolata;
            Canvas.SetLeft(border, x);
            // Shifting up by the measured height makes y the bottom edge of the box.
            if (sopra) Canvas.SetTop(border, y - altezzaCalcolata);
            else Canvas.SetTop(border, y);
            TextBlock testoBlocco = new TextBlock();
            testoBlocco.Text = testo;
            if (hFont == 0)
                hFont = 16;
            testoBlocco.FontFamily = new FontFamily(nFont);
            testoBlocco.FontSize = hFont;
            if (grassetto) testoBlocco.FontWeight = FontWeights.Bold;
            if (coloreBrush == null)
                testoBlocco.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
            else testoBlocco.Foreground = coloreBrush;
            //centriamo il testo
            testoBlocco.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            if (allineaTesto == 1)
                testoBlocco.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            else if (allineaTesto == 2)
                testoBlocco.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            else if (allineaTesto == 3)
                testoBlocco.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            border.Child = testoBlocco;
            if (gradiRotazione != 0) border.RenderTransform = new RotateTransform(gradiRotazione);
            PtrCanvas.Children.Add(border);
            PtrCanvas.Refresh();
        }
        private Point WtoD(Point point)
        {
            return WtoDMatrix.Transform(point);
        }
        private Point DtoW(Point point)
        {
            return DtoWMatrix.Transform(point);
        }

        /// <summary>
        /// Builds WtoDMatrix so that world x from -10 to ActualWidth maps to device x from 10 to
        /// ActualWidth - 10. World y from -1 to ActualHeight maps to 10 to ActualHeight - 10,
        /// without flipping the y axis. Matrix.Translate and Scale append to the existing
        /// transform, so a point p becomes ((p.x + 10) * scaleX + 10, (p.y + 1) * scaleY + 10).
        /// </summary>
        private void PrepareTransformations()
        {
            //trasformazione da mondo a device
            double minX = -10;
            double maxX = PtrCanvas.ActualWidth;
            double minY = -1;
            double maxY = PtrCanvas.ActualHeight;
            double xLeft = 10;
            double xRight = PtrCanvas.ActualWidth - 10;
            double yBottom = 10;
            double yTop = PtrCanvas.ActualHeight - 10;
            //definizione delle trasformazioni lineari
            this.WtoDMatrix = Matrix.Identity;
            this.WtoDMatrix.Translate(-minX, -minY);
            // On a 500-wide canvas this is (490 - 10) / (500 + 10) = 480/510, about 0.941. A width
            // of exactly 20 gives a scale of 0, which makes the matrix singular, and Invert below
            // then throws. A width of 0 before layout gives -20/10 = -2, which mirrors the mapping
            // instead.
            double scaleX = (xRight - xLeft) / (maxX - minX);
            double scaleY = (yTop - yBottom) / (maxY - minY);
            this.WtoDMatrix.Scale(scaleX, scaleY);
            this.WtoDMatrix.Translate(xLeft, yBottom);
            // Matrix is a struct, so this assignment copies it, and inverting DtoWMatrix leaves
            // WtoDMatrix unchanged.
            DtoWMatrix = WtoDMatrix;
            //invertiamo la matrice per ottenere quella da schermo a mondo
            DtoWMatrix.Invert();
        }
    }
}
