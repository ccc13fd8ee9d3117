/*
 * Holds a calendar date and a time of day as separate integer fields, where all zeros mean unset,
 * and converts them to and from strings and DateTime values. Each Set overload that receives a
 * date fills day, month and year and then stamps the time as 0:0:1. Formatting, day and month
 * names and the ordering comparisons rebuild a DateTime from the three date fields, which throws
 * when they do not form a valid date; several first return an empty string or a default when the
 * year is zero. The arithmetic operators change and return their left operand instead of creating
 * a new instance.
 */
using System;

namespace ElreDex.Date
{
    public class TsCsDate
    {
        /// <summary>
        /// Date parts; day, month and year all zero, or all one, are read as no date by IsEmpty.
        /// </summary>
        private int _giorno;
        private int _mese;
        private int _anno;

        /// <summary>
        /// Time parts, kept apart from the date: the DateTime conversions and the date comparisons
        /// ignore them.
        /// </summary>
        private int _ora;
        private int _minuti;
        private int _secondi;

        /// <summary>
        /// Inizializzazione a variabili a zero
        /// </summary>
        public TsCsDate()
        { 
            Init();
        }
        /// <summary>
        /// Inizializzazione a variabili valorizzo con un valore datee in formato stringa
        /// </summary>
        public TsCsDate(String value)
        {
            Init();
            // A null or empty string leaves every field zero.
            if(!(String.IsNullOrEmpty(value))) Set(value);
        }
        /// <summary>
        /// Inizializzazione a zero delle variabili
        /// </summary>
        public void MakeZero()
        {
            Init();
        }
        /// <summary>
        /// Impostazione data partendo da una stringa.
        /// La stringa deve essere del tipo gg-mm-sa oppure gg.mm.sa oppure gg/mm/sa, con il primo campo separato da / - o .
        /// </summary>
        public void Set(String value)
        {
            String[] pD;
            if (!String.IsNullOrEmpty(value))
            {
                // Splits on any of the three separators; a string without separators stays whole
                // in pD[0], whose length picks the layout below.
                pD = value.Split(new Char[] { '.', '-', '/' });
                switch (pD[0].Length)
                {
                    // Six digits, ddmmyy: the century comes from today's year, so 150324 gives day
                    // 15, month 3 and year 2024 while the current year begins with 20.
                    case 6:    // gg mm aa
                        {
                            int iAnnoCorr;
                            iAnnoCorr = DateTime.Today.Year;
                            String sAnno = iAnnoCorr.ToString();
                            _giorno = Convert.ToInt32(pD[0].Substring(0, 2));
                            _mese = Convert.ToInt32(pD[0].Substring(2, 2));
                            _anno = Convert.ToInt32(sAnno.Substring(0, 2) + pD[0].Substring(4, 2));
                            break;
                        }

                    // Eight digits, ddmmyyyy: 07112031 gives day 7, month 11, year 2031.
                    case 8:    // gg mm aaaa
                        _giorno = Convert.ToInt32(pD[0].Substring(0, 2));
                        _mese = Convert.ToInt32(pD[0].Substring(2, 2));
                        _anno = Convert.ToInt32(pD[0].Substring(4, 4));
                        break;
                    // Separated form, read as day, month, year in that order; 7-11-31 gives year
                    // 31 with no century added. Fewer than three parts throws
                    // IndexOutOfRangeException, and a non-numeric part throws FormatException from
                    // Convert.ToInt32.
                    default:
                        _giorno = Convert.ToInt32(pD[0]);    // gg mm aaaa
                        _mese = Convert.ToInt32(pD[1]);
                        _anno = Convert.ToInt32(pD[2]);
                        break;
                }
                // Time is set to 0:0:1 rather than zero, so after a date is set IsEmptyOra returns
                // false.
                SetOra(0, 0, 1);
            }
            else
            { 
                MakeZero();
            }
        }
        /// <summary>
        /// Inizializzazione variabili tramite altra date
        /// </summary>
        public void Set(TsCsDate value)
        {
            // Copies only the date fields from the other instance; its time is not copied but
            // replaced by 0:0:1.
            _giorno = value.Giorno;
            _mese = value.Mese;
            _anno = value.Anno;
            SetOra(0, 0, 1);
        }
        /// <summary>
        /// inizializzazione data tramite un data time.NET
        /// </summary>
        public void Set(DateTime value)
        {
            _giorno = value.Day;
            _mese = value.Month;
            _anno = value.Year;
            SetOra(0, 0, 1);
        }
        /// <summary>
        /// Inizializzazione data tramite un data time.NET Nullable
        /// </summary>
        public void Set(DateTime? value)
        {
            if (value != null)
            {
                // Only the date part of the value is used; a null value leaves every field as it
                // was.
                DateTime n = new DateTime(((DateTime)value).Year, ((DateTime)value).Month, ((DateTime)value).Day);
                _giorno = n.Day;
                _mese = n.Month;
                _anno = n.Year;
                SetOra(0, 0, 1);
            }
        }
        /// <summary>
        /// Impostazione ora attraverso i tre tipi di dati Ora minuti e secondi
        /// </summary>
        public void SetOra(int h, int m, int s)
        {
            // Values are stored as given, with no range check.
            _ora = h;
            _minuti = m;
            _secondi = s;
        }
        /// <summary>
        /// Impostazione ora tramite una STRINGA
        /// </summary>
        public void SetOra(String ora)
        {
            // Reset first so that parts missing from the string stay zero.
            _ora = _minuti = _secondi = 0;

            Boolean Presenza;
            // A dot anywhere selects dot-separated parsing, otherwise colons are used, so 9.30 and
            // 9:30 both give hour 9, minute 30. A null string throws here.
            if (ora.IndexOf('.') == -1)
            {
                Presenza = false;
            }
            else
            {
                Presenza = true;
            }

            String[] pOra = ora.Split(new Char[] { '.' });
            if (Presenza)
            {
                _ora = Convert.ToInt32(pOra[0]);
                if (pOra.Length > 1) _minuti = Convert.ToInt32(pOra[1]);
                if (pOra.Length > 2) _secondi = Convert.ToInt32(pOra[2]);
            }
            else
            {
                pOra = ora.Split(new Char[] { ':' });
                if (pOra.Length > 0)
                {
                    _ora = Convert.ToInt32(pOra[0]);
                    if (pOra.Length > 1) _minuti = Convert.ToInt32(pOra[1]);
                    if (pOra.Length > 2) _secondi = Convert.ToInt32(pOra[2]);
                }
            }
        }
        public Int32 GetAnno()
        {
            return Anno;
        }
        /// <summary>
        /// Esiste la data impostata oppure è impostata a zero
        /// in questo secondo caso non è stata impostata 
        /// </summary>
        /// <returns>Ritorna true se la data non è stata impostata</returns>
        public Boolean IsEmpty()
        {
            return EmptyDate();
        }
        /// <summary>
        /// Controllo che l'ora sia vuota oppure impostata
        /// </summary>
        /// <returns>ritorna true se l'ora non è stata impostata</returns>
        public Boolean IsEmptyOra()
        {
            // Exactly midnight counts as no time, since it cannot be told apart from unset fields.
            if (_ora == 0 & _minuti == 0 & _secondi == 0)
            {
                return true;
            }
            return false;
        }
        private void Init()
        {
            _giorno = 0;
            _mese = 0;
            _anno = 0;
            _ora = 0;
            _minuti = 0;
            _secondi = 0;
        }
        /// <summary>
        /// Ritorna il giorno della settimana della data attuale sottoforma di ritorno Stringa
        /// </summary>
        private String TrovaGiorno()
        {
            // Building the DateTime throws for an empty or invalid date; DayOfWeek counts from
            // Sunday as 0, matching the order of the names array.
            DateTime n = new DateTime(this._anno, this._mese, this._giorno);

            return (new String[] { "Domenica", "Lunedì", "Martedì", "Mercoledì", "Giovedì", "Venerdì", "Sabato" }[Convert.ToInt32(n.DayOfWeek)]);

        }
        /// <summary>
        /// Ritorna il mese dell'anno della data attuale sottoforma di stringa
        /// </summary>
        private String TrovaMese()
        {
            // Unlike TrovaGiorno, an incomplete date yields an empty string instead of throwing; a
            // full but invalid date such as day 31 of month 2 still throws.
            if (this._anno != 0 && this._mese != 0 && this._giorno != 0)
            {
                DateTime n = new DateTime(this._anno, this._mese, this._giorno);

                return (new String[] { "Gennaio", "Febbraio", "Marzo", "Aprile", "Maggio", "Giugno", "Luglio", "Agosto", "Settembre", "Ottobre", "Novembre", "Dicembre" }[Convert.ToInt32(n.Month) - 1]);
            }
            else
            {
                return (""); 
            }
        }
        private Boolean ControlloFormatoData()
        {
            DateTime n;
            // DateTime.TryParse reads the d/m/yyyy text under the current culture's date order, so
            // day 13 of month 2 passes where the day comes first but fails where the month comes
            // first.
            return (DateTime.TryParse(this._giorno + "/" + this._mese + "/" + this._anno, out n));
        }
        private Boolean EmptyDate()
        {
            // Zero fields mean never set; 1/1/1 is the date of a default DateTime, which
            // Set(DateTime) stores when given new DateTime().
            if (this._giorno == 0 & this._mese == 0 & this._anno == 0 | (this._giorno == 1 & this._mese == 1 & this._anno == 1))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Selector 0 gives dd/MM/yyyy, any other value yyyy/MM/dd; in custom formats the slash
        /// becomes the current culture's date separator. A zero year returns an empty string, but a
        /// non-zero year with zero day or month throws.
        /// </summary>
        private String RitornoStringa(Int32 i)
        {
            if (this._anno != 0)
            {
                DateTime n = new DateTime(this._anno, this._mese, this._giorno);
                if (i == 0)
                {
                    return (n.ToString("dd/MM/yyyy"));
                }
                else
                {
                    return (n.ToString("yyyy/MM/dd"));
                }

            }
            else
            {
                return ("");
            }

        }

        public Int32 Giorno
        {
            get
            {
                return _giorno;
            }
        }
        public int Mese
        {
            get
            {
                return _mese;
            }
        }
        public int Anno
        {
            get
            {
                return _anno;
            }
        }
        public String GiornoSettimana
        {
            get
            {
                return TrovaGiorno();
            }
        }
        public String MeseDellAnno
        {
            get
            {
                return TrovaMese();
            }
        }
        public String ToStringa
        {
            get
            {
                return RitornoStringa(0);
            }
        }
        public String ToStringaAnnoCorto
        {
            get
            {
                if (this._anno != 0)
                {
                    DateTime n = new DateTime(this._anno, this._mese, this._giorno);
                    return (n.ToString("dd/MM/yy"));
                }
                else
                {
                    return ("");
                }
            }
        }
        public String ToStringaAmericana
        {
            get
            {
                return (RitornoStringa(1));
            }
        }

        /// <summary>
        /// Only slash characters are replaced, so the result is yyyy-MM-dd when the culture's date
        /// separator is a slash.
        /// </summary>
        public String ToStringaAmericanaTrattino
        {
            get
            {
                return (RitornoStringa(1).Replace('/', '-'));
            }
        }
        public bool IsDataCorrect
        {
            get
            {
                return ControlloFormatoData();
            }
        }
        /// <summary>
        /// A zero year gives DateTime's default value, which Set(DateTime) would store back as
        /// 1/1/1, read as empty.
        /// </summary>
        public DateTime ToDateTime
        {
            get
            {
                if (this._anno != 0)
                {
                    return new DateTime(this._anno, this._mese, this._giorno);
                }
                else
                {
                    return (new DateTime());
                }
            }
        }
        /// <summary>
        /// Carries hour 1 instead of the stored time; a zero year gives the default DateTime.
        /// </summary>
        public DateTime ToDateTimeDateEdit
        {
            get
            {
                if (this._anno != 0)
                {
                    return new DateTime(this._anno, this._mese, this._giorno, 1, 0, 0);
                }
                else
                {
                    return (new DateTime());
                }
            }
        }
        /// <summary>
        /// Same as ToDateTimeDateEdit, but a zero year gives null.
        /// </summary>
        public DateTime? ToDateTimeDateEditNull
        {
            get
            {
                if (this._anno != 0)
                {
                    return new DateTime(this._anno, this._mese, this._giorno, 1, 0, 0);
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Getter with a side effect: on a zero year it sets this instance to today, with time
        /// 0:0:1, before returning today's date.
        /// </summary>
        public DateTime ToDateTimeNew
        {
            get
            {
                if (this._anno != 0)
                {
                    return new DateTime(this._anno, this._mese, this._giorno);
                }
                else
                {
                    Set(DateTime.Today);
                    return (DateTime.Today);
                }
            }
        }
        public String OraToStringa
        {
            get
            {
                // Parts are not padded, so nine hours, five minutes and one second give 9.5.1,
                // which SetOra(string) can read back.
                return this._ora.ToString() + "." + this._minuti.ToString() + "." + this._secondi.ToString();
            }
        }

        public int Ora
        {
            get { return _ora; }
        }
        public int Minuti
        {
            get { return _minuti; }
        }
        public int Secondi
        {
            get { return _secondi; }
        }
        /// <summary>
        /// Changes the left operand in place and returns it, so after a = b - 3 a and b are the
        /// same object; time fields are left as they were. valore counts whole days, and a negative
        /// value moves forward.
        /// </summary>
        public static TsCsDate operator -(TsCsDate _dataAttuale, int valore)
        {
            DateTime Dt = new DateTime(_dataAttuale.Anno, _dataAttuale.Mese, _dataAttuale.Giorno);
            TimeSpan Valore = new TimeSpan(valore, 0, 0, 0);
            Dt = Dt.Subtract(Valore);
            _dataAttuale._giorno = Dt.Day;
            _dataAttuale._mese = Dt.Month;
            _dataAttuale._anno = Dt.Year;
            return _dataAttuale;
        }
        /// <summary>
        /// The second date's fields are amounts, not a point in time: 15/03/2024 minus day 2, month
        /// 1, year 1 goes back two days, then one month, then one year, giving 13/02/2023. Building
        /// Valore throws unless the second operand is a valid date, so its year is at least 1.
        /// </summary>
        public static TsCsDate operator -(TsCsDate _dataAttuale, TsCsDate valore)
        {
            DateTime Dt = new DateTime(_dataAttuale.Anno, _dataAttuale.Mese, _dataAttuale.Giorno);
            DateTime Valore = new DateTime(valore.Anno, valore.Mese, valore.Giorno);
            Dt = Dt.AddDays(-valore.Giorno);
            Dt = Dt.AddMonths(-valore.Mese);
            Dt = Dt.AddYears(-valore.Anno);
            _dataAttuale._giorno = Dt.Day;
            _dataAttuale._mese = Dt.Month;
            _dataAttuale._anno = Dt.Year;
            return _dataAttuale;
        }
        /// <summary>
        /// Adds a number of days to the left operand itself and returns it.
        /// </summary>
        public static TsCsDate operator +(TsCsDate _dataAttuale, int valore)
        {
            DateTime Dt = new DateTime(_dataAttuale.Anno, _dataAttuale.Mese, _dataAttuale.Giorno);
            Dt = Dt.AddDays(valore);

            _dataAttuale._giorno = Dt.Day;
            _dataAttuale._mese = Dt.Month;
            _dataAttuale._anno = Dt.Year;
            return _dataAttuale;
        }
        /// <summary>
        /// Adds days, then months, then years; AddMonths clamps the day to the target month, so
        /// 30/01/2023 plus day 1, month 1, year 1 goes to 31/01, then 28/02/2023, then 28/02/2024.
        /// </summary>
        public static TsCsDate operator +(TsCsDate _dataAttuale, TsCsDate valore)
        {
            DateTime Dt = new DateTime(_dataAttuale.Anno, _dataAttuale.Mese, _dataAttuale.Giorno);
            DateTime Valore = new DateTime(valore.Anno, valore.Mese, valore.Giorno);
            
            Dt = Dt.AddDays( valore.Giorno);
            Dt = Dt.AddMonths(valore.Mese);
            Dt = Dt.AddYears( valore.Anno);

            _dataAttuale._giorno = Dt.Day;
            _dataAttuale._mese = Dt.Month;
            _dataAttuale._anno = Dt.Year;
            return _dataAttuale;
        }
        /// <summary>
        /// Only day, month and year are compared; two instances with different times are equal.
        /// </summary>
        public static Boolean operator ==(TsCsDate valore1, TsCsDate valore2)
        {
            if (valore1.Giorno == valore2.Giorno & valore1.Mese == valore2.Mese & valore1.Anno == valore2.Anno)
                {return true;}
            else
                {return false;}
        }
        public static Boolean operator !=(TsCsDate valore1, TsCsDate valore2)
        { 
            return !(valore1 == valore2);
        }
        /// <summary>
        /// An object that is not a TsCsDate falls to object.Equals, which compares references.
        /// </summary>
        public override bool Equals(Object o)
        {
            if (o is TsCsDate)
                return this == (TsCsDate)o;
            
            return base.Equals(o);
        }

        /// <summary>
        /// A constant hash keeps any two equal dates consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }
        /// <summary>
        /// A zero year on the left counts as earlier than anything, another empty date included,
        /// without building a DateTime; a zero year on the right throws.
        /// </summary>
        public static bool operator < (TsCsDate valore1, TsCsDate valore2)
        {
            if (valore1.Anno == 0)
            { return true;}
            else
            {
                DateTime f1 = new DateTime(valore1.Anno, valore1.Mese, valore1.Giorno);
                DateTime f2 = new DateTime(valore2.Anno, valore2.Mese, valore2.Giorno);

                if (f1 < f2)
                { return true; }
                else { return false; }
            }
        }
        /// <summary>
        /// Unlike &lt;, both DateTimes are built straight away, so an empty date on either side
        /// throws.
        /// </summary>
        public static bool operator <=(TsCsDate valore1, TsCsDate valore2)
        {
            DateTime f1 = new DateTime(valore1.Anno, valore1.Mese, valore1.Giorno);
            DateTime f2 = new DateTime(valore2.Anno, valore2.Mese, valore2.Giorno);

            if (f1 <= f2)
            { return true; }
            else { return false; }
        }
       public static bool operator > (TsCsDate valore1, TsCsDate valore2)
        {
            DateTime f1 = new DateTime(valore1.Anno, valore1.Mese, valore1.Giorno);
            DateTime f2 = new DateTime(valore2.Anno, valore2.Mese, valore2.Giorno);

            if (f1 > f2)
            { return true; }
            else { return false; }
        }
        public static bool operator >=(TsCsDate valore1, TsCsDate valore2)
        {
            DateTime f1 = new DateTime(valore1.Anno, valore1.Mese, valore1.Giorno);
            DateTime f2 = new DateTime(valore2.Anno, valore2.Mese, valore2.Giorno);

            if (f1 >= f2)
            { return true; }
            else { return false; }
        }
        /// <summary>
        /// Math.Abs makes argument order irrelevant: the 10th and the 3rd of the same month give 7
        /// either way. ToDateTimeNew sets an empty argument to today, so the count then runs from
        /// today.
        /// </summary>
        public static int NumeroGiorniTraDate(TsCsDate dtMagg, TsCsDate dtMin)
        {
            DateTime dt1 = dtMin.ToDateTimeNew;
            DateTime dt2 = dtMagg.ToDateTimeNew;
            
            return System.Math.Abs((dt2 - dt1).Days);
        }

        /// <summary>
        /// trattino selects hyphens, giving yyyy-MM-dd instead of yyyy/MM/dd.
        /// </summary>
        public string StringaAmericana(bool trattino = false)
        {
            if (trattino)
            {return (this.ToStringaAmericanaTrattino);}
            else
            {return (this.ToStringaAmericana);}
}
    }
}
