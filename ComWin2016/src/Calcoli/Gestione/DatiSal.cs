/*
 * Holds the figures of one SAL entry (a number, three dates, several amounts and a provisional
 * flag) and moves them to and from three fixed-width text records. AssegnaDatiSal reads the
 * records by character offset, and CreaStringhePerFile writes them in the same layout, so the
 * offsets in the two methods must change together. The three date fields are assigned only in the
 * constructor; the setters, Assign and MakeZero change those objects in place through Set or
 * MakeZero. NumeroSal is copied by Assign but is neither read from nor written to any record.
 */
using System;
using TsLibreriaGenericaCSharp.ConversioneValori;
using ElreDex.Date;
using ElreDex.Stringhe;

namespace ComWin2016.Calcoli.Gestione
{
    internal class DatiSal
    {
        private Int32 _nSal;
        private TsCsDate _dataSal;
        private Double _importoLordoSal;
        private Double _importoNettoSal;
        private TsCsDate _dataCertificato;
        private Double _importoCertificato;
        private TsCsDate _dataEmissioneSal;
        private Boolean _salProvvisorio;
        private Double _importoManoOpera;
        private Double _importoFatture;
        private Double _importoMaterialiPieOpera;

        public Int32 NumeroSal { get { return _nSal; } set { _nSal = value; } }

        public TsCsDate DataSal { get { return _dataSal; } set { _dataSal.Set(value); } }
        public String DataSalStringa { get { return _dataSal.ToStringa; } }

        public Double ImportoLordoSal { get { return _importoLordoSal; } set { _importoLordoSal = value; } }

        public Double ImportoNettoSal { get { return _importoNettoSal; } set { _importoNettoSal = value; } }

        public TsCsDate DataCertificato { get { return _dataCertificato; } set { _dataCertificato.Set(value); } }
        public String DataCertificatoStringa { get { return _dataCertificato.ToStringa; } }

        public Double ImportoCertificato { get { return _importoCertificato; } set { _importoCertificato = value; } }

        public TsCsDate DataEmissioneSal { get { return _dataEmissioneSal; } set { _dataEmissioneSal.Set(value); } }
        public String DataEmissioneSalStringa { get { return _dataEmissioneSal.ToStringa; } }

        public Boolean SalProvvisorio { get { return _salProvvisorio; } set { _salProvvisorio = value; } }

        public Double ImportoManoOpera { get { return _importoManoOpera; } set { _importoManoOpera = value; } }
        public Double ImportoFatture { get { return _importoFatture; } set { _importoFatture = value; } }
        public Double ImportoMaterialiPieOpera { get { return _importoMaterialiPieOpera; } set { _importoMaterialiPieOpera = value; } }

        /// <summary>
        /// Init never touches the date fields, so it can run before Alloca creates them.
        /// </summary>
        public DatiSal() { Init(); Alloca(); }

        private void Alloca()
        {
            _dataSal=new TsCsDate();
            _dataCertificato=new TsCsDate();
            _dataEmissioneSal=new TsCsDate();
        }

        private void Init()
        {
            NumeroSal=0;
            _importoLordoSal=0D;
            _importoNettoSal=0D;
            _importoCertificato=0D;
            _salProvvisorio=false;
            _importoManoOpera=0D;
            _importoFatture=0D;
            _importoMaterialiPieOpera=0D;
        }

        /// <summary>
        /// The amounts and flag are reset through Init, and the existing date objects are zeroed in
        /// place, so date references already taken from the getters still point at this instance's
        /// dates.
        /// </summary>
        public void MakeZero()
        {
            Init();
            DataSal.MakeZero();
            DataCertificato.MakeZero();
            DataEmissioneSal.MakeZero();
        }

        public void Assign(DatiSal dSal)
        {
            this.NumeroSal=dSal.NumeroSal;
            this.DataSal.Set(dSal.DataSal);
            this.ImportoLordoSal=dSal.ImportoLordoSal;
            this.ImportoNettoSal=dSal.ImportoNettoSal;
            this.DataCertificato.Set(dSal.DataCertificato);
            this.ImportoCertificato=dSal.ImportoCertificato;
            this.DataEmissioneSal.Set(dSal.DataEmissioneSal);
            this.SalProvvisorio=dSal.SalProvvisorio;
            this.ImportoManoOpera=dSal.ImportoManoOpera;
            this.ImportoFatture=dSal.ImportoFatture;
            this.ImportoMaterialiPieOpera=dSal.ImportoMaterialiPieOpera;
        }

