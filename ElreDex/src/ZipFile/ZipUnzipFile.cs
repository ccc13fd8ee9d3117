/*
 * Zips the directory named by Source into the archive at TargetZip, replacing any file already
 * there. Errors are shown in a message box and turned into a false result.
 */
using System;
using System.Windows.Forms;

namespace ElreDex.ZipFile
{
    public class ZipUnzipFile
    {
        private string _source;

        public string Source
        {
            get { return _source; }
            set { _source = value; }
        }

        private string _targetZip;

        public string TargetZip
        {
            get { return _targetZip; }
            set { _targetZip = value; }
        }

        public ZipUnzipFile()
        { Init(); }

        private void Init()
        {
            Source = "";
            TargetZip = "";
        }

        public bool ZippaFromDirectory()
        {
            try
            {
                // An existing archive is deleted first because CreateFromDirectory throws when the
                // target file already exists.
                if (System.IO.File.Exists(_targetZip) == true)
                { System.IO.File.Delete(_targetZip); }

                // The final true puts the source directory's own name in the archive as its top
                // folder.
                System.IO.Compression.ZipFile.CreateFromDirectory(Source, _targetZip, System.IO.Compression.CompressionLevel.Optimal, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }
    }
}
