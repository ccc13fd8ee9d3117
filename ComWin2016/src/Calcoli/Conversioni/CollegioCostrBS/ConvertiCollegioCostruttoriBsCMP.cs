/*
 * Converts a semicolon-separated CMP text file into a new job, turning its lines into price-list
 * entries, registrations, measurement rows and units of measure. Converti runs the steps in a
 * fixed order: read and filter the lines, sort and group them into registrations, create the job,
 * write the records, write the units, then release the job. The three lists carry data from one
 * step to the next. PtrLavoro, inherited from ConvertiVirtual, is created by GeneraNuovoLavoro and
 * released by DisposeDati.
 */
using ComWin2016.Calcoli.Definizioni;
using ComWin2016.Calcoli.ElencoPrezzi;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ComWin2016.Files.ABase;
using System;
using System.Collections.Generic;
using ElreDex.Arrotondamenti;
using System.IO;

namespace ComWin2016.Calcoli.Conversioni.CollegioCostrBS
{
    class ConvertiCollegioCostruttoriBsCMP : Comune.ConvertiVirtual
    {
        /// <summary>
        /// Raw CMP lines that passed the filter in LeggiFileCMP, reordered in place by
        /// RiordinaVettoreLineeCMP.
        /// </summary>
        private List<string> _vectLineeCMP;
        /// <summary>
        /// One entry per registration number, where number n sits at index n-1, holding the header
        /// data and its list of measurements.
        /// </summary>
        private List<RigaStampaStimulSoft> _vectRegistrazioni;
        /// <summary>
        /// Units of measure used by the registrations, filled in MemorizzaRegistrazioni and written
        /// out by MemorizzaUnitaMisura.
        /// </summary>
        private List<DatiFileUnitaMisura> _vectUm;
        public ConvertiCollegioCostruttoriBsCMP()
        {
            Init();
        }
        /// <summary>
        /// The lists are created only here, so a second Converti on the same instance would add to
        /// the data already held.
        /// </summary>
        private void Init()
        {
            _vectLineeCMP = new List<string>();
            _vectRegistrazioni = new List<RigaStampaStimulSoft>();
            _vectUm = new List<DatiFileUnitaMisura>();
        }
        // ***********************************************************************************
        // Carica il file CMP in un vettore
        // ***********************************************************************************
        private bool LeggiFileCMP()
        {
            string stringaFile;
            // The whole file is read at once and split afterwards, so only CRLF counts as a line
            // break; a line ending in a bare LF stays joined to the next one.
            using (StreamReader Reader = new StreamReader(NomeFileSorgente))
            {
                stringaFile = Reader.ReadToEnd();
            }
            // Estrae le righe dal file
            string[] delimitatoreRiga = { "\r\n" };
            Array listaRis = stringaFile.Split(delimitatoreRiga, StringSplitOptions.None);
            foreach (string tRiga in listaRis)
            {
                string[] vectCampi = tRiga.Split(';');
                // A line is kept only if it has more than 10 fields and a non-blank field 3 (the
                // record type). Blank lines, short lines and trailing empty text are dropped here.
                if (vectCampi != null && vectCampi.Length > 10)
                {
                    if (string.IsNullOrEmpty(vectCampi[3].Trim())) continue;
                    _vectLineeCMP.Add(tRiga);
                }
            }
            // Returns false when no line qualifies, which makes Converti stop before any job is
            // created.
            return (_vectLineeCMP.Count != 0);
        }
        // ***********************************************************************************
        // Riordina il vettore delle linee cmp come voce alfanumerica
        // ***********************************************************************************
        private void RiordinaVettoreLineeCMP()
        {
            List<string> vectStringhe = new List<string>();
            // Elabora stringa di riferimento
            foreach (string tRiga in _vectLineeCMP)
            {
                string[] vectCampi = tRiga.Split(';');
                // Fields 2 and 3 are parsed only to choose the zero padding. The key itself is
                // built from their original text.
                double tSuddiv1 = Convert.ToDouble(vectCampi[2]);
                double tSuddiv2 = Convert.ToDouble(vectCampi[3]);
                string tStringa = "";
                // Each part is left-padded to three characters so the text comparison follows
                // numeric order; for example, registration 7 with type 12 gives the key "007012",
                // which sorts before "010001".
                if (tSuddiv1 < 10) tStringa = "00" + vectCampi[2];
                else if (tSuddiv1 < 100) tStringa = "0" + vectCampi[2];
                else tStringa = vectCampi[2];
                if (tSuddiv2 < 10) tStringa += "00" + vectCampi[3];
                else if (tSuddiv2 < 100) tStringa += "0" + vectCampi[3];
                else tStringa += vectCampi[3];
                vectStringhe.Add(tStringa);
            }
            // Scambia delle linee
            bool tScambiato;
            // Bubble sort on the keys, swapping the CMP lines in step so both lists stay aligned.
            // Equal keys are never swapped, so lines with the same registration and type keep
            // their file order.
            do
            {
                tScambiato = false;
                for (int k = 0; k < (vectStringhe.Count - 1); k++)
                {
                    if (String.Compare(vectStringhe[k], vectStringhe[k + 1]) <= 0) continue;
                    tScambiato = true;
                    string tStringa = vectStringhe[k];
                    vectStringhe[k] = vectStringhe[k + 1];
                    vectStringhe[k + 1] = tStringa;
                    tStringa = _vectLineeCMP[k];
                    _vectLineeCMP[k] = _vectLineeCMP[k + 1];
                    _vectLineeCMP[k + 1] = tStringa;
                }
            } while (tScambiato);
        }
        // ***********************************************************************************
        // Elabora il vettore delle righe CMP
        // ***********************************************************************************
        private void ElaboraVettoreRigheCmp()
        {
            // Sorting must run first. Each registration's header (type 1) must come before its
            // measurements, and registrations must arrive in ascending order for the index logic
            // below.
            RiordinaVettoreLineeCMP();
            // Carica le registrazioni nel vettore stampa Stimulsoft
            ValoreArrotondato tArr = new ValoreArrotondato();
            // Quantities are rounded to 3 decimals, matching the Arrotondamento of 3 later set on
            // every unit of measure.
            tArr.SetNumeroCifreDecimali(3);
            foreach (string tRiga in _vectLineeCMP)
            {
                string[] vectCampi = tRiga.Split(';');
                if (vectCampi.Length <= 10) continue;
                int tNumRegistrazione = (int)Convert.ToDouble(vectCampi[2]);
                int tTipoRecord = (int)Convert.ToDouble(vectCampi[3]);
                string tClasse = vectCampi[4].Replace('"', ' ').ToUpper().Trim();
                double tPrezzo = Convert.ToDouble(vectCampi[5].Replace('"', ' '));
                string tUm = vectCampi[7].Replace('"', ' ').Trim();
                // Only one entry is added when a higher number appears. This relies on
                // registration numbers being consecutive from 1 after sorting, so number n finds
                // index n-1 already present.
                if (tNumRegistrazione > _vectRegistrazioni.Count)
                    _vectRegistrazioni.Add(new RigaStampaStimulSoft());
                // Record type 1 is the registration header, with class in field 4, price in field
                // 5, unit in field 7 and description in field 8. Any other type is a measurement
                // row.
                if (tTipoRecord == 1)     // Siamo nel caso di testa registrazione
                {
                    MessaggioElaborazione("Conversione della registrazione con classe " + tClasse);
                    _vectRegistrazioni[tNumRegistrazione - 1].NumeroOrdine = tNumRegistrazione;
                    _vectRegistrazioni[tNumRegistrazione - 1].ClasseArticolo = tClasse;
                    _vectRegistrazioni[tNumRegistrazione - 1].DescrizioneArticolo = vectCampi[8].Replace('"', ' ').Trim();
                    _vectRegistrazioni[tNumRegistrazione - 1].UnitaMisura = tUm;
                    _vectRegistrazioni[tNumRegistrazione - 1].Prezzo = tPrezzo;
                    continue;
                }
                // Siamo nel caso di misura parziale
                _vectRegistrazioni[tNumRegistrazione - 1].VettoreMisure.Add(new DatiFileCdes());
                int tIndice = _vectRegistrazioni[tNumRegistrazione - 1].VettoreMisure.Count - 1;
                // The measurement formula starts with the text in field 8, followed by a colon
                // when that text is not empty.
                string tStringa = vectCampi[8].Replace('"', ' ').Trim();
                if (!string.IsNullOrEmpty(tStringa)) tStringa += ":";
                // Fields 9 to 20 become factors joined with "*". Empty fields, fields equal to "0"
                // and field 10 are skipped, and decimal commas become dots.
                for (int k = 9; k <= 20; k++)
                {
                    if (string.IsNullOrEmpty(vectCampi[k])) continue;
                    string tNumero = vectCampi[k].Replace('"', ' ').Trim().Replace(',', '.');
                    if (tNumero == "0") continue;
                    if (k == 10) continue;
                    // A factor that contains an operator is wrapped in parentheses so it
                    // multiplies as a whole; for example, "Muro", "2,5" and "3+1" give
                    // "Muro:2.5*(3+1)*".
                    if (tNumero.IndexOf('*') != -1 || tNumero.IndexOf('/') != -1 || tNumero.IndexOf('+') != -1 || tNumero.IndexOf('-') != -1)
                        tNumero = "(" + tNumero + ")*";
                    else
                        tNumero += "*";
                    tStringa += tNumero;
                }
                // Removes the last character: the trailing "*", or the colon when the row has text
                // but no factors, so the example ends as "Muro:2.5*(3+1)".
                if (tStringa.Length > 0) tStringa = tStringa.Substring(0, tStringa.Length - 1);
                _vectRegistrazioni[tNumRegistrazione - 1].VettoreMisure[tIndice].CdeRTF = tStringa;
                double tValore = 0;
                // Sums the Qta of every measurement in the list, including the one just added,
                // before its quantity is assigned.
                foreach (DatiFileCdes tDatiCdes in _vectRegistrazioni[tNumRegistrazione - 1].VettoreMisure)
                    tValore += tDatiCdes.Qta;
                // Field 21 holds the row quantity. Quote characters become spaces, and the value
                // is rounded before it is stored.
                tArr.Arrotonda(Convert.ToDouble(vectCampi[21].Replace('"', ' ')));
                _vectRegistrazioni[tNumRegistrazione - 1].VettoreMisure[tIndice].Qta = tArr.ValoreArrotondatoDouble;
                tValore += _vectRegistrazioni[tNumRegistrazione - 1].VettoreMisure[tIndice].Qta;
                // The registration total is rewritten on every measurement row, so after the last
                // row it covers all of them.
                _vectRegistrazioni[tNumRegistrazione - 1].QtaTotale = tValore;
            }
        }
        // ***********************************************************************************
        // Genera il nuovo lavoro
        // ***********************************************************************************
        private void GeneraNuovoLavoro()
        {
            MessaggioElaborazione("Generazione del nuovo lavoro");
            // The new job takes its path data from PtrDatiCreazioneNuovoLavoro, supplied by the
            // base class.
            PtrLavoro = new Lavoro {DatiPathLavoro = PtrDatiCreazioneNuovoLavoro};
            if (!PtrLavoro.CreaNuovoLavoro(false))
            {
                // A null PtrLavoro is how a failed creation is reported: Converti checks it and
                // stops.
                PtrLavoro = null;
                return;
            }
            MessaggioElaborazione("Inizializzazione dei dati generali del lavoro");
            PtrLavoro.InizializzaDatiGenElencoPrezzi();
            PtrLavoro.InizializzaDatiGeneraliLavoro();
            PtrLavoro.CopiaArchiviDiBase();
        }
        // ***********************************************************************************
        // Memorizza le registrazioni sul nuovo lavoro
        // ***********************************************************************************
        private void MemorizzaRegistrazioni()
        {
            // The record objects are created once and reused for every registration. Each field is
            // overwritten before each append, and fields that are not set here keep their earlier
            // values.
            ClasseArticolo classeArticolo = new ClasseArticolo();
            DatiFileDt5Cla datiFileDt5Cla = new DatiFileDt5Cla(0);
            DatiFileDt5Des datiFileDt5Des = new DatiFileDt5Des();
            DatiFileCreg datiFileCreg = new DatiFileCreg();
            DatiFileCdes datiFileCdes = new DatiFileCdes();
            // Crea i file delle unita' di misura di supporto
            PtrLavoro.PtrMagazzino.PtrFileUnitaMisura.ElencoUnitaMisura(_vectUm, true);
            foreach (RigaStampaStimulSoft tRigaStampa in _vectRegistrazioni)
            {
                MessaggioElaborazione("Memorizzazione della registrazione con classe " + tRigaStampa.ClasseArticolo);
                classeArticolo.Assign(tRigaStampa.ClasseArticolo);
                datiFileDt5Cla.ClasseLunga = classeArticolo.ClasseLunga;
                datiFileDt5Cla.ClasseCorta = classeArticolo.ClasseCorta;
                datiFileDt5Cla.Suddivisione1 = 0;
                datiFileDt5Cla.Suddivisione2 = 0;
                datiFileDt5Cla.DescrizioneRTF = tRigaStampa.DescrizioneArticolo;
                datiFileDt5Cla.UnitaMisura = tRigaStampa.UnitaMisura;
                datiFileDt5Cla.DescrizioneQRY = tRigaStampa.DescrizioneArticolo;
                // Every price slot from 1 to NUMEROPREZZI gets 2 currency decimals. Only slot 1
                // receives the registration's price, as both net and total.
                for (int k = 1; k <= DefinizioniGenerali.NUMEROPREZZI; k++)
                    datiFileDt5Cla.Prezzo[k].DecimaliValuta = 2;
                datiFileDt5Cla.Prezzo[1].PrezzoNetto = datiFileDt5Cla.Prezzo[1].PrezzoTotale = tRigaStampa.Prezzo;

                datiFileDt5Des.ClasseLunga = classeArticolo.ClasseLunga;
                datiFileDt5Des.NumeroProgressivo = 1;
                datiFileDt5Des.Suddivisione1 = 0;
                datiFileDt5Des.Suddivisione2 = 0;
                datiFileDt5Des.DescrizioneRTF = tRigaStampa.DescrizioneArticolo;
                datiFileDt5Des.DescrizioneQRY = tRigaStampa.DescrizioneArticolo;

                PtrLavoro.PtrMagazzino.PtrFileDt5Cla.ScriviRecordAppend(datiFileDt5Cla);
                PtrLavoro.PtrMagazzino.PtrFileDt5Des.ScriviRecordAppend(datiFileDt5Des);
                bool tTrovato = false;
                // The search stops at the first unit whose code matches the registration's unit,
                // or at the first one whose code is empty. That unit gets rounding 3; if nothing
                // stops the search, a new unit with this code is added.
                for (int k = 0; k < _vectUm.Count; k++)
                {
                    if (string.Compare(_vectUm[k].Codice, tRigaStampa.UnitaMisura) != 0 &&
                        !string.IsNullOrEmpty(_vectUm[k].Codice)) continue;
                    tTrovato = true;
                    _vectUm[k].Arrotondamento = 3;
                    break;
                }
                if (!tTrovato)
                {
                    _vectUm.Add(new DatiFileUnitaMisura());
                    _vectUm[_vectUm.Count - 1].Codice = tRigaStampa.UnitaMisura;
                    _vectUm[_vectUm.Count - 1].Arrotondamento = 3;
                }
                datiFileCreg.TipoLibro = DefinizioneTipoLibro.N_COMPUTO;
                datiFileCreg.ClasseCorta = classeArticolo.ClasseCorta;
                datiFileCreg.ClasseLunga = classeArticolo.ClasseLunga;
                datiFileCreg.QuantitaCalcolata = tRigaStampa.QtaTotale;
                datiFileCreg.NumeroRegistrazione = tRigaStampa.NumeroOrdine;
                // NumeroSal is set to 999 for every computo registration written here.
                datiFileCreg.NumeroSal = 999;
                PtrLavoro.PtrFileCreg.ScriviRecordAppend(datiFileCreg);
                // Measurement rows are numbered from 1 within each registration and share its
                // registration number.
                int tContatore = 0;
                foreach (DatiFileCdes tDatiCdes in tRigaStampa.VettoreMisure)
                {
                    tContatore++;
                    datiFileCdes.TipoLibro = DefinizioneTipoLibro.N_COMPUTO;
                    datiFileCdes.NumeroRegistrazione = tRigaStampa.NumeroOrdine;
                    datiFileCdes.Progressivo = tContatore;
                    datiFileCdes.CdeRTF = tDatiCdes.CdeRTF;
                    datiFileCdes.Qta = tDatiCdes.Qta;
                    PtrLavoro.PtrFileCdes.ScriviRecordAppend(datiFileCdes);
                }
            }
            // Records the registration count in the job's general data.
            PtrLavoro.PtrFileDatiGeneraliLavoro.SetNumeroRegistrazioniLavoro(_vectRegistrazioni.Count);
        }
        // ***********************************************************************************
        // Memorizza le unita' di misura sul nuovo lavoro
        // ***********************************************************************************
        protected void MemorizzaUnitaMisura()
        {
            MessaggioElaborazione("Memorizzazione delle Unità di Misura");
            string tSelezione;
            FileUnitaMisura ptrUnitaMisura = PtrLavoro.PtrMagazzino.PtrFileUnitaMisura;
            foreach (DatiFileUnitaMisura tDatiUnitaMisura in _vectUm)
            {
                // Each unit is matched on DescrUm against its code, passed through VerificaStringa
                // before being placed in the quoted condition. If the update reports failure, the
                // unit is appended as a new record.
                tSelezione = "DescrUm='" + ptrUnitaMisura.VerificaStringa(tDatiUnitaMisura.Codice) + "'";
                if (!ptrUnitaMisura.ScriviRecordUpDate(tDatiUnitaMisura, tSelezione))
                    ptrUnitaMisura.ScriviRecordAppend(tDatiUnitaMisura);
            }
        }
        // ***********************************************************************************
        // Distrugge i dati del lavoro
        // ***********************************************************************************
        private void DisposeDati()
        {
            // Does nothing when no job exists, for example after a failed creation.
            if (PtrLavoro == null) return;
            PtrLavoro.CloseDataBase();
            PtrLavoro.DisposeDati();
            PtrLavoro = null;
        }
        // ***********************************************************************************
        // Esegue la procedura di conversione
        // ***********************************************************************************
        public bool Converti()
        {
            // No job is created when the file yields no usable lines. When job creation fails,
            // false is returned with PtrLavoro already null, so nothing is left to release.
            if (!LeggiFileCMP()) return false;
            ElaboraVettoreRigheCmp();
            GeneraNuovoLavoro();
            if (PtrLavoro == null) return false;
            MemorizzaRegistrazioni();
            MemorizzaUnitaMisura();
            DisposeDati();
            return true;
        }

    }
}
