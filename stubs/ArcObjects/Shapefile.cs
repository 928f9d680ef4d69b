// Stand-in for ArcObjects' ESRI.ArcGIS.DataSourcesFile shapefile workspace (ArcGIS can't be had
// here): a folder is a workspace and each feature class a shapefile (.shp, .shx, .dbf) written
// anew on every Store, and a .prj beside it when its coordinate system is given as WKT. Points are
// written as PointZ and polylines as PolyLineZ with NetTopologySuite.IO.Esri.Shapefile, which also
// writes every .dbf; multipatch records, which it can't write, are written here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using AttributesTable = NetTopologySuite.Features.AttributesTable;
using Feature = NetTopologySuite.Features.Feature;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;
using NtsGeometry = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.DataSourcesFile
{
    public class ShapefileWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace OpenFromFile(string fileName, int hWnd)
        {
            if (!Directory.Exists(fileName)) throw new DirectoryNotFoundException("Folder \"" + fileName + "\" not found");
            return new ShapefileWorkspace(fileName);
        }
    }

    class ShapefileWorkspace : IWorkspace, IWorkspace2, IFeatureWorkspace
    {
        readonly string folder;

        public ShapefileWorkspace(string folder)
        {
            this.folder = folder;
        }

        string ShpPath(string name)
        {
            if (!name.EndsWith(".shp", StringComparison.OrdinalIgnoreCase)) name += ".shp";
            return Path.Combine(folder, name);
        }

        public bool get_NameExists(esriDatasetType type, string name)
        {
            return File.Exists(ShpPath(name));
        }

        public ITable OpenTable(string name)
        {
            throw new NotImplementedException("ShapefileWorkspace.OpenTable");
        }

        public IFeatureClass CreateFeatureClass(string name, IFields fields, UID clsid, UID extClsid,
            esriFeatureType featureType, string shapeFieldName, string configKeyword)
        {
            string path = ShpPath(name);
            if (File.Exists(path)) throw new IOException("Shapefile \"" + path + "\" already exists");
            ShapefileFeatureClass fC = new ShapefileFeatureClass(path, fields, shapeFieldName);
            fC.Write();
            // A coordinate system given as WKT goes beside the shapefile as its .prj.
            WktSpatialReference sR = fields.get_Field(fields.FindField(shapeFieldName)).GeometryDef.SpatialReference as WktSpatialReference;
            if (sR != null) File.WriteAllText(Path.ChangeExtension(path, ".prj"), sR.Wkt);
            return fC;
        }
    }

    class ShapefileFeatureClass : IFeatureClass
    {
        readonly string shpPath;
        readonly esriGeometryType geometryType;
        readonly List<ShapefileFeature> features = new List<ShapefileFeature>();

        public ShapefileFeatureClass(string shpPath, IFields fields, string shapeFieldName)
        {
            this.shpPath = shpPath;
            Fields = fields;
            geometryType = fields.get_Field(fields.FindField(shapeFieldName)).GeometryDef.GeometryType;
        }

        public IFields Fields { get; private set; }

        public IFeature CreateFeature()
        {
            return new ShapefileFeature(this);
        }

        internal void Store(ShapefileFeature feature)
        {
            if (!features.Contains(feature)) features.Add(feature);
            Write();
        }

        // Double fields as numbers and String fields as text; the id and shape fields are not in
        // the .dbf.
        List<int> AttributeIndexes()
        {
            return Enumerable.Range(0, Fields.FieldCount).Where(i =>
                Fields.get_Field(i).Type == esriFieldType.esriFieldTypeDouble ||
                Fields.get_Field(i).Type == esriFieldType.esriFieldTypeString).ToList();
        }

        internal void Write()
        {
            List<int> indexes = AttributeIndexes();
            DbfField[] dbfFields = indexes.Select(i => Fields.get_Field(i).Type == esriFieldType.esriFieldTypeDouble
                ? (DbfField)new DbfNumericDoubleField(Fields.get_Field(i).Name)
                : new DbfCharacterField(Fields.get_Field(i).Name, 254)).ToArray();

            if (geometryType == esriGeometryType.esriGeometryMultiPatch)
            {
                MultiPatchWriter.Write(shpPath, features.Select(f => f.Shape).ToList());
                using (DbfWriter dbf = new DbfWriter(Path.ChangeExtension(shpPath, ".dbf"), dbfFields, Encoding.UTF8))
                    foreach (ShapefileFeature f in features) dbf.Write(Attributes(f, indexes));
                return;
            }

            ShapeType shapeType = geometryType == esriGeometryType.esriGeometryPoint ? ShapeType.PointZM : ShapeType.PolyLineZM;
            using (ShapefileWriter writer = Shapefile.OpenWrite(shpPath, new ShapefileWriterOptions(shapeType, dbfFields)))
                foreach (ShapefileFeature f in features)
                    writer.Write(new Feature(ToNts(f.Shape), new AttributesTable(Attributes(f, indexes))));
        }

        Dictionary<string, object> Attributes(ShapefileFeature f, List<int> indexes)
        {
            return indexes.ToDictionary(i => Fields.get_Field(i).Name, i => f.get_Value(i) is DBNull ? null : f.get_Value(i));
        }

        static NtsGeometry.Geometry ToNts(IGeometry shape)
        {
            if (shape is IPoint)
            {
                IPoint p = (IPoint)shape;
                return new NtsGeometry.Point(new NtsGeometry.CoordinateZ(p.X, p.Y, p.Z));
            }
            IGeometryCollection paths = (IGeometryCollection)shape;
            NtsGeometry.LineString[] lines = new NtsGeometry.LineString[paths.GeometryCount];
            for (int i = 0; i < lines.Length; i++)
            {
                IPointCollection path = (IPointCollection)paths.get_Geometry(i);
                lines[i] = new NtsGeometry.LineString(Enumerable.Range(0, path.PointCount)
                    .Select(j => (NtsGeometry.Coordinate)new NtsGeometry.CoordinateZ(path.get_Point(j).X, path.get_Point(j).Y, path.get_Point(j).Z))
                    .ToArray());
            }
            return new NtsGeometry.MultiLineString(lines);
        }
    }

    class ShapefileFeature : RowClass, IFeature
    {
        readonly ShapefileFeatureClass featureClass;

        public ShapefileFeature(ShapefileFeatureClass featureClass) : base(featureClass.Fields)
        {
            this.featureClass = featureClass;
        }

        public IGeometry Shape { get; set; }

        public void Store()
        {
            featureClass.Store(this);
        }
    }

    /// <summary>
    /// Writes multipatch (type 31) .shp and .shx files: each part with its type (0 triangle strip,
    /// 1 triangle fan, 5 ring), the X and Y of every point, then the Z range and values. No M.
    /// </summary>
    static class MultiPatchWriter
    {
        const int MultiPatchType = 31;

        public static void Write(string shpPath, List<IGeometry> shapes)
        {
            List<byte[]> records = shapes.Select(Record).ToList();
            List<IPoint> all = shapes.SelectMany(Points).ToList();
            using (BinaryWriter shp = new BinaryWriter(File.Create(shpPath)))
            using (BinaryWriter shx = new BinaryWriter(File.Create(Path.ChangeExtension(shpPath, ".shx"))))
            {
                WriteHeader(shp, 100 + records.Sum(r => 8 + r.Length), all);
                WriteHeader(shx, 100 + 8 * records.Count, all);
                int offset = 100;
                for (int i = 0; i < records.Count; i++)
                {
                    WriteBigEndian(shp, i + 1);
                    WriteBigEndian(shp, records[i].Length / 2);
                    shp.Write(records[i]);
                    WriteBigEndian(shx, offset / 2);
                    WriteBigEndian(shx, records[i].Length / 2);
                    offset += 8 + records[i].Length;
                }
            }
        }

        static IEnumerable<IPoint> Points(IGeometry shape)
        {
            IGeometryCollection parts = (IGeometryCollection)shape;
            for (int i = 0; i < parts.GeometryCount; i++)
            {
                IPointCollection part = (IPointCollection)parts.get_Geometry(i);
                for (int j = 0; j < part.PointCount; j++) yield return part.get_Point(j);
            }
        }

        static int PartType(IGeometry part)
        {
            switch (part.GeometryType)
            {
                case esriGeometryType.esriGeometryTriangleStrip: return 0;
                case esriGeometryType.esriGeometryTriangleFan: return 1;
                case esriGeometryType.esriGeometryRing: return 5;
                default: throw new NotImplementedException("Multipatch part " + part.GeometryType);
            }
        }

        static byte[] Record(IGeometry shape)
        {
            IGeometryCollection parts = (IGeometryCollection)shape;
            List<IPoint> points = Points(shape).ToList();
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter w = new BinaryWriter(stream))
            {
                w.Write(MultiPatchType);
                WriteBox(w, points);
                w.Write(parts.GeometryCount);
                w.Write(points.Count);
                int start = 0;
                for (int i = 0; i < parts.GeometryCount; i++)
                {
                    w.Write(start);
                    start += ((IPointCollection)parts.get_Geometry(i)).PointCount;
                }
                for (int i = 0; i < parts.GeometryCount; i++) w.Write(PartType(parts.get_Geometry(i)));
                foreach (IPoint p in points)
                {
                    w.Write(p.X);
                    w.Write(p.Y);
                }
                w.Write(points.Count == 0 ? 0.0 : points.Min(p => p.Z));
                w.Write(points.Count == 0 ? 0.0 : points.Max(p => p.Z));
                foreach (IPoint p in points) w.Write(p.Z);
                return stream.ToArray();
            }
        }

        static void WriteHeader(BinaryWriter w, int byteLength, List<IPoint> points)
        {
            WriteBigEndian(w, 9994);
            for (int i = 0; i < 5; i++) WriteBigEndian(w, 0);
            WriteBigEndian(w, byteLength / 2);
            w.Write(1000);
            w.Write(MultiPatchType);
            WriteBox(w, points);
            w.Write(points.Count == 0 ? 0.0 : points.Min(p => p.Z));
            w.Write(points.Count == 0 ? 0.0 : points.Max(p => p.Z));
            w.Write(0.0);
            w.Write(0.0);
        }

        static void WriteBox(BinaryWriter w, List<IPoint> points)
        {
            bool empty = points.Count == 0;
            w.Write(empty ? 0.0 : points.Min(p => p.X));
            w.Write(empty ? 0.0 : points.Min(p => p.Y));
            w.Write(empty ? 0.0 : points.Max(p => p.X));
            w.Write(empty ? 0.0 : points.Max(p => p.Y));
        }

        static void WriteBigEndian(BinaryWriter w, int value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            w.Write(bytes);
        }
    }
}
