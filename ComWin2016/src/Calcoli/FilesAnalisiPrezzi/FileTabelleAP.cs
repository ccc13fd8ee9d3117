/*
 * Keeps the rows of the TabelleAp SQLite table. Each row ties an article class and its two
 * subdivisions to a component class with its own two subdivisions, a 0/1 elementary flag and a
 * quantity. The constructor names the table, assembles its creation text in Init and then calls
 * QueryDefault. LeggiRecord and ScriviRecordAppend depend on the column order Init declares, while
 * ScriviRecordUpDate and the query methods address columns by name. Listings go through
 * GetAddTransazione into a caller's DataTable, and the rename methods run single UPDATE
 * statements. PrimaTabella and UltimaTabella return the first and last class key as text in the
 * form class..subdivision.
 */
using System;
using System.Data;
using System.Data.Common;


using TalveRel.Connect;

using ComWin2016.Calcoli.ElencoPrezzi;

using ComWin2016.Calcoli.Stampe.Virtuale;


namespace ComWin2016.Calcoli.FilesAnalisiPrezzi
    {
    class FileTabelleAP : TsSQLSQLiteNet4CSharp
        {
        public FileTabelleAP()
            {
            // NomeTabella is set first because Init writes it into the CREATE TABLE text, and
            // every query string in this class is built from it.
            NomeTabella="TabelleAp";
            Init();
            QueryDefault();
            }
        
        /// <summary>
        /// The eight columns declared here fix positions 0 to 7. LeggiRecord reads them in this
        /// order and ScriviRecordAppend inserts values without a column list, so adding, removing
        /// or reordering a column means changing both methods the same way. VOCEELEMENTARE holds
        /// the bool as 0 or 1.
        /// </summary>
        private void Init() // Metodo INVARIANTE:
                            // POSIZIONE DEI CAMPI
                            // Implicita nella posizione del campo         = ClasseArticolo.....1
            {
            StringaCreazioneTabella="";
            NewField("CREATE TABLE ");
            NewField(this.NomeTabella);
            NewField(" (CLASSEARTICOLO VarChar(40), ");
            NewField("SUDDIVISIONE1 Integer, ");
            NewField("SUDDIVISIONE2 Integer, ");
            NewField("VOCEELEMENTARE SmallInt, ");
            NewField("CLASSEVOCEEL VarChar(40), ");
            NewField("SUDDIVISIONE1VOCEEL Integer, ");
            NewField("SUDDIVISIONE2VOCEEL Integer, ");
            NewField("QUANTITA Real); ");
            } // Init()


        /// <summary>
        /// Runs qry and loads its rows into tbl. It opens the connection, adds a transaction from
        /// StartTransazione to the transaction vector, creates a data adapter for qry at index 0
        /// and fills from it, then closes the connection and disposes the adapter at index 0. Used
        /// by ElencoArticoliVociElementari and ElencoTabelleDaStampare.
        /// </summary>
        public void GetAddTransazione(string qry, DataTable tbl)
            {
            // An invariant locale makes the DataTable's sorting, filtering and string comparisons
            // independent of the user's regional settings.
            tbl.Locale=System.Globalization.CultureInfo.InvariantCulture;

            PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
            AddSQLiteDataAdapter(0, qry);
            VectDataAdapter[0].Fill(tbl);
            PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            DisposeDataAdapter(0, true);
            } // GetAddTransazione

        /// <summary>
        /// iRes starts at -1 and is pre-incremented, so the eight reads take columns 0 to 7 in the
        /// order Init declares them; pos selects the reader slot and defaults to 0.
        /// </summary>
        public override void LeggiRecord(object ptrStruct, int pos=0) // Invariante: restituiscono direttamente la struttura di classe di tipo qualsiasi
            {
            DatiFileTabelleAp rStruct=(DatiFileTabelleAp)ptrStruct;
            int iRes=-1;


            rStruct.ClasseArticolo=this.GetStringa(pos, ++iRes);
            rStruct.Suddivisione1=this.GetInt32(pos, ++iRes);
            rStruct.Suddivisione2=this.GetInt32(pos, ++iRes);
            // Any nonzero stored value reads as true, not only 1.
            rStruct.VoceElementare=this.GetInt16(pos, ++iRes)==0 ? false : true;
            rStruct.ClasseVoceElementare=this.GetStringa(pos, ++iRes);
            rStruct.Suddivisione1VoceElementare=this.GetInt32(pos, ++iRes);
            rStruct.Suddivisione2VoceElementare=this.GetInt32(pos, ++iRes);
            rStruct.Quantita=this.GetDouble(pos, ++iRes);

            } // LeggiRecord

        /// <summary>
        /// Builds a positional INSERT whose values follow Init's column order. It quotes the two
        /// class strings after VerificaStringa, writes the flag as 0 or 1 and writes the quantity
        /// through FloatToStringa. For class A, subdivisions 1 and 2, flag true and component class
        /// B with subdivisions 3 and 4, the text is INSERT INTO TabelleAp Values ( 'A', 1, 2, 1,
        /// 'B', 3, 4, q), with q being the FloatToStringa text. Returns what EseguiSQL returns.
        /// </summary>
        public override bool ScriviRecordAppend(object ptrStruct)
            {
            string sComando;
            DatiFileTabelleAp rStruct=(DatiFileTabelleAp)ptrStruct;

            sComando="INSERT INTO ";
            sComando+=this.NomeTabella;
            sComando+=" Values ( '";
            sComando+=this.VerificaStringa(rStruct.ClasseArticolo);
            sComando+="', ";
            sComando+=rStruct.Suddivisione1.ToString();
            sComando+=", ";
            sComando+=rStruct.Suddivisione2.ToString();
            sComando+=", ";
            sComando+=rStruct.VoceElementare==false ? "0" : "1";
            sComando+=", '";
            sComando+=this.VerificaStringa(rStruct.ClasseVoceElementare);
            sComando+="', ";
            sComando+=rStruct.Suddivisione1VoceElementare.ToString();
            sComando+=", ";
            sComando+=rStruct.Suddivisione2VoceElementare.ToString();
            sComando+=", ";
            sComando+=this.FloatToStringa(rStruct.Quantita);
            sComando+=")";
            return(EseguiSQL(sComando));
            } // ScriviRecordAppend

        /// <summary>
        /// Sets every column by name, so column order does not matter here; SQLite matches these
        /// mixed-case names to the upper-case ones declared in Init. condizione is appended after
        /// WHERE as given, so the caller supplies the complete predicate and it decides how many
        /// rows change.
        /// </summary>
        public override bool ScriviRecordUpDate(object ptrStruct, string condizione)
            {
            string sComando;
            DatiFileTabelleAp rStruct=(DatiFileTabelleAp)ptrStruct;

            sComando="UPDATE ";
            sComando+=this.NomeTabella;
            sComando+=" Set ClasseArticolo='";
            sComando+=this.VerificaStringa(rStruct.ClasseArticolo);
            sComando+="', Suddivisione1=";
            sComando+=rStruct.Suddivisione1.ToString();
            sComando+=", Suddivisione2=";
            sComando+=rStruct.Suddivisione2.ToString();
            sComando+=", VoceElementare=";
            sComando+=rStruct.VoceElementare==false ? "0" : "1";
            sComando+=", ClasseVoceEl='";
            sComando+=this.VerificaStringa(rStruct.ClasseVoceElementare);
            sComando+="', Suddivisione1VoceEl=";
            sComando+=rStruct.Suddivisione1VoceElementare.ToString();
            sComando+=", Suddivisione2VoceEl=";
            sComando+=rStruct.Suddivisione2VoceElementare.ToString();
            sComando+=", Quantita=";
            sComando+=this.FloatToStringa(rStruct.Quantita);
            sComando+=" ";
            sComando+="WHERE ";
            sComando+=condizione;
            return(EseguiSQL(sComando));
            } // ScriviRecordUpDate

        /// <summary>
        /// Appends to _vect every row whose ClasseArticolo equals clsLunga and whose Suddivisione1
        /// equals nSudd. Rows are not filtered on Suddivisione2 or on the elementary flag.
        /// </summary>
        internal void ElencoArticoliVociElementari(string clsLunga, int nSudd, DataTable _vect)
            {
            string qry;

            qry="Select * From "+this.NomeTabella+" Where ClasseArticolo='"+this.VerificaStringa(clsLunga)+"' And Suddivisione1="+nSudd.ToString();

            this.GetAddTransazione(qry, _vect);
            } // ElencoArticoliVociElementari(string clsLunga)

        /// <summary>
        /// Both short class strings are turned into their long form through ClasseArticolo.Assign
        /// with zero subdivisions and ClasseLunga, since ClasseVoceEl is compared in long form.
        /// Only rows with VoceElementare=0 get their component class renamed, and ClasseArticolo
        /// and all subdivisions stay as they are. The connection is opened and closed around the
        /// single statement.
        /// </summary>
        internal void CambiaClasseArticoloVoceComposta(string clsCorta, string newClsCorta)
            {
            ClasseArticolo cls=new ClasseArticolo(), newCls=new ClasseArticolo();
            string qry;

            // conversione diretta del formato
            cls.Assign(clsCorta, 0, 0);
            newCls.Assign(newClsCorta, 0, 0);
            qry="Update "+this.NomeTabella+" Set ClasseVoceEl='"+this.VerificaStringa(newCls.ClasseLunga)+"'";
            qry+=" Where ClasseVoceEl='"+this.VerificaStringa(cls.ClasseLunga)+"'";
            qry+=" And VoceElementare=0";

            PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            EseguiSQL(qry);
            PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            } // CambiaClasseArticoloVoceComposta


        /// <summary>
        /// Same rename as CambiaClasseArticoloVoceComposta, but limited to rows whose component is
        /// flagged elementary (VoceElementare=1).
        /// </summary>
        internal void CambiaClasseArticoloVoceElementare(string clsCorta, string newClsCorta)
            {
            ClasseArticolo cls=new ClasseArticolo(), newCls=new ClasseArticolo();
            string qry;

            // conversione diretta del formato
            cls.Assign(clsCorta, 0, 0);
            newCls.Assign(newClsCorta, 0, 0);
            qry="Update "+this.NomeTabella+" Set ClasseVoceEl='"+this.VerificaStringa(newCls.ClasseLunga)+"'";
            qry+=" Where ClasseVoceEl='"+this.VerificaStringa(cls.ClasseLunga)+"'";
            qry+=" And VoceElementare=1";

            PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            EseguiSQL(qry);
            PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            } // CambiaClasseArticoloVoceElementare


        /// <summary>
        /// Renames the owning class itself: every row whose ClasseArticolo equals the old long
        /// class gets the new one, whatever its flag, while ClasseVoceEl is left unchanged.
        /// </summary>
        internal void CambiaClasseArticolo(string clsCorta, string newClsCorta)
            {
            ClasseArticolo cls=new ClasseArticolo(), newCls=new ClasseArticolo();
            string qry;

            // conversione diretta del formato
            cls.Assign(clsCorta, 0, 0);
            newCls.Assign(newClsCorta, 0, 0);
            qry="Update "+this.NomeTabella+" Set ClasseArticolo='"+this.VerificaStringa(newCls.ClasseLunga)+"'";
            qry+=" Where ClasseArticolo='"+this.VerificaStringa(cls.ClasseLunga)+"'";
            PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            EseguiSQL(qry);
            PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            } // CambiaClasseArticolo

        internal void ElencoTabelleDaStampare(DatiOpzioniStampa opz, DataTable rStampa)
            {
            string qry;

            // Both bounds are inclusive and are compared as text against the key
            // ClasseArticolo..Suddivisione1. Because the comparison is textual, subdivision 10 of
            // class X gives X..10, which sorts before X..2, so the range follows string order
            // rather than numeric order. The rows returned are still ordered by class and then by
            // Suddivisione1.
            qry="Select * From "+this.NomeTabella+" Where (ClasseArticolo || '..' || Suddivisione1)>='"+this.VerificaStringa(opz.ClasseArticoloIniziale.ClasseLungaConSuddivisione)+"' And (ClasseArticolo || '..' || Suddivisione1)<='"+this.VerificaStringa(opz.ClasseArticoloFinale.ClasseLungaConSuddivisione)+"'";
            qry+=" Order By ClasseArticolo,Suddivisione1";

            GetAddTransazione(qry, rStampa);
            } // ElencoTabelleDaStampare

        /// <summary>
        /// Returns the class and subdivision of the first row in that order as one string, or an
        /// empty string when the table has no rows. With rows (A, 2) and (A, 10), the keys A..2 and
        /// A..10 compare as text, A..10 comes first, and the result is A..10.
        /// </summary>
        internal string PrimaTabella()
            {
            System.Data.SQLite.SQLiteTransaction rTransazione;
            System.Data.SQLite.SQLiteCommand rCommand;
            System.Data.SQLite.SQLiteDataReader rSQLiteDataReader;
            string sRes, sComando;

            sRes="";
            // Orders by class, then by the text key, so among rows sharing the first class the
            // lowest Suddivisione1 in the key's string order is returned.
            sComando="Select ClasseArticolo,Suddivisione1 from "+this.NomeTabella;
            sComando+=" Order by ClasseArticolo Asc, (ClasseArticolo || '..' || Suddivisione1) Asc Limit 1";

             PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            rTransazione=PtrConnessioneSQLiteNet4CSharp.StartTransazione();
            rCommand=new System.Data.SQLite.SQLiteCommand(sComando, PtrConnessioneSQLiteNet4CSharp.PtrConnessione, rTransazione);
            rSQLiteDataReader=rCommand.ExecuteReader();

            if(rSQLiteDataReader.Read())
                {
                sRes=rSQLiteDataReader.GetString(0);
                // A class that is empty or only spaces is returned as read, without the .. and
                // subdivision suffix.
                if(!string.IsNullOrEmpty(sRes.Trim()))
                    {
                    sRes+="..";
                    sRes+=rSQLiteDataReader.GetInt32(1);
                    }
                }                    

            PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            rCommand.Dispose();
            rTransazione.Dispose();
            rSQLiteDataReader.Dispose();
            rTransazione=null;
            rCommand=null;
            rSQLiteDataReader=null;

            return(sRes);
            } // PrimaTabella

        /// <summary>
        /// Mirror of PrimaTabella with both orderings descending. With rows (A, 2) and (A, 10) it
        /// returns A..2, since A..2 is greater than A..10 as text. An empty table gives an empty
        /// string, and a blank class gets no suffix.
        /// </summary>
        internal string UltimaTabella()
            {
            System.Data.SQLite.SQLiteTransaction rTransazione;
            System.Data.SQLite.SQLiteCommand rCommand;
            System.Data.SQLite.SQLiteDataReader rSQLiteDataReader;
            string sRes, sComando;

            sRes="";
            sComando="Select ClasseArticolo,Suddivisione1 from "+this.NomeTabella;
            sComando+=" Order by ClasseArticolo Desc, (ClasseArticolo || '..' || Suddivisione1) Desc Limit 1";

             PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            rTransazione=PtrConnessioneSQLiteNet4CSharp.StartTransazione();
            rCommand=new System.Data.SQLite.SQLiteCommand(sComando, PtrConnessioneSQLiteNet4CSharp.PtrConnessione, rTransazione);
            rSQLiteDataReader=rCommand.ExecuteReader();

            if(rSQLiteDataReader.Read())
                {
                sRes=rSQLiteDataReader.GetString(0);
                if(!string.IsNullOrEmpty(sRes.Trim()))
                    {
                    sRes+="..";
                    sRes+=rSQLiteDataReader.GetInt32(1);
                    }
                }                    

            PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            rCommand.Dispose();
            rTransazione.Dispose();
            rSQLiteDataReader.Dispose();
            rTransazione=null;
            rCommand=null;
            rSQLiteDataReader=null;

            return(sRes);
            } // UltimaTabella

        } // class FileTabelleAP class using TalveRel.Connect


    }
