/*
 * Keeps a job's SAL records in a list of DatiSal indexed by SAL number, with index 0 as an unused
 * placeholder entry. CaricaSalDaFile asks PtrFileDatiGeneraliLavoro for the number of SAL records,
 * rebuilds the list through Append and fills entries 1 to n. MemorizzaDati writes entries 1 onward
 * back under the same numbers. The single-value getters bypass the list, read record n straight
 * from the file and return a default value when its date string is empty. PtrLavoro must be set
 * before any method that reaches the file.
 */
using System.Collections.Generic;
using ElreDex.Arrotondamenti;
using ElreDex.Date;

namespace ComWin2016.Calcoli.Gestione
{
    /// <summary>
    /// 
    /// </summary>
    internal class VettoreDatiSal
    {

        private Lavoro _ptrLav;
        private List< DatiSal> _vectDSal;
        public Lavoro PtrLavoro { set => _ptrLav = value; }
        public List< DatiSal> VettoreSal
        {
            get { return _vectDSal; }
        }

        /// <summary>
        /// Costruttore di default
        /// </summary>
        public VettoreDatiSal()
        {
            Init();
            Alloca();
        }

        /// <summary>
        /// Init delle variabili
        /// </summary>
        private void Init()
        {
          _vectDSal = null;
        }

        /// <summary>
        /// Allocazioni
        /// </summary>
        private void Alloca()
        {
            _vectDSal = new List<DatiSal>();
        }

        /// <summary>
        /// Aggiunge in coda all'elemento
        /// </summary>
        /// <param name="elem"></param>
        public void Append( int elem=0 )
        {
            // A nonzero elem clears the list and builds elem + 1 new entries; for example, 3 gives
            // indices 0 to 3, while a negative elem leaves the list empty. Zero just appends one
            // entry to whatever is already there.
            if( elem !=0)
            {
                _vectDSal.Clear();
                for ( int i = 0; i <= elem ; i++ )
                    _vectDSal.Add( new DatiSal() );
            }
            else
                _vectDSal.Add( new DatiSal() );
        }

        /// <summary>
        /// Caricamento da file
        /// NON DA ERRORE, SE NON CI SONO SAL COME FANNO ALTRI CASI
        /// </summary>
        public void CaricaSalDaFile()
        {
            int _n;
            int _i;
            string _lstrData = "";
            string _lstrImporto = "";
            string _lstrEmis = "";
            // When the file reports zero SAL records, the list is left untouched rather than
            // cleared, so earlier contents remain.
            if( (_n = _ptrLav.PtrFileDatiGeneraliLavoro.GetNumeroTotaleSal() ) != 0 )
            {
                Append( _n );
                for ( _i = 1; _i <= _n; _i++ )
                {
                    _ptrLav.PtrFileDatiGeneraliLavoro.GetDatiSal( _i, ref _lstrData, ref _lstrImporto,ref _lstrEmis );
                    // Entries 1 to n exist because Append(n) built n + 1 of them.
                    _vectDSal[ _i ].AssegnaDatiSal( _lstrData, _lstrImporto,_lstrEmis );
                }
            }
        }

        /// <summary>
        /// Memorizza il vettore dei Sal
        /// </summary>
        public void MemorizzaDati()
        {
            int _i;
            string _lstrData = "";
            string _lstrImporto = "";
            string _lstrEmis = "";
            // An empty list, as after construction, skips saving entirely.
            if(_vectDSal.Count !=0)
            {
                // The loop starts at 1, so the placeholder at index 0 is never written, and a list
                // holding only that entry writes nothing.
                for ( _i = 1; _i < _vectDSal.Count; _i++ )
                {
                    _vectDSal[ _i ].CreaStringhePerFile( ref _lstrData, ref _lstrImporto,ref _lstrEmis );
                    _ptrLav.PtrFileDatiGeneraliLavoro.RegistraDatiSal( _i, _lstrData, _lstrImporto, _lstrEmis );
                }
            }
        }



        /// <summary>
        /// Each single-value getter below parses certificate n into a scratch entry of its own, so
        /// the list loaded by CaricaSalDaFile stays as it is.
        /// </summary>
        public TsCsDate GetDataCertificatoPagamento(int n)
        {
            TsCsDate _date = new TsCsDate();
            string _lstrData = "";
            string _lstrImporto = "";
            string _lstrEmis = "";
            DatiSal _dSal = new DatiSal();
            _ptrLav.PtrFileDatiGeneraliLavoro.GetDatiSal( n, ref _lstrData, ref _lstrImporto,ref _lstrEmis );
            // The date string alone decides presence: when it is empty, the other two strings are
            // ignored and a newly constructed TsCsDate is returned.
            if ( string.IsNullOrEmpty( _lstrData ) == false )
            {
                _dSal.AssegnaDatiSal( _lstrData, _lstrImporto,_lstrEmis );
                return _dSal.DataCertificato;
            }
            return _date;
        }



