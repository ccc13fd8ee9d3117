/*
 * Options page for printing entries of a book, filtered by three partition combo boxes, a class
 * text box, a book number and a date combo. It reads the Lavoro job and, when a
 * PuntatoriControlliDialogoStampe is given, copies chosen values into the controls it points to.
 * The search button packs the current fields into DatiOpzioniStampa, opens the search dialog and
 * writes the returned values back into both sets of controls. PrimaRegistrazione and
 * UltimaRegistrazione load the fields from a book's first or last entry. The book type stays
 * COMPUTO until SettaTipoLibro changes it, and it drives both the search and the date list.
 */
namespace ComWin2016.Dialoghi.Stampe
{
    using System;
    using Calcoli.Utility;
    using Calcoli.Gestione;
    using Calcoli.Stampe.Virtuale;
    using System.Windows.Controls;
    using System.Windows;
    using System.Data;
    using ElreDex.Date;
    using GestoreDialoghi.Stampe;

    public partial class DlgPageOpzioniStampaRegistrazioni : UserControl
    {
        /// <summary>
        /// ptrLavoro is used without null checks, so it must be set; _ptrCtrlDlgStampe may be null
        /// and every write to it is guarded.
        /// </summary>
        Lavoro ptrLavoro = null;
        PuntatoriControlliDialogoStampe _ptrCtrlDlgStampe = null;
        TipoLibro _tLibro;

        /// <summary>
        /// Restituitsce il titolo (vero) di ripartizione 1
        /// </summary>
        public String CodiceRipartizione1 { get { return GetCodiceRipartizione(cmbBoxRipa1, 1); } }
        /// <summary>
        /// Restituitsce il titolo (vero) di ripartizione 2
        /// </summary>
        public String CodiceRipartizione2 { get { return GetCodiceRipartizione(cmbBoxRipa2, 2); } }
        /// <summary>
        /// Restituitsce il titolo (vero) di ripartizione 3
        /// </summary>
        public String CodiceRipartizione3 { get { return GetCodiceRipartizione(cmbBoxRipa3, 3); } }
        /// <summary>
        /// Setta il tipo libro 
        /// </summary>
        public TipoLibro SettaTipoLibro {set{_tLibro = value;}}

