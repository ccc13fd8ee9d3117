/*
 * Holds one previous certificate's number, date, description, amount and currency decimals for a
 * printed line. The constructor and MakeZero both run Init, which sets the strings to empty and
 * the numbers to zero.
 */
namespace ComWin2016.Calcoli.Stampe.Virtuale
{
	internal class RigoDatiCertificatiPrecedentiStimulsoft
	{
		private string _nCertif;
		public string NumeroCertificato
		{
			get { return _nCertif; }
			set { _nCertif = value; }
		}

		private string _dtCertif;
		public string DataCertificato
		{
			get { return _dtCertif; }
			set { _dtCertif = value; }
		}

		private string _descrCertif;
		public string DescrizioneCertificato
		{
			get { return _descrCertif; }
			set { _descrCertif = value; }
		}

		private double _iCertif;
		public double ImportoCertificato
		{
			get { return _iCertif; }
			set { _iCertif = value; }
		}

		private int _nDecValuta;
		public int DecimaliValuta
		{
			get { return _nDecValuta; }
			set { _nDecValuta = value; }
		}

		public RigoDatiCertificatiPrecedentiStimulsoft()
		{
			Init();
		}

		private void Init()
		{
			NumeroCertificato = "";
			DataCertificato = "";
			DescrizioneCertificato = "";
			ImportoCertificato = 0;
			DecimaliValuta = 0;
		}

		/// <summary>
		/// Clears the instance in place, so the same object can be refilled for another
		/// certificate.
		/// </summary>
		public void MakeZero()
		{
			Init();
		}
	}
}
