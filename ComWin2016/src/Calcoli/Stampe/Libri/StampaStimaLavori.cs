/*
 * Stima lavori print that follows the StampaLibriVirtuale flow and only changes how a measured
 * entry is finished.
 */
using ComWin2016.Calcoli.Stampe.Virtuale;
using System.Data;
using ElreDex.NumeriLettere;

namespace ComWin2016.Calcoli.Stampe.Libri {
  class StampaStimaLavori : StampaLibriVirtuale {

    public StampaStimaLavori() {
    }

    /// <summary>
    /// Fills the last row already in VectRecordsStampa instead of adding one, so at least one row
    /// must exist. It sets that row's total unit and the unit's decimals.
    /// </summary>
    protected override void StampaMisureVoce(DataRow row, string um, int progrRegistrazione) {
      int dec;

      #region Stampa delle misure del record trovato
      dec = PtrLavoro.PtrMagazzino.DecimaliUnitaMisura(um);
      int inePost = VectRecordsStampa.Count - 1;
      AssegnaDatiDefault(inePost);
      VectRecordsStampa[inePost].RigoTotale.UnitaMisura = um;
      VectRecordsStampa[inePost].RigoTotale.DecimaliMisura = dec;
      #endregion

    }


  }
}
