/*
 * Maps the rows of one SQLite price table to DatiFileDt5Cla objects and back, and builds the
 * article lists, trees and price queries that the rest of the program reads from it. The table
 * holds seven descriptive columns, then eight groups of six numbered price columns that match
 * Prezzo[1] to Prezzo[6], then one closing verbale number. Reads go either by column position
 * (LeggiRecord, LeggiRecordRidotto) or by column name from a filled DataRow. Writes are literal
 * SQL strings run by EseguiSQL. Most queries join the class table with its description table on
 * ClasseLunga and Suddivisione1, choosing the "AP" pair when the table name says so, and fill a
 * DataTable through adapter slot 0 of the base class.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;

using ComWin2016.GestoreDialoghi.Libri;

using ComWin2016.Calcoli.Definizioni;
using ComWin2016.Calcoli.ElencoPrezzi;

using ElreDex.Date;

using TalveRel.Connect;

namespace ComWin2016.Calcoli.FilesElencoPrezzi
{
	/// <summary>
	/// Table wrapper whose NomeTabella decides which physical table every statement below targets,
	/// except the few queries that name Dt5Cla, Dt5Des or CReg directly.
	/// </summary>
	class FileDt5Cla: TsSQLSQLiteNet4CSharp
	{
		/// <summary>
		/// Uses the default table name; Init must run after NomeTabella is set because the creation
		/// string embeds the name.
		/// </summary>
		public FileDt5Cla()
		{
			NomeTabella="Dt5Cla";
			Init();
			QueryDefault();
		}

		/// <summary>
		/// Same as the default constructor but for another table with the same layout, such as the
		/// one named "Dt5ClaAP" that several queries below test for.
		/// </summary>
		public FileDt5Cla(string nt)
		{
			NomeTabella=nt;
			Init();
			QueryDefault();
		}
		
		/// <summary>
		/// Builds the CREATE TABLE text piece by piece through NewField. The column order fixed
		/// here is a contract: LeggiRecord reads by ordinal and ScriviRecordAppend inserts without
		/// a column list, so adding or moving a column means changing all three together. There are
		/// 56 columns in all: 7 descriptive, 48 price columns (8 groups of 6) and NVERBNEWPREZZO.
		/// </summary>
		void Init()
		{
			// Cleared first so the NewField calls that follow start from an empty statement.
			StringaCreazioneTabella="";
			NewField("CREATE TABLE ");
			NewField(NomeTabella);
			NewField(" (CLASSELUNGA VarChar(40), ");
			NewField("CLASSEBREVE VarChar(40), ");
			NewField("SUDDIVISIONE1 Integer, ");
			NewField("SUDDIVISIONE2 Integer, ");
			NewField("DESCRIZIONEBREVE VarChar(256), ");
			NewField("CHIAVEACCESSO VarChar(15), ");
			NewField("UM VarChar(10), ");
			
			NewField("PREZZOTOT1 Real, ");
			NewField("PREZZOTOT2 Real, ");
			NewField("PREZZOTOT3 Real, ");
			NewField("PREZZOTOT4 Real, ");
			NewField("PREZZOTOT5 Real, ");
			NewField("PREZZOTOT6 Real, ");
			
			NewField("PREZZONETTO1 Real, ");
			NewField("PREZZONETTO2 Real, ");
			NewField("PREZZONETTO3 Real, ");
			NewField("PREZZONETTO4 Real, ");
			NewField("PREZZONETTO5 Real, ");
			NewField("PREZZONETTO6 Real, ");

			NewField("PERCSICUREZZA1 Real, ");
			NewField("PERCSICUREZZA2 Real, ");
			NewField("PERCSICUREZZA3 Real, ");
			NewField("PERCSICUREZZA4 Real, ");
			NewField("PERCSICUREZZA5 Real, ");
			NewField("PERCSICUREZZA6 Real, ");

			NewField("PREZZOSICUREZZA1 Real, ");
			NewField("PREZZOSICUREZZA2 Real, ");
			NewField("PREZZOSICUREZZA3 Real, ");
			NewField("PREZZOSICUREZZA4 Real, ");
			NewField("PREZZOSICUREZZA5 Real, ");
			NewField("PREZZOSICUREZZA6 Real, ");

			NewField("DECIMALIPREZZO1 Integer, ");
			NewField("DECIMALIPREZZO2 Integer, ");
			NewField("DECIMALIPREZZO3 Integer, ");
			NewField("DECIMALIPREZZO4 Integer, ");
			NewField("DECIMALIPREZZO5 Integer, ");
			NewField("DECIMALIPREZZO6 Integer, ");

			NewField("PERCMANOOPERA1 Real, ");
			NewField("PERCMANOOPERA2 Real, ");
			NewField("PERCMANOOPERA3 Real, ");
			NewField("PERCMANOOPERA4 Real, ");
			NewField("PERCMANOOPERA5 Real, ");
			NewField("PERCMANOOPERA6 Real, ");

			NewField("PREZZOMANOOPERA1 Real, ");
			NewField("PREZZOMANOOPERA2 Real, ");
			NewField("PREZZOMANOOPERA3 Real, ");
			NewField("PREZZOMANOOPERA4 Real, ");
			NewField("PREZZOMANOOPERA5 Real, ");
			NewField("PREZZOMANOOPERA6 Real, ");

			NewField("PRZCALCTABAP1 Real, ");
			NewField("PRZCALCTABAP2 Real, ");
			NewField("PRZCALCTABAP3 Real, ");
			NewField("PRZCALCTABAP4 Real, ");
			NewField("PRZCALCTABAP5 Real, ");
			NewField("PRZCALCTABAP6 Real,");

			// Closes both the column list and the statement; NVERBNEWPREZZO is ordinal 55, the
			// last column.
			NewField("NVERBNEWPREZZO SmallInt);");	
		}
		/// <summary>
		/// Fills a DatiFileDt5Cla from row pos of the current result by column position, so the
		/// result must contain every column in Init order (for example a SELECT *). idx starts at
		/// -1 and each read pre-increments it, so ClasseLunga is ordinal 0, PREZZOTOT1 ordinal 7,
		/// PRZCALCTABAP6 ordinal 54.
		/// </summary>
		public override void LeggiRecord(object ptrStruct,int pos = 0)
		{
			DatiFileDt5Cla ptr = (DatiFileDt5Cla)ptrStruct;
			// Resets the object first, keeping its own labour-calculation type, so no value from
			// an earlier record survives in fields this method does not set.
			ptr.MakeZero(ptr.TipoCalcoloMOpera);

			int idx=-1;
			ptr.ClasseLunga = GetStringa(pos,++idx);
			ptr.ClasseCorta = GetStringa(pos,++idx);
			ptr.Suddivisione1 = GetInt32(pos,++idx);
			ptr.Suddivisione2 = GetInt32(pos,++idx);
			ptr.DescrizioneBreve = GetStringa(pos,++idx);
			ptr.ChiaveAccesso = GetStringa(pos,++idx);
			ptr.UnitaMisura = GetStringa(pos,++idx);

			// Price slots are indexed 1 to 6 to match the column suffixes; slot 0 is not read from
			// the table.
			ptr.Prezzo[1].PrezzoTotale = GetDouble(pos,++idx);
			ptr.Prezzo[2].PrezzoTotale = GetDouble(pos,++idx);
			ptr.Prezzo[3].PrezzoTotale = GetDouble(pos,++idx);
			ptr.Prezzo[4].PrezzoTotale = GetDouble(pos,++idx);
			ptr.Prezzo[5].PrezzoTotale = GetDouble(pos,++idx);
			ptr.Prezzo[6].PrezzoTotale = GetDouble(pos,++idx);

			ptr.Prezzo[1].PrezzoNetto = GetDouble(pos,++idx);
			ptr.Prezzo[2].PrezzoNetto = GetDouble(pos,++idx);
			ptr.Prezzo[3].PrezzoNetto = GetDouble(pos,++idx);
			ptr.Prezzo[4].PrezzoNetto = GetDouble(pos,++idx);
			ptr.Prezzo[5].PrezzoNetto = GetDouble(pos,++idx);
			ptr.Prezzo[6].PrezzoNetto = GetDouble(pos,++idx);

			ptr.Prezzo[1].PercentualeSicurezza = GetDouble(pos,++idx);
			ptr.Prezzo[2].PercentualeSicurezza = GetDouble(pos,++idx);
			ptr.Prezzo[3].PercentualeSicurezza = GetDouble(pos,++idx);
			ptr.Prezzo[4].PercentualeSicurezza = GetDouble(pos,++idx);
			ptr.Prezzo[5].PercentualeSicurezza = GetDouble(pos,++idx);
			ptr.Prezzo[6].PercentualeSicurezza = GetDouble(pos,++idx);

			ptr.Prezzo[1].PrezzoSicurezza = GetDouble(pos,++idx);
			ptr.Prezzo[2].PrezzoSicurezza = GetDouble(pos,++idx);
			ptr.Prezzo[3].PrezzoSicurezza = GetDouble(pos,++idx);
			ptr.Prezzo[4].PrezzoSicurezza = GetDouble(pos,++idx);
			ptr.Prezzo[5].PrezzoSicurezza = GetDouble(pos,++idx);
			ptr.Prezzo[6].PrezzoSicurezza = GetDouble(pos,++idx);

			ptr.Prezzo[1].DecimaliValuta = GetInt32(pos,++idx);
			ptr.Prezzo[2].DecimaliValuta = GetInt32(pos,++idx);
			ptr.Prezzo[3].DecimaliValuta = GetInt32(pos,++idx);
			ptr.Prezzo[4].DecimaliValuta = GetInt32(pos,++idx);
			ptr.Prezzo[5].DecimaliValuta = GetInt32(pos,++idx);
			ptr.Prezzo[6].DecimaliValuta = GetInt32(pos,++idx);

			ptr.Prezzo[1].PercentualeManoOpera = GetDouble(pos,++idx);
			ptr.Prezzo[2].PercentualeManoOpera = GetDouble(pos,++idx);
			ptr.Prezzo[3].PercentualeManoOpera = GetDouble(pos,++idx);
			ptr.Prezzo[4].PercentualeManoOpera = GetDouble(pos,++idx);
			ptr.Prezzo[5].PercentualeManoOpera = GetDouble(pos,++idx);
			ptr.Prezzo[6].PercentualeManoOpera = GetDouble(pos,++idx);

			ptr.Prezzo[1].PrezzoManoOpera = GetDouble(pos,++idx);
			ptr.Prezzo[2].PrezzoManoOpera = GetDouble(pos,++idx);
			ptr.Prezzo[3].PrezzoManoOpera = GetDouble(pos,++idx);
			ptr.Prezzo[4].PrezzoManoOpera = GetDouble(pos,++idx);
			ptr.Prezzo[5].PrezzoManoOpera = GetDouble(pos,++idx);
			ptr.Prezzo[6].PrezzoManoOpera = GetDouble(pos,++idx);

			ptr.Prezzo[1].PrezzoCalcolatoTabAp = GetDouble(pos,++idx);
			ptr.Prezzo[2].PrezzoCalcolatoTabAp = GetDouble(pos,++idx);
			ptr.Prezzo[3].PrezzoCalcolatoTabAp = GetDouble(pos,++idx);
			ptr.Prezzo[4].PrezzoCalcolatoTabAp = GetDouble(pos,++idx);
			ptr.Prezzo[5].PrezzoCalcolatoTabAp = GetDouble(pos,++idx);
			ptr.Prezzo[6].PrezzoCalcolatoTabAp = GetDouble(pos,++idx);

			ptr.NumeroVerbaleNuovoPrezzo=GetInt16(pos,++idx);
		}
		/// <summary>
		/// Same mapping as LeggiRecord but by column name from an already filled DataRow, so column
		/// order does not matter here. DataTable name lookup falls back to a case-insensitive
		/// match, which is why "ClasseLunga" finds CLASSELUNGA. Unlike LeggiRecord it does not call
		/// MakeZero first. A NULL in any numeric column reaches Convert as DBNull and throws.
		/// </summary>
		public override void LeggiRecordNOTransaction(object ptrStruct, DataRow row)
		{
			DatiFileDt5Cla ptr = (DatiFileDt5Cla)ptrStruct;

			ptr.ClasseLunga=row["ClasseLunga"].ToString();
			ptr.ClasseCorta=row["CLASSEBREVE"].ToString();
			ptr.Suddivisione1=Convert.ToInt32(row["SUDDIVISIONE1"]);
			ptr.Suddivisione2=Convert.ToInt32(row["SUDDIVISIONE2"]);
			ptr.DescrizioneBreve=row["DESCRIZIONEBREVE"].ToString();
			ptr.ChiaveAccesso=row["CHIAVEACCESSO"].ToString();
			ptr.UnitaMisura=row["UM"].ToString();
			// Column names are built from the slot number, for example i = 3 reads PREZZOTOT3 into
			// Prezzo[3]; the table defines these numbered columns only for 1 to 6.
			for (int i = 1; i <= DefinizioniGenerali.NUMEROPREZZI; i++)
			{
				ptr.Prezzo[i].PrezzoTotale= Convert.ToDouble(row["PREZZOTOT"+i.ToString()]);
				ptr.Prezzo[i].PrezzoNetto= Convert.ToDouble(row["PREZZONETTO"+i.ToString()]);
				ptr.Prezzo[i].PercentualeSicurezza= Convert.ToDouble(row["PERCSICUREZZA"+i.ToString()]);
				ptr.Prezzo[i].PrezzoSicurezza= Convert.ToDouble(row["PREZZOSICUREZZA"+i.ToString()]);
				ptr.Prezzo[i].DecimaliValuta= Convert.ToInt32(row["DECIMALIPREZZO"+i.ToString()]);
				ptr.Prezzo[i].PercentualeManoOpera = Convert.ToDouble(row["PERCMANOOPERA"+i.ToString()]);
				ptr.Prezzo[i].PrezzoManoOpera = Convert.ToDouble(row["PREZZOMANOOPERA"+i.ToString()]);
				ptr.Prezzo[i].PrezzoCalcolatoTabAp = Convert.ToDouble(row["PRZCALCTABAP"+i.ToString()]);
			}
			// Read with ToInt32 although the column is declared SmallInt and LeggiRecord reads it
			// with GetInt16.
			ptr.NumeroVerbaleNuovoPrezzo=Convert.ToInt32(row["NVERBNEWPREZZO"]);
		}
		/// <summary>
		/// Builds an INSERT with values only, so their order must follow Init exactly. Text values
		/// are wrapped in single quotes after going through VerificaStringa, and real values go
		/// through FloatToStringa. Returns whatever EseguiSQL reports.
		/// </summary>
		public override bool ScriviRecordAppend(object ptrStruct)
		{
			string s;
			DatiFileDt5Cla ptr = (DatiFileDt5Cla)ptrStruct;		    
			
			s = "INSERT INTO ";
  			s = s + NomeTabella;
			s = s + " Values ( '";

			s = s + VerificaStringa(ptr.ClasseLunga);
			s = s + "', '";
			s = s + VerificaStringa(ptr.ClasseCorta);
			s = s + "', ";
			s = s + ptr.Suddivisione1.ToString();
			s = s + ", ";
			s = s + ptr.Suddivisione2.ToString();
			s = s + ", '";
			// Cuts the description to at most 256 characters to match the declared VarChar(256). A
			// 300-character text keeps its first 256, and a 40-character text is kept whole.
			// SQLite itself does not enforce declared VarChar lengths.
			s = s + VerificaStringa(ptr.DescrizioneBreve.Substring(0,ptr.DescrizioneBreve.Length>256 ? 256 : ptr.DescrizioneBreve.Length));
			s = s + "', '";
			s = s + VerificaStringa(ptr.ChiaveAccesso);
			s = s + "', '";
			s = s + VerificaStringa(ptr.UnitaMisura);
			s = s + "', ";
			
  			// The 48 price values follow group by group (all six totals, then all six net prices,
  			// and so on), not slot by slot, because that is the column order in Init.
  			s = s + FloatToStringa(ptr.Prezzo[1].PrezzoTotale );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[2].PrezzoTotale);
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[3].PrezzoTotale );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[4].PrezzoTotale );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[5].PrezzoTotale );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[6].PrezzoTotale );
			s = s + ", ";

  			s = s + FloatToStringa(ptr.Prezzo[1].PrezzoNetto );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[2].PrezzoNetto);
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[3].PrezzoNetto );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[4].PrezzoNetto );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[5].PrezzoNetto );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[6].PrezzoNetto );
			s = s + ", ";

			s = s + FloatToStringa(ptr.Prezzo[1].PercentualeSicurezza );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[2].PercentualeSicurezza);
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[3].PercentualeSicurezza );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[4].PercentualeSicurezza );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[5].PercentualeSicurezza );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[6].PercentualeSicurezza );
			s = s + ", ";

			s = s + FloatToStringa(ptr.Prezzo[1].PrezzoSicurezza );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[2].PrezzoSicurezza );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[3].PrezzoSicurezza );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[4].PrezzoSicurezza );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[5].PrezzoSicurezza );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[6].PrezzoSicurezza );
			s = s + ", ";

			// Decimal counts are integers and are written with plain ToString instead of
			// FloatToStringa.
			s = s + ptr.Prezzo[1].DecimaliValuta.ToString();
			s = s + ", ";
			s = s + ptr.Prezzo[2].DecimaliValuta.ToString();
			s = s + ", ";
			s = s + ptr.Prezzo[3].DecimaliValuta.ToString();
			s = s + ", ";
			s = s + ptr.Prezzo[4].DecimaliValuta.ToString();
			s = s + ", ";
			s = s + ptr.Prezzo[5].DecimaliValuta.ToString();
			s = s + ", ";
			s = s + ptr.Prezzo[6].DecimaliValuta.ToString();
			s = s + ", ";

			s = s + FloatToStringa(ptr.Prezzo[1].PercentualeManoOpera );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[2].PercentualeManoOpera );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[3].PercentualeManoOpera );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[4].PercentualeManoOpera );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[5].PercentualeManoOpera );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[6].PercentualeManoOpera );
			s = s + ", ";

			s = s + FloatToStringa(ptr.Prezzo[1].PrezzoManoOpera );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[2].PrezzoManoOpera );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[3].PrezzoManoOpera );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[4].PrezzoManoOpera );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[5].PrezzoManoOpera );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[6].PrezzoManoOpera );
			s = s + ", ";

			s = s + FloatToStringa(ptr.Prezzo[1].PrezzoCalcolatoTabAp );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[2].PrezzoCalcolatoTabAp );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[3].PrezzoCalcolatoTabAp );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[4].PrezzoCalcolatoTabAp );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[5].PrezzoCalcolatoTabAp );
			s = s + ", ";
			s = s + FloatToStringa(ptr.Prezzo[6].PrezzoCalcolatoTabAp );
			s = s + ", ";
			s = s + ptr.NumeroVerbaleNuovoPrezzo.ToString();
			s = s + ")";
			
			return EseguiSQL(s);
		}
		/// <summary>
		/// Rewrites every column of the rows matched by condizione. Each column is named in the SET
		/// list, so order is free here. condizione is appended as raw SQL after WHERE, so it must
		/// be a complete, already escaped condition, and it must not be empty or the statement ends
		/// in a bare WHERE.
		/// </summary>
		public override bool ScriviRecordUpDate(object ptrStruct,string condizione)
		{
  			string s;
			DatiFileDt5Cla ptr = (DatiFileDt5Cla)ptrStruct;		    
			
			s = "UPDATE ";
  			s = s + NomeTabella;

  			s = s + " Set ClasseLunga='";
			s = s + VerificaStringa(ptr.ClasseLunga);
  			s = s + "', ClasseBreve='";
			s = s + VerificaStringa(ptr.ClasseCorta);
  			s = s + "', Suddivisione1=";
			s = s + ptr.Suddivisione1.ToString();
			s=s + ", Suddivisione2=";
			s = s + ptr.Suddivisione2.ToString();

  			s = s + ", DescrizioneBreve='";
			// Same 256-character limit as the INSERT.
			s = s + VerificaStringa(ptr.DescrizioneBreve.Substring(0,ptr.DescrizioneBreve.Length>256 ? 256 : ptr.DescrizioneBreve.Length));
  			s = s + "', ChiaveAccesso='";
			s = s + VerificaStringa(ptr.ChiaveAccesso);
			s = s + "', Um='";
			s = s + VerificaStringa(ptr.UnitaMisura);
			s = s + "', ";
			
			s = s + "PrezzoTot1=";
  			s = s + FloatToStringa(ptr.Prezzo[1].PrezzoTotale );
			s = s + ", PrezzoTot2=";
			s = s + FloatToStringa(ptr.Prezzo[2].PrezzoTotale);
			s = s + ", PrezzoTot3=";
			s = s + FloatToStringa(ptr.Prezzo[3].PrezzoTotale );
			s = s + ", PrezzoTot4=";
			s = s + FloatToStringa(ptr.Prezzo[4].PrezzoTotale );
			s = s + ", PrezzoTot5=";
			s = s + FloatToStringa(ptr.Prezzo[5].PrezzoTotale );
			s = s + ", PrezzoTot6=";
			s = s + FloatToStringa(ptr.Prezzo[6].PrezzoTotale );
			
			s = s + ", PrezzoNetto1=";
  			s = s + FloatToStringa(ptr.Prezzo[1].PrezzoNetto );
			s = s + ", PrezzoNetto2=";
			s = s + FloatToStringa(ptr.Prezzo[2].PrezzoNetto);
			s = s + ", PrezzoNetto3=";
			s = s + FloatToStringa(ptr.Prezzo[3].PrezzoNetto );
			s = s + ", PrezzoNetto4=";
			s = s + FloatToStringa(ptr.Prezzo[4].PrezzoNetto );
			s = s + ", PrezzoNetto5=";
			s = s + FloatToStringa(ptr.Prezzo[5].PrezzoNetto );
			s = s + ", PrezzoNetto6=";
			s = s + FloatToStringa(ptr.Prezzo[6].PrezzoNetto );
			
			s = s + ",PercSicurezza1=";
			s = s + FloatToStringa(ptr.Prezzo[1].PercentualeSicurezza );
			s = s + ", PercSicurezza2=";
			s = s + FloatToStringa(ptr.Prezzo[2].PercentualeSicurezza);
			s = s + ", PercSicurezza3=";
			s = s + FloatToStringa(ptr.Prezzo[3].PercentualeSicurezza );
			s = s + ", PercSicurezza4=";
			s = s + FloatToStringa(ptr.Prezzo[4].PercentualeSicurezza );
			s = s + ", PercSicurezza5=";
			s = s + FloatToStringa(ptr.Prezzo[5].PercentualeSicurezza );
			s = s + ", PercSicurezza6=";
			s = s + FloatToStringa(ptr.Prezzo[6].PercentualeSicurezza );
			
			s = s + ", PrezzoSicurezza1=";
			s = s + FloatToStringa(ptr.Prezzo[1].PrezzoSicurezza );
			s = s + ", PrezzoSicurezza2=";
			s = s + FloatToStringa(ptr.Prezzo[2].PrezzoSicurezza );
			s = s + ", PrezzoSicurezza3=";
			s = s + FloatToStringa(ptr.Prezzo[3].PrezzoSicurezza );
			s = s + ", PrezzoSicurezza4=";
			s = s + FloatToStringa(ptr.Prezzo[4].PrezzoSicurezza );
			s = s + ", PrezzoSicurezza5=";
			s = s + FloatToStringa(ptr.Prezzo[5].PrezzoSicurezza );
			s = s + ", PrezzoSicurezza6=";
			s = s + FloatToStringa(ptr.Prezzo[6].PrezzoSicurezza );

			s = s + ", DecimaliPrezzo1=";
			s = s + ptr.Prezzo[1].DecimaliValuta.ToString();
			s = s + ", DecimaliPrezzo2=";
			s = s + ptr.Prezzo[2].DecimaliValuta.ToString();
			s = s + ", DecimaliPrezzo3=";
			s = s + ptr.Prezzo[3].DecimaliValuta.ToString();
			s = s + ", DecimaliPrezzo4=";
			s = s + ptr.Prezzo[4].DecimaliValuta.ToString();
			s = s + ", DecimaliPrezzo5=";
			s = s + ptr.Prezzo[5].DecimaliValuta.ToString();
			s = s + ", DecimaliPrezzo6=";
			s = s + ptr.Prezzo[6].DecimaliValuta.ToString();

			s = s + ", PercManoOpera1=";
			s = s + FloatToStringa(ptr.Prezzo[1].PercentualeManoOpera );
			s = s + ", PercManoOpera2=";
			s = s + FloatToStringa(ptr.Prezzo[2].PercentualeManoOpera );
			s = s + ", PercManoOpera3=";
			s = s + FloatToStringa(ptr.Prezzo[3].PercentualeManoOpera );
			s = s + ", PercManoOpera4=";
			s = s + FloatToStringa(ptr.Prezzo[4].PercentualeManoOpera );
			s = s + ", PercManoOpera5=";
			s = s + FloatToStringa(ptr.Prezzo[5].PercentualeManoOpera );
			s = s + ", PercManoOpera6=";
			s = s + FloatToStringa(ptr.Prezzo[6].PercentualeManoOpera );

			s = s + ", PrezzoManoOpera1=";
			s = s + FloatToStringa(ptr.Prezzo[1].PrezzoManoOpera );
			s = s + ", PrezzoManoOpera2=";
			s = s + FloatToStringa(ptr.Prezzo[2].PrezzoManoOpera );
			s = s + ", PrezzoManoOpera3=";
			s = s + FloatToStringa(ptr.Prezzo[3].PrezzoManoOpera );
			s = s + ", PrezzoManoOpera4=";
			s = s + FloatToStringa(ptr.Prezzo[4].PrezzoManoOpera );
			s = s + ", PrezzoManoOpera5=";
			s = s + FloatToStringa(ptr.Prezzo[5].PrezzoManoOpera );
			s = s + ", PrezzoManoOpera6=";
			s = s + FloatToStringa(ptr.Prezzo[6].PrezzoManoOpera );

			s = s + ", PrzCalcTabAp1=";
			s = s + FloatToStringa(ptr.Prezzo[1].PrezzoCalcolatoTabAp );
			s = s + ", PrzCalcTabAp2=";
			s = s + FloatToStringa(ptr.Prezzo[2].PrezzoCalcolatoTabAp );
			s = s + ", PrzCalcTabAp3=";
			s = s + FloatToStringa(ptr.Prezzo[3].PrezzoCalcolatoTabAp );
			s = s + ", PrzCalcTabAp4=";
			s = s + FloatToStringa(ptr.Prezzo[4].PrezzoCalcolatoTabAp );
			s = s + ", PrzCalcTabAp5=";
			s = s + FloatToStringa(ptr.Prezzo[5].PrezzoCalcolatoTabAp );
			s = s + ", PrzCalcTabAp6=";
			s = s + FloatToStringa(ptr.Prezzo[6].PrezzoCalcolatoTabAp );
			s = s + ", NVerbNewPrezzo=";
			s = s + ptr.NumeroVerbaleNuovoPrezzo.ToString();
			// The trailing space keeps the last value apart from the WHERE keyword.
			s = s + " ";

  			s = s + "WHERE ";
			s = s + condizione;

			return EseguiSQL(s);
		}	
		/// <summary>
		/// Creates an adapter for qry through the base class, fills vect from adapter slot 0 and
		/// then disposes that slot. Each call therefore relies on slot 0 being the adapter it just
		/// added, and the DataTable keeps any rows or columns it already had.
		/// </summary>
		public void GetDataAdapterNOTransaction(string qry,DataTable vect)
		{
			AddSQLiteDataAdapterNOTransaction(qry);
			((SQLiteDataAdapter)VectDataAdapter[0]).Fill(vect);
			DisposeDataAdapterNOTransaction(0,true);
		}
		/// <summary>
		/// Runs qry inside a new transaction and reads only the first row: column 0 as the returned
		/// string and, when qrySudd is true, column 1 as nSudd. With no rows it returns "" and
		/// nSudd stays 0. Column 0 must be text, because GetString does no conversion.
		/// </summary>
		string EseguiRicerca(string qry,bool qrySudd,out int nSudd)
		{
			string res="";
			SQLiteTransaction tr = PtrConnessioneSQLiteNet4CSharp.StartTransazione();			
			SQLiteCommand cmd = new SQLiteCommand(qry,PtrConnessioneSQLiteNet4CSharp.PtrConnessione,tr);
			SQLiteDataReader dr = cmd.ExecuteReader();
			nSudd=0;
			if (dr.Read())
			{
				res=dr.GetString(0);
				if (qrySudd)
				{
					nSudd=dr.GetInt32(1);
				}
			}
			// The command, transaction and reader are disposed here, before returning, so the
			// caller gets plain values only.
			cmd.Dispose();
			tr.Dispose();
			dr.Dispose();
			
			tr=null;dr=null;
			return res;
		}
		/// <summary>
		/// Shortcut for single-value lookups that do not need the second column.
		/// </summary>
		string EseguiRicerca(string qry)
		{
			int nSudd;
			return EseguiRicerca(qry, false,out nSudd);
		}
		/// <summary>
		/// Turns null or empty text into "" and otherwise escapes it with VerificaStringa, so
		/// callers can concatenate the result directly inside quotes.
		/// </summary>
		string TestoSQL(string testo)
		{
			return string.IsNullOrEmpty(testo) ? "" : VerificaStringa(testo);
		}
		/// <summary>
		/// Fills table from qry and, when flagElabID is set, adds ID, ParentID and SUDDIVISIONETXT
		/// so the flat result can be shown as a tree. The query must then return CLASSEBREVE and
		/// SUDDIVISIONE1 and be ordered so each class's rows are adjacent.
		/// </summary>
		public void RebuildElencoArticoliLibro(string qry, DataTable table, bool suddNum, bool flagElabID)
		{
			// Invariant culture keeps later string comparisons and sorts on this table independent
			// of the user's regional settings.
			table.Locale=System.Globalization.CultureInfo.InvariantCulture;
			GetDataAdapterNOTransaction(qry,table);
			if (flagElabID)
			{
				table.Columns.Add("ID", typeof(int));
				table.Columns.Add("ParentID", typeof(int));
				table.Columns.Add("SUDDIVISIONETXT", typeof(string));
				string s="";
				int idx=0,id=1;
				if (string.IsNullOrEmpty(s))
				{
					if (table.Rows.Count > 0)
					{
						// Seeds the current class with the first row so that row opens the first
						// group, and id = 1 points to it.
						s=table.Rows[0]["CLASSEBREVE"].ToString();
					}
				}
				// Trace with rows (A,0),(A,1),(A,2),(B,0): row 1 gets ID 1 and ParentID -1 because
				// its subdivision is 0; rows 2 and 3 get ParentID 1; row 4 has a new class, so it
				// keeps -1 and becomes group head with id 4.
				foreach (DataRow row in table.Rows)
				{
					idx++;
					row["ID"]=idx;
					row["ParentID"]=-1;
					if ((string.Compare(s,row["CLASSEBREVE"].ToString()) == 0) && (Convert.ToInt32(row["SUDDIVISIONE1"]) != 0))
					{
						row["ParentID"] = id;
					}
					// The group switch comes after the parent test, so the first row of a new
					// class is never made a child of the previous class.
					if (string.Compare(s,row["CLASSEBREVE"].ToString()) != 0)
					{
						s=row["CLASSEBREVE"].ToString();
						id=idx;
					}
					row["SUDDIVISIONETXT"]="";
					if (Convert.ToInt32(row["SUDDIVISIONE1"]) != 0)
					{
						if (!suddNum)
						{
							// Letter form of the subdivision: 1 gives 'a', 2 gives 'b', 3 gives
							// 'c'. With suddNum the number is shown as text instead. Rows with
							// subdivision 0 keep an empty label.
							row["SUDDIVISIONETXT"] = Convert.ToChar('a' + Convert.ToInt32(row["SUDDIVISIONE1"]) - 1);
						}
						else
						{
							row["SUDDIVISIONETXT"] = row["SUDDIVISIONE1"].ToString();							
						}
					}
				}
			}
		}
		/// <summary>
		/// Lists only head articles (Suddivisione1 = 0) with their description. A name containing
		/// "AP" switches both joined tables to the AP pair. A non-empty condiz becomes a contains
		/// filter on the short class when queySuClasse is true, and on the description otherwise.
		/// </summary>
		internal void ElencoArticoli(DataTable table,string condiz,bool queySuClasse)
		{
			string qry;
			qry = "Select cla.ChiaveAccesso,cla.CLASSEBREVE,cla.ClasseLunga,des.DescrizioneQRY From ";
			if (NomeTabella.IndexOf("AP") == -1)
			{
				qry = qry + " Dt5Cla cla, Dt5Des des ";
			}
			else
			{
				qry = qry + " Dt5ClaAP cla, Dt5DesAP des ";
			}
			qry = qry + " Where (des.ClasseLunga=cla.ClasseLunga) And (des.Suddivisione1=cla.Suddivisione1) And cla.Suddivisione1=0";
			if (!string.IsNullOrEmpty(condiz))
			{
				if (queySuClasse)
				{
					// SQLite LIKE ignores case for ASCII letters, so the filter matches regardless
					// of capitalisation.
					qry = qry + " And cla.ClasseBreve Like '%" + TestoSQL(condiz) + "%' ";
				}
				else
				{
					qry = qry + " And des.DescrizioneQRY Like '%" + TestoSQL(condiz) + "%' ";
				}
			}
			if (queySuClasse)
			{
				qry = qry +	" Order By cla.ChiaveAccesso,cla.ClasseLunga,cla.Suddivisione1";
			}
			table.Locale=System.Globalization.CultureInfo.InvariantCulture;
			GetDataAdapterNOTransaction(qry, table);
			if (!queySuClasse)
			{
				// When searching by description, ordering is applied only to the DefaultView;
				// table.Rows stay in the order the query returned.
				table.DefaultView.Sort="DescrizioneQRY";						
			}
		}
		/// <summary>
		/// Fills vect with the head row of one article and, when nSudd is not 0, also that
		/// subdivision, reading only price column colPrz. Whatever colPrz is, the values land in
		/// Prezzo[1]. vect is cleared first and never comes back empty.
		/// </summary>
		internal void DatiArticolo(string clsCorta, int nSudd, int colPrz, List<DatiFileDt5Cla> vect,int tipoCalcoloMOpera,bool rtf=false)
		{
			int i,j;
			ClasseArticolo art = new ClasseArticolo();
			art.Assign(clsCorta); // così mi faccio dare la giusta classe e verifico
			// ss carries the table alias for the SQL text, des the bare name for the DataRow
			// lookup; rtf picks the RTF description instead of the query text.
			string ss = rtf ? "des.DescrizioneRTF" : "des.DescrizioneQRY";
			string des = rtf ? "DescrizioneRTF" : "DescrizioneQRY";

			string s = "Select cla.ClasseLunga,cla.Suddivisione1,cla.DescrizioneBreve, ";
  			s = s + ss;
  			s = s + ",cla.Um";
  			s = s + ",cla.PrezzoTot" + colPrz.ToString();
  			s = s + ",cla.PrezzoNetto" + colPrz.ToString();
  			s = s + ",cla.PercSicurezza" + colPrz.ToString();
  			s = s + ",cla.PrezzoSicurezza" + colPrz.ToString();
  			s = s + ",cla.DecimaliPrezzo" + colPrz.ToString();
  			s = s + ",cla.PercManoOpera" + colPrz.ToString();
  			s = s + ",cla.PrezzoManoOpera" + colPrz.ToString();
			// Here the description table is chosen by an exact match on "Dt5ClaAP": that name
			// gives Dt5DesAP, and any other name, even one containing "AP", gives Dt5Des. The
			// class is the one normalised by art, not the raw clsCorta.
			s = s + " From " + NomeTabella + " cla, Dt5Des" + (string.Compare(NomeTabella,"Dt5ClaAP")==0 ? "AP" : "") + " des Where des.ClasseLunga=cla.ClasseLunga And des.Suddivisione1=cla.Suddivisione1 And cla.ClasseLunga='" + TestoSQL(art.ClasseLunga) + "'" ;
			if (nSudd != 0)
			{
				// For example nSudd = 3 returns the head row (0) and row 3. There is no ORDER BY,
				// so the order of those rows in vect is whatever SQLite returns.
				s = s + " And (cla.Suddivisione1=0 Or cla.Suddivisione1=" + nSudd.ToString() + ")";
			}
			else
			{
				s = s + " And cla.Suddivisione1=0";
			}
			
			DataTable table = new DataTable();
			GetDataAdapterNOTransaction(s,table);				
			vect.Clear();
			foreach (DataRow row in table.Rows)
			{
				vect.Add(new DatiFileDt5Cla(tipoCalcoloMOpera));
				i = vect.Count - 1;
				vect[i].MakeZero(tipoCalcoloMOpera);
				vect[i].ClasseCorta = row["ClasseLunga"].ToString();
				vect[i].Suddivisione1 = Convert.ToInt32(row["Suddivisione1"]);
				vect[i].UnitaMisura = row["Um"].ToString();
				vect[i].DescrizioneBreve = row["DescrizioneBreve"].ToString();
				vect[i].DescrizioneQRY = row[des].ToString();
				// With colPrz = 4, PrezzoTot4 is read into Prezzo[1].PrezzoTotale, and the other
				// price fields follow the same rule.
				vect[i].Prezzo[1].PrezzoTotale = Convert.ToDouble(row["PrezzoTot" + colPrz.ToString()]);
				vect[i].Prezzo[1].PrezzoNetto = Convert.ToDouble(row["PrezzoNetto" + colPrz.ToString()]);
				vect[i].Prezzo[1].PercentualeSicurezza = Convert.ToDouble(row["PercSicurezza" + colPrz.ToString()]);
				vect[i].Prezzo[1].PrezzoSicurezza = Convert.ToDouble(row["PrezzoSicurezza" + colPrz.ToString()]);

				// The decimal count of the chosen column is copied into every slot, so any slot
				// later used for display rounds the same way.
				for (j = 1; j <= DefinizioniGenerali.NUMEROPREZZI; j++)
				{
					vect[i].Prezzo[j].DecimaliValuta = Convert.ToInt32(row["DecimaliPrezzo" + colPrz.ToString()]);
				}

				vect[i].Prezzo[1].PercentualeManoOpera = Convert.ToDouble(row["PercManoOpera" + colPrz.ToString()]);
				vect[i].Prezzo[1].PrezzoManoOpera = Convert.ToDouble(row["PrezzoManoOpera" + colPrz.ToString()]);
			}
			// One blank record is added on no match, so callers can read vect[0] without checking
			// the count.
			if (vect.Count==0)
			{
				vect.Add(new DatiFileDt5Cla(tipoCalcoloMOpera));
			}
			table.Dispose(); table=null;
		}
  		/// <summary>
  		/// Opens the connection, checks for the exact row with the given class and both
  		/// subdivisions, then closes it. The result is true only when a row is found and its
  		/// ClasseLunga is not empty.
  		/// </summary>
  		internal bool IsEsisteClasse(string clsLunga, int sudd1, int sudd2)
  		{
  			int nSudd;

			bool res = false;
			PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
			string s = EseguiRicerca("Select ClasseLunga,Suddivisione1,Suddivisione2 From " + NomeTabella + " Where ClasseLunga='" +
									TestoSQL(clsLunga) + "' And Suddivisione1=" + sudd1.ToString() + " And Suddivisione2=" + sudd2.ToString(), true, out nSudd);
			if (!string.IsNullOrEmpty(s))
			{
				res = true;
			}
			PtrConnessioneSQLiteNet4CSharp.VerifyClose();
			return res;
	  }
  		/// <summary>
  		/// Always queries Dt5Cla and Dt5Des, whatever NomeTabella is. Returns true when the article
  		/// row exists. For a subdivision (nSudd not 0) valSudd gets that row's DescrizioneQRY
  		/// (column 2); for a head row it stays "".
  		/// </summary>
  		internal bool IsExistArticolo(string clsLunga, int nSudd, out string valSudd)
  		{
			string s = "Select dt5c.ClasseLunga,dt5c.Suddivisione1,dt5d.DescrizioneQRY From Dt5Cla dt5c, Dt5Des dt5d ";
			s = s + " Where (dt5d.ClasseLunga=dt5c.ClasseLunga And dt5d.Suddivisione1=dt5c.Suddivisione1) And dt5c.ClasseLunga='" + TestoSQL(clsLunga) + "' And dt5c.Suddivisione1=" + nSudd.ToString();
			DataTable table = new DataTable();
			table.Locale=System.Globalization.CultureInfo.InvariantCulture;
			GetDataAdapterNOTransaction(s,table);				
			bool res = false;
			valSudd = "";
			if (table.Rows.Count > 0)
			{
				res=true;
				if (nSudd != 0)
				{
					valSudd=table.Rows[0][2].ToString();
				}
			}
			table.Dispose(); table=null;
			return res;
		}
  		/// <summary>
  		/// Fills vect with every column of both tables for one article, ordered so the head row
  		/// (Suddivisione1 = 0) comes first. For nSudd = 2, soloSuddivisione false returns rows 0
  		/// and 2, and true returns only row 2. nSudd = 0 always returns just the head row.
  		/// </summary>
  		internal void DatiArticolo(string clsLunga, int nSudd, DataTable vect,bool soloSuddivisione)
		{
			string cx = "";
			if (string.Compare(NomeTabella,"Dt5ClaAP")==0)
			{
				cx = "AP";
			}
			string s = "Select dt5c.*,dt5d.* From Dt5Cla" + cx + " dt5c, Dt5Des" + cx + " dt5d Where (dt5d.CLASSELUNGA=dt5c.CLASSELUNGA And dt5d.Suddivisione1=dt5c.Suddivisione1) And ";
			if (nSudd != 0)
			{
				// The parenthesis opened here is closed by whichever branch follows, so both
				// branches must keep their closing ")".
				s = s + " dt5c.ClasseLunga='" + TestoSQL(clsLunga) + "' And (dt5c.Suddivisione1=" + nSudd.ToString();
				if (!soloSuddivisione)
				{
					s = s + " Or dt5c.Suddivisione1=0)";
				}
				else
				{
					s = s + " )";
				}
			}
			else
			{
				s = s + " dt5c.ClasseLunga='" + TestoSQL(clsLunga) + "' And dt5c.Suddivisione1=0";
			}
			s = s + " Order by  dt5c.ClasseLunga,dt5c.Suddivisione1 ";
			
			vect.Locale=System.Globalization.CultureInfo.InvariantCulture;
			GetDataAdapterNOTransaction(s,vect);
		}
  		/// <summary>
  		/// Moves every row of the old class, head and all subdivisions, to the new long and short
  		/// class in this table only; both class strings are normalised through ClasseArticolo
  		/// first. The result of EseguiSQL is not returned.
  		/// </summary>
  		internal void CambiaClasseArticolo(string clsCorta, string newClsCorta)
		{
			ClasseArticolo art = new ClasseArticolo();
			ClasseArticolo newArt = new ClasseArticolo();
			art.Assign(clsCorta,0,0);
			newArt.Assign(newClsCorta,0,0);
			string s="Update " + NomeTabella + " Set ClasseLunga='" + TestoSQL(newArt.ClasseLunga) + "', ClasseBreve='" + TestoSQL(newArt.ClasseCorta) + "' Where ClasseLunga='" + TestoSQL(art.ClasseLunga) + "'";
			EseguiSQL(s); 
		}
		/// <summary>
		/// Positional read for a reduced result whose columns must be, in order: ClasseLunga,
		/// Suddivisione1, Um, PrezzoTot1 to PrezzoTot6, DescrizioneQRY (ordinals 0 to 9). Fields
		/// not read stay at the values MakeZero gives them.
		/// </summary>
		internal void LeggiRecordRidotto(object ptrStruct,int pos = 0)
		{
			DatiFileDt5Cla ptr = (DatiFileDt5Cla)ptrStruct;
			ptr.MakeZero(0); // tipo calcolo mano opera

			int idx=-1;
			ptr.ClasseLunga = GetStringa(pos,++idx);
			ptr.Suddivisione1 = GetInt32(pos,++idx);
			ptr.UnitaMisura = GetStringa(pos,++idx);

			ptr.Prezzo[1].PrezzoTotale = GetDouble(pos,++idx);
			ptr.Prezzo[2].PrezzoTotale = GetDouble(pos,++idx);
			ptr.Prezzo[3].PrezzoTotale = GetDouble(pos,++idx);
			ptr.Prezzo[4].PrezzoTotale = GetDouble(pos,++idx);
			ptr.Prezzo[5].PrezzoTotale = GetDouble(pos,++idx);
			ptr.Prezzo[6].PrezzoTotale = GetDouble(pos,++idx);

			ptr.DescrizioneQRY = GetStringa(pos,++idx);
		}

		/// <summary>
		/// Lists the articles used in registrations (table CReg) of one book type with their
		/// descriptions, narrowed by book number when not 0, by date when given, by up to three
		/// ripartizioni when non-empty, and by condiz as in ElencoArticoli. The result is shaped
		/// into a tree by RebuildElencoArticoliLibro.
		/// </summary>
		public void ElencoArticoliRegistrazioniLibro(DataTable table, string condiz,bool queySuClasse,bool suddNum, int tLibro,int nLibro,TsCsDate data,string cRipa1,string cRipa2,string cRipa3)
		{
			string qry;
			qry = "Select reg.ClasseLunga,reg.Suddivisione1,reg.CLASSEBREVE,des.DescrizioneQRY From Dt5Des des, CReg reg Where des.ClasseLunga=reg.ClasseLunga ";
			// A description row matches on Suddivisione1 = 0 or on the registration's own
			// subdivision, so a registration of a subdivision can appear twice, once with each
			// description.
			qry = qry + " And (des.Suddivisione1=0 or des.Suddivisione1=reg.Suddivisione1) And reg.TipoLibro=" + tLibro.ToString();
			if (nLibro != 0)
			{
				qry = qry + " And NumeroLibro=" + nLibro.ToString();
			}
			if (!data.IsEmpty())
			{
				// The date goes into SQL as text in the form produced by
				// ToStringaAmericanaTrattino, so it matches only if DataMisura is stored the same
				// way.
				qry = qry + " And DataMisura='" + data.ToStringaAmericanaTrattino + "' ";
			}
			if (!string.IsNullOrEmpty(cRipa1))
			{
				qry = qry + " And reg.Ripartizione1='" + TestoSQL(cRipa1) + "' ";
			}
			if (!string.IsNullOrEmpty(cRipa2))
			{
				qry = qry + " And reg.Ripartizione2='" + TestoSQL(cRipa2) + "' ";
			}
			if (!string.IsNullOrEmpty(cRipa3))
			{
				qry = qry + " And reg.Ripartizione3='" + TestoSQL(cRipa3) + "' ";
			}
			if (!string.IsNullOrEmpty(condiz))
			{
				if (queySuClasse)
				{
					qry = qry + " And reg.ClasseBreve Like '%" + TestoSQL(condiz) + "%' ";
				}
				else
				{
					qry = qry + " And des.DescrizioneQRY Like '%" + TestoSQL(condiz) + "%' ";
				}
			}
			qry = qry +	" Order By reg.ClasseLunga,reg.Suddivisione1";
			RebuildElencoArticoliLibro(qry, table, suddNum,true);
		}
		/// <summary>
		/// Same tree as ElencoArticoliModificaPrezzi but without prices, over all head and
		/// subdivision rows of the fixed Dt5Cla/Dt5Des pair, filtered by condiz like the other list
		/// methods.
		/// </summary>
		public void ElencoArticoliElencoPrezziLibro(DataTable table, string condiz,bool queySuClasse,bool suddNum)
		{
			string qry;
			qry = "Select cla.ClasseBreve,cla.ClasseLunga,cla.Suddivisione1,des.DescrizioneQRY From Dt5Cla cla, Dt5Des des Where des.ClasseLunga=cla.ClasseLunga And des.Suddivisione1=cla.Suddivisione1 ";
			if (!string.IsNullOrEmpty(condiz))
			{
				if (queySuClasse)
				{
					qry = qry + " And cla.ClasseBreve Like '%" + TestoSQL(condiz) + "%' ";
				}
				else
				{
					qry = qry + " And des.DescrizioneQRY Like '%" + TestoSQL(condiz) + "%' ";
				}
			}
 			qry = qry + " Order By cla.ClasseLunga,cla.Suddivisione1";
			RebuildElencoArticoliLibro(qry, table, suddNum,true);
		}
		/// <summary>
		/// Reads the full row of the registration's article and subdivision and copies price slot
		/// colPrz into prz. At least one matching row must exist, because Rows[0] is read without a
		/// count check. The labour-calculation type comes from prz.
		/// </summary>
		public void RicavaPrezzoUnitario(DatiRicercaRegistrazione qryReg, PrezzoArticolo prz, int colPrz)
		{
			string qry="Select * From " + NomeTabella + " Where ";
			qry = qry + " ClasseLunga='" + TestoSQL(qryReg.Classe.ClasseLunga) + "' And Suddivisione1=" + qryReg.Suddivisione;
			DataTable tb =new DataTable();
			GetDataAdapterNOTransaction(qry, tb);
			DatiFileDt5Cla dt5 = new DatiFileDt5Cla(prz.TipoCalcoloMOperaScorporata);
			LeggiRecordNOTransaction(dt5,tb.Rows[0]);
			prz.Assign(dt5.Prezzo[colPrz]);
			tb.Dispose(); tb=null;
		}
		/// <summary>
		/// Same fill-then-dispose cycle as GetDataAdapterNOTransaction, using the base class's
		/// Connect variants for adapter creation and disposal.
		/// </summary>
		internal void GetDataAdapterConnect(string qry,DataTable tbl)
		{
			AddSQLiteDataAdapterConnect(qry);
			((SQLiteDataAdapter)VectDataAdapter[0]).Fill(tbl);
			DisposeDataAdapterConnect(0,true);
		}
		/// <summary>
		/// Returns the lowest ClasseLunga in the table, or "" when the table is empty; ClasseBreve
		/// is selected but not read.
		/// </summary>
		internal string Top()
		{
			string s;
			s = "Select ClasseLunga,ClasseBreve from ";
			s = s + NomeTabella;
			s = s + " Order by ClasseLunga Asc Limit 1";
			return EseguiRicerca(s);
		}
		/// <summary>
		/// Mirror of Top: the highest ClasseLunga, or "" when the table is empty.
		/// </summary>
		internal string Bottom()
		{
			string s;
			s = "Select ClasseLunga,ClasseBreve from ";
			s = s + NomeTabella;
			s = s +  " Order by ClasseLunga Desc Limit 1";
			return EseguiRicerca(s);
		}
		/// <summary>
		/// Builds, without running it, a query over head articles only, starting from the class
		/// condiz onward. condiz is normalised through ClasseArticolo so the comparison uses the
		/// same long-class form that is stored. With the default BINARY collation, the &gt;=
		/// comparison is a plain character-by-character text comparison.
		/// </summary>
		internal string QueryFromOpzioniStampaElencoPrezzi(string condiz)
  		{
			ClasseArticolo art = new ClasseArticolo();
			string qry = "Select cla.CLASSEBREVE,des.DescrizioneQRY,cla.ClasseLunga From ";
			if (NomeTabella.IndexOf("AP") == -1)
			{
				qry = qry + " Dt5Cla cla, Dt5Des des ";
			}
			else
			{
				qry = qry + " Dt5ClaAP cla, Dt5DesAP des ";
			}
			qry = qry + " Where (des.ClasseLunga=cla.ClasseLunga) And (des.Suddivisione1=cla.Suddivisione1) And cla.Suddivisione1=0";
			if (!string.IsNullOrEmpty(condiz))
			{
				art.Assign(condiz,0,0);
				qry = qry + " And cla.ClasseLunga>='" + TestoSQL(art.ClasseLunga) + "' ";
			}
			qry = qry +	" Order By cla.ClasseLunga,cla.Suddivisione1";
			return qry;
		}
		/// <summary>
		/// Rewrites the first seven price groups of all six slots for the rows with this
		/// ClasseLunga and Suddivisione1. PRZCALCTABAP, NVERBNEWPREZZO and the descriptive columns
		/// are left as stored, and Suddivisione2 is not part of the match.
		/// </summary>
		internal void AggiornaPrezziUnitari(DatiFileDt5Cla ptr)
		{
  			string s;
			s = "UPDATE ";
  			s = s + NomeTabella;

			s = s + " Set PrezzoTot1=";
  			s = s + FloatToStringa(ptr.Prezzo[1].PrezzoTotale );
			s = s + ", PrezzoTot2=";
			s = s + FloatToStringa(ptr.Prezzo[2].PrezzoTotale);
			s = s + ", PrezzoTot3=";
			s = s + FloatToStringa(ptr.Prezzo[3].PrezzoTotale );
			s = s + ", PrezzoTot4=";
			s = s + FloatToStringa(ptr.Prezzo[4].PrezzoTotale );
			s = s + ", PrezzoTot5=";
			s = s + FloatToStringa(ptr.Prezzo[5].PrezzoTotale );
			s = s + ", PrezzoTot6=";
			s = s + FloatToStringa(ptr.Prezzo[6].PrezzoTotale );
			
			s = s + ", PrezzoNetto1=";
  			s = s + FloatToStringa(ptr.Prezzo[1].PrezzoNetto );
			s = s + ", PrezzoNetto2=";
			s = s + FloatToStringa(ptr.Prezzo[2].PrezzoNetto);
			s = s + ", PrezzoNetto3=";
			s = s + FloatToStringa(ptr.Prezzo[3].PrezzoNetto );
			s = s + ", PrezzoNetto4=";
			s = s + FloatToStringa(ptr.Prezzo[4].PrezzoNetto );
			s = s + ", PrezzoNetto5=";
			s = s + FloatToStringa(ptr.Prezzo[5].PrezzoNetto );
			s = s + ", PrezzoNetto6=";
			s = s + FloatToStringa(ptr.Prezzo[6].PrezzoNetto );
			
			s = s + ",PercSicurezza1=";
			s = s + FloatToStringa(ptr.Prezzo[1].PercentualeSicurezza );
			s = s + ", PercSicurezza2=";
			s = s + FloatToStringa(ptr.Prezzo[2].PercentualeSicurezza);
			s = s + ", PercSicurezza3=";
			s = s + FloatToStringa(ptr.Prezzo[3].PercentualeSicurezza );
			s = s + ", PercSicurezza4=";
			s = s + FloatToStringa(ptr.Prezzo[4].PercentualeSicurezza );
			s = s + ", PercSicurezza5=";
			s = s + FloatToStringa(ptr.Prezzo[5].PercentualeSicurezza );
			s = s + ", PercSicurezza6=";
			s = s + FloatToStringa(ptr.Prezzo[6].PercentualeSicurezza );
			
			s = s + ", PrezzoSicurezza1=";
			s = s + FloatToStringa(ptr.Prezzo[1].PrezzoSicurezza );
			s = s + ", PrezzoSicurezza2=";
			s = s + FloatToStringa(ptr.Prezzo[2].PrezzoSicurezza );
			s = s + ", PrezzoSicurezza3=";
			s = s + FloatToStringa(ptr.Prezzo[3].PrezzoSicurezza );
			s = s + ", PrezzoSicurezza4=";
			s = s + FloatToStringa(ptr.Prezzo[4].PrezzoSicurezza );
			s = s + ", PrezzoSicurezza5=";
			s = s + FloatToStringa(ptr.Prezzo[5].PrezzoSicurezza );
			s = s + ", PrezzoSicurezza6=";
			s = s + FloatToStringa(ptr.Prezzo[6].PrezzoSicurezza );

			s = s + ", DecimaliPrezzo1=";
			s = s + ptr.Prezzo[1].DecimaliValuta.ToString();
			s = s + ", DecimaliPrezzo2=";
			s = s + ptr.Prezzo[2].DecimaliValuta.ToString();
			s = s + ", DecimaliPrezzo3=";
			s = s + ptr.Prezzo[3].DecimaliValuta.ToString();
			s = s + ", DecimaliPrezzo4=";
			s = s + ptr.Prezzo[4].DecimaliValuta.ToString();
			s = s + ", DecimaliPrezzo5=";
			s = s + ptr.Prezzo[5].DecimaliValuta.ToString();
			s = s + ", DecimaliPrezzo6=";
			s = s + ptr.Prezzo[6].DecimaliValuta.ToString();

			s = s + ", PercManoOpera1=";
			s = s + FloatToStringa(ptr.Prezzo[1].PercentualeManoOpera );
			s = s + ", PercManoOpera2=";
			s = s + FloatToStringa(ptr.Prezzo[2].PercentualeManoOpera );
			s = s + ", PercManoOpera3=";
			s = s + FloatToStringa(ptr.Prezzo[3].PercentualeManoOpera );
			s = s + ", PercManoOpera4=";
			s = s + FloatToStringa(ptr.Prezzo[4].PercentualeManoOpera );
			s = s + ", PercManoOpera5=";
			s = s + FloatToStringa(ptr.Prezzo[5].PercentualeManoOpera );
			s = s + ", PercManoOpera6=";
			s = s + FloatToStringa(ptr.Prezzo[6].PercentualeManoOpera );

			s = s + ", PrezzoManoOpera1=";
			s = s + FloatToStringa(ptr.Prezzo[1].PrezzoManoOpera );
			s = s + ", PrezzoManoOpera2=";
			s = s + FloatToStringa(ptr.Prezzo[2].PrezzoManoOpera );
			s = s + ", PrezzoManoOpera3=";
			s = s + FloatToStringa(ptr.Prezzo[3].PrezzoManoOpera );
			s = s + ", PrezzoManoOpera4=";
			s = s + FloatToStringa(ptr.Prezzo[4].PrezzoManoOpera );
			s = s + ", PrezzoManoOpera5=";
			s = s + FloatToStringa(ptr.Prezzo[5].PrezzoManoOpera );
			s = s + ", PrezzoManoOpera6=";
			s = s + FloatToStringa(ptr.Prezzo[6].PrezzoManoOpera );

			s = s + " ";
  			s = s + "WHERE ClasseLunga='" + VerificaStringa(ptr.ClasseLunga) + "' And Suddivisione1=" + ptr.Suddivisione1.ToString();

			EseguiSQL(s);
		}
		/// <summary>
		/// Rewrites just one numbered column set, reading from ptr.Prezzo[colPrz]. For colPrz = 2
		/// it sets PrezzoTot2, PrezzoNetto2 and so on from Prezzo[2]. So data loaded by the list
		/// overload of DatiArticolo, which sits in Prezzo[1], has to be moved to slot colPrz before
		/// calling this.
		/// </summary>
		internal void AggiornaPrezziUnitari(DatiFileDt5Cla ptr,int colPrz)
		{
  			string s;
			s = "UPDATE ";
  			s = s + NomeTabella;

  			s = s + " Set PrezzoTot" + colPrz.ToString() + "=";
  			s = s + FloatToStringa(ptr.Prezzo[colPrz].PrezzoTotale );
			s = s + ", PrezzoNetto" + colPrz.ToString() + "=";
  			s = s + FloatToStringa(ptr.Prezzo[colPrz].PrezzoNetto );
			s = s + ",PercSicurezza" + colPrz.ToString() + "=";
			s = s + FloatToStringa(ptr.Prezzo[colPrz].PercentualeSicurezza );
			s = s + ", PrezzoSicurezza" + colPrz.ToString() + "=";
			s = s + FloatToStringa(ptr.Prezzo[colPrz].PrezzoSicurezza );
			s = s + ", DecimaliPrezzo" + colPrz.ToString() + "=";
			s = s + ptr.Prezzo[colPrz].DecimaliValuta.ToString();
			s = s + ", PercManoOpera" + colPrz.ToString() + "=";
			s = s + FloatToStringa(ptr.Prezzo[colPrz].PercentualeManoOpera );
			s = s + ", PrezzoManoOpera" + colPrz.ToString() + "=";
			s = s + FloatToStringa(ptr.Prezzo[colPrz].PrezzoManoOpera );
			s = s + " ";
  			s = s + "WHERE ClasseLunga='" + VerificaStringa(ptr.ClasseLunga) + "' And Suddivisione1=" + ptr.Suddivisione1.ToString();

			EseguiSQL(s);
		}
		/// <summary>
		/// Returns the selected price column for every article and sub-item of this archive (price
		/// list or elementary items), as a tree for editing.
		/// </summary>
		internal void ElencoArticoliModificaPrezzi(DataTable table, bool suddNum, int colPrz)
		{
			string qry;
			qry = "Select cla.ClasseBreve,cla.ClasseLunga,cla.Suddivisione1,des.DescrizioneQRY,";
  			qry = qry + "cla.PrezzoTot" + colPrz.ToString();
  			qry = qry + ",cla.PrezzoNetto" + colPrz.ToString();
  			qry = qry + ",cla.PercSicurezza" + colPrz.ToString();
  			qry = qry + ",cla.PrezzoSicurezza" + colPrz.ToString();
  			qry = qry + ",cla.PercManoOpera" + colPrz.ToString();
  			qry = qry + ",cla.PrezzoManoOpera" + colPrz.ToString();
  			qry = qry + ",cla.DecimaliPrezzo" + colPrz.ToString();
			// NVerbNewPrezzo is left unqualified; it exists only in the class table, so the name
			// is not ambiguous in the join.
			qry = qry + ",NVerbNewPrezzo ";
			// Unlike DatiArticolo, any table name containing "AP" selects the AP pair here.
			string cx = NomeTabella.IndexOf("AP") == -1 ? "" : "AP";
			qry = qry +	"From Dt5Cla" + cx + " cla, Dt5Des" + cx + " des Where des.ClasseLunga=cla.ClasseLunga And des.Suddivisione1=cla.Suddivisione1 ";
 			qry = qry + " Order By cla.ClasseLunga,cla.Suddivisione1";
			RebuildElencoArticoliLibro(qry,table, suddNum,true);
		}

		/// <summary>
		/// nVerb = -1 selects every row with a non-zero verbale number; any other value selects
		/// exactly that number, so nVerb = 0 returns the rows without one.
		/// </summary>
		internal void ElencoArticoliPerStampaNuoviPrezzi(DataTable elenco, int nVerb)
		{
			string qry="Select ClasseLunga,Suddivisione1 From " + NomeTabella;
			if (nVerb != -1)
			{
				qry = qry + " Where NVERBNEWPREZZO=" + nVerb.ToString() + " Order By ClasseLunga,Suddivisione1";
			}
			else
			{
				qry = qry + " Where NVERBNEWPREZZO<>0 Order By ClasseLunga,Suddivisione1";
			}
			elenco.Locale=System.Globalization.CultureInfo.InvariantCulture;
			GetDataAdapterNOTransaction(qry, elenco);
		}

		/// <summary>
		/// Every row, head and subdivision, in class order, for the summary print.
		/// </summary>
		internal void ElencoArticoliPerStampaSommario(DataTable elenco)
		{
			string qry="Select ClasseBreve,ClasseLunga,Suddivisione1 From " + NomeTabella + " Order By ClasseLunga,Suddivisione1";
			elenco.Locale=System.Globalization.CultureInfo.InvariantCulture;
			GetDataAdapterNOTransaction(qry, elenco);
		}

		/// <summary>
		/// Builds an inclusive class range query over all columns, in Init order for LeggiRecord.
		/// The bounds are used as given, without the ClasseArticolo normalisation used in
		/// QueryFromOpzioniStampaElencoPrezzi.
		/// </summary>
		internal string QueryFromStampaElencoPrezzi(string clsIniziale, string clsFinale)
		{
			string qry="Select * From " + NomeTabella;
			qry = qry + " Where ClasseLunga>='" + TestoSQL(clsIniziale) + "' And ClasseLunga<='" + TestoSQL(clsFinale) + "' Order By ClasseLunga,Suddivisione1,Suddivisione2";
			return qry;		
		}

		/// <summary>
		/// Fills tbl inside a transaction registered with the base class. When open is true the
		/// connection is opened before and closed after the fill; otherwise the caller must already
		/// hold it open. The adapter in slot 0 is disposed last.
		/// </summary>
		internal void GetAddTransazione(string qry,DataTable tbl,bool open)
		{
			tbl.Locale=System.Globalization.CultureInfo.InvariantCulture;
			if (open)
			{
				PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
			}
			AddTransazione(PtrConnessioneSQLiteNet4CSharp.StartTransazione());
			AddSQLiteDataAdapter(0, qry);
			((SQLiteDataAdapter)VectDataAdapter[0]).Fill(tbl);
			if (open)
			{
				PtrConnessioneSQLiteNet4CSharp.VerifyClose();
			}
			DisposeDataAdapter(0, true);
		}

		/// <summary>
		/// Builds the inclusive range query used to pick articles for deletion, returning only the
		/// key columns plus DecimaliPrezzo1.
		/// </summary>
		internal string QueryFromCancellazioneArticoliElencoPrezzi(string clsIniziale, string clsFinale)
		{
			string qry="Select CLASSEBREVE,ClasseLunga,Suddivisione1,DecimaliPrezzo1 From " + NomeTabella;
			qry = qry + " Where ClasseLunga>='" + TestoSQL(clsIniziale) + "' And ClasseLunga<='" + TestoSQL(clsFinale) + "' Order By ClasseLunga,Suddivisione1";
			return qry;
		}

		/// <summary>
		/// Returns the unit of measure of the exact class and subdivision pair, or "" when no row
		/// matches; qry is reused to hold the result.
		/// </summary>
		internal string GetUnitaMisura(string clsLunga, int sudd1, int sudd2)
		{
			string qry="Select Um From " + NomeTabella + " Where ClasseLunga='" +
									TestoSQL(clsLunga) + "' And Suddivisione1=" + sudd1.ToString() + " And Suddivisione2=" + sudd2.ToString();
			DataTable tbl = new DataTable();
			tbl.Locale=System.Globalization.CultureInfo.InvariantCulture;
			GetDataAdapterNOTransaction(qry,tbl);
			qry="";
			if (tbl.Rows.Count != 0)
			{
				qry = tbl.Rows[0]["Um"].ToString();
			}
			tbl.Dispose(); tbl=null;
			return qry;
		}
	}
}
