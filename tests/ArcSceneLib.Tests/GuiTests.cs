using ESRI.ArcGIS.Geodatabase;
using Xunit;

namespace ArcSceneLib.Tests
{
    public class GuiTests
    {
        static IFields Fields(params string[] names)
        {
            Fields fields = new FieldsClass();
            foreach (string name in names) fields.AddField(Output.Field(name, esriFieldType.esriFieldTypeDouble));
            return fields;
        }

        static string Find(string[] possible, params string[] names)
        {
            IFields f = Fields(names);
            return Gui.FindFN(possible, ref f);
        }

        [Fact]
        public void FindFNTriesExactNamesThenSubstringsThenShapefilePrefixesInOrder()
        {
            // An exact Excel name wins over an earlier field that only contains the word.
            Assert.Equal("DIP_DIRECT", Find(Gui.dipDirFN(), "Azimuth_2", "DIP_DIRECT"));
            Assert.Equal("Azimuth_2", Find(Gui.dipDirFN(), "Depth", "Azimuth_2"));
            // "X" exactly, else a shapefile name starting with X.
            Assert.Equal("X", Find(Gui.xFN(), "X_coord", "X"));
            Assert.Equal("X_coord", Find(Gui.xFN(), "Y", "X_coord"));
            // Semi-axis a matches "a_..." but not every name that starts with a.
            Assert.Equal("a_axis", Find(Gui.aFN(), "area", "a_axis"));
            Assert.Equal("", Find(Gui.aFN(), "area", "Z"));
        }
    }
}
