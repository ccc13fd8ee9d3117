/*
 * Reads a Primus XML document (root PweDocumento) with LINQ to XML into the lists inherited from
 * the base class: general job data, price-list items, three levels of breakdown codes, and
 * measured entries with their measurement lines. If the general data and at least one price item
 * are found, it creates a new job and saves everything through the inherited Memorizza methods.
 * The read order matters. LeggiComputoMetrico looks up each entry's short class and breakdown
 * codes by ID in VettoreArticoli and VettoreRipa1-3, so those lists must already be filled. All
 * state is shared through base-class members: PrimusDTG, VettoreArticoli, VettoreRipa1-3 and
 * VettoreRegistrazioni.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TsLibreriaGenericaCSharp.ConversioneValori;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ComWin2016.Calcoli.Definizioni;

namespace ComWin2016.Calcoli.Conversioni.Primus
{
    /// <summary>
    /// Converter for the XML variant of the Primus format, overriding only Converti and reusing the
    /// base class's collections and storage steps.
    /// </summary>
    internal class ConvertiFilePrimusXPWE : ConvertiFilePrimusPWE
    {
        public ConvertiFilePrimusXPWE()
        {
        }
        /// <summary>
        /// Returns its argument unchanged, but every description read in this class goes through
        /// it, so text handling for all descriptions can be changed here in one place.
        /// </summary>
        private string VerificaStringa(string str)
        {
            return str;
        }
        /// <summary>
        /// Reads only the first PweDGDatiGenerali element and returns true as soon as it is
        /// handled; returns false when the path does not exist, which makes Converti report a read
        /// problem. A missing child element leaves the matching PrimusDTG field as it was.
        /// </summary>
        private bool LeggiDatiGenerali(XDocument doc)
        {
            foreach (XElement dtg in from d in doc.Elements("PweDocumento").Elements("PweDatiGenerali").Elements("PweDGProgetto").Elements("PweDGDatiGenerali")
                                     select d)
            {
                if (dtg.Element("Comune") != null)
                {
                    PrimusDTG.Citta = dtg.Element("Comune").Value;
                }
                if (dtg.Element("Provincia") != null)
                {
                    PrimusDTG.Provincia = dtg.Element("Provincia").Value;
                }
                if (dtg.Element("Committente") != null)
                {
                    PrimusDTG.Committente = dtg.Element("Committente").Value;
                }
                if (dtg.Element("Impresa") != null)
                {
                    PrimusDTG.Impresa = dtg.Element("Impresa").Value;
                }
                // OGGETTO
                if (dtg.Element("ParteOpera") != null)
                {
                    PrimusDTG.Oggetto = dtg.Element("ParteOpera").Value;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Fills VettoreArticoli from the EPItem elements, in document order.
        /// </summary>
        private bool LeggiElencoPrezzi(XDocument doc)
        {
            int ind;

            // Cleared first so the list holds only the items of this document.
            VettoreArticoli.Clear();
            foreach (XElement art in from d in doc.Elements("PweDocumento").
                                                 Elements("PweMisurazioni").
                                                 Elements("PweElencoPrezzi").Elements("EPItem")
                                     select d)
            {
                VettoreArticoli.Add(new DatiFileDt5Cla(0));
                // ind is the index of the item just appended, and every assignment below writes
                // into it.
                ind = VettoreArticoli.Count - 1;

                // The ID attribute is required. If it is missing, .Value throws
                // NullReferenceException, and a non-numeric value makes Convert.ToInt32 throw
                // FormatException. Either exception ends up in the catch of Converti, whose
                // message is returned to the caller.
                VettoreArticoli[ind].ID = Convert.ToInt32(art.Attribute("ID").Value);

                if (art.Element("Tariffa") != null)
                {
                    VettoreArticoli[ind].ClasseCorta = art.Element("Tariffa").Value;
                }

                if (art.Element("DesRidotta") != null)
                {
                    VettoreArticoli[ind].DescrizioneBreve = VerificaStringa(art.Element("DesRidotta").Value);
                }
                if (art.Element("DesEstesa") != null)
                {
                    // The same extended description text fills both the RTF field and the QRY
                    // field.
                    VettoreArticoli[ind].DescrizioneRTF = VerificaStringa(art.Element("DesEstesa").Value);
                    VettoreArticoli[ind].DescrizioneQRY = VerificaStringa(art.Element("DesEstesa").Value);
                }
                if (art.Element("UnMisura") != null)
                {
                    VettoreArticoli[ind].UnitaMisura = art.Element("UnMisura").Value;
                }

                if (art.Element("Prezzo1") != null)
                {
                    // Prezzo1 sets both the net and the total of price slot 1 through a chained
                    // assignment; the value is parsed by StringaToDouble.
                    VettoreArticoli[ind].Prezzo[1].PrezzoNetto = VettoreArticoli[ind].Prezzo[1].PrezzoTotale = ConvertiStringheAndNumeri.StringaToDouble(art.Element("Prezzo1").Value);
                    // Currency decimals are set to 2 for every price slot, but only for items that
                    // have a Prezzo1 element.
                    for (int nVal = 1; nVal <= DefinizioniGenerali.NUMEROPREZZI; nVal++)
                    {
                        VettoreArticoli[ind].Prezzo[nVal].DecimaliValuta = 2;
                    }
                }
            }
            // True only when at least one EPItem was read; with an empty price list Converti does
            // not store anything.
            return VettoreArticoli.Count != 0;
        }
        /// <summary>
        /// Fills the three breakdown tables: super categories go to VettoreRipa1, categories to
        /// VettoreRipa2 and sub categories to VettoreRipa3. The three loops are identical. Each
        /// PrimusDatiGenerali reuses Committente for the description and Citta for the code.
        /// </summary>
        private void LeggiRipartizioni(XDocument doc)
        {
            int ind;

            VettoreRipa1.Clear();
            VettoreRipa2.Clear();
            VettoreRipa3.Clear();

            // SUPER CATEGORIA

            foreach (XElement sCat in from d in doc.Elements("PweDocumento").
                                                 Elements("PweDatiGenerali").
                                                 Elements("PweDGCapitoliCategorie").
                                                 Elements("PweDGSuperCategorie").Elements("DGSuperCategorieItem")
                                      select d)
            {
                // Taken before Add, so ind equals the index of the element about to be appended.
                ind = VettoreRipa1.Count;
                VettoreRipa1.Add(new PrimusDatiGenerali());

                VettoreRipa1[ind].ID = Convert.ToInt32(sCat.Attribute("ID").Value);
                if (sCat.Element("DesSintetica") != null)
                {
                    VettoreRipa1[ind].Committente = VerificaStringa(sCat.Element("DesSintetica").Value);
                }
                // A non-empty extended description replaces the short one written just above.
                if (sCat.Element("DesEstesa") != null && !String.IsNullOrEmpty(sCat.Element("DesEstesa").Value))
                {
                    VettoreRipa1[ind].Committente = VerificaStringa(sCat.Element("DesEstesa").Value);
                }

                if (sCat.Element("Codice") != null && !String.IsNullOrEmpty(sCat.Element("Codice").Value))
                {
                    VettoreRipa1[ind].Citta = VerificaStringa(sCat.Element("Codice").Value);
                }
                else
                {
                    // Without a code, the ID padded to three digits becomes the code: ID 7 gives
                    // "007", while ID 1234 stays "1234".
                    VettoreRipa1[ind].Citta = VettoreRipa1[ind].ID.ToString("D3");
                }
            }
            foreach (XElement Cat in from d in doc.Elements("PweDocumento").
                                                 Elements("PweDatiGenerali").
                                                 Elements("PweDGCapitoliCategorie").
                                                 Elements("PweDGCategorie").
                                                 Elements("DGCategorieItem")
                                     select d)
            {
                ind = VettoreRipa2.Count;
                VettoreRipa2.Add(new PrimusDatiGenerali());

                VettoreRipa2[ind].ID = Convert.ToInt32(Cat.Attribute("ID").Value);
                if (Cat.Element("DesSintetica") != null)
                {
                    VettoreRipa2[ind].Committente = VerificaStringa(Cat.Element("DesSintetica").Value);
                }
                if (Cat.Element("DesEstesa") != null && !String.IsNullOrEmpty(Cat.Element("DesEstesa").Value))
                {
                    VettoreRipa2[ind].Committente = VerificaStringa(Cat.Element("DesEstesa").Value);
                }
                if (Cat.Element("Codice") != null && !String.IsNullOrEmpty(Cat.Element("Codice").Value))
                {
                    VettoreRipa2[ind].Citta = VerificaStringa(Cat.Element("Codice").Value);
                }
                else
                {
                    VettoreRipa2[ind].Citta = VettoreRipa2[ind].ID.ToString("D3");
                }

            }
            foreach (XElement sCat in from d in doc.Elements("PweDocumento").
                                                 Elements("PweDatiGenerali").
                                                 Elements("PweDGCapitoliCategorie").
                                                 Elements("PweDGSubCategorie").
                                                 Elements("DGSubCategorieItem")
                                      select d)
            {
                ind = VettoreRipa3.Count;
                VettoreRipa3.Add(new PrimusDatiGenerali());

                VettoreRipa3[ind].ID = Convert.ToInt32(sCat.Attribute("ID").Value);
                if (sCat.Element("DesSintetica") != null)
                {
                    VettoreRipa3[ind].Committente = VerificaStringa(sCat.Element("DesSintetica").Value);
                }
                if (sCat.Element("DesEstesa") != null && !String.IsNullOrEmpty(sCat.Element("DesEstesa").Value))
                {
                    VettoreRipa3[ind].Committente = VerificaStringa(sCat.Element("DesEstesa").Value);
                }
                if (sCat.Element("Codice") != null && !String.IsNullOrEmpty(sCat.Element("Codice").Value))
                {
                    VettoreRipa3[ind].Citta = VerificaStringa(sCat.Element("Codice").Value);
                }
                else
                {
                    VettoreRipa3[ind].Citta = VettoreRipa3[ind].ID.ToString("D3");
                }
            }

        }
        /// <summary>
        /// Linear search of the price list by ID; returns the short class of the first match, or an
        /// empty string when no item has that ID.
        /// </summary>
        private string ClasseCortaArticoloEP(int _idVoce)
        {
            foreach (DatiFileDt5Cla art in VettoreArticoli)
            {
                if (art.ID == _idVoce)
                {
                    return art.ClasseCorta;
                }
            }
            return "";
        }
        /// <summary>
        /// Linear search in the given breakdown table; returns the code (Citta) of the first
        /// element with the ID, or an empty string when none matches.
        /// </summary>
        private string CodiceRiparizione(int id,
                                         List<PrimusDatiGenerali> _vect)
        {
            foreach (PrimusDatiGenerali r in _vect)
            {
                if (r.ID == id)
                {
                    return r.Citta;
                }
            }
            return "";
        }
        /// <summary>
        /// Builds one PrimusRegistrazione for each VCItem, resolving IDs against the price list and
        /// breakdown tables filled earlier.
        /// </summary>
        private void LeggiComputoMetrico(XDocument doc)
        {
            int indRegis;
            int indVectMisure;

            VettoreRegistrazioni.Clear();
            foreach (XElement reg in from d in doc.Elements("PweDocumento").
                                                Elements("PweMisurazioni").
                                                Elements("PweVociComputo").Elements("VCItem")
                                     select d)
            {
                // The entry is appended before IDEP is checked. A VCItem without IDEP therefore
                // remains in the list with default general data and no measurement lines.
                VettoreRegistrazioni.Add(new PrimusRegistrazione());
                indRegis = VettoreRegistrazioni.Count - 1;
                if (reg.Element("IDEP") != null)
                {
                    VettoreRegistrazioni[indRegis].DatiGenerali.ClasseCorta = ClasseCortaArticoloEP(Convert.ToInt32(reg.Element("IDEP").Value));
                    if (reg.Element("Quantita") != null)
                    {
                        VettoreRegistrazioni[indRegis].DatiGenerali.QuantitaCalcolata = ConvertiStringheAndNumeri.StringaToDouble(reg.Element("Quantita").Value);
                    }
                    if (reg.Element("IDSpCat") != null)
                    {
                        // Each of the three breakdown IDs is resolved against its own table; an
                        // unknown ID yields an empty code.
                        VettoreRegistrazioni[indRegis].DatiGenerali.CodiceRipartizione1 = CodiceRiparizione(Convert.ToInt32(reg.Element("IDSpCat").Value),
                                                                                                              VettoreRipa1);
                    }
                    if (reg.Element("IDCat") != null)
                    {
                        VettoreRegistrazioni[indRegis].DatiGenerali.CodiceRipartizione2 = CodiceRiparizione(Convert.ToInt32(reg.Element("IDCat").Value),
                                                                                                              VettoreRipa2);
                    }
                    if (reg.Element("IDSbCat") != null)
                    {
                        VettoreRegistrazioni[indRegis].DatiGenerali.CodiceRipartizione3 = CodiceRiparizione(Convert.ToInt32(reg.Element("IDSbCat").Value),
                                                                                                              VettoreRipa3);
                    }
                    // misure
                    foreach (XElement misura in from d in reg.Elements("PweVCMisure").Elements("RGItem")
                                                select d)
                    {
                        bool bPartiUguali = false;
                        bool bLunghezza = false;

                        VettoreRegistrazioni[indRegis].VettoreMisure.Add(new DatiFileCdes());
                        indVectMisure = VettoreRegistrazioni[indRegis].VettoreMisure.Count - 1;
                        // CdeRTF builds a readable formula
                        // "Descrizione:PartiUguali*Lunghezza*HPeso" from the fields that are
                        // present and non-empty. A "*" goes only between factors that are present.
                        // For example, Descrizione "Muro", PartiUguali "2", no Lunghezza and HPeso
                        // "3" give "Muro:2*3".
                        VettoreRegistrazioni[indRegis].VettoreMisure[indVectMisure].CdeRTF = "";
                        if (misura.Element("Descrizione") != null && !String.IsNullOrEmpty(misura.Element("Descrizione").Value))
                        {
                            VettoreRegistrazioni[indRegis].VettoreMisure[indVectMisure].CdeRTF = misura.Element("Descrizione").Value + ":";
                        }
                        if (misura.Element("PartiUguali") != null && !String.IsNullOrEmpty(misura.Element("PartiUguali").Value))
                        {
                            bPartiUguali = true;
                            VettoreRegistrazioni[indRegis].VettoreMisure[indVectMisure].CdeRTF += misura.Element("PartiUguali").Value;
                        }
                        if (misura.Element("Lunghezza") != null && !String.IsNullOrEmpty(misura.Element("Lunghezza").Value))
                        {
                            bLunghezza = true;
                            if (bPartiUguali) VettoreRegistrazioni[indRegis].VettoreMisure[indVectMisure].CdeRTF += "*";
                            VettoreRegistrazioni[indRegis].VettoreMisure[indVectMisure].CdeRTF += misura.Element("Lunghezza").Value;
                        }
                        if (misura.Element("HPeso") != null && !String.IsNullOrEmpty(misura.Element("HPeso").Value))
                        {
                            // The non-short-circuit | gives the same result as || here, because
                            // both operands are plain bool locals.
                            if (bPartiUguali | bLunghezza) VettoreRegistrazioni[indRegis].VettoreMisure[indVectMisure].CdeRTF += "*";
                            VettoreRegistrazioni[indRegis].VettoreMisure[indVectMisure].CdeRTF += misura.Element("HPeso").Value;
                        }
                        if (misura.Element("Quantita") != null)
                        {
                            // The line quantity is taken from the Quantita element as it is, not
                            // computed from the factors written into CdeRTF.
                            VettoreRegistrazioni[indRegis].VettoreMisure[indVectMisure].Qta = ConvertiStringheAndNumeri.StringaToDouble(misura.Element("Quantita").Value);
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Loads the file, runs the reads, then saves. Returns true only when every Memorizza step
        /// has run; otherwise msg explains why.
        /// </summary>
        public override bool Converti(out String msg)
        {
            XDocument Document;
            bool bRitorno = false;
            bool bRiuscito = false;

            msg = "";
            try
            {
                // Load throws on a missing or malformed file; the catch turns that into msg.
                Document = XDocument.Load(NomeFileSorgente);
                // The && short-circuits, so the price list is not read when the general data are
                // missing. Breakdowns and entries are read only after both succeed, because they
                // depend on the price list.
                if (LeggiDatiGenerali(Document) && LeggiElencoPrezzi(Document))
                {
                    bRitorno = true;
                    LeggiRipartizioni(Document);
                    LeggiComputoMetrico(Document);
                }
                if (bRitorno)
                {
                    // When GeneraNuovoLavoro returns false, the method leaves at once with a
                    // message saying the job already exists, and nothing is stored.
                    if (!GeneraNuovoLavoro())
                    {
                        msg = "Il lavoro è già esistente !";
                        return false;
                    }
                    // Storage order follows the read dependencies: general data and breakdowns
                    // first, then units of measure, the price list, and finally the entries that
                    // refer to them.
                    MemorizzaDatiGenerali();
                    MemorizzaRipartizioni();
                    MemorizzaUnitaMisura();
                    MemorizzaElencoPrezzi();
                    MemorizzaRegistrazioni();
                    bRiuscito = true;
                }
                else
                {
                    msg = "Vi sono stati dei problemi durante la lettura del file [ " + NomeFileSorgente + " ]";
                }
                // Reached after both a successful store and a failed read, but not after an
                // exception or the early return above.
                DisposeDati();
            }
            catch (Exception err)
            {
                msg = err.Message;
            }
            return bRiuscito;
        }

    }
}
