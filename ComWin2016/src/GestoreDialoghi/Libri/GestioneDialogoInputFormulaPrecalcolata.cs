/*
 * Looks up a precalculated formula in the general base archives by code, shows its description,
 * and builds one grid row per variable so the user can work on them in the dialog. The lookup list
 * is filled first (CaricaDati or AggiornaLookUpEdit), then DisplayFormula loads a code into the
 * shared ptr1/ptr2 records and the row list. CalcolaFormula passes those same records and rows to
 * the formula processor. Formula reads the result afterwards. flagNOFormula is the state that
 * links the calls: a calculation only runs after a successful DisplayFormula.
 */
using System;
using System.Collections.Generic;

using TsPvtDevExCSharp46x86;
using ElreDex;
using ElreDex.Date;
using BrareVik;
using System.Data.SqlClient;
using System.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Bars;
using TsWordProcessorNet46x86;

using ComWin2016.Calcoli.Database;
using ComWin2016.Calcoli.Utility;
using ComWin2016.Files;
using ComWin2016.Files.ABase;
using ComWin2016.Dialoghi.Libri;


namespace ComWin2016.GestoreDialoghi.Libri
{
    /// <summary>
    /// Grid row for one formula variable: Campo holds the variable description, and Tipo stays -1
    /// unless DisplayFormula sets it to 1.
    /// </summary>
    class RigoFormulaPrecalcolata
    {
        public string Campo { get; set; }
        public string Valore { get; set; }
        public Int32 Tipo { get; set; }


        public RigoFormulaPrecalcolata()
        {
            Campo = "";
            Valore = "";
            Tipo = -1;
        }
    }


    internal class GestioneDialogoInputFormulaPrecalcolata : GestioneDatabase
    {
        /// <summary>
        /// Dialog whose controls this class fills and reads directly.
        /// </summary>
        private DlgWinInputFormulaPrecalcolata _ptrDlgWinInputFPrecalc;
        private List<RigoFormulaPrecalcolata> _vectValori;
        /// <summary>
        /// Header and variable records of the formula last loaded by DisplayFormula, reused by
        /// CalcolaFormula.
        /// </summary>
        private DatiFileFormulePrecalcolate01 ptr1;
        private DatiFileFormulePrecalcolate02 ptr2;
        /// <summary>
        /// True while no formula is loaded, which makes CalcolaFormula do nothing.
        /// </summary>
        private bool flagNOFormula;
        private string _formula;
        private int _nCifreDecimali;

        public string Formula
        {
            get { return _formula; }
        }

        public GestioneDialogoInputFormulaPrecalcolata(DlgWinInputFormulaPrecalcolata ptr,int nDec)
        {
            _ptrDlgWinInputFPrecalc = ptr;
            _nCifreDecimali = nDec;
            _formula = "";
            _vectValori = new List<RigoFormulaPrecalcolata>();
            ptr1 = new DatiFileFormulePrecalcolate01();
            ptr2 = new DatiFileFormulePrecalcolate02();
        }

        public void AggiornaLookUpEdit()
        {

            // The lookup is filled from a separate GestioneDatabase, which is released at the end
            // of the method.
            AllocaDataBaseArchiviDiBaseGenerali();

            GestioneDatabase database = new GestioneDatabase();
            database.AllocaDataBaseArchiviDiBaseGenerali();

            // Refreshing the code list drops any loaded formula, so a later DisplayFormula is
            // needed before a calculation.
            flagNOFormula = true;

            database.AggiornaLookUpEditArchivioFormulePrecalcolate(_ptrDlgWinInputFPrecalc.lookUpEditCodice);

            database.DisposeDati();

        }

        public void CaricaDati()
        {
            AggiornaLookUpEdit();
        }


        public void DisplayFormula(string cod)
        {

            GestioneDatabase database = new GestioneDatabase();

            database.AllocaDataBaseArchiviDiBaseGenerali();

            ptr1.MakeZero();
            ptr2.MakeZero();

            // The records, rows and description are cleared before the lookup, so a missing code
            // leaves nothing from the previous formula.
            _vectValori.Clear();

            _ptrDlgWinInputFPrecalc.textEditDescrizione.Text = "";


            if (database.VerificaEsistenzaDatiArchivioFormulePrecalcolate(cod, ptr1, ptr2))
            {
                _ptrDlgWinInputFPrecalc.textEditDescrizione.Text = ptr1.Descrizione;
                flagNOFormula = false;
                // One grid row a described variable, in the order the archive page stores them.
                for (int i = 0; i < ptr2.DescrizioneVariabile.Count; i++)
                {
                    if (!string.IsNullOrEmpty(ptr2.DescrizioneVariabile[i]))
                    {
                        RigoFormulaPrecalcolata rigo = new RigoFormulaPrecalcolata();
                        rigo.Campo = ptr2.DescrizioneVariabile[i];
                        // The comparison uses ToUpper, so "DE" in any letter case keeps Tipo at
                        // -1; every other description gets Tipo 1.
                        if (ptr2.DescrizioneVariabile[i].ToUpper() != "DE")
                            rigo.Tipo = 1;
                        _vectValori.Add(rigo);
                    }
                }
            }
            else
            {
                flagNOFormula = true;
                DXMessageBox.Show("La formula precalcolata richiesta non è presente !", "Avviso",
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            // The grid is rebound even on failure, when it shows the now empty list.
            _ptrDlgWinInputFPrecalc.grdCtrlDatiFormula.ItemsSource = _vectValori;
            _ptrDlgWinInputFPrecalc.grdCtrlDatiFormula.RefreshData();

            database.DisposeDati();


        }

        public void CalcolaFormula()
        {
            if (!flagNOFormula)
            {
                // The rows bound to the grid are passed on, so the processor works on the same row
                // objects the grid shows.
                ElaborazioneFormulaPrecalcolata elabFPrecala = new ElaborazioneFormulaPrecalcolata(ptr1, ptr2, _nCifreDecimali, _vectValori);
                elabFPrecala.Elabora();
                // When no formula is loaded, Formula keeps its previous value, which is "" right
                // after construction.
                _formula = elabFPrecala.Formula;
            }
        }
    }
}
