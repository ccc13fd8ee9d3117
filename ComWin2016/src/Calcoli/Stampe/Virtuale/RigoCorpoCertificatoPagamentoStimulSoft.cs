/*
 * Holds the data for the body of a payment certificate printout: header strings such as the
 * municipality, contractor, contract and signatures, plus a fixed-size list of description/amount
 * entries. The named amount properties are views onto fixed positions of that list, so the list is
 * filled by position and the report reads the named fields. The constructor and MakeZero both run
 * Init, which blanks the strings and builds a fresh list.
 */
using System.Collections.Generic;
using ComWin2016.Calcoli.Appoggio;

namespace ComWin2016.Calcoli.Stampe.Virtuale
{
	internal class RigoCorpoCertificatoPagamentoStimulsoft
	{
		private string _comune;
		public string Comune
		{
			get { return _comune; }
			set { _comune = value; }
		}

		private string _prov;
		public string Provincia
		{
			get { return _prov; }
			set { _prov = value; }
		}

		private string _enteApp;
		public string EnteAppaltante
		{
			get { return _enteApp; }
			set { _enteApp = value; }
		}

		private string _descrLav;
		public string DescrLavori
		{
			get { return _descrLav; }
			set { _descrLav = value; }
		}

		private string _impr;
		public string Impresa
		{
			get { return _impr; }
			set { _impr = value; }
		}

		private string _cert;
		public string Certificato
		{
			get { return _cert; }
			set { _cert = value; }
		}

		private string _contr;
		public string Contratto
		{
			get { return _contr; }
			set { _contr = value; }
		}

		private string _certifica;
		public string Certifica
		{
			get { return _certifica; }
			set { _certifica = value; }
		}

		private string _citta;
		public string Citta
		{
			get { return _citta; }
			set { _citta = value; }
		}

		private string _f1;
		public string Firma1
		{
			get { return _f1; }
			set { _f1 = value; }
		}

		private string _f2;
		public string Firma2
		{
			get { return _f2; }
			set { _f2 = value; }
		}

		/// <summary>
		/// Exposed without a setter, so entries are changed through the list itself, not by
		/// replacing it.
		/// </summary>
		private List<RigoImportiTotaliSomme> _vectImporti;
		public List<RigoImportiTotaliSomme> Importi
		{
			get { return _vectImporti; }
		}

		private int _decVal;
		public int DecimaliValuta
		{
			get { return _decVal; }
			set { _decVal = value; }
		}

		/// <summary>
		/// Each property from here down reads one fixed slot of the list; for example
		/// ImportoDetrai3 reads slot 7. The order in which the list is filled therefore decides
		/// what each report field shows.
		/// </summary>
		public string DescrizioneLavori
		{
			get { return _vectImporti[0].Descrizione; }
		}

		public double ImportoLavori
		{
			get { return _vectImporti[0].Importo; }
		}

		public string DescrizioneMaoOpera
		{
			get { return _vectImporti[1].Descrizione; }
		}

		public double ImportoManoOpera
		{
			get { return _vectImporti[1].Importo; }
		}

		public string DescrizioneMateriali
		{
			get { return _vectImporti[2].Descrizione; }
		}
		
		public double ImportoMateriali
		{
			get { return _vectImporti[2].Importo; }
		}

		public string DescrizioneAnticipazioneFatture
		{
			get { return _vectImporti[3].Descrizione; }
		}

		public double ImportoAnticipazioneFatture
		{
			get { return _vectImporti[3].Importo; }
		}

		/// <summary>
		/// Slots 4 and 10 through 13 have only an amount property here, with no matching
		/// description property.
		/// </summary>
		public double ImportoSommano
		{
			get { return _vectImporti[4].Importo; }
		}

		public string DescrizioneDetrai1
		{
			get { return _vectImporti[5].Descrizione; }
		}
		
		public double ImportoDetrai1
		{
			get { return _vectImporti[5].Importo; }
		}

		public string DescrizioneDetrai2
		{
			get { return _vectImporti[6].Descrizione; }
		}

		public double ImportoDetrai2
		{
			get { return _vectImporti[6].Importo; }
		}

		public string DescrizioneDetrai3
		{
			get { return _vectImporti[7].Descrizione; }
		}
		
		public double ImportoDetrai3
		{
			get { return _vectImporti[7].Importo; }
		}

		public string DescrizioneDetrai4
		{
			get { return _vectImporti[8].Descrizione; }
		}

		public double ImportoDetrai4
		{
			get { return _vectImporti[8].Importo; }
		}

		public string DescrizioneDetrai5
		{
			get { return _vectImporti[9].Descrizione; }
		}

		public double ImportoDetrai5
		{
			get { return _vectImporti[9].Importo; }
		}

		public double ImportoCertificatiPrecedenti
		{
			get { return _vectImporti[10].Importo; }
		}

		public double ImportoTotaleDeduzioni
		{
			get { return _vectImporti[11].Importo; }
		}

		public double ImportoCreditoImpresa
		{
			get { return _vectImporti[12].Importo; }
		}

		public double ImportoArrotondato
		{
			get { return _vectImporti[13].Importo; }
		}

		public string DescrizioneIva
		{
			get { return _vectImporti[14].Descrizione; }
		}

		public double ImportoIva
		{
			get { return _vectImporti[14].Importo; }
		}

		public string DescrizioneTotaleIva
		{
			get { return _vectImporti[15].Descrizione; }
		}

		public double ImportoTotaleIva
		{
			get { return _vectImporti[15].Importo; }
		}

		public RigoCorpoCertificatoPagamentoStimulsoft()
		{
			Init();
		}

		/// <summary>
		/// Strings start empty rather than null, so a report field bound to them prints blank when
		/// nothing is set.
		/// </summary>
		private void Init()
		{
			Comune = "";
			Provincia = "";
			EnteAppaltante = "";
			DescrLavori = "";
			Impresa = "";
			Certificato = "";
			Contratto = "";
			Certifica = "";
			Citta = "";
			Firma1 = "";
			Firma2 = "";
			DecimaliValuta = 0;
			_vectImporti = new List<RigoImportiTotaliSomme>();
			// The loop bound is inclusive, so a runs from 0 to 20 and the list holds 21 entries.
			// Every index read by the properties above, up to 15, is therefore in range.
			for (int a = 0; a <= 20; a++)
			{
				_vectImporti.Add(new RigoImportiTotaliSomme());									
			}
		}

		/// <summary>
		/// Resetting reruns Init, which assigns a new list. A reference obtained earlier from
		/// Importi keeps pointing at the old entries, not the reset ones.
		/// </summary>
		public void MakeZero()
		{
			Init();
		}
	}
}
