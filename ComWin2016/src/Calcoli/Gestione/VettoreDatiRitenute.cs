/*
 * Keeps the ritenute data of each SAL in a list, loaded from and written back through
 * PtrLavoro.PtrFileDatiGeneraliLavoro, so PtrLavoro must be set before any load, save or existence
 * check. CaricaRitenuteDaFile reads records from number 1 until the first empty date.
 * MemorizzaRitenute writes the list back, numbering records from 1. DisposeDati drops the list and
 * the job reference, after which the load and save methods would meet a null list.
 */
using System.Collections.Generic;
using ElreDex.Date;

namespace ComWin2016.Calcoli.Gestione
{
    /// <summary>
    /// 
    /// </summary>
    internal class VettoreDatiRitenute
    {
        private Lavoro _ptrLav;
        private List<DatiRitenuteSal> _vect;
        public List<DatiRitenuteSal> VettoreRitenute
        {
            get { return _vect; }
        }

        public Lavoro PtrLavoro { get => _ptrLav; set => _ptrLav = value; }

        /// <summary>
        /// Costruttore
        /// </summary>
        public VettoreDatiRitenute()
        {
            Init();
            Alloca();
        }

        /// <summary>
        /// Init delle variabili
        /// </summary>
        private void Init()
        {
            _vect = null;
            _ptrLav = null;
        }
        /// <summary>
        /// Allocazioni
        /// </summary>
        private void Alloca()
        {
            _vect = new List<DatiRitenuteSal>();
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void DisposeDati()
        {
            _ptrLav = null;
            _vect.Clear();
            _vect = null;
        }

        /// <summary>
        /// Carica dati ritenute
        /// </summary>
        /// <param name="nTotSal"></param>
        public void CaricaRitenuteDaFile( bool base0 = false, int nTotSal = 999 )
        {
            string _lstrDate = "";
            string _lstrIntero = "";
            int _i;

            _vect.Clear();
            if ( base0 == false )
                _vect.Add( null );//Parto da 1

            for ( _i = 1; _i <= nTotSal; _i++ )
            {
                PtrLavoro.PtrFileDatiGeneraliLavoro.GetDatiRitenute( _i, ref _lstrDate, ref _lstrIntero );
                // An empty date marks the end of stored records, so loading stops at the first gap
                // and later numbers are not read.
                if ( string.IsNullOrEmpty( (_lstrDate ) ) )//no file
                {
                       break;
                }
                else
                {
                    _vect.Add( new DatiRitenuteSal() );
                    _vect[ _vect.Count - 1 ].AssegnaDatiRitenute( _lstrDate, _lstrIntero );
                    _vect[ _vect.Count - 1 ].NumeroProgressivo = _i;
                }
            }
            //assalta dati di zero
            if(_vect.Count<(base0 ? 1 : 2))
            {
                for ( _i = 1; _i <= nTotSal; _i++ )
                {
                    _vect.Add( new DatiRitenuteSal() );
                }
            }
        }

        /// <summary>
        /// Salva Ritenute
        /// Prevede anche il caso a base 0
        /// </summary>
        /// <param name="base0"></param>
        public void MemorizzaRitenute( bool base0 = false )
        {
            string _lstrDate = "";
            string _lstrIntero = "";
            int i0;
            int iMax;


            if(base0)
            {
                i0 = 0;
                iMax = _vect.Count - 1;
            }
            else
            {
                i0 = 1;
                iMax = _vect.Count - 1;
            }
            // _j is the record number in the file and starts at 1. With base0 true, list index 0
            // is saved as record 1; with base0 false, index 1 is, and the null at index 0 is
            // skipped.
            for ( int _j = 1, _i = i0; _i <= iMax; _i++, _j++ )
            {
                _vect[ _i ].CreaStringaPerFile( ref _lstrDate, ref _lstrIntero );
                PtrLavoro.PtrFileDatiGeneraliLavoro.SetDatiRitenute( _j, _lstrDate, _lstrIntero );
            }
        }

        /// <summary>
        /// Verifica se esistono gia ritenute in memoria
        /// 22-04-2020
        /// </summary>
        /// <returns></returns>
        public bool IsExistsRitenute()
        {
            string _lstrDate = "";
            string _lstrIntero = "";
            PtrLavoro.PtrFileDatiGeneraliLavoro.GetDatiRitenute( 1, ref _lstrDate, ref _lstrIntero );
            // Only record 1 is checked: ritenute exist when its date is not blank after trimming.
            if(!string.IsNullOrEmpty(_lstrDate.Trim()) )
                return true;
            return false;
        }

    }
}
