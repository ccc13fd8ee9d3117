/*
 * Lists the data types a TsAdt cell can report, numbered from 1, with noneDataType as the last
 * value.
 */
using TsPvtDevExCSharp4.Dati;
using ElreDex;


namespace TsPvtDevExCSharp4.Dati
{
    public enum TsDataType
    {
        intDataType = 1,
        longDataType,
        floatDataType,
        doubleDataType,
        boolDataType,
        charDataType,
        charPtrDataType,
        TsStringDataType,
        TsDateDataType,
        TsPvcDataType,
        noneDataType
    }
}
