/*
 * Prints AP tables. Stampa fetches the table rows into RecordsStampa, and StampaRecordElaborati
 * walks them, opening a new print record whenever ClasseArticolo or Suddivisione1 changes. Each
 * row becomes a measurement line under the current record and adds its rounded amount to the
 * shared ImportoTotale field. When a group ends, StampaTotaliTabella turns that running total into
 * the surcharge rows and the final price rows. Rows of one group must therefore be adjacent in the
 * table to print as a single table.
 */
namespace ComWin2016.Calcoli.Stampe.AP
{
    using ElencoPrezzi;
    using FilesComWin;
    using FilesElencoPrezzi;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using ElreDex.Arrotondamenti;
    using Utility;
    using Virtuale;

    class StampaTabelleAP : Libri.StampaLibriVirtuale
    { 
        public StampaTabelleAP()
        { 
        }

		/// <summary>
		/// Looks up the row's elementary item, appends one measurement line to the last print
		/// record and adds the line's amount to ImportoTotale. It assumes StampaRecordElaborati has
		/// already opened that record.
		/// </summary>
		private void StampaVoceElementare(DataRow row)
		{
			int Pu;
			int k;
			Calcoli.ElencoPrezzi.ClasseArticolo classe = new Calcoli.ElencoPrezzi.ClasseArticolo();
			ValoreArrotondato prezzo = new ValoreArrotondato();
			prezzo.SetNumeroCifreDecimali(VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);
			List<FilesElencoPrezzi.DatiFileDt5Cla> vettoreArticoli = new List<FilesElencoPrezzi.DatiFileDt5Cla>();
			classe.Assign(row["ClasseVoceEl"].ToString());
			Pu = VectRecordsStampa.Count - 1;
			// VoceElementare equal to 1 selects the AP item file, and any other value selects the
			// main price file. The code below reads entry 0 of vettoreArticoli as the item and
			// entry 1 as its subdivision.
			if (Convert.ToInt16(row["VoceElementare"]) == 1)
				PtrLavoro.PtrMagazzino.PtrFileDt5ClaAP.DatiArticolo(classe.ClasseLunga, Convert.ToInt32(row["Suddivisione1VoceEl"]), OpzioniStampa.ColonnaPrezziStampa, vettoreArticoli, PtrLavoro.TipoCalcoloManoOperaScorporata, true);
			else
				PtrLavoro.PtrMagazzino.PtrFileDt5Cla.DatiArticolo(classe.ClasseLunga, Convert.ToInt32(row["Suddivisione1VoceEl"]), OpzioniStampa.ColonnaPrezziStampa, vettoreArticoli, PtrLavoro.TipoCalcoloManoOperaScorporata, true);
			Pu = VectRecordsStampa.Count - 1;
			VectRecordsStampa[Pu].VettoreMisure.Add(new DatiFileCdes());
			k = VectRecordsStampa[Pu].VettoreMisure.Count - 1;
			VectRecordsStampa[Pu].VettoreMisure[k].CdeRTF = DescrizioneRTF(vettoreArticoli[0].DescrizioneQRY, FontDescrizioneArticolo.NomeFont, FontDescrizioneArticolo.Dimensione, FontDescrizioneArticolo.Grassetto, FontDescrizioneArticolo.Corsivo, true, true);
			VectRecordsStampa[Pu].VettoreMisure[k].StringaTemp1 = classe.ClasseCorta;
			VectRecordsStampa[Pu].VettoreMisure[k].StringaTemp2 = vettoreArticoli[0].UnitaMisura;
			VectRecordsStampa[Pu].VettoreMisure[k].NumeroDecimaliQta = 4;
			VectRecordsStampa[Pu].VettoreMisure[k].ValoreTemp1 = vettoreArticoli[0].Prezzo[OpzioniStampa.ColonnaPrezziStampa].PrezzoTotale;
			VectRecordsStampa[Pu].VettoreMisure[k].Qta = Convert.ToDouble(row["Quantita"]);
			// With a subdivision, the unit and unit price come from entry 1 instead of entry 0,
			// and the subdivision code and description go into StringaTemp3 and StringaTemp4.
			if (Convert.ToInt32(row["Suddivisione1VoceEl"]) > 0)
			{
                VectRecordsStampa[Pu].VettoreMisure[k].StringaTemp3 = UtilityDialoghiVari.StringaSuddivisione(Convert.ToInt32(row["Suddivisione1VoceEl"]), PtrLavoro.SuddivisioniNumeriche);                
				VectRecordsStampa[Pu].VettoreMisure[k].StringaTemp4 = DescrizioneRTF(vettoreArticoli[1].DescrizioneQRY, FontDescrizioneArticolo.NomeFont, FontDescrizioneArticolo.Dimensione, FontDescrizioneArticolo.Grassetto, FontDescrizioneArticolo.Corsivo, true, true);
				VectRecordsStampa[Pu].VettoreMisure[k].StringaTemp2 = vettoreArticoli[1].UnitaMisura;
				VectRecordsStampa[Pu].VettoreMisure[k].ValoreTemp1 = vettoreArticoli[1].Prezzo[OpzioniStampa.ColonnaPrezziStampa].PrezzoTotale;
			}
			// The amount is unit price times quantity, rounded to the print currency's decimals.
			// For example, 10.50 × 3 gives 31.50, and that value is also added to the group total.
			prezzo.Arrotonda(VectRecordsStampa[Pu].VettoreMisure[k].ValoreTemp1 * VectRecordsStampa[Pu].VettoreMisure[k].Qta);
			VectRecordsStampa[Pu].VettoreMisure[k].Importo = prezzo.ValoreArrotondatoDouble;
			ImportoTotale += prezzo.ValoreArrotondatoDouble;
		}

