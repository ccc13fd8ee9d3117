/*
 * Moves a work's suspension, resumption and extension dates between the general-data file reached
 * through Lavoro and seven input managers bound to one dialog's group boxes, canvases and borders.
 * The constructor wires the managers. FileToForm fills four padded row lists and three single-date
 * rows, then shows the presumed end date. FormToFile reads every manager back and writes through
 * the same file object. Row lists are padded to one past their maximum and numbered from index 1,
 * in step with the null kept at slot 0 of each Border list.
 */
using System.Collections.Generic;
using System.Windows.Controls;

using ElreDex.Date;

using ComWin2016.Dialoghi.Modulistica;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Definizioni;
using ComWin2016.GestoriInput.Modulistica;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.SospRipreLavori;


namespace ComWin2016.GestoreDialoghi.Modulistica
{
    class GestoreDialogoDateSospensioniRipreseLavori
    {
        private DlgWinDateSospensioneRipresaLavori _ptrDlgWinDateSospRiprLavori;     // Puntatore al dialogo specifico gestito.
        private Lavoro _ptrLavoro;                                      // Puntatore alla classe principale di gestione del lavoro.

        /// <summary>
        /// Border lists built in InitGestoriInput: slot 0 holds null and the following slots hold
        /// one group's dialog borders, in the order the matching input manager receives them.
        /// </summary>
        private List<Border> vectStDtSospRiprLavori;
        private GestoreInputDateSospensioneRipresaLavori inputDateSospensioneRipresaLavori;

        private List<Border> vectStDtSospRiprLavoriParz;
        private GestoreInputDateSospensioneRipresaLavoriParziale inputDateSospensioneRipresaLavoriParz;

        private List<Border> vectStProroghe;
        private GestoreInputDateProroghe inputDateProroghe;

        private List<Border> vectStProroghePeriz;
        private GestoreInputDateProroghe inputDateProroghePerizia;

        private List<Border> vectStFineLavoriProroga;
        private GestoreInputDataFineLavoriProroga inputDataFineLavoriProroga;

        private List<Border> vectStVerificaProroga;
        private GestoreInputDataVerificaProroga inputDataVerificaProroga;

        private List<Border> vectStFineLavori;
        /// <summary>
        /// Has the same manager type and the same one-border list layout as
        /// inputDataVerificaProroga, but is bound to the end-of-works group box and canvas.
        /// </summary>
        private GestoreInputDataVerificaProroga inputDataFineLavori;

        /// <summary>
        /// The dialog pointer must be stored before InitGestoriInput runs, because that method
        /// reads the dialog's controls; no data is loaded until FileToForm is called.
        /// </summary>
        public GestoreDialogoDateSospensioniRipreseLavori(DlgWinDateSospensioneRipresaLavori ptr, Lavoro _ptrL)
        {
            _ptrDlgWinDateSospRiprLavori = ptr;
            _ptrLavoro = _ptrL;
            InitGestoriInput();
        }

