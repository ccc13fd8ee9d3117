using System.Data;

namespace ComWin2016.Calcoli.Stampe.Libri
{
    /*--------------------------------------------------------
   Rappresenta un oggetto StampaComputoMetrico con valorizzazione dei vari campi presenti in una riga di stampa
   --------------------------------------------------------*/
    class StampaComputoMetrico : StampaLibriVirtuale
    {
        /*--------------------------------------------------------
        Costruttori della classe
        --------------------------------------------------------*/
        public StampaComputoMetrico()
        {
        }

        /*--------------------------------------------------------
        Stampa i totali di una voce di capitolato
        --------------------------------------------------------*/
        protected override void StampaTotaliVoce(DataRow row, bool flagTotale)
        {
            //non utilizzata in questo oggetto
        }
    }
}