		/// <summary>
		/// Fills the closing rows of the current table from ImportoTotale. The first surcharge is
		/// ImportoTotale × percSpeseGeneraliAP / 100 and the second is (ImportoTotale + first) ×
		/// percUtiliImpresaAP / 100, each rounded. importoManoOpera is the sum of all three; for
		/// example, 100.00 with 15% and 10% gives 15.00, then 11.50, for 126.50.
		/// </summary>
		private void StampaTotaliTabella(string uMisura, string clsLunga, int nSudd)
		{
			ValoreArrotondato arrotondatoMaggiorazione = new ValoreArrotondato();
			arrotondatoMaggiorazione.SetNumeroCifreDecimali(VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);
			List<FilesElencoPrezzi.DatiFileDt5Cla> vettoreArticoli = new List<FilesElencoPrezzi.DatiFileDt5Cla>();
            PtrLavoro.PtrMagazzino.PtrFileDt5Cla.DatiArticolo(clsLunga, nSudd, OpzioniStampa.ColonnaPrezziStampa, vettoreArticoli, PtrLavoro.TipoCalcoloManoOperaScorporata, false);
			int posRighe = VectRecordsStampa.Count - 1;
			VectRecordsStampa[posRighe].RigoTotale.PrezzoInLettere = "Prezzo Totale";
			VectRecordsStampa[posRighe].RigoTotale.ImportoTotale = ImportoTotale;
			string dizSpeseGeneraliAP = PtrLavoro.PtrFileDatiGeneraliLavoro.GetDescrizioneSpeseGeneraliAp();
			string dizUtiliImpresaAP = PtrLavoro.PtrFileDatiGeneraliLavoro.GetDescrizioneUtiliImpresaAp();
			double percSpeseGeneraliAP = PtrLavoro.PtrFileDatiGeneraliLavoro.GetPercentualeSpeseGeneraliAp();
			double percSpeseGeneraliSicurezzaAP = PtrLavoro.PtrFileDatiGeneraliLavoro.GetPercentualeSpeseGeneraliSicurezzaAp();
			double percUtiliImpresaAP = PtrLavoro.PtrFileDatiGeneraliLavoro.GetPercentualeUtiliImpresaAp();
			double percUtiliImpresaSicurezzaAP = PtrLavoro.PtrFileDatiGeneraliLavoro.GetPercentualeUtiliImpresaSicurezzaAp();
			// Carries the first surcharge so that the second is computed on the compounded base;
			// it stays 0 when the first surcharge is skipped.
			double maggUtileImpresa = 0.0;
			double importoManoOpera = ImportoTotale;
			double cent = 100.0;
			if ((percSpeseGeneraliAP != 0.0) || (percSpeseGeneraliSicurezzaAP != 0.0))
			{
				// RigoTotaleNetto is filled only when both the total and the spese generali
				// percentage are nonzero; otherwise this method leaves it untouched.
				if ((ImportoTotale != 0.0) && (percSpeseGeneraliAP != 0.0) && (ImportoTotale != 0.0))
				{
					VectRecordsStampa[posRighe].RigoTotaleNetto.PrezzoInLettere = "";
					if (string.IsNullOrEmpty(dizSpeseGeneraliAP))
						VectRecordsStampa[posRighe].RigoTotaleNetto.PrezzoInLettere = "Maggiorazione";
					else
					{
						VectRecordsStampa[posRighe].RigoTotaleNetto.PrezzoInLettere = "Magg. per ";
						VectRecordsStampa[posRighe].RigoTotaleNetto.PrezzoInLettere += dizSpeseGeneraliAP;
					}
					VectRecordsStampa[posRighe].RigoTotaleNetto.PrezzoInLettere += " del ";
					// N3 formats the percentage with three decimals in the current culture, so 15
					// prints as 15.000 or 15,000.
					VectRecordsStampa[posRighe].RigoTotaleNetto.PrezzoInLettere += percSpeseGeneraliAP.ToString("N3");
					VectRecordsStampa[posRighe].RigoTotaleNetto.PrezzoInLettere += "% su ";
					VectRecordsStampa[posRighe].RigoTotaleNetto.PrezzoInLettere += VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
					arrotondatoMaggiorazione.Arrotonda((ImportoTotale * percSpeseGeneraliAP) / cent);
					VectRecordsStampa[posRighe].RigoTotaleNetto.ImportoTotaleNetto = ImportoTotale;
					VectRecordsStampa[posRighe].RigoTotaleNetto.ImportoTotale = arrotondatoMaggiorazione.ValoreArrotondatoDouble;
					maggUtileImpresa = arrotondatoMaggiorazione.ValoreArrotondatoDouble;
					importoManoOpera += maggUtileImpresa;
				}
			}
			if ((percUtiliImpresaAP != 0.0) || (percUtiliImpresaSicurezzaAP != 0.0))
			{
				// Same gate as above, applied to the utili percentage and RigoTotaleSicurezza.
				if ((ImportoTotale != 0.0) && (percUtiliImpresaAP != 0.0) && (ImportoTotale != 0.0))
				{
					VectRecordsStampa[posRighe].RigoTotaleSicurezza.PrezzoInLettere = "";
					if (string.IsNullOrEmpty(dizUtiliImpresaAP))
						VectRecordsStampa[posRighe].RigoTotaleSicurezza.PrezzoInLettere = "Maggiorazione";
					else
					{
						VectRecordsStampa[posRighe].RigoTotaleSicurezza.PrezzoInLettere = "Magg. per ";
						VectRecordsStampa[posRighe].RigoTotaleSicurezza.PrezzoInLettere += dizUtiliImpresaAP;
					}
					VectRecordsStampa[posRighe].RigoTotaleSicurezza.PrezzoInLettere += " del ";
					VectRecordsStampa[posRighe].RigoTotaleSicurezza.PrezzoInLettere += percUtiliImpresaAP.ToString("N3");
					VectRecordsStampa[posRighe].RigoTotaleSicurezza.PrezzoInLettere += "% su ";
					VectRecordsStampa[posRighe].RigoTotaleSicurezza.PrezzoInLettere += VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
					// The base includes the first surcharge, and that same base is printed as
					// ImportoTotaleNetto.
					arrotondatoMaggiorazione.Arrotonda(((ImportoTotale + maggUtileImpresa) * percUtiliImpresaAP) / cent);
					VectRecordsStampa[posRighe].RigoTotaleSicurezza.ImportoTotaleNetto = ImportoTotale + maggUtileImpresa;
					VectRecordsStampa[posRighe].RigoTotaleSicurezza.ImportoTotale = arrotondatoMaggiorazione.ValoreArrotondatoDouble;
					importoManoOpera += arrotondatoMaggiorazione.ValoreArrotondatoDouble;
				}
			}
			VectRecordsStampa[posRighe].RigoTotaleMOpera.PrezzoInLettere = "Prezzo Totale";
			VectRecordsStampa[posRighe].RigoTotaleMOpera.ImportoTotale = importoManoOpera;
			VectRecordsStampa[posRighe].RigoTotaleRiporto.PrezzoInLettere = "Prezzo Totale";
			VectRecordsStampa[posRighe].RigoTotaleRiporto.ImportoTotale = importoManoOpera;
			// Replaces the label set two lines above with "Prezzo di Applicazione", the currency
			// symbol, a slash and the unit that StampaArticoloEp returned for this table.
			VectRecordsStampa[posRighe].RigoTotaleRiporto.PrezzoInLettere = "Prezzo di Applicazione ";
			VectRecordsStampa[posRighe].RigoTotaleRiporto.PrezzoInLettere += VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay; 
			VectRecordsStampa[posRighe].RigoTotaleRiporto.PrezzoInLettere += "/";
			VectRecordsStampa[posRighe].RigoTotaleRiporto.PrezzoInLettere += uMisura;
			// Replaces the amount set above with the price of the last entry DatiArticolo returned
			// for clsLunga and nSudd, so this row shows the stored price rather than
			// importoManoOpera.
			VectRecordsStampa[posRighe].RigoTotaleRiporto.ImportoTotale = vettoreArticoli[vettoreArticoli.Count - 1].Prezzo[OpzioniStampa.ColonnaPrezziStampa].PrezzoTotale;
		}
		
