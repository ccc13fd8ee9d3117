using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Prezzi;
using ComWin2016.Files.ABase;

namespace ComWin2016.Calcoli.Stampe.Virtuale
{
    /// <summary>
    /// Base di ogni stampa: tiene il lavoro, le opzioni, le righe del report e i totali progressivi.
    /// I dati di testata (valute, ditta, descrizione del lavoro) si leggono quando si assegna il lavoro.
    /// </summary>
    internal class StampaVirtuale
    {
        #region Variabili di classe
        Lavoro _ptrLav;
        DatiOpzioniStampa _opzSt;
        CalcolaPrezzo _cPrezzo;
        List<RigaStampaStimulSoft> _vRecs;
        List<RigoStampaAllegato> _vAllegati;
        List<DatiFileValute> _vSglValute;
        DataTable _recs, _recsTemp, _recsPrimeReg;
        FontPerStampe _fntArticolo;
        List<FontPerStampe> _fntRipa;
        string _ragSocDitta, _descrLavoro;
        string _oldCls, _oldRipa1, _oldRipa2, _oldRipa3;
        int _oldSudd, _grp, _cntProgr;
        bool _flaSommaImpoIniz;
        double _iTot, _iComputo, _iProgrRipa;
        double _iTotNetto, _iTotNettoProgr, _iTotMOpera, _iTotMOperaProgr, _iTotSicu, _iTotSicuProgr;

        public BackgroundWorker PTRWorker;
        #endregion

        #region Proprieta'
        /// <summary>
        /// Assegnando il lavoro si leggono le sigle delle valute, la ragione sociale e la descrizione del lavoro,
        /// e il calcolo dei prezzi lavora sullo stesso lavoro.
        /// </summary>
        public Lavoro PtrLavoro
        {
            get { return _ptrLav; }
            set
            {
                _ptrLav = value;
                _cPrezzo.PtrLavoro = value;
                _vSglValute.Clear();
                if (value == null)
                    return;
                value.PtrMagazzino.SigleDisplayValute(_vSglValute);
                _ragSocDitta = value.PtrFileDatiGeneraliLavoro.GetRagSocStudio1();
                _descrLavoro = value.PtrFileDatiGeneraliLavoro.GetNomeOpera1() + value.PtrFileDatiGeneraliLavoro.GetNomeOpera2()
                    + value.PtrFileDatiGeneraliLavoro.GetNomeOpera3() + value.PtrFileDatiGeneraliLavoro.GetNomeOpera4();
            }
        }
        public DatiOpzioniStampa OpzioniStampa { get => _opzSt; set => _opzSt = value; }
        public List<RigaStampaStimulSoft> VectRecordsStampa { get => _vRecs; set => _vRecs = value; }
        public List<RigoStampaAllegato> VectElencoAllegati { get => _vAllegati; set => _vAllegati = value; }
        protected CalcolaPrezzo PtrCalcolaPrezzo { get => _cPrezzo; set => _cPrezzo = value; }
        protected List<DatiFileValute> VettoreSigleValute { get => _vSglValute; }
        protected DataTable RecordsStampa { get => _recs; set => _recs = value; }
        protected DataTable RecordsStampaTemp { get => _recsTemp; set => _recsTemp = value; }
        protected DataTable RecordsStampaPrimeRegistrazioni { get => _recsPrimeReg; set => _recsPrimeReg = value; }
        protected FontPerStampe FontDescrizioneArticolo { get => _fntArticolo; }
        /// <summary>
        /// Indicizzato per livello di ripartizione, da 1 a 3.
        /// </summary>
        protected List<FontPerStampe> FontDescrizioneRipartizione { get => _fntRipa; }
        protected string RagioneSocialeDitta { get => _ragSocDitta; set => _ragSocDitta = value; }
        protected string DescrizioneLavoro { get => _descrLavoro; set => _descrLavoro = value; }
        protected string OldClasse { get => _oldCls; set => _oldCls = value; }
        protected string OldCodiceRipartizione1 { get => _oldRipa1; set => _oldRipa1 = value; }
        protected string OldCodiceRipartizione2 { get => _oldRipa2; set => _oldRipa2 = value; }
        protected string OldCodiceRipartizione3 { get => _oldRipa3; set => _oldRipa3 = value; }
        protected int OldSuddivisione { get => _oldSudd; set => _oldSudd = value; }
        protected int Gruppo { get => _grp; set => _grp = value; }
        protected int ContatoreProgressivo { get => _cntProgr; set => _cntProgr = value; }
        protected bool FlaSommaImportoIniziale { get => _flaSommaImpoIniz; set => _flaSommaImpoIniz = value; }
        protected double ImportoTotale { get => _iTot; set => _iTot = value; }
        protected double ImportoComputo { get => _iComputo; set => _iComputo = value; }
        protected double ImportoProgressivoRipartizioni { get => _iProgrRipa; set => _iProgrRipa = value; }
        protected double ImportoTotaleNetto { get => _iTotNetto; set => _iTotNetto = value; }
        protected double ImportoTotaleNettoProgressivo { get => _iTotNettoProgr; set => _iTotNettoProgr = value; }
        protected double ImportoTotaleManoOpera { get => _iTotMOpera; set => _iTotMOpera = value; }
        protected double ImportoTotaleManoOperaProgressivo { get => _iTotMOperaProgr; set => _iTotMOperaProgr = value; }
        protected double ImportoTotaleSicurezza { get => _iTotSicu; set => _iTotSicu = value; }
        protected double ImportoTotaleSicurezzaProgressivo { get => _iTotSicuProgr; set => _iTotSicuProgr = value; }
        #endregion

