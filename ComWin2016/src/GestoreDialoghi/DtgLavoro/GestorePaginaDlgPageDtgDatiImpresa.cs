/*
 * Moves the company data of a job back and forth between the edit controls of a dialog page and
 * the job's general-data file object. The constructor keeps the page and the job. FileToForm fills
 * the controls from the file object, and FormToFile writes the controls back into it, covering the
 * same fields in the same groups. Text fields are copied as they are, numbers pass through string
 * conversion, and dates go through the shared dialog utilities. DisposeDati drops both references,
 * so it must come after the last load or save.
 */
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Utility;
using ComWin2016.Dialoghi.DatiGenLavoro;
using System;
using TsLibreriaGenericaCSharp.ConversioneValori;

namespace ComWin2016.GestoreDialoghi.DtgLavoro
{
    internal class GestorePaginaDlgPageDtgDatiImpresa 
    {
        /// <summary>
        /// Read-only view of the job reference. Both copy methods fetch the file object through it
        /// on every call, so they always work on the job's current file object.
        /// </summary>
        private Calcoli.Gestione.Lavoro PtrLavoroAttuale { get { return _ptrLavoroAttuale; } }
        /// <summary>
        /// The page whose controls are read and written. It is set once by the constructor and
        /// cleared by DisposeDati.
        /// </summary>
        private DlgPageDtgDatiImpresa ptrDlgPageDtgDatiImpresa;
        private Lavoro            _ptrLavoroAttuale; 

