/*
 * Holds one row whose distribution codes are being changed, keeping the current values beside
 * their previous ones for the codes, the date and the book number. Init sets every string field to
 * empty and TipoLibro to -1, and creates the two TsCsDate objects that the date setters later
 * write into. Assign copies another row field by field. Two comparisons check equality at
 * different depths: IsEqual covers type, number, class, subdivision, quantity, current and
 * previous codes and both dates. IsNewEqual checks only type, number, class, subdivision, the
 * current codes and the current date.
 */
using System;
using DevExpress.Xpf.Grid;
using System.Windows;
using ElreDex.Date;
using ElreDex.Arrotondamenti;
using ComWin2016.Calcoli;
using System.Diagnostics.CodeAnalysis;

namespace ComWin2016.Calcoli.Appoggio
{
    #region Classe RigoDatiModificaCodiceRipartizioni
    class RigoDatiModificaCodiceRipartizioni
    {
        private int _tLibro;
        private string _tLibroStr;
        private int _nLibro;
        private int _onLibro;
        private string _clsArt;
        private string _clsArtLunga;
        private int _nSuddArt;
        private string _nSuddArtStr;
        private double _qta;
        private string _cRipa1;
        private string _cRipa2;
        private string _cRipa3;
        private string _ocRipa1;
        private string _ocRipa2;
        private string _ocRipa3;
        /// <summary>
        /// _dtMis and _odtMis are created once in Init and never replaced, because the property
        /// setters write into them through Set.
        /// </summary>
        private TsCsDate _dtMis;
        private TsCsDate _odtMis;
        /// <summary>
        /// Neither Init nor Assign sets this field, so it holds default(DateTime) until a caller
        /// assigns it, and neither comparison reads it.
        /// </summary>
        DateTime _dtMisDateTime;
        private int _nReg;
        private bool _fatto;

        public int TipoLibro
        {
            get { return _tLibro; }
            set { _tLibro = value; }
        }