        /// <summary>
        /// Returns the certificate amount of record n, parsed from the file into a scratch DatiSal,
        /// or 0 when the record's date string is empty.
        /// </summary>
        public double GetImportoCertificatoPagamento( int n )
        {
            double _importo = 0;
            string _lstrData = "";
            string _lstrImporto = "";
            string _lstrEmis = "";
            DatiSal _dSal = new DatiSal();

            _ptrLav.PtrFileDatiGeneraliLavoro.GetDatiSal( n, ref _lstrData, ref _lstrImporto,ref _lstrEmis );
            if ( string.IsNullOrEmpty( _lstrData ) == false )
            {
                _dSal.AssegnaDatiSal( _lstrData, _lstrImporto,_lstrEmis );
                return _dSal.ImportoCertificato;
            }
            return _importo;
        }

        /// <summary>
        /// Recupera data SAL
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public TsCsDate GetDataSal(int n)
        {
            TsCsDate _date = new TsCsDate();
            string _lstrData = "";
            string _lstrImporto = "";
            string _lstrEmis = "";
            DatiSal _dSal = new DatiSal();
            _ptrLav.PtrFileDatiGeneraliLavoro.GetDatiSal( n, ref _lstrData, ref _lstrImporto ,ref _lstrEmis );
            if ( string.IsNullOrEmpty( _lstrData ) == false )
            {
                _dSal.AssegnaDatiSal( _lstrData, _lstrImporto,_lstrEmis );
                return _dSal.DataSal;
            }
            return _date;
        }

        /// <summary>
        /// Recupera data emissione SAL
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public TsCsDate GetDataEmissioneSal(int n)
        {
            TsCsDate _date = new TsCsDate();
            string _lstrData = "";
            string _lstrImporto = "";
            string _lstrEmis = "";
            DatiSal _dSal = new DatiSal();
            _ptrLav.PtrFileDatiGeneraliLavoro.GetDatiSal( n, ref _lstrData, ref _lstrImporto ,ref _lstrEmis );
            if ( string.IsNullOrEmpty( _lstrData ) == false )
            {
                _dSal.AssegnaDatiSal( _lstrData, _lstrImporto,_lstrEmis );
                return _dSal.DataEmissioneSal;
            }
            return _date;
        }



        /// <summary>
        /// RItorna Importo Netto Sal a n
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public double GetImportoNettoSal( int n )
        {
            double _importo = 0;
            string _lstrData = "";
            string _lstrImporto = "";
            string _lstrEmis = "";
            DatiSal _dSal = new DatiSal();

            _ptrLav.PtrFileDatiGeneraliLavoro.GetDatiSal( n, ref _lstrData, ref _lstrImporto ,ref _lstrEmis );
            if ( string.IsNullOrEmpty( _lstrData ) == false )
            {
                _dSal.AssegnaDatiSal( _lstrData, _lstrImporto ,_lstrEmis );
                return _dSal.ImportoNettoSal;
            }
            return _importo;
        }

        /// <summary>
        /// Ritorna Imponibile COn ritenute
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public double GetImportoLordoSal( int n )
        {
            double _importo = 0;
            string _lstrData = "";
            string _lstrImporto = "";
            string _lstrEmis = "";
            DatiSal _dSal = new DatiSal();

            _ptrLav.PtrFileDatiGeneraliLavoro.GetDatiSal( n, ref _lstrData, ref _lstrImporto,ref _lstrEmis );
            if ( string.IsNullOrEmpty( _lstrData ) == false )
            {
                _dSal.AssegnaDatiSal( _lstrData, _lstrImporto,_lstrEmis );
                return _dSal.ImportoLordoSal;
            }
            return _importo;
        }


        /// <summary>
        /// Ritorna il valore dell'Imposta Sal attuale
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public double GetImportoIvaCertificatoPagamento(int n)
        {
            // Starts at 0 so that an empty date string returns 0.
            double _imponibile = 0;
            double _perIva;
            string _lstrData = "";
            string _lstrImporto = "";
            string _lstrEmis = "";
            //get importo
            DatiSal _dSal = new DatiSal();
            _ptrLav.PtrFileDatiGeneraliLavoro.GetDatiSal( n, ref _lstrData, ref _lstrImporto,ref _lstrEmis );
            _imponibile = 0;
            if ( string.IsNullOrEmpty( _lstrData ) == false )
            {
                _dSal.AssegnaDatiSal( _lstrData, _lstrImporto,_lstrEmis );
                // The taxable base is the certificate amount, not the gross or net SAL amount.
                _imponibile = _dSal.ImportoCertificato;

                //get percentuale iva
                _perIva = _ptrLav.PtrFileDatiGeneraliLavoro.GetPercIvaSal();
                // The rate is read only when record n has a date, and a zero rate forces the
                // result to 0.
                if( _perIva == 0)
                {
                    _imponibile = 0;
                }
                else
                {
                    ValoreArrotondato _valore = new ValoreArrotondato();
                    _valore.SetNumeroCifreDecimali(2);
                    // Divides by 100 before applying the rate and rounds to two decimals. For
                    // example, 1000 at rate 22 gives 220, and 1250.50 at rate 22 gives 275.111
                    // before rounding to two decimals.
                    _valore.Arrotonda( ( _imponibile ) / 100 * _perIva );
                    return _valore.ValoreArrotondatoDouble;
                }
            }
            return _imponibile;
        }
    }
}
