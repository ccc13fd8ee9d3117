/*
 * Settings move through a DatiFileNrd object whose arrays use slots 1 to 6, one per price column.
 * LeggiRecord fills one from the current reader row by column position, and the two write methods
 * build SQL text whose column order follows Init. InizializzaDati writes a row of defaults.
 * DatiGeneraliElencoPrezzi, ElencoCodiciValutePrezzi and ElencoDescrizioniColonnePrezzi each open
 * the connection, start a transaction, run the default query and read only its first row before
 * closing and disposing. ElencoCodiciValutePrezzi then looks up each column's currency in
 * ArchivioValute, and RicavaSiglaDecimaliValuta picks one column's symbol and decimals from that
 * list.
 */
using ComWin2016.Calcoli.Definizioni;
using ComWin2016.Files.ABase;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using TalveRel.Connect;

namespace ComWin2016.Calcoli.FilesElencoPrezzi
{
    /// <summary>
    /// Data access for the "Nrd" table, which holds the price list's general settings in one row:
    /// title, numbering style, and label, currency code, rounding code and relation for each of the
    /// six price columns.
    /// </summary>
    class FileNrd : TsSQLSQLiteNet4CSharp
    {
        public FileNrd()
        {
            // Set before Init and QueryDefault because both embed NomeTabella in their SQL text.
            NomeTabella = "Nrd";
            Init();
            QueryDefault();
        }
        //***********************************
        void Init()
        {
            // The CREATE TABLE text is rebuilt from scratch so calling Init again never appends a
            // second definition to the first.
            StringaCreazioneTabella = "";
            NewField("CREATE TABLE ");
            NewField(NomeTabella);
            // Column order here is the order LeggiRecord reads by index and ScriviRecordAppend
            // writes positionally; the three must change together.
            NewField(" (PROGRESSIVO SmallInt, ");
            NewField("TITOLO VARCHAR(50), ");
            // CLASSOT holds the subdivision numbering style as 1 or 0.
            NewField("CLASSOT Integer, ");
            // Four groups of six columns follow, one column per price column in order 1 to 6.
            // LeggiRecord reads them at indexes 3-8 (labels), 9-14 (currency), 15-20 (rounding)
            // and 21-26 (relation).
            NewField("DESPRZ1 VARCHAR(24), ");
            NewField("DESPRZ2 VARCHAR(24), ");
            NewField("DESPRZ3 VARCHAR(24), ");
            NewField("DESPRZ4 VARCHAR(24), ");
            NewField("DESPRZ5 VARCHAR(24), ");
            NewField("DESPRZ6 VARCHAR(24), ");
            NewField("VALUTA1 VARCHAR(8), ");
            NewField("VALUTA2 VARCHAR(8), ");
            NewField("VALUTA3 VARCHAR(8), ");
            NewField("VALUTA4 VARCHAR(8), ");
            NewField("VALUTA5 VARCHAR(8), ");
            NewField("VALUTA6 VARCHAR(8), ");
            NewField("ARRPRZ1 VARCHAR(8), ");
            NewField("ARRPRZ2 VARCHAR(8), ");
            NewField("ARRPRZ3 VARCHAR(8), ");
            NewField("ARRPRZ4 VARCHAR(8), ");
            NewField("ARRPRZ5 VARCHAR(8), ");
            NewField("ARRPRZ6 VARCHAR(8), ");
            NewField("RELAZ1 VARCHAR(24), ");
            NewField("RELAZ2 VARCHAR(24), ");
            NewField("RELAZ3 VARCHAR(24), ");
            NewField("RELAZ4 VARCHAR(24), ");
            NewField("RELAZ5 VARCHAR(24), ");
            NewField("RELAZ6 VARCHAR(24)); ");
        }
        //*********************************
        public override void QueryDefault()
        {
            // Ordering by Progressivo makes the lowest-numbered row come first, and that first row
            // is the only one the reading methods take.
            StringaQueryDefault = "Select * from " + NomeTabella + " order by Progressivo";
        }
        //**************************************
        public override void LeggiRecord(object ptrStruct, Int32 pos = 0)
        {
            // The cast throws InvalidCastException for any other type. Column 0 (PROGRESSIVO) is
            // never read here, so Progressivo keeps the value MakeZero gives it.
            DatiFileNrd ptr = (DatiFileNrd)ptrStruct;
            // Reset first so the arrays exist and slot 0, which is never read, keeps its zeroed
            // value.
            ptr.MakeZero(DefinizioniGenerali.NUMEROPREZZI);
            //
            ptr.TitoloElencoPrezzi = GetStringa(pos, 1);
            // CLASSOT is stored as an integer; only 1 means true, so any other value, including 0,
            // reads as false.
            if (GetInt32(pos, 2) == 1)//Classificazione
            {
                // True selects numeric subdivision labels; false, the default from
                // InizializzaDati, selects the other style.
                ptr.ClassificazioneNumericaSudd = true;
            }
            else
            {
                ptr.ClassificazioneNumericaSudd = false;
            }
            // Starting at 2 with pre-increment makes the first label read column 3; for example
            // the sixth relation lands on column 26.
            Int32 i = 2;
            // Arrays are indexed 1 to 6; index 0 is left unused throughout this class.
            ptr.DescrizionePrezzo[1] = GetStringa(pos, ++i);
            ptr.DescrizionePrezzo[2] = GetStringa(pos, ++i);
            ptr.DescrizionePrezzo[3] = GetStringa(pos, ++i);
            ptr.DescrizionePrezzo[4] = GetStringa(pos, ++i);
            ptr.DescrizionePrezzo[5] = GetStringa(pos, ++i);
            ptr.DescrizionePrezzo[6] = GetStringa(pos, ++i);
            //
            ptr.CodiceValuta[1] = GetStringa(pos, ++i);
            ptr.CodiceValuta[2] = GetStringa(pos, ++i);
            ptr.CodiceValuta[3] = GetStringa(pos, ++i);
            ptr.CodiceValuta[4] = GetStringa(pos, ++i);
            ptr.CodiceValuta[5] = GetStringa(pos, ++i);
            ptr.CodiceValuta[6] = GetStringa(pos, ++i);
            //
            ptr.CodiceArrotondamento[1] = GetStringa(pos, ++i);
            ptr.CodiceArrotondamento[2] = GetStringa(pos, ++i);
            ptr.CodiceArrotondamento[3] = GetStringa(pos, ++i);
            ptr.CodiceArrotondamento[4] = GetStringa(pos, ++i);
            ptr.CodiceArrotondamento[5] = GetStringa(pos, ++i);
            ptr.CodiceArrotondamento[6] = GetStringa(pos, ++i);
            //
            ptr.RelazionePrezzo[1] = GetStringa(pos, ++i);
            ptr.RelazionePrezzo[2] = GetStringa(pos, ++i);
            ptr.RelazionePrezzo[3] = GetStringa(pos, ++i);
            ptr.RelazionePrezzo[4] = GetStringa(pos, ++i);
            ptr.RelazionePrezzo[5] = GetStringa(pos, ++i);
            ptr.RelazionePrezzo[6] = GetStringa(pos, ++i);
        }
        //*********************************************
        public override bool ScriviRecordAppend(object ptrStruct)
        {
            string strqry;
            DatiFileNrd ptr = (DatiFileNrd)ptrStruct;
            //
            strqry = "INSERT INTO ";
            strqry += NomeTabella;
            // Progressivo is written at position 0 even though LeggiRecord does not read it back.
            strqry += " Values ( "; //PROGRESSIVO
            strqry += ptr.Progressivo.ToString();
            strqry += ", '"; //TITOLOELENCOPREZZI
            // Text values go through VerificaStringa and sit between single quotes; numbers and
            // the flag are written without quotes.
            strqry += VerificaStringa(ptr.TitoloElencoPrezzi);
            strqry += "', ";
            // The boolean becomes 1 or 0, the only values LeggiRecord maps back.
            if (ptr.ClassificazioneNumericaSudd)
            {
                strqry += "1, '"; //CLASSOT
            }
            else
            {
                strqry += "0, '"; //CLASSOT
            }
            // From here the values follow Init's order exactly: six labels, six currency codes,
            // six rounding codes, six relations.
            strqry += VerificaStringa(ptr.DescrizionePrezzo[1]);
            strqry += "', '";
            strqry += VerificaStringa(ptr.DescrizionePrezzo[2]);
            strqry += "', '";
            strqry += VerificaStringa(ptr.DescrizionePrezzo[3]);
            strqry += "', '";
            strqry += VerificaStringa(ptr.DescrizionePrezzo[4]);
            strqry += "', '";
            strqry += VerificaStringa(ptr.DescrizionePrezzo[5]);
            strqry += "', '";
            strqry += VerificaStringa(ptr.DescrizionePrezzo[6]);
            //
            strqry += "', '";
            strqry += VerificaStringa(ptr.CodiceValuta[1]);
            strqry += "', '";
            strqry += VerificaStringa(ptr.CodiceValuta[2]);
            strqry += "', '";
            strqry += VerificaStringa(ptr.CodiceValuta[3]);
            strqry += "', '";
            strqry += VerificaStringa(ptr.CodiceValuta[4]);
            strqry += "', '";
            strqry += VerificaStringa(ptr.CodiceValuta[5]);
            strqry += "', '";
            strqry += VerificaStringa(ptr.CodiceValuta[6]);
            //
            strqry += "', '";
            strqry += VerificaStringa(ptr.CodiceArrotondamento[1]);
            strqry += "', '";
            strqry += VerificaStringa(ptr.CodiceArrotondamento[2]);
            strqry += "', '";
            strqry += VerificaStringa(ptr.CodiceArrotondamento[3]);
            strqry += "', '";
            strqry += VerificaStringa(ptr.CodiceArrotondamento[4]);
            strqry += "', '";
            strqry += VerificaStringa(ptr.CodiceArrotondamento[5]);
            strqry += "', '";
            strqry += VerificaStringa(ptr.CodiceArrotondamento[6]);
            //
            strqry += "', '";
            strqry += VerificaStringa(ptr.RelazionePrezzo[1]);
            strqry += "', '";
            strqry += VerificaStringa(ptr.RelazionePrezzo[2]);
            strqry += "', '";
            strqry += VerificaStringa(ptr.RelazionePrezzo[3]);
            strqry += "', '";
            strqry += VerificaStringa(ptr.RelazionePrezzo[4]);
            strqry += "', '";
            strqry += VerificaStringa(ptr.RelazionePrezzo[5]);
            strqry += "', '";
            strqry += VerificaStringa(ptr.RelazionePrezzo[6]);
            strqry += "')";
            //
            return EseguiSQL(strqry);
        }
        //*********************************************
        public override bool ScriviRecordUpDate(object ptrStruct, string condizione)
        {
            string strqry;
            DatiFileNrd ptr = (DatiFileNrd)ptrStruct;
            //
            strqry = "UPDATE ";
            strqry += NomeTabella;
            // Every column is set, including Progressivo, so the update replaces the whole row
            // that matches.
            strqry += " Set Progressivo=";
            strqry += ptr.Progressivo.ToString(); //PROGRESSIVO
            strqry += ", Titolo='";
            strqry += VerificaStringa(ptr.TitoloElencoPrezzi); //TITOLOELENCOPREZZI
            strqry += "', Classot=";
            if (ptr.ClassificazioneNumericaSudd)
            {
                strqry += "1, DesPrz1='";  //CLASSOT
            }
            else
            {
                strqry += "0, DesPrz1='";  //CLASSOT
            }
            strqry += VerificaStringa(ptr.DescrizionePrezzo[1]);
            strqry += "', DesPrz2='";
            strqry += VerificaStringa(ptr.DescrizionePrezzo[2]);
            strqry += "', DesPrz3='";
            strqry += VerificaStringa(ptr.DescrizionePrezzo[3]);
            strqry += "', DesPrz4='";
            strqry += VerificaStringa(ptr.DescrizionePrezzo[4]);
            strqry += "', DesPrz5='";
            strqry += VerificaStringa(ptr.DescrizionePrezzo[5]);
            strqry += "', DesPrz6='";
            strqry += VerificaStringa(ptr.DescrizionePrezzo[6]);
            //
            strqry += "', Valuta1='";
            strqry += VerificaStringa(ptr.CodiceValuta[1]);
            strqry += "', Valuta2='";
            strqry += VerificaStringa(ptr.CodiceValuta[2]);
            strqry += "', Valuta3='";
            strqry += VerificaStringa(ptr.CodiceValuta[3]);
            strqry += "', Valuta4='";
            strqry += VerificaStringa(ptr.CodiceValuta[4]);
            strqry += "', Valuta5='";
            strqry += VerificaStringa(ptr.CodiceValuta[5]);
            strqry += "', Valuta6='";
            strqry += VerificaStringa(ptr.CodiceValuta[6]);
            //
            strqry += "', ArrPrz1='";
            strqry += VerificaStringa(ptr.CodiceArrotondamento[1]);
            strqry += "', ArrPrz2='";
            strqry += VerificaStringa(ptr.CodiceArrotondamento[2]);
            strqry += "', ArrPrz3='";
            strqry += VerificaStringa(ptr.CodiceArrotondamento[3]);
            strqry += "', ArrPrz4='";
            strqry += VerificaStringa(ptr.CodiceArrotondamento[4]);
            strqry += "', ArrPrz5='";
            strqry += VerificaStringa(ptr.CodiceArrotondamento[5]);
            strqry += "', ArrPrz6='";
            strqry += VerificaStringa(ptr.CodiceArrotondamento[6]);
            //
            strqry += "', Relaz1='";
            strqry += VerificaStringa(ptr.RelazionePrezzo[1]);
            strqry += "', Relaz2='";
            strqry += VerificaStringa(ptr.RelazionePrezzo[2]);
            strqry += "', Relaz3='";
            strqry += VerificaStringa(ptr.RelazionePrezzo[3]);
            strqry += "', Relaz4='";
            strqry += VerificaStringa(ptr.RelazionePrezzo[4]);
            strqry += "', Relaz5='";
            strqry += VerificaStringa(ptr.RelazionePrezzo[5]);
            strqry += "', Relaz6='";
            strqry += VerificaStringa(ptr.RelazionePrezzo[6]);
            strqry += "' ";
            //
            strqry += "WHERE ";
            // condizione is appended as given, for example "Progressivo=1"; every row that matches
            // receives the same values.
            strqry += condizione;
            //
            return EseguiSQL(strqry);
        }
        //*********************************************
        internal void InizializzaDati()
        {
            // Builds the default settings: Progressivo 1, the standard title, flag false, labels
            // "1° Prezzo" to "6° Prezzo", currency EURO, rounding CENT and empty relations.
            DatiFileNrd nrd = new DatiFileNrd();
            nrd.MakeZero(DefinizioniGenerali.NUMEROPREZZI);
            nrd.TitoloElencoPrezzi = "Elenco Prezzi";
            nrd.ClassificazioneNumericaSudd = false;
            // 1 matches the order-by-Progressivo reads, so this row is the one they pick when it
            // is the only row.
            nrd.Progressivo = 1;
            nrd.DescrizionePrezzo[1] = "1° Prezzo";
            nrd.DescrizionePrezzo[2] = "2° Prezzo";
            nrd.DescrizionePrezzo[3] = "3° Prezzo";
            nrd.DescrizionePrezzo[4] = "4° Prezzo";
            nrd.DescrizionePrezzo[5] = "5° Prezzo";
            nrd.DescrizionePrezzo[6] = "6° Prezzo";
            // These codes are the keys ElencoCodiciValutePrezzi looks up as CodVal in
            // ArchivioValute; a code with no archive entry yields default decimals and symbol.
            nrd.CodiceValuta[1] = "EURO";
            nrd.CodiceValuta[2] = "EURO";
            nrd.CodiceValuta[3] = "EURO";
            nrd.CodiceValuta[4] = "EURO";
            nrd.CodiceValuta[5] = "EURO";
            nrd.CodiceValuta[6] = "EURO";
            nrd.CodiceArrotondamento[1] = "CENT";
            nrd.CodiceArrotondamento[2] = "CENT";
            nrd.CodiceArrotondamento[3] = "CENT";
            nrd.CodiceArrotondamento[4] = "CENT";
            nrd.CodiceArrotondamento[5] = "CENT";
            nrd.CodiceArrotondamento[6] = "CENT";
            nrd.RelazionePrezzo[1] = "";
            nrd.RelazionePrezzo[2] = "";
            nrd.RelazionePrezzo[3] = "";
            nrd.RelazionePrezzo[4] = "";
            nrd.RelazionePrezzo[5] = "";
            nrd.RelazionePrezzo[6] = "";

            // Appends unconditionally and ignores the result; if a row already exists, the reading
            // methods still take the first one by Progressivo.
            ScriviRecordAppend(nrd);
        }
        //*********************************************
        internal void RicavaSiglaDecimaliValuta(int col, out int dec, out string sigla)
        {
            // The outputs stay 0 and empty when col is out of range; a negative col makes the list
            // indexer throw ArgumentOutOfRangeException.
            dec = 0;
            sigla = "";
            //
            List<DatiFileValute> vect = new List<DatiFileValute>();
            // Each call rereads the settings and runs one ArchivioValute query per non-empty code,
            // so callers needing several columns may want to call ElencoCodiciValutePrezzi once
            // themselves.
            ElencoCodiciValutePrezzi(vect);
            // The list starts with a null placeholder, so col 1 is the first price column; col 0
            // returns that null entry and would fail on member access.
            if (col < vect.Count)
            {
                dec = vect[col].Decimali;
                sigla = vect[col].SiglaDisplay;
            }
        }
        //**********************************************
        internal void ElencoCodiciValutePrezzi(List<DatiFileValute> vect)
        {
            Int32 posTransaction;
            DatiFileNrd nrd = new DatiFileNrd();
            // Zeroed so that, when the table has no row, the loop still has an array to walk.
            nrd.MakeZero(DefinizioniGenerali.NUMEROPREZZI);
            //
            PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            // posTransaction is the index of the transaction just added, so the command, reader
            // and later disposal all refer to this query's entries.
            AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
            posTransaction = VectTransaction.Count - 1;
            AddCommand(posTransaction, StringaQueryDefault);
            AddSQLiteDataReader(posTransaction);
            //
            if (VectSQLiteDataReader[posTransaction].Read())
            {
                // Only the first row is read; with an empty table nrd keeps its zeroed values.
                LeggiRecord(nrd);
            }
            //
            PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            DisposeQuery(posTransaction, true, true, true);
            //
            vect.Clear();
            // Placeholder at index 0 so that vect[n] corresponds to price column n.
            vect.Add(null);
            // Slot 0 of CodiceValuta stands for the placeholder, so the loop starts at column 1.
            // A column with an empty code gets an entry with the defaults, so later columns keep
            // their positions.
            for (Int32 i = 1; i < nrd.CodiceValuta.Count; i++)
            {
                string code = nrd.CodiceValuta[i];
                if (!string.IsNullOrEmpty(code))
                {
                    // One lookup per currency code, matched exactly on CodVal.
                    string strqry = "Select * From ArchivioValute Where CodVal='" + VerificaStringa(code) + "'";
                    DataTable table = new DataTable();
                    table.Locale = CultureInfo.InvariantCulture;
                    AddSQLiteDataAdapterNOTransaction(strqry);
                    VectDataAdapter[0].Fill(table);
                    DisposeDataAdapterNOTransaction(0);
                    //
                    vect.Add(new DatiFileValute());
                    if (table.Rows.Count > 0)
                    {
                        // Only the first matching archive row is used; SiglaStmp supplies the
                        // display symbol.
                        vect[vect.Count - 1].SiglaDisplay = table.Rows[0]["SiglaStmp"].ToString();
                        // Convert.ToInt32 throws if Decimali is DBNull.
                        vect[vect.Count - 1].Decimali = Convert.ToInt32(table.Rows[0]["Decimali"]);
                    }
                    //
                    table.Dispose();
                    table = null;
                }
                else
                    vect.Add(new DatiFileValute());
            }
            //
            PtrConnessioneSQLiteNet4CSharp.Close();
        }
        //**************************************
        internal void DatiGeneraliElencoPrezzi(DatiFileNrd ptr)
        {
            // The caller's object is zeroed first, so with no settings row it comes back with
            // default values rather than stale ones.
            Int32 posTransaction;
            ptr.MakeZero(DefinizioniGenerali.NUMEROPREZZI);
            //
            PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
            posTransaction = VectTransaction.Count - 1;
            AddCommand(posTransaction, StringaQueryDefault);
            AddSQLiteDataReader(posTransaction);
            //
            if (VectSQLiteDataReader[posTransaction].Read())
            {
                LeggiRecord(ptr);
            }
            //
            PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            DisposeQuery(posTransaction, true, true, true);
        }
        //***************************************************
        internal void ElencoDescrizioniColonnePrezzi(List<string> vect)
        {
            // Returns the column labels without slot 0, so vect[0] is the label of price column 1.
            Int32 posTransaction;
            DatiFileNrd dNrd = new DatiFileNrd();
            dNrd.MakeZero(DefinizioniGenerali.NUMEROPREZZI);
            //
            PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
            posTransaction = VectTransaction.Count - 1;
            AddCommand(posTransaction, StringaQueryDefault);
            AddSQLiteDataReader(posTransaction);
            //
            if (VectSQLiteDataReader[posTransaction].Read())
            {
                // With no settings row the labels stay as MakeZero left them, so the list has the
                // same length either way.
                LeggiRecord(dNrd);
            }
            //
            PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            DisposeQuery(posTransaction, true, true, true);
            //
            vect.Clear();
            // posTransaction is reused here only as a running array index starting from -1 so the
            // first loop pass sees 0.
            posTransaction = -1;
            // Walks the whole array, so every slot after 0 is returned; an array of 7 slots yields
            // 6 labels.
            foreach (string desc in dNrd.DescrizionePrezzo)
            {
                posTransaction++;
                if (posTransaction == 0) continue;
                vect.Add(desc);
            }
        }
    }
}
