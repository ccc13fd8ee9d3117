/*
 * Tests for the data layer under the input managers. TsAdt holds one value with a tag for its
 * type, and a date is stored as a copy. PvtStructVirtual keeps its values in a grid indexed from
 * one, reads each column's type from row 1, and RedimBuffer rebuilds the cells empty.
 */
using ElreDex.Date;
using TsPvtDevExCSharp4.Dati;
using Xunit;

namespace ComWin2016.Tests
{
    /// <summary>
    /// TsPvtDevExCSharp4: the data below the input managers (the managers and their fields are WPF controls,
    /// which cannot load under Mono).
    /// </summary>
    public class TsPvtDevExTests
    {
        [Fact]
        public void TsAdt_AssignTieneValoreETipo()
        {
            TsAdt adt = new TsAdt();
            // A fresh holder has no value and the none tag.
            Assert.Null(adt.Ptr);
            Assert.Equal(TsDataType.noneDataType, adt.DataType);

            adt.Assign(12);
            Assert.Equal(TsDataType.intDataType, adt.DataType);
            Assert.Equal(12, (int)adt.GetDataPtr());

            // Each Assign replaces both the value and its tag, so the int 12 gives way to a
            // double.
            adt.Assign(3.5);
            Assert.Equal(TsDataType.doubleDataType, adt.DataType);
            Assert.Equal(3.5, (double)adt.Ptr);

            adt.Assign("ABC");
            Assert.Equal(TsDataType.TsStringDataType, adt.DataType);
            Assert.Equal("ABC", adt.Ptr);

            adt.Assign(true);
            Assert.Equal(TsDataType.boolDataType, adt.DataType);
            Assert.True((bool)adt.Ptr);
        }

        [Fact]
        public void TsAdt_AssignDataCopiaLaData()
        {
            TsCsDate data = new TsCsDate("15/03/2024");
            TsAdt adt = new TsAdt();
            adt.Assign(data);
            // The source date is changed after Assign, but the held date keeps 15/03/2024.
            data.Set("01/01/2000");

            TsCsDate tenuta = (TsCsDate)adt.Ptr;
            Assert.Equal(TsDataType.TsDateDataType, adt.DataType);
            Assert.NotSame(data, tenuta);
            Assert.Equal(15, tenuta.Giorno);
            Assert.Equal(3, tenuta.Mese);
            Assert.Equal(2024, tenuta.Anno);
        }

        [Fact]
        public void PvtStructVirtual_BufferDaUnoETipoDallaPrimaRiga()
        {
            // With arguments (2, 3) the grid has 3 rows of 4 cells, and row 0 and cell 0 of each
            // row stay null.
            PvtStructVirtual buf = new PvtStructVirtual(2, 3);
            Assert.Equal(3, buf.NumeroMembri);
            Assert.Equal(3, buf.MatriceDati.Count);
            Assert.Null(buf.MatriceDati[0]);
            Assert.Null(buf.MatriceDati[1][0]);
            Assert.Equal(4, buf.MatriceDati[2].Count);

            buf.MatriceDati[1][1].Assign(5);
            buf.MatriceDati[1][2].Assign("testo");
            buf.MatriceDati[2][3].Assign(1.25);
            Assert.Equal("int", buf.TipoDato(1));
            Assert.Equal("TsString", buf.TipoDato(2));
            // The type of a column is read from row 1 only.
            Assert.Equal("", buf.TipoDato(3));
            // The value in row 2, column 3 can still be read even though that column has no type.
            Assert.Equal(1.25, (double)buf.GetBufferPointerDate(2, 3));

            // Resizing to 1 row and 2 columns leaves only cells with no value, so the int set
            // earlier in row 1 is gone.
            buf.RedimBuffer(1, 2);
            Assert.Equal(2, buf.NumeroMembri);
            Assert.Equal(TsDataType.noneDataType, buf.MatriceDati[1][1].DataType);
            Assert.Equal("", buf.TipoDato(1));
        }
    }
}
