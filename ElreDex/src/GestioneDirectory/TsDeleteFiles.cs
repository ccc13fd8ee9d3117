using System;
using System.IO;

namespace ElreDex.GestioneDirectory
{
    /// <summary>
    /// Classe per effettuare la cancellazione dei files
    /// </summary>
    public class TsDeleteFiles
    {
        /// <summary>
        /// Funzione di cancellazione dei files
        /// </summary>
        /// <param name="dir">percorso directory</param>
        /// <param name="ext">estensione dei files</param>
        /// <returns>vero se la cancellazione e' andata a buon fine</returns>
        private bool EliminaFiles(string dir, string ext)
        {
            bool flag = true;
            string[] di = Directory.GetFiles(dir, "*." + ext);
            try
            {
                // Deletion stops at the first failing file; earlier files are already gone and the
                // result is false.
                foreach (string file in di)
                {
                    File.Delete(file);
                }
            }
            catch (Exception)
            {
                flag = false;
            }
            return flag;
        }
        /// <summary>
        /// Funzione di cancellazione files
        /// </summary>
        /// <param name="dir">percorso directory</param>
        /// <param name="ext">estensione dei files</param>
        /// <returns>vero se la directory esiste e la cancellazione e' andata a buon fine</returns>
        public bool DeleteFiles(string dir, string ext)
        {
            // Returns false without scanning when the folder does not exist.
            return (Directory.Exists(dir)) && EliminaFiles(dir, ext);
        }
        /// <summary>
        /// Metodo per cancellare una directory e le sottodirectory
        /// </summary>
        /// <param name="fName">percorso della directory da cancellare</param>
        public void DeleteFolder(string fName )
        {
            DirectoryInfo dir = new DirectoryInfo(fName);
            //Remove all Files
            foreach ( FileInfo fi in dir.GetFiles() ) {
                fi.Delete();
            }
            //Remove all subfolders and files
            foreach ( DirectoryInfo di in dir.GetDirectories() ) {
                DeleteFolder( di.FullName );
            }
            dir.Delete();
        }

    }
}
