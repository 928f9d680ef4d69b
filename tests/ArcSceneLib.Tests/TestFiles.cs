/*
 * Locates sheets of the test workbook, makes fresh output folders, and reads back what the tools
 * write. It reads .dbf rows, parses multipatch records straight from the .shp bytes, and lists a
 * scene document's layers and 3D texts. Paths are built with backslashes, and LocalPath converts
 * them before .NET or NetTopologySuite opens a file. FieldNames fills every role the way the
 * dialogs preset it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Analyst3D;
using ESRI.ArcGIS.ArcScene;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using NetTopologySuite.IO.Esri.Dbf;

namespace ArcSceneLib.Tests
{
    /// <summary>
    /// The test workbook, output folders in the form the library splits (folder\name), and the
    /// written files and document read back.
    /// </summary>
    public static class TestFiles
    {
        // The add-in's default x-axis azimuth, and the multipatch part types in a .shp.
        public static readonly double XAxisAzim = Geometry.DegToRad(172);
        public const int Strip = 0, Fan = 1, Ring = 5;

        public static string Sheet(string name)
        {
            // Each sheet is addressed as the workbook path followed by the sheet name and "$", the
            // usual way an Excel sheet is named as a table.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data") + "\\geology.xls\\" + name + "$";
        }

        public static ITable Table(string sheet)
        {
            return Input.XlsTable(Sheet(sheet));
        }

        public static string OutDir()
        {
            // The "N" format gives 32 hex digits with no hyphens or underscores, so
            // LastIndexOf('_') on an output name still finds the azimuth suffix.
            string dir = Path.Combine(Path.GetTempPath(), "arcscenelib-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string LocalPath(string fullName)
        {
            // Only swaps the separators; nothing else in the name changes.
            return fullName.Replace('\\', '/');
        }

        public static List<Dictionary<string, object>> Dbf(string shpFullName)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            // The .dbf is found by swapping the shapefile's extension.
            using (DbfReader reader = new DbfReader(Path.ChangeExtension(LocalPath(shpFullName), ".dbf"), null))
            {
                bool deleted;
                while (reader.Read(out deleted))
                    rows.Add(reader.Fields.ToDictionary(f => f.Name, f => f.Value));
            }
            return rows;
        }

        /// <summary>
        /// Each record of a multipatch .shp: its part types and its points, checking the header's
        /// shape type.
        /// </summary>
        public static List<MultiPatch> MultiPatches(string shpFullName)
        {
            List<MultiPatch> records = new List<MultiPatch>();
            using (BinaryReader r = new BinaryReader(File.OpenRead(LocalPath(shpFullName))))
            {
                // The shape type is the little-endian int at byte 32 of the header, and 31 is
                // MultiPatch; records start after the 100-byte header.
                r.BaseStream.Seek(32, SeekOrigin.Begin);
                if (r.ReadInt32() != 31) throw new InvalidDataException("not a multipatch shapefile");
                r.BaseStream.Seek(100, SeekOrigin.Begin);
                while (r.BaseStream.Position < r.BaseStream.Length)
                {
                    // Skips the record number and content length (8 bytes), the shape type (4) and
                    // the bounding box (32).
                    r.ReadBytes(8 + 4 + 32);
                    int parts = r.ReadInt32(), points = r.ReadInt32();
                    // Part start indices are skipped; only the part types and points are kept.
                    r.ReadBytes(4 * parts);
                    MultiPatch record = new MultiPatch { Parts = Enumerable.Range(0, parts).Select(i => r.ReadInt32()).ToArray() };
                    // All X and Y pairs come first, then the 16-byte Z range, then one Z per
                    // point, so the next record is found only if each record ends right after its
                    // Z values.
                    double[][] xy = Enumerable.Range(0, points).Select(i => new[] { r.ReadDouble(), r.ReadDouble() }).ToArray();
                    r.ReadBytes(16);
                    // ToArray forces the Z reads here, in point order, before the next record is
                    // read.
                    record.Points = xy.Select(p => new[] { p[0], p[1], r.ReadDouble() }).ToArray();
                    records.Add(record);
                }
            }
            return records;
        }

        /// <summary>
        /// One record: its part type codes and its points as x, y, z.
        /// </summary>
        public class MultiPatch
        {
            public int[] Parts;
            public double[][] Points;
        }

        public static List<int[]> MultiPatchParts(string shpFullName)
        {
            return MultiPatches(shpFullName).Select(m => m.Parts).ToList();
        }

        /// <summary>
        /// Every role's field as the dialogs preset it with Gui.FindFN.
        /// </summary>
        public static Input.FieldNames FieldNames(ITable table)
        {
            // Each role takes the field FindFN returns for that role's dialog default, searched in
            // this table's fields.
            IFields f = table.Fields;
            return new Input.FieldNames
            {
                x = Gui.FindFN(Gui.xFN(), ref f), y = Gui.FindFN(Gui.yFN(), ref f), z = Gui.FindFN(Gui.zFN(), ref f),
                dipDir = Gui.FindFN(Gui.dipDirFN(), ref f), dip = Gui.FindFN(Gui.dipFN(), ref f),
                width = Gui.FindFN(Gui.widthFN(), ref f), height = Gui.FindFN(Gui.heightFN(), ref f),
                thickness = Gui.FindFN(Gui.thicknessFN(), ref f), shape = Gui.FindFN(Gui.shapeFN(), ref f),
                boreholeId = Gui.FindFN(Gui.boreholeIdFN(), ref f), diameter = Gui.FindFN(Gui.diameterFN(), ref f),
                length = Gui.FindFN(Gui.lengthFN(), ref f), distance = Gui.FindFN(Gui.distanceFN(), ref f),
                a = Gui.FindFN(Gui.aFN(), ref f), b = Gui.FindFN(Gui.bFN(), ref f), c = Gui.FindFN(Gui.cFN(), ref f),
                label = Gui.FindFN(Gui.labelFN(), ref f), measurement = Gui.FindFN(Gui.measurementFN(), ref f),
                baseDepth = Gui.FindFN(Gui.baseDepthFN(), ref f)
            };
        }

        public static List<ILayer> Layers(ISxDocument doc)
        {
            // Layers are listed in the scene's index order, with index 0 first.
            return Enumerable.Range(0, doc.Scene.LayerCount).Select(i => doc.Scene.get_Layer(i)).ToList();
        }

        public static List<IText3DElement> Texts(ISxDocument doc)
        {
            List<IText3DElement> texts = new List<IText3DElement>();
            // Only graphics layers are walked; every element in them is cast to a 3D text.
            foreach (IGraphicsContainer layer in Layers(doc).OfType<IGraphicsContainer>())
            {
                // Reset moves the container back to its first element; Next returns null once the
                // elements run out.
                layer.Reset();
                IElement e;
                while ((e = layer.Next()) != null) texts.Add((IText3DElement)e);
            }
            return texts;
        }
    }
}
