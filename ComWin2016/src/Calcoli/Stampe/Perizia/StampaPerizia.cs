/*
 * Builds the rows for a print that sets an earlier priced estimate against the current one, key by
 * key. A key is the three ripartizione codes plus the article class. Stampa collects every key
 * found in the current registration file or in the origin file, and sorts them. For each key it
 * queries both files, and StampaTotaliVoce prices both quantities, fills a print row and adds to
 * the running totals held in fields. StampaSecondaPagina and StampaTerzaPagina then turn those
 * totals into the summary row lists exposed by the properties, and MemorizzaDatiPerizia saves the
 * resulting amounts. The page methods subtract labour from the shared totals and add it back, so
 * the call order in Stampa matters.
 */
using System;
using System.Collections.Generic;
using System.Data ;
using ComWin2016.Files.ABase;
using ComWin2016.Files;
using ComWin2016;
using ComWin2016.Calcoli;
using ComWin2016.Calcoli.Prezzi;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.Perizia;
using ComWin2016.Calcoli.Stampe;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ComWin2016.Calcoli.Stampe.Libri;
using ElreDex.Date;
using ElreDex.Stringhe;
using ElreDex.Arrotondamenti;

namespace ComWin2016.Calcoli.Stampe.Perizia
    {
    /// <summary>
    /// Each Stampa call runs the whole cycle: allocate, build the keys, print every key, build the
    /// summary pages, save. The fields carry the state between these steps.
    /// </summary>
    class StampaPerizia : StampaLibriVirtuale 
        {
        /// <summary>
        /// The perizia number comes from OpzioniStampa.NumeroSal. Stampa sets it to 1 when
        /// NumeroSal is not positive or StampaUltimoSal is set. Values above 1 switch the summary
        /// pages to the labels and stored rows of earlier perizie.
        /// </summary>
        private int _numeroPeriziaAttuale;
        /// <summary>
        /// The file the original column is read from. Stampa opens it and releases it at the end of
        /// the same call.
        /// </summary>
        private FileCreg _ptrFileCregOrigine;
        /// <summary>
        /// Holds each distinct key from both files, sorted by QuickSort. Its index is the printed
        /// order number minus one.
        /// </summary>
        private List<DatiFileCreg> _vectReg;
        /// <summary>
        /// Index into _vectReg of the key being printed. It is -1 before the loop, and
        /// StampaTotaliVoce reads it, so it must point at a valid entry first.
        /// </summary>
        private int _regAttuale;
        /// <summary>
        /// One price calculator per column. Alloca gives both the same work object and the same
        /// rounding table, so both columns are priced alike.
        /// </summary>
        private CalcolaPrezzo _cPrzSicurezzaOrigine;
        private CalcolaPrezzo _cPrzSicurezzaModificato;
        /// <summary>
        /// Set per key in Stampa when the query on that side returned rows. StampaTotaliVoce reads
        /// a quantity only from a side whose flag is set and uses 0 for the other.
        /// </summary>
        private bool _flagColonnaOriginale;
        private bool _flagColonnaModificato;
        /// <summary>
        /// Per-key query results. They are cleared before each key's query, so Rows[0] always
        /// belongs to the current key.
        /// </summary>
        private DataTable _recordModificato;
        private DataTable _recordOrigine;
        /// <summary>
        /// Running totals of the rounded row amounts. StampaTotaliVoce adds to them; the page
        /// methods subtract labour from the first two and add it back.
        /// </summary>
        private double _totaleOriginale;
        private double _totaleModificato;
        private double _totaleDiscPiu;
        private double _totaleDiscMeno;
        /// <summary>
        /// Safety and labour totals per column, summed from rounded per-row amounts in
        /// StampaTotaliVoce.
        /// </summary>
        private double _importoTotaleSicurezzaOrigine;
        private double _importoTotaleSicurezzaAttuale;
        /// <summary>
        /// Set by StampaSecondaPagina and saved by MemorizzaDatiPerizia, so the second page must
        /// run before saving.
        /// </summary>
        private double _importoStanziamento;
        private double _importoTotaleManoOperaOrigine;
        private double _importoTotaleManoOperaAttuale;
        /// <summary>
        /// The four summary lists are created in Alloca and are null until Stampa runs. Each page
        /// method clears its own lists before refilling them.
        /// </summary>
        private List<RigoStampaTotaliPerizia> _vectStTotNetti;
        private List<RigoStampaTotaliPerizia> _vectStImpoStanza;
        private List<RigoStampaTotaliPerizia> _vectStImpo3aPag1;
        private List<RigoStampaTotaliPerizia> _vectStImpo3aPag2;
        /// <summary>
        /// Both are set by StampaTerzaPagina and saved by MemorizzaDatiPerizia.
        /// </summary>
        private double _importoPeriziaPrecedente;
        private double _importoAttoSottomissione;

        /// <summary>
        /// These properties expose the live lists, not copies. They return null before the first
        /// Stampa call.
        /// </summary>
        public List<RigoStampaTotaliPerizia> VectTotaliNetti { get { return _vectStTotNetti; } }
        public List<RigoStampaTotaliPerizia> VectImportiStanziamenti { get { return _vectStImpoStanza; } }
        public List<RigoStampaTotaliPerizia> VectImporti3aPagina1 { get { return _vectStImpo3aPag1; } }
        public List<RigoStampaTotaliPerizia> VectImporti3aPagina2 { get { return _vectStImpo3aPag2; } }

        //---------costruttore------------

        public StampaPerizia() { Init(); }

        /// <summary>
        /// Resets every field to its empty state. The key index starts at -1 so that the first
        /// increment in Stampa lands on 0.
        /// </summary>
        private void Init()
            {
            _numeroPeriziaAttuale = 0 ; 
            _ptrFileCregOrigine = null ; 
            _vectReg = null ; 
	        _cPrzSicurezzaOrigine = null ; 
            _cPrzSicurezzaModificato = null ; 
            _flagColonnaOriginale = false ;
            _flagColonnaModificato = false ;
            _regAttuale = -1 ;
            _recordModificato = null ;
            _recordOrigine = null ; 
            _totaleOriginale = 0 ; 
            _totaleModificato = 0 ; 
            _totaleDiscPiu = 0 ; 
            _totaleDiscMeno = 0 ; 
            _importoTotaleSicurezzaOrigine = 0 ; 
            _importoTotaleSicurezzaAttuale = 0 ; 
            _importoTotaleManoOperaOrigine = 0 ; 
            _importoTotaleManoOperaAttuale = 0 ; 
            _importoStanziamento = 0 ; 
            _importoPeriziaPrecedente = 0 ; 
            _importoAttoSottomissione = 0 ; 
            }

        /// <summary>
        /// Creates fresh lists, tables and calculators for one print run. PtrLavoro and
        /// OpzioniStampa must already be set, because their values are copied into the calculators
        /// here.
        /// </summary>
        private void Alloca()
            {
            _vectReg = new List<DatiFileCreg> () ; 
	        _cPrzSicurezzaOrigine = new CalcolaPrezzo () ; 
            _cPrzSicurezzaModificato = new CalcolaPrezzo () ; 
            _cPrzSicurezzaOrigine.PtrLavoro = PtrLavoro ; 
            _cPrzSicurezzaOrigine.PtrLavoro = PtrLavoro ; 
            _cPrzSicurezzaModificato.PtrLavoro = PtrLavoro ; 
            _cPrzSicurezzaOrigine.PtrTabellaArrotondamento = OpzioniStampa.PtrTabellaArrotondamentoPrezzi ; 
            _cPrzSicurezzaModificato.PtrTabellaArrotondamento = OpzioniStampa.PtrTabellaArrotondamentoPrezzi ; 
            _recordModificato = new DataTable () ;
            _recordOrigine = new DataTable  () ;
            _vectStTotNetti = new List<RigoStampaTotaliPerizia> () ; 
            _vectStImpoStanza = new List<RigoStampaTotaliPerizia> () ; 
            _vectStImpo3aPag1 = new List<RigoStampaTotaliPerizia> () ; 
            _vectStImpo3aPag2 = new List<RigoStampaTotaliPerizia> () ; 
            }

        /// <summary>
        /// Builds the key list in two passes. The first pass copies every row from the current
        /// registration file. The second adds each origin row for which UgualePerPerizia matches no
        /// entry already in the list. A key found in only one file still gets a line, and its other
        /// column prints zero.
        /// </summary>
        private void CreaVettoreRegistrazioni ()
            {
            AllocaRecordStampa () ; 
            // Both queries use the same OpzioniStampa filter, so the two files are read over the
            // same range of codes and classes.
            PtrLavoro.PtrFileCreg.ElencoRegistrazioniDaStampare (OpzioniStampa, RecordsStampa, null, false) ; 
            _vectReg.Clear () ; 
            foreach (DataRow row in RecordsStampa.Rows) 
                {
                _vectReg.Add (new DatiFileCreg () ) ; 
	            _vectReg[_vectReg.Count - 1].CodiceRipartizione1 = row["Ripartizione1"].ToString () ; 
                _vectReg[_vectReg.Count - 1].CodiceRipartizione2 = row["Ripartizione2"].ToString () ;
                _vectReg[_vectReg.Count - 1].CodiceRipartizione3 = row["Ripartizione3"].ToString () ;
                _vectReg[_vectReg.Count - 1].ClasseLunga = row["ClasseLunga"].ToString () ;
                _vectReg[_vectReg.Count - 1].ClasseCorta = row["ClasseBreve"].ToString () ;
                _vectReg[_vectReg.Count - 1].Suddivisione1 = Convert.ToInt32 (row["Suddivisione1"]) ;
                _vectReg[_vectReg.Count - 1].Suddivisione2 = Convert.ToInt32 (row["Suddivisione2"]) ;
                }
            // Empties RecordsStampa so the origin query's rows are not read together with the
            // current rows already copied.
            RecordsStampa.Clear() ; 
            _ptrFileCregOrigine.ElencoRegistrazioniDaStampare (OpzioniStampa, RecordsStampa, null, false) ; 
            foreach (DataRow row in RecordsStampa.Rows) 
                {
                int numeroElementi = -1 ; 
                bool trovato = false ; 
                // The search also covers entries added earlier in this second pass. So an origin
                // key that repeats is added only once, provided UgualePerPerizia matches it.
                foreach (DatiFileCreg reg in _vectReg)
                    {
                    numeroElementi++;
                    if (_ptrFileCregOrigine.UgualePerPerizia (row, reg))
                        {
                        trovato = true;
                        break;
                        }
                    }

                if (!trovato)
                    {
                    _vectReg.Add(new DatiFileCreg());
                    _vectReg[_vectReg.Count - 1].CodiceRipartizione1 = row["Ripartizione1"].ToString();
                    _vectReg[_vectReg.Count - 1].CodiceRipartizione2 = row["Ripartizione2"].ToString();
                    _vectReg[_vectReg.Count - 1].CodiceRipartizione3 = row["Ripartizione3"].ToString();
                    _vectReg[_vectReg.Count - 1].ClasseLunga = row["ClasseLunga"].ToString();
                    _vectReg[_vectReg.Count - 1].ClasseCorta = row["ClasseBreve"].ToString();
                    _vectReg[_vectReg.Count - 1].Suddivisione1 = Convert.ToInt32(row["Suddivisione1"]);
                    _vectReg[_vectReg.Count - 1].Suddivisione2 = Convert.ToInt32(row["Suddivisione2"]);
                    }
                }
            // The sort runs only after both passes, so keys that exist only in the origin file
            // fall into their proper place.
            QuickSort () ; 
            }

        /// <summary>
        /// Sorts _vectReg by a text key built for each entry. Each ripartizione code is left-padded
        /// with spaces to 8 characters, and longer codes are kept whole; ClasseLunga is then
        /// appended. For example, codes "A1", "B", "" and class "C01" give six spaces+"A1", seven
        /// spaces+"B", eight spaces, then "C01". Padding makes shorter numeric-looking codes sort
        /// before longer ones.
        /// </summary>
        private void QuickSort ()
            {
            string appo ; 
            // Only its first (8 - code length) characters are used, so it must hold at least 8
            // spaces for an empty code.
            string formato = "                   " ; 
            List<string> lista = new List<string> () ; 
            DatiFileCreg temp ; 
            int i ; 
            bool flag ; 
	        foreach (DatiFileCreg reg in _vectReg)
                {
	            appo = reg.CodiceRipartizione1.Length < 8 ? formato.Substring (0, 8 - reg.CodiceRipartizione1.Length) + reg.CodiceRipartizione1 : reg.CodiceRipartizione1 ; 
                appo += reg.CodiceRipartizione2.Length < 8 ? formato.Substring (0, 8 - reg.CodiceRipartizione2.Length) + reg.CodiceRipartizione2 : reg.CodiceRipartizione2 ; 
                appo += reg.CodiceRipartizione3.Length < 8 ? formato.Substring (0, 8 - reg.CodiceRipartizione3.Length) + reg.CodiceRipartizione3 : reg.CodiceRipartizione3 ; 
                appo += reg.ClasseLunga ; 
                lista.Add (appo) ; 
                }
            temp = new DatiFileCreg () ; 
            // After every swap the scan restarts from the first pair. The loop ends only when a
            // full pass finds no adjacent pair out of order.
            do 
                {
	            flag = false ; 
	            for (i = 0 ; i < lista.Count - 1 ; i++)
                    {
                    // String.Compare without options uses the current culture's ordering. The key
                    // strings and the _vectReg entries are swapped together, so both lists keep
                    // the same index order.
                    if (String.Compare (lista[i], lista[i + 1]) > 0)
                        {
                        appo = lista[i] ; 
                        lista[i] = lista[i + 1] ; 
                        lista[i + 1] = appo ; 
                        // The two entries trade contents through Assign, with temp as the holding
                        // object. The DatiFileCreg objects themselves stay at their positions in
                        // the list.
                        temp.Assign (_vectReg[i]) ; 
                        _vectReg[i].Assign (_vectReg[i + 1]) ; 
                        _vectReg[i + 1].Assign (temp) ; 
                        flag = true ; 
                        break ; 
                        }
                    }
                }
                while (flag) ; 
            }

        /// <summary>
        /// Prices the key at _regAttuale in both columns and writes the results into the last entry
        /// of VectRecordsStampa. It then adds the rounded amounts to the running totals. The row
        /// and flagTotale parameters are not read here. Stampa adds a print entry and fills both
        /// record tables before each call.
        /// </summary>
        protected override void StampaTotaliVoce(DataRow row, bool flagTotale)
            {
	        string classe, ripartizione1, ripartizione2, ripartizione3 ; 
            int suddivisione1 ; 
            // This is the index of whatever entry is last when the method is called.
            // VectRecordsStampa must not be empty.
            int numero = VectRecordsStampa.Count - 1;
            AssegnaDatiDefault (numero);
            ValoreArrotondato importoOriginale = new ValoreArrotondato();
            ValoreArrotondato importoModificato = new ValoreArrotondato();
            ValoreArrotondato importoParziale = new ValoreArrotondato();
            ValoreArrotondato importoTotale = new ValoreArrotondato();
            // All four amounts are rounded to the decimals of the currency column chosen for
            // printing.
            importoOriginale.SetNumeroCifreDecimali(VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);
            importoModificato.SetNumeroCifreDecimali(VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);
            importoParziale.SetNumeroCifreDecimali(VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);
            importoTotale.SetNumeroCifreDecimali(VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);
            List<DatiFileDt5Cla> vettoreDati = new List<DatiFileDt5Cla>(); 
            double dDiscPiu;
            double dDiscMeno; 

            classe = _vectReg[_regAttuale].ClasseLunga ; 
            suddivisione1 = _vectReg[_regAttuale].Suddivisione1 ; 
            ripartizione1 = _vectReg[_regAttuale].CodiceRipartizione1 ; 
            ripartizione2 = _vectReg[_regAttuale].CodiceRipartizione2 ; 
            ripartizione3 = _vectReg[_regAttuale].CodiceRipartizione3 ; 

            decimal prezzoSicOriginale, prezzoMOOriginale, prezzoSicVariato, prezzoTotVariato, prezzoTotOriginale, prezzoNettoOriginale, percMOOriginale, prezzoNettoVariato, prezzoMOVariato, percMOVariato;
            double quantitaEffettuataOriginaleDett, quantitaEffettuataVariataDett;
            // Every price is reset before the calculators fill them through ref parameters.
            prezzoTotOriginale = prezzoNettoOriginale = percMOOriginale = prezzoNettoVariato = 0m;
            prezzoMOOriginale = prezzoSicVariato = prezzoSicOriginale = prezzoTotVariato = 0m;
            prezzoMOVariato = percMOVariato = 0m;
            MessaggioElaborazione("Stampa registrazione con classe : " + _vectReg[_regAttuale].ClasseCorta);
	        // Fills vettoreDati with the article data for this class and suddivisione. Further
	        // down, the unit and decimals are taken from it.
	        PtrLavoro.PtrMagazzino.PtrFileDt5Cla.DatiArticolo (_vectReg[_regAttuale].ClasseLunga, suddivisione1, OpzioniStampa.ColonnaPrezziStampa, vettoreDati, PtrLavoro.TipoCalcoloManoOperaScorporata, false) ; 
            if (_flagColonnaOriginale)
                {
	            // Only the first row's QtaCalcolata is used, because the query was filtered down
	            // to this single key.
	            quantitaEffettuataOriginaleDett = Convert.ToDouble(_recordOrigine.Rows[0]["QtaCalcolata"]) ; 
                // The calculator returns total, net, safety, labour and labour percentage through
                // the ref parameters, with the print option's price variation applied.
                _cPrzSicurezzaOrigine.PrezzoUnitarioConSicurezza (classe, suddivisione1, OpzioniStampa.ColonnaPrezziStampa, ripartizione1, ripartizione2, ripartizione3, ref prezzoTotOriginale, ref prezzoNettoOriginale, ref prezzoSicOriginale, ref prezzoMOOriginale, ref percMOOriginale, OpzioniStampa.PercentualeVariazionePrezzi ) ;
                }
            else
                {
	            quantitaEffettuataOriginaleDett = 0 ; 
                }

            if (_flagColonnaModificato)
                {
                quantitaEffettuataVariataDett = Convert.ToDouble(_recordModificato.Rows[0]["QtaCalcolata"]);
                _cPrzSicurezzaModificato.PrezzoUnitarioConSicurezza(classe, suddivisione1, OpzioniStampa.ColonnaPrezziStampa, ripartizione1, ripartizione2, ripartizione3, ref prezzoTotVariato, ref prezzoNettoVariato, ref prezzoSicVariato, ref prezzoMOVariato, ref percMOVariato, OpzioniStampa.PercentualeVariazionePrezzi);
                // When a modified record exists, the values used for the original column are
                // replaced by the modified total and safety prices. From here on both
                // columns are priced on the modified values, and the difference between them comes
                // only from the quantities.
                prezzoTotOriginale = prezzoTotVariato;
                prezzoSicOriginale = prezzoSicVariato; 
                }
            else
                {
	            // The key is missing from the current file, so every modified price stays 0 and
	            // the modified amount below is 0.
	            quantitaEffettuataVariataDett = 0 ; 
                }
            dDiscPiu = 0 ; 
            dDiscMeno = 0 ; 
            VectRecordsStampa[numero].RigoTotale.QtaMisurata = quantitaEffettuataOriginaleDett;
            // Worked case with a modified total price of 5.00 copied to the original column:
            // original quantity 10 gives 50.00, and modified quantity 12 gives 60.00 below. Only
            // the total and safety prices were copied; the original column's labour still uses the
            // price from the origin calculator.
            importoOriginale.Arrotonda(quantitaEffettuataOriginaleDett * (double)prezzoTotOriginale);
            VectRecordsStampa[numero].RigoTotale.ImportoParziale = importoOriginale.ValoreArrotondatoDouble ; 
            importoParziale.Arrotonda(quantitaEffettuataOriginaleDett * (double)prezzoSicOriginale);
            _importoTotaleSicurezzaOrigine += importoParziale.ValoreArrotondatoDouble;
            importoParziale.Arrotonda(quantitaEffettuataOriginaleDett * (double)prezzoMOOriginale);
            _importoTotaleManoOperaOrigine += importoParziale.ValoreArrotondatoDouble;
            VectRecordsStampa[numero].RigoTotale.QtaParziale = quantitaEffettuataVariataDett;
            // The unit price shown is the modified one. It falls back to the original when the
            // modified price is 0, as for a key that exists only in the origin file.
            VectRecordsStampa[numero].RigoTotale.PrezzoNetto = prezzoTotVariato != 0m ? (double) prezzoTotVariato : (double) prezzoTotOriginale;
            importoTotale.Arrotonda(quantitaEffettuataVariataDett * (double)prezzoTotVariato);
            VectRecordsStampa[numero].RigoTotale.ImportoTotale = importoTotale.ValoreArrotondatoDouble ; 
            importoParziale.Arrotonda(quantitaEffettuataVariataDett * (double)prezzoSicVariato);
            _importoTotaleSicurezzaAttuale += importoParziale.ValoreArrotondatoDouble;
            importoParziale.Arrotonda(quantitaEffettuataVariataDett * (double)prezzoMOVariato);
            _importoTotaleManoOperaAttuale += importoParziale.ValoreArrotondatoDouble;
            // At most one of the two differences is nonzero. With 50.00 against 60.00, dDiscPiu is
            // 10.00 and dDiscMeno stays 0; equal amounts leave both at 0.
            if (importoOriginale.ValoreArrotondatoDouble < importoTotale.ValoreArrotondatoDouble)
                {
	            dDiscPiu = importoTotale.ValoreArrotondatoDouble - importoOriginale.ValoreArrotondatoDouble ; 
                }
            if (importoOriginale.ValoreArrotondatoDouble > importoTotale.ValoreArrotondatoDouble)
                {
	            dDiscMeno = importoOriginale.ValoreArrotondatoDouble - importoTotale.ValoreArrotondatoDouble ; 
                }

            // The increase and decrease travel to the print row through these two fields of
            // RigoTotale.
            VectRecordsStampa[numero].RigoTotale.ImportoSicurezzaRipartizione1 = dDiscPiu;
            VectRecordsStampa[numero].RigoTotale.ImportoSicurezzaRipartizione2 = dDiscMeno;

            // A suddivisione of 0 reads the first element of vettoreDati, and any other value
            // reads the second. vettoreDati must therefore hold at least that many entries.
            int primoElemento = suddivisione1 == 0 ? 0 : 1;
            VectRecordsStampa[numero].DecimaliMisura = VectRecordsStampa[numero].RigoTotale.DecimaliMisura = PtrLavoro.PtrMagazzino.DecimaliUnitaMisura(vettoreDati[primoElemento].UnitaMisura);
            VectRecordsStampa[numero].UnitaMisura = VectRecordsStampa[numero].RigoTotale.UnitaMisura = vettoreDati[primoElemento].UnitaMisura;
            // A 1-based position in the sorted key list.
            VectRecordsStampa[numero].NumeroOrdine = _regAttuale + 1;
            VectRecordsStampa[numero].DecimaliPrezzo = VectRecordsStampa[numero].RigoTotale.DecimaliPrezzo = vettoreDati[primoElemento].Prezzo[1].DecimaliValuta;
            VectRecordsStampa[numero].SiglaValuta = VectRecordsStampa[numero].RigoTotale.SiglaValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay; 
            VectRecordsStampa[numero].DecimaliValuta = VectRecordsStampa[numero].RigoTotale.DecimaliValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;

            AssegnaDatiDefault (numero) ; 

            // The totals add the same rounded values that were printed. So the grand totals equal
            // the sum of the printed rows, with no separate rounding.
            _totaleOriginale += importoOriginale.ValoreArrotondatoDouble;
            _totaleModificato += importoTotale.ValoreArrotondatoDouble ; 
            _totaleDiscPiu += dDiscPiu ; 
            _totaleDiscMeno += dDiscMeno ; 
            }

        /// <summary>
        /// Builds the gross/net comparison in _vectStTotNetti and the funding history in
        /// _vectStImpoStanza. It reads the totals that StampaTotaliVoce added up, so it must run
        /// after every key has been printed.
        /// </summary>
        public void StampaSecondaPagina()
            {
            NumToString numToString = new NumToString () ;
            TsCsDate appo = new TsCsDate(); ; 
            appo = OpzioniStampa.DataIniziale ; 
            int k, i, w;
            double appoImporto1 = 0 ; 
            double appoImporto2 = 0 ; 
            double dImportoNetto, dImportoNetto2 , dPercAppal ; 
            string descrizione ; 
            double importoPrecedente1 = 0 ; 
            double importoPrecedente2 = 0 ; 
            double importoStanziamento, importoStanziamento1, importoStanziamento2 ;
            List<RigoDatiCalcoloSal> vectLibri = new List<RigoDatiCalcoloSal>();
            ValoreArrotondato importoSicurezzaOrigine = new ValoreArrotondato();
            ValoreArrotondato importoSicurezzaAttuale = new ValoreArrotondato();
            importoSicurezzaOrigine.SetNumeroCifreDecimali(VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);
            importoSicurezzaAttuale.SetNumeroCifreDecimali(VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);
            FileDatiGeneraliLavoro _ptrFileDatiGeneraliLavoro = PtrLavoro.PtrFileDatiGeneraliLavoro; 
            _vectStTotNetti.Clear () ; 
	        // The two files feed the two columns of the funds section. The file for this perizia
	        // number supplies Importo1, and the lavoro's own computo file supplies Importo2.
	        FileSommeDisposizione02 sommeUltimaPerizia = PtrLavoro.PtrFileSommeDisposizioneComputo ; 
            FileSommeDisposizione02 ptrSomme = PtrLavoro.GetPtrFileSommeDisposizioneComputo (_numeroPeriziaAttuale) ; 
            // The perizia-specific file gets database connection 0 before ElencoSomme reads from
            // it.
            ptrSomme.PtrConnessioneSQLiteNet4CSharp = PtrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp (0) ; 

	        // A negative percentage is labelled a rebate and a positive one an increase. The base
	        // excludes safety, and also labour unless AumentoRibassoAstaMOperaScorporata is set.
	        // Example: total 100000, safety 3000, no labour, -10% gives Arrotonda(-9700), so
	        // -9700.00.
	        dPercAppal = _ptrFileDatiGeneraliLavoro.GetPercAuRibAsta () ; 
            dImportoNetto = dImportoNetto2 = 0 ; 

            // With unit-price accounting the percentage is forced to 0. The whole rebate block is
            // then skipped and the net totals equal the gross ones.
            if (PtrLavoro.ContabilitaAPrezziUnitari)
                {
	            dPercAppal = 0 ; 
                }
            if (dPercAppal != 0 && !PtrLavoro.ContabilitaAPrezziUnitari)
                {
	            // The original column gets its rebate only from the second perizia on, or when
	            // RibassoComputoOriginalePerizia allows it. Otherwise Arrotonda is never called on
	            // importoSicurezzaOrigine, and its construction value is used below.
	            if (_numeroPeriziaAttuale > 1 || PtrLavoro.PtrFileDatiGeneraliLavoro.RibassoComputoOriginalePerizia ())
                    {
	                if (PtrLavoro.AumentoRibassoAstaMOperaScorporata)
                        {
                        importoSicurezzaOrigine.Arrotonda((_totaleOriginale - _importoTotaleSicurezzaOrigine)  / 100 * dPercAppal);
                        }
                    else
                        {
	                    importoSicurezzaOrigine.Arrotonda((_totaleOriginale - _importoTotaleSicurezzaOrigine - _importoTotaleManoOperaOrigine) / 100 * dPercAppal);
                        }
                    }

                if (PtrLavoro.AumentoRibassoAstaMOperaScorporata)
                    {
	                importoSicurezzaAttuale.Arrotonda((_totaleModificato - _importoTotaleSicurezzaAttuale)  / 100 * dPercAppal);
                    }
                else
                    {
                    importoSicurezzaAttuale.Arrotonda((_totaleModificato - _importoTotaleSicurezzaAttuale - _importoTotaleManoOperaAttuale) / 100 * dPercAppal);
                    }

                if (_importoTotaleManoOperaOrigine != 0 || _importoTotaleManoOperaAttuale != 0)
                    {
	                if (!PtrLavoro.AumentoRibassoAstaMOperaScorporata)
                        {
                        _vectStTotNetti.Add(new RigoStampaTotaliPerizia());
                        _vectStTotNetti[_vectStTotNetti.Count - 1].Descrizione1 = "Importo della mano d'opera non soggetta a ribasso";
                        _vectStTotNetti[_vectStTotNetti.Count - 1].Importo1 = _importoTotaleManoOperaOrigine;
                        _vectStTotNetti[_vectStTotNetti.Count - 1].Importo2 = _importoTotaleManoOperaAttuale;
                        _totaleOriginale -= _importoTotaleManoOperaOrigine;
                        _totaleModificato -= _importoTotaleManoOperaAttuale;
                        }
                    }

                // The safety row and the subtotal on which the rebate is charged appear only when
                // both columns have safety charges.
                if (_importoTotaleSicurezzaAttuale != 0 && _importoTotaleSicurezzaOrigine != 0)
                    {
	                _vectStTotNetti.Add(new RigoStampaTotaliPerizia());
                    _vectStTotNetti[_vectStTotNetti.Count - 1].Descrizione1 = "Importo degli oneri della sicurezza";
                    _vectStTotNetti[_vectStTotNetti.Count - 1].Importo1 = _importoTotaleSicurezzaOrigine;
                    _vectStTotNetti[_vectStTotNetti.Count - 1].Importo2 = _importoTotaleSicurezzaAttuale;
                    _vectStTotNetti.Add(new RigoStampaTotaliPerizia());
                    _vectStTotNetti[_vectStTotNetti.Count - 1].RigoTotale1 = 1;
                    _vectStTotNetti[_vectStTotNetti.Count - 1].RigoTotale2 = 1;
                    if (dPercAppal < 0)
                        {
	                    _vectStTotNetti[_vectStTotNetti.Count - 1].Descrizione1 = "Importo soggetto a ribasso d'asta ";
                        }
                    else
                        {
	                    _vectStTotNetti[_vectStTotNetti.Count - 1].Descrizione1 = "Importo soggetto ad aumento d'asta ";
                        }
                    _vectStTotNetti[_vectStTotNetti.Count - 1].Importo1 = _totaleOriginale - _importoTotaleSicurezzaOrigine;
                    _vectStTotNetti[_vectStTotNetti.Count - 1].Importo2 = _totaleModificato - _importoTotaleSicurezzaAttuale;
                    }

                 _vectStTotNetti.Add(new RigoStampaTotaliPerizia());
                if (dPercAppal < 0)
                    {
	                _vectStTotNetti[_vectStTotNetti.Count - 1].Descrizione1 = "a dedurre il ribasso d'asta del ";
                    }
                else
                    {
	                _vectStTotNetti[_vectStTotNetti.Count - 1].Descrizione1 = "a sommare l'aumento d'asta del ";
                    }
                // The percentage is printed with up to six decimals and keeps its sign.
                _vectStTotNetti[_vectStTotNetti.Count - 1].Descrizione1 += numToString.NumeroToStringa (10, dPercAppal, "###.######");
                _vectStTotNetti[_vectStTotNetti.Count - 1].Descrizione1 += "%";
                _vectStTotNetti[_vectStTotNetti.Count - 1].Importo1 = importoSicurezzaOrigine.ValoreArrotondatoDouble;
                _vectStTotNetti[_vectStTotNetti.Count - 1].Importo2 = importoSicurezzaAttuale.ValoreArrotondatoDouble;

                if (_importoTotaleManoOperaOrigine != 0 || _importoTotaleManoOperaAttuale != 0)
                    {
	                if (!PtrLavoro.AumentoRibassoAstaMOperaScorporata)
                        {
                        _totaleOriginale += _importoTotaleManoOperaOrigine;
                        _totaleModificato += _importoTotaleManoOperaAttuale;
                        }
                    }

                _vectStTotNetti.Add(new RigoStampaTotaliPerizia());
                _vectStTotNetti[_vectStTotNetti.Count - 1].RigoTotale1 = 1;
                _vectStTotNetti[_vectStTotNetti.Count - 1].RigoTotale2 = 1;
                _vectStTotNetti[_vectStTotNetti.Count - 1].Descrizione2 = "Importo totale netto";
                // Both branches come to _totaleOriginale plus the rebate, since the first one
                // subtracts safety and adds it back. Example: 100000 - 3000 - 9700 + 3000 = 90300.
                if (_numeroPeriziaAttuale > 1 || PtrLavoro.PtrFileDatiGeneraliLavoro.RibassoComputoOriginalePerizia())
                    {
                    _vectStTotNetti[_vectStTotNetti.Count - 1].Importo1 = _totaleOriginale - _importoTotaleSicurezzaOrigine + importoSicurezzaOrigine.ValoreArrotondatoDouble;
                    _vectStTotNetti[_vectStTotNetti.Count - 1].Importo1 += _importoTotaleSicurezzaOrigine;
                    }
                else
                    {
                    _vectStTotNetti[_vectStTotNetti.Count - 1].Importo1 = _totaleOriginale + importoSicurezzaOrigine.ValoreArrotondatoDouble; 
                    }
                _vectStTotNetti[_vectStTotNetti.Count - 1].Importo2 = _totaleModificato - _importoTotaleSicurezzaAttuale + importoSicurezzaAttuale.ValoreArrotondatoDouble;
                _vectStTotNetti[_vectStTotNetti.Count - 1].Importo2 += _importoTotaleSicurezzaAttuale;
                // These two net amounts feed the "Totali complessivi netti" row and the new
                // funding amount.
                dImportoNetto = _vectStTotNetti[_vectStTotNetti.Count - 1].Importo1 ; 
                dImportoNetto2 = _vectStTotNetti[_vectStTotNetti.Count - 1].Importo2 ; 
                }
            else
                {
                // With no rebate, net equals gross.
                dImportoNetto = _totaleOriginale ; 
                dImportoNetto2 = _totaleModificato ; 
                }
	        i = 0 ; 
            int z = -1;
            DataTable recordset = new DataTable ();
            bool flagSomme = false ; 
	        // Funds rows with a zero Importo3 are skipped in both files. Rows from the
	        // perizia-specific file set the first column, ImportoLordo.
	        ptrSomme.ElencoSomme (recordset) ; 
	        vectLibri.Clear () ; 
            foreach (DataRow row in recordset.Rows)
                {
                if (Convert.ToDouble (row["Importo3"]) != 0)
                    {
	                flagSomme = true ; 
                    z++;
                    vectLibri.Add(new RigoDatiCalcoloSal());
                    vectLibri[z].DescrizioneLibro = row["Descrizione"].ToString();
                    vectLibri[z].ImportoLordo = Convert.ToDouble(row["Importo3"]);
                    }
                }
            recordset.Rows.Clear();
            // A row from the latest file is matched to an existing line by its exact description.
            // If none matches, a new line is appended with only the second column set.
            sommeUltimaPerizia.ElencoSomme(recordset);
            foreach (DataRow row in recordset.Rows)
                {
                if (Convert.ToDouble(row["Importo3"]) != 0)
                    {
                    flagSomme = true;
                    i++;
                    bool trovato = false;
                    k = 0;
                    for (; k < vectLibri.Count; k++)
                        {
                        if (String.Compare(row["Descrizione"].ToString(), vectLibri[k].DescrizioneLibro) == 0)
                            {
                            trovato = true;
                            vectLibri[k].Importo2 = Convert.ToDouble(row["Importo3"]);
                            break;
                            }
                        }
                    if (!trovato)
                        {
                        vectLibri.Add(new RigoDatiCalcoloSal());
                        vectLibri[vectLibri.Count - 1].DescrizioneLibro = row["Descrizione"].ToString();
                        vectLibri[vectLibri.Count - 1].Importo2 = Convert.ToDouble(row["Importo3"]);
                        }
                    }
                }
            recordset.Dispose () ; 
            recordset = null ; 

            // This row is always added. It gets the funds title only when some funds were found,
            // and otherwise stays a blank spacer.
            _vectStTotNetti.Add(new RigoStampaTotaliPerizia());
            string titolo1, percIva ; 
            titolo1 = percIva = "" ; 
            double d1, d2;
            d1 = d2 =  0;
            if (flagSomme)
                {
                _ptrFileDatiGeneraliLavoro.GetTitoloSommeDisposizione (ref titolo1, ref percIva) ; 
                _vectStTotNetti[_vectStTotNetti.Count - 1].Descrizione1 = "Fondi a disposizione " + titolo1 ; 
                
                _vectStTotNetti.Add(new RigoStampaTotaliPerizia());
                for (k = 0; k < vectLibri.Count; k++)
                    {
                    // Each funds line shows the increase in Importo3 or the decrease in Importo4,
                    // whichever applies; equal amounts set neither.
                    if (vectLibri[k].ImportoLordo != 0 || vectLibri[k].Importo2 != 0)
                        {
                        _vectStTotNetti.Add(new RigoStampaTotaliPerizia());
                        _vectStTotNetti[_vectStTotNetti.Count - 1].Descrizione1 = vectLibri[k].DescrizioneLibro;
                        _vectStTotNetti[_vectStTotNetti.Count - 1].Importo1 = vectLibri[k].ImportoLordo;
                        _vectStTotNetti[_vectStTotNetti.Count - 1].Importo2 = vectLibri[k].Importo2;
                        d1 += _vectStTotNetti[_vectStTotNetti.Count - 1].Importo1;
                        d2 += _vectStTotNetti[_vectStTotNetti.Count - 1].Importo2;
                        if (_vectStTotNetti[_vectStTotNetti.Count - 1].Importo1 < _vectStTotNetti[_vectStTotNetti.Count - 1].Importo2)
                            {
                            _vectStTotNetti[_vectStTotNetti.Count - 1].Importo3 = _vectStTotNetti[_vectStTotNetti.Count - 1].Importo2 - _vectStTotNetti[_vectStTotNetti.Count - 1].Importo1;
                            }
                        if (_vectStTotNetti[_vectStTotNetti.Count - 1].Importo1 > _vectStTotNetti[_vectStTotNetti.Count - 1].Importo2)
                            {
                            _vectStTotNetti[_vectStTotNetti.Count - 1].Importo4 = _vectStTotNetti[_vectStTotNetti.Count - 1].Importo1 - _vectStTotNetti[_vectStTotNetti.Count - 1].Importo2;
                            }
                        }
                    }
	            }

	        // The funds subtotal row appears only when at least one column sums to a nonzero
	        // amount.
	        if (d1 != 0 || d2 != 0)
                {
                _vectStTotNetti.Add(new RigoStampaTotaliPerizia());
                _vectStTotNetti[_vectStTotNetti.Count - 1].RigoTotale1 = 1;
                _vectStTotNetti[_vectStTotNetti.Count - 1].RigoTotale2 = 1;
                _vectStTotNetti[_vectStTotNetti.Count - 1].Descrizione2 = "Totale somme a disposizione ";
                _vectStTotNetti[_vectStTotNetti.Count - 1].Importo1 = d1;
                _vectStTotNetti[_vectStTotNetti.Count - 1].Importo2 = d2;
                }

            _vectStTotNetti.Add(new RigoStampaTotaliPerizia());
            _vectStTotNetti[_vectStTotNetti.Count - 1].RigoTotale1 = 1;
            _vectStTotNetti[_vectStTotNetti.Count - 1].RigoTotale2 = 1;
            _vectStTotNetti[_vectStTotNetti.Count - 1].Descrizione2 = "Totali complessivi lordi";
            // The gross totals add the funds to the work totals, which are whole again after the
            // labour was added back above.
            _vectStTotNetti[_vectStTotNetti.Count - 1].Importo1 = _totaleOriginale + d1;
            _vectStTotNetti[_vectStTotNetti.Count - 1].Importo2 = _totaleModificato + d2;

            _vectStTotNetti.Add(new RigoStampaTotaliPerizia());
            _vectStTotNetti[_vectStTotNetti.Count - 1].RigoTotale1 = 1;
            _vectStTotNetti[_vectStTotNetti.Count - 1].RigoTotale2 = 1;
            _vectStTotNetti[_vectStTotNetti.Count - 1].Descrizione2 = "Totali complessivi netti";
            _vectStTotNetti[_vectStTotNetti.Count - 1].Importo1 = dImportoNetto + d1;
            _vectStTotNetti[_vectStTotNetti.Count - 1].Importo2 = dImportoNetto2 + d2;
	        // The new funding equals the modified net total minus the original net total, funds
	        // included. Example: 95000 against 106000 gives 11000, a "Nuovo stanziamento". A zero
	        // or negative result becomes an "Economia" row showing its absolute value.
	        importoStanziamento = _vectStTotNetti[_vectStTotNetti.Count - 1].Importo2 - (dImportoNetto + d1) ; 
            _vectStTotNetti.Add(new RigoStampaTotaliPerizia());

            if (importoStanziamento > 0)
                {
                _vectStTotNetti[_vectStTotNetti.Count - 1].RigoTotale3 = 1;
                _vectStTotNetti[_vectStTotNetti.Count - 1].Descrizione2 = "Nuovo stanziamento di perizia ";
                _vectStTotNetti[_vectStTotNetti.Count - 1].Importo3 = importoStanziamento;
                }
            else
                {
                _vectStTotNetti[_vectStTotNetti.Count - 1].RigoTotale4 = 1;
                _vectStTotNetti[_vectStTotNetti.Count - 1].Descrizione2 = "Economia di spesa di perizia ";
                _vectStTotNetti[_vectStTotNetti.Count - 1].Importo4 = importoStanziamento * -1;
                }

            _importoStanziamento = importoStanziamento; 
            _vectStImpoStanza.Clear () ; 
	        importoStanziamento1 = importoStanziamento2 = 0 ; 
	        descrizione = "" ; 
            // For the second perizia onward, rows 1 to n-1 of the stored perizia data are listed
            // first. The sign of the first returned amount decides whether the second amount goes
            // into the funding column or, negated, into the saving column.
            if (_numeroPeriziaAttuale > 1)
                {
	            importoPrecedente1 = importoPrecedente2 = 0 ; 
                for (w = 1 ; w <= _numeroPeriziaAttuale - 1 ; w++)
                    {
                    _ptrFileDatiGeneraliLavoro.GetRigoImportoDatiPerizie (w, ref descrizione, ref importoPrecedente1, ref importoPrecedente2, ref appoImporto1, ref appoImporto2) ; 
                    _vectStImpoStanza.Add(new RigoStampaTotaliPerizia());
                    _vectStImpoStanza[_vectStImpoStanza.Count - 1].Descrizione1 = descrizione;
                    if (importoPrecedente1 > 0)
                        {
	                    _vectStImpoStanza[_vectStImpoStanza.Count - 1].Importo1 = importoPrecedente2;
	                    importoStanziamento1 += importoPrecedente2 ; 
                        }
                    else
                        {
                        _vectStImpoStanza[_vectStImpoStanza.Count - 1].Importo2 = importoPrecedente2 * -1;
	                    importoStanziamento2 += importoPrecedente2 * -1 ; 
                        }
                    }
                }

                // The row for the current perizia, labelled with the print's start date, is always
                // added, whatever the perizia number.
                _vectStImpoStanza.Add(new RigoStampaTotaliPerizia());
                _vectStImpoStanza[_vectStImpoStanza.Count - 1].Descrizione1 = "Perizia in data ";
                _vectStImpoStanza[_vectStImpoStanza.Count - 1].Descrizione1 += appo.ToStringa;

                if (importoStanziamento > 0)
                    {
	                _vectStImpoStanza[_vectStImpoStanza.Count - 1].Importo1 = importoStanziamento;
                    importoStanziamento1 += importoStanziamento;
                    }
                else
                    {
                    _vectStImpoStanza[_vectStImpoStanza.Count - 1].Importo2 = importoStanziamento * -1;
	                importoStanziamento2 += importoStanziamento * -1 ; 
                    }

                // A column of the TOTALE row gets its total marker only when that column's sum is
                // nonzero.
                _vectStImpoStanza.Add(new RigoStampaTotaliPerizia());
                if (importoStanziamento1 != 0)
                    {
	                _vectStImpoStanza[_vectStImpoStanza.Count - 1].RigoTotale1 = 1;
                    }
                if (importoStanziamento2 != 0)
                    {
	                _vectStImpoStanza[_vectStImpoStanza.Count - 1].RigoTotale2 = 1;
                    }
                _vectStImpoStanza[_vectStImpoStanza.Count - 1].Descrizione1 = "TOTALE";
                _vectStImpoStanza[_vectStImpoStanza.Count - 1].Importo1 = importoStanziamento1;
                _vectStImpoStanza[_vectStImpoStanza.Count - 1].Importo2 = importoStanziamento2;


                // The final balance goes to funding when column one is larger. Otherwise it goes
                // to saving with the absolute difference, so equal sums show a saving of 0.
                _vectStImpoStanza.Add(new RigoStampaTotaliPerizia());
                if (importoStanziamento1 > importoStanziamento2)
                    {
	                _vectStImpoStanza[_vectStImpoStanza.Count - 1].RigoTotale1 = 1;
                    _vectStImpoStanza[_vectStImpoStanza.Count - 1].Descrizione1 = "STANZIAMENTO RISPETTO AL PROGETTO ORIGINARIO";
                    _vectStImpoStanza[_vectStImpoStanza.Count - 1].Importo1 = importoStanziamento1 - importoStanziamento2;
                    }
                else
                    {
                    _vectStImpoStanza[_vectStImpoStanza.Count - 1].RigoTotale2 = 1;
                    _vectStImpoStanza[_vectStImpoStanza.Count - 1].Descrizione1 = "ECONOMIA DI SPESA RISP.AL PROGETTO ORIGINARIO";
                    _vectStImpoStanza[_vectStImpoStanza.Count - 1].Importo2 = importoStanziamento2 - importoStanziamento1 >= 0 ? importoStanziamento2 - importoStanziamento1 : (importoStanziamento2 - importoStanziamento1) * -1;
                    }

	            // Releases the data of the perizia-specific funds file, which this method opened
	            // with its own connection.
	            ptrSomme.DisposeDati () ; 
                ptrSomme = null ; 
            }

        /// <summary>
        /// Builds the two lists of the third page: gross and net amounts of the previous and
        /// current estimate, and the amount of the submission deed. Like the second page, it must
        /// run after every key has been printed.
        /// </summary>
        public void StampaTerzaPagina()
            {
            NumToString numToString = new NumToString () ;
            TsCsDate data = new TsCsDate () ; 
            data = OpzioniStampa.DataIniziale ; 
	        string dataString = "" ; 
            TsCsDate dataTs = new TsCsDate();
            double d = 0, t = 0, e = 0, d3 = 0 ; 
            _vectStImpo3aPag1.Clear () ; 
            _vectStImpo3aPag2.Clear () ; 
	        FileDatiGeneraliLavoro ptrFile = PtrLavoro.PtrFileDatiGeneraliLavoro ; 
	        double dPercRib = ptrFile.GetPercAuRibAsta () ; 
            if (PtrLavoro.ContabilitaAPrezziUnitari)
                {
	            dPercRib = 0 ; 
                }
            ValoreArrotondato importoSicurezzaOrigine = new ValoreArrotondato();
            ValoreArrotondato importoSicurezzaAttuale = new ValoreArrotondato();
            importoSicurezzaOrigine.SetNumeroCifreDecimali(VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);
            importoSicurezzaAttuale.SetNumeroCifreDecimali(VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);
	        d = t = 0 ; 
            _vectStImpo3aPag1.Add(new RigoStampaTotaliPerizia());

            // Labour is taken out of the totals before the gross rows and the rebate are computed.
            // As a result the rebate base below excludes labour in the same cases as on the second
            // page, and the same condition adds labour back further down.
            if (_importoTotaleManoOperaOrigine != 0 || _importoTotaleManoOperaAttuale != 0)
                {
	            if (!PtrLavoro.AumentoRibassoAstaMOperaScorporata)
                    {
                    _totaleOriginale -= _importoTotaleManoOperaOrigine;
                    _totaleModificato -= _importoTotaleManoOperaAttuale;
                    }
                }

            if (_numeroPeriziaAttuale <= 1)
                {
	            _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Descrizione1 = "Importo lordo del Progetto Originario";
                _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Importo1 = _totaleOriginale - _importoTotaleSicurezzaOrigine;
                }
            else
                {
	            // For the second perizia onward, the label date is cut from the stored description
	            // of the previous perizia. For a text built as in MemorizzaDatiPerizia, "Perizia
	            // in data " plus the date, skipping 15 characters and trimming leaves just the
	            // date.
	            ptrFile.GetRigoImportoDatiPerizie (_numeroPeriziaAttuale - 1, ref dataString, ref d, ref t, ref e, ref d3) ; 
                if (dataString.Length > 15)
                    {
	                dataTs.Set(dataString.Substring(15).Trim()) ; 
                    }
                else
                    {
	                // A description of 15 characters or fewer gives no date, and the label uses a
	                // zeroed date.
	                dataTs.MakeZero () ; 
                    }
                _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Descrizione1 = "Importo lordo della Perizia in data ";
                _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Descrizione1 += dataTs.ToStringa ; 
                _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Importo1 = _totaleOriginale - _importoTotaleSicurezzaOrigine;
                }

            _vectStImpo3aPag1.Add(new RigoStampaTotaliPerizia());
            _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Descrizione1 = "Importo lordo della Perizia in data ";
            _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Descrizione1 += data.ToStringa ; 
            _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Importo2 = _totaleModificato - _importoTotaleSicurezzaAttuale;
            
            // This is computed whatever the accounting mode. With unit-price accounting dPercRib
            // is 0, so both amounts round to 0 and the net rows equal the gross ones.
            importoSicurezzaOrigine.Arrotonda((_totaleOriginale - _importoTotaleSicurezzaOrigine) / 100 * dPercRib);
            importoSicurezzaAttuale.Arrotonda((_totaleModificato - _importoTotaleSicurezzaAttuale) / 100 * dPercRib);
                
            if (dPercRib != 0 && !PtrLavoro.ContabilitaAPrezziUnitari)
                {
	            _vectStImpo3aPag1.Add(new RigoStampaTotaliPerizia());
                if (dPercRib < 0)
                    _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Descrizione1 = "Deduzione il ribasso d'asta del ";
                else
                    _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Descrizione1 = "Somma l'aumento d'asta del ";
                _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Descrizione1 += numToString.NumeroToStringa (10, dPercRib, "###.######");
                _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Descrizione1 += "%";
                _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Importo1 = importoSicurezzaOrigine.ValoreArrotondatoDouble;
                _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Importo2 = importoSicurezzaAttuale.ValoreArrotondatoDouble;
                }

            if (_importoTotaleSicurezzaOrigine != 0 && _importoTotaleSicurezzaAttuale != 0)
                {
                _vectStImpo3aPag1.Add(new RigoStampaTotaliPerizia());
                _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Descrizione1 = "Oneri della sicurezza";
                _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Importo1 = _importoTotaleSicurezzaOrigine;
                _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Importo2 = _importoTotaleSicurezzaAttuale;
                }

            if (_importoTotaleManoOperaOrigine != 0 || _importoTotaleManoOperaAttuale != 0)
                {
	            if (!PtrLavoro.AumentoRibassoAstaMOperaScorporata)
                    {
                    _vectStImpo3aPag1.Add(new RigoStampaTotaliPerizia());
                    _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Descrizione1 = "Mano d'opera non soggetta a ribasso";
                    _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Importo1 = _importoTotaleManoOperaOrigine;
                    _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Importo2 = _importoTotaleManoOperaAttuale;
                    _totaleOriginale += _importoTotaleManoOperaOrigine;
                    _totaleModificato += _importoTotaleManoOperaAttuale;
                    }
                }

            // The previous net amount fills only the first column, and the next row fills only the
            // second. The two estimates therefore print in separate columns.
            _vectStImpo3aPag1.Add(new RigoStampaTotaliPerizia());
            _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].RigoTotale1 = _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].RigoTotale2 = 1 ; 
            if (_numeroPeriziaAttuale <= 1)
                {
	            _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Descrizione1 = "Importo netto di contratto";

                }
            else
                {
                _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Descrizione1 = "Importo netto della Perizia in data ";
                _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Descrizione1 += dataTs.ToStringa ; 
                }
            // By now labour has been added back, so the net amount is the full total plus the
            // rounded rebate.
            _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Importo1 = _totaleOriginale + importoSicurezzaOrigine.ValoreArrotondatoDouble;

            _vectStImpo3aPag1.Add(new RigoStampaTotaliPerizia());
            _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Descrizione1 = "Importo netto della Perizia in data ";
            _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Descrizione1 += data.ToStringa ; 
            _vectStImpo3aPag1[_vectStImpo3aPag1.Count - 1].Importo2 = _totaleModificato + importoSicurezzaAttuale.ValoreArrotondatoDouble;

            // The second list restates the new and previous net amounts in a single column, ready
            // for the difference row.
            _vectStImpo3aPag2.Add(new RigoStampaTotaliPerizia());
            _vectStImpo3aPag2[_vectStImpo3aPag2.Count - 1].Descrizione1 = "Importo netto della Perizia in data ";
            _vectStImpo3aPag2[_vectStImpo3aPag2.Count - 1].Descrizione1 += data.ToStringa ; 
            _vectStImpo3aPag2[_vectStImpo3aPag2.Count - 1].Importo1 = _totaleModificato + importoSicurezzaAttuale.ValoreArrotondatoDouble;

            _vectStImpo3aPag2.Add(new RigoStampaTotaliPerizia());
            if (_numeroPeriziaAttuale <= 1)
                {
	            _vectStImpo3aPag2[_vectStImpo3aPag2.Count - 1].Descrizione1 = "Importo netto di contratto";
                }
            else
                {
                _vectStImpo3aPag2[_vectStImpo3aPag2.Count - 1].Descrizione1 = "Importo netto della Perizia in data ";
                _vectStImpo3aPag2[_vectStImpo3aPag2.Count - 1].Descrizione1 += dataTs.ToStringa ; 
                }
            _vectStImpo3aPag2[_vectStImpo3aPag2.Count - 1].Importo1 = _totaleOriginale + importoSicurezzaOrigine.ValoreArrotondatoDouble;
            // The previous net amount is kept so MemorizzaDatiPerizia can save it.
            _importoPeriziaPrecedente = _vectStImpo3aPag2[_vectStImpo3aPag2.Count - 1].Importo1;

            _vectStImpo3aPag2.Add(new RigoStampaTotaliPerizia());
            _vectStImpo3aPag2[_vectStImpo3aPag2.Count - 1].RigoTotale1 = 1;
            _vectStImpo3aPag2[_vectStImpo3aPag2.Count - 1].Descrizione1 = "Importo dell'Atto di Sottomissione della Perizia in data ";
            _vectStImpo3aPag2[_vectStImpo3aPag2.Count - 1].Descrizione1 += data.ToStringa ; 
            // The deed amount equals the new net minus the previous net. Example: 106000 - 95000 =
            // 11000. Unlike the funding amount on the second page, this difference leaves out the
            // funds.
            _vectStImpo3aPag2[_vectStImpo3aPag2.Count - 1].Importo1 = _totaleModificato + importoSicurezzaAttuale.ValoreArrotondatoDouble - (_totaleOriginale + importoSicurezzaOrigine.ValoreArrotondatoDouble) ; 
            _importoAttoSottomissione = _vectStImpo3aPag2[_vectStImpo3aPag2.Count - 1].Importo1;

            // An empty row is placed before the stamp label as a spacer.
            _vectStImpo3aPag2.Add(new RigoStampaTotaliPerizia());

            _vectStImpo3aPag2.Add(new RigoStampaTotaliPerizia());
            _vectStImpo3aPag2[_vectStImpo3aPag2.Count - 1].Descrizione1 = "(timbro)";
            }

        /// <summary>
        /// Saves the results of this print into the general job data. It loads the stored perizia
        /// list and overwrites the entry at this perizia's number with the deed, funding and safety
        /// amounts. It then recalculates and saves the list, and updates the job's grand totals. It
        /// must follow both page methods, whose fields it reads.
        /// </summary>
        public void MemorizzaDatiPerizia ()
            {
	        string descrizione ;
	        double importo2 ; 
	        FileDatiGeneraliLavoro ptrFile = PtrLavoro.PtrFileDatiGeneraliLavoro ; 
	        // The description is built in the form that StampaTerzaPagina later cuts after 15
	        // characters to recover the date.
	        descrizione = "Perizia in data ";
	        descrizione += OpzioniStampa.DataIniziale.ToStringa ; 
	        VectImportiGeneraliPerizia vettore = new VectImportiGeneraliPerizia () ; 
	        vettore.PtrFileDatiGeneraliLavoro = ptrFile ; 
	        vettore.CaricaDatiDaFile () ; 
	        vettore.DatiPerizia[_numeroPeriziaAttuale].AssegnaDatiPerizie (descrizione, _importoAttoSottomissione, _importoStanziamento, _importoTotaleSicurezzaOrigine, _importoTotaleSicurezzaAttuale) ; 
	        vettore.Ricalcola () ; 
	        vettore.MemorizzaDati () ; 
	        ptrFile.SetImportoTotalePerizie (vettore.ImportoTotalePerizie) ; 
            // The total of works plus the deed is the net works amount, plus the sum of all
            // perizie, plus the three kinds of safety charges.
            importo2 = ptrFile.GetImportoNettoLavori();
	        importo2 += vettore.ImportoTotalePerizie ; 
	        importo2 += ptrFile.GetImportoOneriSicurezzaLavoriAMisura () ; 
	        importo2 += ptrFile.GetImportoOneriSicurezzaLavoriACorpo () ; 
	        importo2 += ptrFile.GetImportoOneriSicurezzaLavoriInEconomia () ; 
	        ptrFile.SetLavoriPiuAttoSottomissione (importo2) ;
	        ptrFile.SetImportoSicurezzaPerizia (_importoTotaleSicurezzaAttuale) ; 
	        ptrFile.SetImportoNettoPeriziaPrecedente (_importoPeriziaPrecedente) ; 
	        vettore.DisposeDati () ; 
            }

        //--------stampa del libro------

        public override bool Stampa ()
            {
	        // Runs the whole print. It picks the origin file, builds the sorted keys, and prints
	        // each key as a heading, article and totals row. It then builds the summary pages,
	        // saves the perizia data and releases what it opened.
	        DatiOpzioniStampa xOpzioni = new DatiOpzioniStampa () ;
            TsCsDate data = new TsCsDate () ; 
            int numero ; 
            bool risultato ; 
	        string grafica ; 
            // Alloca must run first, because the key list, the record tables and the summary lists
            // it creates are used by every later step.
            Alloca () ; 
            _numeroPeriziaAttuale = OpzioniStampa.NumeroSal ; 
            // Asking for a given perizia compares against that perizia's file. The last-perizia
            // option, or a number of 0 or below, uses the file obtained with -1 and treats the
            // print as perizia 1.
            if (_numeroPeriziaAttuale > 0 && !OpzioniStampa.StampaUltimoSal)
                {
	            _ptrFileCregOrigine = PtrLavoro.GetPtrFileCreg (_numeroPeriziaAttuale) ; 
                }
            else
                {
	            _numeroPeriziaAttuale = 1 ; 
	            _ptrFileCregOrigine = PtrLavoro.GetPtrFileCreg (-1) ; 
                }
            _ptrFileCregOrigine.PtrConnessioneSQLiteNet4CSharp = PtrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp (0) ; 

	        risultato = true ; 
            CreaVettoreRegistrazioni () ; 
	        // Clearing the previous codes makes the first key always print its ripartizione
	        // headings.
	        OldCodiceRipartizione1 = "" ; 
	        OldCodiceRipartizione2 = "";
            OldCodiceRipartizione3 = ""; 
	        OldClasse = ""; 
            numero = 0;
            _regAttuale = -1 ; 
            // The filter for each key narrows both ripartizione ranges and the class range to
            // exactly that key. The current file's result goes to the modified column and the
            // origin file's result to the original column. xOpzioni is reused, but every filter
            // field is set again on each pass.
            foreach (DatiFileCreg reg in _vectReg)
                {
	            Gruppo++ ; 
                _regAttuale++;
                _flagColonnaOriginale = false;
                _flagColonnaModificato = false;
	            _recordModificato.Clear () ; 
                xOpzioni.TipoLibroStampa = TipoLibro.COMPUTO ; 
                xOpzioni.RipartizioneAttiva1 = xOpzioni.RipartizioneAttiva2 = xOpzioni.RipartizioneAttiva3 = true ; 
                xOpzioni.CodiceInizialeRipartizione1 = xOpzioni.CodiceFinaleRipartizione1 = reg.CodiceRipartizione1 ; 
                xOpzioni.CodiceInizialeRipartizione2 = xOpzioni.CodiceFinaleRipartizione2 = reg.CodiceRipartizione2 ; 
                xOpzioni.CodiceInizialeRipartizione3 = xOpzioni.CodiceFinaleRipartizione3 = reg.CodiceRipartizione3 ; 
                xOpzioni.ClasseArticoloIniziale.Assign (reg.ClasseLunga, reg.Suddivisione1, 0);
                xOpzioni.ClasseArticoloFinale.Assign (reg.ClasseLunga, reg.Suddivisione1, 0);
	            PtrLavoro.PtrFileCreg.ElencoRegistrazioniDaStampare (xOpzioni, _recordModificato, null, false) ; 
	            if (_recordModificato.Rows.Count != 0)
                    {
	                _flagColonnaModificato = true ; 
                    }
	            _recordOrigine.Clear () ; 
	            _ptrFileCregOrigine.ElencoRegistrazioniDaStampare (xOpzioni, _recordOrigine, null, false) ; 
	            if (_recordOrigine.Rows.Count != 0)
                    {
	                _flagColonnaOriginale = true ; 
                    }
                // StampaTotaliVoce later writes into whatever entry is last in VectRecordsStampa
                // when it is called.
                VectRecordsStampa.Add(new RigaStampaStimulSoft ());
                if (PtrLavoro.UtilizzoRipartizioni)
                    {
	                // A change at one level reprints that heading and clears the lower levels and
	                // the class, so their headings print again under the new parent.
	                if (String.Compare (OldCodiceRipartizione1, reg.CodiceRipartizione1) != 0)
                        {
	                    OldCodiceRipartizione1 = StampaRipartizione (1, null, reg.CodiceRipartizione1) ; 
		                OldCodiceRipartizione2 = OldCodiceRipartizione3 = "" ; 
		                OldClasse = "" ; 
                        }
	                if (String.Compare (OldCodiceRipartizione2, reg.CodiceRipartizione2) != 0)
                        {
	                    OldCodiceRipartizione2 = StampaRipartizione (2, null, reg.CodiceRipartizione2) ; 
		                OldCodiceRipartizione3 = "" ; 
		                OldClasse = "" ; 
                        }
	                if (String.Compare (OldCodiceRipartizione3, reg.CodiceRipartizione3) != 0)
                        {
	                    OldCodiceRipartizione3 = StampaRipartizione (3, null, reg.CodiceRipartizione3) ; 
		                OldClasse = "" ; 
                        }
                    }
                else
                    {
	                OldCodiceRipartizione1 = OldCodiceRipartizione2 = OldCodiceRipartizione3 = "" ; 
                    }
	            // numero gives the article line its 1-based progressive number.
	            numero++;
	            StampaArticoloEp(numero, null, out grafica, reg.ClasseCorta, reg.Suddivisione1);
                StampaTotaliVoce(null, false);
                }

            // The closing flag is set on the last row only when at least one row was produced.
            if (VectRecordsStampa.Count > 0)
                {
	            VectRecordsStampa[VectRecordsStampa.Count - 1].FlagRigaChiusura = true ; 
                }

            // The order is required: the third page reuses the totals after the second page has
            // restored them, and saving reads fields set by both pages.
            StampaSecondaPagina () ; 
            StampaTerzaPagina () ; 
            MemorizzaDatiPerizia () ; 
            // The origin file and the two query tables are released, and the fields set to null,
            // so a later Stampa call starts from a fresh Alloca.
            _ptrFileCregOrigine.DisposeDati () ; 
            _recordModificato.Dispose ();
            _recordOrigine.Dispose (); 
            _ptrFileCregOrigine = null ; 
            _recordModificato = null ;
            _recordOrigine = null;
            DeAllocaRecordsStampa () ; 

            MainWindow.ForzaLiberaMemoria ();
            // risultato is set to true and never changed, so every call that does not throw
            // returns true.
            return risultato ; 
            }
        }
    }
