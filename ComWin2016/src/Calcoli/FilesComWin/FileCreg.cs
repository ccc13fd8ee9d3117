/*
 * Maps the Creg table of a SQLite database to and from DatiFileCreg records. Init builds the
 * CREATE TABLE text and the default query. LeggiRecord and LeggiRecordNOTransaction copy a row
 * into a DatiFileCreg, and the ScriviRecord methods write one back as INSERT or UPDATE text passed
 * to EseguiSQL. Most lookups build a SELECT from a DatiRicercaRegistrazione or DatiOpzioniStampa
 * and fill a DataTable through GetDataAdapterNOTransaction, which works on adapter slot 0 and
 * releases it after each fill. A few methods open the connection and a transaction themselves and
 * close the connection before disposing their objects. The column order fixed in Init must match
 * the positional reads and the unnamed INSERT value lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SQLite;
using System.Globalization;

using TalveRel.Connect;

using ElreDex.Date;

using ComWin2016.Calcoli.Utility;
using ComWin2016.Calcoli.Definizioni;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.ElencoPrezzi;

using ComWin2016.Calcoli.Stampe.Virtuale;

namespace ComWin2016.Calcoli.FilesComWin
{
    //=== Creg ===
    internal class FileCreg : TsSQLSQLiteNet4CSharp
    {
        /// <summary>
        /// Both constructors end in Init, so NomeTabella and StringaQueryDefault are set before any
        /// query or write method of this class can run.
        /// </summary>
        public FileCreg()
        {
            Init();
        }

        /// <summary>
        /// The ext argument is handed to the base constructor before Init runs, so Init sees the
        /// suffix when it forms NomeTabella from "Creg" plus EstensioneNomeTabella.
        /// </summary>
        public FileCreg(String ext)
            : base(ext)
        {
            Init();
        }

        /// <summary>
        /// Builds the table definition one column at a time through NewField. The order of these
        /// calls is a contract: LeggiRecord reads columns by position and both ScriviRecordAppend
        /// overloads insert values without a column list, so a column added, moved or removed here
        /// must be changed in the same place in all three.
        /// </summary>
        private void Init()
        {

            // The table name is "Creg" followed by EstensioneNomeTabella; every query in this
            // class uses NomeTabella, so all of them follow the suffix.
            NomeTabella = "Creg" + EstensioneNomeTabella;
            
            String buf = "CREATE TABLE " + NomeTabella + " (";

            // The first piece is the opening "CREATE TABLE name (" text; each later piece is a
            // column ending in a comma, and only the last one closes the parenthesis and the
            // statement.
            NewField(buf);
            NewField("TIPOLIBRO Integer, ");
            NewField("CLASSELUNGA VarChar(40), ");
            NewField("CLASSEBREVE VarChar(40), ");

            // Suddivisione1 is matched together with ClasseLunga in nearly every lookup below;
            // Suddivisione2 is only stored, read back and compared in UgualePerPerizia.
            NewField("SUDDIVISIONE1 Integer, ");
            NewField("SUDDIVISIONE2 Integer, ");
            NewField("CODICEFORNITORE VarChar(8), ");
            // Date columns are written as NULL when the matching TsCsDate is empty, and read back
            // as an empty date when NULL.
            NewField("DATAMISURA Date, ");
            NewField("PREZZOVOCE Real, ");
            NewField("SCHEMA VarChar(10), ");

            // Quantity and the four price fields are Real columns; the write methods format them
            // through FloatToStringa.
            NewField("QTACALCOLATA  Real, ");
            NewField("PRZSICUREZZA  Real, ");
            NewField("PERCMANOOPERA Real, ");
            NewField("PRZMANOOPERA  Real, ");

            // NRegistrazione is returned by RicavaNumeroRegistrazione and used as the sort key
            // when a print asks for insertion order.
            NewField("NREGISTRAZIONE Integer, ");
            NewField("NUMEROLIBRO Integer, ");
            NewField("NUMEROPAGINA Integer, ");
            NewField("DATAREGISTRO Date, ");
            NewField("NUMEROSAL Integer, ");
            // SALPROVVISORIO is a SmallInt flag read with GetInt16; only the value 1 is treated as
            // true.
            NewField("SALPROVVISORIO SmallInt, ");

            NewField("CODICEIVA VarChar(8), ");
            NewField("RIPARTIZIONE1 VarChar(8), ");
            NewField("RIPARTIZIONE2 VarChar(8), ");
            NewField("RIPARTIZIONE3 VarChar(8), ");
            // CONGELATA is an Integer flag; most listing queries keep only rows where it is 0.
            NewField("CONGELATA Integer, ");

            NewField("AURIBVOCE Real, ");
            NewField("MAGGOPERAI Real, ");
            NewField("MAGGFATTURE Real, ");
            // The last column closes both the parenthesis and the statement, so a new column must
            // go before it or take over the closing text.
            NewField("CHIAVEACCESSO VarChar(15)); ");

            // Called last so the default query is built from the final NomeTabella.
            QueryDefault();
        }

        /// <summary>
        /// Sets both StringaQueryDefault and Query to the full table in book order.
        /// StringaQueryDefault is reused by IsExistRegistrazioni and AzzeraCodiciRipartizioni, so
        /// changing its filter changes what those methods see.
        /// </summary>
        public override void QueryDefault()
        {
            StringaQueryDefault = "Select * from " + NomeTabella + " order by TipoLibro,NumeroLibro,Ripartizione1,Ripartizione2,Ripartizione3,DataMisura,ClasseLunga,Suddivisione1";
            Query = StringaQueryDefault;
        }

        /// <summary>
        /// Copies the current row of the data reader at index pos into a DatiFileCreg by column
        /// position, in the exact order defined in Init. It depends on a query that returns every
        /// column in that order, such as the default "Select *" query.
        /// </summary>
        public override void LeggiRecord(Object ptrStruct, int pos=0)
        {
            DatiFileCreg ptr = (DatiFileCreg)ptrStruct;

            // Starts at -1 so that the first ++pC reads column 0 and each later read moves one
            // column on.
            int pC = -1;

            ptr.TipoLibro = GetInt32(pos,++pC);
            ptr.ClasseLunga = GetStringa(pos,++pC);
            ptr.ClasseCorta = GetStringa(pos,++pC);
            
            ptr.Suddivisione1 = GetInt32(pos,++pC);
            ptr.Suddivisione2 = GetInt32(pos,++pC);
            ptr.CodiceFornitore = GetStringa(pos,++pC);

            // The date is emptied first so a NULL column leaves it empty. The increment sits
            // inside IsDBNull so the column index moves on even when the value is NULL and Set is
            // skipped; otherwise every later read would be one column behind.
            ptr.DataMisura.MakeZero();
            if ( !base.VectSQLiteDataReader[pos].IsDBNull(++pC))
            {
                // pC was already advanced by the IsDBNull test, so the date is read from the same
                // column without another increment.
                ptr.DataMisura.Set(GetDateTimeString(pos,pC));
            }

            ptr.PrezzoVoce = GetDouble(pos,++pC);
            ptr.Schema = GetStringa(pos,++pC);
            
            ptr.QuantitaCalcolata = GetDouble(pos,++pC);
            ptr.PrezzoSicurezza = GetDouble(pos,++pC);
            ptr.PercentualeManoOpera = GetDouble(pos,++pC);
            ptr.PrezzoManoOpera = GetDouble(pos,++pC);

            ptr.NumeroRegistrazione = GetInt32(pos,++pC);
            ptr.NumeroLibro = GetInt32(pos,++pC);
            ptr.NumeroPagina = GetInt32(pos,++pC);
            ptr.DataRegistro.MakeZero();
            if ( !base.VectSQLiteDataReader[pos].IsDBNull(++pC))
            {
                ptr.DataRegistro.Set(GetDateTimeString(pos,pC));
            }
            ptr.NumeroSal = GetInt32(pos,++pC);
            // Only a stored 1 gives true; 0 and any other value give false.
            ptr.SalProvvisorio = ( GetInt16(pos,++pC) == 1 ) ? true : false;
            
            ptr.CodiceIva = GetStringa(pos,++pC);
            ptr.CodiceRipartizione1 = GetStringa(pos,++pC);
            ptr.CodiceRipartizione2 = GetStringa(pos,++pC);
            ptr.CodiceRipartizione3 = GetStringa(pos,++pC);
            // Any non-zero stored value marks the entry as frozen, so a stored 2 reads as true.
            ptr.VoceCongelata = ( GetInt32(pos,++pC) == 0 ) ? false : true;

            ptr.AuRibVoce = GetDouble(pos,++pC);
            ptr.MaggiorazioneOperai = GetDouble(pos,++pC);
            ptr.MaggiorazioneFatture = GetDouble(pos,++pC);
            ptr.ChiaveAccesso = GetStringa(pos,++pC);
        }

        /// <summary>
        /// Same mapping as LeggiRecord, but by column name from a filled DataRow instead of by
        /// position from a reader, so it works on tables filled through
        /// GetDataAdapterNOTransaction.
        /// </summary>
        public override void LeggiRecordNOTransaction(Object ptrStruct,DataRow row)
        {
            DatiFileCreg ptr = (DatiFileCreg)ptrStruct;

            ptr.TipoLibro = Convert.ToInt32(row["TipoLibro"]);
            ptr.ClasseLunga = row["ClasseLunga"].ToString();
            // The column is named ClasseBreve while the record field is ClasseCorta; every reader
            // and writer in this class pairs them this way.
            ptr.ClasseCorta = row["ClasseBreve"].ToString();

            ptr.Suddivisione1 = Convert.ToInt32(row["Suddivisione1"]);
            ptr.Suddivisione2 = Convert.ToInt32(row["Suddivisione2"]);
            ptr.CodiceFornitore = row["CodiceFornitore"].ToString();

            // A NULL date in the row leaves the record date empty instead of raising an error from
            // Convert.ToDateTime.
            ptr.DataMisura.MakeZero();
            if (!row.IsNull("DataMisura"))
            {
                ptr.DataMisura.Set(Convert.ToDateTime(row["DataMisura"]));
            }

            ptr.PrezzoVoce = Convert.ToDouble(row["PrezzoVoce"]);
            ptr.Schema = row["Schema"].ToString();

            ptr.QuantitaCalcolata = Convert.ToDouble(row["QtaCalcolata"]);
            ptr.PrezzoSicurezza = Convert.ToDouble(row["PrzSicurezza"]);
            ptr.PercentualeManoOpera = Convert.ToDouble(row["PercManoOpera"]);
            ptr.PrezzoManoOpera = Convert.ToDouble(row["PrzManoOpera"]);

            ptr.NumeroRegistrazione = Convert.ToInt32(row["NRegistrazione"]);
            ptr.NumeroLibro = Convert.ToInt32(row["NumeroLibro"]);
            ptr.NumeroPagina = Convert.ToInt32(row["NumeroPagina"]);
            ptr.DataRegistro.MakeZero();
            if (!row.IsNull("DataRegistro"))
            {
                ptr.DataRegistro.Set(Convert.ToDateTime(row["DataRegistro"]));
            }            
            ptr.NumeroSal = Convert.ToInt32(row["NumeroSal"]);
            ptr.SalProvvisorio = (Convert.ToInt16(row["SalProvvisorio"]) == 1) ? true : false;

            ptr.CodiceIva = row["CodiceIva"].ToString();
            ptr.CodiceRipartizione1 = row["Ripartizione1"].ToString();
            ptr.CodiceRipartizione2 = row["Ripartizione2"].ToString();
            ptr.CodiceRipartizione3 = row["Ripartizione3"].ToString();
            ptr.VoceCongelata = (Convert.ToInt32(row["Congelata"]) == 0) ? false : true;

            ptr.AuRibVoce = Convert.ToDouble(row["AuRibVoce"]);
            ptr.MaggiorazioneOperai = Convert.ToDouble(row["MaggOperai"]);
            ptr.MaggiorazioneFatture = Convert.ToDouble(row["MaggFatture"]);
            ptr.ChiaveAccesso = row["ChiaveAccesso"].ToString();
        }

        /// <summary>
        /// Looks up one registration by book type, book number, optional ripartizione codes, date,
        /// class and subdivision, and fills ptr from the first match. Returns true when a row was
        /// found; when none is found ptr is left unchanged and false is returned.
        /// </summary>
        internal Boolean LeggiRecord(GestoreDialoghi.Libri.DatiRicercaRegistrazione dtQryReg,DatiFileCreg ptr)
        {
            String qry;

            Boolean ret=false;
            
            qry = "Select * From " + NomeTabella + " Where ";
            qry += "TipoLibro="+dtQryReg.TipoLibro;
            // NumeroLibro is always part of the filter, so a zero book number matches only rows
            // stored with book number 0.
            qry += " And NumeroLibro=" + ((dtQryReg.NumeroLibro != 0) ? dtQryReg.NumeroLibro.ToString() : "0");

            // An empty or null ripartizione code adds no filter, so that level matches any stored
            // code.
            if (!String.IsNullOrEmpty(dtQryReg.CodiceRipartiz1))
            {
                qry += " And Ripartizione1='" + VerificaStringa(dtQryReg.CodiceRipartiz1) + "'";
            }
            if (!String.IsNullOrEmpty(dtQryReg.CodiceRipartiz2))
            {
                qry += " And Ripartizione2='" + VerificaStringa(dtQryReg.CodiceRipartiz2) + "'";
            }
            if (!String.IsNullOrEmpty(dtQryReg.CodiceRipartiz3))
            {
                qry += " And Ripartizione3='" + VerificaStringa(dtQryReg.CodiceRipartiz3) + "'";
            }
            
            // The date filter is left out for the N_COMPUTO book type and for an empty date, so
            // such lookups match rows on every date.
            if (!dtQryReg.Data.IsEmpty() && dtQryReg.TipoLibro != DefinizioneTipoLibro.N_COMPUTO)
            {
                qry += " And DataMisura='" + dtQryReg.Data.ToStringaAmericanaTrattino + "'";
            }
            // Class and subdivision are always filtered; Suddivisione1 is compared to
            // dtQryReg.Suddivisione even when that is 0.
            qry += " And ClasseLunga='" + VerificaStringa(dtQryReg.Classe.ClasseLunga) + "' And Suddivisione1=" + dtQryReg.Suddivisione;

            DataTable rtable = new DataTable();
            // The invariant culture fixes how the DataTable handles culture-sensitive values,
            // whatever the user's locale.
            rtable.Locale = CultureInfo.InvariantCulture;
            GetDataAdapterNOTransaction(qry, rtable);

            // Only the first row is used; the query has no Order By, so when several rows match,
            // which one comes first is left to SQLite.
            if (rtable.Rows.Count != 0)
            {
                LeggiRecordNOTransaction(ptr, rtable.Rows[0]);
                ret = true;
            }

            rtable.Dispose();
            rtable = null;

            return ret;
        }

        /// <summary>
        /// Same lookup as LeggiRecord with a DatiRicercaRegistrazione, but without the ClasseLunga
        /// and Suddivisione1 conditions, so it matches any class for the given book, codes and
        /// date.
        /// </summary>
        internal Boolean LeggiRecordFatturaRiserva(GestoreDialoghi.Libri.DatiRicercaRegistrazione dtQryReg,DatiFileCreg ptr)
        {
            String qry;

            Boolean ret = false;

            qry = "Select * From " + NomeTabella + " Where ";
            qry += "TipoLibro=" + dtQryReg.TipoLibro;
            qry += " And NumeroLibro=" + ((dtQryReg.NumeroLibro != 0) ? dtQryReg.NumeroLibro.ToString() : "0");

            if (!String.IsNullOrEmpty(dtQryReg.CodiceRipartiz1))
            {
                qry += " And Ripartizione1='" + VerificaStringa(dtQryReg.CodiceRipartiz1) + "'";
            }
            if (!String.IsNullOrEmpty(dtQryReg.CodiceRipartiz2))
            {
                qry += " And Ripartizione2='" + VerificaStringa(dtQryReg.CodiceRipartiz2) + "'";
            }
            if (!String.IsNullOrEmpty(dtQryReg.CodiceRipartiz3))
            {
                qry += " And Ripartizione3='" + VerificaStringa(dtQryReg.CodiceRipartiz3) + "'";
            }

            if (!dtQryReg.Data.IsEmpty() && dtQryReg.TipoLibro != DefinizioneTipoLibro.N_COMPUTO)
            {
                qry += " And DataMisura='" + dtQryReg.Data.ToStringaAmericanaTrattino + "'";
            }
            DataTable rtable = new DataTable();
            rtable.Locale = CultureInfo.InvariantCulture;
            GetDataAdapterNOTransaction(qry, rtable);

            if (rtable.Rows.Count != 0)
            {
                LeggiRecordNOTransaction(ptr, rtable.Rows[0]);
                ret = true;
            }

            rtable.Dispose();
            rtable = null;

            return ret;
        }

        /// <summary>
        /// Inserts one record as a single INSERT with no column list, so the values must follow the
        /// column order of Init exactly. String fields pass through VerificaStringa before being
        /// wrapped in quotes. Returns the result of EseguiSQL.
        /// </summary>
        public override Boolean ScriviRecordAppend(Object ptrStruct)
        {
            String stringa;
            DatiFileCreg ptr;

            ptr = (DatiFileCreg)ptrStruct;

            stringa = "INSERT INTO ";
            stringa += NomeTabella;
            stringa += " Values ( ";
            stringa += ptr.TipoLibro.ToString() + ", '";
            stringa += VerificaStringa(ptr.ClasseLunga) + "', '";
            stringa += VerificaStringa(ptr.ClasseCorta) + "', ";
            stringa += ptr.Suddivisione1.ToString() + ", ";

            stringa += ptr.Suddivisione2.ToString() + ", '";
            stringa += VerificaStringa(ptr.CodiceFornitore) + "', ";

            // An empty date becomes SQL NULL; otherwise the date is written as quoted text in the
            // form given by ToStringaAmericanaTrattino.
            if (ptr.DataMisura.IsEmpty())
            {
                stringa += "NULL";
            }
            else
            {
                stringa += "'" + ptr.DataMisura.ToStringaAmericanaTrattino + "'";
            }
            stringa += ", ";

            // Real values go through FloatToStringa, which keeps the number text in the form the
            // SQL needs, whatever the user's locale.
            stringa += FloatToStringa(ptr.PrezzoVoce) + ", '";
            stringa += VerificaStringa(ptr.Schema) + "', ";

            stringa += FloatToStringa(ptr.QuantitaCalcolata) + ", ";
            stringa += FloatToStringa(ptr.PrezzoSicurezza) + ", ";
            stringa += FloatToStringa(ptr.PercentualeManoOpera) + ", ";
            stringa += FloatToStringa(ptr.PrezzoManoOpera) + ", ";

            stringa += ptr.NumeroRegistrazione.ToString() + ", ";
            stringa += ptr.NumeroLibro.ToString() + ", ";
            stringa += ptr.NumeroPagina.ToString() + ", ";

            if (ptr.DataRegistro.IsEmpty())
            {
                stringa += "NULL";
            }
            else
            {
                stringa += "'" + ptr.DataRegistro.ToStringaAmericanaTrattino + "'";
            }
            stringa += ", ";

            stringa += ptr.NumeroSal.ToString() + ", ";
            // Booleans are stored as 1 or 0, which matches the tests used when they are read back.
            stringa += (ptr.SalProvvisorio) ? "1" : "0";
            stringa += ", '";

            stringa += VerificaStringa(ptr.CodiceIva) + "', '";
            stringa += VerificaStringa(ptr.CodiceRipartizione1) + "', '";
            stringa += VerificaStringa(ptr.CodiceRipartizione2) + "', '";
            stringa += VerificaStringa(ptr.CodiceRipartizione3) + "', ";
            stringa += (ptr.VoceCongelata) ? "1" : "0";
            stringa += ", ";

            stringa += FloatToStringa(ptr.AuRibVoce) + ", ";
            stringa += FloatToStringa(ptr.MaggiorazioneOperai) + ", ";
            stringa += FloatToStringa(ptr.MaggiorazioneFatture) + ", '";
            stringa += VerificaStringa(ptr.ChiaveAccesso) + "') ";

            return EseguiSQL(stringa);
        }

        /// <summary>
        /// Inserts a row taken from a filled DataTable, reading each value by column name and
        /// writing it in Init order. AzzeraCodiciRipartizioni relies on this overload to write rows
        /// back after the table is cleared. One TsCsDate instance is reused to format both dates.
        /// </summary>
        public override Boolean ScriviRecordAppend(DataRow row)
        {
            String stringa;
            TsCsDate dt = new TsCsDate();

            stringa = "INSERT INTO ";
            stringa += NomeTabella;
            stringa += " Values ( ";
            stringa += Convert.ToInt32(row["TipoLibro"]).ToString() + ", '";
            stringa += VerificaStringa(row["ClasseLunga"].ToString()) + "', '";
            stringa += VerificaStringa(row["ClasseBreve"].ToString()) + "', ";
            stringa += Convert.ToInt32(row["Suddivisione1"]).ToString() + ", ";

            stringa += Convert.ToInt32(row["Suddivisione2"]).ToString() + ", '";
            stringa += VerificaStringa(row["CodiceFornitore"].ToString()) + "', ";
            // A NULL date in the source row is written as NULL, so the NULL survives the copy.
            if (row.IsNull("DataMisura"))
            {
                stringa += "NULL";
            }
            else
            {
                dt.Set(Convert.ToDateTime(row["DataMisura"]));
                stringa += "'" + dt.ToStringaAmericanaTrattino + "'";
            }
            stringa += ", ";

            stringa += FloatToStringa(Convert.ToDouble(row["PrezzoVoce"])) + ", '";
            stringa += VerificaStringa(row["Schema"].ToString()) + "', ";

            stringa += FloatToStringa(Convert.ToDouble(row["QtaCalcolata"])) + ", ";
            stringa += FloatToStringa(Convert.ToDouble(row["PrzSicurezza"])) + ", ";
            stringa += FloatToStringa(Convert.ToDouble(row["PercManoOpera"])) + ", ";
            stringa += FloatToStringa(Convert.ToDouble(row["PrzManoOpera"])) + ", ";

            stringa += Convert.ToInt32(row["NRegistrazione"]).ToString() + ", ";
            stringa += Convert.ToInt32(row["NumeroLibro"]).ToString() + ", ";
            stringa += Convert.ToInt32(row["NumeroPagina"]).ToString() + ", ";

            if (row.IsNull("DataRegistro"))
            {
                stringa += "NULL";
            }
            else
            {
                dt.Set(Convert.ToDateTime(row["DataRegistro"]));
                stringa += "'" + dt.ToStringaAmericanaTrattino + "'";
            }
            stringa += ", ";

            stringa += Convert.ToInt32(row["NumeroSal"]).ToString() + ", ";
            stringa += (Convert.ToInt16(row["SalProvvisorio"]) == 1) ? "1" : "0";
            stringa += ", '";

            stringa += VerificaStringa(row["CodiceIva"].ToString()) + "', '";
            stringa += VerificaStringa(row["Ripartizione1"].ToString()) + "', '";
            stringa += VerificaStringa(row["Ripartizione2"].ToString()) + "', '";
            stringa += VerificaStringa(row["Ripartizione3"].ToString()) + "', ";

            // Only a stored 1 is written as 1; any other value, including 2, is written as 0,
            // while LeggiRecord would read 2 as frozen.
            stringa += ((Convert.ToInt32(row["Congelata"]) == 1) ? 1 : 0);
            stringa += ", ";

            stringa += FloatToStringa(Convert.ToDouble(row["AuRibVoce"])) + ", ";
            stringa += FloatToStringa(Convert.ToDouble(row["MaggOperai"])) + ", ";
            stringa += FloatToStringa(Convert.ToDouble(row["MaggFatture"])) + ", '";
            stringa += VerificaStringa(row["ChiaveAccesso"].ToString()) + "') ";

            return EseguiSQL(stringa);
        }

        /// <summary>
        /// Rewrites every column of the rows that match condizione with the values of ptr. The
        /// column order does not matter here because each column is named.
        /// </summary>
        public override Boolean ScriviRecordUpDate(Object ptrStruct,String condizione)
        {
            String stringa;
            DatiFileCreg ptr;

            ptr = (DatiFileCreg)ptrStruct;

            stringa = "UPDATE ";
            stringa += NomeTabella;
            stringa += " Set TipoLibro=";
            stringa += ptr.TipoLibro.ToString();
            stringa += ", ClasseLunga='";
            stringa += VerificaStringa(ptr.ClasseLunga);
            stringa += "', ClasseBreve='";
            stringa += VerificaStringa(ptr.ClasseCorta);
            stringa += "', Suddivisione1=";
            stringa += ptr.Suddivisione1.ToString();

            stringa += ", Suddivisione2=";
            stringa += ptr.Suddivisione2.ToString();

            stringa += ", CodiceFornitore='";
            stringa += VerificaStringa(ptr.CodiceFornitore);
            stringa += "', DataMisura=";
            if (ptr.DataMisura.IsEmpty())
            {
                stringa += "NULL";
            }
            else
            {
                stringa += "'" + ptr.DataMisura.ToStringaAmericanaTrattino + "'";
            }
            stringa += ", PrezzoVoce=";
            stringa += FloatToStringa(ptr.PrezzoVoce);
            stringa += ", Schema='";
            stringa += VerificaStringa(ptr.Schema) + "', QtaCalcolata=";

            stringa += FloatToStringa(ptr.QuantitaCalcolata);
            stringa += ", PrzSicurezza=";
            stringa += FloatToStringa(ptr.PrezzoSicurezza);
            stringa += ", PercManoOpera=";
            stringa += FloatToStringa(ptr.PercentualeManoOpera);
            stringa += ", PrzManoOpera=";
            stringa += FloatToStringa(ptr.PrezzoManoOpera);

            stringa += ", NRegistrazione=";
            stringa += ptr.NumeroRegistrazione.ToString();
            stringa += ", NumeroLibro=";
            stringa += ptr.NumeroLibro.ToString();
            stringa += ", NumeroPagina=";
            stringa += ptr.NumeroPagina.ToString();
            stringa += ", DataRegistro=";
            if (ptr.DataRegistro.IsEmpty())
            {
                stringa += "NULL";
            }
            else
            {
                stringa += "'" + ptr.DataRegistro.ToStringaAmericanaTrattino + "'";
            }

            stringa += ", NumeroSal=";
            stringa += ptr.NumeroSal.ToString();
            stringa += ", SalProvvisorio=";
            stringa += (ptr.SalProvvisorio) ? "1" : "0";

            stringa += ", CodiceIva='";
            stringa += VerificaStringa(ptr.CodiceIva);
            stringa += "' , Ripartizione1='";
            stringa += VerificaStringa(ptr.CodiceRipartizione1);
            stringa += "', Ripartizione2='";
            stringa += VerificaStringa(ptr.CodiceRipartizione2);
            stringa += "', Ripartizione3='";
            stringa += VerificaStringa(ptr.CodiceRipartizione3);
            stringa += "', Congelata=";
            stringa += (ptr.VoceCongelata) ? "1" : "0";

            stringa += ", AuRibVoce=";
            stringa += FloatToStringa(ptr.AuRibVoce);
            stringa += ", MaggOperai=";
            stringa += FloatToStringa(ptr.MaggiorazioneOperai);
            stringa += ", MaggFatture=";
            stringa += FloatToStringa(ptr.MaggiorazioneFatture);
            stringa += ", ChiaveAccesso='";
            stringa += VerificaStringa(ptr.ChiaveAccesso);
            stringa += "' ";

            // condizione is appended word for word after WHERE with no checking;
            // StringaQueryEliminaRegistrazione returns a condition in this form.
            stringa += " WHERE ";
            stringa += condizione;

            return EseguiSQL(stringa);
        }

        /// <summary>
        /// DataRow version of the full update: values are read by column name, and NULL dates are
        /// written as NULL.
        /// </summary>
        public override Boolean ScriviRecordUpDate(DataRow row, String condizione)
        {
            String stringa;
            TsCsDate dt = new TsCsDate();

            stringa = "UPDATE ";
            stringa += NomeTabella;
            stringa += " Set TipoLibro=";
            stringa += Convert.ToInt32(row["TipoLibro"]).ToString();
            stringa += ", ClasseLunga='";
            stringa += VerificaStringa(row["ClasseLunga"].ToString());
            stringa += "', ClasseBreve='";
            stringa += VerificaStringa(row["ClasseBreve"].ToString());
            stringa += "',  Suddivisione1=";
            stringa += Convert.ToInt32(row["Suddivisione1"]).ToString();
            
            stringa += ",  Suddivisione2=";
            stringa += Convert.ToInt32(row["Suddivisione2"]).ToString();

            stringa += ", CodiceFornitore='";
            stringa += VerificaStringa(row["CodiceFornitore"].ToString());
            stringa += "', DataMisura=";
            if (row.IsNull("DataMisura"))
            {
                stringa += "NULL";
            }
            else
            {
                dt.Set(Convert.ToDateTime(row["DataMisura"]));
                stringa += "'" + dt.ToStringaAmericanaTrattino + "'";
            }
            stringa += ", PrezzoVoce=";
            stringa += FloatToStringa(Convert.ToDouble(row["PrezzoVoce"]));
            stringa += ", Schema='";
            stringa += VerificaStringa(row["Schema"].ToString()) + "', QtaCalcolata=";
            
            stringa += FloatToStringa(Convert.ToDouble(row["QtaCalcolata"]));
            stringa += ", PrzSicurezza=";
            stringa += FloatToStringa(Convert.ToDouble(row["PrzSicurezza"]));
            stringa += ", PercManoOpera=";
            stringa += FloatToStringa(Convert.ToDouble(row["PercManoOpera"]));
            stringa += ", PrzManoOpera=";
            stringa += FloatToStringa(Convert.ToDouble(row["PrzManoOpera"]));
            
            stringa += ", NRegistrazione=";
            stringa += Convert.ToInt32(row["NRegistrazione"]).ToString();
            stringa += ", NumeroLibro=";
            stringa += Convert.ToInt32(row["NumeroLibro"]).ToString();
            stringa += ", NumeroPagina=";
            stringa += Convert.ToInt32(row["NumeroPagina"]).ToString();
            stringa += ", DataRegistro=";
            if (row.IsNull("DataRegistro"))
            {
                stringa += "NULL";
            }
            else
            {
                dt.Set(Convert.ToDateTime(row["DataRegistro"]));
                stringa += "'" + dt.ToStringaAmericanaTrattino + "'";
            }
            stringa += ", NumeroSal=";
            stringa += Convert.ToInt32(row["NumeroSal"]).ToString();
            stringa += ", SalProvvisorio=";
            // As with the insert, only a stored 1 stays 1 for SalProvvisorio and Congelata; other
            // values become 0.
            stringa += (Convert.ToInt16(row["SalProvvisorio"]) == 1) ? "1" : "0";

            stringa += ", CodiceIva='";
            stringa += VerificaStringa(row["CodiceIva"].ToString());
            stringa += "', Ripartizione1='";
            stringa += VerificaStringa(row["Ripartizione1"].ToString());
            stringa += "', Ripartizione2='";
            stringa += VerificaStringa(row["Ripartizione2"].ToString());
            stringa += "', Ripartizione3='";
            stringa += VerificaStringa(row["Ripartizione3"].ToString());
            stringa += "', Congelata=";
            stringa += (Convert.ToInt32(row["Congelata"]) == 1) ? 1 : 0;

            stringa += ", AuRibVoce=";
            stringa += FloatToStringa(Convert.ToDouble(row["AuRibVoce"]));
            stringa += ", MaggOperai=";
            stringa += FloatToStringa(Convert.ToDouble(row["MaggOperai"]));
            stringa += ", MaggFatture=";
            stringa += FloatToStringa(Convert.ToDouble(row["MaggFatture"]));
            stringa += ", ChiaveAccesso='";
            stringa += VerificaStringa(row["ChiaveAccesso"].ToString());
            stringa += "' ";

            stringa += " WHERE ";
            stringa += condizione;

            return EseguiSQL(stringa);
        }

        /// <summary>
        /// Updates only the AuRibVoce column of the rows matching condizione, taking the new value
        /// from the row; no other column is touched.
        /// </summary>
        internal Boolean UpDateAuRibassoAsta(DataRow row, String condizione)
        {
            String stringa;

            stringa = "UPDATE ";
            stringa += NomeTabella;

            stringa += " Set AuRibVoce=";
            stringa += FloatToStringa(Convert.ToDouble(row["AuRibVoce"]));

            stringa += " ";

            stringa += " WHERE ";
            stringa += condizione;

            return EseguiSQL(stringa);
        }

        /// <summary>
        /// Fills vect from qry through the adapter at index 0 and then releases that slot. Almost
        /// every lookup in this class goes through here. Because it always uses slot 0, it should
        /// not be called while another object in slot 0 is still in use.
        /// </summary>
        internal void GetDataAdapterNOTransaction(String qry, DataTable vect)
        {
            AddSQLiteDataAdapterNOTransaction(qry);
            VectDataAdapter[0].Fill(vect);
            DisposeDataAdapterNOTransaction(0);
        }

        /// <summary>
        /// Builds and runs two queries for a print: rStampa gets the rows in the requested range,
        /// and rPrimiRecordStampa, when given, gets rows ranked before that range under the same
        /// filters and order. The filters come from the book type, frozen flag, extra query text,
        /// SAL flags, book range, and date, ripartizione and class bounds in opz.
        /// </summary>
        internal void ElencoRegistrazioniDaStampare(DatiOpzioniStampa opz, DataTable rStampa, DataTable rPrimiRecordStampa,Boolean soloVociCongelate = false)
        {
            String qry, qryPrimiRecord;

            List<String> fieldsInWhere = new List<String>();
            List<String> fieldsInOrderBy = new List<String>();

            // With a book type chosen, rows are limited to that type and to either frozen
            // (Congelata=1) or non-frozen entries, following soloVociCongelate.
            if (opz.TipoLibroStampa != TipoLibro.nessunLibro)
            {
                qry = "Select * From " + NomeTabella + " Where TipoLibro=" + UtilityDialoghiVari.TipoLibroToInt(opz.TipoLibroStampa) + " And Congelata=" + ((soloVociCongelate) ? "1 " : "0 ");
                qryPrimiRecord = "Select * From " + NomeTabella + " Where TipoLibro=" + UtilityDialoghiVari.TipoLibroToInt(opz.TipoLibroStampa) + " And Congelata=" + ((soloVociCongelate) ? "1 " : "0 ");
            }
            else
            {
                // With no book type, every type is listed and only non-frozen rows are kept,
                // whatever soloVociCongelate says.
                qry = "Select * From " + NomeTabella + " Where Congelata=0 ";
                qryPrimiRecord = "Select * From " + NomeTabella + " Where Congelata=0 ";
            }

            // ParteQueryAggiuntiva is inserted word for word after And, so it must be a complete
            // SQL condition.
            if (!String.IsNullOrEmpty(opz.ParteQueryAggiuntiva))
            {
                qry += "And " + opz.ParteQueryAggiuntiva + " ";
                qryPrimiRecord += "And " + opz.ParteQueryAggiuntiva + " ";
            }

            // Only when both the works summary and the SAL summary are asked for are rows with
            // NumeroSal 0 or 999 left out.
            if (opz.StampaRiepilogoOpere && opz.StampaRiepilogoVociSal)
            {
                qry += " And NumeroSal<>0 And NumeroSal<>999 "; // escluso i SAL provvisori
                qryPrimiRecord += " And NumeroSal<>0 And NumeroSal<>999 ";
            }

            // The main query keeps books from NumeroLibroIniziale to NumeroLibroFinale, while the
            // preceding-rows query keeps books up to and including the first one.
            if (opz.NumeroLibroIniziale != 0)
            {
                qry += " And NumeroLibro>=" + opz.NumeroLibroIniziale + " And NumeroLibro<=" + opz.NumeroLibroFinale + " ";
                qryPrimiRecord += " And NumeroLibro<=" + opz.NumeroLibroIniziale + " ";
            }

            // codiceIniziale and codiceFinale are built in the same order as fieldsInWhere, so the
            // text of the joined columns lines up with the text of the joined bounds in the range
            // test below.
            String codiceIniziale = "";
            String codiceFinale = "";
            if (!opz.DataIniziale.IsEmpty())
            {
                fieldsInWhere.Add("DataMisura");
                codiceIniziale += opz.DataIniziale.ToStringaAmericanaTrattino;
                codiceFinale += opz.DataFinale.ToStringaAmericanaTrattino;
            }

            // A ripartizione level takes part in the range only when it is active and has a start
            // code; an active level is always added to the sort order, even without a code.
            if (!String.IsNullOrEmpty(opz.CodiceInizialeRipartizione1) && opz.RipartizioneAttiva1 == true)
            {
                fieldsInWhere.Add("Ripartizione1");
                codiceIniziale += opz.CodiceInizialeRipartizione1;
                codiceFinale += opz.CodiceFinaleRipartizione1;
            }
            if (opz.RipartizioneAttiva1 == true)
            {
                fieldsInOrderBy.Add("Ripartizione1");
            }

            if (!String.IsNullOrEmpty(opz.CodiceInizialeRipartizione2) && opz.RipartizioneAttiva2 == true)
            {
                fieldsInWhere.Add("Ripartizione2");
                codiceIniziale += opz.CodiceInizialeRipartizione2;
                codiceFinale += opz.CodiceFinaleRipartizione2;
            }
            if (opz.RipartizioneAttiva2 == true)
            {
                fieldsInOrderBy.Add("Ripartizione2");
            }

            if (!String.IsNullOrEmpty(opz.CodiceInizialeRipartizione3) && opz.RipartizioneAttiva3 == true)
            {
                fieldsInWhere.Add("Ripartizione3");
                codiceIniziale += opz.CodiceInizialeRipartizione3;
                codiceFinale += opz.CodiceFinaleRipartizione3;
            }
            if (opz.RipartizioneAttiva3 == true)
            {
                fieldsInOrderBy.Add("Ripartizione3");
            }

            // When the print is not complete, each row is turned into one text key and compared
            // with the start and end keys. The preceding-rows query gets only the test "key below
            // the start key", so it holds the rows that sort before the range.
            if (opz.StampaCompleta == false)
            {
                qry += "And (";
                foreach (String s in fieldsInWhere)
                {
                    qry += s + " || ";
                }
                // The key is the WHERE fields joined with no separator, then ClasseLunga padded
                // with spaces to 40 characters, then "..", then Suddivisione1. For ClasseLunga
                // "A.01" (4 characters) and Suddivisione1 3, the class part is "A.01" plus 36
                // spaces plus "..3". The comparison is between text values, not numbers.
                qry += " ClasseLunga || Substr('                                        ', 1, (40 - length(ClasseLunga))) || '..' || Suddivisione1)>='" + VerificaStringa(codiceIniziale + opz.ClasseArticoloIniziale.ClasseLungaConSuddivisioneQuery) + "'";

                qry += " And (";
                qryPrimiRecord +=" And (";
                foreach (String s in fieldsInWhere)
                {
                    qry += s + " || ";
                    qryPrimiRecord +=s + " || ";
                }
                qry += " ClasseLunga || Substr('                                        ', 1, (40 - length(ClasseLunga))) || '..' || Suddivisione1)<='" + VerificaStringa(codiceFinale + opz.ClasseArticoloFinale.ClasseLungaConSuddivisioneQuery) + "'";
                qryPrimiRecord += " ClasseLunga || Substr('                                        ', 1, (40 - length(ClasseLunga))) || '..' || Suddivisione1)<'" + VerificaStringa(codiceIniziale + opz.ClasseArticoloIniziale.ClasseLungaConSuddivisioneQuery) + "'";
            }

            qry += " Order by ";
            qryPrimiRecord += " Order by ";
            // With a book type, rows are sorted first by type, book and date, so the class range
            // applies inside each book and date.
            if (opz.TipoLibroStampa != TipoLibro.nessunLibro)
            {
                qry += " TipoLibro,NumeroLibro,DataMisura, ";
                qryPrimiRecord += " TipoLibro,NumeroLibro,DataMisura, ";
            }

            // Without insertion order the rows are sorted by the active ripartizioni and then
            // class and subdivision; with insertion order they are sorted by NRegistrazione alone.
            if (!opz.StampaInOrdineInserimento)
            {
                foreach (String s in fieldsInOrderBy)
                {
                    qry += s + ",";
                    qryPrimiRecord += s + ",";
                }
                qry += "ClasseLunga,Suddivisione1 ";
                qryPrimiRecord += "ClasseLunga,Suddivisione1 ";
            }
            else
            {
                qry += "NRegistrazione";
                qryPrimiRecord += "NRegistrazione";
            }

            // The preceding rows are filled first, and only when the caller passes a table for
            // them.
            if (rPrimiRecordStampa != null)
            {
                rPrimiRecordStampa.Locale = System.Globalization.CultureInfo.InvariantCulture;
                GetDataAdapterNOTransaction(qryPrimiRecord, rPrimiRecordStampa);
            }

            rStampa.Locale = System.Globalization.CultureInfo.InvariantCulture;
            GetDataAdapterNOTransaction(qry, rStampa);

            // When both tables are filled, the first printed row is compared with the first
            // preceding row on ripartizioni, ClasseLunga and Suddivisione1, and in one branch also
            // on NumeroLibro and DataMisura. If they match, the preceding rows are cleared, so the
            // caller gets no preceding set.
            if (rPrimiRecordStampa != null && rStampa.Rows.Count != 0)
            {
                if (Convert.ToInt32(rStampa.Rows[0]["NumeroLibro"]) == DefinizioneTipoLibro.N_COMPUTO)
                {
                    if (rPrimiRecordStampa.Rows.Count != 0 && String.Compare(rStampa.Rows[0]["Ripartizione1"].ToString().Trim(), rPrimiRecordStampa.Rows[0]["Ripartizione1"].ToString().Trim()) == 0
                    && String.Compare(rStampa.Rows[0]["Ripartizione2"].ToString().Trim(), rPrimiRecordStampa.Rows[0]["Ripartizione2"].ToString().Trim()) == 0
                    && String.Compare(rStampa.Rows[0]["Ripartizione3"].ToString().Trim(), rPrimiRecordStampa.Rows[0]["Ripartizione3"].ToString().Trim()) == 0
                    && String.Compare(rStampa.Rows[0]["ClasseLunga"].ToString(), rPrimiRecordStampa.Rows[0]["ClasseLunga"].ToString()) == 0
                    && Convert.ToInt32(rStampa.Rows[0]["Suddivisione1"]) == Convert.ToInt32(rPrimiRecordStampa.Rows[0]["Suddivisione1"]))
                    {
                        rPrimiRecordStampa.Rows.Clear();
                    }
                }
                else
                {
                    if (rPrimiRecordStampa.Rows.Count != 0 && Convert.ToInt32(rStampa.Rows[0]["NumeroLibro"]) == Convert.ToInt32(rPrimiRecordStampa.Rows[0]["NumeroLibro"]) && Convert.ToDateTime(rStampa.Rows[0]["DataMisura"]) == Convert.ToDateTime(rPrimiRecordStampa.Rows[0]["DataMisura"])
                            && String.Compare(rStampa.Rows[0]["Ripartizione1"].ToString().Trim(), rPrimiRecordStampa.Rows[0]["Ripartizione1"].ToString().Trim()) == 0
                            && String.Compare(rStampa.Rows[0]["Ripartizione2"].ToString().Trim(), rPrimiRecordStampa.Rows[0]["Ripartizione2"].ToString().Trim()) == 0
                            && String.Compare(rStampa.Rows[0]["Ripartizione3"].ToString().Trim(), rPrimiRecordStampa.Rows[0]["Ripartizione3"].ToString().Trim()) == 0
                            && String.Compare(rStampa.Rows[0]["ClasseLunga"].ToString(), rPrimiRecordStampa.Rows[0]["ClasseLunga"].ToString()) == 0
                            && Convert.ToInt32(rStampa.Rows[0]["Suddivisione1"]) == Convert.ToInt32(rPrimiRecordStampa.Rows[0]["Suddivisione1"]))
                    {
                        rPrimiRecordStampa.Rows.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Fills vect with type, book and quantity of every registration of the article in dtQryReg
        /// (class and subdivision) under the given ripartizione codes, across all books. With
        /// detraiVoceAttuale the registration described by dtQryReg is left out.
        /// </summary>
        internal void ElaboraQuantitaTotaliDiscordanze(GestoreDialoghi.Libri.DatiRicercaRegistrazione dtQryReg, DataTable vect, Boolean detraiVoceAttuale)
        {
            // The text ends in "Where" with no condition, so the first condition written below
            // must not start with And; each later one adds " And " only when an earlier one was
            // written.
            String qry = "Select TipoLibro,NumeroLibro,QtaCalcolata From " + NomeTabella + " Where";
            if (!String.IsNullOrEmpty(dtQryReg.CodiceRipartiz1))
            {
                qry += " Ripartizione1='" + VerificaStringa(dtQryReg.CodiceRipartiz1) + "'";
            }
            if (!String.IsNullOrEmpty(dtQryReg.CodiceRipartiz2))
            {
                if (!String.IsNullOrEmpty(dtQryReg.CodiceRipartiz1))
                {
                    qry += " And ";
                }
                qry += " Ripartizione2='" + VerificaStringa(dtQryReg.CodiceRipartiz2) + "'";
            }
            if (!String.IsNullOrEmpty(dtQryReg.CodiceRipartiz3))
            {
                if (!String.IsNullOrEmpty(dtQryReg.CodiceRipartiz1) || !String.IsNullOrEmpty(dtQryReg.CodiceRipartiz2))
                {
                    qry += " And ";
                }
                qry += " Ripartizione3='" + VerificaStringa(dtQryReg.CodiceRipartiz3) + "'";
            }

            // The And before ClasseLunga is needed only when at least one ripartizione condition
            // came before it; otherwise ClasseLunga is the first condition.
            if (!String.IsNullOrEmpty(dtQryReg.CodiceRipartiz1) || !String.IsNullOrEmpty(dtQryReg.CodiceRipartiz2) || !String.IsNullOrEmpty(dtQryReg.CodiceRipartiz3))
            {
                qry += " And ";
            }
            qry += " ClasseLunga='" + VerificaStringa(dtQryReg.Classe.ClasseLunga) + "'";
            qry += " And Suddivisione1=" + dtQryReg.Suddivisione;

            // The excluded registration is matched on its full key inside Not(...): type, book,
            // date (only when a date is set and the book number is not 0), the given codes, class
            // and subdivision.
            if (detraiVoceAttuale)
            {
                qry += " And Not(TipoLibro=" + dtQryReg.TipoLibro;
                qry += " And NumeroLibro=" + dtQryReg.NumeroLibro;
                if (!dtQryReg.Data.IsEmpty() && dtQryReg.NumeroLibro != 0)
                {
                    qry += " And ";
                    qry += " DataMisura='" + dtQryReg.Data.ToStringaAmericanaTrattino + "'";
                }
                if (!String.IsNullOrEmpty(dtQryReg.CodiceRipartiz1))
                {
                    qry += " And ";
                    qry += " Ripartizione1='" + VerificaStringa(dtQryReg.CodiceRipartiz1) + "'";
                }
                if (!String.IsNullOrEmpty(dtQryReg.CodiceRipartiz2))
                {
                    qry += " And ";
                    qry += " Ripartizione2='" + VerificaStringa(dtQryReg.CodiceRipartiz2) + "'";
                }
                if (!String.IsNullOrEmpty(dtQryReg.CodiceRipartiz3))
                {
                    qry += " And ";
                    qry += " Ripartizione3='" + VerificaStringa(dtQryReg.CodiceRipartiz3) + "'";
                }
                qry += " And ClasseLunga='" + VerificaStringa(dtQryReg.Classe.ClasseLunga) + "'";
                qry += " And Suddivisione1=" + dtQryReg.Suddivisione;
                qry += ")";
            }

            qry += " Order By ClasseLunga,Suddivisione1";

            GetDataAdapterNOTransaction(qry, vect);
        }

        
        /// <summary>
        /// Lists the non-frozen registrations of one book type joined to Dt5Cla on class and
        /// subdivision, with the registration's own prices and every price column of the price
        /// list, sorted by class and subdivision. With aggDtg only the type filter applies;
        /// otherwise book, date, codes, class and subdivision filters are added.
        /// </summary>
        internal void ElencoRegistrazioniLibroPerCalcoloImpoTotale(GestoreDialoghi.Libri.DatiRicercaRegistrazione dtQryReg,DataTable vect,Boolean aggDtg)
        {
            String qry;
            int cr;

            qry = "Select cr.TipoLibro,cr.NumeroLibro,cr.DataMisura,cr.ClasseLunga,cr.Suddivisione1,cr.PrezzoVoce,cr.QtaCalcolata,cr.PrzSicurezza,cr.PercManoOpera,cr.PrzManoOpera,cr.Ripartizione1,cr.Ripartizione2,cr.Ripartizione3,cr.SalProvvisorio";
            // Each price-list column number adds five fields; for cr=1 they are PrezzoTot1,
            // PrezzoNetto1, PrezzoSicurezza1, PercManoOpera1 and PrezzoManoOpera1, and the pattern
            // repeats up to NUMEROPREZZI.
            for ( cr = 1; cr <= DefinizioniGenerali.NUMEROPREZZI; cr++ )
            {
                qry += ",dt5.PrezzoTot" + cr.ToString();
                qry += ",dt5.PrezzoNetto" + cr.ToString();
                qry += ",dt5.PrezzoSicurezza" + cr.ToString();

                qry +=",dt5.PercManoOpera"+cr.ToString();
                qry +=",dt5.PrezzoManoOpera"+cr.ToString();
            }
            // Only non-frozen rows are read, and each registration row is joined to the price-list
            // row with the same ClasseLunga and Suddivisione1.
            qry +=" From "+NomeTabella+" cr,Dt5Cla dt5 Where cr.Congelata=0 And ";
            qry +="cr.TipoLibro="+dtQryReg.TipoLibro;
            qry +=" And dt5.ClasseLunga=cr.ClasseLunga And dt5.Suddivisione1=cr.Suddivisione1 ";

            if (!aggDtg)
            {
                // When IsUsingNot is true, the conditions below are wrapped in Not( ... ), so the
                // listing keeps every registration of the type except those matching them.
                if (dtQryReg.IsUsingNot())
                {
                    qry += " And Not("; // Inizio
                }
                if (dtQryReg.NumeroLibro != 0)
                {
                    qry += " cr.NumeroLibro=" + dtQryReg.NumeroLibro;
                }

                // The date is used only together with a non-zero book number; the inner test
                // repeats that condition and always adds the And.
                if (!dtQryReg.Data.IsEmpty() && dtQryReg.NumeroLibro != 0)
                {
                    if (dtQryReg.NumeroLibro != 0)
                    {
                        qry += " And ";
                    }
                    qry += " cr.DataMisura='" + dtQryReg.Data.ToStringaAmericanaTrattino + "'";
                }
                // Each later condition adds " And " only when a condition was already written
                // before it in this group, so the first one written carries no leading And.
                if (!String.IsNullOrEmpty(dtQryReg.CodiceRipartiz1))
                {
                    if (dtQryReg.NumeroLibro != 0)
                    {
                        qry += " And ";
                    }
                    qry += " cr.Ripartizione1='" + VerificaStringa(dtQryReg.CodiceRipartiz1) + "'";
                }
                if (!String.IsNullOrEmpty(dtQryReg.CodiceRipartiz2))
                {
                    if (dtQryReg.NumeroLibro != 0 || !String.IsNullOrEmpty(dtQryReg.CodiceRipartiz1))
                    {
                        qry += " And ";
                    }
                    qry += " cr.Ripartizione2='" + VerificaStringa(dtQryReg.CodiceRipartiz2) + "'";
                }
                if (!String.IsNullOrEmpty(dtQryReg.CodiceRipartiz3))
                {
                    if (dtQryReg.NumeroLibro != 0 || !String.IsNullOrEmpty(dtQryReg.CodiceRipartiz1) || !String.IsNullOrEmpty(dtQryReg.CodiceRipartiz2))
                    {
                        qry += " And ";
                    }
                    qry += " cr.Ripartizione3='" + VerificaStringa(dtQryReg.CodiceRipartiz3) + "'";
                }
                if (!String.IsNullOrEmpty(dtQryReg.Classe.ClasseLunga))
                {
                    if (dtQryReg.NumeroLibro != 0 || !String.IsNullOrEmpty(dtQryReg.CodiceRipartiz1) || !String.IsNullOrEmpty(dtQryReg.CodiceRipartiz2) || !String.IsNullOrEmpty(dtQryReg.CodiceRipartiz3))
                    {
                        qry += " And ";
                    }
                    qry += " cr.ClasseLunga='" + VerificaStringa(dtQryReg.Classe.ClasseLunga) + "'";
                }
                // A zero subdivision adds no filter here, unlike the single-record lookups, where
                // Suddivisione1 is always compared.
                if (dtQryReg.Suddivisione != 0)
                {
                    if (dtQryReg.NumeroLibro != 0 || !String.IsNullOrEmpty(dtQryReg.CodiceRipartiz1) || !String.IsNullOrEmpty(dtQryReg.CodiceRipartiz2) || !String.IsNullOrEmpty(dtQryReg.CodiceRipartiz3) || !String.IsNullOrEmpty(dtQryReg.Classe.ClasseLunga))
                    {
                        qry += " And ";
                    }
                    qry += " cr.Suddivisione1=" + dtQryReg.Suddivisione;
                }
                if (dtQryReg.IsUsingNot())
                {
                    qry += ")"; // Fine
                }
            }
            qry +=" Order By cr.ClasseLunga,cr.Suddivisione1";

            vect.Locale = System.Globalization.CultureInfo.InvariantCulture;
            GetDataAdapterNOTransaction(qry,vect);
        }

        /// <summary>
        /// Returns a condition without the WHERE keyword that identifies one registration, in the
        /// form ScriviRecordUpDate takes as condizione. For the N_COMPUTO book type, date and book
        /// number are left out, so the condition matches the article under those codes in any book
        /// and on any date.
        /// </summary>
        internal String StringaQueryEliminaRegistrazione(DatiFileCreg ptr)
        {
            string qry = "TipoLibro="+ptr.TipoLibro;
            qry +=" And ClasseLunga='"+VerificaStringa(ptr.ClasseLunga)+"'";
            qry +=" And Suddivisione1="+ptr.Suddivisione1;
            if ( ptr.TipoLibro != DefinizioneTipoLibro.N_COMPUTO )
            {
                qry +=" And DataMisura='"+ptr.DataMisura.ToStringaAmericanaTrattino+"'";
                qry +=" And NumeroLibro="+ptr.NumeroLibro;
            }
            // Empty ripartizione codes add no condition, so those levels match any stored code.
            if ( !String.IsNullOrEmpty(ptr.CodiceRipartizione1) )
            {
                qry +=" And Ripartizione1='"+VerificaStringa(ptr.CodiceRipartizione1)+"'";
            }
            if ( !String.IsNullOrEmpty(ptr.CodiceRipartizione2) )
            {
                qry +=" And Ripartizione2='"+VerificaStringa(ptr.CodiceRipartizione2)+"'";
            }
            if ( !String.IsNullOrEmpty(ptr.CodiceRipartizione3) )
            {
                qry +="And Ripartizione3='"+VerificaStringa(ptr.CodiceRipartizione3)+"'";
            }

            return qry;
        }

        /// <summary>
        /// Same condition built from search data: Classe.ClasseLunga, Suddivisione and Data take
        /// the place of the record fields.
        /// </summary>
        internal String StringaQueryEliminaRegistrazione(GestoreDialoghi.Libri.DatiRicercaRegistrazione ptr)
        {
            string qry = "TipoLibro=" + ptr.TipoLibro;
            qry += " And ClasseLunga='" + VerificaStringa(ptr.Classe.ClasseLunga) + "'";
            qry += " And Suddivisione1=" + ptr.Suddivisione;
            if (ptr.TipoLibro != DefinizioneTipoLibro.N_COMPUTO)
            {
                qry += " And DataMisura='" + ptr.Data.ToStringaAmericanaTrattino + "'";
                qry += " And NumeroLibro=" + ptr.NumeroLibro;
            }
            if (!String.IsNullOrEmpty(ptr.CodiceRipartiz1))
            {
                qry += " And Ripartizione1='" + VerificaStringa(ptr.CodiceRipartiz1) + "'";
            }
            if (!String.IsNullOrEmpty(ptr.CodiceRipartiz2))
            {
                qry += " And Ripartizione2='" + VerificaStringa(ptr.CodiceRipartiz2) + "'";
            }
            if (!String.IsNullOrEmpty(ptr.CodiceRipartiz3))
            {
                qry += "And Ripartizione3='" + VerificaStringa(ptr.CodiceRipartiz3) + "'";
            }
            return qry;
        }

        /// <summary>
        /// Like ElencoRegistrazioniLibroPerCalcoloImpoTotale but with a single price-list column,
        /// chosen by ColonnaPrezzi, without the Congelata filter and without class or subdivision
        /// conditions. The result is sorted by book and date.
        /// </summary>
        internal void ElencoRegistrazioniLibroPerCalcoloImpoTotaleFattureRiserve(GestoreDialoghi.Libri.DatiRicercaRegistrazione dtQryReg,DataTable vect,Boolean aggDtg)
        {
            String qry;

            // The column number becomes the suffix of the five price fields; ColonnaPrezzi 2
            // selects PrezzoTot2, PrezzoNetto2, PrezzoSicurezza2, PercManoOpera2 and
            // PrezzoManoOpera2.
            String n = dtQryReg.ColonnaPrezzi.ToString();

            qry = "Select cr.TipoLibro,cr.NumeroLibro,cr.DataMisura,cr.ClasseLunga,cr.Suddivisione1,cr.PrezzoVoce,cr.QtaCalcolata,cr.PrzSicurezza,cr.PercManoOpera,cr.PrzManoOpera,cr.Ripartizione1,cr.Ripartizione2,cr.Ripartizione3";
            qry += ",dt5.PrezzoTot"+n;
            qry += ",dt5.PrezzoNetto"+n;
            qry +=",dt5.PrezzoSicurezza"+n;
            qry +=",dt5.PercManoOpera"+n;
            qry +=",dt5.PrezzoManoOpera"+n;
            qry +=" From "+NomeTabella+" cr,Dt5Cla dt5 Where ";
            qry +="cr.TipoLibro="+dtQryReg.TipoLibro;
            qry +=" ";

            if (!aggDtg)
            {
                // As in the general version, IsUsingNot wraps the book, date and code conditions
                // in Not( ... ), and each condition after the first written one is joined with
                // And.
                if (dtQryReg.IsUsingNot())
                {
                    qry += " And Not("; // Inizio
                }
                if (dtQryReg.NumeroLibro != 0)
                {
                    qry += " cr.NumeroLibro=" + dtQryReg.NumeroLibro;
                }

                if (!dtQryReg.Data.IsEmpty() && dtQryReg.NumeroLibro != 0)
                {
                    if (dtQryReg.NumeroLibro != 0)
                    {
                        qry += " And ";
                    }
                    qry += " cr.DataMisura='" + dtQryReg.Data.ToStringaAmericanaTrattino + "'";
                }
                if (!String.IsNullOrEmpty(dtQryReg.CodiceRipartiz1))
                {
                    if (dtQryReg.NumeroLibro != 0)
                    {
                        qry += " And ";
                    }
                    qry += " cr.Ripartizione1='" + VerificaStringa(dtQryReg.CodiceRipartiz1) + "'";
                }
                if (!String.IsNullOrEmpty(dtQryReg.CodiceRipartiz2))
                {
                    if (dtQryReg.NumeroLibro != 0 || !String.IsNullOrEmpty(dtQryReg.CodiceRipartiz1))
                    {
                        qry += " And ";
                    }
                    qry += " cr.Ripartizione2='" + VerificaStringa(dtQryReg.CodiceRipartiz2) + "'";
                }
                if (!String.IsNullOrEmpty(dtQryReg.CodiceRipartiz3))
                {
                    if (dtQryReg.NumeroLibro != 0 || !String.IsNullOrEmpty(dtQryReg.CodiceRipartiz1) || !String.IsNullOrEmpty(dtQryReg.CodiceRipartiz2))
                    {
                        qry += " And ";
                    }
                    qry += " cr.Ripartizione3='" + VerificaStringa(dtQryReg.CodiceRipartiz3) + "'";
                }
                if (dtQryReg.IsUsingNot())
                {
                    qry += ")"; // Fine
                }
            } // if (!aggDtg)
            qry +=" Order By cr.NumeroLibro,cr.DataMisura";

            vect.Locale = System.Globalization.CultureInfo.InvariantCulture;
            GetDataAdapterNOTransaction(qry,vect);
        }

        /// <summary>
        /// Fills vect with type, book and quantity of the rows whose ClasseLunga is empty under the
        /// given ripartizione codes, sorted by type, book and date. With detraiVoceAttuale the
        /// registration described by dtQryReg is left out through a Not(...) on its type, book,
        /// date and codes.
        /// </summary>
        internal void ElaboraQuantitaTotaliDiscordanzeFattureRiserve(GestoreDialoghi.Libri.DatiRicercaRegistrazione dtQryReg,DataTable vect,Boolean detraiVoceAttuale)
        {
            // Because the base query already has one condition, each later condition can start
            // with " And " without checking what came before.
            String qry = "Select TipoLibro,NumeroLibro,QtaCalcolata From " + NomeTabella + " Where ClasseLunga=''";
            if ( !String.IsNullOrEmpty(dtQryReg.CodiceRipartiz1) )
            {
                qry +=" And ";
                qry +=" Ripartizione1='"+VerificaStringa(dtQryReg.CodiceRipartiz1)+"'";
            }
            if ( !String.IsNullOrEmpty(dtQryReg.CodiceRipartiz2) )
            {
                qry +=" And ";
                qry +=" Ripartizione2='"+VerificaStringa(dtQryReg.CodiceRipartiz2)+"'";
            }
            if ( !String.IsNullOrEmpty(dtQryReg.CodiceRipartiz3) )
            {
                qry +=" And ";
                qry +=" Ripartizione3='"+VerificaStringa(dtQryReg.CodiceRipartiz3)+"'";
            }
            if ( detraiVoceAttuale )
            {
                qry +=" And Not(TipoLibro="+dtQryReg.TipoLibro;
                qry +=" And NumeroLibro="+dtQryReg.NumeroLibro;
                if ( !dtQryReg.Data.IsEmpty() && dtQryReg.NumeroLibro != 0 )
                {
                    qry +=" And ";
                    qry +=" DataMisura='"+dtQryReg.Data.ToStringaAmericanaTrattino+"'";
                }
                if ( !String.IsNullOrEmpty(dtQryReg.CodiceRipartiz1) )
                {
                    qry +=" And ";
                    qry +=" Ripartizione1='"+VerificaStringa(dtQryReg.CodiceRipartiz1)+"'";
                }
                if ( !String.IsNullOrEmpty(dtQryReg.CodiceRipartiz2) )
                {
                    qry +=" And ";
                    qry +=" Ripartizione2='"+VerificaStringa(dtQryReg.CodiceRipartiz2)+"'";
                }
                if ( !String.IsNullOrEmpty(dtQryReg.CodiceRipartiz3) )
                {
                    qry +=" And ";
                    qry +=" Ripartizione3='"+VerificaStringa(dtQryReg.CodiceRipartiz3)+"'";
                }
                qry+=")";
            }
            qry +=" Order By TipoLibro,NumeroLibro,DataMisura";

            vect.Locale = System.Globalization.CultureInfo.InvariantCulture;
            GetDataAdapterNOTransaction(qry,vect);
        }

        /// <summary>
        /// Moves every registration from one article class to another: both short class texts are
        /// expanded through ClasseArticolo.Assign, and the stored long and short forms are replaced
        /// together so the two columns stay paired.
        /// </summary>
        internal void CambiaClasseArticolo(String clsCorta, String newClsCorta)
        {
            ClasseArticolo cls = new ClasseArticolo();
            ClasseArticolo newCls = new ClasseArticolo();

            cls.Assign(clsCorta);
            newCls.Assign(newClsCorta);

            String stringa = "UPDATE ";
            stringa += NomeTabella;
            stringa += " Set ClasseLunga='";
            stringa += VerificaStringa(newCls.ClasseLunga);
            stringa += "', ClasseBreve='";
            stringa += VerificaStringa(newCls.ClasseCorta);
            stringa += "' ";
            // Rows are chosen by the old long form, so every subdivision of the class moves; the
            // result of EseguiSQL is not returned to the caller.
            stringa += " WHERE ClasseLunga='" + VerificaStringa(cls.ClasseLunga) + "' ";

            EseguiSQL(stringa);
        }

        /// <summary>
        /// An article counts as deletable when no registration uses it with subdivision 0; the
        /// check goes through IsPossibileDeleteSuddivisione.
        /// </summary>
        internal Boolean IsPossibileDeleteArticolo(String clsCorta)
        {
            return IsPossibileDeleteSuddivisione(clsCorta,0);
        }

        /// <summary>
        /// Returns false as soon as any registration has this short class and subdivision number,
        /// and true when none does; the match is on ClasseBreve, not ClasseLunga.
        /// </summary>
        internal Boolean IsPossibileDeleteSuddivisione(String clsCorta,int nSuddSelez)
        {
            Boolean ret = true;

            String stringa = "Select * From " + NomeTabella + " Where ClasseBreve='" + VerificaStringa(clsCorta) + "' And Suddivisione1=" + nSuddSelez;

            DataTable vect = new DataTable();
            vect.Locale = System.Globalization.CultureInfo.InvariantCulture;
            GetDataAdapterNOTransaction(stringa, vect);

            if (vect.Rows.Count != 0)
            {
                ret = false;
            }
            vect.Dispose();

            return ret;
        }

        /// <summary>
        /// Fills table with each distinct DataMisura of one book. Unlike
        /// GetDataAdapterNOTransaction, it opens the connection itself, registers a transaction
        /// through AddTransazione and fills through adapter slot 0.
        /// </summary>
        internal void ElencoDateMisureInserite(DataTable table, int tLibro,int nLibro)
        {
            String qry = "Select DISTINCT DATAMISURA From " + NomeTabella + " Where TIPOLIBRO=" + tLibro + " And NUMEROLIBRO=" + nLibro;

            table.Locale = System.Globalization.CultureInfo.InvariantCulture;

            PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            AddTransazione( PtrConnessioneSQLiteNet4CSharp.StartTransazione() );

            AddSQLiteDataAdapter(0, qry);
             VectDataAdapter[0].Fill(table);

            // The connection is closed through VerifyClose before the adapter in slot 0 is
            // disposed together with its transaction.
            PtrConnessioneSQLiteNet4CSharp.VerifyClose();

            DisposeDataAdapter(0,true);
        }

        /// <summary>
        /// Finds the highest book number of a type and the latest measurement date in that book. nl
        /// is 0 and dt stays empty when tipoLibro is not positive or no row of that type exists.
        /// </summary>
        public void NumeroUltimoLibroData(int tipoLibro, out int nl,TsCsDate dt)
        {
            string qry;

            // Both outputs are reset first, so an early return path or an empty result leaves a
            // zero book number and an empty date.
            dt.MakeZero();

            nl = 0;
            if (tipoLibro > 0)
            {
                qry = "Select NumeroLibro,DataMisura From " + NomeTabella + " Where TipoLibro=" + tipoLibro + " Order By NumeroLibro Desc Limit 1";
                PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
                SQLiteTransaction transaz = PtrConnessioneSQLiteNet4CSharp.StartTransazione();

                SQLiteCommand cmd = new SQLiteCommand(qry, PtrConnessioneSQLiteNet4CSharp.PtrConnessione, transaz);
                SQLiteDataReader rdr =  cmd.ExecuteReader();
                // Only the first row of the descending sort is read, which is the highest
                // NumeroLibro for that type.
                if (rdr.Read() )
                {
                    nl = rdr.GetInt32(0);
                }
                cmd.Dispose();
                transaz.Dispose();
                rdr.Dispose();
                
                transaz=null;
                rdr=null;

                // The date query runs only when a book was found; within that book, the first row
                // of the descending DataMisura sort holds the latest date.
                if (nl != 0)
                {
                    qry = "Select DataMisura,NumeroLibro From " + NomeTabella + " Where TipoLibro=" + tipoLibro + " And NumeroLibro=" + nl + " Order By DataMisura Desc Limit 1";
                    transaz = PtrConnessioneSQLiteNet4CSharp.StartTransazione();

                    cmd = new SQLiteCommand(qry, PtrConnessioneSQLiteNet4CSharp.PtrConnessione, transaz);
                    rdr = cmd.ExecuteReader();
                    // A NULL date leaves dt empty; otherwise the date is passed to Set as
                    // short-date text in the current culture.
                    if (rdr.Read() && !rdr.IsDBNull(0) )
                    {
                        dt.Set(rdr.GetDateTime(0).ToShortDateString());
                    }
                    cmd.Dispose();
                    transaz.Dispose();
                    rdr.Dispose();
                    transaz=null;
                    rdr=null;
                }

                // The connection is closed once, after both queries, so it stays open between
                // them.
                PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            }
        } // NumeroUltimoLibroData

        /// <summary>
        /// Returns in dt the latest measurement date of one book; dt stays empty when tipoLibro is
        /// not positive, nl is 0, no row exists or the date is NULL.
        /// </summary>
        public void UltimoDataLibro(int tipoLibro,int nl, TsCsDate dt)
        {
            string qry;

            dt.MakeZero();
            
            if ( tipoLibro>0 && nl!=0 )
            {
                // Ricerco la data dell'ultima registrazione del libro selezionato
               qry =  "Select DataMisura,NumeroLibro From "+NomeTabella+" Where TipoLibro="+tipoLibro+" And NumeroLibro="+nl+" Order By DataMisura Desc Limit 1";
               PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
               SQLiteTransaction transaz = PtrConnessioneSQLiteNet4CSharp.StartTransazione();

               SQLiteCommand cmd = new SQLiteCommand(qry, PtrConnessioneSQLiteNet4CSharp.PtrConnessione, transaz);
               SQLiteDataReader rdr = cmd.ExecuteReader();
               if ( rdr.Read() &&  !rdr.IsDBNull(0))
               {
                   dt.Set(rdr.GetDateTime(0).ToShortDateString());
               }
                cmd.Dispose();
                transaz.Dispose();
                rdr.Dispose();
                
                transaz = null;
                rdr=null;

                PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            }
        }

        /// <summary>
        /// Finds the NRegistrazione of one registration from its key parts and returns it through
        /// nReg. The filters follow LeggiRecord: the book number is always compared, empty codes
        /// are skipped and the date is skipped for N_COMPUTO or an empty date.
        /// </summary>
        public void RicavaNumeroRegistrazione(int tLibro, int nLibro, TsCsDate dt, String clsLunga, int nSudd,String cRipa1,String cRipa2,String cRipa3, out int nReg)
        {
            String qry = "Select NRegistrazione From "+ NomeTabella  + " Where ";
            qry += "TipoLibro=" + tLibro;
            qry += " And NumeroLibro=" + ((nLibro != 0) ? nLibro.ToString() : "0");

            if (!String.IsNullOrEmpty(cRipa1))
            {
                qry += " And Ripartizione1='" + VerificaStringa(cRipa1) + "'";
            }
            if (!String.IsNullOrEmpty(cRipa2))
            {
                qry += " And Ripartizione2='" + VerificaStringa(cRipa2) + "'";
            }
            if (!String.IsNullOrEmpty(cRipa3))
            {
                qry += " And Ripartizione3='" + VerificaStringa(cRipa3) + "'";
            }

            if (tLibro != DefinizioneTipoLibro.N_COMPUTO && !dt.IsEmpty() )
            {
                qry += " And DataMisura='" + dt.ToStringaAmericanaTrattino + "'";
            }
            qry += " And ClasseLunga='" + VerificaStringa(clsLunga) + "' And Suddivisione1=" + nSudd;
            // -1 is the result when no row matches, so callers can tell a missing registration
            // from any stored number.
            nReg = -1;

            PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
            // The command and reader use slot 0 of the base-class arrays; DisposeQuery(0) releases
            // them after the connection is closed.
            AddCommand(0, qry);
            AddSQLiteDataReader(0);
            if (VectSQLiteDataReader[0].Read())
            {
                nReg = VectSQLiteDataReader[0].GetInt32(0);
            }
            PtrConnessioneSQLiteNet4CSharp.VerifyClose();

            DisposeQuery(0);
        }

        /// <summary>
        /// Runs the default full-table query and reports whether it returned any row.
        /// </summary>
        internal Boolean IsExistRegistrazioni()
        {
            DataTable rtable = new DataTable();
            rtable.Locale = System.Globalization.CultureInfo.InvariantCulture;
            GetDataAdapterNOTransaction(StringaQueryDefault, rtable);

            Boolean ret;
            ret=( rtable.Rows.Count != 0 ) ? true : false;

            rtable.Dispose();
            return ret;
        }

        /// <summary>
        /// Checks whether a registration exists for the given key. Unlike LeggiRecord, a book
        /// number of 0 adds no book filter here, so it matches rows in any book of the type.
        /// </summary>
        internal Boolean IsExistRegistrazione(GestoreDialoghi.Libri.DatiRicercaRegistrazione qryReg)
        {
            String qry;
            qry = "Select * From " + NomeTabella + " Where TipoLibro=" + qryReg.TipoLibro;
            if (qryReg.NumeroLibro != 0)
            {
                qry += " And NumeroLibro=" + qryReg.NumeroLibro + " ";
            }

            if (qryReg.TipoLibro != DefinizioneTipoLibro.N_COMPUTO)
            {
                if ( !qryReg.Data.IsEmpty())
                {
                    qry += " And DataMisura='" + qryReg.Data.ToStringaAmericanaTrattino + "'";
                }
            }

            // Codes are trimmed before the emptiness test, so a code of only spaces adds no filter
            // here, while the other lookups would filter on it.
            if (!String.IsNullOrEmpty(qryReg.CodiceRipartiz1.Trim()))
            {
                qry += " And Ripartizione1='" + VerificaStringa(qryReg.CodiceRipartiz1) + "'";
            }
            if (!String.IsNullOrEmpty(qryReg.CodiceRipartiz2.Trim()))
            {
                qry += " And Ripartizione2='" + VerificaStringa(qryReg.CodiceRipartiz2) + "'";
            }
            if (!String.IsNullOrEmpty(qryReg.CodiceRipartiz3.Trim()))
            {
                qry += " And Ripartizione3='" + VerificaStringa(qryReg.CodiceRipartiz3) + "'";
            }

            qry +=" And ClasseLunga='" + VerificaStringa(qryReg.Classe.ClasseLunga) + "' And Suddivisione1=" + qryReg.Suddivisione;

            DataTable vect = new DataTable();
            vect.Locale = System.Globalization.CultureInfo.InvariantCulture;
            GetDataAdapterNOTransaction(qry, vect);

            Boolean ret= (vect.Rows.Count != 0) ? true : false;

            vect.Dispose();
            vect = null;

            return ret;
        }

        /// <summary>
        /// Moves the registrations that match the key in origine to the key in nuovo with one
        /// UPDATE. Type, book, class and subdivision are always overwritten; a ripartizione code is
        /// changed only when nuovo supplies one.
        /// </summary>
        public void CambiaDatiGeneraliRegistrazione(GestoreDialoghi.Libri.DatiRicercaRegistrazione origine, GestoreDialoghi.Libri.DatiRicercaRegistrazione nuovo)
        {
            String qry = "UPDATE ";
            qry += NomeTabella;
            qry += " Set TipoLibro=" + nuovo.TipoLibro;
            qry += ", NumeroLibro=" + nuovo.NumeroLibro;

            if (!String.IsNullOrEmpty(nuovo.CodiceRipartiz1))
            {
                qry += ", Ripartizione1='" + VerificaStringa(nuovo.CodiceRipartiz1) + "'";
            }
            if (!String.IsNullOrEmpty(nuovo.CodiceRipartiz2))
            {
                qry += ", Ripartizione2='" + VerificaStringa(nuovo.CodiceRipartiz2) + "'";
            }
            if (!String.IsNullOrEmpty(nuovo.CodiceRipartiz3))
            {
                qry += ", Ripartizione3='" + VerificaStringa(nuovo.CodiceRipartiz3) + "'";
            }

            // When the new book type is N_COMPUTO or the new date is empty, DataMisura is set to
            // NULL, so the moved rows carry no date.
            if (nuovo.TipoLibro != DefinizioneTipoLibro.N_COMPUTO && !nuovo.Data.IsEmpty())
            {
                qry += ", DataMisura='" + nuovo.Data.ToStringaAmericanaTrattino + "'";
            }
            else
            {
                qry += ", DataMisura=NULL";
            }

            qry += ", ClasseLunga='" + VerificaStringa(nuovo.Classe.ClasseLunga) + "', ClasseBreve='" + VerificaStringa(nuovo.Classe.ClasseCorta) + "' ";
            qry += ", Suddivisione1=" + nuovo.Suddivisione;

            // The WHERE part follows the same rules as the lookups: origine's book number is
            // always compared, empty codes are skipped and the date is skipped for N_COMPUTO or an
            // empty date.
            qry += " WHERE TipoLibro=" + origine.TipoLibro + " And NumeroLibro=" + origine.NumeroLibro;
            if (!String.IsNullOrEmpty(origine.CodiceRipartiz1))
            {
                qry += " And Ripartizione1='" + VerificaStringa(origine.CodiceRipartiz1) + "'";
            }
            if (!String.IsNullOrEmpty(origine.CodiceRipartiz2))
            {
                qry += " And Ripartizione2='" + VerificaStringa(origine.CodiceRipartiz2) + "'";
            }
            if (!String.IsNullOrEmpty(origine.CodiceRipartiz3))
            {
                qry += " And Ripartizione3='" + VerificaStringa(origine.CodiceRipartiz3) + "'";
            }
            
            if (origine.TipoLibro != DefinizioneTipoLibro.N_COMPUTO && !origine.Data.IsEmpty())
            {
                qry += " And DataMisura='" + origine.Data.ToStringaAmericanaTrattino + "'";
            }
            qry += " And ClasseLunga='" + VerificaStringa(origine.Classe.ClasseLunga) + "' And Suddivisione1="+origine.Suddivisione;

            EseguiSQL(qry);
        }

        /// <summary>
        /// Copies the total, safety, labour percentage and labour prices of prz, plus the auction
        /// rise or discount percentage, into the registrations matching the key in dtQryReg.
        /// </summary>
        public void AggiornaPrezzoUnitario(PrezzoArticolo prz, GestoreDialoghi.Libri.DatiRicercaRegistrazione dtQryReg, double percAuRibAsta)
        {
            String qry = "UPDATE ";
            qry += NomeTabella;
            qry += " Set PrezzoVoce=" + FloatToStringa(prz.PrezzoTotale);
            qry += ", PrzSicurezza=" + FloatToStringa(prz.PrezzoSicurezza);
            qry += ", PercManoOpera=" + FloatToStringa(prz.PercentualeManoOpera);
            qry += ", PrzManoOpera=" + FloatToStringa(prz.PrezzoManoOpera);

            qry += ", AuRibVoce=" + FloatToStringa(percAuRibAsta);
            qry += " WHERE TipoLibro=" + dtQryReg.TipoLibro + " And NumeroLibro=" + dtQryReg.NumeroLibro;
            if (!String.IsNullOrEmpty(dtQryReg.CodiceRipartiz1))
            {
                qry += " And Ripartizione1='" + VerificaStringa(dtQryReg.CodiceRipartiz1) + "'";
            }
            if (!String.IsNullOrEmpty(dtQryReg.CodiceRipartiz2))
            {
                qry += " And Ripartizione2='" + VerificaStringa(dtQryReg.CodiceRipartiz2) + "'";
            }
            if (!String.IsNullOrEmpty(dtQryReg.CodiceRipartiz3))
            {
                qry += " And Ripartizione3='" + VerificaStringa(dtQryReg.CodiceRipartiz3) + "'";
            }

            // The date is filtered whenever one is set, without the N_COMPUTO exception used by
            // the lookups.
            if (!dtQryReg.Data.IsEmpty())
            {
                qry += " And DataMisura='" + dtQryReg.Data.ToStringaAmericanaTrattino + "'";
            }
            qry += " And ClasseLunga='" + VerificaStringa(dtQryReg.Classe.ClasseLunga) + "' And Suddivisione1=" + dtQryReg.Suddivisione;
            
            EseguiSQL(qry);
        }

        /// <summary>
        /// Updates the four price columns in every registration of the given class and subdivision,
        /// in every book and type, leaving AuRibVoce as it is.
        /// </summary>
        public void AggiornaPrezzoUnitario(PrezzoArticolo prz, String clsLunga,int sudd)
        {
            String qry = "UPDATE ";
            qry += NomeTabella;
            qry += " Set PrezzoVoce=" + FloatToStringa(prz.PrezzoTotale);
            qry += ", PrzSicurezza=" + FloatToStringa(prz.PrezzoSicurezza);
            qry += ", PercManoOpera=" + FloatToStringa(prz.PercentualeManoOpera);
            qry += ", PrzManoOpera=" + FloatToStringa(prz.PrezzoManoOpera);

            qry += " WHERE ";
            qry += " ClasseLunga='" + VerificaStringa(clsLunga) + "' And Suddivisione1=" + sudd.ToString();

            EseguiSQL(qry);
        }

        /// <summary>
        /// Clears ripartizione codes in every row: nLiv 0 clears levels 1, 2 and 3; nLiv 1 clears
        /// levels 2 and 3; any other value clears only level 3. The rows are changed in memory, the
        /// table is emptied through Delete, and each row is written back.
        /// </summary>
        internal void AzzeraCodiciRipartizioni(int nLiv)
        {
            DataTable vect = new DataTable();
            vect.Locale = System.Globalization.CultureInfo.InvariantCulture;
            GetDataAdapterNOTransaction(StringaQueryDefault, vect);

            // Modifico il vettore
            foreach (DataRow row in vect.Rows)
            {
                // For example, with nLiv 1 a row with codes A, B, C is written back with codes A,
                // empty, empty.
                if (nLiv == 0)
                {
                    row["Ripartizione1"] = "";
                }
                if (nLiv == 1 || nLiv == 0)
                {
                    row["Ripartizione2"] = "";
                }
                row["Ripartizione3"] = "";
            }

            // Cancello tutto il record
            Delete("");

            // Riscrivo tutto il record
            foreach ( DataRow row in vect.Rows)
            {
                // The rows live only in vect between Delete and these inserts, so they must be
                // loaded before Delete runs; each goes back through ScriviRecordAppend(DataRow),
                // which keeps NULL dates as NULL.
                ScriviRecordAppend(row);
            }

           vect.Dispose();
           vect = null;
        }

        /// <summary>
        /// Returns the latest DataRegistro among non-frozen rows whose type is not 0, or an empty
        /// date when none has a register date.
        /// </summary>
        internal TsCsDate DataUltimaRegistrazioneContabilita()
        {
            TsCsDate dt = new TsCsDate();

            String qry = "Select * From " + NomeTabella + " Where TipoLibro<>0 And Congelata=0 And DataRegistro Is Not NULL Order by DataRegistro";
            DataTable vect = new DataTable();
            vect.Locale = System.Globalization.CultureInfo.InvariantCulture;
            GetDataAdapterNOTransaction(qry, vect);
            if (vect.Rows.Count != 0)
            {
                // The query sorts dates in ascending order, so the last row holds the latest date.
                dt.Set(Convert.ToDateTime(vect.Rows[vect.Rows.Count - 1]["DataRegistro"]));
            }
            vect.Dispose();
            vect = null;

            return dt;
        }

        /// <summary>
        /// Lists non-frozen rows whose type is not 0 and whose SAL number is above
        /// NumeroSalProvvisori and up to NumeroSal. With 2 and 5 the rows of SAL 3, 4 and 5 are
        /// kept. They are sorted by type, ripartizioni and article, then SAL and dates.
        /// </summary>
        internal void ElencoRegistrazioniDaStampareSOMRipartizioni(DatiOpzioniStampa opz, DataTable rStampa)
        {
            String qry = "Select * From " + NomeTabella + " Where TipoLibro<>0 And Congelata=0 And NumeroSal>" + opz.NumeroSalProvvisori + " And NumeroSal<=" + opz.NumeroSal + " ";
            qry += " Order by TipoLibro,Ripartizione1,Ripartizione2,Ripartizione3,ClasseLunga,Suddivisione1,NumeroSal,DataRegistro,DataMisura";

            rStampa.Locale = System.Globalization.CultureInfo.InvariantCulture;
            GetDataAdapterNOTransaction(qry, rStampa);
        }

        /// <summary>
        /// Lists the registrations whose type is not 0, joined to Dt5Des on class and subdivision
        /// for the description, with their current AuRibVoce, sorted by type, ripartizioni and
        /// article.
        /// </summary>
        internal void ElencoRegistrazioniPerAumentoRibassoAsta(DataTable rQuery)
        {
            String qry = "Select cr.TipoLibro,cr.NRegistrazione,cr.CLASSEBREVE,";
            qry += "des.DESCRIZIONEQRY";
            qry += ", cr.SUDDIVISIONE1,cr.RIPARTIZIONE1,cr.RIPARTIZIONE2,cr.RIPARTIZIONE3,cr.AuRibVoce";
            qry += " From " + NomeTabella + " cr,Dt5Des des Where cr.TIPOLIBRO<>0 And des.CLASSELUNGA=cr.CLASSELUNGA And des.SUDDIVISIONE1=cr.SUDDIVISIONE1 ";

            qry += " Order By cr.TipoLibro,cr.Ripartizione1,cr.Ripartizione2,cr.Ripartizione3,cr.ClasseLunga,cr.Suddivisione1 ";

            rQuery.Locale = System.Globalization.CultureInfo.InvariantCulture;
            GetDataAdapterNOTransaction(qry, rQuery);
        }

        /// <summary>
        /// Fills rStampa with non-frozen registrations whose type is not 0 and whose register date
        /// lies between the start and end dates of opz. When a table is given, rPrimiRecordStampa
        /// is filled with those before the start date. With perStampaSOM both queries drop the date
        /// limits.
        /// </summary>
        internal void ElencoRegistrazioniDaStampareRC(DatiOpzioniStampa opz, DataTable rStampa,DataTable rPrimiRecordStampa,Boolean perStampaSOM = false)
        {
            String qry, qryPrimiRecord;
            List<String> fieldsInWhere = new List<String>();
            List<String> fieldsInOrderBy = new List<String>();

            if (!perStampaSOM)
            {
                qry = "Select * From " + NomeTabella + " Where TipoLibro<>0 And Congelata=0 And DataRegistro>='" + opz.DataIniziale.ToStringaAmericanaTrattino + "' And DataRegistro<='" + opz.DataFinale.ToStringaAmericanaTrattino + "' ";
                qryPrimiRecord = "Select * From " + NomeTabella + " Where TipoLibro<>0 And Congelata=0 And DataRegistro<'" + opz.DataIniziale.ToStringaAmericanaTrattino + "' ";
            }
            else
            {
                qry = "Select * From " + NomeTabella + " Where TipoLibro<>0 And Congelata=0 ";
                qryPrimiRecord = "Select * From " + NomeTabella + " Where TipoLibro<>0 And Congelata=0 ";
            }
            
            // Both queries use the same sort, so the first row of each can be compared directly
            // below.
            qry += " Order by NumeroSal,TipoLibro,NumeroLibro,Ripartizione1,Ripartizione2,Ripartizione3,DataRegistro,DataMisura,ClasseLunga,Suddivisione1";
            qryPrimiRecord += " Order by NumeroSal,TipoLibro,NumeroLibro,Ripartizione1,Ripartizione2,Ripartizione3,DataRegistro,DataMisura,ClasseLunga,Suddivisione1";
            
            if ( rPrimiRecordStampa != null )
            {
                rPrimiRecordStampa.Locale = System.Globalization.CultureInfo.InvariantCulture;
                GetDataAdapterNOTransaction(qryPrimiRecord, rPrimiRecordStampa);
            }

            rStampa.Locale = System.Globalization.CultureInfo.InvariantCulture;
            GetDataAdapterNOTransaction(qry, rStampa);

            // When both tables have rows and the first rows agree on SAL, type, book, both dates,
            // ripartizioni, class and subdivision, the preceding rows are cleared.
            if ( rPrimiRecordStampa != null && rPrimiRecordStampa.Rows.Count != 0 && rStampa.Rows.Count != 0 )
            {
                if (Convert.ToInt32(rStampa.Rows[0]["NumeroLibro"]) == Convert.ToInt32(rPrimiRecordStampa.Rows[0]["NumeroLibro"])
                && Convert.ToInt32(rStampa.Rows[0]["TipoLibro"]) == Convert.ToInt32(rPrimiRecordStampa.Rows[0]["TipoLibro"])
                && Convert.ToInt32(rStampa.Rows[0]["NumeroSal"]) == Convert.ToInt32(rPrimiRecordStampa.Rows[0]["NumeroSal"])
                && Convert.ToDateTime(rStampa.Rows[0]["DataRegistro"]) == Convert.ToDateTime(rPrimiRecordStampa.Rows[0]["DataRegistro"])
                && Convert.ToDateTime(rStampa.Rows[0]["DataMisura"]) == Convert.ToDateTime(rPrimiRecordStampa.Rows[0]["DataMisura"])
                && String.Compare(rStampa.Rows[0]["Ripartizione1"].ToString(),rPrimiRecordStampa.Rows[0]["Ripartizione1"].ToString()) == 0
                && String.Compare(rStampa.Rows[0]["Ripartizione2"].ToString(),rPrimiRecordStampa.Rows[0]["Ripartizione2"].ToString()) == 0
                && String.Compare(rStampa.Rows[0]["Ripartizione3"].ToString(),rPrimiRecordStampa.Rows[0]["Ripartizione3"].ToString()) == 0
                && String.Compare(rStampa.Rows[0]["ClasseLunga"].ToString(),rPrimiRecordStampa.Rows[0]["ClasseLunga"].ToString()) == 0
                && Convert.ToInt32(rStampa.Rows[0]["Suddivisione1"]) == Convert.ToInt32(rPrimiRecordStampa.Rows[0]["Suddivisione1"]) )
                {
                    rPrimiRecordStampa.Rows.Clear();
                }
            }
        }

        /// <summary>
        /// Same SAL range as the SOM lists, sorted by type, ripartizioni, class and subdivision.
        /// </summary>
        internal void ElencoRegistrazioniDaStampareSAL(DatiOpzioniStampa opz, DataTable rStampa)
        {
            String qry = "Select * From " + NomeTabella + " Where TipoLibro<>0 And Congelata=0 And NumeroSal>" + opz.NumeroSalProvvisori + " And NumeroSal<=" + opz.NumeroSal + " ";
            qry += " Order by TipoLibro,Ripartizione1,Ripartizione2,Ripartizione3,ClasseLunga,Suddivisione1";

            rStampa.Locale = System.Globalization.CultureInfo.InvariantCulture;
            GetDataAdapterNOTransaction(qry, rStampa);
        }

        /// <summary>
        /// Same SAL range, sorted first by type and article, then by SAL, ripartizioni and dates.
        /// </summary>
        internal void ElencoRegistrazioniDaStampareSOM(DatiOpzioniStampa opz, DataTable rStampa)
        {
            String qry = "Select * From " + NomeTabella + " Where TipoLibro<>0 And Congelata=0 And NumeroSal>" + opz.NumeroSalProvvisori + " And NumeroSal<=" + opz.NumeroSal + " ";
            qry += " Order by TipoLibro,ClasseLunga,Suddivisione1,NumeroSal,Ripartizione1,Ripartizione2,Ripartizione3,DataRegistro,DataMisura";
            
            rStampa.Locale = System.Globalization.CultureInfo.InvariantCulture;
            GetDataAdapterNOTransaction(qry, rStampa);
        }

        /// <summary>
        /// Returns the highest NumeroLibro stored for book type tl, or 0 when the type has no rows.
        /// </summary>
        internal int NumeroUltimoLibro(int tl)
        {
            String s;
            DataTable vect = new DataTable();
            int ret = 0;

            s = "Select NumeroLibro from " + NomeTabella;
            s += " Where TipoLibro=";
            s += tl;
            s += " Order by NumeroLibro Desc Limit 1";

            vect.Locale = System.Globalization.CultureInfo.InvariantCulture;
            GetDataAdapterNOTransaction(s, vect);

            if (vect.Rows.Count != 0)
            {
                ret = Convert.ToInt32(vect.Rows[0]["NumeroLibro"]);
            }

            vect.Dispose();
            vect = null;

            return ret;
        }

        /// <summary>
        /// Returns the query text used when ripartizione codes are edited. With tl of -1 only
        /// non-frozen rows of any type are read; with a type and no frozen rows, that type's
        /// non-frozen rows; with a type and vociCongelate, every row of the type. The remaining
        /// combination, tl of -1 with vociCongelate true, matches no branch and returns an empty
        /// string.
        /// </summary>
        internal String QueryModificaCodiciRipartizioni(int tl=-1,Boolean vociCongelate=false)
        {
            String qry="";

            if (tl==-1 && !vociCongelate )
            {
                qry = "Select * from " + NomeTabella + " Where Congelata=0 Order By TipoLibro,NumeroLibro,Ripartizione1,Ripartizione2,Ripartizione3,DataMisura,ClasseLunga,Suddivisione1";
            }
            else if(tl!=-1 && !vociCongelate)
            {
                qry = "Select * from " + NomeTabella + " Where Congelata=0 And TipoLibro=" + tl.ToString() + " Order By TipoLibro,NumeroLibro,Ripartizione1,Ripartizione2,Ripartizione3,DataMisura,ClasseLunga,Suddivisione1";
            }
            else if(tl!=-1 && vociCongelate)
            {
                qry = "Select * from " + NomeTabella + " Where TipoLibro=" + tl.ToString() + " Order By TipoLibro,NumeroLibro,Ripartizione1,Ripartizione2,Ripartizione3,DataMisura,ClasseLunga,Suddivisione1";
            }
            return qry;
        }

        /// <summary>
        /// True when the row and the record match exactly on the three ripartizione codes,
        /// ClasseLunga, Suddivisione1 and Suddivisione2. Strings are compared as they are, without
        /// trimming and with case counted.
        /// </summary>
        internal bool UgualePerPerizia(DataRow row, DatiFileCreg dato)
        {
            if (String.Compare(dato.CodiceRipartizione1, row["Ripartizione1"].ToString()) == 0
            && String.Compare(dato.CodiceRipartizione2, row["Ripartizione2"].ToString()) == 0
            && String.Compare(dato.CodiceRipartizione3, row["Ripartizione3"].ToString()) == 0
            && String.Compare(dato.ClasseLunga, row["ClasseLunga"].ToString()) == 0
            && dato.Suddivisione1 == Convert.ToInt32(row["Suddivisione1"])
            && dato.Suddivisione2 == Convert.ToInt32(row["Suddivisione2"]))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns, as short-date text in the current culture, the latest DataMisura among rows
        /// whose type is not 0, or an empty string when no such row exists.
        /// </summary>
        internal String UltimaDataLibro()
        {
            DataTable vect = new DataTable();
            String s, ret="";

            s = "Select DataMisura From " + NomeTabella + " Where TipoLibro<>0 Order by DataMisura Desc Limit 1";
            
            vect.Locale = System.Globalization.CultureInfo.InvariantCulture;
            GetDataAdapterNOTransaction(s, vect);

            if (vect.Rows.Count != 0)
            {
                ret = Convert.ToDateTime(vect.Rows[0]["DataMisura"]).ToShortDateString();
            }

            vect.Dispose();
            vect = null;

            return ret;
        }


        //---------------------------------------------------------------------------
        internal void ElencoRegistrazioniDaRicercarePerStampa(DatiOpzioniStampa opz, DataTable rQuery)
        {
            // Builds the list used to pick entries for a print: the short class, the first 100
            // characters of the description, subdivision and codes of the non-frozen rows of the
            // chosen type, at or after the start bounds in opz. It then adds ID, ParentID and
            // SUDDIVISIONETXT columns that turn the flat list into a tree.
            int i,nock;
            String query, extraFields;

            List<String> exFie = new List<String>();

            extraFields = "";

            // The description is cut to its first 100 characters and returned under the column
            // name SUBSTRING.
            query = "Select cr.CLASSEBREVE,SubStr(des.DESCRIZIONEQRY, 1, 100) SUBSTRING,cr.SUDDIVISIONE1,cr.RIPARTIZIONE1,cr.RIPARTIZIONE2,cr.RIPARTIZIONE3 ";
            if (opz.TipoLibroStampa != TipoLibro.nessunLibro)
            {
                query += ",cr.NumeroLibro,cr.DataMisura";
            }
            query += " From " + NomeTabella + " cr,Dt5Des des Where cr.TipoLibro=" + UtilityDialoghiVari.TipoLibroToInt(opz.TipoLibroStampa) + " And cr.Congelata=0 ";
            // A row is joined with the description at subdivision 0 and with the one at its own
            // subdivision, so a row whose subdivision is not 0 can appear once for each matching
            // description.
            query += " And des.CLASSELUNGA=cr.CLASSELUNGA And (des.SUDDIVISIONE1=0 Or des.SUDDIVISIONE1=cr.SUDDIVISIONE1) ";
            
            // Only the start bounds are used: each non-empty code adds a column to the key and its
            // text to the bound, in the same order.
            if (!String.IsNullOrEmpty(opz.CodiceInizialeRipartizione1))
            {
                exFie.Add("cr.Ripartizione1");
                extraFields += opz.CodiceInizialeRipartizione1;
            }
            if (!String.IsNullOrEmpty(opz.CodiceInizialeRipartizione2))
            {
                exFie.Add("cr.Ripartizione2");
                extraFields += opz.CodiceInizialeRipartizione2;
            }
            if (!String.IsNullOrEmpty(opz.CodiceInizialeRipartizione3))
            {
                exFie.Add("cr.Ripartizione3");
                extraFields += opz.CodiceInizialeRipartizione3;
            }
            if (!String.IsNullOrEmpty(opz.ClasseArticoloIniziale.ClasseLungaConSuddivisione))
            {
                exFie.Add("cr.ClasseLunga");
                // The class part of the key is the class followed by ".." and the subdivision,
                // matching the text of ClasseLungaConSuddivisione.
                exFie.Add(" '..' || cr.Suddivisione1");
                extraFields += opz.ClasseArticoloIniziale.ClasseLungaConSuddivisione;
            }

            // The key columns are joined with ||, with no separator after the last one, and the
            // result must sort at or after the joined start text.
            if (exFie.Count != 0)
            {
                query += "And (";
                nock = 0;
                foreach (String s in exFie)
                {
                    nock++;
                    query += s;
                    if (nock < exFie.Count)
                    {
                        query += " || ";
                    }
                }

                query += ")>='" + VerificaStringa(extraFields) + "'";
             }

            // Without a book type the list is sorted by codes and article only; with one, the book
            // and start-date filters are added and the book and date lead the sort.
            if (opz.TipoLibroStampa == TipoLibro.nessunLibro)
            {
                query += " Order by cr.Ripartizione1,cr.Ripartizione2,cr.Ripartizione3,cr.ClasseLunga,cr.Suddivisione1";
            }
            else
            {
                if (opz.NumeroLibroIniziale != 0)
                {
                    query += " And cr.NumeroLibro=" + opz.NumeroLibroIniziale;
                }
                if (!opz.DataIniziale.IsEmpty())
                {
                    query += " And cr.DataMisura>='" + opz.DataIniziale.ToStringaAmericanaTrattino + "'";
                }

                query += " Order by cr.NumeroLibro,cr.DataMisura,cr.Ripartizione1,cr.Ripartizione2,cr.Ripartizione3,cr.ClasseLunga,cr.Suddivisione1";
            }

            rQuery.Locale = System.Globalization.CultureInfo.InvariantCulture;
            GetDataAdapterNOTransaction(query, rQuery);

            // The three columns are added after the fill, so they are not part of the SQL and are
            // filled only by the loop below.
            rQuery.Columns.Add("ID", typeof(int));
            rQuery.Columns.Add("ParentID", typeof(int));
            rQuery.Columns.Add("SUDDIVISIONETXT", typeof(string));

            String last1, last2, last3, last4;

            last1 = "";
            last2 = "";
            last3 = "";
            last4 = "";

            i = 0;
            nock = 0;

            // The tracked keys start from the first row, so the first row heads the first group
            // and remains a root.
            if ( String.IsNullOrEmpty(last1)==true && rQuery.Rows.Count!=0 )
            {
                last1 = rQuery.Rows[0]["CLASSEBREVE"].ToString();
                nock = 1;
            }
            if ( String.IsNullOrEmpty(last2) == true && rQuery.Rows.Count != 0)
            {
                last2 = rQuery.Rows[0]["RIPARTIZIONE1"].ToString();
            }
            if ( String.IsNullOrEmpty(last3) == true && rQuery.Rows.Count != 0)
            {
                last3 = rQuery.Rows[0]["RIPARTIZIONE2"].ToString();
            }
            if ( String.IsNullOrEmpty(last4) == true && rQuery.Rows.Count != 0)
            {
                last4 = rQuery.Rows[0]["RIPARTIZIONE3"].ToString();
            }
            
            // Numbers rows from 1 and makes each row the child of the head of the current group.
            // For example, rows A/0, A/1, B/0 with equal codes get ParentID -1, 1 and -1: A/1
            // points to row 1, and B starts a new group at row 3.
            foreach (DataRow row in rQuery.Rows)
            {
                i++;
                row["ID"] = i;
                row["ParentID"] = -1;
                // Only the short class decides whether a row is a child; a row with subdivision 0,
                // or the group head itself, stays a root with ParentID -1.
                if ( String.Compare(last1, row["CLASSEBREVE"].ToString() ) == 0 )
                {
                    if (Convert.ToInt32(row["SUDDIVISIONE1"]) != 0 && nock != i)
                    {
                        row["ParentID"] = nock;
                    }
                }

                // Any change in class or in one of the three codes starts a new group at this row,
                // after the parent test above, so the row that opens a new group never becomes its
                // own child.
                if ( String.Compare(last1, row["CLASSEBREVE"].ToString() ) != 0
                  || String.Compare(last2, row["RIPARTIZIONE1"].ToString()) != 0
                  || String.Compare(last3, row["RIPARTIZIONE2"].ToString()) != 0
                  || String.Compare(last4, row["RIPARTIZIONE3"].ToString()) != 0 )
                {
                    last1 = row["CLASSEBREVE"].ToString();
                    last2 = row["RIPARTIZIONE1"].ToString();
                    last3 = row["RIPARTIZIONE2"].ToString();
                    last4 = row["RIPARTIZIONE3"].ToString();
                    nock = i;
                }
                // Rows with subdivision 0 get an empty text; others get the text from
                // StringaSuddivisione, numeric or not as set by opz.SuddivisioniNumeriche.
                row["SUDDIVISIONETXT"] = "";
                if (Convert.ToInt32(row["SUDDIVISIONE1"]) != 0)
                {
                    row["SUDDIVISIONETXT"] = UtilityDialoghiVari.StringaSuddivisione(Convert.ToInt32(row["SUDDIVISIONE1"]), opz.SuddivisioniNumeriche);
                }
            }
        } // ElencoRegistrazioniDaRicercarePerStampa

        /// <summary>
        /// Returns the key fields of the first or the last registration of one book, in the order
        /// of book, date, codes, class and subdivision. When tipoLibro is not positive or the book
        /// is empty, every output stays empty or zero.
        /// </summary>
        internal void DatiPrimaUltimaRegistrazione(Boolean primaRegistrazione,int tipoLibro,int nl, out String r1,out String r2,out String r3 ,TsCsDate dt,out String clb, out String cll,out int sudd )
        {
            String qry;

            dt.MakeZero();
            sudd = 0;
            r1 = r2 = r3 = "";
            clb = cll = "";

            // Outputs are reset above so that they hold defined values even when this branch is
            // skipped.
            if (tipoLibro > 0)
            {
                // Ricerco la prima o l'ultima registrazione del libro selezionato
                qry = "Select NumeroLibro,DataMisura,Ripartizione1,Ripartizione2,Ripartizione3,ClasseLunga,ClasseBreve,Suddivisione1 From " + NomeTabella + " Where TipoLibro=" + tipoLibro + " And NumeroLibro=" + nl + " Order By NumeroLibro,DataMisura,Ripartizione1,Ripartizione2,Ripartizione3,ClasseLunga,Suddivisione1";
                DataTable rTable = new DataTable();
                rTable.Locale = System.Globalization.CultureInfo.InvariantCulture;
                GetDataAdapterNOTransaction(qry, rTable);

                if (rTable.Rows.Count != 0)
                {
                    int nRow=0;
                    // The whole book is loaded and sorted; the first row is the earliest
                    // registration and the last row, at Rows.Count - 1, the latest.
                    if (!primaRegistrazione)
                    {
                        nRow = rTable.Rows.Count - 1;
                    }
                    dt.Set(Convert.ToDateTime(rTable.Rows[nRow]["DataMisura"]));
                    r1 = rTable.Rows[nRow]["Ripartizione1"].ToString();
                    r2 = rTable.Rows[nRow]["Ripartizione2"].ToString();
                    r3 = rTable.Rows[nRow]["Ripartizione3"].ToString();
                    cll = rTable.Rows[nRow]["ClasseLunga"].ToString();
                    clb = rTable.Rows[nRow]["ClasseBreve"].ToString();
                    sudd = Convert.ToInt32(rTable.Rows[nRow]["Suddivisione1"]);
                }
                rTable.Dispose();
                rTable = null;
            }
        } // DatiPrimaUltimaRegistrazione

        /// <summary>
        /// Lists the non-frozen rows of book type 0 joined to Dt5Cla on class and subdivision, with
        /// quantity and the six price-list groups written out one by one, sorted by codes and
        /// article.
        /// </summary>
        internal void ElencoRegistrazioniPerSommeDisposizione(DataTable records)
        {
            String qry;

            qry = "Select cr.ClasseLunga,cr.Suddivisione1,cr.Ripartizione1,cr.Ripartizione2,cr.Ripartizione3,cr.QtaCalcolata,";
            qry += "cla.PrezzoTot1,cla.PrezzoTot2,cla.PrezzoTot3,cla.PrezzoTot4,cla.PrezzoTot5,cla.PrezzoTot6,";
            qry += "cla.PrezzoNetto1,cla.PrezzoNetto2,cla.PrezzoNetto3,cla.PrezzoNetto4,cla.PrezzoNetto5,cla.PrezzoNetto6,";
            qry += "cla.PrezzoSicurezza1,cla.PrezzoSicurezza2,cla.PrezzoSicurezza3,cla.PrezzoSicurezza4,cla.PrezzoSicurezza5,cla.PrezzoSicurezza6,";
            qry += "cla.PercManoOpera1,cla.PercManoOpera2,cla.PercManoOpera3,cla.PercManoOpera4,cla.PercManoOpera5,cla.PercManoOpera6,";
            qry += "cla.PrezzoManoOpera1,cla.PrezzoManoOpera2,cla.PrezzoManoOpera3,cla.PrezzoManoOpera4,cla.PrezzoManoOpera5,cla.PrezzoManoOpera6 ";
            qry += " From " + NomeTabella + " cr,Dt5Cla cla Where cr.TipoLibro=0 And cr.Congelata=0 And ";
            qry += " cla.ClasseLunga=cr.ClasseLunga And cla.Suddivisione1=cr.Suddivisione1 ";
            qry += " Order by cr.TipoLibro,cr.Ripartizione1,cr.Ripartizione2,cr.Ripartizione3,cr.ClasseLunga,cr.Suddivisione1";
            
            records.Locale = System.Globalization.CultureInfo.InvariantCulture;
            GetDataAdapterNOTransaction(qry, records);
        }

        /// <summary>
        /// Fills vect with type, book, codes, article, quantity and SAL of every non-frozen
        /// registration, sorted by codes and article.
        /// </summary>
        internal void ElaboraQuantitaTotaliDiscordanze(DataTable vect)
        {
            String qry = "Select TipoLibro,NumeroLibro,Ripartizione1,Ripartizione2,Ripartizione3,ClasseBreve,ClasseLunga,Suddivisione1,QtaCalcolata,NumeroSal From " + NomeTabella + " Where Congelata=0 Order By Ripartizione1,Ripartizione2,Ripartizione3,ClasseLunga,Suddivisione1";
            vect.Locale = System.Globalization.CultureInfo.InvariantCulture;
            GetDataAdapterNOTransaction(qry, vect);
        }
    } // class FileCreg
} // namespace
