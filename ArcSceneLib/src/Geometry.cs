/*
 * Builds Z-aware ArcObjects shapes for 3D display and moves or turns them in place. Shape builders
 * add points through PointToColl into triangle strips, triangle fans or rings, then wrap the
 * result in a multipatch. The transform helpers cast a geometry to ITransform3D and change that
 * same object, so the caller's instance changes. TransformPoint and TransformGeometry apply a
 * fixed order: turn about Y, then about Z, then shift. Trigonometric inputs are radians;
 * ConstructEllipsoid takes whole-degree steps and converts them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ESRIGeometry = ESRI.ArcGIS.Geometry;

namespace ArcSceneLib
{    
    public class Geometry
    {
        /// <summary>
        /// Passed by ref as the optional before/after arguments of AddPoint and AddGeometry;
        /// leaving them missing appends the new item at the end.
        /// </summary>
        static object MISSING = Type.Missing;

        /// <summary>
        /// The ref is never reassigned, so the caller's own collection is the one that grows.
        /// </summary>
        public static void PointToColl(double x, double y, double z, ref ESRIGeometry.IPointCollection ptColl)
        {
            ESRIGeometry.IPoint newPoint = ConstructPoint3D(x, y, z);
            ptColl.AddPoint(newPoint, ref MISSING, ref MISSING);
        }

        /// <summary>
        /// Returns xAxisAzim minus azimuth, raised by 2π when negative, so the angle grows as the
        /// azimuth shrinks. Example: xAxisAzim π/2 and azimuth π give -π/2, returned as 3π/2;
        /// azimuth 0 gives π/2.
        /// </summary>
        public static double AngleFromX(double azimuth, double xAxisAzim)
        {
            if (xAxisAzim - azimuth < 0)
                return (2* Math.PI) - Math.Abs(xAxisAzim - azimuth);
            else
                return xAxisAzim - azimuth;
        }

        /// <summary>
        /// Tube along X from 0 to length: each angle adds a point on the x = 0 circle and its twin
        /// on the x = length circle, and the strip joins successive pairs into quads. Example:
        /// baseAngle 2π and step π/2 give ten points when the summed step lands exactly on 2π, and
        /// the last pair repeats the first to close the tube; a smaller baseAngle leaves an open
        /// arc.
        /// </summary>
        public static ESRIGeometry.IGeometry ConstructCylinder(double radius, double length, double baseAngle, double step)
        {
            ESRIGeometry.IPointCollection ptColl = new ESRIGeometry.TriangleStripClass();
            ESRIGeometry.IVector3D vector = new ESRIGeometry.Vector3DClass();

            for (double i = 0; i <= baseAngle; i = i + step)
            {
                vector.PolarSet(i, 0, radius);
                // The vector's X and Y components become y and z, so the circle lies in the Y-Z
                // plane.
                PointToColl(0, vector.XComponent, vector.YComponent, ref ptColl);
                PointToColl(length, vector.XComponent, vector.YComponent, ref ptColl);
            }
            return PointCollToGeometry(ptColl);
        }

        /// <summary>
        /// Filled ellipse in z = 0 as a fan: the centre comes first and each later boundary point
        /// forms a triangle with it and the point before.
        /// </summary>
        public static ESRIGeometry.IGeometry ConstructEllipse(double a /* the major axis length */, double b /* minor axis */, double step)
        {
            ESRIGeometry.IPointCollection ptColl = new ESRIGeometry.TriangleFanClass();

            // Squared eccentricity for R = b / sqrt(1 - eSq cos² t), which gives R = a at t = 0
            // and R = b at t = π/2, so a is the centre-to-edge distance. If b exceeds a, eSq is
            // negative and both values still hold.
            double eSq = ((a * a) - (b * b)) / (a * a);
            double R;
            ESRIGeometry.IPoint point;
            
            PointToColl(0, 0, 0, ref ptColl);
            for (double t = 0; t <= (2 * Math.PI); t = t + step)
            {
                R = Math.Sqrt((b*b) / (1 - (eSq * Math.Cos(t) * Math.Cos(t))));
                point = PolarToCartesian(R, t);
                // X and Y are swapped, so a lies along the output Y axis: a 4, b 2, t = 0 gives R
                // 4 and the point (0, 4, 0).
                PointToColl(point.Y, point.X, 0, ref ptColl);
            }
            return PointCollToGeometry(ptColl);
        }

        /// <summary>
        /// Two closed elliptic outlines of the same shape at z = +thickness/2 and -thickness/2, as
        /// the two rings of one multipatch.
        /// </summary>
        public static ESRIGeometry.IGeometry ConstructEllipse(double a /* the major axis length */, double b /* minor axis */, double step, double thickness)
        {
            ESRIGeometry.IGeometryCollection geomColl = new ESRIGeometry.MultiPatchClass();
            ESRIGeometry.IPointCollection outlinePts = new ESRIGeometry.RingClass();
            ESRIGeometry.IPointCollection inlinePts = new ESRIGeometry.RingClass();
            
            double eSq = ((a * a) - (b * b)) / (a * a);
            double R;
            ESRIGeometry.IPoint pt;
            double t;
            double th = thickness / 2;

            for (t = 0; t <= (2 * Math.PI); t = t + step)
            {
                R = Math.Sqrt((b * b) / (1 - (eSq * Math.Cos(t) * Math.Cos(t))));
                pt = PolarToCartesian(R, t);
                PointToColl(pt.Y, pt.X, th, ref outlinePts);
            }
            ESRIGeometry.IRing ring = (ESRIGeometry.IRing)outlinePts;
            // Close adds a last point equal to the first when needed, so the ring is closed before
            // it joins the multipatch.
            ring.Close();
            geomColl.AddGeometry(ring, ref MISSING, ref MISSING);
            
            for (t = 0; t <= (2 * Math.PI); t = t + step)
            {
                R = Math.Sqrt((b * b) / (1 - (eSq * Math.Cos(t) * Math.Cos(t))));
                pt = PolarToCartesian(R, t);
                PointToColl(pt.Y, pt.X, -th, ref inlinePts);
            }
            ESRIGeometry.IRing ring2 = (ESRIGeometry.IRing)inlinePts;
            ring2.Close();
            geomColl.AddGeometry(ring2, ref MISSING, ref MISSING);

            return (ESRIGeometry.IGeometry)geomColl;
        }

        /// <summary>
        /// One triangle strip per longitude band, semi-axes a, b, c along X, Y, Z. Example: lonStep
        /// 30 gives 12 bands; latStep 30 gives 7 latitudes, 1 point at each pole and 2 at each of
        /// the other 5, so 12 points per strip. A latStep that does not divide 180 stops short of
        /// 90.
        /// </summary>
        public static ESRIGeometry.IGeometry ConstructEllipsoid(double a, double b, double c, int lonStep, int latStep)
        {
            ESRIGeometry.IGeometryCollection geomColl = new ESRIGeometry.MultiPatchClass();
            ESRIGeometry.IPointCollection ptColl;
            ESRIGeometry.IPoint pt;
                        
            for (int lon = -180; lon < 180; lon = lon + lonStep)
            {
                // Each longitude band is a strip of its own, so no triangle joins one band's north
                // pole to the next band's south pole through the inside.
                ptColl = new ESRIGeometry.TriangleStripClass();
                for (int lat = -90; lat <= 90; lat = lat + latStep) // From S to N
                {
                    pt = PointOnEllipsoid(a, b, c, DegToRad(lon), DegToRad(lat));
                    PointToColl(pt.X, pt.Y, pt.Z, ref ptColl);

                    // At the poles cos(lat) is 0, so both band edges give the same point and one
                    // copy suffices.
                    if (lat != -90 && lat != 90)
                    {
                        // Partner on the band's other edge at the same latitude; alternating the
                        // two edges lets the strip form quads.
                        pt = PointOnEllipsoid(a, b, c, DegToRad(lon + lonStep), DegToRad(lat));
                        PointToColl(pt.X, pt.Y, pt.Z, ref ptColl);
                    }
                }
                geomColl.AddGeometry((ESRIGeometry.IGeometry)ptColl, ref MISSING, ref MISSING);
            }
            return (ESRIGeometry.IGeometry)geomColl;
        }

        /// <summary>
        /// Four corners as a fan give two triangles from the first corner; h spans X and w spans Y.
        /// Example: w 2, h 4 give corners at x ±2, y ±1.
        /// </summary>
        public static ESRIGeometry.IGeometry ConstructRectangle(double w, double h)
        {
            ESRIGeometry.IPointCollection ptColl = new ESRIGeometry.TriangleFanClass();

            PointToColl(-h/2, w/2, 0, ref ptColl);
            PointToColl(h/2, w/2, 0, ref ptColl);
            PointToColl(h/2, -w/2, 0, ref ptColl);
            PointToColl(-h/2, -w/2, 0, ref ptColl);
            
            return PointCollToGeometry(ptColl);
        }

        public static ESRIGeometry.IGeometry ConstructRectangle(double w, double h, double thickness)
        {
            ESRIGeometry.IGeometryCollection geomColl = new ESRIGeometry.MultiPatchClass();
            ESRIGeometry.IPointCollection outlinePts = new ESRIGeometry.RingClass();
            ESRIGeometry.IPointCollection inlinePts = new ESRIGeometry.RingClass();

            double thHalf = thickness / 2;

            PointToColl(-h / 2, w / 2, thHalf, ref outlinePts);
            PointToColl(h / 2, w / 2, thHalf, ref outlinePts);
            PointToColl(h / 2, -w / 2, thHalf, ref outlinePts);
            PointToColl(-h / 2, -w / 2, thHalf, ref outlinePts);
            ESRIGeometry.IRing ring1 = (ESRIGeometry.IRing)outlinePts;
            ring1.Close();
            geomColl.AddGeometry(ring1, ref MISSING, ref MISSING);

            PointToColl(-h / 2, w / 2, -thHalf, ref inlinePts);
            PointToColl(h / 2, w / 2, -thHalf, ref inlinePts);
            PointToColl(h / 2, -w / 2, -thHalf, ref inlinePts);
            PointToColl(-h / 2, -w / 2, -thHalf, ref inlinePts);
            ESRIGeometry.IRing ring2 = (ESRIGeometry.IRing)inlinePts;
            ring2.Close();
            geomColl.AddGeometry(ring2, ref MISSING, ref MISSING);

            return (ESRIGeometry.IGeometry)geomColl;
        }

        public static ESRIGeometry.IPoint ConstructPoint2D(double x, double y)
        {
            ESRIGeometry.IPoint pt = new ESRIGeometry.PointClass();
            pt.X = x;
            pt.Y = y;
            return pt;
        }

        /// <summary>
        /// Z-awareness is set so the point keeps and uses its Z value.
        /// </summary>
        public static ESRIGeometry.IPoint ConstructPoint3D(double x, double y, double z)
        {
            ESRIGeometry.IPoint pt = ConstructPoint2D(x, y);
            pt.Z = z;
            MakeZAware(pt, true);
            return pt;
        }

        /// <summary>
        /// Changes the given point and returns that same instance.
        /// </summary>
        public static ESRIGeometry.IGeometry ConstructPoint(ESRIGeometry.IPoint pt)
        {
            MakeZAware(pt, true);
            return pt;
        }

        /// <summary>
        /// Copies each input's X, Y and Z into fresh points of one path, which becomes the only
        /// path of a Z-aware polyline; the inputs are left unchanged.
        /// </summary>
        public static ESRIGeometry.IGeometry ConstructPolyline(List<ESRIGeometry.IPoint> points) // There must be at least two points in the collection
        {
            ESRIGeometry.IGeometryCollection geomColl = new ESRIGeometry.PolylineClass();
            ESRIGeometry.IPointCollection ptColl = new ESRIGeometry.PathClass();

            for (int i = 0, l = points.Count; i < l; i++)
                PointToColl(points[i].X, points[i].Y, points[i].Z, ref ptColl);

            geomColl.AddGeometry((ESRIGeometry.IGeometry)ptColl, ref MISSING, ref MISSING);
            MakeZAware((ESRIGeometry.IGeometry)geomColl, true);
            return (ESRIGeometry.IGeometry)geomColl;
        }

        public static double DegToRad(double decimalDegrees)
        {
            return (decimalDegrees * Math.PI) / 180;
        }

        public static void MakeZAware(ESRIGeometry.IGeometry geometry, bool hasZ)
        {
            // The cast throws for a geometry that does not implement IZAware.
            ESRIGeometry.IZAware geom = (ESRIGeometry.IZAware)geometry;
            geom.ZAware = hasZ;
        }

        /// <summary>
        /// Changed in place through ITransform3D; every holder of this point sees the shift.
        /// </summary>
        public static void MovePoint(ref ESRIGeometry.IPoint pt, double dx, double dy, double dz)
        {
            ESRIGeometry.ITransform3D ptTrans = (ESRIGeometry.ITransform3D)pt;
            ptTrans.Move3D(dx, dy, dz);
        }

        public static void MoveGeometry(ref ESRIGeometry.IGeometry geometry, double dx, double dy, double dz)
        {
            ESRIGeometry.ITransform3D geomTrans = (ESRIGeometry.ITransform3D)geometry;
            geomTrans.Move3D(dx, dy, dz);
        }

        public static ESRIGeometry.IGeometry PointCollToGeometry(ESRIGeometry.IPointCollection pointColl)
        {
            ESRIGeometry.IGeometryCollection geomColl = new ESRIGeometry.MultiPatchClass(); // for 3d simple features it must be MultiPatchClass otherwise no 3D symbol will be seen in view
            geomColl.AddGeometry((ESRIGeometry.IGeometry)pointColl, ref MISSING, ref MISSING);
            return (ESRIGeometry.IGeometry)geomColl;
        }

        /// <summary>
        /// Example: lon 0, lat 0 gives (a, 0, 0); lat π/2 gives (0, 0, c) for any lon.
        /// </summary>
        public static ESRIGeometry.IPoint PointOnEllipsoid(double a, double b, double c, double lon, double lat)
        {
            double x = a * Math.Cos(lat) * Math.Cos(lon);
            double y = b * Math.Cos(lat) * Math.Sin(lon);
            double z = c * Math.Sin(lat);
            return ConstructPoint3D(x, y, z);
        }

        public static ESRIGeometry.IPoint PolarToCartesian(double rho, double phi)
        {
            double x = rho * Math.Cos(phi);
            double y = rho * Math.Sin(phi);
            double z = 0;

            return ConstructPoint3D(x, y, z);
        }

        public static double RadToDeg(double radians)
        {
            return (radians * 180) / Math.PI;
        }

        /// <summary>
        /// Turns the point in place by angle, in radians, about an axis along (vx, vy, vz).
        /// </summary>
        public static void RotatePoint(ref ESRIGeometry.IPoint pt, double angle, double vx, double vy, double vz)
        {
            ESRIGeometry.IVector3D vector = Vector3D(vx, vy, vz);

            ESRIGeometry.ITransform3D ptTrans = (ESRIGeometry.ITransform3D)pt;
            ptTrans.RotateVector3D(vector, angle);
        }

        public static void RotatePointAroundX(ref ESRIGeometry.IPoint pt, double angle)
        {
            RotatePoint(ref pt, angle, 1, 0, 0);
        }

        public static void RotatePointAroundY(ref ESRIGeometry.IPoint pt, double angle)
        {
            RotatePoint(ref pt, angle, 0, 1, 0);
        }

        public static void RotatePointAroundZ(ref ESRIGeometry.IPoint pt, double angle)
        {
            RotatePoint(ref pt, angle, 0, 0, 1);
        }

        public static void TransformPoint(ref ESRIGeometry.IPoint pt, ESRIGeometry.IPoint dxyz, double dipAngleFromX, double dip)
        {
            // The tilt about Y comes first so the turn about Z swings the tilted shape; the shift
            // comes last so both rotations act about the origin, not the moved position.
            RotatePointAroundY(ref pt, dip);
            RotatePointAroundZ(ref pt, dipAngleFromX);
            MovePoint(ref pt, dxyz.X, dxyz.Y, dxyz.Z);
        }

        public static void RotateGeometry(ref ESRIGeometry.IGeometry geometry, double angle, double vx, double vy, double vz)
        {
            ESRIGeometry.IVector3D vector = Vector3D(vx, vy, vz);

            ESRIGeometry.ITransform3D geomTrans = (ESRIGeometry.ITransform3D)geometry;
            geomTrans.RotateVector3D(vector, angle);
        }

        public static void RotateGeometryAroundX(ref ESRIGeometry.IGeometry geometry, double angle)
        {
            RotateGeometry(ref geometry, angle, 1, 0, 0);
        }

        public static void RotateGeometryAroundY(ref ESRIGeometry.IGeometry geometry, double angle)
        {
            RotateGeometry(ref geometry, angle, 0, 1, 0);
        }

        public static void RotateGeometryAroundZ(ref ESRIGeometry.IGeometry geometry, double angle)
        {
            RotateGeometry(ref geometry, angle, 0, 0, 1);
        }

        /// <summary>
        /// Same order as TransformPoint for a whole geometry; the next overload reads the offsets
        /// from a point.
        /// </summary>
        public static void TransformGeometry(ref ESRIGeometry.IGeometry geometry, double dx, double dy, double dz, double dipAngleFromX, double dip)
        {
            RotateGeometryAroundY(ref geometry, dip);
            RotateGeometryAroundZ(ref geometry, dipAngleFromX);
            MoveGeometry(ref geometry, dx, dy, dz);            
        }

        public static void TransformGeometry(ref ESRIGeometry.IGeometry geometry, ESRIGeometry.IPoint dxyz, double dipAngleFromX, double dip)
        {
            RotateGeometryAroundY(ref geometry, dip);
            RotateGeometryAroundZ(ref geometry, dipAngleFromX);
            MoveGeometry(ref geometry, dxyz.X, dxyz.Y, dxyz.Z);
        }

        // Converts spherical coordinates to Cartesian coordinates shifted by the given start point
        // r = length of a segment
        // phi = the angle between the X-Y plane and the radius r (positive downwards), rad
        // theta = the angle in the X-Y plane measured from the X axis, rad
        public static ESRIGeometry.IPoint SphericalToCartesian(ESRIGeometry.IPoint pt, double r, double phi, double theta)
        {
            // Turns the angle below the X-Y plane into an angle from the vertical; z is reduced so
            // positive phi moves down. Example: start (0, 0, 0), r 10, theta 0: phi 0 gives (10,
            // 0, 0), phi π/2 about (0, 0, -10).
            double phiInEUN = (Math.PI / 2) - phi;
            double x = pt.X;
            double y = pt.Y;
            double z = pt.Z;

            x = x + (r * Math.Sin(phiInEUN) * Math.Cos(theta));
            y = y + (r * Math.Sin(phiInEUN) * Math.Sin(theta));
            z = z - (r * Math.Cos(phiInEUN));

            return ConstructPoint3D(x, y, z);
        }

        public static ESRIGeometry.IVector3D Vector3D(double x, double y, double z)
        {
            ESRIGeometry.IVector3D v = new ESRIGeometry.Vector3DClass();
            v.SetComponents(x, y, z);
            return v;
        }
    }
}
