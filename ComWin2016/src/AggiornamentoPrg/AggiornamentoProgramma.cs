/*
 * Checks a remote update folder for a newer release of the program and, if the user agrees,
 * downloads and launches an updater executable. Aggiorna drives the flow: it runs the version
 * check under a progress dialog, asks for confirmation, then calls the download step and starts
 * the downloaded file from the temporary folder. Both remote steps connect with the same host,
 * credentials and folders set in Init. The version check and the launch depend on files written to
 * MainWindow.GlobalSettaggi.PathTemporanea.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.PdfViewer;
using System;
using System.Collections.Generic;
using System.Windows;
using ElreDex.ExecuteCommand;
using ElreDex.Ftp;
using ElreDex.ProgressDialog;

namespace ComWin2016.AggiornamentoPrg
{
    class AggiornamentoProgramma
    {
        string _nFileTxt;
        string _dirHTTP;
        string _dirFTP;

        public AggiornamentoProgramma()
        {
            Init();
        }

        /// <summary>
        /// Sets the version file name and the HTTP and FTP folder paths used by every later remote
        /// call.
        /// </summary>
        private void Init()
        {
            _nFileTxt = "versione.txt";
            _dirHTTP = @"www.updates.example/download/aggiornacwin2016";
            _dirFTP = @"www.updates.example/www.updates.example/download/aggiornacwin2016";

        }

        private bool VerificaVersioneProgramma()
        {

            TsFTP _ts = new TsFTP();
            _ts.NomeHOST = "www.updates.example";
            _ts.NomeUtente = "<FTP_USERNAME>";
            _ts.Password = "<FTP_PASSWORD>";
            _ts.DirectoryRootFTP = _dirFTP + @"/";
            _ts.DirectoryRootHTTP = _dirHTTP + @"/";

            if (_ts.IsDirectoryExists(_dirFTP))
            {
                List<string> _lstFiles = new List<string>();

               // Fills the list with the entries of the FTP root folder.
               _ts.ELencoFilesAndDirectoryFTP(_lstFiles, false);

                foreach (string file in _lstFiles)
                {

                    // A substring match, so the first entry whose name contains the version file
                    // name is downloaded.
                    if (file.IndexOf(_nFileTxt) != -1)
                    {
                        _ts.DownloadNoAsync(file, MainWindow.GlobalSettaggi.PathTemporanea + _nFileTxt);

                        break;
                    }
                }
                // Runs even when no entry matched, so a version file already present in the
                // temporary folder from an earlier run is still compared.
                return IsNewVersione();
            }

            return false;
        }


        /// <summary>
        /// Returns true when the downloaded text differs in any way, trailing newline included,
        /// from the assembly's trademark attribute, which serves as the current version string.
        /// </summary>
        private bool IsNewVersione()
        {
            if(System.IO.File.Exists(MainWindow.GlobalSettaggi.PathTemporanea + _nFileTxt))
            {
                string versioneCorrente = "";

                using (System.IO.StreamReader sr = new System.IO.StreamReader(MainWindow.GlobalSettaggi.PathTemporanea+_nFileTxt))
                {
                    versioneCorrente = sr.ReadToEnd();
                }

                // Takes the first AssemblyTrademarkAttribute of the running assembly.
                String _trademark = ((System.Reflection.AssemblyTrademarkAttribute)System.Reflection.Assembly.GetExecutingAssembly()
                   .GetCustomAttributes(typeof(System.Reflection.AssemblyTrademarkAttribute), false)[0]).Trademark;

                if (String.Compare(versioneCorrente,  _trademark) != 0)
                    return true;

            }

            return false;

        }


        /// <summary>
        /// Se presente scarica il nuovo programma di aggiornamento
        /// </summary>
        private bool ScaricaAggiornamento()
        {

            TsFTP _ts = new TsFTP();
            _ts.NomeHOST = "www.updates.example";
            _ts.NomeUtente = "<FTP_USERNAME>";
            _ts.Password = "<FTP_PASSWORD>";
            _ts.DirectoryRootFTP = _dirFTP + @"/";
            _ts.DirectoryRootHTTP = _dirHTTP + @"/";

            if (_ts.IsDirectoryExists(_dirFTP))
            {
                List<string> _lstFiles = new List<string>();

                _ts.ELencoFilesAndDirectoryFTP(_lstFiles, false);

                foreach (string file in _lstFiles)
                {

                    // Returns on the first entry containing the updater name, and false if none
                    // does or the folder is missing.
                    if (file.IndexOf("AggComWin2016.exe") != -1)
                    {

                        ProgressDialog _fpCaricamento = new ProgressDialog(new ProgressDialogSettings(true, false, false, false));
                        _fpCaricamento.Show();

                        _ts.PTRProgressBar = _fpCaricamento.PTRProgressBar;

                        // Downloads over HTTP and saves the file under its listed name, the path
                        // that Aggiorna later launches.
                        _ts.DownloadAsync(@"http://" + _ts.DirectoryRootHTTP + file, MainWindow.GlobalSettaggi.PathTemporanea + file, false);
                        // Keeps pumping window messages until the download reports it has
                        // finished, so the progress dialog stays responsive.
                        while (!_ts.EndProcesso)
                        {
                            System.Windows.Forms.Application.DoEvents();
                        }

                        _fpCaricamento.Close();
                        _fpCaricamento = null;

                        // Success means the download ended without the error flag being set.
                        return !_ts.ErroreProcesso;
                    }                       

                }
            }
            return false;

        }


        public bool Aggiorna()
        {
            bool ret = false;

            // The captured ret carries the check result out of the dialog's worker action.
            ProgressDialog.Execute(null, "Attendere : verifica dell'esistenza di un'aggiornamento del programma", (bw) =>
            {
                ret = VerificaVersioneProgramma();
            }, ProgressDialogSettings.WithSubLabel);

            if (ret && DXMessageBox.Show("E' disponibile un nuovo aggiornamento, desiderate scaricarlo e aggiornare il programma ?", "Avvio", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                ret = false;
                ret = ScaricaAggiornamento();

                if (ret)
                {
                    // Returns true only after the updater has been started.
                    TsWindowsCommand.ShellExecute(MainWindow.GlobalSettaggi.PathTemporanea + "AggComWin2016.exe", "open");
                    return true;
                }

            } 
            return false;
        }

    }
}
