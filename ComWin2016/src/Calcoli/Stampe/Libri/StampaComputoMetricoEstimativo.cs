namespace ComWin2016.Calcoli.Stampe.Libri
{
    /*--------------------------------------------------------
   Rappresenta un oggetto StampaComputoMetricoEstimativo con valorizzazione dei vari campi presenti in una riga di stampa
   --------------------------------------------------------*/
    class StampaComputoMetricoEstimativo : StampaLibriVirtuale
    {
        /*--------------------------------------------------------
        Costruttori della classe
        --------------------------------------------------------*/
        public StampaComputoMetricoEstimativo()
        {
        }
    }
}
