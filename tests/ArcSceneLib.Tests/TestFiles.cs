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
        public static string Sheet(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data") + "\\geology.xls\\" + name + "$";
        }

        public static ITable Table(string sheet)
        {
            return Input.XlsTable(Sheet(sheet));
        }

        public static string OutDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "arcscenelib-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string LocalPath(string fullName)
        {
            return fullName.Replace('\\', '/');
        }

        public static List<Dictionary<string, object>> Dbf(string shpFullName)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            using (DbfReader reader = new DbfReader(Path.ChangeExtension(LocalPath(shpFullName), ".dbf"), null))
            {
                bool deleted;
                while (reader.Read(out deleted))
                    rows.Add(reader.Fields.ToDictionary(f => f.Name, f => f.Value));
            }
            return rows;
        }

        /// <summary>
        /// The part types of each record of a multipatch .shp, checking its header's shape type.
        /// </summary>
        public static List<int[]> MultiPatchParts(string shpFullName)
        {
            List<int[]> records = new List<int[]>();
            using (BinaryReader r = new BinaryReader(File.OpenRead(LocalPath(shpFullName))))
            {
                r.BaseStream.Seek(32, SeekOrigin.Begin);
                if (r.ReadInt32() != 31) throw new InvalidDataException("not a multipatch shapefile");
                r.BaseStream.Seek(100, SeekOrigin.Begin);
                while (r.BaseStream.Position < r.BaseStream.Length)
                {
                    r.ReadBytes(8);
                    long start = r.BaseStream.Position;
                    r.ReadInt32();
                    r.ReadBytes(32);
                    int parts = r.ReadInt32(), points = r.ReadInt32();
                    r.ReadBytes(4 * parts);
                    records.Add(Enumerable.Range(0, parts).Select(i => r.ReadInt32()).ToArray());
                    r.BaseStream.Seek(start + 44 + 8 * parts + 16 * points + 16 + 8 * points, SeekOrigin.Begin);
                }
            }
            return records;
        }

        public static List<ILayer> Layers(ISxDocument doc)
        {
            return Enumerable.Range(0, doc.Scene.LayerCount).Select(i => doc.Scene.get_Layer(i)).ToList();
        }

        public static List<IText3DElement> Texts(ISxDocument doc)
        {
            List<IText3DElement> texts = new List<IText3DElement>();
            foreach (IGraphicsContainer layer in Layers(doc).OfType<IGraphicsContainer>())
            {
                layer.Reset();
                IElement e;
                while ((e = layer.Next()) != null) texts.Add((IText3DElement)e);
            }
            return texts;
        }
    }
}
