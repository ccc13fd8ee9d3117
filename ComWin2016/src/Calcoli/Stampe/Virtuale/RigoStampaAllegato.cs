using System.Drawing;


namespace ComWin2016.Calcoli.Stampe.Virtuale
{
	/// <summary>
	/// Attachment row built on the print row. The properties below only rename base members, so
	/// both names read and write the same value.
	/// </summary>
	internal class RigoStampaAllegato:RigaStampaStimulSoft
	{
		/// <summary>
		/// Indica il numero di allegato -> NumeroCertificato
		/// </summary>
		public int NumeroAllegato
		{
			get { return NumeroCertificato; }
			set { NumeroCertificato = value; }
		}

		/// <summary>
		/// Indica la descrizione dell'allegato -> DescrizioneArticolo
		/// </summary>
		public string DescrizioneAllegato
		{
			get { return DescrizioneArticolo; }
			set { DescrizioneArticolo = value; }
		}		

		/// <summary>
		/// Indica il numero di registrazione -> NumeroOrdine
		/// </summary>
		public int NumeroRegistrazione
		{
			get{return NumeroOrdine;}
			set{NumeroOrdine = value;}
		}

		/// <summary>
		/// Indica il numero di riga di registrazione -> NumeroProgressivo
		/// </summary>
		public int NumweroRigaRegistrazione
		{
			get{return NumeroProgressivo;}
			set{NumeroProgressivo = value;}
		}

		/// <summary>
		/// Indica l'allegato dell'archivio
		/// </summary>
		public Image Allegato { get; set; }

		public RigoStampaAllegato()
		{
			Init();
		}

		private void Init()
		{
			// Starts with no image until one is assigned.
			Allegato = null;
		}


	}
}