		/// <summary>
		/// Groups consecutive rows by ClasseArticolo and Suddivisione1 and closes each group with
		/// StampaTotaliTabella before the next one starts. The print records start empty on every
		/// call.
		/// </summary>
		protected override void StampaRecordElaborati(DataTable recordDaStampare, bool azzeraVettoreStampa = true)
		{
			string appUM = "";
			int app = -1;
			string oldClasse = "";
			int oldSuddivisione = - 1;
			// Stays false until the first group opens, so no totals are printed before any table
			// exists.
			bool PrimoRigo = false;
			Calcoli.ElencoPrezzi.ClasseArticolo classe = new Calcoli.ElencoPrezzi.ClasseArticolo();
            VectRecordsStampa.Clear();
			foreach (DataRow row in recordDaStampare.Rows)
			{
                if ((string.Compare(row["ClasseArticolo"].ToString(), oldClasse) != 0) || (oldSuddivisione != Convert.ToInt32(row["Suddivisione1"])))
                {
					if (PrimoRigo)
						StampaTotaliTabella(appUM, oldClasse, oldSuddivisione);
					PrimoRigo = true;
					// Reset only after the previous group's totals are printed, because
					// StampaTotaliTabella reads it.
					ImportoTotale = 0.0;

                    VectRecordsStampa.Add(new RigaStampaStimulSoft());
					app = VectRecordsStampa.Count - 1;
					AssegnaDatiDefault(app);
					classe.Assign(row["ClasseArticolo"].ToString());
					VectRecordsStampa[app].ClasseArticolo = classe.ClasseCorta;
					MessaggioElaborazione("Stampa tabella con classe [ " + classe.ClasseCorta + " ]");
					// Prints the article header for the new table and returns its unit in appUM,
					// which the group's price label later uses.
					StampaArticoloEp(0, null, out appUM, classe.ClasseCorta, Convert.ToInt32(row["Suddivisione1"]));
                    oldClasse = row["ClasseArticolo"].ToString();
                    oldSuddivisione = Convert.ToInt32(row["Suddivisione1"]);
				}
				StampaVoceElementare(row);
			}
            // Closes the last group. Stampa calls this only with at least one row, so a record is
            // always open here.
            StampaTotaliTabella(appUM, oldClasse, oldSuddivisione);
        }

        /// <summary>
        /// Returns false without printing when ElencoTabelleDaStampare yields no rows for the
        /// current options.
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
