/*
 * Lists each distinct elementary item used by the AP tables once, in sorted order. Stampa loads
 * the same table rows as the table print, and StampaRecordElaborati keeps one entry per
 * ClasseVoceEl and Suddivisione1VoceEl pair among rows whose VoceElementare is 1. RiordinaVettore
 * sorts those entries, and StampaVoceElementare turns them into print records with one header per
 * class. The entries live in _vectElem, which is appended to on each call and never cleared, so it
 * grows across calls on the same instance.
 */
namespace ComWin2016.Calcoli.Stampe.AP
{
    using ComWin2016.Calcoli.ElencoPrezzi;
    using ComWin2016.Calcoli.FilesElencoPrezzi;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Utility;
    using Virtuale;
    internal class StampaVociElementariUtilizzateAP : Libri.StampaLibriVirtuale
    {
        /// <summary>
        /// Distinct elementary items to print, kept in the order RiordinaVettore leaves them.
        /// </summary>
        private List<ElementoVoceElementare> _vectElem;

        public StampaVociElementariUtilizzateAP()
        {
            _vectElem = new List<ElementoVoceElementare>();
        }

        /// <summary>
        /// Walks the sorted items. A new class, compared on ClasseLunga, opens a record with the
        /// class description, unit and price from entry 0. A nonzero subdivision adds its code,
        /// description, unit and price from entry 1.
        /// </summary>
        private void StampaVoceElementare()
        {
            int pu;
            bool elabora;
            OldClasse = "";
            Calcoli.ElencoPrezzi.ClasseArticolo classe = new Calcoli.ElencoPrezzi.ClasseArticolo();
            List<FilesElencoPrezzi.DatiFileDt5Cla> vettoreArticoli = new List<FilesElencoPrezzi.DatiFileDt5Cla>();
            foreach (ElementoVoceElementare row in _vectElem)
            {
                classe.Assign(row.Classe);
                pu = VectRecordsStampa.Count - 1;
                if (row.VoceElementare)
                    PtrLavoro.PtrMagazzino.PtrFileDt5ClaAP.DatiArticolo(classe.ClasseLunga, row.Suddivisione1, OpzioniStampa.ColonnaPrezziStampa, vettoreArticoli, PtrLavoro.TipoCalcoloManoOperaScorporata, true);
                else
                    PtrLavoro.PtrMagazzino.PtrFileDt5Cla.DatiArticolo(classe.ClasseLunga, row.Suddivisione1, OpzioniStampa.ColonnaPrezziStampa, vettoreArticoli, PtrLavoro.TipoCalcoloManoOperaScorporata, true);
                elabora = false;
                if (string.Compare(OldClasse, classe.ClasseLunga) != 0)
                {
                    OldClasse = classe.ClasseLunga;
                    elabora = true;
                    VectRecordsStampa.Add(new RigaStampaStimulSoft());
                    pu = VectRecordsStampa.Count - 1;
                    AssegnaDatiDefault(pu);
                    VectRecordsStampa[pu].ClasseArticolo = classe.ClasseCorta;
                    VectRecordsStampa[pu].DescrizioneArticolo = DescrizioneRTF(vettoreArticoli[0].DescrizioneQRY, FontDescrizioneArticolo.NomeFont, FontDescrizioneArticolo.Dimensione, FontDescrizioneArticolo.Grassetto, FontDescrizioneArticolo.Corsivo, true, true);
                    VectRecordsStampa[pu].RigoTotale.UnitaMisura = vettoreArticoli[0].UnitaMisura;
                    VectRecordsStampa[pu].RigoTotale.Prezzo = vettoreArticoli[0].Prezzo[OpzioniStampa.ColonnaPrezziStampa].PrezzoTotale;
                }
                if (row.Suddivisione1 != 0)
                {
                    VectRecordsStampa[pu].ClasseArticolo = classe.ClasseCorta;
                    // The first subdivision of a class shares the class record, and later ones get
                    // their own. For example, (A,1),(A,2) give one record holding A and
                    // subdivision 1 plus one holding only subdivision 2, while (A,0),(A,1) give a
                    // class record and a separate subdivision record.
                    if (!elabora)
                    {
                        VectRecordsStampa.Add(new RigaStampaStimulSoft());
                        pu = VectRecordsStampa.Count - 1;
                        AssegnaDatiDefault(pu);
                    }
                    VectRecordsStampa[pu].SuddivisioneArticolo = UtilityDialoghiVari.StringaSuddivisione(row.Suddivisione1, PtrLavoro.SuddivisioniNumeriche);
                    VectRecordsStampa[pu].DescrizioneSuddivisioneArticolo = DescrizioneRTF(vettoreArticoli[1].DescrizioneQRY, FontDescrizioneArticolo.NomeFont, FontDescrizioneArticolo.Dimensione, FontDescrizioneArticolo.Grassetto, FontDescrizioneArticolo.Corsivo, true, true);
                    VectRecordsStampa[pu].RigoTotale.UnitaMisura = vettoreArticoli[1].UnitaMisura;
                    VectRecordsStampa[pu].RigoTotale.Prezzo = vettoreArticoli[1].Prezzo[OpzioniStampa.ColonnaPrezziStampa].PrezzoTotale;
                }
            }
        }