        /// <summary>
        /// Only stores the two references. No data is copied until FileToForm or FormToFile is
        /// called.
        /// </summary>
        public GestorePaginaDlgPageDtgDatiImpresa(DlgPageDtgDatiImpresa ptr, Lavoro ptrLav)
        {
            _ptrLavoroAttuale = ptrLav;
            ptrDlgPageDtgDatiImpresa   = ptr;
            InitCampiDateEdit();
        }
        private void InitCampiDateEdit()
        {
        }
        /// <summary>
        /// Shows numeric values with ToString under the current culture. For example, 12.5 appears
        /// as "12,5" under a comma-decimal culture, and FormToFile reads that text back to the same
        /// value.
        /// </summary>
        public void FileToForm()
        {
            FileDatiGeneraliLavoro ptrFileDati = PtrLavoroAttuale.PtrFileDatiGeneraliLavoro;
            
            ptrDlgPageDtgDatiImpresa.txtEdRagSocialeImpresa.Text = ptrFileDati.GetRagSocImpresa();
            ptrDlgPageDtgDatiImpresa.txtEdRapprLegale.Text       = ptrFileDati.GetRapprLegale();
            ptrDlgPageDtgDatiImpresa.txtEdResImpr.Text           = ptrFileDati.GetResidenzaImpresa();
            ptrDlgPageDtgDatiImpresa.txtEdIntestaSal1.Text       = ptrFileDati.GetRigo1Sal();
            ptrDlgPageDtgDatiImpresa.txtEdIntestaSal2.Text       = ptrFileDati.GetRigo2Sal();
            ptrDlgPageDtgDatiImpresa.txtEdIntestaSal3.Text       = ptrFileDati.GetRigo3Sal();
            ptrDlgPageDtgDatiImpresa.txtPosInail.Text            = ptrFileDati.GetPosInailImpresa();
            ptrDlgPageDtgDatiImpresa.txtEdTipoInail.Text         = ptrFileDati.GetTipoPosInailImpresa();
            ptrDlgPageDtgDatiImpresa.txtEdSedeInail.Text         = ptrFileDati.GetSedeInail();
            ptrDlgPageDtgDatiImpresa.txtPosInps.Text             = ptrFileDati.GetPosInpsImpresa();
            ptrDlgPageDtgDatiImpresa.txtEdTipoPosInps.Text       = ptrFileDati.GetTipoPosInpsImpresa();
            ptrDlgPageDtgDatiImpresa.txtEdSedeInps.Text          = ptrFileDati.GetSedeInps();
            ptrDlgPageDtgDatiImpresa.txtEdPivaImpr.Text          = ptrFileDati.GetPivaImpresa();
            ptrDlgPageDtgDatiImpresa.txtEdPivaComune.Text        = ptrFileDati.GetPivaComune();

            // Policy, worker and amount fields. Dates go to the date editors through the shared
            // helper, and numbers are turned into plain text.
            ptrDlgPageDtgDatiImpresa.txtEdNPolizza.Text               = ptrFileDati.GetNPolizza();
            UtilityDialoghiVari.AssegnaDataDXDateEdit(ptrDlgPageDtgDatiImpresa.dtEdDataPolizza, ptrFileDati.GetDataPolizza());
            ptrDlgPageDtgDatiImpresa.txtEdDecoPolizza.Text            = ptrFileDati.GetDecorrPolizza();
            UtilityDialoghiVari.AssegnaDataDXDateEdit(ptrDlgPageDtgDatiImpresa.dtEdScadPolizza, ptrFileDati.GetDataScadPolizza());
            ptrDlgPageDtgDatiImpresa.txtEdNOperai.Text                = ptrFileDati.GetNOperai().ToString();
            ptrDlgPageDtgDatiImpresa.txtEdPercIncid.Text              = ptrFileDati.GetPercIncidenzaOpera().ToString();
            ptrDlgPageDtgDatiImpresa.txtImpoSpese.Text                = ptrFileDati.GetImpoSpeseOpera().ToString();
            ptrDlgPageDtgDatiImpresa.txtEdImpoProgestto.Text          = ptrFileDati.GetImportoProgetto().ToString();
            ptrDlgPageDtgDatiImpresa.txtEdUtiliImpre.Text             = ptrFileDati.GetMaggUtiliImpresa().ToString();
            ptrDlgPageDtgDatiImpresa.txtPercFatture.Text              = ptrFileDati.GetMaggFatture().ToString();

            // Two DURC document pairs, one initial and one for end of works, each with a number
            // text and a date.
            ptrDlgPageDtgDatiImpresa.txtNDurc.Text = ptrFileDati.GetNumeroDoumentoDurcIniziale();
            UtilityDialoghiVari.AssegnaDataDXDateEdit(ptrDlgPageDtgDatiImpresa.dtEdDataDurc, ptrFileDati.GetDataDocumentoDurcIniziale());
            ptrDlgPageDtgDatiImpresa.txtNDurcFineLavori.Text = ptrFileDati.GetNumeroDoumentoDurcFinale();
            UtilityDialoghiVari.AssegnaDataDXDateEdit(ptrDlgPageDtgDatiImpresa.dtEdDataDurcFineLavori, ptrFileDati.GetDataDocumentoDurcFinale());
        }
        /// <summary>
        /// Writes the fields in the same groups as FileToForm. The setters are called one after
        /// another with no rollback, so if a step throws, the fields stored before it stay changed.
        /// </summary>
        public void FormToFile()
        {
            // One date object is reused for all four dates. Each Set is placed directly before the
            // setter that stores it, so every setter gets the date that was just read. Keep those
            // pairs together when reordering.
            ElreDex.Date.TsCsDate ptrDate = new ElreDex.Date.TsCsDate();
            FileDatiGeneraliLavoro ptrFileDati = PtrLavoroAttuale.PtrFileDatiGeneraliLavoro;
           

            // Texts are stored exactly as typed. Nothing here trims or checks them.
            ptrFileDati.SetRagSocImpresa(ptrDlgPageDtgDatiImpresa.txtEdRagSocialeImpresa.Text);
            ptrFileDati.SetRapprLegale(ptrDlgPageDtgDatiImpresa.txtEdRapprLegale.Text);
            ptrFileDati.SetResidenzaImpresa(ptrDlgPageDtgDatiImpresa.txtEdResImpr.Text);
            ptrFileDati.SetRigo1Sal(ptrDlgPageDtgDatiImpresa.txtEdIntestaSal1.Text);
            ptrFileDati.SetRigo2Sal(ptrDlgPageDtgDatiImpresa.txtEdIntestaSal2.Text);
            ptrFileDati.SetRigo3Sal(ptrDlgPageDtgDatiImpresa.txtEdIntestaSal3.Text);
            ptrFileDati.SetPosInailImpresa(ptrDlgPageDtgDatiImpresa.txtPosInail.Text);
            ptrFileDati.SetTipoPosInailImpresa(ptrDlgPageDtgDatiImpresa.txtEdTipoInail.Text);
            ptrFileDati.SetSedeInail(ptrDlgPageDtgDatiImpresa.txtEdSedeInail.Text);
            ptrFileDati.SetPosInpsImpresa(ptrDlgPageDtgDatiImpresa.txtPosInps.Text);
            ptrFileDati.SetTipoPosInpsImpresa(ptrDlgPageDtgDatiImpresa.txtEdTipoPosInps.Text);
            ptrFileDati.SetSedeInps(ptrDlgPageDtgDatiImpresa.txtEdSedeInps.Text);
            ptrFileDati.SetPivaImpresa(ptrDlgPageDtgDatiImpresa.txtEdPivaImpr.Text);
            ptrFileDati.SetPivaComune(ptrDlgPageDtgDatiImpresa.txtEdPivaComune.Text);

            ptrFileDati.SetNPolizza (ptrDlgPageDtgDatiImpresa.txtEdNPolizza.Text);
            //*** DATA POLIZZA
            ptrDate.Set(UtilityDialoghiVari.GetData(ptrDlgPageDtgDatiImpresa.dtEdDataPolizza));
            ptrFileDati.SetDataPolizza (ptrDate);
            ptrFileDati.SetDecorrPolizza(ptrDlgPageDtgDatiImpresa.txtEdDecoPolizza.Text);
            //*** DATA SCADENZA POLIZZA
            ptrDate.Set(UtilityDialoghiVari.GetData(ptrDlgPageDtgDatiImpresa.dtEdScadPolizza));
            ptrFileDati.SetDataScadPolizza(ptrDate);
            // Empty or non-integer text stores 0 workers, the count a new job starts with.
            int.TryParse(ptrDlgPageDtgDatiImpresa.txtEdNOperai.Text, out int nOperai);
            ptrFileDati.SetNOperai(nOperai);
            // Dots are turned into the current decimal separator before parsing, so "12.5" and "12,5" are both read as
            // twelve and a half when the current culture uses a comma as its decimal separator.
            // Under a dot-decimal culture the result depends on how that culture treats the comma.
            ptrFileDati.SetPercIncidenzaOpera(Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiImpresa.txtEdPercIncid.Text)));
            ptrFileDati.SetImpoSpeseOpera(Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiImpresa.txtImpoSpese.Text)));
            ptrFileDati.SetImportoProgetto(Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiImpresa.txtEdImpoProgestto.Text)));
            ptrFileDati.SetMaggUtiliImpresa(Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiImpresa.txtEdUtiliImpre.Text)));
            ptrFileDati.SetMaggFatture(Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiImpresa.txtPercFatture.Text)));

            // The DURC numbers and dates are written last, after the numeric conversions above
            // have succeeded.
            ptrFileDati.SetNumeroDoumentoDurcIniziale(ptrDlgPageDtgDatiImpresa.txtNDurc.Text);
            ptrDate.Set(UtilityDialoghiVari.GetData(ptrDlgPageDtgDatiImpresa.dtEdDataDurc));
            ptrFileDati.SetDataDocumentoDurcIniziale(ptrDate);
            ptrFileDati.SetNumeroDoumentoDurcFinale(ptrDlgPageDtgDatiImpresa.txtNDurcFineLavori.Text);
            ptrDate.Set(UtilityDialoghiVari.GetData(ptrDlgPageDtgDatiImpresa.dtEdDataDurcFineLavori));
            ptrFileDati.SetDataDocumentoDurcFinale(ptrDate);
        }
        /// <summary>
        /// Releases the page and the job. After this, FileToForm and FormToFile throw
        /// NullReferenceException when they fetch the file object through the null job, so call it
        /// only once the page is done.
        /// </summary>
        public void DisposeDati()
        {
            _ptrLavoroAttuale         = null;
            ptrDlgPageDtgDatiImpresa  = null;
        }
    }
}
