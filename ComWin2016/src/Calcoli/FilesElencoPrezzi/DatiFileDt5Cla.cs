/*
 * Holds one record of the dt5 data file as filled from a query: classification codes,
 * subdivisions, descriptions, access key, unit, image and a list of price entries. Both
 * constructors run Init and then Alloca, which creates the price list and calls MakeZero to fill
 * it with NUMEROPREZZI + 1 entries, so indices 0 to NUMEROPREZZI are valid after construction. The
 * copy constructor then calls Assign to take the source's values. AssignPrezzo fills a single
 * price entry from a DataRow whose column names end with that entry's index.
 */
using System.Collections.Generic;
using System.Data;


/// <summary>
/// Modello di file dati con estensione dt5
/// UNO E PRELEVATO DALLA QUERY (IN UN DATA SET)
/// </summary>
namespace ComWin2016.Calcoli.FilesElencoPrezzi
{
    internal class DatiFileDt5Cla
    {
        /// <summary>
        /// Type value passed to every PrezzoArticolo that MakeZero creates; MakeZero itself never
        /// changes this field.
        /// </summary>
        private int _tipoCalcoloMOpera;
        private int _id;
        private string clsLunga;
        private string clsCorta;
        private int sudd1; // attento:: Se il campo è interpretato come numero la query ordina per numero
        private int sudd2;
        private string descrRTF;
        private string descrBreve;
        private string chAccesso;
        private string uMisura;
        private string descrQRY;
        /// <summary>
        /// Price entries indexed by price number. There is no public setter, so only Alloca creates
        /// the list, and MakeZero and Assign refill it in place.
        /// </summary>
        private List< Calcoli.ElencoPrezzi.PrezzoArticolo > prz;
        private int nVerbNewPrz;

        private byte[] _immagine;

        private string _sudd1Displ;

        public int TipoCalcoloMOpera
        {
            get { return _tipoCalcoloMOpera; }
            set { _tipoCalcoloMOpera = value; }
        }
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }
        public string ClasseLunga
        {
            get { return clsLunga; }
            set { clsLunga = value; }
        }
        public string ClasseCorta
        {
            get { return clsCorta; }
            set { clsCorta = value; }
        }
        public int Suddivisione1
        {
            get { return sudd1; }
            set { sudd1 = value; }
        }
        public int Suddivisione2
        {
            get { return sudd2; }
            set { sudd2 = value; }
        }
        public string Suddivisione1Display
        {
            get { return _sudd1Displ; }
            set { _sudd1Displ = value; }
        }
        public string DescrizioneRTF
        {
            get { return descrRTF; }
            set { descrRTF = value; }
        }
        /// <summary>
        /// Read-only text for printing. It returns the RTF description when that is neither null
        /// nor empty, otherwise the query description; for example, an empty RTF with query text
        /// "Scavo" yields "Scavo".
        /// </summary>
        public string DescrizioneRTFStampa
        {
            get
            {
                if ( string.IsNullOrEmpty(descrRTF)==false )
                    return descrRTF;
                return descrQRY;
            }
        }
        public string DescrizioneBreve
        {
            get { return descrBreve; }
            set { descrBreve = value; }
        }
        public string ChiaveAccesso
        {
            get { return chAccesso; }
            set { chAccesso = value; }
        }
        public string UnitaMisura
        {
            get { return uMisura; }
            set { uMisura = value; }
        }
        public string DescrizioneQRY
        {
            get { return descrQRY; }
            set { descrQRY = value; }
        }
        public List< Calcoli.ElencoPrezzi.PrezzoArticolo > Prezzo
        {
            get { return prz; }
        }
        public int NumeroVerbaleNuovoPrezzo
        {
            get { return nVerbNewPrz; }
            set { nVerbNewPrz = value; }
        }
        public byte[] Immagine
        {
            get { return _immagine; }
            set { _immagine = value; }
        }

        /// <summary>
        /// Cosstruttore di default
        /// </summary>
        public DatiFileDt5Cla( int tipo )
        {
            // Set before Alloca so the stored type matches the one used to build the price
            // entries.
            TipoCalcoloMOpera = tipo;
            Init();
            Alloca( tipo );
        }
        /// <summary>
        /// Costruttore di copia
        /// </summary>
        /// <param name="s"></param>
        public DatiFileDt5Cla( DatiFileDt5Cla s )
        {
            TipoCalcoloMOpera = s.TipoCalcoloMOpera;
            // Init and Alloca run first so the price list exists at full length before Assign
            // clears and refills it.
            Init();
            Alloca( s.TipoCalcoloMOpera );

            Assign( s );
        }

