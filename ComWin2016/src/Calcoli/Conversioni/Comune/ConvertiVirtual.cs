using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.Definizioni;
using ComWin2016.Calcoli.ElencoPrezzi;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Files.ABase;

namespace ComWin2016.Calcoli.Conversioni.Comune
{
    /// <summary>
    /// Shared base of the conversions: the source (a file or the folder of a job), the data of the
    /// new job to create, the job itself and the progress worker.
    /// </summary>
    internal class ConvertiVirtual
    {
        Lavoro _ptrLavoro;
        DatiCreazioneNuovoLavoro _dtCreaNewLav;
        string _nFileSorgente;
        string _nDirLavoro;
        List<DatiFileUnitaMisura> _vectUm;
        //
        public BackgroundWorker PTRWorker;
        //
        public Lavoro PtrLavoro { get => _ptrLavoro; set => _ptrLavoro = value; }
        public DatiCreazioneNuovoLavoro PtrDatiCreazioneNuovoLavoro { get => _dtCreaNewLav; set => _dtCreaNewLav = value; }
        public string NomeFileSorgente { get => _nFileSorgente; set => _nFileSorgente = value; }
        public string NomeDirectoryLavoro { get => _nDirLavoro; set => _nDirLavoro = value; }
        //
        protected void MessaggioElaborazione(string s)
        {
            // Without a worker the message is dropped, so a conversion can run with no progress
            // dialog.
            if (PTRWorker != null)
            {
                PTRWorker.ReportProgress(0, s);
            }
        }
        public ConvertiVirtual()
        {
            Init();
        }

        private void Init()
        {
            _ptrLavoro = null;
            _dtCreaNewLav = null;
            _nFileSorgente = "";
            _nDirLavoro = "";
            _vectUm = new List<DatiFileUnitaMisura>();
        }

        #region Lavori
        /// <summary>
        /// True when the source folder holds the measures of the book with this suffix; a book
        /// without them is not converted.
        /// </summary>
        protected bool ExistsFile(string ext)
        {
            return File.Exists(NomeDirectoryLavoro + "Cdes" + ext + ".Xml");
        }

        /// <summary>
        /// Creates the folder of the new job with its Moduli subfolder and copies there the forms
        /// found in the Moduli subfolder of the source job.
        /// </summary>
        protected void CopiaDeiModuli()
        {
            MessaggioElaborazione("Copia della modulistica del lavoro");
            string dirModuli = PtrDatiCreazioneNuovoLavoro.NomeLavoroCompleto + "\\Moduli\\";
            Directory.CreateDirectory(dirModuli);
            if (!Directory.Exists(NomeDirectoryLavoro + "\\Moduli")) return;
            foreach (string nFile in Directory.GetFiles(NomeDirectoryLavoro + "\\Moduli"))
                File.Copy(nFile, dirModuli + Path.GetFileName(nFile), true);
        }
        #endregion

        #region Elenchi prezzi
        /// <summary>
        /// Creates the new job of a price-list conversion with the base archives; false when the
        /// job cannot be created.
        /// </summary>
        protected bool GeneraLavoroElencoPrezzi()
        {
            MessaggioElaborazione("Generazione del nuovo lavoro");
            PtrLavoro = new Lavoro { DatiPathLavoro = PtrDatiCreazioneNuovoLavoro };
            if (!PtrLavoro.CreaNuovoLavoro(false)) return false;
            MessaggioElaborazione("Inizializzazione dei dati generali del lavoro");
            PtrLavoro.InizializzaDatiGenElencoPrezzi();
            PtrLavoro.InizializzaDatiGeneraliLavoro();
            PtrLavoro.CopiaArchiviDiBase();
            PtrLavoro.PtrMagazzino.PtrFileUnitaMisura.ElencoUnitaMisura(_vectUm, true);
            return true;
        }

        /// <summary>
        /// Appends one article (class, description, unit, price 1 and its labour percentage) to
        /// the price list of the new job; a unit not yet in the job is added with rounding 2.
        /// </summary>
        protected void MemorizzaArticoloElencoPrezzi(string classe, string descrizione, string um, double prezzo, double percManoOpera)
        {
            MessaggioElaborazione("Memorizzazione dell'articolo con classe " + classe);
            ClasseArticolo classeArticolo = new ClasseArticolo(classe);
            DatiFileDt5Cla datiFileDt5Cla = new DatiFileDt5Cla(0);
            DatiFileDt5Des datiFileDt5Des = new DatiFileDt5Des();
            datiFileDt5Cla.ClasseLunga = classeArticolo.ClasseLunga;
            datiFileDt5Cla.ClasseCorta = classeArticolo.ClasseCorta;
            datiFileDt5Cla.DescrizioneRTF = datiFileDt5Cla.DescrizioneQRY = descrizione;
            datiFileDt5Cla.UnitaMisura = um;
            for (int k = 1; k <= DefinizioniGenerali.NUMEROPREZZI; k++)
                datiFileDt5Cla.Prezzo[k].DecimaliValuta = 2;
            datiFileDt5Cla.Prezzo[1].PrezzoNetto = datiFileDt5Cla.Prezzo[1].PrezzoTotale = prezzo;
            datiFileDt5Cla.Prezzo[1].PercentualeManoOpera = percManoOpera;
            datiFileDt5Des.ClasseLunga = classeArticolo.ClasseLunga;
            datiFileDt5Des.NumeroProgressivo = 1;
            datiFileDt5Des.DescrizioneRTF = datiFileDt5Des.DescrizioneQRY = descrizione;
            PtrLavoro.PtrMagazzino.PtrFileDt5Cla.ScriviRecordAppend(datiFileDt5Cla);
            PtrLavoro.PtrMagazzino.PtrFileDt5Des.ScriviRecordAppend(datiFileDt5Des);

            if (string.IsNullOrEmpty(um) || _vectUm.Exists(u => string.Compare(u.Codice, um) == 0)) return;
            DatiFileUnitaMisura datiUm = new DatiFileUnitaMisura { Codice = um, Arrotondamento = 2 };
            _vectUm.Add(datiUm);
            PtrLavoro.PtrMagazzino.PtrFileUnitaMisura.ScriviRecordAppend(datiUm);
        }

        /// <summary>
        /// Closes the new job; it does nothing when no job was created.
        /// </summary>
        protected void ChiudiLavoroElencoPrezzi()
        {
            if (PtrLavoro == null) return;
            PtrLavoro.CloseDataBase();
            PtrLavoro.DisposeDati();
            PtrLavoro = null;
        }
        #endregion
    }
}
