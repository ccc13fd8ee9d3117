/*
 * Builds a PriMus exchange (PWE) text file for the current work, collecting every line in memory
 * and writing them all out at the end. Testata writes the general data and loads the partition
 * codes of up to three levels. ElencoPrezzi turns the print records into a list of distinct price
 * items and numbers them. Registrazioni writes one measurement entry for each record that has an
 * item class. Each later step looks up codes and numbers stored by an earlier one, so Esporta must
 * call the three steps in this order before it writes the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using ComWin2016.Calcoli.Esportazioni.Virtuale;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using System.Data;

namespace ComWin2016.Calcoli.Esportazioni.Acca
{
    /// <summary>
    /// Init runs only from the constructor, so each instance starts with empty lists and keeps
    /// everything the steps add to them.
    /// </summary>
    class EsportaLavoroToPrimusPwe : EsportazioneLavoroVirtual
    {
        /// <summary>
        /// Every output line, in file order; Esporta writes them all at the end.
        /// </summary>
        private List<string> _vectRigheOutPut;
        /// <summary>
        /// One inner list of partition codes per level read, with index 0 for level 1;
        /// PosizioneRipartizione turns a code into its 1-based place in these lists.
        /// </summary>
        private List<List<string>> _matrRiparti;
        private List<DatiFileDt5Cla> _vectArticoliEp;
        /// <summary>
        /// With the next two lists, holds the codes of the level 1, 2 and 3 partitions in the order
        /// ElencoRipartizioni reads them.
        /// </summary>
        List<string> superCategoria;
        List<string> categorie;
        List<string> subCategorie;
        /// <summary>
        /// Alias of the base class's target file name; Esporta deletes and rewrites this path.
        /// </summary>
        public string NomeFilePwe
        {
            get { return NomeFileTarget; }
            set { NomeFileTarget = value; }
        }
        public EsportaLavoroToPrimusPwe()
        {
            Init();
        }
        private void Init()
        {
            _vectRigheOutPut = new List<string>();
            _vectArticoliEp = new List<DatiFileDt5Cla>();
            _matrRiparti = new List<List<string>>();
            superCategoria = new List<string>();
            categorie = new List<string>();
            subCategorie = new List<string>();
        }
        private void Testata()
        {
            _vectRigheOutPut.Add("PWE (PriMus EXCHANGE) - by ACCA");
            _vectRigheOutPut.Add("2.00");
            _vectRigheOutPut.Add("ANSI");
            _vectRigheOutPut.Add("@;Inizio Dati Generali");
            string txt = "@a" + "Comune di " + PtrLavoro.PtrFileDatiGeneraliLavoro.GetComuneEnteApp();
            _vectRigheOutPut.Add(txt);
            txt = "@b" + "Provincia di " + PtrLavoro.PtrFileDatiGeneraliLavoro.GetProvincia();
            _vectRigheOutPut.Add(txt);
            txt = "@c" + "committente " + PtrLavoro.PtrFileDatiGeneraliLavoro.GetComittente();
            _vectRigheOutPut.Add(txt);
            txt = "@d" + DescrizioneLavoro;
            _vectRigheOutPut.Add(txt);
            _vectRigheOutPut.Add("@e");
            txt = "@f" + PtrLavoro.PtrFileDatiGeneraliLavoro.GetRagSocImpresa();
            _vectRigheOutPut.Add(txt);
            // @g, @h and @j hold the partition descriptions of levels 1, 2 and 3 joined by '|'.
            // These calls also load the codes used later, and they must run in level order so that
            // each level lands at its own index of _matrRiparti.
            txt = "@g" + ElencoRipartizioni(1);
            _vectRigheOutPut.Add(txt);
            txt = "@h" + ElencoRipartizioni(2);
            _vectRigheOutPut.Add(txt);
            _vectRigheOutPut.Add("@i");
            txt = "@j" + ElencoRipartizioni(3);
            _vectRigheOutPut.Add(txt);
            _vectRigheOutPut.Add("@k");
            _vectRigheOutPut.Add("@l");
            _vectRigheOutPut.Add("@m14|10|0");
            _vectRigheOutPut.Add("@n0");
            _vectRigheOutPut.Add("@9a8.2|0");
            _vectRigheOutPut.Add("@9b8.2|0");
            _vectRigheOutPut.Add("@9c9.3|0");
            _vectRigheOutPut.Add("@9d9.3|0");
            _vectRigheOutPut.Add("@9e10.2|1");
            _vectRigheOutPut.Add("@9f10.2|1");
            _vectRigheOutPut.Add("@9g14.2|1");
            _vectRigheOutPut.Add("@9h11.0|1");
            _vectRigheOutPut.Add("@9i15.0|1");
            _vectRigheOutPut.Add("@9j7.3|0");
            _vectRigheOutPut.Add("@9keuro");
            _vectRigheOutPut.Add("@9l11.3|1");
            _vectRigheOutPut.Add("@;Fine Dati Generali");
            _vectRigheOutPut.Add("@;Inizio Voci di Listino");
        }
        /// <summary>
        /// Returns the descriptions of one level's partitions joined by '|', or an empty string
        /// when partitions are off or the work has fewer levels; for example, rows described Scavi
        /// and Murature give "Scavi|Murature". It also stores the codes as a side effect.
        /// </summary>
        private string ElencoRipartizioni(int livello)
        {
            if(PtrLavoro.UtilizzoRipartizioni == false)
            {
                return "";
            }
            string ret = "";
            if (PtrLavoro.NumeroLivelliRipartizioni >= livello)
            {
                DataTable dt = new DataTable();
                PtrLavoro.PtrFileRipartizioni.ElencoRipartizioni(dt, livello);
                // Testata reads levels 1, 2 and 3 once each, and a level is read only when all
                // lower ones are, so the last inner list is the one at index livello-1.
                if (_matrRiparti.Count < livello)
                {
                    _matrRiparti.Add(new List<string>());
                }
                foreach (DataRow row in dt.Rows)
                {
                    _matrRiparti[(_matrRiparti.Count-1)].Add(row["Codice"].ToString().Trim());
                    ret += row["DescrQRY"].ToString().Trim() + '|';
                    switch (livello)
                    {
                        case 1:
                            superCategoria.Add(row["Codice"].ToString().Trim());
                            break;
                        case 2:
                            categorie.Add(row["Codice"].ToString().Trim());
                            break;
                        case 3:
                            subCategorie.Add(row["Codice"].ToString().Trim());
                            break;
                    }
                }
                // Drops the trailing '|' left by the loop.
                if (ret.Length > 0)
                {
                    ret = ret.Substring(0, ret.Length - 1);
                }
                dt.Dispose();
                dt = null;
            }
            return ret;
        }
        private void ElencoPrezzi()
        {
            string classeTab,key, classe = "", suddivisione1 = "", descrizione1 = "",suddivisione2 = "",um = "";
            double prz = 0;
            int pos,i ;
            bool daRegistrare;
            foreach (RigaStampaStimulSoft reg in VectRecordsStampa)
            {
                MessaggioElaborazione("Preparazione per esportazione articolo con classe [" + reg.ClasseArticolo + " ]");
                daRegistrare = false;
                if(!string.IsNullOrEmpty(reg.ClasseArticolo))
                {
                    classe = reg.ClasseArticolo;
                    descrizione1 = reg.DescrizioneArticolo.Trim();
                    suddivisione1 = "";
                    suddivisione2 = "";
                    // The subdivision is kept only when it has a description, so an item without
                    // one is keyed by its class alone.
                    if (!string.IsNullOrEmpty(reg.DescrizioneSuddivisioneArticolo))
                    {
                        suddivisione1 = reg.SuddivisioneArticolo;
                        suddivisione2 = reg.DescrizioneSuddivisioneArticolo;
                    }
                }
                // Only a total row with a unit or a non-zero price yields an item. The unit and
                // price kept here go to a new item; an item already in the list is not updated.
                if(!string.IsNullOrEmpty(reg.RigoTotale.UnitaMisura) || reg.RigoTotale.Prezzo!=0)
                {
                    um = reg.RigoTotale.UnitaMisura;
                    prz = reg.RigoTotale.Prezzo;
                    daRegistrare = true;
                }
                if(daRegistrare)
                {
                    // Looks for an item with the same class plus subdivision. The first match
                    // wins, so duplicates from later records are dropped.
                    pos = -1;
                    for(i=0;i<_vectArticoliEp.Count;i++)
                    {
                        key = classe + suddivisione1;
                        if(string.Compare(_vectArticoliEp[i].ClasseCorta+_vectArticoliEp[i].Suddivisione1Display,classe+suddivisione1)==0)
                        {
                            pos = i;
                            break;
                        }
                    }
                    if(pos==-1)
                    {
                        _vectArticoliEp.Add(new DatiFileDt5Cla(0));
                        pos = _vectArticoliEp.Count - 1;
                        _vectArticoliEp[pos].ClasseCorta = classe;
                        if(!string.IsNullOrEmpty(descrizione1))
                        {
                            _vectArticoliEp[pos].DescrizioneQRY = descrizione1;
                        }
                        else
                        {
                            // An item without its own description borrows the description of an
                            // earlier item with the same class, or stays empty if there is none.
                            _vectArticoliEp[pos].DescrizioneQRY = DescrizionePrincipale(classe);
                        }
                        // Suddivisione1Display is set only together with the subdivision text, so
                        // the @V and @D lines and PosizioneArticoloEp see a subdivision only when
                        // it has a description.
                        if(!string.IsNullOrEmpty(suddivisione2))
                        {
                            _vectArticoliEp[pos].Suddivisione1Display = suddivisione1;
                            _vectArticoliEp[pos].DescrizioneRTF = suddivisione2;
                        }
                        _vectArticoliEp[pos].UnitaMisura = um;
                        // The price goes in Prezzo[1], and the second loop reads it from there.
                        _vectArticoliEp[pos].Prezzo[1].PrezzoTotale = prz;
                    }
                }
            }
            i = 0;
            foreach (DatiFileDt5Cla art in _vectArticoliEp)
            {
                i++;
                classeTab = "@V";
                classeTab +=  art.ClasseCorta + (string.IsNullOrEmpty(art.Suddivisione1Display) ? "" : "." + art.Suddivisione1Display);
                _vectRigheOutPut.Add(classeTab);
                _vectRigheOutPut.Add("@A");
                // Items are numbered from 3, so the first gets @I3 and the second @I4. The same
                // number is stored in Suddivisione1 so that Registrazioni can point back to the
                // item.
                classeTab = "@I" + (i+2).ToString();
                art.Suddivisione1 = (i + 2);
                _vectRigheOutPut.Add(classeTab);
                classeTab = "@R";
                // A description over 50 characters is cut to its first 49; one of 50 or fewer is
                // kept whole.
                classeTab += art.DescrizioneQRY.Length>50 ? art.DescrizioneQRY.Substring(0, 49) : art.DescrizioneQRY;
                _vectRigheOutPut.Add(classeTab);
                classeTab = "@D";
                classeTab += art.DescrizioneQRY;
                // When there is a subdivision, the full description gets ':' and the subdivision
                // text appended.
                if(!string.IsNullOrEmpty(art.Suddivisione1Display))
                {
                    classeTab += ":" + art.DescrizioneRTF;
                }
                _vectRigheOutPut.Add(classeTab);
                classeTab = "@U";
                classeTab += art.UnitaMisura;
                _vectRigheOutPut.Add(classeTab);
                _vectRigheOutPut.Add("@H0");
                _vectRigheOutPut.Add("@J0");
                _vectRigheOutPut.Add("@K0");
                _vectRigheOutPut.Add("@N0");
                classeTab = "@Y";
                // Current date in the short format of the current culture.
                classeTab += DateTime.Now.ToShortDateString();
                _vectRigheOutPut.Add(classeTab);
                _vectRigheOutPut.Add("@F0");
                _vectRigheOutPut.Add("@O0");
                _vectRigheOutPut.Add("@0B");
                _vectRigheOutPut.Add("@0U");
                classeTab = "@P";
                // The price is followed by four empty '|' fields.
                classeTab += PrezzoStringa(art.Prezzo[1].PrezzoTotale);
                classeTab += "||||";
                _vectRigheOutPut.Add(classeTab);
            }
            _vectRigheOutPut.Add("@;Fine Voci di Listino");
            _vectRigheOutPut.Add("@;Inizio Voci di Misurazione");
        }
        /// <summary>
        /// Returns the description of the first item with this class, or an empty string; it serves
        /// a new subdivision whose record has no description.
        /// </summary>
        private string DescrizionePrincipale(string classe)
        {
            foreach(DatiFileDt5Cla art in _vectArticoliEp)
            {
                if(string.Compare(art.ClasseCorta,classe)==0)
                {
                    return art.DescrizioneQRY;
                }
            }
            return "";
        }
        /// <summary>
        /// Formats a number with the current culture's default format and swaps a decimal comma for
        /// a dot, so 12,5 under a comma culture becomes "12.5".
        /// </summary>
        private string PrezzoStringa(double prz)
        {
            string txt = prz.ToString();
            if(txt.IndexOf(",")!=-1)
            {
                txt = txt.Replace(',', '.');
            }
            return txt.Trim();
        }
        private int PosizioneArticoloEp(string art)
        {
            string key;
            for (int i = 0; i < _vectArticoliEp.Count; i++)
            {
                key = _vectArticoliEp[i].ClasseCorta + (string.IsNullOrEmpty(_vectArticoliEp[i].Suddivisione1Display) ? "" : _vectArticoliEp[i].Suddivisione1Display);
                if (string.Compare(art,key) == 0)
                {
                    return (_vectArticoliEp[i].Suddivisione1);
                }
            }
            return 0;
        }
        /// <summary>
        /// Quantities use the same formatting as prices, here and in QuantitaMisura.
        /// </summary>
        private string QuantitaTotale(double qta)
        {
            return PrezzoStringa(qta);
        }
        private string QuantitaMisura(double qta)
        {
            return PrezzoStringa(qta);
        }
        /// <summary>
        /// Returns the 1-based place of a code in the level liv list, so the second code of level 2
        /// gives 2. It returns 0 when partitions are off, the level was not loaded or the code is
        /// absent. The descr argument is compared with codes.
        /// </summary>
        private int PosizioneRipartizione(int liv,string descr)
        {
            int ret = 0;
            if (PtrLavoro.UtilizzoRipartizioni && _matrRiparti.Count>=liv)
            {
                for (int i = 0; i < _matrRiparti[(liv-1)].Count; i++)
                {
                    if (string.Compare(descr, _matrRiparti[(liv-1)][i]) == 0)
                    {
                        ret = i + 1;
                        break;
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Returns the text before the first ':' of a measure line, untrimmed, or an empty string
        /// when there is no ':'; for example, "Muro nord: 2*3,5" gives "Muro nord".
        /// </summary>
        private string DescrizioneMisura(string misu)
        {
            string ret = misu;
            if (ret.IndexOf(":") != -1)
            {
                ret = ret.Substring(0, ret.IndexOf(":"));
            }
            else
            {
                ret = "";
            }
            return ret;
        }
        /// <summary>
        /// Returns the trimmed text after the first ':', the whole line trimmed when there is no
        /// ':', and an empty string when ':' ends the line; for example, "Muro nord: 2*3,5" gives
        /// "2*3,5".
        /// </summary>
        private string FormulaMisura(string misu)
        {
            string ret = misu;
            if (ret.IndexOf(":") != -1)
            {
                int pos = ret.IndexOf(":");
                if(ret.Length>pos+1)
                {
                    ret = misu.Substring(ret.IndexOf(":") + 1);
                }
                else
                {
                    ret = "";
                }
            }
            return ret.Trim();
        }
        /// <summary>
        /// Writes one measurement entry per record with a class, linking it to its price item and
        /// partitions, then closes every section. Records without a class are not written, and
        /// neither are their measures.
        /// </summary>
        private void Registrazioni()
        {
            string key,txt, classe, suddivisione;
            // Incremented before use, so the first entry gets @0I2.
            int progressivo = 1;
            foreach (RigaStampaStimulSoft reg in VectRecordsStampa)
            {
                if (!string.IsNullOrEmpty(reg.ClasseArticolo))
                {
                    MessaggioElaborazione("Preparazione per esportazione della registrazione con classe [" + reg.ClasseArticolo + " ]");
                    classe = reg.ClasseArticolo;
                    suddivisione = reg.SuddivisioneArticolo;
                    progressivo++;
                    // The key adds the subdivision only when it has a description, as ElencoPrezzi
                    // does when it keys the item.
                    key = classe + (string.IsNullOrEmpty(reg.DescrizioneSuddivisioneArticolo) ? "" : suddivisione);
                    txt = "@V";
                    txt += classe;
                    // Here class and subdivision are joined without the dot used on the price list
                    // @V lines.
                    txt += suddivisione;
                    _vectRigheOutPut.Add(txt);
                    txt = "@I";
                    txt += PosizioneArticoloEp(key).ToString();
                    _vectRigheOutPut.Add(txt);
                    txt = "@0I";
                    txt += progressivo.ToString();
                    _vectRigheOutPut.Add(txt);
                    txt = "@B";
                    // @B, @E and @W carry the positions of the record's level 3, 2 and 1 partition
                    // codes, or 0 when a code is not found.
                    txt += PosizioneRipartizione(3,reg.CodiceRipartizioneStampa3).ToString();
                    _vectRigheOutPut.Add(txt);
                    txt = "@E";
                    txt += PosizioneRipartizione(2, reg.CodiceRipartizioneStampa2).ToString();
                    _vectRigheOutPut.Add(txt);
                    txt = "@W";
                    txt += PosizioneRipartizione(1, reg.CodiceRipartizioneStampa1).ToString();
                    _vectRigheOutPut.Add(txt);
                    txt = "@Q";
                    txt += QuantitaTotale(reg.RigoTotale.QtaTotale);
                    _vectRigheOutPut.Add(txt);
                    txt = "@T";
                    txt += DateTime.Now.ToShortDateString();
                    _vectRigheOutPut.Add(txt);
                    // Each measure becomes an @M line with its description, formula and quantity.
                    // A record without measures gets one line that uses the total quantity both as
                    // the formula and as the quantity.
                    if (reg.VettoreMisure.Count != 0)
                    {
                        foreach (DatiFileCdes misu in reg.VettoreMisure)
                        {
                            txt = "@M";
                            txt += DescrizioneMisura(misu.CdeRTF);
                            txt += "|";
                            txt += FormulaMisura(misu.CdeRTF);
                            txt += "||||00000|";
                            txt += QuantitaMisura(misu.Qta);
                            _vectRigheOutPut.Add(txt);
                        }
                    }
                    else
                    {
                        txt = "@M";
                        txt += "|";
                        txt += QuantitaMisura(reg.RigoTotale.QtaTotale);
                        txt += "||||00000|";
                        txt += QuantitaMisura(reg.RigoTotale.QtaTotale);
                        _vectRigheOutPut.Add(txt);
                    }
                }
            }
            _vectRigheOutPut.Add("@;Fine Voci di Misurazione");
            _vectRigheOutPut.Add("@;Inizio Elementi di Analisi");
            // The analysis section is written empty.
            _vectRigheOutPut.Add("@;Non ci sono Elementi di Analisi");
            _vectRigheOutPut.Add("@;Fine Elementi di Analisi");
            _vectRigheOutPut.Add("@;Fine del file PWE");
        }
        /// <summary>
        /// Builds all the lines in the order the steps depend on, then writes them. It returns true
        /// whenever it completes; file errors surface as exceptions.
        /// </summary>
        public bool Esporta()
        {
            // The old file is deleted first; StreamWriter would overwrite it anyway. The text is
            // written with the system ANSI encoding, as the header says.
            if(System.IO.File.Exists(NomeFilePwe))
            {
                System.IO.File.Delete(NomeFilePwe);
            }
            // Testata must come before Registrazioni for the partition codes, and ElencoPrezzi
            // must come before it for the item numbers.
            Testata();
            ElencoPrezzi();
            Registrazioni();
            using (StreamWriter sw = new StreamWriter(NomeFilePwe, false, System.Text.Encoding.Default))
            {
                foreach (string v in _vectRigheOutPut)
                {
                    sw.WriteLine(v);
                }
            }
            return true;
        }
    }
}