        /// <summary>
        /// Init delle variabili
        /// </summary>
        private void Init()
        {
            ClasseLunga = "";
            ClasseCorta = "";
            Suddivisione1 = 0;
            Suddivisione2 = 0;
            DescrizioneRTF = "";
            DescrizioneBreve = "";
            ChiaveAccesso = "";
            UnitaMisura = "";
            DescrizioneQRY = "";
            prz = null;
            Immagine = null;
            NumeroVerbaleNuovoPrezzo = 0;
            Suddivisione1Display = "";
        }

        /// <summary>
        /// Allocazioni
        /// </summary>
        private void Alloca( int tipo )
        {
            // The list must exist before MakeZero, which calls Prezzo.Clear and Prezzo.Add on it.
            prz = new List< Calcoli.ElencoPrezzi.PrezzoArticolo >();
            MakeZero( tipo );
        }

        /// <summary>
        /// Azzeramento del file
        /// </summary>
        public void MakeZero(int tipoMopera)
        {
            // Unlike Init, this also resets ID, while TipoCalcoloMOpera keeps its value.
            ID = 0;
            ClasseLunga="";
            ClasseCorta="";
            Suddivisione1 = 0;
            Suddivisione2 = 0;
            DescrizioneRTF="";
            DescrizioneBreve="";
            ChiaveAccesso="";
            UnitaMisura="";
            DescrizioneQRY="";
            Immagine= null;
            NumeroVerbaleNuovoPrezzo = 0;
            Suddivisione1Display = "";
            Prezzo.Clear();
            // The bound is inclusive, so with NUMEROPREZZI equal to 3 the list gets 4 entries,
            // indices 0 to 3.
            for ( int i = 0; i <= Definizioni.DefinizioniGenerali.NUMEROPREZZI; i++ )
                Prezzo.Add( new Calcoli.ElencoPrezzi.PrezzoArticolo(tipoMopera) );
        }
        /// <summary>
        /// Assegnazione corpo
        /// </summary>
        /// <param name="s"></param>
        public void Assign( DatiFileDt5Cla s )
        {
            ID = s.ID;
            ClasseLunga = s.ClasseLunga;
            ClasseCorta = s.ClasseCorta;
            Suddivisione1 = s.Suddivisione1;
            Suddivisione2 = s.Suddivisione2;
            DescrizioneRTF = s.DescrizioneRTF;
            DescrizioneBreve = s.DescrizioneBreve;
            ChiaveAccesso = s.ChiaveAccesso;
            UnitaMisura = s.UnitaMisura;
            DescrizioneQRY = s.DescrizioneQRY;
            NumeroVerbaleNuovoPrezzo = s.NumeroVerbaleNuovoPrezzo;
            // Array assignment copies the reference, so both objects share the same image bytes.
            Immagine = s.Immagine;

            // The list is rebuilt with entries of type 0 rather than the source's type. Index 0
            // gets a fresh entry and only indices 1 to NUMEROPREZZI take the source's values, so
            // the source list needs at least NUMEROPREZZI + 1 entries.
            Prezzo.Clear();
            Prezzo.Add( new Calcoli.ElencoPrezzi.PrezzoArticolo(0) );
            for ( int i = 1; i <= Definizioni.DefinizioniGenerali.NUMEROPREZZI; i++ )
            {
                Prezzo.Add(new Calcoli.ElencoPrezzi.PrezzoArticolo(0));
                Prezzo[i].Assign(s.Prezzo[i]);
            }
        }

        /// <summary>
        /// Assegna un riga prezzo
        /// </summary>
        /// <param name="row"></param>
        /// <param name="colPrz"></param>
        public void AssignPrezzo(DataRow row, int colPrz)
        {
            // Column names are the field name plus the index; for example, colPrz 2 reads
            // PrezzoNetto2, PercManoOpera2 and so on. colPrz must be a valid index into Prezzo,
            // and a DBNull cell makes Convert throw InvalidCastException.
            Prezzo[colPrz].PrezzoNetto = System.Convert.ToDouble(row["PrezzoNetto" + colPrz]);
            Prezzo[colPrz].PercentualeManoOpera = System.Convert.ToDouble(row["PercManoOpera" + colPrz]);
            Prezzo[colPrz].PrezzoManoOpera = System.Convert.ToDouble(row["PrezzoManoOpera" + colPrz]);
            Prezzo[colPrz].PercentualeSicurezza = System.Convert.ToDouble(row["PercSicurezza" + colPrz]);
            Prezzo[colPrz].PrezzoSicurezza = System.Convert.ToDouble(row["PrezzoSicurezza" + colPrz]);
            Prezzo[colPrz].PrezzoTotale = System.Convert.ToDouble(row["PrezzoTot" + colPrz]);
            Prezzo[colPrz].DecimaliValuta = System.Convert.ToInt32(row["DecimaliPrezzo" + colPrz]);
        }
    }
}
