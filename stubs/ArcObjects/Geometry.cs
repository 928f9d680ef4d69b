// Stand-in for ArcObjects' ESRI.ArcGIS.Geometry (ArcGIS can't be had here): points, point
// collections (triangle strips and fans, rings, paths), multipatches and polylines, with real 3D
// moves and rotations, 3D vectors, the unknown coordinate system and a coordinate system given as
// the WKT text of a projection file.
using System;
using System.Collections.Generic;

namespace ESRI.ArcGIS.Geometry
{
    public enum esriGeometryType
    {
        esriGeometryPoint,
        esriGeometryPolyline,
        esriGeometryPath,
        esriGeometryRing,
        esriGeometryMultiPatch,
        esriGeometryTriangleStrip,
        esriGeometryTriangleFan
    }

    public interface ISpatialReference
    {
        string Name { get; }
    }

    public interface IGeometry
    {
        esriGeometryType GeometryType { get; }
    }

    public interface IZAware
    {
        bool ZAware { get; set; }
    }

    public interface IVector3D
    {
        double XComponent { get; }
        double YComponent { get; }
        double ZComponent { get; }
        void SetComponents(double x, double y, double z);
        void PolarSet(double azimuth, double inclination, double magnitude);
    }

    public interface ITransform3D
    {
        void Move3D(double dx, double dy, double dz);
        void RotateVector3D(IVector3D axis, double angle);
    }

    public interface IPoint : IGeometry
    {
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
    }

    public interface IPointCollection
    {
        int PointCount { get; }
        IPoint get_Point(int i);
        void AddPoint(IPoint point, ref object before, ref object after);
    }

    public interface IGeometryCollection
    {
        int GeometryCount { get; }
        IGeometry get_Geometry(int i);
        void AddGeometry(IGeometry geometry, ref object before, ref object after);
    }

    public interface IRing : IGeometry
    {
        void Close();
    }

    public class UnknownCoordinateSystemClass : ISpatialReference
    {
        public string Name { get { return "Unknown"; } }
    }

    /// <summary>
    /// A coordinate system given as WKT, the text of a projection file (.prj); its name is the
    /// WKT's first quoted name.
    /// </summary>
    public class WktSpatialReference : ISpatialReference
    {
        public WktSpatialReference(string wkt)
        {
            Wkt = wkt;
            int start = wkt.IndexOf('"') + 1;
            Name = wkt.Substring(start, wkt.IndexOf('"', start) - start);
        }

        public string Wkt { get; private set; }
        public string Name { get; private set; }
    }

    public class Vector3DClass : IVector3D
    {
        public double XComponent { get; private set; }
        public double YComponent { get; private set; }
        public double ZComponent { get; private set; }

        public void SetComponents(double x, double y, double z)
        {
            XComponent = x;
            YComponent = y;
            ZComponent = z;
        }

        // Azimuth in radians clockwise from +Y, inclination up from the XY plane.
        public void PolarSet(double azimuth, double inclination, double magnitude)
        {
            SetComponents(magnitude * Math.Cos(inclination) * Math.Sin(azimuth),
                          magnitude * Math.Cos(inclination) * Math.Cos(azimuth),
                          magnitude * Math.Sin(inclination));
        }
    }

    public class PointClass : IPoint, IZAware, ITransform3D
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public bool ZAware { get; set; }
        public esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPoint; } }

        public void Move3D(double dx, double dy, double dz)
        {
            X += dx;
            Y += dy;
            Z += dz;
        }

        // Right-handed rotation by angle radians about the axis through the origin (Rodrigues).
        public void RotateVector3D(IVector3D axis, double angle)
        {
            double len = Math.Sqrt(axis.XComponent * axis.XComponent + axis.YComponent * axis.YComponent + axis.ZComponent * axis.ZComponent);
            double kx = axis.XComponent / len, ky = axis.YComponent / len, kz = axis.ZComponent / len;
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            double dot = kx * X + ky * Y + kz * Z;
            double x = X * cos + (ky * Z - kz * Y) * sin + kx * dot * (1 - cos);
            double y = Y * cos + (kz * X - kx * Z) * sin + ky * dot * (1 - cos);
            double z = Z * cos + (kx * Y - ky * X) * sin + kz * dot * (1 - cos);
            X = x;
            Y = y;
            Z = z;
        }
    }

    /// <summary>
    /// A list of points or parts with a geometry type, moved and rotated as a whole.
    /// </summary>
    public abstract class GeometryListBase<T> : IGeometry, IZAware, ITransform3D
    {
        protected readonly List<T> items = new List<T>();

        public abstract esriGeometryType GeometryType { get; }
        public bool ZAware { get; set; }

        public void Move3D(double dx, double dy, double dz)
        {
            foreach (T item in items) ((ITransform3D)item).Move3D(dx, dy, dz);
        }

        public void RotateVector3D(IVector3D axis, double angle)
        {
            foreach (T item in items) ((ITransform3D)item).RotateVector3D(axis, angle);
        }

        // Type.Missing for both means append, the only form the callers use.
        protected void Append(T item, object before, object after)
        {
            // ArcObjects inserts the point or part before or after the index given in before or
            // after. This stub throws for any index instead of inserting.
            if (before != Type.Missing || after != Type.Missing)
                throw new NotImplementedException("ESRI.ArcGIS.Geometry stand-in: only appending (Type.Missing) is supported");
            items.Add(item);
        }
    }

    /// <summary>
    /// The base of strips, fans, rings and paths.
    /// </summary>
    public abstract class PointCollectionBase : GeometryListBase<IPoint>, IPointCollection
    {
        public int PointCount { get { return items.Count; } }

        public IPoint get_Point(int i)
        {
            return items[i];
        }

        public void AddPoint(IPoint point, ref object before, ref object after)
        {
            Append(point, before, after);
        }
    }

    public class TriangleStripClass : PointCollectionBase
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryTriangleStrip; } }
    }

    public class TriangleFanClass : PointCollectionBase
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryTriangleFan; } }
    }

    public class PathClass : PointCollectionBase
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPath; } }
    }

    public class RingClass : PointCollectionBase, IRing
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryRing; } }

        public void Close()
        {
            if (PointCount == 0) return;
            IPoint first = get_Point(0), last = get_Point(PointCount - 1);
            if (first.X == last.X && first.Y == last.Y && first.Z == last.Z) return;
            object missing = Type.Missing;
            AddPoint(new PointClass { X = first.X, Y = first.Y, Z = first.Z, ZAware = true }, ref missing, ref missing);
        }
    }

    /// <summary>
    /// The base of multipatches and polylines.
    /// </summary>
    public abstract class GeometryCollectionBase : GeometryListBase<IGeometry>, IGeometryCollection
    {
        public int GeometryCount { get { return items.Count; } }

        public IGeometry get_Geometry(int i)
        {
            return items[i];
        }

        public void AddGeometry(IGeometry geometry, ref object before, ref object after)
        {
            Append(geometry, before, after);
        }
    }

    public class MultiPatchClass : GeometryCollectionBase
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryMultiPatch; } }
    }

    public class PolylineClass : GeometryCollectionBase
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPolyline; } }
    }
}
