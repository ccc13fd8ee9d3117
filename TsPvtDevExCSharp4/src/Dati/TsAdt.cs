using System;

using ElreDex.Date;

/// <summary>
/// Application Data Type for DataGridView items
/// Unit : TsAdt
/// v. 2.0.023 - 2008.08.07
/// </summary>
/// <remarks>
/// v. 2.0.000 - 2008.08.07
///   - prima stesura
/// </remarks>
namespace TsPvtDevExCSharp4.Dati
{
    // -----------------------------------
    // class TsAdt
    // -----------------------------------
    /// <summary>
    /// Generic Object Type that allows to treat GUI WPF custom columns
    /// that display derived data, while storing various data types
    /// </summary>
    public class TsAdt
    {
        /// <summary>
        /// Each Assign sets this and dataType together, so DataType names the boxed type; unboxing
        /// must use that exact type, e.g. an Int32 cannot be unboxed as double.
        /// </summary>
        private                   Object        _ptr      ;
        private                   TsDataType    dataType  ;
        // ...........
        private void Init (
          )
        {
            _ptr      = null             ;
            // Until the first Assign, Ptr is null and DataType reports noneDataType.
            dataType  = TsDataType.noneDataType ;
        }
        public Object Ptr
        {
          get { return _ptr; }
        }
        public TsDataType DataType
        {
          get { return (dataType)  ; }
        }
        public TsAdt (
          )
        {
          Init ()   ;
        }
        public void Assign (
            string str  
          )
        {
          // A null string throws here before either field changes, so the previous value and kind
          // are kept.
          _ptr      = (str).Clone () ;
          dataType  = TsDataType.TsStringDataType   ;
        }
        public void Assign (
              Int32    v
          )
        {
          _ptr      = v                ;
          dataType  = TsDataType.intDataType   ;
        }
        public void Assign (
              double    v
          )
        {
          _ptr      = v                ;
          dataType  = TsDataType.doubleDataType   ;
        }
        public void Assign (
              TsCsDate    v
          )
        {
          // Holds a new TsCsDate filled by Set, never the caller's object itself.
          _ptr       = new TsCsDate () ;
          ((TsCsDate)_ptr).Set (v)     ;
          dataType = TsDataType.TsDateDataType   ;
        }
        public void Assign (
              Boolean    v
          )
        {
          _ptr      = v               ;
          dataType = TsDataType.boolDataType ;
        }
        public Object GetDataPtr ()
        {
          return (_ptr)  ;
        }




    }   // Fine Class TsAdt
    // -----------------------------------
}   // fine - namespace TsPvtDevExCSharp4.Dati
