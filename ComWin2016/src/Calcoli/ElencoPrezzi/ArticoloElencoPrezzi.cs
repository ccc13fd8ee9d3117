/*
 * Loads, edits and saves one price-list article: a main entry plus numbered subdivisions, kept in
 * one list whose index 0 is the main entry. Leggi expands the short class and reads the class
 * rows, then the description rows, from the Magazzino's SQLite store. For non-AP articles it also
 * reads each element's analysis-table rows. The editing methods insert, remove or copy elements in
 * memory and renumber them. Salva writes each element with update-or-append and deletes stored
 * rows past the last index. The AP flag set at construction picks the AP class and description
 * tables and turns the analysis tables off for both reading and saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ComWin2016.Calcoli.FilesAnalisiPrezzi;

namespace ComWin2016.Calcoli.ElencoPrezzi
{
    class ArticoloElencoPrezzi
    {
        /// <summary>
        /// Store that supplies the table objects, the database open and close calls, and the
        /// TipoCalcoloMOpera value passed to every new element.
        /// </summary>
        Magazzino _ptrMgz;
        /// <summary>
        /// Index 0 is the main article and indexes 1 and up are its subdivisions; the main-entry
        /// properties below read and write through vect[0].
        /// </summary>
        List<ElementoArticoloEP> vect;
        /// <summary>
        /// Chooses numeric labels (1, 2, 3) or letter labels (a, b, c) in NumeraSuddivisioni.
        /// </summary>
        bool _suddNum;
        /// <summary>
        /// When true, the AP variants of the class and description tables are used, and analysis
        /// tables are neither read nor saved.
        /// </summary>
        bool _flagArticoliAP;

        public bool SuddivisioniNumeriche
        {
            set
            {
                _suddNum = value;
            }
            get
            {
                return _suddNum;
            }
        }

        /// <summary>
        /// Like the other main-entry properties, this indexes vect[0] and throws while the list is
        /// empty, as after Leggi with assegnaVuoto false and no stored rows; check IsEmpty first.
        /// </summary>
        public string ClasseLunga
        {
            set
            {
                vect[0].ClasseLunga = value;
            }
            get
            {
                return vect[0].ClasseLunga;
            }
        }

        public string ClasseCorta
        {
            set
            {
                vect[0].ClasseCorta = value;
            }
            get
            {
                return vect[0].ClasseCorta;
            }
        }

        public string DescrizioneBreve
        {
            set
            {
                vect[0].DescrizioneBreve = value;
            }
            get
            {
                return vect[0].DescrizioneBreve;
            }
        }

        public string DescrizionePrincipaleRTF
        {
            set
            {
                vect[0].DescrizioneRTF = value;
            }
            get
            {
                return vect[0].DescrizioneRTF;
            }
        }

        public string UnitaMisuraPrincipale
        {
            set
            {
                vect[0].UnitaMisura = value;
            }
            get
            {
                return vect[0].UnitaMisura;
            }
        }

        public int NumeroVerbaleNuovoPrezzoPrincipale
        {
            set
            {
                vect[0].NumeroVerbaleNuovoPrezzo = value;
            }
            get
            {
                return vect[0].NumeroVerbaleNuovoPrezzo;
            }
        }

        public List<PrezzoArticolo> PrezzoArticoloPrincipale
        {
            get
            {
                return vect[0].Prezzo;
            }
        }

        public List<ElementoArticoloEP> DatiSuddivisione
        {
            get
            {
                return vect;
            }
        }

        public Magazzino PtrMagazzino
        {
            get
            {
                return _ptrMgz;
            }
        }
        public ArticoloElencoPrezzi(Magazzino mgz, bool flagAP)
        {
            Init();
            Alloca();
            _ptrMgz = mgz;
            _flagArticoliAP = flagAP;
        }

        void Init()
        {
            vect = null;
            _ptrMgz = null;
        }

        void Alloca()
        {
            vect = new List<ElementoArticoloEP>();
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal, e.g. l'arco
        /// becomes l''arco; null stays null and concatenates as an empty string.
        /// </summary>
        static string EscapeSql(string valore)
        {
            return valore == null ? null : valore.Replace("'", "''");
        }

        /// <summary>
        /// Fills vect from the class table and then copies descriptions onto the loaded elements;
        /// with nSudd 0 all subdivisions are read, otherwise only the main row (Suddivisione1 = 0)
        /// and subdivision nSudd.
        /// </summary>
        void FileToFormArticolo(string clsLunga, string clsCorta, bool assegnaVuoto, int nSudd)
        {
            FileDt5Cla ptr;
            FileDt5Des ptrD;

            if (!_flagArticoliAP)
            {
                ptr = PtrMagazzino.PtrFileDt5Cla;
                ptrD = PtrMagazzino.PtrFileDt5Des;
            }
            else
            {
                ptr = PtrMagazzino.PtrFileDt5ClaAP;
                ptrD = PtrMagazzino.PtrFileDt5DesAP;
            }

            PtrMagazzino.OpenDataBase();

            string qry, qryD;

            qry = "Select * From " + ptr.NomeTabella + " Where ClasseLunga='" + EscapeSql(clsLunga) + "' Order By Suddivisione1";
            qryD = "Select * From " + ptrD.NomeTabella + " Where ClasseLunga='" + EscapeSql(clsLunga) + "' Order By Suddivisione1";
            if (nSudd != 0)
            {
                qry = "Select * From " + ptr.NomeTabella + " Where ClasseLunga='" + EscapeSql(clsLunga) + "' And (Suddivisione1=0 Or Suddivisione1=" + nSudd.ToString() + ") Order By Suddivisione1";
                qryD = "Select * From " + ptrD.NomeTabella + " Where ClasseLunga='" + EscapeSql(clsLunga) + "' And (Suddivisione1=0 Or Suddivisione1=" + nSudd.ToString() + ") Order By Suddivisione1"; ;
            }

            ptr.AddTransazione(PtrMagazzino.PtrAllocaDBSQLite.StartTransazione((short)0));
            ptr.AddCommand(0, qry);
            ptr.AddSQLiteDataReader(0);

            vect.Clear();
            while (ptr.VectSQLiteDataReader[0].Read())
            {
                vect.Add(new ElementoArticoloEP(_ptrMgz.TipoCalcoloMOpera));
                ptr.LeggiRecord(vect[vect.Count - 1].DatiArticolo, 0);
            }

            ptr.DisposeQuery(0, true, true, true, true);

            // With no stored rows, assegnaVuoto decides between a single blank main entry carrying
            // the requested short class and an empty list.
            if (vect.Count == 0 & assegnaVuoto)
            {
                vect.Add(new ElementoArticoloEP(_ptrMgz.TipoCalcoloMOpera));
                vect[0].ClasseCorta = clsCorta;
            }

            DatiFileDt5Des rowD = new DatiFileDt5Des();

            ptrD.AddTransazione(PtrMagazzino.PtrAllocaDBSQLite.StartTransazione((short)0));
            ptrD.AddCommand(0, qryD);
            ptrD.AddSQLiteDataReader(0);
            while (ptrD.VectSQLiteDataReader[0].Read())
            {
                ptrD.LeggiRecord(rowD, 0);
                // Descriptions are matched by Suddivisione1 as a list index, the sub-item chosen
                // by nSudd going to slot 1; rows beyond the loaded count are skipped.
                int idxD = (nSudd != 0 && rowD.Suddivisione1 != 0) ? 1 : rowD.Suddivisione1;
                if (idxD < vect.Count)
                {
                    vect[idxD].DescrizioneQRY = rowD.DescrizioneQRY;
                    vect[idxD].DescrizioneRTF = rowD.DescrizioneRTF;
                }
            }
            ptrD.DisposeQuery(0, true, true, true, true);
            rowD = null;

            PtrMagazzino.CloseDataBase();
            // Index 0 keeps its stored number, while elements from 1 are renumbered by position,
            // so after a load with nSudd = 4 the chosen subdivision sits at index 1 with
            // Suddivisione1 = 1.
            NumeraSuddivisioni(1);
        }

        /// <summary>
        /// Reads each element's analysis rows, matching them by list position: the element at index
        /// k gets the rows whose Suddivisione1 is k, ordered by elementary class and its
        /// subdivision.
        /// </summary>
        void FileToFormTabellaAp(string clsLunga)
        {
            FileTabelleAP ptr = PtrMagazzino.PtrFileTabelleAP;

            int nSuddivisiioni = -1;

            PtrMagazzino.OpenDataBase();
            foreach (ElementoArticoloEP mp1 in vect)
            {
                nSuddivisiioni++;
                ptr.AddTransazione(PtrMagazzino.PtrAllocaDBSQLite.StartTransazione((short)0));
                ptr.AddCommand(0, "Select * From " + ptr.NomeTabella + " Where ClasseArticolo='" + EscapeSql(clsLunga) + "' And Suddivisione1=" +
                    nSuddivisiioni.ToString() + " Order By ClasseVoceEl,Suddivisione1VoceEl");
                ptr.AddSQLiteDataReader(0);

                mp1.TabellaAP.Clear();
                while (ptr.VectSQLiteDataReader[0].Read())
                {
                    mp1.TabellaAP.Add(new DatiFileTabelleAp(_ptrMgz.TipoCalcoloMOpera));
                    ptr.LeggiRecord(mp1.TabellaAP[mp1.TabellaAP.Count - 1], 0);
                }
                ptr.DisposeQuery(0, true, true, true, true);
            }

            PtrMagazzino.CloseDataBase();
            NumeraSuddivisioni(1);
        }

        /// <summary>
        /// With inizio 1, element i gets Suddivisione1 = i and element 0 is untouched; with inizio
        /// 0, every element gets i + 1. Letter labels use code 96 + n, so n = 2 gives 98, 'b'.
        /// </summary>
        void NumeraSuddivisioni(int inizio = 1)
        {
            for (int i = inizio; i < vect.Count; i++)
            {
                vect[i].Suddivisione1 = (inizio == 1) ? i : i + 1;
                if (SuddivisioniNumeriche)
                {
                    vect[i].Suddivisione1Display = vect[i].Suddivisione1.ToString();
                }
                else
                {
                    vect[i].Suddivisione1Display = Convert.ToChar(96 + vect[i].Suddivisione1).ToString();
                }
            }
        }

        /// <summary>
        /// Writes each element as a class row and a description row, both keyed on long class plus
        /// Suddivisione1; an update is tried first, and a new row is appended if it reports
        /// failure.
        /// </summary>
        void FormToFile()
        {
            string qry;

            DatiFileDt5Des datiDes = new DatiFileDt5Des();

            FileDt5Cla ptr;
            FileDt5Des ptrD;
            if (!_flagArticoliAP)
            {
                ptr = PtrMagazzino.PtrFileDt5Cla;
                ptrD = PtrMagazzino.PtrFileDt5Des;
            }
            else
            {
                ptr = PtrMagazzino.PtrFileDt5ClaAP;
                ptrD = PtrMagazzino.PtrFileDt5DesAP;
            }

            ClasseArticolo cls = new ClasseArticolo();

            // The main entry's short class is expanded again, and the resulting short and long
            // classes are stamped on every element so all rows are saved under one class.
            cls.Assign(vect[0].ClasseCorta);

            for (int i = 0; i < vect.Count; i++)
            {
                qry = "ClasseLunga='" + EscapeSql(cls.ClasseLunga) + "' And Suddivisione1=" + vect[i].Suddivisione1.ToString();

                vect[i].ClasseCorta = cls.ClasseCorta;
                vect[i].ClasseLunga = cls.ClasseLunga;
                if (!ptr.ScriviRecordUpDate(vect[i].DatiArticolo, qry))
                {
                    ptr.ScriviRecordAppend(vect[i].DatiArticolo);
                }
                datiDes.ClasseLunga = cls.ClasseLunga;
                datiDes.Suddivisione1 = vect[i].Suddivisione1;
                datiDes.Suddivisione2 = vect[i].Suddivisione2;
                datiDes.DescrizioneQRY = vect[i].DescrizioneQRY;
                datiDes.DescrizioneRTF = vect[i].DescrizioneRTF;
                if (!ptrD.ScriviRecordUpDate(datiDes, qry))
                {
                    ptrD.ScriviRecordAppend(datiDes);
                }
            }
            // Removes stored rows numbered above the last index (with 3 elements, Suddivisione1 3
            // and up), so subdivisions deleted in memory disappear from both tables.
            qry = "ClasseLunga='" + EscapeSql(cls.ClasseLunga) + "' And Suddivisione1>" + (vect.Count - 1).ToString();
            ptr.Delete(qry);
            ptrD.Delete(qry);
        }

        /// <summary>
        /// Rewrites the analysis tables by deleting all rows of the article first and appending the
        /// current ones under the article's class, as FormToFile does; lines with no elementary
        /// class are not saved.
        /// </summary>
        void FormToFileTabelleAP()
        {
            string qry;
            int i, j;

            FileTabelleAP ptr = PtrMagazzino.PtrFileTabelleAP;

            ClasseArticolo cls = new ClasseArticolo();

            cls.Assign(vect[0].ClasseCorta);

            qry = "ClasseArticolo='" + EscapeSql(cls.ClasseLunga) + "' ";
            ptr.Delete(qry);
            for (i = 0; i < vect.Count; i++)
            {
                if (vect[i].TabellaAP.Count != 0)
                {
                    for (j = 0; j < vect[i].TabellaAP.Count; j++)
                    {
                        // Stamping the class on every row keeps analysis rows copied in from
                        // another article through AssegnaDatiArticolo tied to this one.
                        vect[i].TabellaAP[j].ClasseArticolo = cls.ClasseLunga;
                        if (!String.IsNullOrEmpty(vect[i].TabellaAP[j].ClasseVoceElementare))
                            ptr.ScriviRecordAppend(vect[i].TabellaAP[j]);
                    }
                }
            }
        }

        public bool IsEmpty()
        {
            if (vect.Count == 0) return true;
            return false;
        }

        public bool IsSuddivisioni()
        {
            return (vect.Count > 1);
        }

        /// <summary>
        /// nSudd and assegnaVuoto pass through to FileToFormArticolo; getTabAp false skips the
        /// analysis rows, leaving each newly loaded element's TabellaAP empty.
        /// </summary>
        public void Leggi(string clsBreve, bool assegnaVuoto = true, bool getTabAp = true, int nSudd = 0)
        {
            ClasseArticolo cls = new ClasseArticolo();
            cls.Assign(clsBreve);

            FileToFormArticolo(cls.ClasseLunga, clsBreve, assegnaVuoto, nSudd);
            if (getTabAp && (!_flagArticoliAP)) FileToFormTabellaAp(cls.ClasseLunga);
        }

        public void Salva()
        {
            FormToFile();
            if(!_flagArticoliAP) FormToFileTabelleAP();
        }

        /// <summary>
        /// nSuddSelez 0 appends a blank subdivision at the end; any other value inserts a blank one
        /// right after that index by shifting later elements' data up with Assign. Example: 3
        /// elements and nSuddSelez 1 give vect[3] the old vect[2] data and a zeroed vect[2].
        /// nSuddSelez must not exceed the last index before the call.
        /// </summary>
        public void AddSuddivisione(int nSuddSelez)
        {
            int i, n;

            if (nSuddSelez == 0)
            {
                vect.Add(new ElementoArticoloEP(_ptrMgz.TipoCalcoloMOpera));
            }
            else if (nSuddSelez != 0)
            {
                vect.Add(new ElementoArticoloEP(_ptrMgz.TipoCalcoloMOpera));
                n = vect.Count - 1;
                for (i = n; i > (nSuddSelez + 1); i--)
                    vect[i].Assign(vect[i - 1]);
                vect[(nSuddSelez + 1)].MakeZero(_ptrMgz.TipoCalcoloMOpera);
            }
            NumeraSuddivisioni(1);
        }

        /// <summary>
        /// The main entry at index 0 and out-of-range indexes are ignored; renumbering lets the
        /// next Salva delete the trailing stored rows.
        /// </summary>
        public void EliminaSuddivisione(int nSuddSelez)
        {
            if (nSuddSelez != 0 && nSuddSelez <= (vect.Count - 1))
            {
                vect.RemoveAt(nSuddSelez);
                NumeraSuddivisioni(1);
            }
        }

        /// <summary>
        /// Rebuilds the list from class records, copying each one through the DatiArticolo setter,
        /// and numbers every element from 1, the first included, with empty analysis tables.
        /// </summary>
        public void NumeraSuddivisioni(List<DatiFileDt5Cla> ptr)
        {
            int i = -1;

            vect = new List<ElementoArticoloEP>();
            foreach (DatiFileDt5Cla datiDt5cla in ptr)
            {
                i++;
                vect.Add(new ElementoArticoloEP(_ptrMgz.TipoCalcoloMOpera));
                vect[vect.Count - 1].DatiArticolo = ptr[i];
            }
            NumeraSuddivisioni(0);
        }

        /// <summary>
        /// pos -1 replaces the list with copies of the source, any lower pos only clears it, and
        /// pos 0 appends a copy of the source main entry. A larger pos copies source[pos] into the
        /// same index; if the list is too short, blank elements marked "@" fill the gap first, e.g.
        /// Count 1 and pos 3 add fillers at 1 and 2.
        /// </summary>
        public void AssegnaDatiArticolo(ArticoloElencoPrezzi artSource, int pos = -1)
        {
            bool ricreaVett = false;

            if (pos <= -1) DatiSuddivisione.Clear();

            if (pos == -1)
            {
                for (int i = 0; i < artSource.DatiSuddivisione.Count; i++)
                {
                    DatiSuddivisione.Add(new ElementoArticoloEP(artSource.DatiSuddivisione[i]));
                }
            }
            else
            {
                if (pos == 0)
                {
                    DatiSuddivisione.Add(new ElementoArticoloEP(artSource.DatiSuddivisione[pos]));
                }
                else
                {
                    if ((pos + 1) > DatiSuddivisione.Count)
                    {
                        for (int i = DatiSuddivisione.Count; i < pos; i++)
                        {
                            DatiSuddivisione.Add(new ElementoArticoloEP(_ptrMgz.TipoCalcoloMOpera));
                            DatiSuddivisione[i].Suddivisione1 = i;
                            DatiSuddivisione[i].DescrizioneQRY = "@";
                            DatiSuddivisione[i].DescrizioneRTF = "@";
                        }
                        ricreaVett = true;
                    }
                    if (ricreaVett)
                    {
                        DatiSuddivisione.Add(new ElementoArticoloEP(artSource.DatiSuddivisione[pos]));
                    }
                    else
                    {
                        DatiSuddivisione[pos].Assign(artSource.DatiSuddivisione[pos]);
                    }
                }
            }
        }
    }
}
