/*
 * Same computation as CalcoloImportiComputoSicurezza; the only change is that the row prices come
 * from CalcolaPrezzoSommaSicurezza.
 */
namespace ComWin2016.Calcoli.Prezzi
{
    class CalcoloImportiComputoSicurezzaSommaSicurezza : CalcoloImportiComputoSicurezza
    {
        protected override void AllocaCalcolaPrezzoSicurezza()
        {
            CalcolaPrezzoSicurezza = new CalcolaPrezzoSommaSicurezza();
            CalcolaPrezzoSicurezza.PtrLavoro = base.PtrLavoro;
        }//Fine metodo
    }//Fine classe
}