        private void InitGestoriInput()
        {
            // Index 0 is a null placeholder, and the four borders occupy slots 1 to 4.
            vectStDtSospRiprLavori= new List<Border>();
            vectStDtSospRiprLavori.Add(null);
            vectStDtSospRiprLavori.Add(_ptrDlgWinDateSospRiprLavori.brdNProgSospRiprLavori);
            vectStDtSospRiprLavori.Add(_ptrDlgWinDateSospRiprLavori.brdDataSospensione);
            vectStDtSospRiprLavori.Add(_ptrDlgWinDateSospRiprLavori.brdDataRipresa);
            vectStDtSospRiprLavori.Add(_ptrDlgWinDateSospRiprLavori.brdNGgSospensione);
            inputDateSospensioneRipresaLavori = new GestoreInputDateSospensioneRipresaLavori(_ptrDlgWinDateSospRiprLavori.grpBoxDateSospRiprLavori, _ptrDlgWinDateSospRiprLavori.cnvDateSospRiprLavori, vectStDtSospRiprLavori);
            // Only the full-suspension, extension and expert-report extension managers receive
            // PtrForm = this, and these are the three whose day counts
            // CalcoloDataPresuntaFineLavori adds up.
            inputDateSospensioneRipresaLavori.PtrForm = this;

            vectStDtSospRiprLavoriParz = new List<Border>();
            vectStDtSospRiprLavoriParz.Add(null);
            vectStDtSospRiprLavoriParz.Add(_ptrDlgWinDateSospRiprLavori.brdNProgSospRiprLavoriParziale);
            vectStDtSospRiprLavoriParz.Add(_ptrDlgWinDateSospRiprLavori.brdCoeffRiduzioneSospRiprLavoriParziale);
            vectStDtSospRiprLavoriParz.Add(_ptrDlgWinDateSospRiprLavori.brdDataSospensioneParziale);
            vectStDtSospRiprLavoriParz.Add(_ptrDlgWinDateSospRiprLavori.brdDataRipresaParziale);
            vectStDtSospRiprLavoriParz.Add(_ptrDlgWinDateSospRiprLavori.brdNGgSospensioneParziale);
            // Unlike the full-suspension manager, this one gets no PtrForm, and its list has an
            // extra coefficient border between the number and the dates.
            inputDateSospensioneRipresaLavoriParz = new GestoreInputDateSospensioneRipresaLavoriParziale(_ptrDlgWinDateSospRiprLavori.grpBoxDateSospRiprLavoriParziale, _ptrDlgWinDateSospRiprLavori.cnvDateSospRiprLavoriParziale, vectStDtSospRiprLavoriParz);

            vectStProroghe = new List<Border>();
            vectStProroghe.Add(null);
            vectStProroghe.Add(_ptrDlgWinDateSospRiprLavori.brdNProgProroga);
            vectStProroghe.Add(_ptrDlgWinDateSospRiprLavori.brdDataProroga);
            vectStProroghe.Add(_ptrDlgWinDateSospRiprLavori.brdNGgProroga);
            inputDateProroghe = new GestoreInputDateProroghe(_ptrDlgWinDateSospRiprLavori.grpBoxDateProroghe, _ptrDlgWinDateSospRiprLavori.cnvDateProroghe, vectStProroghe);
            inputDateProroghe.PtrForm = this;

            vectStProroghePeriz = new List<Border>();
            vectStProroghePeriz.Add(null);
            vectStProroghePeriz.Add(_ptrDlgWinDateSospRiprLavori.brdNProgProrogaPerizia);
            vectStProroghePeriz.Add(_ptrDlgWinDateSospRiprLavori.brdDataProrogaPerizia);
            vectStProroghePeriz.Add(_ptrDlgWinDateSospRiprLavori.brdNGgProrogaPerizia);
            inputDateProroghePerizia = new GestoreInputDateProroghe(_ptrDlgWinDateSospRiprLavori.grpBoxDateProroghePerizia, _ptrDlgWinDateSospRiprLavori.cnvDateProroghePerizia, vectStProroghePeriz);
            inputDateProroghePerizia.PtrForm = this;

            vectStFineLavoriProroga = new List<Border>();
            vectStFineLavoriProroga.Add(null);
            vectStFineLavoriProroga.Add(_ptrDlgWinDateSospRiprLavori.brdDataFineLavoriProroga);
            vectStFineLavoriProroga.Add(_ptrDlgWinDateSospRiprLavori.brdNGgFineLavoriProroga);
            inputDataFineLavoriProroga = new GestoreInputDataFineLavoriProroga(_ptrDlgWinDateSospRiprLavori.grpBoxDtFineLavoriProroga, _ptrDlgWinDateSospRiprLavori.cnvDtFineLavoriProroga, vectStFineLavoriProroga);

            vectStVerificaProroga = new List<Border>();
            vectStVerificaProroga.Add(null);
            vectStVerificaProroga.Add(_ptrDlgWinDateSospRiprLavori.brdDataVerificaProroga);
            inputDataVerificaProroga = new GestoreInputDataVerificaProroga(_ptrDlgWinDateSospRiprLavori.grpBoxDtVerificaProroga, _ptrDlgWinDateSospRiprLavori.cnvDtVerificaProroga, vectStVerificaProroga);

            vectStFineLavori = new List<Border>();
            vectStFineLavori.Add(null);
            vectStFineLavori.Add(_ptrDlgWinDateSospRiprLavori.brdDataFineLavori);
            inputDataFineLavori = new GestoreInputDataVerificaProroga(_ptrDlgWinDateSospRiprLavori.grpBoxDtFineLavori, _ptrDlgWinDateSospRiprLavori.cnvDtFineLavori, vectStFineLavori);
        }

