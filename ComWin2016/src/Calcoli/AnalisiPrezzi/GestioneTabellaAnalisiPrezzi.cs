/*
 * Builds and edits the price-analysis tables of a price-list article, one table per article
 * subdivision, and shows the selected table in a DevExpress grid. RicavaSuddivisioneTabellaAP and
 * RicavaMaggiorazioniAP load the group list and the overhead and profit percentages.
 * AssegnaTabelleAP then fills _vectTabelle with group header rows, each followed by the component
 * rows of that group. AggiornaTabella flattens one table and one price column into
 * _vectRigheTabella, adding subtotals, markups and final totals. Row edits, drag-and-drop
 * insertions and deletions change _vectTabelle and rebuild that display, relying on display row n
 * matching table row n. ApplicaPrezzoAP and AggiornaArticoloEpConTabelleAP write the results back
 * into the article, and the latter also copies components taken from other jobs into the current
 * job's warehouse.
 */
using System.Collections.Generic;

namespace ComWin2016.Calcoli.AnalisiPrezzi {
internal class GestioneTabellaAnalisiPrezzi
{
    //--------------------------------
    // Dichiarazione Variabili Private
    //--------------------------------
    private GestoreDialoghi.ElencoPrezzi.GestioneControlloElencoPrezzi _ptrGstDlgElencoPrezzi = null;
    /// <summary>
    /// Job whose calculation type is passed to every new row and price object built here; it must
    /// be assigned through PtrLavoro before any method that builds rows is called, since Init does
    /// not set it.
    /// </summary>
    private Gestione.Lavoro _ptrLavoro = null;
    private DevExpress.Xpf.Grid.GridControl _ptrGrdCtrlTabAp = null;
    /// <summary>
    /// Article edited in the dialog; its DatiSuddivisione entries are matched to the tables in
    /// _vectTabelle by position.
    /// </summary>
    private ElencoPrezzi.ArticoloElencoPrezzi _artEP = null;
    /// <summary>
    /// Group list filled by RicavaSuddivisioneTabellaAP. Each entry becomes a header row at the top
    /// of every table, so an empty list gives tables with no headers, and all component rows are
    /// then appended in reading order.
    /// </summary>
    private List<Files.ABase.DatiFileSuddivisioneVociTabellaAP> _vectSuddTabAP = null;
    //
    private string _descrSpeseGenerali = "";
    /// <summary>
    /// Overhead and profit values stay at 0 until RicavaMaggiorazioniAP runs; while a percentage is
    /// 0, AggiornaTabella adds no markup row for it.
    /// </summary>
    private double _percSpeseGenerali = 0.0;
    private string _descrUtiliImpresa = "";
    private double _percUtiliImpresa = 0.0;
    /// <summary>
    /// Flat rows for the grid, rebuilt by AggiornaTabella from one table: the first rows copy that
    /// table's rows in the same order and the totals rows follow. The same list instance is
    /// reassigned as ItemsSource on every rebuild, while _vectTabelle below holds the real
    /// per-subdivision data.
    /// </summary>
    private List<FilesAnalisiPrezzi.DatiFileTabelleAp> _vectRigheTabella = null;
    //
    private List<TabellaPerSuddivisione> _vectTabelle = null;
    //
    //--------------------------------
    // Dichiarazione Proprietà Pubbliche
    //--------------------------------
    public DevExpress.Xpf.Grid.GridControl PtrGridCtrlTabellaAP
    {
        get { return _ptrGrdCtrlTabAp; }
        set { _ptrGrdCtrlTabAp = value; }
    }
    public Gestione.Lavoro PtrLavoro
    {
        get { return _ptrLavoro; }
        set { _ptrLavoro = value; }
    }
    /// <summary>
    /// Several methods check this for null or for an empty subdivision list before use, but others
    /// index it directly, so it must be set before AssegnaTabelleAP, ApplicaPrezzoAP or
    /// AggiornaArticoloEpConTabelleAP are called.
    /// </summary>
    public ElencoPrezzi.ArticoloElencoPrezzi PtrArticoloEP
    {
        get { return _artEP; }
        set { _artEP = value; }
    }                                                
    //
    //---------------------
    // Costruttori Pubblici
    //---------------------
    public GestioneTabellaAnalisiPrezzi(GestoreDialoghi.ElencoPrezzi.GestioneControlloElencoPrezzi ptr)            
    {
        // Dialog manager used to read and write the applied-price editors and to refresh the shown
        // prices. Init clears the grid, the article, the lists and the markup values, and Alloca
        // then replaces the null lists with empty ones, so the job, article and grid still have to
        // be assigned through the properties.
        _ptrGstDlgElencoPrezzi = ptr;
        //
        Init();
        Alloca();
    }
    //
    //----------------------
    // Definizioni Funzioni Di Servizio
    //----------------------
    private void Init()
    {
        // Leaves every list null, so Alloca must follow before any method touches them.
        PtrGridCtrlTabellaAP = null;
        _vectSuddTabAP = null;
        //
        _vectRigheTabella = null;
        //
        _vectTabelle = null;
        _artEP = null;
        //
        _descrSpeseGenerali = "";
        _percSpeseGenerali = 0.0;
        _descrUtiliImpresa = "";
        _percUtiliImpresa = 0.0;
    }
    //
    private void Alloca()
    {
        _vectSuddTabAP = new List<Files.ABase.DatiFileSuddivisioneVociTabellaAP>();
        //
        _vectRigheTabella = new List<FilesAnalisiPrezzi.DatiFileTabelleAp>();
        //
        _vectTabelle = new List<TabellaPerSuddivisione>();
    }
    //
    private void AggiungiRigheSuddivisioneTabella(List<DatiRigoTabellaAp> _vect)
    {
        int k;
        // Appends one header row per loaded group, in the order of _vectSuddTabAP. The group code
        // goes into both CodiceGruppo and ClasseCorta, and ClasseCorta is the field that
        // AssegnaTabelleAP and DragAndDropArticoloAP compare with a component's group code to find
        // where to insert it. The description gets a prefix, so a group described as X is shown as
        // "**** X".
        foreach (Files.ABase.DatiFileSuddivisioneVociTabellaAP dett in _vectSuddTabAP)
        {
            _vect.Add(new DatiRigoTabellaAp(PtrLavoro.TipoCalcoloManoOperaScorporata));
            k = (_vect.Count - 1);
            _vect[k].RigaGruppo = true;
            _vect[k].CodiceGruppo = dett.Codice;
            _vect[k].ClasseCorta = dett.Codice;
            _vect[k].Descrizione = "**** ";
            _vect[k].Descrizione += dett.Descrizione;
        }
    }
    //
    //---------------------
    // Definizioni Funzioni
    //---------------------
    private void AggiornaDescrizionePrezzo(DatiRigoTabellaAp dato)
    {
        //
        // Gestisco i prezzi
        //
        int i;
        // Reloads the row's description, unit of measure and unit prices from the price-list
        // files. The short class is resolved to its long form, VoceElementare chooses the
        // elementary-item file or the main file, and the record for that class and subdivision is
        // read into rec.
        ElencoPrezzi.ClasseArticolo clasLnk = new ElencoPrezzi.ClasseArticolo();
        clasLnk.Assign(dato.ClasseCorta);
        System.Data.DataTable rec = new System.Data.DataTable();
        FilesElencoPrezzi.FileDt5Cla fileDtCla;
        if (dato.VoceElementare == true)
            fileDtCla = dato.PtrLavoro.PtrMagazzino.PtrFileDt5ClaAP;
        else
            fileDtCla = dato.PtrLavoro.PtrMagazzino.PtrFileDt5Cla;
        fileDtCla.DatiArticolo(clasLnk.ClasseLunga, dato.Suddivisione1, rec, true);
        FilesElencoPrezzi.DatiFileDt5Cla datoCla = new FilesElencoPrezzi.DatiFileDt5Cla(PtrLavoro.TipoCalcoloManoOperaScorporata);
        // Reads the first returned row into datoCla. The lookup is expected to return at least one
        // row, because indexing Rows[0] on an empty DataTable throws IndexOutOfRangeException.
        fileDtCla.LeggiRecordNOTransaction((object)datoCla, rec.Rows[0]);
        //
        FilesElencoPrezzi.DatiFileDt5Des datoDes = new FilesElencoPrezzi.DatiFileDt5Des();
        // The description and the unit are taken straight from the DescrizioneQRY and UM columns
        // of the same data row, not from datoCla.
        datoDes.DescrizioneQRY = rec.Rows[0]["DescrizioneQRY"].ToString();
        //
        dato.Descrizione = datoDes.DescrizioneQRY;
        dato.UnitaMisura = rec.Rows[0]["UM"].ToString();
        //
        for (i = 1; i <= Definizioni.DefinizioniGenerali.NUMEROPREZZI; i++)
        {
            // Price arrays are indexed from 1 to NUMEROPREZZI inclusive, one entry per price
            // column; element 0 is not touched by these loops.
            dato.PrezzoUnitarioArticolo[i].Assign(datoCla.Prezzo[i]);       // Prezzo Articolo Base
        } /* fine for i */
        //
        rec.Dispose();
        rec = null;
    }
    //
    private void TotaleGruppi(int colPrz, bool totaleSuTitolo)
    {
        int i, j;
        // Writes each group's subtotal onto the last row of that group in a single pass.
        // posGrpIniz marks the open group's header, and posGrpFin becomes the next header or, at
        // the last row, Count; the Importo values strictly between the two are summed. Example:
        // rows [G1, a=10, b=5, G2, c=7] put 15 on b when G2 is reached and 7 on c at the end.
        // Every other row keeps the 0 set at the start of its own iteration.
        int posGrpIniz = -1;
        int posGrpFin = -1;
        double prz;
        //
        for (i = 0; i < _vectRigheTabella.Count; i++)
        {
            _vectRigheTabella[i].TotaleComplessivo = 0.0;
            // Rows placed before the first header are never summed, and when the table has no
            // header at all, no subtotal is written.
            if (_vectRigheTabella[i].RigaGruppo == true && posGrpIniz == -1)
                posGrpIniz = i;
            else if (_vectRigheTabella[i].RigaGruppo == true && posGrpIniz != -1 && posGrpFin == -1)
            {
                if (_vectRigheTabella[i].RigaGruppo == true)
                    posGrpFin = i;
            }
            else if (posGrpIniz != -1 && i == (_vectRigheTabella.Count - 1))
                posGrpFin = (i + 1);
            if (posGrpIniz != -1 && posGrpFin != -1)
            {
                prz = 0.0;
                for (j = (posGrpIniz + 1); j < posGrpFin; j++)
                    prz += _vectRigheTabella[j].Importo;
                // For an empty group, posGrpFin - 1 is the header itself, so the header receives
                // 0.
                _vectRigheTabella[posGrpFin - 1].TotaleComplessivo = prz;
                // AggiornaTabella passes false, so headers keep 0; the grand total, which sums
                // TotaleComplessivo over all rows, therefore counts each group once.
                if (totaleSuTitolo == true)
                    _vectRigheTabella[posGrpIniz].TotaleComplessivo = prz;
                //
                posGrpIniz = posGrpFin;
                posGrpFin = -1;
            }
        } /* fine for i */
    }
    //
    private void AssegnaElementiTabellaAP()
    {
        // Writes the edited tables back into the article: table i replaces the TabellaAP of
        // article subdivision i, so the two lists must line up by position. Nothing happens when
        // the article has no subdivisions.
        ElencoPrezzi.ClasseArticolo classLnk = new ElencoPrezzi.ClasseArticolo();
        ElencoPrezzi.ClasseArticolo oldClassLnk = new ElencoPrezzi.ClasseArticolo();
        //
        if (PtrArticoloEP.DatiSuddivisione.Count != 0)
        {
            for (int i = 0; i < _vectTabelle.Count; i++)
            {
                // Clearing first means that rows removed in the grid also disappear from the
                // article.
                PtrArticoloEP.DatiSuddivisione[i].TabellaAP.Clear();
                for (int j = 0; j < _vectTabelle[i].VectRigheTabella.Count; j++)
                {
                    // Header rows and rows whose quantity is exactly 0 are not stored, so a
                    // component set to 0 is dropped when the article is written back.
                    if (!(_vectTabelle[i].VectRigheTabella[j].RigaGruppo) && !(_vectTabelle[i].VectRigheTabella[j].Qta == 0.0))
                    {
                        classLnk.Assign(_vectTabelle[i].VectRigheTabella[j].ClasseCorta);
                        // OldClasseCorta holds the class the row was read under in its source job;
                        // when it is set, both copy routines use it as the copy source.
                        oldClassLnk.Assign(_vectTabelle[i].VectRigheTabella[j].OldClasseCorta);
                        //
                        PtrArticoloEP.DatiSuddivisione[i].TabellaAP.Add(new FilesAnalisiPrezzi.DatiFileTabelleAp(PtrLavoro.TipoCalcoloManoOperaScorporata));
                        int n = (PtrArticoloEP.DatiSuddivisione[i].TabellaAP.Count - 1);
                        // The row's own job is carried over, and a job other than PtrLavoro is
                        // what later triggers a copy from that job's warehouse.
                        PtrArticoloEP.DatiSuddivisione[i].TabellaAP[n].PtrLavoro = _vectTabelle[i].VectRigheTabella[j].PtrLavoro;
                        PtrArticoloEP.DatiSuddivisione[i].TabellaAP[n].ClasseArticolo = PtrArticoloEP.DatiSuddivisione[i].ClasseLunga;
                        PtrArticoloEP.DatiSuddivisione[i].TabellaAP[n].Suddivisione1 = PtrArticoloEP.DatiSuddivisione[i].Suddivisione1;
                        // The second subdivision level is written as 0 for both the article and
                        // the component.
                        PtrArticoloEP.DatiSuddivisione[i].TabellaAP[n].Suddivisione2 = 0;
                        PtrArticoloEP.DatiSuddivisione[i].TabellaAP[n].VoceElementare = _vectTabelle[i].VectRigheTabella[j].VoceElementare;
                        PtrArticoloEP.DatiSuddivisione[i].TabellaAP[n].ClasseVoceElementare = classLnk.ClasseLunga;
                        PtrArticoloEP.DatiSuddivisione[i].TabellaAP[n].OldClasseVoceElementare = oldClassLnk.ClasseLunga;
                        PtrArticoloEP.DatiSuddivisione[i].TabellaAP[n].Suddivisione1VoceElementare = _vectTabelle[i].VectRigheTabella[j].Suddivisione1;
                        PtrArticoloEP.DatiSuddivisione[i].TabellaAP[n].Suddivisione2VoceElementare = 0;
                        PtrArticoloEP.DatiSuddivisione[i].TabellaAP[n].Quantita = _vectTabelle[i].VectRigheTabella[j].Qta;
                    }
                } /* fine for j */
            } /* fine for i */
        }
    }
    //
    private void MemorizzaArticoliVociElementari()
    {
        // Runs after AssegnaElementiTabellaAP has rebuilt every TabellaAP. Each stored row is
        // sent, by its VoceElementare flag, to the elementary or the composite copy routine,
        // together with its subdivision and row positions.
        for (int i = 0; i < PtrArticoloEP.DatiSuddivisione.Count; i++)
        {
            for (int j = 0; j < PtrArticoloEP.DatiSuddivisione[i].TabellaAP.Count; j++)
            {
                if (PtrArticoloEP.DatiSuddivisione[i].TabellaAP[j].VoceElementare == true)
                    MemorizzaDescrizioneVoceElementare(i, j);
                else
                    MemorizzaDescrizioneVoceComposta(i, j);
            }
        }
    }
    //
    private void MemorizzaDescrizioneVoceElementare(int posTab, int rigoTab)
    {
        //
        if (PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].PtrLavoro != null &&
            PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].PtrLavoro != PtrLavoro)
        {
            // Only rows whose job is set and differs from the current job reach this point; rows
            // built by AssegnaTabelleAP carry PtrLavoro and are skipped. The copy source class is
            // the old class when one is recorded, and the stored class otherwise.
            ElencoPrezzi.ClasseArticolo classLnk = new ElencoPrezzi.ClasseArticolo();
            if (!string.IsNullOrEmpty(PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].OldClasseVoceElementare))
                classLnk.Assign(PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].OldClasseVoceElementare);
            else
                classLnk.Assign(PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].ClasseVoceElementare);
            // Subdivision 0 is passed to CopiaArticolo as -1 and any other value as it is. The
            // target is the stored long class, the source warehouse belongs to the row's job, and
            // the final argument is true here while the composite variant passes false.
            if (PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].Suddivisione1VoceElementare == 0)
                PtrLavoro.PtrMagazzino.CopiaArticolo(classLnk.ClasseCorta, -1, PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].ClasseVoceElementare, PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].PtrLavoro.PtrMagazzino, true);
            else
                PtrLavoro.PtrMagazzino.CopiaArticolo( classLnk.ClasseCorta, PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].Suddivisione1VoceElementare,  PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].ClasseVoceElementare,  PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].PtrLavoro.PtrMagazzino, true);
        }
    }
    //
    private void MemorizzaDescrizioneVoceComposta(int posTab, int rigoTab)
    {
        //
        if (PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].PtrLavoro != null &&
            PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].PtrLavoro != PtrLavoro)
        {
            // Applies the same job test and source-class choice as the elementary routine; the
            // composite article itself is then copied with false, followed by its components.
            ElencoPrezzi.ClasseArticolo classLnk = new ElencoPrezzi.ClasseArticolo();
            if (!string.IsNullOrEmpty(PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].OldClasseVoceElementare))
                classLnk.Assign(PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].OldClasseVoceElementare);
            else
                classLnk.Assign(PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].ClasseVoceElementare);
            if (PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].Suddivisione1VoceElementare == 0)
                PtrLavoro.PtrMagazzino.CopiaArticolo(classLnk.ClasseCorta, -1, PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].ClasseVoceElementare, PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].PtrLavoro.PtrMagazzino, false);
            else
                PtrLavoro.PtrMagazzino.CopiaArticolo(classLnk.ClasseCorta, PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].Suddivisione1VoceElementare, PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].ClasseVoceElementare, PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].PtrLavoro.PtrMagazzino, false);
            //
            System.Data.DataTable rec = new System.Data.DataTable();
            // Lists the components recorded for the composite, under its source class and
            // subdivision, in the source job's analysis-table file.
            PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].PtrLavoro.PtrMagazzino.PtrFileTabelleAP.ElencoArticoliVociElementari(classLnk.ClasseLunga, PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].Suddivisione1VoceElementare, rec);
            //
            // Aggiorno le voci
            //
            int st;
            List<FilesElencoPrezzi.DatiFileDt5Cla> vectArtDeb = new List<FilesElencoPrezzi.DatiFileDt5Cla>();
            foreach (System.Data.DataRow r in rec.Rows)
            {
                // Elementary components (VoceElementare column equal to 1) are copied at once,
                // under the same class in source and target. Composite components are collected in
                // vectArtDeb for a second pass.
                st = System.Convert.ToInt32(r["Suddivisione1VoceEl"]);
                if (System.Convert.ToInt16(r["VoceElementare"]) == 1)
                {
                    if (st == 0)
                        PtrLavoro.PtrMagazzino.CopiaArticolo(r["ClasseVoceEl"].ToString(), -1, r["ClasseVoceEl"].ToString(), PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].PtrLavoro.PtrMagazzino, true);
                    else
                        PtrLavoro.PtrMagazzino.CopiaArticolo(r["ClasseVoceEl"].ToString(), st, r["ClasseVoceEl"].ToString(), PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].PtrLavoro.PtrMagazzino, true);
                }
                else
                    vectArtDeb.Add(new FilesElencoPrezzi.DatiFileDt5Cla(PtrLavoro.TipoCalcoloManoOperaScorporata) { ClasseLunga = r["ClasseVoceEl"].ToString(), Suddivisione1 = st });
            } /* fine foreach */
            // rec is disposed before the second pass and is recreated for each collected article.
            rec.Dispose();
            rec = null;
            //
            // Verifico le sue componenti
            //
            if (vectArtDeb.Count != 0)
            {
                // In the second pass each collected composite is copied, its own component list is
                // read, and only its elementary components are copied. Composite entries found at
                // this deeper level are neither collected nor copied, so nesting is followed only
                // two levels below the dragged article.
                foreach (FilesElencoPrezzi.DatiFileDt5Cla art in vectArtDeb)
                {
                    if (art.Suddivisione1 == 0)
                        PtrLavoro.PtrMagazzino.CopiaArticolo(art.ClasseLunga, -1, art.ClasseLunga, PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].PtrLavoro.PtrMagazzino, false);
                    else
                        PtrLavoro.PtrMagazzino.CopiaArticolo(art.ClasseLunga, art.Suddivisione1, art.ClasseLunga, PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].PtrLavoro.PtrMagazzino, false);
                    rec = new System.Data.DataTable();
                    PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].PtrLavoro.PtrMagazzino.PtrFileTabelleAP.ElencoArticoliVociElementari(art.ClasseLunga, art.Suddivisione1, rec);
                    foreach (System.Data.DataRow r in rec.Rows)
                    {
                        st = System.Convert.ToInt32(r["Suddivisione1VoceEl"]);
                        if (System.Convert.ToInt16(r["VoceElementare"]) == 1)
                        {
                            if (st == 0)
                                PtrLavoro.PtrMagazzino.CopiaArticolo(r["ClasseVoceEl"].ToString(), -1, r["ClasseVoceEl"].ToString(), PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].PtrLavoro.PtrMagazzino, true);
                            else
                                PtrLavoro.PtrMagazzino.CopiaArticolo(r["ClasseVoceEl"].ToString(), st, r["ClasseVoceEl"].ToString(), PtrArticoloEP.DatiSuddivisione[posTab].TabellaAP[rigoTab].PtrLavoro.PtrMagazzino, true);
                        }
                    } /* fine foreach */
                    rec.Dispose();
                    rec = null;
                } /* fine foreach */
                vectArtDeb.Clear();
            }
        }
    }
    //
    //---------------------
    // Definizioni Funzioni Pubbliche
    //---------------------
    public void RicavaSuddivisioneTabellaAP()
    {
        // Loads the group list from the general base archives into _vectSuddTabAP, replacing its
        // previous content, and then releases the database data. It must run before
        // AssegnaTabelleAP for the tables to get header rows.
        Database.GestioneDatabase gstDb = new Database.GestioneDatabase();
        gstDb.AllocaDataBaseArchiviDiBaseGenerali();                    // QUESTA FUNZIONE LEGGE ANCHE I DATI PER POI ESEGUIRE LA SUDDIVISIONE DEI PRIMARI
        //
        _vectSuddTabAP.Clear();
        gstDb.GetElencoSuddivisioniTabAP(_vectSuddTabAP);
        //
        gstDb.DisposeDati();
    }
    //
    public void RicavaMaggiorazioniAP()
    {
        Gestione.Lavoro ptrLavoro = PtrLavoro;
        // Reads the overhead and profit descriptions and percentages from the job's general data
        // file. AggiornaTabella reads the cached fields, so a later change in the file is seen
        // only after this method is called again.
        FilesComWin.FileDatiGeneraliLavoro file = ptrLavoro.PtrFileDatiGeneraliLavoro;
        _descrSpeseGenerali = file.GetDescrizioneSpeseGeneraliAp();
        _percSpeseGenerali = file.GetPercentualeSpeseGeneraliAp();
        //
        _descrUtiliImpresa = file.GetDescrizioneUtiliImpresaAp();
        _percUtiliImpresa = file.GetPercentualeUtiliImpresaAp();
    }
    //
    internal void EliminaTabellaAp(int nSuddivisione)
    {
        // An index past the end is ignored, while RemoveAt throws for a negative one. Removing a
        // table shifts every later table down by one, which changes the article subdivision each
        // of them lines up with by position.
        if (nSuddivisione <= _vectTabelle.Count - 1)
            _vectTabelle.RemoveAt(nSuddivisione);
    }
    //
    public void AssegnaTabelleAP(List<ElencoPrezzi.ElementoArticoloEP> _vect)
    {
        int i, j, k, n, z;
        string clsCorta;
        //
        ElreDex.Arrotondamenti.ValoreArrotondato vlArr = new ElreDex.Arrotondamenti.ValoreArrotondato();
        // Every amount here is rounded to 2 decimals, while ElaboraRigoTabella rounds to the job's
        // currency decimals for the computo price column.
        vlArr.SetNumeroCifreDecimali(2);
        //
        _vectTabelle.Clear();
        ElencoPrezzi.ClasseArticolo classLnkVoceComp2 = new ElencoPrezzi.ClasseArticolo();
        // Every call rebuilds all tables from scratch, one per element of _vect and in the same
        // order, so table i corresponds to _vect[i].
        foreach (ElencoPrezzi.ElementoArticoloEP dett in _vect)
        {
            _vectTabelle.Add(new TabellaPerSuddivisione(PtrLavoro.TipoCalcoloManoOperaScorporata));
            i = (_vectTabelle.Count - 1);
            // Each table starts with all the group header rows, so components can be slotted in
            // under their group.
            AggiungiRigheSuddivisioneTabella(_vectTabelle[i].VectRigheTabella);
            foreach (FilesAnalisiPrezzi.DatiFileTabelleAp rigoAp in dett.TabellaAP)
            {
                //
                // Verifico presenza articolo e suddivisione
                //
                PtrLavoro.GetSuddivisioneTabellaAp(rigoAp.ClasseVoceElementare, rigoAp.Suddivisione1VoceElementare, rigoAp.VoceElementare, out clsCorta);
                // clsCorta is this component's group code and is empty when it has none. j is the
                // matching header and k the next header after it; the new row is inserted at k,
                // which makes it the last row of its group.
                j = k = -1;
                if (clsCorta.Length != 0)
                {
                    for (n = 0; n < _vectTabelle[i].VectRigheTabella.Count; n++)
                    {
                        // string.Compare is culture-sensitive and case-sensitive here, and the
                        // first row with an equal ClasseCorta wins.
                        if (string.Compare(_vectTabelle[i].VectRigheTabella[n].ClasseCorta, clsCorta) == 0)
                        {
                            j = n;
                            break;
                        }
                    }
                    //
                    if (j != -1)
                    {
                        for (n = (j + 1); n < _vectTabelle[i].VectRigheTabella.Count; n++)
                        {
                            if (_vectTabelle[i].VectRigheTabella[n].RigaGruppo == true)
                            {
                                k = n;
                                break;
                            }
                        }
                    }
                }
                //
                if (k == -1)
                {
                    // The row is appended when there is no group code, no matching header, or when
                    // the group is the last one, so it lands at the end of the last group.
                    // Example: with headers [G1, G2], a G1 component gives j=0 and k=1, producing
                    // [G1, r, G2]; a G2 component finds no later header and is appended.
                    _vectTabelle[i].VectRigheTabella.Add(new DatiRigoTabellaAp(PtrLavoro.TipoCalcoloManoOperaScorporata));
                    k = (_vectTabelle[i].VectRigheTabella.Count - 1);
                }
                else
                    _vectTabelle[i].VectRigheTabella.Insert(k, new DatiRigoTabellaAp(PtrLavoro.TipoCalcoloManoOperaScorporata));
                //
                classLnkVoceComp2.Assign(rigoAp.ClasseVoceElementare);
                // The current job is stored on the row, so MemorizzaDescrizioneVoceElementare and
                // MemorizzaDescrizioneVoceComposta later skip it.
                _vectTabelle[i].VectRigheTabella[k].PtrLavoro = PtrLavoro;
                _vectTabelle[i].VectRigheTabella[k].ClasseLunga = rigoAp.ClasseVoceElementare;
                _vectTabelle[i].VectRigheTabella[k].ClasseCorta = classLnkVoceComp2.ClasseCorta;
                _vectTabelle[i].VectRigheTabella[k].Suddivisione1 = rigoAp.Suddivisione1VoceElementare;
                _vectTabelle[i].VectRigheTabella[k].VoceElementare = rigoAp.VoceElementare;
                // The quantity comes from the stored row; the description, unit and unit prices
                // are reloaded from the price list by AggiornaDescrizionePrezzo just below.
                _vectTabelle[i].VectRigheTabella[k].Qta = rigoAp.Quantita;
                //
                // Gestisco l'aggiornamento dei dati
                //
                AggiornaDescrizionePrezzo(_vectTabelle[i].VectRigheTabella[k]);
                //
                // Aggiorno i campi
                //
                for (z = 1; z <= Definizioni.DefinizioniGenerali.NUMEROPREZZI; z++)
                {
                    // For each price column the row totals are quantity times unit price, rounded
                    // to 2 decimals. CostoBaseVoce and TotaleRigo.PrezzoTotale get the same value,
                    // and PrezzoSicurezza is the remainder of total minus net. Example: unit total
                    // 12.345, unit net 11.50 and quantity 2 give a total of 24.69, a net of 23.00
                    // and a safety amount of 1.69.
                    vlArr.Arrotonda(_vectTabelle[i].VectRigheTabella[k].PrezzoUnitarioArticolo[z].PrezzoTotale * _vectTabelle[i].VectRigheTabella[k].Qta);
                    _vectTabelle[i].VectRigheTabella[k].CostoBaseVoce[z] = vlArr.ValoreArrotondatoDouble;
                    //
                    vlArr.Arrotonda(_vectTabelle[i].VectRigheTabella[k].PrezzoUnitarioArticolo[z].PrezzoNetto * _vectTabelle[i].VectRigheTabella[k].Qta);
                    _vectTabelle[i].VectRigheTabella[k].TotaleRigo[z].PrezzoNetto = vlArr.ValoreArrotondatoDouble;
                    //
                    vlArr.Arrotonda(_vectTabelle[i].VectRigheTabella[k].PrezzoUnitarioArticolo[z].PrezzoManoOpera * _vectTabelle[i].VectRigheTabella[k].Qta);
                    _vectTabelle[i].VectRigheTabella[k].TotaleRigo[z].PrezzoManoOpera = vlArr.ValoreArrotondatoDouble;
                    //
                    vlArr.Arrotonda(_vectTabelle[i].VectRigheTabella[k].PrezzoUnitarioArticolo[z].PrezzoTotale * _vectTabelle[i].VectRigheTabella[k].Qta);
                    _vectTabelle[i].VectRigheTabella[k].TotaleRigo[z].PrezzoTotale = vlArr.ValoreArrotondatoDouble;
                    //
                    _vectTabelle[i].VectRigheTabella[k].TotaleRigo[z].PrezzoSicurezza = _vectTabelle[i].VectRigheTabella[k].TotaleRigo[z].PrezzoTotale - _vectTabelle[i].VectRigheTabella[k].TotaleRigo[z].PrezzoNetto;
                }
            }
            //
            // Calcola eventuale prezzo da PrezzoManoOpera e PercentualeManoOpera
            //
            if (PtrArticoloEP != null && PtrArticoloEP.DatiSuddivisione.Count != 0)
            {
                for (z = 1; z <= Definizioni.DefinizioniGenerali.NUMEROPREZZI; z++)
                {
                    // The applied price is copied from the article subdivision numbered
                    // dett.Suddivisione1, and only when that index exists. Otherwise
                    // VectPrezzoArticoloDaApplicare keeps the values it was created with, and only
                    // the fields listed here are copied.
                    if (PtrArticoloEP.DatiSuddivisione.Count - 1 >= dett.Suddivisione1)
                    {
                        _vectTabelle[i].VectPrezzoArticoloDaApplicare[z].PrezzoNetto = PtrArticoloEP.DatiSuddivisione[dett.Suddivisione1].Prezzo[z].PrezzoNetto;
                        _vectTabelle[i].VectPrezzoArticoloDaApplicare[z].PercentualeManoOpera = PtrArticoloEP.DatiSuddivisione[dett.Suddivisione1].Prezzo[z].PercentualeManoOpera;
                        _vectTabelle[i].VectPrezzoArticoloDaApplicare[z].PercentualeSicurezza = PtrArticoloEP.DatiSuddivisione[dett.Suddivisione1].Prezzo[z].PercentualeSicurezza;
                        _vectTabelle[i].VectPrezzoArticoloDaApplicare[z].PrezzoManoOpera = PtrArticoloEP.DatiSuddivisione[dett.Suddivisione1].Prezzo[z].PrezzoManoOpera;
                        _vectTabelle[i].VectPrezzoArticoloDaApplicare[z].PrezzoSicurezza = PtrArticoloEP.DatiSuddivisione[dett.Suddivisione1].Prezzo[z].PrezzoSicurezza;
                        _vectTabelle[i].VectPrezzoArticoloDaApplicare[z].PrezzoTotale = PtrArticoloEP.DatiSuddivisione[dett.Suddivisione1].Prezzo[z].PrezzoTotale;
                        _vectTabelle[i].VectPrezzoArticoloDaApplicare[z].DecimaliValuta = PtrArticoloEP.DatiSuddivisione[dett.Suddivisione1].Prezzo[z].DecimaliValuta;
                    }
                } /* fine for z */
            }

        } /* fine foreach */
    }
    //
    public void AggiornaTabella(int _nSudd, int _colPrz)
    {
        // Rebuilds the grid rows for table _nSudd and price column _colPrz. Each table row is
        // copied, group subtotals are computed, then the total, overhead, profit and final rows
        // are appended and the grid is rebound. The method does nothing when no table exists;
        // otherwise _nSudd must be a valid index.
        if (_vectTabelle.Count == 0)
            return;
        //
        int i;
        ElreDex.Arrotondamenti.ValoreArrotondato vlArr = new ElreDex.Arrotondamenti.ValoreArrotondato();
        vlArr.SetNumeroCifreDecimali(2);
        //
        _vectRigheTabella.Clear();
        for (i = 0; i < _vectTabelle[_nSudd].VectRigheTabella.Count; i++)
        {
            _vectRigheTabella.Add(new FilesAnalisiPrezzi.DatiFileTabelleAp(PtrLavoro.TipoCalcoloManoOperaScorporata));
            _vectRigheTabella[i].RigaGruppo = _vectTabelle[_nSudd].VectRigheTabella[i].RigaGruppo;
            // The shown class is the short class, including any "..N" subdivision suffix added by
            // DragAndDropArticoloAP.
            _vectRigheTabella[i].ClasseArticolo = _vectTabelle[_nSudd].VectRigheTabella[i].ClasseCorta;
            _vectRigheTabella[i].Descrizione = _vectTabelle[_nSudd].VectRigheTabella[i].Descrizione;
            _vectRigheTabella[i].UMisura = _vectTabelle[_nSudd].VectRigheTabella[i].UnitaMisura;
            _vectRigheTabella[i].VoceElementare = _vectTabelle[_nSudd].VectRigheTabella[i].VoceElementare;
            _vectRigheTabella[i].PrzUnitarioArticolo.Assign(_vectTabelle[_nSudd].VectRigheTabella[i].PrezzoUnitarioArticolo[_colPrz]);
            _vectRigheTabella[i].Quantita = _vectTabelle[_nSudd].VectRigheTabella[i].Qta;
            // Importo is the value that TotaleGruppi sums into the subtotals.
            _vectRigheTabella[i].Importo = _vectTabelle[_nSudd].VectRigheTabella[i].CostoBaseVoce[_colPrz];
            _vectRigheTabella[i].TotaleRigo.Assign(_vectTabelle[_nSudd].VectRigheTabella[i].TotaleRigo[_colPrz]);
            // TotaleGruppi resets TotaleComplessivo on every row, so only the subtotals it writes
            // remain.
            _vectRigheTabella[i].TotaleComplessivo = _vectTabelle[_nSudd].VectRigheTabella[i].TotaleComplessivo[_colPrz];
        } /* fine for i */
        TotaleGruppi(_colPrz, false);
        //
        // Creo nuovo dato per totali Ap
        //
        double prz = 0.0;
        ElencoPrezzi.PrezzoArticolo przTot = new ElencoPrezzi.PrezzoArticolo(PtrLavoro.TipoCalcoloManoOperaScorporata);
        // przTot accumulates the component totals of every row, with its currency decimals taken
        // from this column's applied price.
        przTot.DecimaliValuta = _vectTabelle[_nSudd].VectPrezzoArticoloDaApplicare[_colPrz].DecimaliValuta;
        foreach (FilesAnalisiPrezzi.DatiFileTabelleAp dett in _vectRigheTabella)
        {
            // Summing TotaleComplessivo adds only the group subtotals, which gives the grand
            // total.
            prz += dett.TotaleComplessivo;
            przTot.OperatorPiu(dett.TotaleRigo);
        }
        //
        _vectRigheTabella.Add(new FilesAnalisiPrezzi.DatiFileTabelleAp(PtrLavoro.TipoCalcoloManoOperaScorporata));
        _vectRigheTabella[_vectRigheTabella.Count - 1].RigaTotali = true;
        _vectRigheTabella[_vectRigheTabella.Count - 1].Descrizione = "PREZZO TOTALE ===========================>";
        _vectRigheTabella[_vectRigheTabella.Count - 1].TotaleComplessivo = prz;
        _vectRigheTabella[_vectRigheTabella.Count - 1].TotaleComplessivo = prz;
        //
        if (_percSpeseGenerali != 0.0)
        {
            _vectRigheTabella.Add(new FilesAnalisiPrezzi.DatiFileTabelleAp(PtrLavoro.TipoCalcoloManoOperaScorporata));
            _vectRigheTabella[_vectRigheTabella.Count - 1].RigaTotali = true;
            _vectRigheTabella[_vectRigheTabella.Count - 1].Descrizione = _descrSpeseGenerali + " " + _percSpeseGenerali.ToString() + " %";
            //
            vlArr.Arrotonda(prz * (_percSpeseGenerali / 100.0));
            // Overhead is prz times the percentage, rounded to 2 decimals, and it is added to prz
            // before profit is computed, so profit applies on top of overhead. Example: 1000.00
            // with 15% overhead and 10% profit gives 150.00, then 115.00 on 1150.00, and a final
            // total of 1265.00.
            prz += vlArr.ValoreArrotondatoDouble;
            _vectRigheTabella[_vectRigheTabella.Count - 1].TotaleComplessivo = vlArr.ValoreArrotondatoDouble;
            // przTot receives the same percentage through VariazionePercentuale, and it becomes
            // the TotaleRigo of the final row.
            przTot.VariazionePercentuale(_percSpeseGenerali, null, false);
        }
        //
        if (_percUtiliImpresa != 0.0)
        {
            _vectRigheTabella.Add(new FilesAnalisiPrezzi.DatiFileTabelleAp(PtrLavoro.TipoCalcoloManoOperaScorporata));
            _vectRigheTabella[_vectRigheTabella.Count - 1].RigaTotali = true;
            _vectRigheTabella[_vectRigheTabella.Count - 1].Descrizione = _descrUtiliImpresa + " " + _percUtiliImpresa.ToString() + " %";
            //
            vlArr.Arrotonda(prz * (_percUtiliImpresa / 100.0));
            // Profit is computed on prz after overhead has been added.
            prz += vlArr.ValoreArrotondatoDouble;
            _vectRigheTabella[_vectRigheTabella.Count - 1].TotaleComplessivo = vlArr.ValoreArrotondatoDouble;
            przTot.VariazionePercentuale(_percUtiliImpresa, null, false);
        }
        //
        _vectRigheTabella.Add(new FilesAnalisiPrezzi.DatiFileTabelleAp(PtrLavoro.TipoCalcoloManoOperaScorporata));
        _vectRigheTabella[_vectRigheTabella.Count - 1].RigaTotali = true;
        _vectRigheTabella[_vectRigheTabella.Count - 1].Descrizione = "PREZZO TOTALE CALCOLATO =================>";
        _vectRigheTabella[_vectRigheTabella.Count - 1].TotaleComplessivo = prz;
        // Only the final row carries the accumulated component breakdown; the first total row has
        // only TotaleComplessivo set.
        _vectRigheTabella[_vectRigheTabella.Count - 1].TotaleRigo.Assign(przTot);
        //
        PtrGridCtrlTabellaAP.ItemsSource = _vectRigheTabella;
        PtrGridCtrlTabellaAP.RefreshData();
    }
    //
    public void DisplayPrezzoApplicato(int _nSudd, int _colPrz)
    {
        // The editors are zeroed first, so a missing article or an out-of-range subdivision leaves
        // them at 0.
        _ptrGstDlgElencoPrezzi.PtrDlgWinElencoPrezzi.spEDPercManoOperaPrezzoApplicatoAP.Value = 0.0M;
        _ptrGstDlgElencoPrezzi.PtrDlgWinElencoPrezzi.spEDPercSiucrezzaPrezzoApplicatoAP.Value = 0.0M;
        _ptrGstDlgElencoPrezzi.PtrDlgWinElencoPrezzi.spEDPrezzoManoOperaPrezzoApplicatoAP.Value = 0.0M;
        _ptrGstDlgElencoPrezzi.PtrDlgWinElencoPrezzi.spEDPrezzoSiurezzaPrezzoApplicatoAP.Value = 0.0M;
        _ptrGstDlgElencoPrezzi.PtrDlgWinElencoPrezzi.spEDPrezzoApplicatoAP.Value = 0.0M;
        // The bound check uses the article's subdivision count, while the values come from
        // _vectTabelle at the same index, relying on the positional match between the two lists.
        if (PtrArticoloEP != null && _nSudd < PtrArticoloEP.DatiSuddivisione.Count)
        {
            _ptrGstDlgElencoPrezzi.PtrDlgWinElencoPrezzi.spEDPercManoOperaPrezzoApplicatoAP.Value = (decimal)_vectTabelle[_nSudd].VectPrezzoArticoloDaApplicare[_colPrz].PercentualeManoOpera;
            _ptrGstDlgElencoPrezzi.PtrDlgWinElencoPrezzi.spEDPercSiucrezzaPrezzoApplicatoAP.Value = (decimal)_vectTabelle[_nSudd].VectPrezzoArticoloDaApplicare[_colPrz].PercentualeSicurezza;
            _ptrGstDlgElencoPrezzi.PtrDlgWinElencoPrezzi.spEDPrezzoManoOperaPrezzoApplicatoAP.Value = (decimal)_vectTabelle[_nSudd].VectPrezzoArticoloDaApplicare[_colPrz].PrezzoManoOpera;
            _ptrGstDlgElencoPrezzi.PtrDlgWinElencoPrezzi.spEDPrezzoSiurezzaPrezzoApplicatoAP.Value = (decimal)_vectTabelle[_nSudd].VectPrezzoArticoloDaApplicare[_colPrz].PrezzoSicurezza;
            _ptrGstDlgElencoPrezzi.PtrDlgWinElencoPrezzi.spEDPrezzoApplicatoAP.Value = (decimal)_vectTabelle[_nSudd].VectPrezzoArticoloDaApplicare[_colPrz].PrezzoTotale;
        }
    }
    //
    public void AggiornaPrezzoApplicatoTabellaAP(int _nSudd, int _colPrz)
    {
        // This is the reverse of DisplayPrezzoApplicato: the editor values are stored into the
        // applied price of table _nSudd, column _colPrz, converted from decimal to double.
        _vectTabelle[_nSudd].VectPrezzoArticoloDaApplicare[_colPrz].PercentualeManoOpera = (double)_ptrGstDlgElencoPrezzi.PtrDlgWinElencoPrezzi.spEDPercManoOperaPrezzoApplicatoAP.Value;
        _vectTabelle[_nSudd].VectPrezzoArticoloDaApplicare[_colPrz].PercentualeSicurezza = (double)_ptrGstDlgElencoPrezzi.PtrDlgWinElencoPrezzi.spEDPercSiucrezzaPrezzoApplicatoAP.Value;
        _vectTabelle[_nSudd].VectPrezzoArticoloDaApplicare[_colPrz].PrezzoManoOpera = (double)_ptrGstDlgElencoPrezzi.PtrDlgWinElencoPrezzi.spEDPrezzoManoOperaPrezzoApplicatoAP.Value;
        _vectTabelle[_nSudd].VectPrezzoArticoloDaApplicare[_colPrz].PrezzoSicurezza = (double)_ptrGstDlgElencoPrezzi.PtrDlgWinElencoPrezzi.spEDPrezzoSiurezzaPrezzoApplicatoAP.Value;
        // The single applied-price editor sets both PrezzoNetto and PrezzoTotale.
        _vectTabelle[_nSudd].VectPrezzoArticoloDaApplicare[_colPrz].PrezzoNetto = (double)_ptrGstDlgElencoPrezzi.PtrDlgWinElencoPrezzi.spEDPrezzoApplicatoAP.Value;
        _vectTabelle[_nSudd].VectPrezzoArticoloDaApplicare[_colPrz].PrezzoTotale = (double)_ptrGstDlgElencoPrezzi.PtrDlgWinElencoPrezzi.spEDPrezzoApplicatoAP.Value;
    }
    //
    public void ApplicaPrezzoAP(int _nSudd)
    {
        int i;
        // Job setting that chooses between the two safety-price computations below.
        bool bSicurezzaInPiu = PtrLavoro.PtrFileDatiGeneraliLavoro.GetSommaOneriSicurezza();
        //
        for (i = 1; i <= Definizioni.DefinizioniGenerali.NUMEROPREZZI; i++)
        {
            //
            // Calcolo nuovo prezzo di sicurezza
            //
            if (_vectTabelle[_nSudd].VectPrezzoArticoloDaApplicare[i].PercentualeSicurezza != 0.0)
            {
                // The safety price is zeroed and recomputed only when a safety percentage is set;
                // with 0% the stored safety price is kept, and the labour price is recomputed in
                // either case before the applied price is copied into the article subdivision.
                _vectTabelle[_nSudd].VectPrezzoArticoloDaApplicare[i].PrezzoSicurezza = 0.0;
                if (bSicurezzaInPiu == false)
                    _vectTabelle[_nSudd].VectPrezzoArticoloDaApplicare[i].ElaboraPrezzoSicurezza(_vectTabelle[_nSudd].VectPrezzoArticoloDaApplicare[i].PercentualeSicurezza);
                else
                    _vectTabelle[_nSudd].VectPrezzoArticoloDaApplicare[i].ElaboraPrezzoSicurezzaInPiu(_vectTabelle[_nSudd].VectPrezzoArticoloDaApplicare[i].PercentualeSicurezza);
            }
            //
            // Calcolo nuovo prezzo di manoopera
            //
            _vectTabelle[_nSudd].VectPrezzoArticoloDaApplicare[i].ElaboraPrezzoManoOpera();
            //
            // Faccio il refresh del Prezzo applicato (se il prezzo applicato è quello giusto vengono modificati anche i dati nella schermata)
            //
            PtrArticoloEP.DatiSuddivisione[_nSudd].Prezzo[i].Assign(_vectTabelle[_nSudd].VectPrezzoArticoloDaApplicare[i]);
        } /* fine for i */
        //
        if (_nSudd == _ptrGstDlgElencoPrezzi.NumeroSuddivisioneSelezionata ||
            (_nSudd == 0 && _ptrGstDlgElencoPrezzi.NumeroSuddivisioneSelezionata <= 0))
        {
            // The dialog is refreshed only when _nSudd is the shown subdivision, or when it is 0
            // and nothing or the main entry is selected. A selection above 0 shows the subdivision
            // prices and any other selection shows the main price, so subdivision 0 with selection
            // 0 displays PrezzoArticoloPrincipale rather than DatiSuddivisione[0].
            if (_ptrGstDlgElencoPrezzi.NumeroSuddivisioneSelezionata > 0)
                _ptrGstDlgElencoPrezzi.SetDatiPrezzi(PtrArticoloEP.DatiSuddivisione[_nSudd].Prezzo);
            else
                _ptrGstDlgElencoPrezzi.SetDatiPrezzi(PtrArticoloEP.PrezzoArticoloPrincipale);
        }
        //
        DevExpress.Xpf.Core.DXMessageBox.Show("Prezzo applicato correttamente !", "Avviso", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
    }
    //
    public void AggiornaArticoloEpConTabelleAP()
    {
        // The order matters: MemorizzaArticoliVociElementari walks the TabellaAP lists that
        // AssegnaElementiTabellaAP has just rebuilt.
        AssegnaElementiTabellaAP();
        //
        MemorizzaArticoliVociElementari();
    }
    //
    public void ElaboraRigoTabellaAP(int nRiga, int _nSudd, int _colPrz)
    {
        // An nRiga of -1 recomputes every row and rebuilds the whole display. A real row index
        // recomputes and refreshes only that row, so group subtotals and totals rows keep their
        // previous values until the next AggiornaTabella.
        if (nRiga != -1)
        {
            if (ElaboraRigoTabella(nRiga, _nSudd, _colPrz) == true)
                PtrGridCtrlTabellaAP.RefreshRow(nRiga);
        }
        else
        {
            RielaboraRighiTabella(_nSudd, _colPrz);
            PtrGridCtrlTabellaAP.RefreshData();
        }
    }
    // 
    private bool ElaboraRigoTabella(int riga, int _nSudd, int _colPrz)
    {
        // Uses the same index in the display list and in table _nSudd, which holds because
        // AggiornaTabella copies the table rows first and in order. Header and totals rows return
        // false and are left untouched.
        if (_vectRigheTabella.Count == 0 || (_vectRigheTabella[riga].RigaGruppo == true || _vectRigheTabella[riga].RigaTotali == true))
            return (false);
        //
        _vectTabelle[_nSudd].VectRigheTabella[riga].Qta = _vectRigheTabella[riga].Quantita;
        //
        ElreDex.Arrotondamenti.ValoreArrotondato vlArr = new ElreDex.Arrotondamenti.ValoreArrotondato();
        // Rounds to the job's currency decimals for the computo price column, unlike the 2
        // decimals used by AssegnaTabelleAP, and recomputes every price column, not just the shown
        // one.
        vlArr.SetNumeroCifreDecimali(_ptrLavoro.DecimaliValutaColonnaPrezziComputoMetrico);
        for (int i = 1; i <= Definizioni.DefinizioniGenerali.NUMEROPREZZI; i++)
        {
            vlArr.Arrotonda(_vectRigheTabella[riga].Quantita * _vectTabelle[_nSudd].VectRigheTabella[riga].PrezzoUnitarioArticolo[i].PrezzoTotale);
            _vectTabelle[_nSudd].VectRigheTabella[riga].CostoBaseVoce[i] = vlArr.ValoreArrotondatoDouble;
            //
            vlArr.Arrotonda(_vectRigheTabella[riga].Quantita * _vectTabelle[_nSudd].VectRigheTabella[riga].PrezzoUnitarioArticolo[i].PrezzoNetto);
            _vectTabelle[_nSudd].VectRigheTabella[riga].TotaleRigo[i].PrezzoNetto = vlArr.ValoreArrotondatoDouble;
            //
            vlArr.Arrotonda(_vectRigheTabella[riga].Quantita * _vectTabelle[_nSudd].VectRigheTabella[riga].PrezzoUnitarioArticolo[i].PrezzoManoOpera);
            _vectTabelle[_nSudd].VectRigheTabella[riga].TotaleRigo[i].PrezzoManoOpera = vlArr.ValoreArrotondatoDouble;
            //
            vlArr.Arrotonda(_vectRigheTabella[riga].Quantita * _vectTabelle[_nSudd].VectRigheTabella[riga].PrezzoUnitarioArticolo[i].PrezzoTotale);
            _vectTabelle[_nSudd].VectRigheTabella[riga].TotaleRigo[i].PrezzoTotale = vlArr.ValoreArrotondatoDouble;
            // Example: quantity 3 with unit total 4.10 and unit net 4.00, at 2 decimals, gives a
            // total of 12.30, a net of 12.00 and a safety amount of 0.30. For the shown column,
            // Importo takes the last rounded value, which is the row total.
            _vectTabelle[_nSudd].VectRigheTabella[riga].TotaleRigo[i].PrezzoSicurezza = _vectTabelle[_nSudd].VectRigheTabella[riga].TotaleRigo[i].PrezzoTotale - _vectTabelle[_nSudd].VectRigheTabella[riga].TotaleRigo[i].PrezzoNetto;
            //
            if (i == _colPrz)
                _vectRigheTabella[riga].Importo = vlArr.ValoreArrotondatoDouble;
        } /* fine for */
        return (true);
    }
    //
    protected virtual void RielaboraRighiTabella(int _nSudd, int _colPrz)
    {
        // Loops over the display rows as they stand, totals rows included (those return false),
        // then rebuilds the display so the subtotals and totals reflect the new amounts.
        for (int i = 0; i < _vectRigheTabella.Count; i++)
            ElaboraRigoTabella(i, _nSudd, _colPrz);
        AggiornaTabella(_nSudd, _colPrz);
    }
    //
    public void DragAndDropArticoloAP(string clCorta, string newClsCorta, int suddSelAp, int colPrzDisplay, Calcoli.Appoggio.DatiPassaggioDragDrop dtPass, Gestione.Lavoro ptrLavSource)
    {
        int i;
        //
        int posArt = -1;
        // A non-empty new class replaces the dropped one for the row's shown class and for the
        // duplicate check. The dropped class clCorta is still the one read from the source job and
        // kept as OldClasseCorta.
        string clsScelta = !string.IsNullOrEmpty(newClsCorta) ? newClsCorta : clCorta;
        // A selection of -1 in the drag data means the main entry and is treated as subdivision 0.
        int suddScelta = (dtPass.SuddivisioneSelezionata == -1) ? 0 : dtPass.SuddivisioneSelezionata;
        //
        for (i = 0; i < _vectTabelle[suddSelAp].VectRigheTabella.Count; i++)
        {
            // When a row with this class and subdivision already exists, nothing is inserted and
            // only the display is rebuilt.
            if (string.Compare(_vectTabelle[suddSelAp].VectRigheTabella[i].ClasseCorta, clsScelta) == 0 &&
                _vectTabelle[suddSelAp].VectRigheTabella[i].Suddivisione1 == suddScelta)
            {
                posArt = i;
                break;
            }
        }
        //
        if (posArt == -1)
        {
            // Reads the dropped article from the source job's warehouse, using the
            // elementary-items flag from the drag data.
            ElencoPrezzi.ArticoloElencoPrezzi artDataset = new Calcoli.ElencoPrezzi.ArticoloElencoPrezzi(ptrLavSource.PtrMagazzino, dtPass.VociElementari);
            // The item is read with the main row only or with the chosen subdivision too, which
            // then sits at index 1; the values below take index 0 or 1 to match.
            int suddivisioneLettura = (suddScelta == 0) ? 0 : 1;
            artDataset.Leggi(clCorta, false, false, suddScelta);
            //
            string clsGruppoLettura = ptrLavSource.PtrMagazzino.GetCodiceGruppoSuddivisioneTabellaAP(artDataset.DatiSuddivisione[0].ChiaveAccesso);
            // As in AssegnaTabelleAP, the new row goes just before the header that follows its
            // group's header. It is appended when there is no group code, no matching header, or
            // when the group is the last one.
            int posGruppoLettura = -1;
            int posGruppoScritura = -1;
            if (clsGruppoLettura.Length != 0)
            {
                for (i = 0; i < _vectTabelle[suddSelAp].VectRigheTabella.Count; i++)
                {
                    if (string.Compare(_vectTabelle[suddSelAp].VectRigheTabella[i].ClasseCorta, clsGruppoLettura) == 0)
                    {
                        posGruppoLettura = i;
                        break;
                    }
                }
                //
                if (posGruppoLettura != -1)
                {
                    for (i = (posGruppoLettura + 1); i < _vectTabelle[suddSelAp].VectRigheTabella.Count; i++)
                    {
                        if (_vectTabelle[suddSelAp].VectRigheTabella[i].RigaGruppo == true)
                        {
                            posGruppoScritura = i;
                            break;
                        }
                    }
                }
            }
            //
            if (posGruppoScritura == -1)
            {
                _vectTabelle[suddSelAp].VectRigheTabella.Add(new DatiRigoTabellaAp(PtrLavoro.TipoCalcoloManoOperaScorporata));
                posGruppoScritura = (_vectTabelle[suddSelAp].VectRigheTabella.Count - 1);
            }
            else
                _vectTabelle[suddSelAp].VectRigheTabella.Insert(posGruppoScritura, new DatiRigoTabellaAp(PtrLavoro.TipoCalcoloManoOperaScorporata));
            //
            _vectTabelle[suddSelAp].VectRigheTabella[posGruppoScritura].PtrLavoro = ptrLavSource;
            // This repeats the lookup above, so CodiceGruppo equals clsGruppoLettura.
            _vectTabelle[suddSelAp].VectRigheTabella[posGruppoScritura].CodiceGruppo = ptrLavSource.PtrMagazzino.GetCodiceGruppoSuddivisioneTabellaAP(artDataset.DatiSuddivisione[0].ChiaveAccesso);
            // A nonzero subdivision is appended to the shown class with two dots; for example,
            // class A.01 with subdivision 3 becomes A.01..3.
            _vectTabelle[suddSelAp].VectRigheTabella[posGruppoScritura].ClasseCorta = clsScelta + ((suddScelta != 0) ? ".." + suddScelta.ToString() : "");
            // The dropped class is kept so that the copy routines can read the article under its
            // class in the source job.
            _vectTabelle[suddSelAp].VectRigheTabella[posGruppoScritura].OldClasseCorta = clCorta;
            _vectTabelle[suddSelAp].VectRigheTabella[posGruppoScritura].Suddivisione1 = suddScelta;
            // The unit comes from the main row and is replaced by the subdivision's unit when a
            // subdivision was read, while the description always comes from the main row.
            _vectTabelle[suddSelAp].VectRigheTabella[posGruppoScritura].UnitaMisura = artDataset.DatiSuddivisione[0].UnitaMisura;
            _vectTabelle[suddSelAp].VectRigheTabella[posGruppoScritura].Descrizione = artDataset.DatiSuddivisione[0].DescrizioneQRY;
            if (suddivisioneLettura != 0)
                _vectTabelle[suddSelAp].VectRigheTabella[posGruppoScritura].UnitaMisura = artDataset.DatiSuddivisione[suddivisioneLettura].UnitaMisura;
            //
            // Aggiorno prezzi
            //
            for (i = 1; i <= Definizioni.DefinizioniGenerali.NUMEROPREZZI; i++)
                _vectTabelle[suddSelAp].VectRigheTabella[posGruppoScritura].PrezzoUnitarioArticolo[i].Assign(artDataset.DatiSuddivisione[suddivisioneLettura].Prezzo[i]);
            //
            // Se è voce elementare inserisco il parametro appropriato
            //
            _vectTabelle[suddSelAp].VectRigheTabella[posGruppoScritura].VoceElementare = dtPass.VociElementari;
        }
        //
        // Ricalcolo la tabella
        //
        AggiornaTabella(suddSelAp, colPrzDisplay);
    }
    //
    public void EliminaRigaTabellaAP(DevExpress.Xpf.Core.ObservableCollectionCore<object> rowsSelected, int suddSelAp, int colPrzDisplay)
    {
        // Removes the selected grid rows from table suddSelAp. Selections are taken from last to
        // first, and for each one the table is scanned from its end until a row IsEquals the
        // selected display row; after a removal, the scan restarts from the new end with the
        // previous selection.
        int i = _vectTabelle[suddSelAp].VectRigheTabella.Count;
        int j = (rowsSelected.Count - 1);
        while (_vectTabelle[suddSelAp].VectRigheTabella.Count > 0 && j >= 0 && _vectTabelle[suddSelAp].VectRigheTabella.Count > (i - 1))
        {
            i--;
            // An index below 0 means a full scan found no match, for example a selected totals
            // row, which exists only in the display list.
            if (i < 0)
            {
                // Selected row not present in the table: move on to the previous selected row.
                j--;
                i = _vectTabelle[suddSelAp].VectRigheTabella.Count;
                continue;
            }
            // Each selected item is cast to the display row type, which is the type of
            // _vectRigheTabella, the list bound as ItemsSource.
            if (j >= 0 && _vectTabelle[suddSelAp].VectRigheTabella.Count > i &&
                _vectTabelle[suddSelAp].VectRigheTabella[i].IsEquals((FilesAnalisiPrezzi.DatiFileTabelleAp)rowsSelected[j]) == true)
            {
                // Each removal restarts a full backward scan, so the work grows with the number of
                // selected rows times the number of table rows.
                _vectTabelle[suddSelAp].VectRigheTabella.RemoveAt(i);
                j--;
                //
                i = _vectTabelle[suddSelAp].VectRigheTabella.Count;
            }
        } /* fine while */
        //
        // Ricalcolo la tabella
        //
        AggiornaTabella(suddSelAp, colPrzDisplay);
    }
    //
    public void RicavaTotaliTabellaAP(int suddSelAp, int colPrz, out double przMOpera, out double percMOpera, out double przSicu, out double percSicu, out double przTot)
    {
        // All outputs are zeroed and then overwritten from the applied price of table suddSelAp,
        // column colPrz, so the computed table totals are not read here.
        przMOpera = percMOpera = przSicu = percSicu = przTot = 0.0;
        percMOpera = _vectTabelle[suddSelAp].VectPrezzoArticoloDaApplicare[colPrz].PercentualeManoOpera;
        percSicu = _vectTabelle[suddSelAp].VectPrezzoArticoloDaApplicare[colPrz].PercentualeSicurezza;
        przMOpera = _vectTabelle[suddSelAp].VectPrezzoArticoloDaApplicare[colPrz].PrezzoManoOpera;
        przSicu = _vectTabelle[suddSelAp].VectPrezzoArticoloDaApplicare[colPrz].PrezzoSicurezza;
        przTot = _vectTabelle[suddSelAp].VectPrezzoArticoloDaApplicare[colPrz].PrezzoTotale;
    }
    //
}
}
