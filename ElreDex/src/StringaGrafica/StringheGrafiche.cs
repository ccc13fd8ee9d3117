using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace ElreDex.StringaGrafica
{
    /// <summary>
    /// Misure di un testo disegnato in un font.
    /// </summary>
    public class StringheGrafiche
    {
        /// <summary>
        /// Larghezza e altezza, in unità WPF, del testo nel font nFont di altezza hFont
        /// (16 se hFont è 0, come in TsDisegno).
        /// </summary>
        public void GetLarghezzaAltezzaStringa(string testo, string nFont, double hFont, out double larghezza, out double altezza)
        {
            FormattedText testoFormattato = new FormattedText(testo, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(nFont), hFont == 0 ? 16 : hFont, Brushes.Black);
            larghezza = testoFormattato.WidthIncludingTrailingWhitespace;
            altezza = testoFormattato.Height;
        }
    }
}
