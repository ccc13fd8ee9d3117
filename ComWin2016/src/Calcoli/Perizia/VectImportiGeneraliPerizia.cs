/*
 * Keeps one amount row per perizia in a list indexed from 1 to NUMERO_MAX_PERIZIE, fills it from
 * and writes it back to a FileDatiGeneraliLavoro row by row, and holds the sum of the
 * submission-act amounts. PtrFileDatiGeneraliLavoro must be set before CaricaDatiDaFile or
 * MemorizzaDati are called. Loading recomputes the total itself, but edits made through
 * DatiPerizia need an explicit Ricalcola.
 */
using ComWin2016.Calcoli.Definizioni;
using ComWin2016.Calcoli.FilesComWin;
using System;
using System.Collections.Generic;

namespace ComWin2016.Calcoli.Perizia
{
    internal class VectImportiGeneraliPerizia
    {
        private List<RigoImportiDatiPerizia> _vect;
        private double _iTotalePerizie;
        private FileDatiGeneraliLavoro _ptrFileDtg;                             // il file puntato da qui, quando esiste

        #region Property

        public double ImportoTotalePerizie
        {
            get { return _iTotalePerizie; }
            set { _iTotalePerizie = value; }
        }

        public List<RigoImportiDatiPerizia> DatiPerizia
        {
            get { return _vect; }
        }

        public FileDatiGeneraliLavoro PtrFileDatiGeneraliLavoro
        {
            get { return _ptrFileDtg; }
            set { _ptrFileDtg = value; }
        }
        #endregion

        #region Costructor

        public VectImportiGeneraliPerizia()
        {
            Init();
            Alloca();
        }

        private void Init()
        {
            _vect = null;
            PtrFileDatiGeneraliLavoro = null;
            ImportoTotalePerizie = 0;
        }

        /// <summary>
        /// l'array avra' dimensione: NUMERO_MAX_PERIZIE + uno di cautela
        /// </summary>
        private void Alloca()
        {
            // N.B. si alloca un record in in piu' per avere tutto indicizzato e semplificare la scrittura
            //      la posizione [0] non verra' mai usata, ma polymai dispiace e non disturba piu di tanto 
            _vect = new List<RigoImportiDatiPerizia>();
            // The loop runs with <=, so the list holds NUMERO_MAX_PERIZIE + 1 rows: with a maximum
            // of 10 there are 11 rows, and index 0 is left unused.
            for (int i = 0; i <= DefinizioniGenerali.NUMERO_MAX_PERIZIE; i++)
            {
                _vect.Add(new RigoImportiDatiPerizia());
            }
        }
        public void DisposeDati()
        {
            _vect.Clear();
            // Init runs after Clear and sets _vect to null, so after this DatiPerizia returns null
            // rather than an empty list.
            Init();
        }
        #endregion

        #region metodi pubblici
        public void CaricaDatiDaFile()
        {
            int i;
            string sDesc = "";
            Double dAtto = 0, dNuovoStanz = 0, dSicOri = 0, dSicPost = 0;

            for (i = 1; i <= DefinizioniGenerali.NUMERO_MAX_PERIZIE; i++)
            {

                // The same ref variables receive row i on every pass, so only the values just read
                // are used.
                PtrFileDatiGeneraliLavoro.GetRigoImportoDatiPerizie(i, ref sDesc, ref dAtto, ref dNuovoStanz, ref dSicOri, ref dSicPost);
                // An empty description marks an unused slot, and the row is zeroed so values from
                // an earlier load do not remain.
                if (!String.IsNullOrEmpty(sDesc))
                {
                    DatiPerizia[i].AssegnaDatiPerizie(sDesc, dAtto, dNuovoStanz, dSicOri, dSicPost);
                }
                else
                {
                    DatiPerizia[i].Azzera();
                }
            }

            Ricalcola();
        }

        public void Ricalcola()
        {

            ImportoTotalePerizie = 0;
            for (int i = 1; i <= DefinizioniGenerali.NUMERO_MAX_PERIZIE; i++)
            {
                // Only ImportoAttoSottomissione goes into the total, starting from index 1 so the
                // unused row 0 is skipped.
                ImportoTotalePerizie += DatiPerizia[i].ImportoAttoSottomissione;
            }

        }
        public void MemorizzaDati()
        {
            for (int i = 1; i <= DefinizioniGenerali.NUMERO_MAX_PERIZIE; i++)
            {

                // Every slot is written back, including the zeroed ones.
                PtrFileDatiGeneraliLavoro.SetRigoImportoDatiPerizie(i, DatiPerizia[i].Descrizione,
                                                            DatiPerizia[i].ImportoAttoSottomissione,
                                                            DatiPerizia[i].ImportoNuovoStanziamento,
                                                            DatiPerizia[i].ImportoSicurezzaOrigine,
                                                            DatiPerizia[i].ImportoSicurezzaModificato);
            }
        }

        #endregion
    }
}
