/*
 * Holds a table of TsAdt values indexed from 1 in both dimensions, with a null placeholder at row
 * 0 and at column 0 of every row. The constructor allocates the outer list and sizes it through
 * RedimBuffer. RedimBuffer can be called again to rebuild the table with new empty values.
 * TipoDato reads a column's data type from its first row and returns it as a type-name string.
 * GetBufferPointerDate returns one cell's stored value, and callers cast it to the type that
 * TipoDato names.
 */
using System.Collections.Generic;

using ElreDex;

namespace TsPvtDevExCSharp4.Dati
	{
	//
	//
	//
	// La classe Memoria di Campo Virtuale
	//
	//

    public class PvtStructVirtual
	    {
        /// <summary>
        /// Number of data columns. RedimBuffer sets it to ncol, and callers loop over columns 1
        /// through this value.
        /// </summary>
        private int numeroMembri; // num. dei membri della memoria di campo
        private List<List<TsAdt>> matAdt;

        // Gestisce la memoria di campo
        public int NumeroMembri
            {
            get
                {
                return numeroMembri; // ritorna il numero dei membri della memoria di campo
                }
            set
                {
                numeroMembri = value;
                }
            }

        public List<List<TsAdt>> MatriceDati
            {
            get
                {
                return matAdt;
                }
            }


        public PvtStructVirtual ( int nrighe, int ncol )
            {
            // Init sets the list to null, Alloca creates it, and RedimBuffer needs it allocated,
            // so these three calls must run in this order.
            Init();
            Alloca();
            RedimBuffer( nrighe, ncol );

            return;
            }

        private void Init()
            {
            numeroMembri = 0;
            matAdt = null;

            return;
            }

        private void Alloca()
            {
            matAdt = new List<List<TsAdt>>();
            return;
            }

        public void RedimBuffer(int nrighe, int ncol)
            {
            int c;

            numeroMembri = ncol;

            // Clearing discards every earlier row and value. For nrighe 3 and ncol 2 the result
            // has Count 4, and rows 1 to 3 each have Count 3 with a null at index 0.
            matAdt.Clear();
            MatriceDati.Add(null);
            for (int r = 1; r <= nrighe; r++)
                {
                MatriceDati.Add(new List<TsAdt>());
                MatriceDati[r].Add(null);  // Per Fortran-like indexing
                for ( c = 1; c <= ncol; c++ )
                    {
                    MatriceDati[r].Add(new TsAdt());
                    }
                }

            return;
            }

        public string TipoDato(int col)
            {
            string TipoDato;

            // The column type comes from row 1 only, so the table must have at least one row.
            // charPtrDataType and TsStringDataType both give "TsString", and any type not listed
            // here gives an empty string.
            if ( MatriceDati[1][col].DataType == TsDataType.intDataType )
                {
                TipoDato = "int";
                }
            else
            if ( MatriceDati[1][col].DataType == TsDataType.longDataType )
                {
                TipoDato = "long";
                }
            else
            if ( MatriceDati[1][col].DataType == TsDataType.floatDataType )
                {
                TipoDato = "float";
                }
            else
            if ( MatriceDati[1][col].DataType == TsDataType.doubleDataType )
                {
                TipoDato = "double";
                }
            else
            if ( MatriceDati[1][col].DataType == TsDataType.boolDataType )
                {
                TipoDato = "bool";
                }
            else
            if ( MatriceDati[1][col].DataType == TsDataType.charDataType )
                {
                TipoDato = "char";
                }
            else
            if ( MatriceDati[1][col].DataType == TsDataType.charPtrDataType )
                {
                TipoDato = "TsString";
                }
            else
            if ( MatriceDati[1][col].DataType == TsDataType.TsStringDataType )
                {
                TipoDato = "TsString";
                }
            else
            if ( MatriceDati[1][col].DataType == TsDataType.TsDateDataType )
                {
                TipoDato = "TsDate";
                }
            else
            if ( MatriceDati[1][col].DataType == TsDataType.TsPvcDataType )
                {
                TipoDato = "TsPvc";
                }
            else
                {
                TipoDato = "";
                }

            return TipoDato;
            }

        public object GetBufferPointerDate ( int riga, int col )
            {
            // Callers cast the returned object according to the name TipoDato gives for the
            // column.
            return MatriceDati[riga][col].GetDataPtr();
            }

        } // Chiusura della classe Memoria di Campo Virtuale
	}
