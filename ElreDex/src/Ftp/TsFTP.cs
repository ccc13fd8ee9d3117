/*
 * Wraps FTP listing, directory checks and creation, file deletion and uploads, plus HTTP
 * downloads, using FtpWebRequest and WebClient with the roots and credentials held in the
 * properties, which must be set before any call. The file and directory listings both parse the
 * detailed listing from ELencoFilesAndDirectoryFTP. Async transfers write progress into an
 * optional WPF ProgressBar and TextBlock and, on completion, show message boxes according to a
 * flag shared by all transfers. A finished download sets EndProcesso and ErroreProcesso for
 * callers that poll. The form-project upload needs UpLoadAsyncFormProject before
 * UpLoadAsyncFormProjectInizia.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace ElreDex.Ftp
{
  // La Classe gestisce FTP
  // Uso : creare una istanza della classe TsFTP nel proprio programma e usarlo
  public class TsFTP
  {
    private string _dirRootHTTP, _dirRootFTP, _nHost, _nUte, _pwd;
    private System.Windows.Controls.ProgressBar _ptrProgrB;
    private System.Windows.Controls.TextBlock _ptrTextBlkProgrB;

    /// <summary>
    /// _flagDisplayMsg is overwritten by every transfer start, so each completion shows or hides
    /// its message by the latest call.
    /// </summary>
    private bool _flagDisplayMsg, _endProcess, _erroreProcess;

    // property
    public string DirectoryRootHTTP { set { _dirRootHTTP = value; } get { return _dirRootHTTP; } }
    public string DirectoryRootFTP { set { _dirRootFTP = value; } get { return _dirRootFTP; } }
    public string NomeHOST { set { _nHost = value; } get { return _nHost; } }
    public string NomeUtente { set { _nUte = value; } get { return _nUte; } }
    public string Password { set { _pwd = value; } get { return _pwd; } }
    public ProgressBar PTRProgressBar { set { _ptrProgrB = value; } get { return _ptrProgrB; } }
    public TextBlock PTRTextBlockProgressBar { set { _ptrTextBlkProgrB = value; } get { return _ptrTextBlkProgrB; } }
    public bool EndProcesso { set { _endProcess = value; } get { return _endProcess; } }
    public bool ErroreProcesso { set { _erroreProcess = value; } get { return _erroreProcess; } }

    /// <summary>
    /// Stays null until UpLoadAsyncFormProject creates it, so calling UpLoadAsyncFormProjectInizia
    /// first throws NullReferenceException.
    /// </summary>
    public System.Net.WebClient PTRClientFP;


    public TsFTP()
    {
      Init();
    }

    void Init()
    {
      // ErroreProcesso is not reset here and keeps the bool default of false.
      _flagDisplayMsg = false;
      PTRProgressBar = (ProgressBar)null;
      PTRTextBlockProgressBar = (TextBlock)null;
      EndProcesso = false;
    }


    // Elenco generico files e dir
    public bool ELencoFilesAndDirectoryFTP(List<string> _vect, bool dettaglio = false)
    {
      // The list is cleared before the request, so a failed request returns false with an empty
      // list.
      _vect.Clear();
      try
      {
        string res;

        FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri("ftp://" + DirectoryRootFTP));
        request.UseBinary = true;
        request.Credentials = new NetworkCredential(NomeUtente, Password);
        // A plain listing gives bare names, while the detailed one gives Unix-style lines that
        // ELencoFilesFTP and ELencoDirectoryFTP split into fields.
        if (dettaglio == false)
          request.Method = WebRequestMethods.Ftp.ListDirectory;
        else
          request.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
        WebResponse response = request.GetResponse();
        StreamReader reader = new StreamReader(response.GetResponseStream());
        while (reader.EndOfStream == false)
        {
          res = reader.ReadLine();
          // Only lines equal to "." or ".." are dropped, which matches in plain mode; detailed
          // lines carry permissions and sizes, so the helpers filter dot names again.
          if ((string.Compare(res, ".") != 0) && (string.Compare(res, "..") != 0))
            _vect.Add(res);
        }

        reader.Close();
        response.Close();
      }
      catch (WebException ex)
      {
        // Only WebException is caught here; other exceptions thrown while reading reach the
        // caller.
        System.Windows.MessageBox.Show(ex.Message, "Errore", MessageBoxButton.OK, MessageBoxImage.Warning);
        return (false);
      }
      return (true);
    }


    // Elenco FILES
    public bool ELencoFilesFTP(List<string> _vect)
    {
      _vect.Clear();

      List<string> vFT = new List<string>();
      if (ELencoFilesAndDirectoryFTP(vFT, true) == true)
      {
        foreach (string s in vFT)
        {
          // A limit of 9 keeps a name with spaces whole as the last element: "-rw-r--r-- 1 u g 120
          // Jan 1 10:00 my file.txt" gives arr[8] = "my file.txt".
          string[] arr = s.Split(new char[] { ' ' }, 9, StringSplitOptions.RemoveEmptyEntries);
          // A line counts as a file only when its permission field starts with "-r".
          if (arr[0].Substring(0, 2) == "-r")
            _vect.Add(arr[arr.Length - 1].Trim());
        }
        return (true);
      }
      return (false);
    }

    // Elenco DIRECTORY
    public bool ELencoDirectoryFTP(List<string> _vect)
    {
      _vect.Clear();

      List<string> vFT = new List<string>();
      if (ELencoFilesAndDirectoryFTP(vFT, true) == true)
      {
        foreach (string s in vFT)
        {
          string[] arr = s.Split(new char[] { ' ' }, 9, StringSplitOptions.RemoveEmptyEntries);
          // Lines whose permission field starts with "dr" are directories; the name field is
          // checked for "." and ".." because the whole line never equals them.
          if (arr[0].Substring(0, 2) == "dr")
            if ((string.Compare(arr[arr.Length - 1].Trim(), ".") != 0) && (string.Compare(arr[arr.Length - 1].Trim(), "..") != 0))
              _vect.Add(arr[arr.Length - 1].Trim());
        }
        return (true);
      }
      return (false);
    }


    /// <summary>
    /// The argument is not joined to DirectoryRootFTP, so the caller passes host plus path. Any
    /// WebException, whether the path is missing, the login is refused or the host cannot be
    /// reached, yields false.
    /// </summary>
    public bool IsDirectoryExists(string directory)
    {
      try
      {
        FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri("ftp://" + directory + "/"));
        request.UseBinary = true;
        request.Credentials = new NetworkCredential(NomeUtente, Password);
        request.Method = WebRequestMethods.Ftp.ListDirectory;


        FtpWebResponse response = (FtpWebResponse)request.GetResponse();
        response.Close();
      }
      catch (WebException)
      {
        return (false);
      }

      return (true);
    }
    /// <summary>
    /// Creates the directory.
    /// </summary>
    /// <param name="directory">The directory.</param>
    /// <returns></returns>
    public bool CreateDirectory(string directory)
    {
      // Creation is skipped when the listing succeeds, so an existing directory returns true
      // without a request.
      if (!IsDirectoryExists(directory))
      {
        try
        {
          FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri("ftp://" + directory));
          request.Method = WebRequestMethods.Ftp.MakeDirectory;
          request.Credentials = new NetworkCredential(NomeUtente, Password);
          request.UsePassive = true;
          request.UseBinary = true;
          request.KeepAlive = false;
          // The response body is unused; reaching this block without an exception is what signals
          // success.
          using (FtpWebResponse resp = (FtpWebResponse)request.GetResponse())
          {


          }
        }
        catch (WebException ex)
        {
          MessageBox.Show(ex.Message, directory, MessageBoxButton.OK, MessageBoxImage.Warning);
          return (false);
        }
      }
      return (true);
    }

    // DETETE PUT FTP
    public void DeleteFileFromServer(string filename)
    {
      // With no try block, a WebException from a missing file or a refused login goes to the
      // caller.
      FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri("ftp://" + _dirRootFTP + filename));
      request.Method = WebRequestMethods.Ftp.DeleteFile;
      request.Credentials = new NetworkCredential(NomeUtente, Password);
      FtpWebResponse response = (FtpWebResponse)request.GetResponse();
      response.Close();
    }


    // UP LOAD ASINCRONO  VER X
    public void UpLoadAsync(string fileSourceAll, string fileTarget, bool msg)
    {
      _flagDisplayMsg = msg;
      WebClient client = new WebClient();
      client.Credentials = new NetworkCredential(NomeUtente, Password);
      // Both handlers update the same shared bar and text, so overlapping transfers overwrite each
      // other's display.
      client.UploadProgressChanged += new UploadProgressChangedEventHandler(client_UploadProgressChanged);
      client.UploadFileCompleted += new UploadFileCompletedEventHandler(client_UploadFileCompleted);
      client.UploadFileAsync(new Uri("ftp://" + _dirRootFTP + fileTarget), fileSourceAll);
    }

    // X UP LOAD proiect
    public void UpLoadAsyncFormProject(bool msg)
    {
      _flagDisplayMsg = msg;
      PTRClientFP = new WebClient();
      PTRClientFP.Credentials = new NetworkCredential(NomeUtente, Password);
      // Only the progress handler is attached, so client_UploadFileCompleted never runs for this
      // client: no completion message and no reset of the bar.
      PTRClientFP.UploadProgressChanged += new UploadProgressChangedEventHandler(client_UploadProgressChanged);
    }
    public void UpLoadAsyncFormProjectInizia(string fileSourceAll, string fileTarget)
    {
      PTRClientFP.UploadFileAsync(new Uri("ftp://" + _dirRootFTP + fileTarget), fileSourceAll);
    }


    // UP LOAD NO ASINCRONO
    public void UpLoadNoAsync(string fileSourceAll, string fileTarget)
    {
      WebClient client = new WebClient();
      client.Credentials = new NetworkCredential(NomeUtente, Password);
      // Blocks until the upload ends; errors are thrown to the caller instead of shown.
      client.UploadFile(new Uri("ftp://" + _dirRootFTP + fileTarget), fileSourceAll);
    }

    private void client_UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
    {
      // Displays the transfer progress.
      if (PTRProgressBar != null)
      {
        // Byte counts are divided by 100 with integer division, and the ratio is kept: 12345 total
        // and 6789 sent give Maximum 123 and Value 67.
        PTRProgressBar.Maximum = e.TotalBytesToSend / 100;
        PTRProgressBar.Value = e.BytesSent / 100;
        if (PTRTextBlockProgressBar != null)
        {
          // Doubles avoid integer division: 6789 / 12345 * 100 formats as "54.99" with N2, using
          // the current culture's decimal separator.
          double bt = e.BytesSent, bT = e.TotalBytesToSend;
          PTRTextBlockProgressBar.Text = "Upload " + ((bt / bT) * 100).ToString("N2") + "%";
        }
      }
    }

    private void client_UploadFileCompleted(object sender, UploadFileCompletedEventArgs e)
    {
      // Errors are always shown; the success message depends on _flagDisplayMsg.
      if (e.Error != null)
        MessageBox.Show(e.Error.Message, "Errore", MessageBoxButton.OK, MessageBoxImage.Warning);
      else if (_flagDisplayMsg)
        MessageBox.Show("Up Load Completato", "Avviso");
      if (PTRProgressBar != null)
        PTRProgressBar.Value = 0;
      if (PTRTextBlockProgressBar != null)
        PTRTextBlockProgressBar.Text = "";
    }

    // DOWN LOAD ASINCRONO
    public void DownloadAsync(string nFileDown, string nFileTargetAll, bool msg)
    {
      _flagDisplayMsg = msg;
      using (WebClient client = new WebClient())
      {
        client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
        client.DownloadFileCompleted += new AsyncCompletedEventHandler(client_DownloadFileCompleted);
        if (nFileDown.IndexOf("http", 0) == (-1))
          client.DownloadFileAsync(new Uri("http://" + _dirRootHTTP + nFileDown), nFileTargetAll);
        else
          client.DownloadFileAsync(new Uri(nFileDown), nFileTargetAll);
      }
    }

    private void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
      // Every progress tick marks the download as unfinished, and only the completion handler sets
      // it back to true.
      EndProcesso = false;
      if (PTRProgressBar != null)
      {
        PTRProgressBar.Maximum = e.TotalBytesToReceive / 100;
        PTRProgressBar.Value = e.BytesReceived / 100;
      }
      // Unlike the upload handler, the text is updated even when no progress bar is set.
      if (PTRTextBlockProgressBar != null)
      {
        double bt = e.BytesReceived, bT = e.TotalBytesToReceive;
        PTRTextBlockProgressBar.Text = "Download " + ((bt / bT) * 100).ToString("N2") + "%";
      }
    }

    void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
    {
      if (e.Error != null)
        MessageBox.Show(e.Error.Message, "Errore", MessageBoxButton.OK, MessageBoxImage.Warning);
      else if (_flagDisplayMsg)
        MessageBox.Show("Download Completato");
      if (PTRProgressBar != null)
        PTRProgressBar.Value = 0;
      if (PTRTextBlockProgressBar != null)
        PTRTextBlockProgressBar.Text = "";
      // ErroreProcesso is assigned before EndProcesso, so a poller that sees the end flag reads
      // the final error state.
      ErroreProcesso = e.Error != null;
      EndProcesso = true;
    }

    // DOWN LOAD NO ASINCRONO
    public void DownloadNoAsync(string nFileDown, string nFileTargetAll)
    {
      WebClient client = new WebClient();
      // Synchronous HTTP download from the HTTP root only, with no "http" check on the name;
      // errors go to the caller.
      client.DownloadFile(new Uri("http://" + _dirRootHTTP + nFileDown), nFileTargetAll);
      client.Dispose();
    }




  }
}
