/*
 * Keeps one row of unit-price editors per price slot and recomputes a row when one of its TextEdit
 * boxes changes. The constructor allocates the rows and then stores the work object, whose
 * manpower calculation type seeds each PrezzoArticolo. Callers wire editors and borders into rows
 * by index. AggiornaValoriPrezziUnitari then finds the sender's row and column, reads that row
 * into a PrezzoArticolo, runs the step for that column and writes the results back to the row.
 */
#region Using directives
using System.Collections.Generic;

using DevExpress.Xpf.Editors;
using System.Windows.Controls;

using ComWin2016.Calcoli.Definizioni;
using ComWin2016.Calcoli.ElencoPrezzi;
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.Gestione;
#endregion

namespace ComWin2016.Dialoghi.Appoggio
    {
    class VettoreRigheControlliPrezziUnitari : List<RigoControlliPrezzoUnitario>
		{
        /// <summary>
        /// Work whose manpower calculation type is read on every recalculation, so it must be set
        /// before AggiornaValoriPrezziUnitari runs.
        /// </summary>
        private Calcoli.Gestione.Lavoro _ptrLavoro;
        //===============================================================================

        internal VettoreRigheControlliPrezziUnitari(Calcoli.Gestione.Lavoro ptr)
            {
            Init();
            Alloca();
            // Assigned after Init because Init clears this field.
            _ptrLavoro = ptr;
            } // VettoreRigheControlliPrezziUnitari
		//===============================================================================

		private void Init()
			{
            this.Clear();
            _ptrLavoro = null;
			} // Init
		//===============================================================================

		private void Alloca()
			{
            // Adds NUMEROPREZZI + 1 rows so that indexes 1 to NUMEROPREZZI are valid; row 0 is
            // allocated but never searched by RicavaRigaColonna.
            for ( int i = 0; i <= DefinizioniGenerali.NUMEROPREZZI; i++ )
                {
                this.Add(new RigoControlliPrezzoUnitario());
                } // for ( int i = 0; i <= DefinizioniGenerali.NUMEROPREZZI; i++ )
			} // Alloca
		//===============================================================================

        internal void RicavaRigaColonna(object sender, out int riga, out int colonna)
            {
            // If sender is not found in any row, both outputs stay at 1.
            riga = colonna = 1;
            for ( int irig = 1; irig <= DefinizioniGenerali.NUMEROPREZZI; irig++ )
                {
                // Columns are searched from 1, so entry 0 of ColonnaTextEdit is never matched.
                for ( int icol = 1; icol <= this[irig].ColonnaTextEdit.Count - 1; icol++ )
                    {
                    // sender must be a TextEdit, otherwise the cast throws InvalidCastException.
                    if ( (TextEdit) sender == this[irig].ColonnaTextEdit[icol] )
                        {
                        riga = irig;
                        colonna = icol;
                        // Pushes the row counter past NUMEROPREZZI so the outer loop also ends
                        // once break leaves the inner one.
                        irig = 1000;
                        break;
                        } // if ( (TextEdit) sender == this[irig].ColonnaTextEdit[icol] )
                    } // for ( int icol = 1; icol <= this[irig].ColonnaTextEdit.Count - 1; icol++ )
                } // for ( int irig = 1; irig <= DefinizioniGenerali.NUMEROPREZZI; irig++ )
            } // RicavaRigaColonna
        //===============================================================================

        internal void AssegnaBorder(int rigo, Border brdPercSicu, Border brdPrzSicu, Border brdPercMOpera, Border brdPrzMOpera)
            {
            this[ rigo ].AssegnaBorder(brdPercSicu, brdPrzSicu, brdPercMOpera, brdPrzMOpera);
            } // AssegnaBorder
        //===============================================================================

        internal void AssegnaTextEdit(int rigo, TextEdit przLavo, TextEdit percSicu, TextEdit przSicu, TextEdit percMOpera, TextEdit przMOpera, TextEdit przTot, TextEdit decPrz)
            {
            this[rigo].AssegnaTextEdit(przLavo, percSicu, przSicu, percMOpera, przMOpera, przTot, decPrz);
            } // AssegnaTextEdit
        //===============================================================================

        internal void AzzeraValori()
    		{
            foreach ( RigoControlliPrezzoUnitario rig in this)
    			rig.AzzeraValori();
    		} // AzzeraValori
		//===============================================================================

		internal void AggiornaValoriPrezziUnitari(object sender)
			{
            int                 riga;
            int                 colonna;
            // The calculator takes the work's manpower calculation type, so _ptrLavoro must not be
            // null here.
            PrezzoArticolo      prezzi = new PrezzoArticolo(_ptrLavoro.TipoCalcoloManoOperaScorporata);

            RicavaRigaColonna(sender, out riga, out colonna);

            // Loads the row's current values into the calculator before the column-specific step.
            this[ riga ].GetDatiPrezzi(prezzi);

            // Column 1 and columns above 6 run no specific step here; column 1 still gets its
            // total recalculated below.
            switch ( colonna )
                {
                case 2:     // prezzo sicurezza
                    prezzi.ElaboraPrezzoSicurezza();
                    break;
                case 3:     // percentuale sicurezza
                    prezzi.ElaboraPercentualeSicurezza();
                    break;
                case 4:     // prezzo mano d'opera
                    prezzi.ElaboraPrezzoManoOpera();
                    break;
                case 5:     // percentuale mano d'opera
                    prezzi.ElaboraPercentualeManoOpera();
                    break;
                case 6:     // Prezzo operatore
                    // The decimal count is read from the column 6 text before the recomputation.
                    prezzi.DecimaliValuta = AggiornaDecimaliPrezzi(riga);
                    prezzi.ElaboraPrezzoSicurezza();
                    break;
                } // switch ( colonna )

            // Column 6 and higher skip the total recalculation.
            if ( colonna < 6 )
                prezzi.AggiornaPrezzoTotale();
            // Results are written back for every column, including those with no calculation step.
            this[ riga ].SetDatiPrezzi(prezzi);
			} // AggiornaValoriPrezziUnitari
        //===============================================================================

        private int AggiornaDecimaliPrezzi(int riga)
            {
            // Counts the significant decimal digits after the last comma, with a minimum of 2.
            string ss = this[riga].ColonnaTextEdit[6].Text; 
            int     dec = 0;

            if ( ss.IndexOf(',') != -1 )
                {
                string[] campi = ss.Split(',');
                // Scans the last field from its end down to index 1: for "12,3400" the field is
                // "3400", i runs 3, 2, 1, the first non-zero is '4' at i = 1, so dec = 2; for
                // "1,125" it is '5' at i = 2, so dec = 3. Index 0 is never examined.
                for ( int i = campi[campi.Length - 1].Length - 1; i > 0; i-- )
                    {
                    if ( campi[campi.Length - 1][ i ] != '0' )
                        {
                        dec = i + 1;
                        break;
                        }
                    }
                } // if ( ss.IndexOf( ',' ) )

            // Text without a comma, or with only its first decimal digit non-zero, ends up here
            // with 2.
            if ( dec < 2 )
                dec = 2;

            return dec;
            } // AggiornaDecimaliPrezzi
        //===============================================================================
        } // CLASS VettoreRigheControlliPrezziUnitari
	}