        /// <summary>
        /// Loads the full suspensions from the general-data file, pads and numbers them, then hands
        /// the list to its input manager; FileToForm calls it first.
        /// </summary>
        private void InitSospensioni()
        {
            VettoreDataSospensioneRipresaLavori vect = new VettoreDataSospensioneRipresaLavori();
            vect.PtrFileDatiGeneraliLavoro = _ptrLavoro.PtrFileDatiGeneraliLavoro;
            vect.CaricaDateSospensioneRipresaLavori();

            // Padding runs from the loaded Count up to the maximum inclusive, so a short list ends
            // with Count = maximum + 1. For example, with 3 loaded rows and a maximum of 10, rows
            // are added for i = 3..10 and Count becomes 11. A list that is already that long is
            // left unchanged.
            for(int i= vect.DatiSospRipre.Count; i <= DefinizioniGenerali.NUMERO_MAX_SOSPENSIONI_RIPRESE; i++)
            {
                vect.DatiSospRipre.Add(new RigoDataSospensioneRipresaLavori());
            }

            // Numbering starts at 1 and leaves row 0 untouched; the padding above guarantees that
            // index maximum exists, so this loop cannot run past the list.
            for (int i = 1; i <= DefinizioniGenerali.NUMERO_MAX_SOSPENSIONI_RIPRESE; i++)
            {
                vect.DatiSospRipre[i].NumeroProgressivo = i;
            }

            inputDateSospensioneRipresaLavori.SetDati(vect.DatiSospRipre);
        }

        /// <summary>
        /// Uses the same load, pad and number sequence as InitSospensioni, reading the partial
        /// suspensions and using the same maximum as the full ones.
        /// </summary>
        private void InitSospensioniParziali()
        {
            VettoreDataSospensioneRipresaLavoriParziali vect = new VettoreDataSospensioneRipresaLavoriParziali();
            vect.PtrFileDatiGeneraliLavoro = _ptrLavoro.PtrFileDatiGeneraliLavoro;
            vect.CaricaDateSospensioneRipresaLavori();

            for (int i = vect.DatiSospRipre.Count; i <= DefinizioniGenerali.NUMERO_MAX_SOSPENSIONI_RIPRESE; i++)
            {
                vect.DatiSospRipre.Add(new RigoDataSospensioneRipresaLavori());
            }

            for (int i = 1; i <= DefinizioniGenerali.NUMERO_MAX_SOSPENSIONI_RIPRESE; i++)
            {
                vect.DatiSospRipre[i].NumeroProgressivo = i;
            }
            inputDateSospensioneRipresaLavoriParz.SetDati(vect.DatiSospRipre);
        }

        /// <summary>
        /// Extensions follow the same load, pad and number sequence, bounded by
        /// NUMERO_MAX_PROROGHE.
        /// </summary>
        private void InitProroghe()
        {
            VettoreProroghe vect = new VettoreProroghe();
            vect.PtrFileDatiGeneraliLavoro = _ptrLavoro.PtrFileDatiGeneraliLavoro;
            vect.CaricaProroghe();

            for (int i = vect.DatiSospRipre.Count; i <= DefinizioniGenerali.NUMERO_MAX_PROROGHE; i++)
            {
                vect.DatiSospRipre.Add(new RigoDataSospensioneRipresaLavori());
            }

            for (int i = 1; i <= DefinizioniGenerali.NUMERO_MAX_PROROGHE; i++)
            {
                vect.DatiSospRipre[i].NumeroProgressivo = i;
            }
            inputDateProroghe.SetDati(vect.DatiSospRipre);
        }

        /// <summary>
        /// Expert-report extensions use the same sequence with their own bound,
        /// NUMERO_MAX_PROROGHE_PERIZIA, for both padding and numbering.
        /// </summary>
        private void InitProroghePerizia()
        {
            VettoreProroghePerizia vect = new VettoreProroghePerizia();
            vect.PtrFileDatiGeneraliLavoro = _ptrLavoro.PtrFileDatiGeneraliLavoro;
            vect.CaricaProroghePerizia();

            for (int i = vect.DatiSospRipre.Count; i <= DefinizioniGenerali.NUMERO_MAX_PROROGHE_PERIZIA; i++)
            {
                vect.DatiSospRipre.Add(new RigoDataSospensioneRipresaLavori());
            }

            for (int i = 1; i <= DefinizioniGenerali.NUMERO_MAX_PROROGHE_PERIZIA; i++)
            {
                vect.DatiSospRipre[i].NumeroProgressivo = i;
            }
            inputDateProroghePerizia.SetDati(vect.DatiSospRipre);
        }

