/*
 * Holds the inputs for exporting a job: the Lavoro, print options, the list of print rows and a
 * target file name. The constructor leaves all of these null or empty until a caller sets them.
 * Subclasses can build a job description from the four work-name parts, and can send status text
 * through an optional BackgroundWorker.
 */
using System.Collections.Generic;
using System.ComponentModel;
using ElreDex.ProgressDialog;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Stampe.Virtuale;


namespace ComWin2016.Calcoli.Esportazioni.Virtuale
{
    internal class EsportazioneLavoroVirtual
    {
        Lavoro _ptrLavoro;
        DatiOpzioniStampa _opzSt;
        List<RigaStampaStimulSoft> _vRecs;

        string _nFileTarget;
        //
        public BackgroundWorker PTRWorker;
        //
        public Lavoro PtrLavoro { get => _ptrLavoro; set => _ptrLavoro = value; }
        public List<RigaStampaStimulSoft> VectRecordsStampa { get => _vRecs; set => _vRecs = value; }   
        public DatiOpzioniStampa OpzioniStampa { get => _opzSt; set => _opzSt = value; }
        public string NomeFileTarget { get => _nFileTarget; set => _nFileTarget = value; }
        //
        protected string DescrizioneLavoro { get => (PtrLavoro.PtrFileDatiGeneraliLavoro.GetNomeOpera1() + PtrLavoro.PtrFileDatiGeneraliLavoro.GetNomeOpera2()) + (PtrLavoro.PtrFileDatiGeneraliLavoro.GetNomeOpera3() + PtrLavoro.PtrFileDatiGeneraliLavoro.GetNomeOpera4()); }
        //
        protected void MessaggioElaborazione(string s)
        {
            // Status text is sent only when a worker has been attached; otherwise the message is
            // silently dropped.
            if (PTRWorker != null)
            {
                // The percentage is always 0 and the text travels as the UserState. The worker
                // must have WorkerReportsProgress enabled, or this call throws.
                PTRWorker.ReportProgress(0, s);
            }
        }
        public EsportazioneLavoroVirtual()
        {
            Init();
        }

        private void Init()
        {
            _ptrLavoro = null;
            _vRecs = null;
            _opzSt = null;
            // The target name starts as an empty string, while the other three fields start as
            // null.
            _nFileTarget = "";
        }
    }
}
