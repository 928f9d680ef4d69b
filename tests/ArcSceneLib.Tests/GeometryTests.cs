using System;
using System.Linq;
using ESRI.ArcGIS.Geometry;
using Xunit;

namespace ArcSceneLib.Tests
{
    public class GeometryTests
    {
        const double Eps = 1e-9;

        static double Dist(IPoint a, IPoint b)
        {
            return Math.Sqrt(Math.Pow(a.X - b.X, 2) + Math.Pow(a.Y - b.Y, 2) + Math.Pow(a.Z - b.Z, 2));
        }

        static void AssertNear(IPoint expected, IPoint actual)
        {
            Assert.True(Dist(expected, actual) < 1e-6, "expected (" + expected.X + ", " + expected.Y + ", " + expected.Z +
                ") got (" + actual.X + ", " + actual.Y + ", " + actual.Z + ")");
        }

        [Fact]
        public void BoreholeFarCircleIsCentredOnTheSegmentEnd()
        {
            IPoint start = Geometry.ConstructPoint3D(100, 200, 50);
            double angle = 0.7, dip = 0.4, diameter = 0.3, length = 25;
            IGeometryCollection patch = (IGeometryCollection)new FeatPars.BoreholePars(ref start, angle, dip, diameter, length, null).CreateGeometry();
            IPoint end = new Objects.InclSegment(start, angle, dip, length).End();

            Assert.Equal(1, patch.GeometryCount);
            IPointCollection strip = (IPointCollection)patch.get_Geometry(0);
            Assert.Equal(esriGeometryType.esriGeometryTriangleStrip, patch.get_Geometry(0).GeometryType);
            double[] axis = { end.X - start.X, end.Y - start.Y, end.Z - start.Z };
            // Odd points form the far circle: half the diameter from the end, across the axis.
            for (int i = 1; i < strip.PointCount; i += 2)
            {
                IPoint p = strip.get_Point(i);
                Assert.Equal(diameter / 2, Dist(p, end), 9);
                Assert.Equal(0, (p.X - end.X) * axis[0] + (p.Y - end.Y) * axis[1] + (p.Z - end.Z) * axis[2], 9);
            }
            Assert.Equal(diameter / 2, Dist(strip.get_Point(0), start), 9);
        }

        [Fact]
        public void TransformPointAgreesWithSphericalToCartesian()
        {
            IPoint start = Geometry.ConstructPoint3D(10, -5, 3);
            double length = 12, dip = 0.5, angle = 2.2;
            IPoint p = Geometry.ConstructPoint3D(length, 0, 0);
            Geometry.TransformPoint(ref p, start, angle, dip);
            AssertNear(Geometry.SphericalToCartesian(start, length, dip, angle), p);
            // A dip down from the horizontal lowers the point.
            Assert.True(p.Z < start.Z);
        }

        [Fact]
        public void CoordsByDistPastTheFirstSegmentLandsOnTheSecond()
        {
            IPoint start = Geometry.ConstructPoint3D(0, 0, 0);
            Objects.InclSegment first = new Objects.InclSegment(start, 0, Math.PI / 2, 10);
            Objects.InclSegment second = new Objects.InclSegment(first.End(), Math.PI / 2, 0, 20);
            Objects.Inclination incl = new Objects.Inclination("B1", 0.1);
            incl.Add(ref first);
            incl.Add(ref second);

            // Straight down 10 m, then 5 m along +Y.
            AssertNear(Geometry.ConstructPoint3D(0, 5, -10), incl.CoordsByDist(15));
            // Past the last segment the path goes on along it.
            AssertNear(Geometry.ConstructPoint3D(0, 25, -10), incl.CoordsByDist(35));
            Assert.Throws<Exception>(() => new Objects.Inclination("B2", 0.1).CoordsByDist(1));
        }

        [Fact]
        public void StructureSlabIsTwoClosedRingsThicknessApartAndAThinOneIsAFlatFan()
        {
            IPoint coords = Geometry.ConstructPoint3D(5, 6, 7);
            double angle = 1.1, dip = 0.6;
            IGeometryCollection slab = (IGeometryCollection)new FeatPars.StructurePars(ref coords, angle, dip, 4, 2, 0.5, 0.5, false, null).CreateGeometry();

            Assert.Equal(2, slab.GeometryCount);
            IPointCollection top = (IPointCollection)slab.get_Geometry(0), bottom = (IPointCollection)slab.get_Geometry(1);
            foreach (IPointCollection ring in new[] { top, bottom })
            {
                Assert.Equal(5, ring.PointCount);
                AssertNear(ring.get_Point(0), ring.get_Point(4));
            }
            for (int i = 0; i < 5; i++)
                Assert.Equal(0.5, Dist(top.get_Point(i), bottom.get_Point(i)), 9);

            IGeometryCollection flat = (IGeometryCollection)new FeatPars.StructurePars(ref coords, angle, dip, 4, 2, 0.4, 0.5, true, null).CreateGeometry();
            Assert.Equal(1, flat.GeometryCount);
            Assert.Equal(esriGeometryType.esriGeometryTriangleFan, flat.get_Geometry(0).GeometryType);
            IPointCollection fan = (IPointCollection)flat.get_Geometry(0);
            // The fan's centre is the structure's position and every point lies in one plane.
            AssertNear(coords, fan.get_Point(0));
            IPoint a = fan.get_Point(1), b = fan.get_Point(10);
            double[] n = Cross(Sub(a, coords), Sub(b, coords));
            Assert.All(Enumerable.Range(1, fan.PointCount - 1), i =>
                Assert.Equal(0, Dot(n, Sub(fan.get_Point(i), coords)), 9));
        }

        static double[] Sub(IPoint a, IPoint b)
        {
            return new[] { a.X - b.X, a.Y - b.Y, a.Z - b.Z };
        }

        static double[] Cross(double[] u, double[] v)
        {
            return new[] { u[1] * v[2] - u[2] * v[1], u[2] * v[0] - u[0] * v[2], u[0] * v[1] - u[1] * v[0] };
        }

        static double Dot(double[] u, double[] v)
        {
            return u[0] * v[0] + u[1] * v[1] + u[2] * v[2];
        }
    }
}
