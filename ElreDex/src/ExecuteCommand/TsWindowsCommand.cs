using System.Diagnostics;
using System.IO;

namespace ElreDex.ExecuteCommand
{
    /// <summary>
    /// Classe per semplificare l'utilizzo di shellExecute c#
    /// </summary>
    public class TsWindowsCommand
    {
        /// <summary>
        /// Metodo per avviare un programma di windows o stampare
        /// </summary>
        /// <param name="file">percorso dell'eseguibile</param>
        /// <param name="operazione">opearzione da avviare es Open,Edit,Print</param>
        public static void ShellExecute(string file, string operazione)
        {
            // A missing file is ignored silently; nothing is started and no error is raised.
            if (File.Exists(file))
            {
                // Verb relies on shell execution, which is the default on .NET Framework; values
                // like "print" go to the program registered for the file type.
                Process p = new Process()
                {
                    StartInfo =
                                {
                                    FileName = file,
                                    Verb = operazione,
                                    CreateNoWindow = true
                                }
                };
                p.Start();
            }
        }
        /// <summary>
        /// Metodo per aprire finestra web
        /// </summary>
        /// <param name="url">indirizzo da aprire</param>
        public static void OpenUrl(string url)
        {
            // The url is passed to the shell as is, so any registered protocol or path opens with
            // its default handler.
            Process.Start(url);

        }
    }
}