        /// <summary>
        /// Reads the three records written by CreaStringhePerFile. A null or empty record leaves
        /// its fields unchanged, unless all three are empty, in which case everything is zeroed. A
        /// non-empty record shorter than the offsets it reads throws ArgumentOutOfRangeException,
        /// and number text that cannot be parsed throws FormatException.
        /// </summary>
        public void AssegnaDatiSal(string s1,string s2,string s3)
        {
            string sA=s1;
            string sB=s2;
            string sC=s3;

            if (!string.IsNullOrEmpty(sA)||!string.IsNullOrEmpty(sB)||!string.IsNullOrEmpty(sC))
            { 
                if (!string.IsNullOrEmpty(sA))
                {
                    // First record layout: date at 0-9, net amount at 10-24, certificate date at
                    // 25-34, certificate amount at 35-49, issue date at 50-59 and flag at 60, so
                    // the record needs at least 61 characters.
                    DataSal.Set(sA.Substring(0,10));
                    // Dots are turned into commas before parsing with FormatoVirgola, so text such
                    // as "1234.500" is passed on as "1234,500".
                    ImportoNettoSal=Convert.ToDouble(sA.Substring(10,15).Replace('.',','),ConvertiStringheAndNumeri.FormatoVirgola);
                    // The date is cleared first, so a blank certificate field (ten spaces, as
                    // written for an empty date) leaves it empty instead of keeping an older
                    // value.
                    DataCertificato.MakeZero();
                    if(!string.IsNullOrEmpty(sA.Substring(25,10).Trim()))
                    { DataCertificato.Set(sA.Substring(25,10)); }
                    ImportoCertificato=Convert.ToDouble(sA.Substring(35,15).Replace('.',','),ConvertiStringheAndNumeri.FormatoVirgola);
                    DataEmissioneSal.Set(sA.Substring(50,10));
                    SalProvvisorio=false;
                    // Any character other than 'Y' at offset 60, including 'N', means not
                    // provisional.
                    if (s1[60]=='Y') { SalProvvisorio=true;}
                }

                if (!string.IsNullOrEmpty(sB))
                {
                    // Offsets 0-14 of the second record hold the net amount written by
                    // CreaStringhePerFile; they are skipped here, and the net amount comes from
                    // the first record.
                    ImportoManoOpera=Convert.ToDouble(sB.Substring(15,15).Replace('.',','),ConvertiStringheAndNumeri.FormatoVirgola);
                    ImportoFatture=Convert.ToDouble(sB.Substring(30,15).Replace('.',','),ConvertiStringheAndNumeri.FormatoVirgola);
                    ImportoMaterialiPieOpera=Convert.ToDouble(sB.Substring(45,15).Replace('.',','),ConvertiStringheAndNumeri.FormatoVirgola);
                }

                if (!string.IsNullOrEmpty(sC))
                { ImportoLordoSal=Convert.ToDouble(sC.Substring(0,15).Replace('.',','),ConvertiStringheAndNumeri.FormatoVirgola); 
                }
            }
            else
            {
                MakeZero();
            }
        }

        public void CreaStringhePerFile(ref string stringa01,ref string stringa02,ref string stringa03)
        {
            NumToString stGen =new NumToString();

            stringa01=DataSal.ToStringa;
            // Each amount takes 15 characters, so with ten-character dates the first record is
            // 10+15+10+15+10+1 = 61 characters, which puts the flag at offset 60.
            stringa01=stringa01+stGen.NumeroToStringa(15,ImportoNettoSal,"P###########.###",true);
            if (!DataCertificato.IsEmpty()) 
            { stringa01=stringa01+DataCertificato.ToStringa; }
            else
            { stringa01=stringa01+"          "; }
            stringa01=stringa01+stGen.NumeroToStringa(15,ImportoCertificato,"P###########.###",true);
            stringa01=stringa01+DataEmissioneSal.ToStringa;
            if (SalProvvisorio)
            { stringa01=stringa01+"Y"; }
            else
            { stringa01=stringa01+"N"; }

            // The second record is 60 characters long: the net amount, then labour, invoices and
            // on-site materials at offsets 15, 30 and 45.
            stringa02=stGen.NumeroToStringa(15,ImportoNettoSal,"P###########.###",true);
            stringa02=stringa02+stGen.NumeroToStringa(15,ImportoManoOpera,"P###########.###",true);
            stringa02=stringa02+stGen.NumeroToStringa(15,ImportoFatture,"P###########.###",true);
            stringa02=stringa02+stGen.NumeroToStringa(15,ImportoMaterialiPieOpera,"P###########.###",true);

            // The third record is the 15-character gross amount alone.
            stringa03=stGen.NumeroToStringa(15,ImportoLordoSal,"P###########.###",true);
        }
    }
}
