using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using Xunit;

namespace ArcSceneLib.Tests
{
    public class InputTests
    {
        static List<object> Column(ICursor cursor, string field)
        {
            List<object> values = new List<object>();
            IRow row;
            while ((row = cursor.NextRow()) != null) values.Add(row.get_Value(row.Fields.FindField(field)));
            return values;
        }

        [Fact]
        public void XlsTableReadsTheSheetAndSelectBoreholeGivesOneBoreholeOrdered()
        {
            ITable table = TestFiles.Table("Boreholes");
            IFields f = table.Fields;
            Assert.Equal(new[] { "BoreholeID", "X", "Y", "Z", "Dip_direct", "Dip", "Diameter", "Length", "Label" },
                Enumerable.Range(0, f.FieldCount).Select(i => f.get_Field(i).Name));
            Assert.Equal(esriFieldType.esriFieldTypeString, f.get_Field(0).Type);
            Assert.Equal(esriFieldType.esriFieldTypeDouble, f.get_Field(1).Type);
            Assert.Equal(new object[] { 100.0, 110.0, 120.0 }, Column(table.Search(null, true), "X"));

            ITable logs = TestFiles.Table("Logs");
            IEnumerator ids = Input.DistinctVal(ref logs, "BoreholeID");
            List<object> distinct = new List<object>();
            while (ids.MoveNext()) distinct.Add(ids.Current);
            Assert.Equal(new object[] { "B1", "B2" }, distinct);

            // The sheet holds B1's rows shuffled among B2's.
            Assert.Equal(new object[] { 5.0, 15.0, 25.0 }, Column(Tools.SelectBorehole(ref logs, "BoreholeID", "B1", "Distance"), "Distance"));
            Assert.Equal(new object[] { 120.0 }, Column(Tools.SelectBorehole(ref table, "BoreholeID", "B'3"), "X"));
        }

        [Fact]
        public void CheckTablePassesAGoodSheetAndStopsOnEachBadOne()
        {
            foreach (string sheet in new[] { "Boreholes", "BadDip", "BadDipDir", "ZeroDiam", "TextX", "EmptyX", "LongName" })
            {
                ITable table = TestFiles.Table(sheet);
                Input.FieldNames fN = TestFiles.FieldNames(table);
                bool ok = true;
                int shown = MessageBoxes.Count(() => ok = Input.Check.CheckTable(ref table, ref fN));
                Assert.True(ok == (sheet == "Boreholes"), sheet);
                Assert.True(shown == (ok ? 0 : 1), sheet + ": " + shown + " messages");
            }
        }

        [Fact]
        public void MinValGivesTheSmallestMeasurementOfOneBorehole()
        {
            ITable logs = TestFiles.Table("Logs");
            Assert.Equal(10, Input.MinVal(Tools.SelectBorehole(ref logs, "BoreholeID", "B1"), "Value"));
            Assert.Equal(3, Input.MinVal(Tools.SelectBorehole(ref logs, "BoreholeID", "B2"), "Value"));
        }
    }
}
