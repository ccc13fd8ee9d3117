/*
 * Holds the shared settings of one elenco prezzi: a progressive number, a title, a subdivision
 * flag and four parallel string lists holding description, currency code, rounding code and
 * relation, one value per price number. The constructor leaves each list with a single null at
 * index 0. MakeZero replaces that with empty strings for indices 0 to n, keeping the four lists
 * the same length.
 */
using System.Collections.Generic;


/// <summary>
/// Modello di file riassunto delle caratteristiche degli elenchi prezzi a cui appartengono vari
/// libretti misure. Ogni libretto puo avere poi varie partizioni ognuna appartenente
/// ad un diverso elenco prezzi
/// </summary>
namespace ComWin2016.Calcoli.FilesElencoPrezzi
{
    internal class DatiFileNrd
    {
        private int progr;
        private string titoEp;
        private bool classNumericaSudd;
        private List< string > descrPrezzo;
        private List< string > codValuta;
        private List< string > codArrotondamento;
        private List<string> relazPrezzo;

        public int Progressivo
        {
            get { return progr; }
            set { progr = value; }
        }
        public string TitoloElencoPrezzi
        {
            get { return titoEp; }
            set { titoEp = value; }
        }
        public bool ClassificazioneNumericaSudd
        {
            get { return classNumericaSudd; }
            set { classNumericaSudd = value; }
        }

        public List< string > DescrizionePrezzo
        {
            get { return descrPrezzo; }
        }
        public List< string > CodiceArrotondamento
        {
            get { return codArrotondamento; }
        }
        public List< string > CodiceValuta
        {
            get { return codValuta; }
        }
        public List<string> RelazionePrezzo
        {
            get { return relazPrezzo; }
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        public DatiFileNrd()
        {
            Init();
            Alloca();
        }

        /// <summary>
        /// Init delle variabili
        /// </summary>
        private void Init()
        {
            Progressivo = 0;
            TitoloElencoPrezzi = "";
            ClassificazioneNumericaSudd = false;
            descrPrezzo = null;
            codValuta = null;
            codArrotondamento = null;
            relazPrezzo = null;
        }

        /// <summary>
        /// Allocazioni
        /// </summary>
        private void Alloca()
        {
            descrPrezzo = new List< string >();
            codValuta = new List< string >();
            codArrotondamento = new List< string >();
            relazPrezzo = new List<string>();

            // The null placeholders give each list an index 0 before MakeZero is called, so
            // reading entry 0 does not go out of range.
            DescrizionePrezzo.Add( null );
            CodiceValuta.Add( null );
            CodiceArrotondamento.Add( null );
            RelazionePrezzo.Add( null );
        }
        /// <summary>
        /// Asseganzione valor 0 dopo avere eliminato  tutto
        /// </summary>
        public void MakeZero(int n)
        {
            DescrizionePrezzo.Clear();
            CodiceValuta.Clear();
            CodiceArrotondamento.Clear();
            RelazionePrezzo.Clear();
            // The bound is inclusive: n equal to 4 gives 5 empty strings per list, indices 0 to 4,
            // and a negative n leaves all four lists empty.
            for(int i=0;i<=n;i++)
            {
                DescrizionePrezzo.Add( "" );
                CodiceValuta.Add( "" );
                CodiceArrotondamento.Add( "" );
                RelazionePrezzo.Add( "" );
            }
        }
    }
}
