/*
 * Converts a job's data, exported as XML tables into an EsportaCWPF subfolder, into the program's
 * own record files. Converti appends that subfolder to the working directory, then runs
 * ConvertiFiles once for the base job and once for each variant suffix, including every numbered
 * variant. ConvertiFiles puts a new Lavoro into PtrLavoro, which all the table converters read to
 * find their target files. It runs the shared archive converters only on the base pass and the
 * per-variant converters on every pass, then disposes the Lavoro. Each table converter returns
 * quietly if its XML file is missing, and reads the Rec children of the Records root. Any
 * exception is caught and shown in a message box, so one failing table doesn't stop the ones after
 * it.
 */
using ComWin2016.Calcoli.Definizioni;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Files.ABase;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace ComWin2016.Calcoli.Conversioni.Lavori
{
    /// <summary>
    /// Members this class uses but doesn't declare, such as PtrLavoro, NomeDirectoryLavoro,
    /// PtrDatiCreazioneNuovoLavoro, MessaggioElaborazione, ExistsFile and CopiaDeiModuli, come from
    /// the base class Comune.ConvertiVirtual. The class keeps no fields of its own: all per-pass
    /// state is held in the inherited PtrLavoro.
    /// </summary>
    class ConvertiLavoroComWin : Comune.ConvertiVirtual
    {
        /// <summary>
        /// Construction does no work except calling Init, whose body is empty. The working
        /// directory and the job pointer are used only once Converti runs.
        /// </summary>
        public ConvertiLavoroComWin()
        {
            Init();
        }
        private void Init()
        {

        }
        /// <summary>
        /// Writes one currency record for each Rec row into the warehouse currency file of the
        /// current PtrLavoro.
        /// </summary>
        private void ConvertiArchivioValute()
        {
            try
            {
                // Plain concatenation works only because Converti has already appended a path
                // ending in a backslash to NomeDirectoryLavoro.
                string nomeFile = NomeDirectoryLavoro + "ArchivioValute.Xml";
                // A missing file is not an error: the method returns before Delete, so the target
                // file is left untouched and no message is shown.
                if (File.Exists(nomeFile) == false)
                    return;
                XDocument XMLFileSonori = XDocument.Load(nomeFile);
                XElement root = XMLFileSonori.Element(XName.Get("Records"));
                // Only Rec elements directly under a top-level Records element are selected. A
                // file with a differently named root yields an empty sequence, so Delete still
                // runs but nothing is appended.
                var Q = from p in XMLFileSonori.Elements(XName.Get("Records")).Elements(XName.Get("Rec")) select p;
                FileValute fileVal = PtrLavoro.PtrMagazzino.PtrFileValute;
                // One data object is reused for every row. Every field is overwritten before each
                // append, so nothing carries over from the previous row.
                DatiFileValute datiVal = new DatiFileValute();
                fileVal.Delete("");
                foreach (var c in Q)
                {
                    // XElement.Attribute returns null when the attribute is absent, so .Value then
                    // throws NullReferenceException. The catch below ends the conversion at that
                    // row, and rows already appended stay in the file.
                    datiVal.Codice = c.Attribute(XName.Get("Codice")).Value;
                    datiVal.Nazione = c.Attribute(XName.Get("Nazione")).Value;
                    datiVal.SiglaDisplay = c.Attribute(XName.Get("Sigla")).Value;
                    // Convert.ToInt32 parses with the current culture. Empty or non-numeric text
                    // throws FormatException, which is handled in the same way as a missing
                    // attribute.
                    datiVal.Decimali = Convert.ToInt32(c.Attribute(XName.Get("Decimali")).Value);
                    fileVal.ScriviRecordAppend(datiVal);
                }
            }
            catch (Exception err)
            {
                // The file name is put before the exception text so the user can tell which table
                // failed.
                MessageBox.Show("ArchivioValute.Xml -> " + err.Message);
            }
        }
        /// <summary>
        /// Copies each Rec row's Codice and Descr into the first rounding table, one record per
        /// row.
        /// </summary>
        private void ConvertiArrotonda01()
        {
            try
            {
                string nomeFile = NomeDirectoryLavoro + "Arrotonda01.Xml";
                if (File.Exists(nomeFile) == false)
                    return;
                XDocument XMLFileSonori = XDocument.Load(nomeFile);
                XElement root = XMLFileSonori.Element(XName.Get("Records"));
                var Q = from p in XMLFileSonori.Elements(XName.Get("Records")).Elements(XName.Get("Rec")) select p;
                FileArrotonda01 fileArr = PtrLavoro.PtrMagazzino.PtrFileArrotonda01;
                DatiFileArrotonda01 datiArr = new DatiFileArrotonda01();
                fileArr.Delete("");
                foreach (var c in Q)
                {
                    datiArr.Codice = c.Attribute(XName.Get("Codice")).Value;
                    datiArr.Descrizione = c.Attribute(XName.Get("Descr")).Value;
                    fileArr.ScriviRecordAppend(datiArr);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show("Arrotonda01.Xml -> " + err.Message);
            }
        }
        /// <summary>
        /// Builds one record per run of consecutive rows that share a Codice, collecting each row's
        /// ValIniz, ValFin, Arrot and TipoArr into four parallel lists. For rows coded A, A, B, the
        /// third row triggers the write of A with two entries, and B is written after the loop.
        /// Grouping depends on adjacency only: rows A, B, A produce three records.
        /// </summary>
        private void ConvertiArrotonda02()
        {
            try
            {
                string nomeFile = NomeDirectoryLavoro + "Arrotonda02.Xml";
                if (File.Exists(nomeFile) == false)
                    return;
                XDocument XMLFileSonori = XDocument.Load(nomeFile);
                XElement root = XMLFileSonori.Element(XName.Get("Records"));
                var Q = from p in XMLFileSonori.Elements(XName.Get("Records")).Elements(XName.Get("Rec")) select p;
                FileArrotonda02 fileArr = PtrLavoro.PtrMagazzino.PtrFileArrotonda02;
                DatiFileArrotonda02 datiArr = new DatiFileArrotonda02();
                fileArr.Delete("");
                // codice2Index holds the code of the group being built. The empty string serves as
                // the "no group yet" marker.
                string codice2Index = "";
                string codice2 = "";
                // MakeZero is called before the first group and after every write, so each group
                // starts from the state MakeZero leaves.
                datiArr.MakeZero();
                foreach (var c in Q)
                {
                    codice2 = c.Attribute(XName.Get("Codice")).Value;
                    // Because an empty index is refilled from the current row, rows with an empty
                    // Codice join the group that follows them. For rows "", X, the first row is
                    // added, and then the index becomes X without any write.
                    if (string.IsNullOrEmpty(codice2Index))
                        codice2Index = codice2;
                    // The group is written only when a different code appears, using the previous
                    // code. The current row's values are then added to the group just reset.
                    if (string.Compare(codice2Index, codice2) != 0)
                    {
                        datiArr.Codice = codice2Index;
                        // This converter writes with ScriviRecord rather than ScriviRecordAppend,
                        // which the other converters here use.
                        fileArr.ScriviRecord(datiArr);
                        codice2Index = codice2;
                        datiArr.MakeZero();
                    }
                    datiArr.ValoreIniziale.Add(Convert.ToDouble(c.Attribute(XName.Get("ValIniz")).Value));
                    datiArr.ValoreFinale.Add(Convert.ToDouble(c.Attribute(XName.Get("ValFin")).Value));
                    datiArr.Arrotondamento.Add(Convert.ToDouble(c.Attribute(XName.Get("Arrot")).Value));
                    datiArr.TipoArrotondamento.Add(c.Attribute(XName.Get("TipoArr")).Value);
                }
                // The last group is never written inside the loop, because writes there happen
                // only on a change of code. This block writes it, provided at least one value was
                // collected.
                if (datiArr.ValoreIniziale.Count > 0)
                {
                    datiArr.Codice = codice2Index;
                    fileArr.ScriviRecord(datiArr);
                    datiArr.MakeZero();
                }
            }
            catch (Exception err)
            {
                MessageBox.Show("Arrotonda02.Xml -> " + err.Message);
            }
        }
        /// <summary>
        /// Converts exchange-rate rows: two country codes, a rate, and an update date passed
        /// through DataAggiornamento.Set.
        /// </summary>
        private void ConvertiCambioValute()
        {
            try
            {
                string nomeFile = NomeDirectoryLavoro + "CambioValute.Xml";
                if (File.Exists(nomeFile) == false)
                    return;
                XDocument XMLFileSonori = XDocument.Load(nomeFile);
                XElement root = XMLFileSonori.Element(XName.Get("Records"));
                var Q = from p in XMLFileSonori.Elements(XName.Get("Records")).Elements(XName.Get("Rec")) select p;
                FileCambioValute fileCam = PtrLavoro.PtrMagazzino.PtrFileCambioValute;
                DatiFileCambioValute datiCam = new DatiFileCambioValute();
                fileCam.Delete("");
                foreach (var c in Q)
                {
                    datiCam.CodiceNazione1 = c.Attribute(XName.Get("Codice1")).Value;
                    datiCam.CodiceNazione2 = c.Attribute(XName.Get("Codice2")).Value;
                    datiCam.Cambio = Convert.ToDouble(c.Attribute(XName.Get("Cambio")).Value);
                    // Convert.ToDateTime uses the current culture, so the Data text must match the
                    // machine's date format or a FormatException ends the conversion.
                    datiCam.DataAggiornamento.Set(Convert.ToDateTime(c.Attribute(XName.Get("Data")).Value));
                    fileCam.ScriviRecordAppend(datiCam);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show("CambioValute.Xml -> " + err.Message);
            }
        }
        /// <summary>
        /// Copies category rows into the warehouse category file.
        /// </summary>
        private void ConvertiCategorie()
        {
            try
            {
                string nomeFile = NomeDirectoryLavoro + "Categorie.Xml";
                if (File.Exists(nomeFile) == false)
                    return;
                XDocument XMLFileSonori = XDocument.Load(nomeFile);
                XElement root = XMLFileSonori.Element(XName.Get("Records"));
                var Q = from p in XMLFileSonori.Elements(XName.Get("Records")).Elements(XName.Get("Rec")) select p;
                FileCategorieArticoli fileCategorie = PtrLavoro.PtrMagazzino.PtrFileCategorieArticoli;
                DatiFileCategorieArticoli datiCategorie = new DatiFileCategorieArticoli();
                fileCategorie.Delete("");
                foreach (var c in Q)
                {
                    datiCategorie.Codice = c.Attribute(XName.Get("Codice")).Value;
                    datiCategorie.Descrizione = c.Attribute(XName.Get("Descr")).Value;
                    // The Sicur attribute is stored into CodiceElementoAP.
                    datiCategorie.CodiceElementoAP = c.Attribute(XName.Get("Sicur")).Value;
                    fileCategorie.ScriviRecordAppend(datiCategorie);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show("Categorie.Xml -> " + err.Message);
            }
        }
        /// <summary>
        /// Merges consecutive rows with the same TipoLibro, NRegistra and NProgMisura into one
        /// measure record whose CdeRTF is their Cde pieces joined in file order. For keys (1,5,1),
        /// (1,5,1), (1,5,2), the first two are joined and written when the third row arrives. ext
        /// picks the variant file, for example Cdes_Origine.Xml.
        /// </summary>
        private void ConvertiCdes(string ext)
        {
            try
            {
                string nomeFile = NomeDirectoryLavoro + "Cdes" +ext+ ".Xml";
                if (File.Exists(nomeFile) == false)
                    return;
                XDocument XMLFileSonori = XDocument.Load(nomeFile);
                XElement root = XMLFileSonori.Element(XName.Get("Records"));
                var Q = from p in XMLFileSonori.Elements(XName.Get("Records")).Elements(XName.Get("Rec")) select p;
                FileCdes fileCdes = PtrLavoro.PtrFileCdes;
                DatiFileCdes datiCdes = new DatiFileCdes();
                fileCdes.Delete("");
                // -1 marks that no key has been read yet. The first row copies its own key in, so
                // it never triggers a write.
                Int16 indexTipo = -1;
                Int16 indexRegistr = -1;
                Int16 indexProgr = -1;
                foreach (var c in Q)
                {
                    if (indexTipo == -1)
                    {
                        indexTipo = Convert.ToInt16(c.Attribute(XName.Get("TipoLibro")).Value);
                        indexRegistr = Convert.ToInt16(c.Attribute(XName.Get("NRegistra")).Value);
                        indexProgr = Convert.ToInt16(c.Attribute(XName.Get("NProgMisura")).Value);
                    }
                    // Convert.ToInt16 throws OverflowException for values outside -32768 to 32767,
                    // and this also ends the conversion through the catch.
                    if (indexTipo != Convert.ToInt16(c.Attribute(XName.Get("TipoLibro")).Value) ||
                        indexRegistr != Convert.ToInt16(c.Attribute(XName.Get("NRegistra")).Value) ||
                        indexProgr != Convert.ToInt16(c.Attribute(XName.Get("NProgMisura")).Value))
                    {
                        fileCdes.ScriviRecordAppend(datiCdes);
                        // Init resets the reused object after each write, so the += on CdeRTF
                        // below starts a new text for the new group.
                        datiCdes.Init();
                        indexTipo = Convert.ToInt16(c.Attribute(XName.Get("TipoLibro")).Value);
                        indexRegistr = Convert.ToInt16(c.Attribute(XName.Get("NRegistra")).Value);
                        indexProgr = Convert.ToInt16(c.Attribute(XName.Get("NProgMisura")).Value);
                    }
                    datiCdes.TipoLibro = Convert.ToInt16(c.Attribute(XName.Get("TipoLibro")).Value);
                    datiCdes.NumeroRegistrazione = Convert.ToInt16(c.Attribute(XName.Get("NRegistra")).Value);
                    datiCdes.Progressivo = Convert.ToInt16(c.Attribute(XName.Get("NProgMisura")).Value);
                    //Testo
                    datiCdes.CdeRTF += (c.Attribute(XName.Get("Cde")).Value);
                    // Qta is overwritten on every row of a group, so the record keeps the Tp of
                    // the group's last row.
                    datiCdes.Qta = Convert.ToDouble(c.Attribute(XName.Get("Tp")).Value);
                }
                // indexRegistr is still -1 when the file had no Rec rows, so an empty file writes
                // nothing. Otherwise this writes the final group, which the loop never writes.
                if (indexRegistr != -1)
                    fileCdes.ScriviRecordAppend(datiCdes);
            }
            catch (Exception err)
            {
                MessageBox.Show("Cdes" + ext + ".Xml -> " + err.Message);
            }
        }
        /// <summary>
        /// Writes one registration record per Rec row. No Delete runs here before appending, unlike
        /// most converters in this class.
        /// </summary>
        private void ConvertiCreg(string ext)
        {
            try
            {
                string nomeFile = NomeDirectoryLavoro + "Creg" + ext + ".Xml";
                if (File.Exists(nomeFile) == false)
                    return;
                XDocument XMLFileSonori = XDocument.Load(nomeFile);
                XElement root = XMLFileSonori.Element(XName.Get("Records"));
                var Q = from p in XMLFileSonori.Elements(XName.Get("Records")).Elements(XName.Get("Rec")) select p;
                FileCreg fileCreg = PtrLavoro.PtrFileCreg;
                DatiFileCreg datiCreg = new DatiFileCreg();
                foreach (var c in Q)
                {
                    datiCreg.TipoLibro = Convert.ToInt16(c.Attribute(XName.Get("TipoLibro")).Value);
                    datiCreg.ClasseLunga = c.Attribute(XName.Get("ClsLunga")).Value;
                    datiCreg.ClasseCorta = c.Attribute(XName.Get("ClsCorta")).Value;
                    // A progress message is sent for every row, showing the short class of the
                    // registration being converted.
                    MessaggioElaborazione("Registrazione con classe " + datiCreg.ClasseCorta);
                    datiCreg.Suddivisione1 = Convert.ToInt16(c.Attribute(XName.Get("Sudd1")).Value);
                    datiCreg.Suddivisione2 = Convert.ToInt16(c.Attribute(XName.Get("Sudd2")).Value);
                    datiCreg.CodiceFornitore = c.Attribute(XName.Get("CodFornitore")).Value;
                    // The data object is reused for every row. Zeroing the date first stops an
                    // empty DtMisura from keeping the previous row's date.
                    datiCreg.DataMisura.MakeZero();
                    if (!string.IsNullOrEmpty(c.Attribute(XName.Get("DtMisura")).Value))
                        datiCreg.DataMisura.Set(Convert.ToDateTime(c.Attribute(XName.Get("DtMisura")).Value));
                    datiCreg.PrezzoVoce = Convert.ToDouble(c.Attribute(XName.Get("PrzVoce")).Value);
                    datiCreg.Schema = (c.Attribute(XName.Get("Schema")).Value);
                    datiCreg.QuantitaCalcolata = Convert.ToDouble(c.Attribute(XName.Get("QtaCalc")).Value);
                    datiCreg.PrezzoSicurezza = Convert.ToDouble(c.Attribute(XName.Get("PrzSicu")).Value);
                    datiCreg.PercentualeManoOpera = Convert.ToDouble(c.Attribute(XName.Get("PercManoOpera")).Value);
                    datiCreg.PrezzoManoOpera = Convert.ToDouble(c.Attribute(XName.Get("PrzManoOpera")).Value);
                    datiCreg.NumeroRegistrazione = Convert.ToInt16(c.Attribute(XName.Get("NRegistr")).Value);
                    datiCreg.NumeroLibro = Convert.ToInt16(c.Attribute(XName.Get("NLibro")).Value);
                    datiCreg.NumeroPagina = Convert.ToInt16(c.Attribute(XName.Get("NPagina")).Value);
                    // The same zero-then-set step applies to the register date, for the same
                    // reason.
                    datiCreg.DataRegistro.MakeZero();
                    if (!string.IsNullOrEmpty(c.Attribute(XName.Get("DtRegistro")).Value))
                        datiCreg.DataRegistro.Set(Convert.ToDateTime(c.Attribute(XName.Get("DtRegistro")).Value));
                    datiCreg.NumeroSal = Convert.ToInt16(c.Attribute(XName.Get("NSal")).Value);
                    datiCreg.CodiceRipartizione1 = (c.Attribute(XName.Get("CodRipa1")).Value);
                    datiCreg.CodiceRipartizione2 = (c.Attribute(XName.Get("CodRipa2")).Value);
                    datiCreg.CodiceRipartizione3 = (c.Attribute(XName.Get("CodRipa3")).Value);
                    // Any non-zero Congelata value becomes true, and only 0 becomes false.
                    datiCreg.VoceCongelata = (Convert.ToInt16(c.Attribute(XName.Get("Congelata")).Value) == 0 ? false : true);
                    datiCreg.AuRibVoce = Convert.ToDouble(c.Attribute(XName.Get("AuRibVoce")).Value);
                    datiCreg.MaggiorazioneOperai = Convert.ToDouble(c.Attribute(XName.Get("MaggOperai")).Value);
                    datiCreg.MaggiorazioneFatture = Convert.ToDouble(c.Attribute(XName.Get("MaggFatture")).Value);
                    datiCreg.ChiaveAccesso = (c.Attribute(XName.Get("ChiaveAccesso")).Value);
                    fileCreg.ScriviRecordAppend(datiCreg);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show("Creg" + ext + ".Xml -> " + err.Message);
            }
        }
        /// <summary>
        /// Appends the general-data pairs of a variant. NumeroOrdine is kept as text in
        /// NumeroRecord, and no Delete runs first.
        /// </summary>
        private void ConvertiDatiGene(string ext)
        {
            try
            {
                string nomeFile = NomeDirectoryLavoro + "DatiGene" + ext + ".Xml";
                if (File.Exists(nomeFile) == false)
                    return;
                XDocument XMLFileSonori = XDocument.Load(nomeFile);
                XElement root = XMLFileSonori.Element(XName.Get("Records"));
                var Q = from p in XMLFileSonori.Elements(XName.Get("Records")).Elements(XName.Get("Rec")) select p;
                FileDatiGeneraliLavoro fileDatiGene = PtrLavoro.PtrFileDatiGeneraliLavoro;
                DatiFileDatiGeneraliLavoro datiDatiGene = new DatiFileDatiGeneraliLavoro();
                foreach (var c in Q)
                {
                    datiDatiGene.NumeroRecord = c.Attribute(XName.Get("NumeroOrdine")).Value;
                    datiDatiGene.Codice = c.Attribute(XName.Get("Dati_DgCod")).Value;
                    datiDatiGene.Valore = c.Attribute(XName.Get("Dati_Dg")).Value;
                    fileDatiGene.ScriviRecordAppend(datiDatiGene);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show("DatiGene" + ext + ".Xml -> " + err.Message);
            }
        }
        /// <summary>
        /// Converts new-price report rows. DtVerbale is copied as raw text without parsing, while
        /// the order and reference numbers must parse as Int32.
        /// </summary>
        private void ConvertiDatiVerbaliNewPrezzi()
        {
            try
            {
                string nomeFile = NomeDirectoryLavoro + "DatiVerbaliNewPrezzi.Xml";
                if (File.Exists(nomeFile) == false)
                    return;
                XDocument XMLFileSonori = XDocument.Load(nomeFile);
                XElement root = XMLFileSonori.Element(XName.Get("Records"));
                var Q = from p in XMLFileSonori.Elements(XName.Get("Records")).Elements(XName.Get("Rec")) select p;
                FileDatiVerbaliNewPrezzi fileDatiVerb = PtrLavoro.PtrFileDatiVerbaliNewPrezzi;
                DatiFileDatiVerbaliNewPrezzi datiDatiVerb = new DatiFileDatiVerbaliNewPrezzi();
                fileDatiVerb.Delete("");
                foreach (var c in Q)
                {
                    datiDatiVerb.NumeroOrdine = Convert.ToInt32(c.Attribute(XName.Get("NumeroOrdine")).Value);
                    datiDatiVerb.DataVerbale = (c.Attribute(XName.Get("DtVerbale")).Value);
                    datiDatiVerb.NumeroRepertorio = (c.Attribute(XName.Get("NRepertorio")).Value);
                    datiDatiVerb.ApprovatoCon = (c.Attribute(XName.Get("ApprovatoCon")).Value);
                    datiDatiVerb.NumeroPeriziaRiferimento = Convert.ToInt32(c.Attribute(XName.Get("NPerizRif")).Value);
                    fileDatiVerb.ScriviRecordAppend(datiDatiVerb);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show("DatiVerbaliNewPrezzi.Xml -> " + err.Message);
            }
        }
        /// <summary>
        /// Each row fills the ten text slots of one assignment from attributes Stringa1 to
        /// Stringa10, which go into Stringa[0] to Stringa[9].
        /// </summary>
        private void ConvertiElencoIncarichi()
        {
            try
            {
                string nomeFile = NomeDirectoryLavoro + "ElencoIncarichi.Xml";
                if (File.Exists(nomeFile) == false)
                    return;
                XDocument XMLFileSonori = XDocument.Load(nomeFile);
                XElement root = XMLFileSonori.Element(XName.Get("Records"));
                var Q = from p in XMLFileSonori.Elements(XName.Get("Records")).Elements(XName.Get("Rec")) select p;
                FileElencoIncarichi fileIncarichi = PtrLavoro.PtrFileElencoIncarichi;
                DatiFileElencoIncarichi datiIncarichi = new DatiFileElencoIncarichi();
                fileIncarichi.Delete("");
                foreach (var c in Q)
                {
                    datiIncarichi.NumeroProgressivo = Convert.ToInt32(c.Attribute(XName.Get("NumeroOrdine")).Value);
                    for (int i = 1; i <= 10; i++)
                        datiIncarichi.Stringa[i - 1] = (c.Attribute(XName.Get("Stringa" + i.ToString())).Value);
                    fileIncarichi.ScriviRecordAppend(datiIncarichi);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show("ElencoIncarichi.Xml -> " + err.Message);
            }
        }
        /// <summary>
        /// Each Rec row carries a single text line: NProgr says which slot, and the attribute named
        /// Stringa plus that number holds the text. A record is appended only when the row with
        /// NProgr 18 arrives, so for each subcontract that row must come after its other lines.
        /// </summary>
        private void ConvertiElencoSubappalti()
        {
            try
            {
                string nomeFile = NomeDirectoryLavoro + "ElencoSubappalti.Xml";
                if (File.Exists(nomeFile) == false)
                    return;
                XDocument XMLFileSonori = XDocument.Load(nomeFile);
                XElement root = XMLFileSonori.Element(XName.Get("Records"));
                var Q = from p in XMLFileSonori.Elements(XName.Get("Records")).Elements(XName.Get("Rec")) select p;
                FileElencoSubappalti fileSubappalti = PtrLavoro.PtrFileElencoSubappalti;
                DatiFileElencoSubappalti datiSubappalti = new DatiFileElencoSubappalti();
                int NProgr;
                fileSubappalti.Delete("");
                foreach (var c in Q)
                {
                    // NumeroSubappalto is taken from every row, so the written record has the
                    // number of the row with NProgr 18.
                    datiSubappalti.NumeroSubappalto = Convert.ToInt32(c.Attribute(XName.Get("NumeroOrdine")).Value);
                    NProgr = Convert.ToInt32(c.Attribute(XName.Get("NProgr")).Value);
                    // The object is reused across subcontracts. Slots that a subcontract doesn't
                    // supply keep the text of the previous one. An NProgr of 0 gives index -1 and
                    // throws.
                    datiSubappalti.Stringa[NProgr - 1] = (c.Attribute(XName.Get("Stringa" + NProgr.ToString())).Value);
                    if (NProgr == 18)
                        fileSubappalti.ScriviRecordAppend(datiSubappalti);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show("ElencoSubappalti.Xml -> " + err.Message);
            }
        }
        /// <summary>
        /// Converts price-list articles. With analisiPrezzi false it reads Dt5Cla.Xml into
        /// PtrFileDt5Cla, and with true it reads Dt5ClaVociElementari.Xml into the analysis file
        /// PtrFileDt5ClaAP.
        /// </summary>
        private void ConvertiDt5Cla(bool analisiPrezzi)
        {
            try
            {
                string nomeFile = NomeDirectoryLavoro + (!analisiPrezzi ?"Dt5Cla.Xml":"Dt5ClaVociElementari.Xml");
                if (File.Exists(nomeFile) == false)
                    return;
                XDocument XMLFileSonori = XDocument.Load(nomeFile);
                XElement root = XMLFileSonori.Element(XName.Get("Records"));
                var Q = from p in XMLFileSonori.Elements(XName.Get("Records")).Elements(XName.Get("Rec")) select p;
                FilesElencoPrezzi.FileDt5Cla fileEP = !analisiPrezzi ? PtrLavoro.PtrMagazzino.PtrFileDt5Cla:PtrLavoro.PtrMagazzino.PtrFileDt5ClaAP;
                FilesElencoPrezzi.DatiFileDt5Cla datiEP = new FilesElencoPrezzi.DatiFileDt5Cla(0);
                fileEP.Delete("");
                foreach (var c in Q)
                {
                    datiEP.ClasseLunga = c.Attribute(XName.Get("ClsLunga")).Value;
                    datiEP.ClasseCorta = c.Attribute(XName.Get("ClsCorta")).Value;
                    MessaggioElaborazione("Articolo con classe " + datiEP.ClasseCorta);
                    datiEP.Suddivisione1 = Convert.ToInt16(c.Attribute(XName.Get("Sudd1")).Value);
                    datiEP.Suddivisione2 = Convert.ToInt16(c.Attribute(XName.Get("Sudd2")).Value);
                    datiEP.DescrizioneBreve = c.Attribute(XName.Get("DescrBreve")).Value;
                    datiEP.ChiaveAccesso = c.Attribute(XName.Get("ChAccesso")).Value;
                    datiEP.UnitaMisura = c.Attribute(XName.Get("Um")).Value;
                    // Prices are indexed from 1 to NUMEROPREZZI, matching the attribute suffixes
                    // PrzTot1 and so on. Prezzo therefore needs NUMEROPREZZI + 1 elements, and
                    // element 0 is not written here. The counter is reset to 1 before each of the
                    // seven loops.
                    Int32 i = 1;
                    for (; i <= DefinizioniGenerali.NUMEROPREZZI; i++)
                        datiEP.Prezzo[i].PrezzoTotale = Convert.ToDouble(c.Attribute(XName.Get("PrzTot" + i.ToString())).Value);
                    i = 1;
                    for (; i <= DefinizioniGenerali.NUMEROPREZZI; i++)
                        datiEP.Prezzo[i].PrezzoNetto = Convert.ToDouble(c.Attribute(XName.Get("PrzNetto" + i.ToString())).Value);
                    i = 1;
                    for (; i <= DefinizioniGenerali.NUMEROPREZZI; i++)
                        datiEP.Prezzo[i].PercentualeSicurezza = Convert.ToDouble(c.Attribute(XName.Get("PercSicu" + i.ToString())).Value);
                    i = 1;
                    for (; i <= DefinizioniGenerali.NUMEROPREZZI; i++)
                        datiEP.Prezzo[i].PrezzoSicurezza = Convert.ToDouble(c.Attribute(XName.Get("PrzSicu" + i.ToString())).Value);
                    i = 1;
                    for (; i <= DefinizioniGenerali.NUMEROPREZZI; i++)
                        datiEP.Prezzo[i].DecimaliValuta = Convert.ToInt16(c.Attribute(XName.Get("DecPrz" + i.ToString())).Value);
                    i = 1;
                    for (; i <= DefinizioniGenerali.NUMEROPREZZI; i++)
                        datiEP.Prezzo[i].PercentualeManoOpera = Convert.ToDouble(c.Attribute(XName.Get("PercMOpera" + i.ToString())).Value);
                    i = 1;
                    for (; i <= DefinizioniGenerali.NUMEROPREZZI; i++)
                        datiEP.Prezzo[i].PrezzoManoOpera = Convert.ToDouble(c.Attribute(XName.Get("PrzMOpera" + i.ToString())).Value);
                    // NumeroVerbaleNuovoPrezzo is reset to 0 on every row, so an empty Filler
                    // doesn't inherit the previous row's report number. Non-empty Filler text must
                    // parse as Int32.
                    datiEP.NumeroVerbaleNuovoPrezzo = 0;
                    string filler = c.Attribute(XName.Get("Filler")).Value;
                    if (!string.IsNullOrEmpty(filler))
                        datiEP.NumeroVerbaleNuovoPrezzo = Convert.ToInt32(filler);
                    fileEP.ScriviRecordAppend(datiEP);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show((!analisiPrezzi ? "Dt5Cla.Xml -> " : "Dt5ClaVociElementari.Xml")+ err.Message);
            }
        }
        /// <summary>
        /// Joins the description pieces of each (ClsLunga, Sudd1) pair into one description record,
        /// with Suddivisione2 set to 0. The analysisPrezzi flag picks the file and target as in
        /// ConvertiDt5Cla. No Delete runs before appending.
        /// </summary>
        private void ConvertiDt5Des(bool analisiPrezzi)
        {
            try
            {
                string nomeFile = NomeDirectoryLavoro + (!analisiPrezzi ? "Dt5Des.Xml" : "Dt5DesVociElementari.Xml");
                if (File.Exists(nomeFile) == false)
                    return;
                XDocument XMLFileSonori = XDocument.Load(nomeFile);
                XElement root = XMLFileSonori.Element(XName.Get("Records"));
                // Rows are sorted by the text of ClsLunga and Sudd1, and by the numeric value of
                // NProgr. The grouping loop below only needs rows of the same
                // class and Sudd1 to sit next to each other, and NProgr sets the order in which
                // their text pieces are joined.
                var Q = from s in XMLFileSonori.Element("Records").Elements("Rec")
                        orderby (string)s.Attribute("ClsLunga"),
                                (string)s.Attribute("Sudd1"),
                                Convert.ToInt32((string)s.Attribute("NProgr"))
                        select s;
                // The query is lazy, so the sort, including its Convert.ToInt32 on NProgr, runs
                // when the foreach starts and is still covered by the try.
                FilesElencoPrezzi.FileDt5Des fileEP = !analisiPrezzi ? PtrLavoro.PtrMagazzino.PtrFileDt5Des : PtrLavoro.PtrMagazzino.PtrFileDt5DesAP;
                FilesElencoPrezzi.DatiFileDt5Des datiEP = new FilesElencoPrezzi.DatiFileDt5Des();
                string classe= "";
                string testo;
                string filler = "";
                string indexCheck="";
                int indexSudd1 = 0;
                int sudd1 = 0;
                // Trace for rows (A,1,"x"), (A,1,"y"), (B,1,"z"). The first row sets the key to
                // A/1 and filler to "x", and the second makes it "xy". The third writes A/1 with
                // "xy" and restarts filler with "z". After the loop, B/1 is written with "z".
                foreach (var c in Q)
                {
                    classe = c.Attribute(XName.Get("ClsLunga")).Value;
                    sudd1 = Convert.ToInt16(c.Attribute(XName.Get("Sudd1")).Value);
                    testo = c.Attribute(XName.Get("Descr")).Value;
                    // An empty indexCheck means no group has started, so the first row supplies
                    // the key without causing a write.
                    if (string.IsNullOrEmpty(indexCheck))
                    {
                        indexCheck = classe;
                        indexSudd1 = sudd1;
                    }
                    MessaggioElaborazione("Articolo con classe " + classe);
                    // On a change of class or Sudd1, the text built so far is written under the
                    // previous key, not the current row's key. The current row's text then starts
                    // the next group, and continue skips the += below.
                    if (string.Compare(indexCheck, classe) != 0 || indexSudd1 != sudd1)
                    {
                        datiEP.ClasseLunga = indexCheck;
                        datiEP.Suddivisione1 = indexSudd1;
                        datiEP.Suddivisione2 = 0;
                        // The same joined text is stored as both the query and the RTF
                        // description.
                        datiEP.DescrizioneQRY = filler;
                        datiEP.DescrizioneRTF = filler;
                        fileEP.ScriviRecordAppend(datiEP);
                        indexCheck = classe;
                        indexSudd1 = sudd1;
                        filler = testo;
                        continue;
                    }
                    filler += testo;
                }
                // The last group is written using the key of the last row read. If all of that
                // group's Descr pieces are empty, filler is empty and no record is written for it.
                if (!string.IsNullOrEmpty(filler))
                {
                    datiEP.ClasseLunga = classe;
                    datiEP.Suddivisione1 = sudd1;
                    datiEP.Suddivisione2 = 0;
                    datiEP.DescrizioneQRY = filler;
                    datiEP.DescrizioneRTF = filler;
                    fileEP.ScriviRecordAppend(datiEP);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show((!analisiPrezzi ? "Dt5Des.Xml -> " : "Dt5DesVociElementari.Xml -> ") + err.Message);
            }
        }
        /// <summary>
        /// Converts signature rows. Every row is given Codice "01", and all eight Libera fields are
        /// emptied.
        /// </summary>
        private void ConvertiFirmeStampe()
        {
            try
            {
                string nomeFile = NomeDirectoryLavoro + "FirmeStampe.Xml";
                if (File.Exists(nomeFile) == false)
                    return;
                XDocument XMLFileSonori = XDocument.Load(nomeFile);
                XElement root = XMLFileSonori.Element(XName.Get("Records"));
                var Q = from p in XMLFileSonori.Elements(XName.Get("Records")).Elements(XName.Get("Rec")) select p;
                FileFirmeStampe fileFirme = PtrLavoro.PtrFileFirmeStampe;
                DatiFileFirmeStampe datiFirme = new DatiFileFirmeStampe();
                fileFirme.Delete("");
                foreach (var c in Q)
                {
                    datiFirme.Codice = "01";
                    datiFirme.Firma1Libretti = c.Attribute(XName.Get("Firma1Libretti")).Value;
                    datiFirme.Firma2Libretti = c.Attribute(XName.Get("Firma2Libretti")).Value;
                    // Attribute names and fields don't match one-to-one here: Firma1Libera goes to
                    // Firma3Libretti, and Firma2Libera to Firma4Libera go to Firma1Rc to Firma3Rc.
                    datiFirme.Firma3Libretti = c.Attribute(XName.Get("Firma1Libera")).Value;
                    datiFirme.Firma1Rc = c.Attribute(XName.Get("Firma2Libera")).Value;
                    datiFirme.Firma2Rc = c.Attribute(XName.Get("Firma3Libera")).Value;
                    datiFirme.Firma3Rc = c.Attribute(XName.Get("Firma4Libera")).Value;
                    datiFirme.Firma1Certificato = c.Attribute(XName.Get("Firma1Certificato")).Value;
                    datiFirme.Firma2Certificato = c.Attribute(XName.Get("Firma2Certificato")).Value;
                    datiFirme.Firma1Libera="";
                    datiFirme.Firma2Libera = "";
                    datiFirme.Firma3Libera = "";
                    datiFirme.Firma4Libera = "";
                    datiFirme.Firma5Libera = "";
                    datiFirme.Firma6Libera = "";
                    datiFirme.Firma7Libera = "";
                    datiFirme.Firma8Libera = "";
                    fileFirme.ScriviRecordAppend(datiFirme);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show("FirmeStampe.Xml -> " + err.Message);
            }
        }
        /// <summary>
        /// Converts the price-list header: the numeric-subdivision flag and, for price slots 1 to
        /// 6, a description, currency code, rounding code and relation.
        /// </summary>
        private void ConvertiNrd()
        {
            try
            {
                string nomeFile = NomeDirectoryLavoro + "Nrd.Xml";
                if (File.Exists(nomeFile) == false)
                    return;
                XDocument XMLFileSonori = XDocument.Load(nomeFile);
                XElement root = XMLFileSonori.Element(XName.Get("Records"));
                var Q = from p in XMLFileSonori.Elements(XName.Get("Records")).Elements(XName.Get("Rec")) select p;
                FilesElencoPrezzi.FileNrd fileN = PtrLavoro.PtrMagazzino.PtrFileNrd;
                FilesElencoPrezzi.DatiFileNrd datiN = new FilesElencoPrezzi.DatiFileNrd();
                // MakeZero runs once with NUMEROPREZZI before the loop. Slots 1 to 6 are written
                // by literal index, so the arrays need at least seven elements whatever that
                // constant is.
                datiN.MakeZero(DefinizioniGenerali.NUMEROPREZZI);
                fileN.Delete("");
                foreach (var c in Q)
                {
                    // Any non-zero SuddNum becomes true.
                    datiN.ClassificazioneNumericaSudd = Convert.ToInt32(c.Attribute(XName.Get("SuddNum")).Value) == 0 ? false : true;
                    datiN.DescrizionePrezzo[1] = (c.Attribute(XName.Get("DesPrz1")).Value);
                    datiN.DescrizionePrezzo[2] = (c.Attribute(XName.Get("DesPrz2")).Value);
                    datiN.DescrizionePrezzo[3] = (c.Attribute(XName.Get("DesPrz3")).Value);
                    datiN.DescrizionePrezzo[4] = (c.Attribute(XName.Get("DesPrz4")).Value);
                    datiN.DescrizionePrezzo[5] = (c.Attribute(XName.Get("DesPrz5")).Value);
                    datiN.DescrizionePrezzo[6] = (c.Attribute(XName.Get("DesPrz6")).Value);
                    datiN.CodiceValuta[1] = (c.Attribute(XName.Get("Valuta1")).Value);
                    datiN.CodiceValuta[2] = (c.Attribute(XName.Get("Valuta2")).Value);
                    datiN.CodiceValuta[3] = (c.Attribute(XName.Get("Valuta3")).Value);
                    datiN.CodiceValuta[4] = (c.Attribute(XName.Get("Valuta4")).Value);
                    datiN.CodiceValuta[5] = (c.Attribute(XName.Get("Valuta5")).Value);
                    datiN.CodiceValuta[6] = (c.Attribute(XName.Get("Valuta6")).Value);
                    datiN.CodiceArrotondamento[1] = (c.Attribute(XName.Get("ArrPrz1")).Value);
                    datiN.CodiceArrotondamento[2] = (c.Attribute(XName.Get("ArrPrz2")).Value);
                    datiN.CodiceArrotondamento[3] = (c.Attribute(XName.Get("ArrPrz3")).Value);
                    datiN.CodiceArrotondamento[4] = (c.Attribute(XName.Get("ArrPrz4")).Value);
                    datiN.CodiceArrotondamento[5] = (c.Attribute(XName.Get("ArrPrz5")).Value);
                    datiN.CodiceArrotondamento[6] = (c.Attribute(XName.Get("ArrPrz6")).Value);
                    datiN.RelazionePrezzo[1] = (c.Attribute(XName.Get("Relaz1")).Value);
                    datiN.RelazionePrezzo[2] = (c.Attribute(XName.Get("Relaz2")).Value);
                    datiN.RelazionePrezzo[3] = (c.Attribute(XName.Get("Relaz3")).Value);
                    datiN.RelazionePrezzo[4] = (c.Attribute(XName.Get("Relaz4")).Value);
                    datiN.RelazionePrezzo[5] = (c.Attribute(XName.Get("Relaz5")).Value);
                    datiN.RelazionePrezzo[6] = (c.Attribute(XName.Get("Relaz6")).Value);
                    fileN.ScriviRecordAppend(datiN);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show("Nrd.Xml -> " + err.Message);
            }
        }
        /// <summary>
        /// Converts allocation rows, with their level, code, description and safety and labour
        /// percentages.
        /// </summary>
        private void ConvertiRipartizioni()
        {
            try
            {
                string nomeFile = NomeDirectoryLavoro + "Ripartizioni.Xml";
                if (File.Exists(nomeFile) == false)
                    return;
                XDocument XMLFileSonori = XDocument.Load(nomeFile);
                XElement root = XMLFileSonori.Element(XName.Get("Records"));
                var Q = from p in XMLFileSonori.Elements(XName.Get("Records")).Elements(XName.Get("Rec")) select p;
                FileRipartizioni fileRipa = PtrLavoro.PtrFileRipartizioni;
                DatiFileRipartizioni datiRipa = new DatiFileRipartizioni();
                fileRipa.Delete("");
                foreach (var c in Q)
                {
                    datiRipa.LivelloRipartizione = Convert.ToInt16(c.Attribute(XName.Get("Livello")).Value);
                    datiRipa.Codice = (c.Attribute(XName.Get("Codice")).Value);
                    // The single Descriz attribute fills both the RTF and the query description.
                    datiRipa.DescrizioneRTF = (c.Attribute(XName.Get("Descriz")).Value);
                    datiRipa.DescrizioneQUERY = (c.Attribute(XName.Get("Descriz")).Value);
                    datiRipa.PercSicurezza = Convert.ToDouble(c.Attribute(XName.Get("PercSicurezza")).Value);
                    datiRipa.PercManoOpera = Convert.ToDouble(c.Attribute(XName.Get("PercManoOpera")).Value);
                    fileRipa.ScriviRecordAppend(datiRipa);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show("Ripartizioni.Xml -> " + err.Message);
            }
        }
        /// <summary>
        /// rcl picks both the source file, SommeDisposizione or SommeDisposizioneRcl plus the
        /// variant suffix, and the target, the Computo or the Rcl file. Rows are appended without a
        /// Delete first.
        /// </summary>
        private void ConvertiSommeDisposizione(bool rcl, string ext)
        {
            try
            {
                string nomeFile = NomeDirectoryLavoro;
                if(!rcl)
                    nomeFile +="SommeDisposizione" + ext + ".Xml";
                else
                    nomeFile += "SommeDisposizioneRcl" + ext + ".Xml";
                if (File.Exists(nomeFile) == false)
                    return;
                XDocument XMLFileSonori = XDocument.Load(nomeFile);
                XElement root = XMLFileSonori.Element(XName.Get("Records"));
                var Q = from p in XMLFileSonori.Elements(XName.Get("Records")).Elements(XName.Get("Rec")) select p;
                DatiFileSommeDisposizione datiSomme = new DatiFileSommeDisposizione();
                foreach (var c in Q)
                {
                    // The record's Codice is always set to empty. The Codice attribute goes to
                    // CodiceCampo instead.
                    datiSomme.Codice = "";
                    datiSomme.Descrizione = c.Attribute(XName.Get("Descriz")).Value;
                    datiSomme.NProgressivo = Convert.ToInt16(c.Attribute(XName.Get("NProgressivo")).Value);
                    datiSomme.CodiceCampo = c.Attribute(XName.Get("Codice")).Value;
                    datiSomme.Formula = c.Attribute(XName.Get("Formula")).Value;
                    datiSomme.Importo1 = Convert.ToDouble(c.Attribute(XName.Get("Importo1")).Value);
                    datiSomme.Importo2 = Convert.ToDouble(c.Attribute(XName.Get("Importo2")).Value);
                    datiSomme.Importo3 = Convert.ToDouble(c.Attribute(XName.Get("Importo3")).Value);
                    if (!rcl)
                        PtrLavoro.PtrFileSommeDisposizioneComputo.ScriviRecordAppend(datiSomme);
                    else
                        PtrLavoro.PtrFileSommeDisposizioneRcl.ScriviRecordAppend(datiSomme);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show((!rcl ? "SommeDisposizione" + ext + ".Xml -->" : "SommeDisposizioneRcl" + ext + ".Xml -->") + err.Message);
            }
        }
        /// <summary>
        /// Converts the price-analysis tables: each row links an article to an elementary item with
        /// a quantity.
        /// </summary>
        private void ConvertiTabelleAp()
        {
            try
            {
                string nomeFile = NomeDirectoryLavoro + "TabelleAp.Xml";
                if (File.Exists(nomeFile) == false)
                    return;
                XDocument XMLFileSonori = XDocument.Load(nomeFile);
                XElement root = XMLFileSonori.Element(XName.Get("Records"));
                var Q = from p in XMLFileSonori.Elements(XName.Get("Records")).Elements(XName.Get("Rec")) select p;
                FilesAnalisiPrezzi.FileTabelleAP fileTbapc = PtrLavoro.PtrMagazzino.PtrFileTabelleAP;
                FilesAnalisiPrezzi.DatiFileTabelleAp datiTbapc = new FilesAnalisiPrezzi.DatiFileTabelleAp(0);
                fileTbapc.Delete("");
                foreach (var c in Q)
                {
                    datiTbapc.ClasseArticolo = c.Attribute(XName.Get("Classe")).Value;
                    datiTbapc.Suddivisione1 = Convert.ToInt32(c.Attribute(XName.Get("Sudd1")).Value);
                    datiTbapc.Suddivisione2 = Convert.ToInt32(c.Attribute(XName.Get("Sudd2")).Value);
                    // Any non-zero VElem becomes true.
                    datiTbapc.VoceElementare = Convert.ToInt32(c.Attribute(XName.Get("VElem")).Value) == 0 ? false : true;
                    datiTbapc.ClasseVoceElementare = c.Attribute(XName.Get("ClasseVElem")).Value;
                    datiTbapc.Suddivisione1VoceElementare = Convert.ToInt32(c.Attribute(XName.Get("Sudd1VElem")).Value);
                    datiTbapc.Suddivisione2VoceElementare = Convert.ToInt32(c.Attribute(XName.Get("Sudd2VElem")).Value);
                    datiTbapc.Quantita = Convert.ToDouble(c.Attribute(XName.Get("Qta")).Value);
                    fileTbapc.ScriviRecordAppend(datiTbapc);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show("TabelleAp.Xml -> " + err.Message);
            }
        }
        /// <summary>
        /// Converts units of measure. The Descrum attribute becomes the record's Codice, and Arrot
        /// must parse as Int32.
        /// </summary>
        private void ConvertiUnitaMisura()
        {
            try
            {
                string nomeFile = NomeDirectoryLavoro + "UnitaMisura.Xml";
                if (File.Exists(nomeFile) == false)
                    return;
                XDocument XMLFileSonori = XDocument.Load(nomeFile);
                XElement root = XMLFileSonori.Element(XName.Get("Records"));
                var Q = from p in XMLFileSonori.Elements(XName.Get("Records")).Elements(XName.Get("Rec")) select p;
                FileUnitaMisura fileUm = PtrLavoro.PtrMagazzino.PtrFileUnitaMisura;
                DatiFileUnitaMisura datiUm = new DatiFileUnitaMisura();
                fileUm.Delete("");
                foreach (var c in Q)
                {
                    datiUm.Codice = c.Attribute(XName.Get("Descrum")).Value;
                    datiUm.Arrotondamento = Convert.ToInt32(c.Attribute(XName.Get("Arrot")).Value);
                    fileUm.ScriviRecordAppend(datiUm);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show("UnitaMisura.Xml -> " + err.Message);
            }
        }
        /// <summary>
        /// Entry point. CopiaDeiModuli runs before the directory is changed. The base pass must
        /// come first, because only that pass creates the new job and fills the shared archives.
        /// </summary>
        public void Converti()
        {
            CopiaDeiModuli();
            // NomeDirectoryLavoro is changed in place. A second call to Converti on the same
            // instance would append the subfolder again.
            NomeDirectoryLavoro += @"\EsportaCWPF\";
            ConvertiFiles("", "");
            ConvertiFiles("_Origine", "_" + EstensioneNomeTabella.EXT_CMPORIGINE);
            ConvertiFiles("_AppaltoOriginario", "_" + EstensioneNomeTabella.EXT_CMPAPPALTO);
            ConvertiFiles("_PrimoComputoOpereACorpo", "_" + EstensioneNomeTabella.EXT_1COMPUTOLAVORICORPO);
            ConvertiFiles("_PrimoComputoSicurezza", "_" + EstensioneNomeTabella.EXT_1COMPUTOSICUREZZA);
            for (int i = 1; i <= DefinizioniGenerali.NUMERO_MAX_PERIZIE; i++)
                ConvertiFiles("_Periz" + i.ToString("D3"), "_" + EstensioneNomeTabella.EXT_PERIZIA + i.ToString("D2"));
        }
        /// <summary>
        /// Runs one conversion pass when ExistsFile accepts extOld. extOld builds the XML file
        /// names, and extNew is given to the new Lavoro.
        /// </summary>
        private void ConvertiFiles(string extOld, string extNew)
        {
            if (ExistsFile(extOld))
            {
                // Every table converter reads PtrLavoro, so they are only valid between this
                // assignment and the reset at the end of the pass.
                PtrLavoro = new Gestione.Lavoro(extNew);
                PtrLavoro.DatiPathLavoro = PtrDatiCreazioneNuovoLavoro;
                // An empty extOld marks the base pass. Only that pass calls CreaNuovoLavoro before
                // AllocaLavoro.
                if (string.IsNullOrEmpty(extOld))
                    PtrLavoro.CreaNuovoLavoro(true);
                PtrLavoro.AllocaLavoro(true);
                PtrLavoro.PtrMagazzino.VerificaEsistenzaTabelle();
                // The currency, rounding, category, unit, price-list, analysis and signature
                // tables are converted only on the base pass. The variant passes convert just the
                // measures, registrations, general data and available sums.
                if (string.IsNullOrEmpty(extOld))
                {
                    //Dati ComWin
                    MessaggioElaborazione("Conversione dell'archivio delle valute");
                    ConvertiArchivioValute();
                    MessaggioElaborazione("Conversione delle tabelle di arrotondamento");
                    ConvertiArrotonda01();
                    ConvertiArrotonda02();
                    MessaggioElaborazione("Conversione dell'archivio dei cambi");
                    ConvertiCambioValute();
                    MessaggioElaborazione("Conversione dell'archivio delle categorie");
                    ConvertiCategorie();
                    MessaggioElaborazione("Conversione dell'archivio delle unità di misura");
                    ConvertiUnitaMisura();
                    MessaggioElaborazione("Conversione dei dati generali dell'elenco prezzi");
                    ConvertiNrd();
                    MessaggioElaborazione("Conversione dell'archivio delle ripartizioni");
                    ConvertiRipartizioni();
                    MessaggioElaborazione("Conversione delle firme per le stampe");
                    ConvertiFirmeStampe();
                    //Elenchi prezzi
                    MessaggioElaborazione("Conversione dell'elenco prezzi");
                    ConvertiDt5Cla(false);
                    ConvertiDt5Des(false);
                    MessaggioElaborazione("Conversione delle voci elementari dell'A.P.");
                    ConvertiDt5Cla(true);
                    ConvertiDt5Des(true);
                    MessaggioElaborazione("Conversione Elenco Incarichi");
                    ConvertiElencoIncarichi();
                    MessaggioElaborazione("Conversione Elenco Subappalti");
                    ConvertiElencoSubappalti();
                    MessaggioElaborazione("Conversione dei verbali dei nuovi prezzi");
                    ConvertiDatiVerbaliNewPrezzi();
                    MessaggioElaborazione("Conversione delle Tabelle di A.P.");
                    ConvertiTabelleAp();
                }

                //Dati lavoro 
                MessaggioElaborazione("Conversione delle misure inserite [ " + extOld + " ]");
                // These converters receive extOld as a file-name suffix, for example
                // Creg_AppaltoOriginario.Xml, and write into the files of the Lavoro built for
                // extNew.
                ConvertiCdes(extOld);
                MessaggioElaborazione("Conversione delle registrazioni inserite [ " + extOld + " ]");
                ConvertiCreg(extOld);
                MessaggioElaborazione("Conversione dei dati generali [ " + extOld + " ]");
                ConvertiDatiGene(extOld);
                MessaggioElaborazione("Conversione delle somme a disposizione [ " + extOld + " ]");
                ConvertiSommeDisposizione(false,extOld);
                ConvertiSommeDisposizione(true, extOld);

                // The job's data is disposed and the pointer cleared before the next pass creates
                // its own Lavoro.
                PtrLavoro.DisposeDati();
                PtrLavoro = null;
            }
        }
    }
}
