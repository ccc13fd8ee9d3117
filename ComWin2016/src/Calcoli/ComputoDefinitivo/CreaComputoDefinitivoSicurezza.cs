/*
 * A safety-costs variant of the final estimate builder. It supplies the default class prefix, the
 * subdivision type used to check for existing measurements, and the table extension used when
 * copying the whole work.
 */
using ComWin2016.Calcoli.Gestione;
namespace ComWin2016.Calcoli.ComputoDefinitivo
{
    class CreaComputoDefinitivoSicurezza : CreaComputoDefinitivo
    {
        public CreaComputoDefinitivoSicurezza()
        {

        }

        /// <summary>
        /// Fills the prefix only when it is null or empty, and leaves a prefix that is already set
        /// unchanged.
        /// </summary>
        protected override void VerificaPrefissoClasse()
        {
            if (string.IsNullOrEmpty(PrefissoClasse))
                PrefissoClasse = "ZSIC";
        }

        protected override bool IsMisurePresenti()
        {
            // Work subdivision type 4 (ACorpo 4, safety) is passed through to the base check for
            // existing measurements.
            const int TIPO_SUDDIVISIONE_SICUREZZA = 4;

            return IsMisurePresenti(TIPO_SUDDIVISIONE_SICUREZZA);
        }

        protected override void CopiaLavoroIntegrale()
        {
            CopiaLavoroIntegrale(EstensioneNomeTabella.EXT_1COMPUTOSICUREZZA);
        }
    }
}