        /// <summary>
        /// Collects elementary items only. Rows whose VoceElementare is not 1 are skipped, and the
        /// linear search keeps one entry per class and subdivision pair.
        /// </summary>
        protected override void StampaRecordElaborati(DataTable recordDaStampare, bool azzeraVettoreStampa = true)
        {
            bool trovata = false;
            Calcoli.ElencoPrezzi.ClasseArticolo classe = new Calcoli.ElencoPrezzi.ClasseArticolo();
            VectRecordsStampa.Clear();
            foreach (DataRow row in recordDaStampare.Rows)
            {
                if (Convert.ToInt16(row["VoceElementare"]) == 1)
                {
                    trovata = false;
                    foreach (ElementoVoceElementare ele in _vectElem)
                    {
                        if ((string.Compare(ele.Classe, row["ClasseVoceEl"].ToString()) == 0) && (ele.Suddivisione1 == Convert.ToInt32(row["Suddivisione1VoceEl"])))
                        {
                            trovata = true;
                            break;
                        }
                    }
                    if (!trovata)
                    {
                        _vectElem.Add(new ElementoVoceElementare());
                        _vectElem[_vectElem.Count - 1].Classe = row["ClasseVoceEl"].ToString();
                        _vectElem[_vectElem.Count - 1].Suddivisione1 = Convert.ToInt32(row["Suddivisione1VoceEl"]);
                        _vectElem[_vectElem.Count - 1].VoceElementare = true;
                    }
                }
            }
            // With no elementary items no records are built, yet Stampa still returns true.
            if (_vectElem.Count != 0)
            {
                RiordinaVettore();
                StampaVoceElementare();
            }
        }

        /// <summary>
        /// Sorts _vectElem by a text key made of the class, "..", and the subdivision, kept in the
        /// parallel appVett list. Each pass swaps the first out-of-order pair and restarts, ending
        /// when a pass finds none. Subdivisions compare as text, so "B..10" sorts before "B..2".
        /// </summary>
        private void RiordinaVettore()
        {
            int i;
            bool ordina;
            string app;
            ElementoVoceElementare appEle = new ElementoVoceElementare();
            List<string> appVett = new List<string>();

            foreach (ElementoVoceElementare ele in _vectElem)
            {
                appVett.Add(ele.Classe + ".." + ele.Suddivisione1.ToString());
            }

            do
            {
                ordina = false;
                for (i = 0; i < _vectElem.Count - 1; i++)
                {
                    if (string.Compare(appVett[i], appVett[i + 1]) > 0)
                    {
                        app = appVett[i];
                        appVett[i] = appVett[i + 1];
                        appVett[i + 1] = app;
                        // The swap copies contents through appEle with Assign, so the list keeps
                        // the same objects while their data moves. appVett is swapped as well to
                        // stay aligned with _vectElem.
                        appEle.Assign(_vectElem[i]);
                        _vectElem[i].Assign(_vectElem[i + 1]);
                        _vectElem[i + 1].Assign(appEle);
                        ordina = true;
                        break;
                    }
                }
            }
            while (ordina);
        }

        /// <summary>
        /// Returns false only when there are no table rows at all.
        /// </summary>
        public override bool Stampa()
        {
            AllocaRecordStampa();

            PtrLavoro.PtrMagazzino.PtrFileTabelleAP.ElencoTabelleDaStampare(OpzioniStampa, RecordsStampa);
            if (RecordsStampa.Rows.Count == 0)
                return false;

            StampaRecordElaborati(RecordsStampa, false);


            DeAllocaRecordsStampa();
            return true;
        }
    }
}
