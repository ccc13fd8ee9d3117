using System;
using System.IO;
using System.Xml.Linq;

namespace TsDialoghiComuni.Configurazione
{
    /// <summary>
    /// Settaggi generali del programma: le cartelle di lavoro e l'uso di MS Office, letti e scritti
    /// nel file Configurazione.Xml della cartella del programma, e i dati della versione di prova.
    /// Le cartelle terminano sempre con il separatore: i chiamanti vi accodano i nomi dei file.
    /// </summary>
    public class SettaggiGenerali
    {
        #region Dichiarazioni Variabili

        private const string NomeFileConfigurazione = "Configurazione.Xml";

        private string _pathLavori;
        private string _pathArchiviBase;
        private string _pathReport;
        private string _pathModulistica;
        private string _pathTemporanea;

        #endregion

        #region Accesso Membri

        /// <summary>
        /// Cartella del programma, dove risiede il file di configurazione
        /// </summary>
        public string PathProgramma
        {
            get { return ConSeparatore(AppDomain.CurrentDomain.BaseDirectory); }
        }

        public string PathLavori
        {
            get { return _pathLavori; }
            set { _pathLavori = ConSeparatore(value); }
        }

        public string PathArchiviBase
        {
            get { return _pathArchiviBase; }
            set { _pathArchiviBase = ConSeparatore(value); }
        }

        public string PathReport
        {
            get { return _pathReport; }
            set { _pathReport = ConSeparatore(value); }
        }

        public string PathModulistica
        {
            get { return _pathModulistica; }
            set { _pathModulistica = ConSeparatore(value); }
        }

        public string PathTemporanea
        {
            get { return _pathTemporanea; }
            set { _pathTemporanea = ConSeparatore(value); }
        }

        /// <summary>
        /// Vero per usare Word ed Excel di MS Office al posto degli editor interni
        /// </summary>
        public bool UtilizzoMsOffice { get; set; }

        /// <summary>
        /// Contenitore delle finestre MDI della finestra principale
        /// </summary>
        public object PtrMdiContainer { get; set; }

        /// <summary>
        /// Giorni di utilizzo rimasti della versione di prova: nessuno
        /// </summary>
        public int Utilizzabile
        {
            get { return 0; }
        }

        /// <summary>
        /// Avviso della versione di prova
        /// </summary>
        public string Trial
        {
            get { return "Versione di prova: il periodo di utilizzo del programma è terminato."; }
        }

        #endregion

        #region Costruttori & Distruttori

        /// <summary>
        /// Costruttore: cartelle predefinite sotto la cartella del programma
        /// </summary>
        public SettaggiGenerali()
        {
            this.PathLavori = Path.Combine(PathProgramma, "Lavori");
            this.PathArchiviBase = Path.Combine(PathProgramma, "ArchiviBase");
            this.PathReport = Path.Combine(PathProgramma, "Report");
            this.PathModulistica = Path.Combine(PathProgramma, "Modulistica");
            this.PathTemporanea = Path.GetTempPath();
            this.UtilizzoMsOffice = false;
            this.PtrMdiContainer = null;
        }

        #endregion

        #region Metodi

        /// <summary>
        /// Legge la configurazione, scrivendo quella predefinita se il file non c'è; falso se il
        /// file non si legge. Letta la configurazione, a prova finita solleva l'avviso della
        /// versione di prova: il chiamante decide allora con Utilizzabile.
        /// </summary>
        public bool LeggiConfigurazione()
        {
            if (!File.Exists(PathProgramma + NomeFileConfigurazione))
                this.ScriviConfigurazione();

            if (!this.LeggiParametri())
                return false;
            if (this.Utilizzabile <= 0)
                throw new InvalidOperationException(this.Trial);
            return true;
        }

        /// <summary>
        /// Rilegge i parametri dal file di configurazione e crea le cartelle che nomina; falso se il
        /// file manca o non si legge
        /// </summary>
        public bool LeggiParametri()
        {
            try
            {
                XElement radice = XDocument.Load(PathProgramma + NomeFileConfigurazione).Root;
                this.PathLavori = (string)radice.Element("PathLavori");
                this.PathArchiviBase = (string)radice.Element("PathArchiviBase");
                this.PathReport = (string)radice.Element("PathReport");
                this.PathModulistica = (string)radice.Element("PathModulistica");
                this.PathTemporanea = (string)radice.Element("PathTemporanea");
                this.UtilizzoMsOffice = (bool)radice.Element("UtilizzoMsOffice");
                this.CreaCartelle();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Scrive la configurazione corrente nel file di configurazione e crea le cartelle che nomina
        /// </summary>
        public void ScriviConfigurazione()
        {
            this.CreaCartelle();
            new XDocument(new XElement("Configurazione",
                              new XElement("PathLavori", this.PathLavori),
                              new XElement("PathArchiviBase", this.PathArchiviBase),
                              new XElement("PathReport", this.PathReport),
                              new XElement("PathModulistica", this.PathModulistica),
                              new XElement("PathTemporanea", this.PathTemporanea),
                              new XElement("UtilizzoMsOffice", this.UtilizzoMsOffice))).Save(PathProgramma + NomeFileConfigurazione);
        }

        /// <summary>
        /// Crea le cartelle della configurazione che mancano; la cartella temporanea solo se indicata
        /// </summary>
        private void CreaCartelle()
        {
            foreach (string path in new[] { PathLavori, PathArchiviBase, PathReport, PathModulistica, PathTemporanea })
                if (!string.IsNullOrEmpty(path))
                    Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Aggiunge il separatore finale a una cartella che non lo ha
        /// </summary>
        private static string ConSeparatore(string path)
        {
            if (string.IsNullOrEmpty(path) || path.EndsWith("\\") || path.EndsWith("/"))
                return path;
            return path + Path.DirectorySeparatorChar;
        }

        #endregion
    }
}