        /// <summary>
        /// Adds the day counts of every non-null row in the full-suspension, extension and
        /// expert-report extension managers to the scheduled end date from the file, then shows the
        /// result; partial suspensions are not counted. For example, rows of 10 and 5 suspended
        /// days plus one 30-day extension give 45, which is added to the scheduled date. If the
        /// file has no scheduled date, the text block is cleared instead.
        /// </summary>
        public void CalcoloDataPresuntaFineLavori()
        {
            int totGiorni;
            TsCsDate data = new TsCsDate();
            List<RigoDataSospensioneRipresaLavori> arrSopr = new List<RigoDataSospensioneRipresaLavori>();
            List<RigoDataSospensioneRipresaLavori> arrProroga = new List<RigoDataSospensioneRipresaLavori>();
            List<RigoDataSospensioneRipresaLavori> arrPeriz = new List<RigoDataSospensioneRipresaLavori>();

            totGiorni = 0;
            // GetDati fills a fresh local list, and null entries are skipped, so they contribute
            // no days.
            inputDateSospensioneRipresaLavori.GetDati(arrSopr);
            foreach (var b in arrSopr)
            {
                if(b != null) totGiorni += b.NumeroGiorniSospesi;
            }

            inputDateProroghe.GetDati(arrProroga);
            foreach (var b in arrProroga)
            {
                if (b != null) totGiorni += b.NumeroGiorniSospesi;
            }

            inputDateProroghePerizia.GetDati(arrPeriz);
            foreach (var b in arrPeriz)
            {
                if (b != null) totGiorni += b.NumeroGiorniSospesi;
            }

            // The date created above is replaced by the file's scheduled end date, and the sum is
            // applied only when that date is not empty.
            data = _ptrLavoro.PtrFileDatiGeneraliLavoro.GetDataScadenzaLavori();
            if(data.IsEmpty()== false)
            {
                data += totGiorni;
                _ptrDlgWinDateSospRiprLavori.txtBlkDataPresuntaFinelavori.Text = data.ToStringa;
            }
            else
            {
                _ptrDlgWinDateSospRiprLavori.txtBlkDataPresuntaFinelavori.Text = "";
            }
        }

        /// <summary>
        /// Reads the full-suspension rows from the manager into a new vector tied to the
        /// general-data file, pads them with blank rows to maximum + 1 as the loader does, and
        /// stores them; nothing is loaded from the file first.
        /// </summary>
        public void FormToFileSospensioni()
        {
            VettoreDataSospensioneRipresaLavori vect = new VettoreDataSospensioneRipresaLavori();
            vect.PtrFileDatiGeneraliLavoro = _ptrLavoro.PtrFileDatiGeneraliLavoro;

            inputDateSospensioneRipresaLavori.GetDati(vect.DatiSospRipre);

            for (int i = vect.DatiSospRipre.Count; i <= DefinizioniGenerali.NUMERO_MAX_SOSPENSIONI_RIPRESE; i++)
            {
                vect.DatiSospRipre.Add(new RigoDataSospensioneRipresaLavori());
            }

            vect.MemorizzaDateSospensioneRipresaLavori();
        }

        /// <summary>
        /// Uses the same read, pad and store sequence for partial suspensions, with the
        /// full-suspension maximum as in InitSospensioniParziali.
        /// </summary>
        public void FormToFileSospensioniParziali()
        {
            VettoreDataSospensioneRipresaLavoriParziali vect = new VettoreDataSospensioneRipresaLavoriParziali();
            vect.PtrFileDatiGeneraliLavoro = _ptrLavoro.PtrFileDatiGeneraliLavoro;

            inputDateSospensioneRipresaLavoriParz.GetDati(vect.DatiSospRipre);

            for (int i = vect.DatiSospRipre.Count; i <= DefinizioniGenerali.NUMERO_MAX_SOSPENSIONI_RIPRESE; i++)
            {
                vect.DatiSospRipre.Add(new RigoDataSospensioneRipresaLavori());
            }

            vect.MemorizzaDateSospensioneRipresaLavori();
        }