        #region Costruttori
        public StampaVirtuale()
        {
            _cPrezzo = new CalcolaPrezzo();
            _vRecs = new List<RigaStampaStimulSoft>();
            _vAllegati = new List<RigoStampaAllegato>();
            _vSglValute = new List<DatiFileValute>();
            _fntArticolo = new FontPerStampe();
            _fntRipa = new List<FontPerStampe>();
            // 4 voci: la 0 non si usa, le altre sono i livelli delle ripartizioni
            for (int a = 0; a <= 3; a++)
                _fntRipa.Add(new FontPerStampe());
            _recs = new DataTable();
            _ptrLav = null;
            _opzSt = null;
            PTRWorker = null;
            _ragSocDitta = _descrLavoro = "";
            _oldCls = _oldRipa1 = _oldRipa2 = _oldRipa3 = "";
            _oldSudd = _grp = _cntProgr = 0;
            _flaSommaImpoIniz = false;
        }
        #endregion

        #region Metodi
        /// <summary>
        /// Il messaggio va al dialogo di avanzamento solo se c'e' il worker (come ProgressDialog.Report).
        /// </summary>
        protected void MessaggioElaborazione(string s)
        {
            if (PTRWorker != null)
                PTRWorker.ReportProgress(0, s);
        }

        /// <summary>
        /// Alloca le tabelle in cui le query pongono le registrazioni da stampare.
        /// </summary>
        protected void AllocaRecordStampa()
        {
            DeAllocaRecordsStampa();
            _recs = new DataTable();
            _recsPrimeReg = new DataTable();
        }

        protected void DeAllocaRecordsStampa()
        {
            foreach (DataTable t in new[] { _recs, _recsTemp, _recsPrimeReg })
                if (t != null)
                    t.Dispose();
            _recs = _recsTemp = _recsPrimeReg = null;
        }

        /// <summary>
        /// Libera le tabelle di lavoro; le righe di stampa restano per il report.
        /// </summary>
        public void DisposeDati()
        {
            DeAllocaRecordsStampa();
        }

        /// <summary>
        /// Descrizione RTF dell'articolo dell'elenco prezzi (flagAP: delle analisi prezzi).
        /// </summary>
        protected string DescrizioneArticolo(string clsLunga, int sudd, bool flagAP)
        {
            DescrizioneArticoloDaFile(clsLunga, sudd, flagAP, out string dRtf, out string dQry);
            return dRtf;
        }

        /// <summary>
        /// Descrizione in testo semplice dell'articolo dell'elenco prezzi (flagAP: delle analisi prezzi).
        /// </summary>
        protected string DescrizioneArticoloQRY(string clsLunga, int sudd, bool flagAP)
        {
            DescrizioneArticoloDaFile(clsLunga, sudd, flagAP, out string dRtf, out string dQry);
            return dQry;
        }

        void DescrizioneArticoloDaFile(string clsLunga, int sudd, bool flagAP, out string dRtf, out string dQry)
        {
            if (flagAP)
                PtrLavoro.PtrMagazzino.PtrFileDt5DesAP.DescrizioneArticolo(clsLunga, sudd, out dRtf, out dQry);
            else
                PtrLavoro.PtrMagazzino.PtrFileDt5Des.DescrizioneArticolo(clsLunga, sudd, out dRtf, out dQry);
        }

        /// <summary>
        /// Pone il testo nel formato RTF con il font indicato. Un testo gia' RTF resta com'e'.
        /// </summary>
        /// <param name="giustificato">true allinea il testo giustificato, false a sinistra</param>
        /// <param name="chiudiParagrafo">true chiude il paragrafo in fondo al testo</param>
        protected string DescrizioneRTF(string testo, string nomeFont, int dimensione, bool grassetto, bool corsivo,
            bool giustificato = false, bool chiudiParagrafo = true)
        {
            if (testo == null)
                testo = "";
            if (testo.IndexOf("{\\rtf1") != -1)
                return testo;

            StringBuilder s = new StringBuilder();
            s.Append("{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0 ").Append(nomeFont).Append(";}}\\pard");
            s.Append(giustificato ? "\\qj" : "\\ql").Append("\\f0\\fs").Append(dimensione * 2);
            if (grassetto)
                s.Append("\\b");
            if (corsivo)
                s.Append("\\i");
            s.Append(' ');
            foreach (char c in testo.Replace("\r\n", "\n"))
            {
                if (c == '\\' || c == '{' || c == '}')
                    s.Append('\\').Append(c);
                else if (c == '\n')
                    s.Append("\\line ");
                else if (c > 127)
                    s.Append("\\u").Append((int)c).Append('?');
                else
                    s.Append(c);
            }
            if (chiudiParagrafo)
                s.Append("\\par");
            return s.Append('}').ToString();
        }
        #endregion
    }
}
