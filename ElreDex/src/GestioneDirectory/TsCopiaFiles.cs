using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace ElreDex.GestioneDirectory
{
    /// <summary>
    /// Copia files 
    /// </summary>
    public class TsCopiaFiles
    {
        /// <summary>
        /// Verifica e crea percorso directory
        /// </summary>
        /// <param name="dirTarget">percroso completo della directory di destinazione</param>
        private void CreazioneDirectoryPrincipaleTarget(string dirTarget)
        {
            StringBuilder st = new StringBuilder();
            string[] dirArr = dirTarget.Split('\\');
            // The builder starts from the text before the first backslash, such as a drive letter;
            // a path with no backslash makes Substring throw.
            st.Append(dirTarget.Substring(0, dirTarget.IndexOf('\\')));
            for (int i = 1; i < dirArr.Length; i++)
            {
                // A path starting with a single backslash leaves the builder as "\\"; that first
                // segment is appended without being created.
                if (string.Compare(st.ToString(), "\\") == 0)
                {
                    if (!string.IsNullOrEmpty(dirArr[i]))
                    {
                        st.Append("\\");
                        st.Append(dirArr[i]);
                    }
                    continue;
                }
                st.Append("\\");
                // Empty segments from doubled or trailing backslashes are skipped, though a
                // separator is still appended.
                if (!string.IsNullOrEmpty(dirArr[i]))
                {
                    st.Append(dirArr[i]);
                    if (!Directory.Exists(st.ToString()))
                        Directory.CreateDirectory(st.ToString());
                }
            }
        }
        /// <summary>
        /// Copia files da una directory a un'altra
        /// </summary>
        /// <param name="dirSource">directory sorgente completa di path</param>
        /// <param name="dirTarget">directory destinazione completa di path</param>
        /// <param name="sovrascrivi">indica se sovrascrivere i firles gia esistentI</param>
        private bool CopiaFile(string dirSource, string dirTarget, bool sovrascrivi)
        {
            bool flag = true;
            // Creazione directory di destinazione
            if (!Directory.Exists(dirTarget))
            {
                Directory.CreateDirectory(dirTarget);
            }
            //copia files dalla directory principale
            string[] files = Directory.GetFiles(dirSource);
            // Copying stops at the first failing file; files already copied stay in place.
            try
            {
                foreach (string file in files)
                {
                    string fileName = Path.GetFileName(file);
                    string destFile = Path.Combine(dirTarget, fileName);
                    File.Copy(file, destFile, sovrascrivi);
                }
            }
            catch (FileNotFoundException ex)
            {
                MessageBox.Show(ex.Message, "Errore", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                flag = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Errore", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                flag = false;
            }
            // copia files delle sottodirectory
            if (flag)
            {
                string[] subdirectory = Directory.GetDirectories(dirSource);
                foreach (string subdir in subdirectory)
                {
                    string dirName = Path.GetFileName(subdir);
                    string destSubDir = Path.Combine(dirTarget, dirName);
                    // richiamo ricorsivo 
                    flag = CopiaFile(subdir, destSubDir, sovrascrivi);
                    // The first failing subfolder ends the walk, leaving the remaining subfolders
                    // uncopied.
                    if (!flag)
                        break;
                }
            }
            return flag;
        }
        /// <summary>
        /// Copia files e sottodirectory da una directory a un'altra
        /// </summary>
        /// <param name="dirSource">directory sorgente completa di path</param>
        /// <param name="dirTarget">directory destinazione completa di path</param>
        /// <param name="sovrascrivi">indica se sovrascrivere i files gia esistenti</param>
        /// <returns>vero se la copia e' andata a buon fine</returns>
        public bool CopiaFiles(string dirSource, string dirTarget, bool sovrascrivi = true)
        {
            // The whole target path is built segment by segment before copying, so missing parents
            // are created.
            CreazioneDirectoryPrincipaleTarget(dirTarget);
            return CopiaFile(dirSource, dirTarget, sovrascrivi);
        }

    }
}