        /// <summary>
        /// Extensions are stored with the same sequence through MemorizzaProroghe.
        /// </summary>
        public void FormToFileProroghe()
        {
            VettoreProroghe vect = new VettoreProroghe();
            vect.PtrFileDatiGeneraliLavoro = _ptrLavoro.PtrFileDatiGeneraliLavoro;

            inputDateProroghe.GetDati(vect.DatiSospRipre);

            for (int i = vect.DatiSospRipre.Count; i <= DefinizioniGenerali.NUMERO_MAX_PROROGHE; i++)
            {
                vect.DatiSospRipre.Add(new RigoDataSospensioneRipresaLavori());
            }

            vect.MemorizzaProroghe();
        }

        /// <summary>
        /// Expert-report extensions are read from their own manager and stored through
        /// MemorizzaProroghePerizia.
        /// </summary>
        public void FormToFileProroghePerizia()
        {
            VettoreProroghePerizia vect = new VettoreProroghePerizia();
            vect.PtrFileDatiGeneraliLavoro = _ptrLavoro.PtrFileDatiGeneraliLavoro;

            inputDateProroghePerizia.GetDati(vect.DatiSospRipre);

            for (int i = vect.DatiSospRipre.Count; i <= DefinizioniGenerali.NUMERO_MAX_PROROGHE; i++)
            {
                vect.DatiSospRipre.Add(new RigoDataSospensioneRipresaLavori());
            }

            vect.MemorizzaProroghePerizia();
        }

        /// <summary>
        /// Fills the whole dialog from the file: the four row lists first, then the three
        /// single-date groups, and the presumed end date last, because it reads day counts back
        /// from the managers just filled.
        /// </summary>
        public void FileToForm()
        {
            InitSospensioni();
            InitSospensioniParziali();
            InitProroghe();
            InitProroghePerizia();

            // One row object carries each single date: the date goes in DataSospensioneLavori and,
            // for the extended end of works, the extension days go in NumeroGiorniSospesi.
            RigoDataSospensioneRipresaLavori dt = new RigoDataSospensioneRipresaLavori();
            dt.DataSospensioneLavori = _ptrLavoro.PtrFileDatiGeneraliLavoro.GetDataUltimazioneEffettivaLavoriConProroga();
            dt.NumeroGiorniSospesi = _ptrLavoro.PtrFileDatiGeneraliLavoro.GetGiorniProrogaFineEffettivaLavori();
            inputDataFineLavoriProroga.SetDati(dt);

            // dt is reused, so only the date changes; NumeroGiorniSospesi still holds the
            // extension days when this row and the next are passed on.
            dt.DataSospensioneLavori = _ptrLavoro.PtrFileDatiGeneraliLavoro.GetDataVerificaProroga();
            inputDataVerificaProroga.SetDati(dt);

            dt.DataSospensioneLavori = _ptrLavoro.PtrFileDatiGeneraliLavoro.GetDataUltimazioneEffettivaLavori();
            inputDataFineLavori.SetDati(dt);

            CalcoloDataPresuntaFineLavori();
        }
        /// <summary>
        /// Writes the whole dialog back: the four row lists first, each through its own vector and
        /// store call, then the three single dates through the general-data file setters.
        /// </summary>
        public void FormToFile()
        {
            FormToFileSospensioni();
            FormToFileSospensioniParziali();
            FormToFileProroghe();
            FormToFileProroghePerizia();

            RigoDataSospensioneRipresaLavori dt = new RigoDataSospensioneRipresaLavori();
            // GetDati fills the shared row, and the next two managers refill the same row; only
            // the fields read right after each call are stored.
            inputDataFineLavoriProroga.GetDati(dt);
            _ptrLavoro.PtrFileDatiGeneraliLavoro.SetDataUltimazioneEffettivaLavoriConProroga(dt.DataSospensioneLavori);
            _ptrLavoro.PtrFileDatiGeneraliLavoro.SetGiorniProrogaFineEffettivaLavori(dt.NumeroGiorniSospesi);

            inputDataVerificaProroga.GetDati(dt);
            _ptrLavoro.PtrFileDatiGeneraliLavoro.SetDataVerificaProroga(dt.DataSospensioneLavori);

            inputDataFineLavori.GetDati(dt);
            _ptrLavoro.PtrFileDatiGeneraliLavoro.SetDataUltimazioneEffettivaLavori(dt.DataSospensioneLavori);
        }
    }
}
