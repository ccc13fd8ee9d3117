using System;
using System.IO;
using System.Linq;
using System.Windows;

namespace ElreDex.GestioneDirectory
{
    /// <summary>
    /// Classe per la creazione di un directory
    /// </summary>
    public class  GenerazioneDirectory
    {
        /// <summary>
        /// Costruttore.
        /// </summary>
        public GenerazioneDirectory() { }

        /// <summary>
        /// Genera directory richiesta
        /// </summary>
        /// <param name="dir">Percorso directory con nome</param>
        public static bool Genera(string dir)
        {

            try
            {
                // Creating only when missing keeps an existing folder untouched and still reports
                // success.
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }
            catch (Exception ex)
            {
                // Any failure is shown to the user in a WPF message box and reported as false, so
                // the caller must not show it again.
                MessageBox.Show(ex.Message, "Errore - Genera Dir", MessageBoxButton.OK, MessageBoxImage.Stop);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Verifica string che utilizza in nome del directory,
        /// se ci sono simboli/caratteri non riconosciuti gli converte con il simbolo
        /// in ingresso.
        /// </summary>
        /// <param name="dir">nome di directory da verificare</param>
        /// <param name="simbolo">simobolo con cui convertire un carattere che non sia nei caratteri riconoscuti (_ default)</param>
        /// <returns>nome di directory con i caratteri non riconosciuti sostituiti</returns>
        public static string VerificaNomeDirectory(string dir, char simbolo='_')
        {
            string appoggioDir = dir.Trim();
            if (!string.IsNullOrEmpty(appoggioDir))
            {
                // Every listed character, including the apostrophe (byte 39), is replaced; the dot
                // is among them, so extensions are not preserved.
                char[] chart = { '.', '/', '*', ':', ',', '?', '|', '\\', '<', '>', Convert.ToChar((byte)39) };
                for (int i = 0; i < chart.Count(); i++)
                {
                    appoggioDir = appoggioDir.Replace(chart[i], simbolo);
                }
            }
            // A name that is blank after trimming is returned empty.
            return appoggioDir;
        }
    
        /// <summary>
        /// Verifica nome di percorso directory e indica se non ci sono caratteri
        /// non riconosciuti dal sistema operativo MS.
        /// </summary>
        /// <param name="dir">Nome di percorso da verificare</param>
        /// <returns>Falso se ci sono caratteri non riconosciuti (char not legal)</returns>
        public static bool VerificaNomeCorretto(string dir)
        {
            string appoggioDir = dir.Trim();
            if (!string.IsNullOrEmpty(appoggioDir))
            {
                // Same character set as VerificaNomeDirectory, so the two must be kept in step.
                char[] chart = { '.', '/', '*', ':', ',', '?', '|', '\\', '<', '>', Convert.ToChar((byte)39) };
                foreach (var c in chart)
                {
                    if (appoggioDir.IndexOf(c) != -1)
                        return false;
                }
            }
            // An empty or blank name counts as correct.
            return true;
        }

    }

}