        public DlgPageOpzioniStampaRegistrazioni(Lavoro ptr, PuntatoriControlliDialogoStampe ptrCtrl)
        {
            InitializeComponent();
            ptrLavoro = ptr;
            _ptrCtrlDlgStampe = ptrCtrl;
            _tLibro = TipoLibro.COMPUTO;
            
        }
        /// <summary>
        /// Resituitsce il codice di ripartizione calcolandolo dalla combobox
        /// </summary>
        /// <param name="cmb"></param>
        /// <param name="liv"></param>
        /// <returns></returns>
        private String GetCodiceRipartizione(ComboBox cmb, int liv)
        {
            String rip = "";

            // Levels above the job's NumeroLivelliRipartizioni give an empty code even if the
            // combo shows text; with two levels, CodiceRipartizione3 returns "".
            if (liv <= ptrLavoro.NumeroLivelliRipartizioni)
            {
                if (!String.IsNullOrEmpty(cmb.Text))
                {
                    rip = UtilityDialoghiVari.CodiceComboBox(cmb);
                }
            }

            return rip;
        }
        /// <summary>
        /// Apre la dialog per la ricerca delle registrazioni-->libro
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCercaRegistrazioni_Click(object sender, RoutedEventArgs e)
        {
            // The partition codes below are read from the combos without the level check used by
            // GetCodiceRipartizione.
            DatiOpzioniStampa dati = new DatiOpzioniStampa();

            dati.TipoLibroStampa = _tLibro;
            
            //------------------------------------------
            // imposta i valori iniziali per la ricerca, presi dai "dati utente"
            // 
            dati.CodiceInizialeRipartizione1 = UtilityDialoghiVari.CodiceComboBox(cmbBoxRipa1);
            dati.CodiceInizialeRipartizione2 = UtilityDialoghiVari.CodiceComboBox(cmbBoxRipa2);
            dati.CodiceInizialeRipartizione3 = UtilityDialoghiVari.CodiceComboBox(cmbBoxRipa3);

            if (!String.IsNullOrEmpty(txtEditClasseRegistrazione.Text))
            {
                // The class is assigned only when text is present, so an empty box leaves the
                // default class in the search data.
                dati.ClasseArticoloIniziale.Assign(txtEditClasseRegistrazione.Text, 0, 0);
            }

            // Setta i valori iniziali da ricercare per il dialogo di ricerca
            if (grpBoxNLibro.Height != 0)
            {
                // The book group's height acts as its visibility: when it is zero, neither the
                // book number nor the date is assigned here. An empty number field sends 0;
                // non-numeric text makes Convert.ToInt32 throw FormatException.
                if (!String.IsNullOrEmpty(spEDNumeroLibro.Text))
                {
                    dati.NumeroLibroIniziale = Convert.ToInt32(spEDNumeroLibro.Text);
                }
                else
                {
                    dati.NumeroLibroIniziale = 0;
                }
            }
            
            if (grpBoxNLibro.Height != 0)
            {
                if (!System.String.IsNullOrEmpty(lkEditDataLibro.Text))
                {
                    // Convert.ToDateTime parses with the current culture, which matches the
                    // ToShortDateString entries that AggiornaElencoDateDisponibili puts in the
                    // list. The blank first entry leads to MakeZero instead.
                    dati.DataIniziale.Set(Convert.ToDateTime(lkEditDataLibro.Text));
                }
                else
                {
                    dati.DataIniziale.MakeZero();
                }
            }
            
            dati.SuddivisioniNumeriche = ptrLavoro.SuddivisioniNumeriche;
            // Apre la dialog di ricerca
            DlgWinRicercaRegistrazioniLibro dlg = new DlgWinRicercaRegistrazioniLibro(ptrLavoro);
            
            dlg.PtrDatiOpzioniRicerca = dati;
         
            // ShowDialog blocks until the search closes. A null PtrDatiOpzioniRitorno means
            // nothing was returned, and every field stays as it was.
            dlg.ShowDialog();

            if (dlg.PtrDatiOpzioniRitorno != null)
            {
                // A returned book number of 0 counts as no book, so the current number is kept.
                if (dlg.PtrDatiOpzioniRitorno.NumeroLibroIniziale != 0)
                {
                    spEDNumeroLibro.Text = dlg.PtrDatiOpzioniRitorno.NumeroLibroIniziale.ToString();
                    if(_ptrCtrlDlgStampe != null)
                    {
                        _ptrCtrlDlgStampe.PtrSpEDNumeroLibro.Text = dlg.PtrDatiOpzioniRitorno.NumeroLibroIniziale.ToString();
                    }
                }
                if (!dlg.PtrDatiOpzioniRitorno.DataIniziale.IsEmpty())
                {
                    // The date is chosen by matching its string form against the entries already
                    // in the list.
                    lkEditDataLibro.SelectedIndex = UtilityDialoghiVari.ComboBoxSelezionaElemento(lkEditDataLibro, dlg.PtrDatiOpzioniRitorno.DataIniziale.ToStringa);

                    if (_ptrCtrlDlgStampe != null)
                    {
                        _ptrCtrlDlgStampe.PtrLkEditDataLibro.SelectedIndex = UtilityDialoghiVari.ComboBoxSelezionaElemento(_ptrCtrlDlgStampe.PtrLkEditDataLibro, dlg.PtrDatiOpzioniRitorno.DataIniziale.ToStringa);
                    }
                }
                // imposta le ripartizioni con i valori di ricerca
                // 
                cmbBoxRipa1.SelectedIndex = cmbBoxRipa2.SelectedIndex = cmbBoxRipa3.SelectedIndex = -1;
                // All three partitions were just cleared, so a level with no returned code ends up
                // empty here. The mirrored combos change only when a code is returned, so they can
                // keep an older selection.
                if (!string.IsNullOrEmpty(dlg.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione1))
                {
                    cmbBoxRipa1.SelectedIndex = UtilityDialoghiVari.ComboBoxSelezionaElemento(cmbBoxRipa1, dlg.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione1);
                    if (_ptrCtrlDlgStampe != null)
                        _ptrCtrlDlgStampe.PtrComboBoxRipa1.SelectedIndex = cmbBoxRipa1.SelectedIndex;
                }
                if (!string.IsNullOrEmpty(dlg.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione2))
                {
                    cmbBoxRipa2.SelectedIndex = UtilityDialoghiVari.ComboBoxSelezionaElemento(cmbBoxRipa2, dlg.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione2);
                    if (_ptrCtrlDlgStampe != null)
                        _ptrCtrlDlgStampe.PtrComboBoxRipa2.SelectedIndex = cmbBoxRipa2.SelectedIndex;
                }
                if (!string.IsNullOrEmpty(dlg.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione3))
                {
                    cmbBoxRipa3.SelectedIndex = UtilityDialoghiVari.ComboBoxSelezionaElemento(cmbBoxRipa3, dlg.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione3);
                    if (_ptrCtrlDlgStampe != null)
                        _ptrCtrlDlgStampe.PtrComboBoxRipa3.SelectedIndex = cmbBoxRipa3.SelectedIndex;
                }

                // imposta la classe
                // 
                txtEditClasseRegistrazione.Text = dlg.PtrDatiOpzioniRitorno.ClasseArticoloIniziale.ClasseCortaConSuddivisione;
                // The class text is always overwritten, even with an empty value, and then copied
                // to the mirrored text block.
                if(_ptrCtrlDlgStampe!=null)
                    _ptrCtrlDlgStampe.PtrTextBlockClasse.Text = txtEditClasseRegistrazione.Text;
            }
            dlg = null;
        }
        /// <summary>
        /// Imposta i dati della prima o dell'ultima registrazione
        /// </summary>
        /// <param name="prima"></param>
        /// <param name="tl"></param>
        /// <param name="nl"></param>
        private void PrimaUltimaRegistrazione(bool prima, int tl, int nl)
        {
            System.String rip1;
            System.String rip2;
            System.String rip3;
            System.String classeBreve;
            System.String classeLunga;
            System.Int32 suddivisione;
            TsCsDate data = new TsCsDate();

            // tl and nl are passed on unchanged to pick the first or the last entry. The
            // partitions, the date and the class come back from the entries file.
            ptrLavoro.PtrFileCreg.DatiPrimaUltimaRegistrazione(prima, tl, nl,out rip1,out rip2,out rip3,data,out classeBreve,out classeLunga,out suddivisione);

            // The book field shows the requested nl, not a value read from the entry.
            spEDNumeroLibro.Text = nl.ToString();

            // An empty code clears that partition's selection rather than leaving the previous
            // one.
            if (!System.String.IsNullOrEmpty(rip1))
            {
                // Setta la ripartizione 1
                cmbBoxRipa1.SelectedIndex = UtilityDialoghiVari.ComboBoxSelezionaElemento(cmbBoxRipa1, rip1);
            }
            else
            {
                cmbBoxRipa1.SelectedIndex = -1;
            }

            if (!System.String.IsNullOrEmpty(rip2))
            {
                cmbBoxRipa2.SelectedIndex = UtilityDialoghiVari.ComboBoxSelezionaElemento(cmbBoxRipa2, rip2);
            }
            else
            {
                cmbBoxRipa2.SelectedIndex = -1;
            }

            if (!System.String.IsNullOrEmpty(rip3))
            {
                cmbBoxRipa3.SelectedIndex = UtilityDialoghiVari.ComboBoxSelezionaElemento(cmbBoxRipa3, rip3);
            }
            else
            {
                cmbBoxRipa3.SelectedIndex = -1;
            }

            // The match only succeeds if the date list already holds the dates of book nl, which
            // AggiornaElencoDateDisponibili loads. Unlike the search handler, this method does not
            // copy values to the mirrored controls.
            lkEditDataLibro.SelectedIndex = UtilityDialoghiVari.ComboBoxSelezionaElemento(lkEditDataLibro, data.ToStringa); ;

            // A nonzero subdivision is appended after two dots: short class "A1" with subdivision
            // 3 becomes "A1..3", and with 0 it stays "A1".
            if (suddivisione != 0)
            {
                txtEditClasseRegistrazione.Text = classeBreve + ".." + suddivisione.ToString();
            }
            else
            {
                txtEditClasseRegistrazione.Text = classeBreve;
            }
        }
        /// <summary>
        /// Aggiorna la combobox delle data disponibili dalle registrazioni-->libro
        /// </summary>
        /// <param name="nLibro"></param>
        public void AggiornaElencoDateDisponibili(int nLibro)
        {
            // The date query uses the current book type turned into an int, so SettaTipoLibro
            // should be called before refreshing.
            DataTable dt = new DataTable();

            // Datatable contenente le date disponibili
            ptrLavoro.PtrFileCreg.ElencoDateMisureInserite(dt, UtilityDialoghiVari.TipoLibroToInt(_tLibro), nLibro);

            lkEditDataLibro.Items.Clear();
            // The blank first entry lets the user pick no date; the search handler then sends an
            // empty date through MakeZero.
            lkEditDataLibro.Items.Add("");
            foreach (DataRow dr in dt.Rows)
            {
                // Each DATAMISURA value is shown as a short date in the current culture, one entry
                // per row in the order returned.
                lkEditDataLibro.Items.Add(Convert.ToDateTime(dr["DATAMISURA"]).ToShortDateString());
            }
        }

        /// <summary>
        /// Riempie le combobox delle ripartizioni
        /// </summary>
        public void RiempiComboBoxRipartizioni()
        {
            UtilityDialoghiVari u = new UtilityDialoghiVari();

            // Fills all three partition combos from the job; GetCodiceRipartizione and the search
            // handler read their selections back.
            u.RiempiComboBoxRipartizioni(cmbBoxRipa1, cmbBoxRipa2, cmbBoxRipa3, ptrLavoro, true);
        }
        /// <summary>
        /// Imposta i dati della prima registrazione
        /// </summary>
        /// <param name="tl"></param>
        /// <param name="nl"></param>
        public void PrimaRegistrazione(int tl, int nl)
        {
            // Fills the fields from the first entry of book nl of type tl.
            PrimaUltimaRegistrazione(true, tl, nl);
        }
        /// <summary>
        /// Imposta i dati dell'ultima registrazione
        /// </summary>
        /// <param name="tl"></param>
        /// <param name="nl"></param>
        public void UltimaRegistrazione(int tl, int nl)
        {
            // Fills the fields from the last entry of book nl of type tl.
            PrimaUltimaRegistrazione(false, tl, nl);
        }
    }
}