        public int NumeroLibro
        {
            get { return _nLibro; }
            set { _nLibro = value; }
        }
        public int OldNumeroLibro
        {
            get { return _onLibro; }
            set { _onLibro = value; }
        }
        public string TipoLibroStringa
        {
            get { return _tLibroStr; }
            set { _tLibroStr = value; }
        }
        public string ClasseArticolo
        {
            get { return _clsArt; }
            set { _clsArt = value; }
        }
        public string ClasseArticoloLunga
        {
            get { return _clsArtLunga; }
            set { _clsArtLunga = value; }
        }
        public int NSuddivisioneArticolo
        {
            get { return _nSuddArt; }
            set { _nSuddArt = value; }
        }
        public string NSuddivisioneArticoloStringa
        {
            get { return _nSuddArtStr; }
            set { _nSuddArtStr = value; }
        }
        public double Qta
        {
            get { return _qta; }
            set { _qta = value; }
        }
        public string CodiceRipa1
        {
            get { return _cRipa1; }
            set { _cRipa1 = value; }
        }
        public string CodiceRipa2
        {
            get { return _cRipa2; }
            set { _cRipa2 = value; }
        }
        public string CodiceRipa3
        {
            get { return _cRipa3; }
            set { _cRipa3 = value; }
        }
        public string OldCodiceRipa1
        {
            get { return _ocRipa1; }
            set { _ocRipa1 = value; }
        }
        public string OldCodiceRipa2
        {
            get { return _ocRipa2; }
            set { _ocRipa2 = value; }
        }
        public string OldCodiceRipa3
        {
            get { return _ocRipa3; }
            set { _ocRipa3 = value; }
        }
        /// <summary>
        /// The setter does not store value. It calls Set on the instance already held, so this row
        /// never keeps the caller's TsCsDate reference. It needs _dtMis to be non-null, which Init
        /// ensures; otherwise it would throw NullReferenceException.
        /// </summary>
        public TsCsDate DataMisura
        {
            get { return _dtMis; }
            set { _dtMis.Set(value); }
        }
        /// <summary>
        /// Same pattern as DataMisura, writing into the _odtMis instance created in Init.
        /// </summary>
        public TsCsDate OldDataMisura
        {
            get { return _odtMis; }
            set { _odtMis.Set(value); }
        }
        public DateTime DataMisuraDateTime
        {
            get { return _dtMisDateTime; }
            set { _dtMisDateTime = value; }
        }
        public int NumeroRegistrazione
        {
            get { return _nReg; }
            set { _nReg = value; }
        }
        public bool Fatto
        {
            get { return _fatto; }
            set { _fatto = value; }
        }
        public RigoDatiModificaCodiceRipartizioni()
        {
            Init();
        }
        private void Init()
        {
            // TipoLibro starts at -1 while the other numeric fields start at 0.
            TipoLibro = -1;
            TipoLibroStringa = "";
            NumeroLibro = 0;
            OldNumeroLibro = 0;
            ClasseArticolo = "";
            ClasseArticoloLunga = "";
            NSuddivisioneArticolo = 0;
            NSuddivisioneArticoloStringa= "";
            Qta = 0;
            CodiceRipa1 = "";
            CodiceRipa2 = "";
            CodiceRipa3 = "";
            OldCodiceRipa1 = "";
            OldCodiceRipa2 = "";
            OldCodiceRipa3 = "";
            // The date objects must exist before Assign or the date setters run, since both of
            // those call Set on them.
            _dtMis = new TsCsDate();
            _odtMis = new TsCsDate();
            NumeroRegistrazione = 0;
            Fatto = false;
        }
        /// <summary>
        /// Copies r into this row. OldNumeroLibro, ClasseArticoloLunga and DataMisuraDateTime are
        /// not copied and keep this row's own values. A null r throws NullReferenceException on the
        /// first read.
        /// </summary>
        public void Assign(RigoDatiModificaCodiceRipartizioni r)
        {
            TipoLibro= r.TipoLibro;
            TipoLibroStringa= r.TipoLibroStringa;
            NumeroLibro= r.NumeroLibro;
            ClasseArticolo= r.ClasseArticolo;
            NSuddivisioneArticolo= r.NSuddivisioneArticolo;
            NSuddivisioneArticoloStringa= r.NSuddivisioneArticoloStringa;
            Qta= r.Qta;
            CodiceRipa1= r.CodiceRipa1;
            CodiceRipa2= r.CodiceRipa2;
            CodiceRipa3= r.CodiceRipa3;
            OldCodiceRipa1 = r.OldCodiceRipa1;
            OldCodiceRipa2 = r.OldCodiceRipa2;
            OldCodiceRipa3 = r.OldCodiceRipa3;
            // Goes through the setter, so r's date is passed to Set on this row's own object
            // instead of replacing that object with r's.
            DataMisura = r.DataMisura;
            OldDataMisura = r.OldDataMisura;
            NumeroRegistrazione = r.NumeroRegistrazione;
            Fatto = r.Fatto;
        }
        /// <summary>
        /// Returns false at the first field that differs. Strings use string.Compare, which is
        /// case-sensitive and counts two nulls as equal. TipoLibroStringa,
        /// NSuddivisioneArticoloStringa, OldNumeroLibro, ClasseArticoloLunga, NumeroRegistrazione,
        /// Fatto and DataMisuraDateTime are not compared.
        /// </summary>
        public bool IsEqual(RigoDatiModificaCodiceRipartizioni r)
        {
            if (TipoLibro!= r.TipoLibro) { return false; }
            if (NumeroLibro!= r.NumeroLibro) { return false; }
            if (string.Compare(ClasseArticolo, r.ClasseArticolo)!=0)return false;
            if (NSuddivisioneArticolo!= r.NSuddivisioneArticolo) { return false; }
            // Exact double comparison, so quantities computed as 0.1+0.2 and a stored 0.3 count as
            // different.
            if (Qta!= r.Qta) { return false; }
            if (string.Compare(CodiceRipa1, r.CodiceRipa1) != 0) return false;
            if (string.Compare(CodiceRipa2, r.CodiceRipa2) != 0) return false;
            if (string.Compare(CodiceRipa3, r.CodiceRipa3) != 0) return false;
            if (string.Compare(OldCodiceRipa1, r.OldCodiceRipa1) != 0) return false;
            if (string.Compare(OldCodiceRipa2, r.OldCodiceRipa2) != 0) return false;
            if (string.Compare(OldCodiceRipa3, r.OldCodiceRipa3) != 0) return false;
            // Dates are compared with the != operator of TsCsDate; the DateTime copy plays no
            // part.
            if (DataMisura != r.DataMisura) { return false; }
            if (OldDataMisura != r.OldDataMisura) { return false; }
            return true;
        }
        /// <summary>
        /// A looser test than IsEqual. Only book type and number, article class and subdivision,
        /// the three current codes and the current date must match. Two rows that differ in
        /// quantity or in their previous codes and date therefore still count as equal.
        /// </summary>
        public bool IsNewEqual(RigoDatiModificaCodiceRipartizioni r)
        {
            if (TipoLibro != r.TipoLibro) { return false; }
            if (NumeroLibro != r.NumeroLibro) { return false; }
            if (string.Compare(ClasseArticolo, r.ClasseArticolo) != 0) return false;
            if (NSuddivisioneArticolo != r.NSuddivisioneArticolo) { return false; }
            if (string.Compare(CodiceRipa1, r.CodiceRipa1) != 0) return false;
            if (string.Compare(CodiceRipa2, r.CodiceRipa2) != 0) return false;
            if (string.Compare(CodiceRipa3, r.CodiceRipa3) != 0) return false;
            if (DataMisura != r.DataMisura) { return false; }
            return true;
        }
    }
    #endregion
}
