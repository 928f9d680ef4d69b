/*
 * Runs each table tool on a sheet of the test workbook and checks the shapefiles, attribute rows,
 * layers and labels it leaves behind. Each test reads a sheet, presets and validates its field
 * names through CheckedTable, then calls a Tools method with an output path from Shp and the fixed
 * x-axis azimuth. Results are read back through TestFiles' .shp and .dbf readers or through
 * NetTopologySuite. Expected positions along boreholes are computed independently by Along from
 * the collars B1 and B2 and the inclinometry segments, which mirror the sheet rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.ArcScene;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using NetTopologySuite.Features;
using NetTopologySuite.IO.Esri;
using Xunit;

namespace ArcSceneLib.Tests
{
    /// <summary>
    /// The seven table tools as their dialogs call them: field names preset by Gui.FindFN, sheets
    /// checked, output named through Output.AzimToName.
    /// </summary>
    public class TableToolTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own document and its
        /// own output folder.
        /// </summary>
        readonly SxDocument doc = new SxDocument();
        readonly string dir = TestFiles.OutDir();

        /// <summary>
        /// The sheet name is the failure message if CheckTable rejects the table; the table and
        /// names passed by ref are the ones the tool then receives.
        /// </summary>
        ITable CheckedTable(string sheet, out Input.FieldNames fN)
        {
            ITable table = TestFiles.Table(sheet);
            fN = TestFiles.FieldNames(table);
            Assert.True(Input.Check.CheckTable(ref table, ref fN), sheet);
            return table;
        }

        string Shp(string name)
        {
            // AzimToName appends the azimuth in degrees, so "boreholes" becomes a file named
            // boreholes_172.shp, which is also the layer name the tests expect.
            return Output.AzimToName(dir + "\\" + name + ".shp", TestFiles.XAxisAzim);
        }

        FeatPars.Text3DPars Label()
        {
            // The label template has empty text, height 2, black colour and no anchor; passing
            // null instead, as some tests do, leaves only the output layer in the document.
            return new FeatPars.Text3DPars("", 2, Carto.GetColor(0, 0, 0, 255), null, 0, doc);
        }

        // The path of a borehole from its collar, one segment per (dip direction, dip, length).
        static double[] Along(double[] collar, double distance, params double[][] segments)
        {
            // Each segment consumes at most the remaining distance, so once the distance runs out
            // later segments add a zero step; for example B1 at 25 takes 10 of the first segment,
            // 10 of the second and 5 of the third.
            IPoint p = Geometry.ConstructPoint3D(collar[0], collar[1], collar[2]);
            foreach (double[] s in segments)
            {
                double step = Math.Min(distance, s[2]);
                // The dip is converted to radians, and the dip direction, an azimuth, is turned
                // into an angle from the x-axis using the same 172° azimuth the tools get.
                p = Geometry.SphericalToCartesian(p, step, Geometry.DegToRad(s[1]), Geometry.AngleFromX(Geometry.DegToRad(s[0]), TestFiles.XAxisAzim));
                distance -= step;
            }
            return new[] { p.X, p.Y, p.Z };
        }

        /// <summary>
        /// Collar x, y and z of the two holes; each inclinometry segment is (dip direction, dip,
        /// length), giving total lengths of 35 for B1 and 15 for B2.
        /// </summary>
        static readonly double[] B1 = { 100, 200, 50 }, B2 = { 110, 210, 52 };
        static readonly double[][] B1Incl = { new double[] { 0, 90, 10 }, new double[] { 10, 80, 10 }, new double[] { 30, 60, 15 } };
        static readonly double[][] B2Incl = { new double[] { 300, 85, 5 }, new double[] { 270, 70, 10 } };

        static double[] Mid(double[] a, double[] b)
        {
            return new[] { (a[0] + b[0]) / 2, (a[1] + b[1]) / 2, (a[2] + b[2]) / 2 };
        }

        static void AssertNear(double[] expected, double[] actual)
        {
            // Each coordinate must agree within 1e-6, and the message shows both points.
            Assert.True(Enumerable.Range(0, 3).All(i => Math.Abs(expected[i] - actual[i]) < 1e-6),
                "expected (" + string.Join(", ", expected) + ") got (" + string.Join(", ", actual) + ")");
        }

        List<string> LayerNames()
        {
            return TestFiles.Layers(doc).Select(l => l.Name).ToList();
        }

        [Fact]
        public void BoreholesGiveOneFeaturePerRowWithItsAttributes()
        {
            Input.FieldNames fN;
            ITable table = CheckedTable("Boreholes", out fN);
            Tools.InputToBoreholes(ref table, ref fN, Shp("boreholes"), null, TestFiles.XAxisAzim, Label(), doc);

            // Three sheet rows give three multipatches, each made of a single triangle strip.
            Assert.Equal(new[] { new[] { TestFiles.Strip }, new[] { TestFiles.Strip }, new[] { TestFiles.Strip } }, TestFiles.MultiPatchParts(Shp("boreholes")));
            List<Dictionary<string, object>> rows = TestFiles.Dbf(Shp("boreholes"));
            Assert.Equal(new object[] { "B1", "B2", "B'3" }, rows.Select(r => r["BoreholeID"]));
            Assert.Equal(new object[] { 200.0, 150.0, 100.0 }, rows.Select(r => r["Diameter"]));
            // The label layers "Hole n" come before the output layer.
            Assert.Equal(new[] { "Hole 1", "Hole 2", "Hole 3", "boreholes_172.shp" }, LayerNames());
        }

        [Fact]
        public void BoreholesInAChosenCoordinateSystemGetItsWktAsPrjBesideTheShapefile()
        {
            const string wkt = "PROJCS[\"S-JTSK_Krovak_East_North\",UNIT[\"Meter\",1.0]]";
            Input.FieldNames fN;
            ITable table = CheckedTable("Boreholes", out fN);
            Tools.InputToBoreholes(ref table, ref fN, Shp("boreholes"), new WktSpatialReference(wkt), TestFiles.XAxisAzim, Label(), doc);

            // The .prj must contain exactly the given WKT text and sit beside the .shp under the
            // same base name.
            Assert.Equal(wkt, System.IO.File.ReadAllText(System.IO.Path.ChangeExtension(TestFiles.LocalPath(Shp("boreholes")), ".prj")));
        }

        [Fact]
        public void StructuresAreEllipsesOrRectanglesAndSlabsFromTheLimit()
        {
            Input.FieldNames fN;
            ITable table = CheckedTable("Structures", out fN);
            Tools.InputToStructures(ref table, ref fN, 0.5, Shp("structures"), null, TestFiles.XAxisAzim, Label(), doc);

            List<TestFiles.MultiPatch> patches = TestFiles.MultiPatches(Shp("structures"));
            // A 100 mm ellipse stays a flat fan, a 2000 mm rectangle is a slab of two rings.
            Assert.Equal(new[] { new[] { TestFiles.Fan }, new[] { TestFiles.Ring, TestFiles.Ring } }, patches.Select(p => p.Parts));
            // The ellipse fan's first point is the structure's centre.
            AssertNear(new double[] { 10, 20, 5 }, patches[0].Points[0]);
            Assert.Equal(new object[] { "ellipse", "rectangle" }, TestFiles.Dbf(Shp("structures")).Select(r => r["Shape"]));
            Assert.Equal(new[] { "S1", "S2", "structures_172.shp" }, LayerNames());
        }

        [Fact]
        public void EllipsoidsGiveOneMeshPerRowAroundItsCentre()
        {
            Input.FieldNames fN;
            ITable table = CheckedTable("Ellipsoids", out fN);
            Tools.InputToEllipsoids(ref table, ref fN, Shp("ellipsoids"), null, TestFiles.XAxisAzim, null, doc);

            List<TestFiles.MultiPatch> patches = TestFiles.MultiPatches(Shp("ellipsoids"));
            Assert.Equal(2, patches.Count);
            // The first strip runs from the south pole to the north pole.
            AssertNear(new double[] { 10, 20, 5 }, Mid(patches[0].Points[0], patches[0].Points[35]));
            AssertNear(new double[] { 30, 40, -3 }, patches[1].Points[0]);
            // The "a" column carries the sheet values through to the attribute table.
            Assert.Equal(new object[] { 4.0, 3.0 }, TestFiles.Dbf(Shp("ellipsoids")).Select(r => r["a"]));
            // With a null label template, the output layer is the only layer added.
            Assert.Equal(new[] { "ellipsoids_172.shp" }, LayerNames());
        }

        [Fact]
        public void InclinometryChainsEachHolesSegmentsInBaseDepthOrder()
        {
            Input.FieldNames fN;
            ITable table = CheckedTable("Incl", out fN);
            Tools.InputToInclinometry(ref table, ref fN, Shp("incl"), null, TestFiles.XAxisAzim, Label(), doc);

            // Base is the depth at each segment's lower end: 10, 20 and 35 for B1 (10, then 10+10,
            // then 20+15) and 5 and 15 for B2.
            Assert.Equal(new object[] { 10.0, 20.0, 35.0, 5.0, 15.0 }, TestFiles.Dbf(Shp("incl")).Select(r => r["Base"]));
            List<TestFiles.MultiPatch> segments = TestFiles.MultiPatches(Shp("incl"));
            // Even points form the near circle and odd the far one; 12 steps apart is across it.
            double[][] near = segments.Select(s => Mid(s.Points[0], s.Points[24])).ToArray();
            double[][] far = segments.Select(s => Mid(s.Points[1], s.Points[25])).ToArray();
            // The first segment of each hole starts at its collar.
            AssertNear(B1, near[0]);
            AssertNear(B2, near[3]);
            // Within a hole, each segment's far circle is the next segment's near one; the pair
            // 2→3 is not checked because it crosses from B1 to B2.
            foreach (int i in new[] { 0, 1, 3 }) AssertNear(far[i], near[i + 1]);
            // The last segment of each hole ends where Along puts the full hole length.
            AssertNear(Along(B1, 35, B1Incl), far[2]);
            AssertNear(Along(B2, 15, B2Incl), far[4]);

            // One label for each hole, at the bottom of the hole, on its rim.
            Assert.Equal(new[] { "I1", "I2", "incl_172.shp" }, LayerNames());
            double[][] anchors = TestFiles.Texts(doc).Select(t => new[] { t.AnchorPoint.X, t.AnchorPoint.Y, t.AnchorPoint.Z }).ToArray();
            // A label lies 0.1 from B1's bottom and 0.075 from B2's, the rim offsets for these
            // holes; 0.1 is the same radius the logging test uses for B1.
            Assert.Equal(0.1, Distance(far[2], anchors[0]), 9);
            Assert.Equal(0.075, Distance(far[4], anchors[1]), 9);
        }

        static double Distance(double[] a, double[] b)
        {
            return Math.Sqrt(Enumerable.Range(0, 3).Sum(i => (a[i] - b[i]) * (a[i] - b[i])));
        }

        [Fact]
        public void StructuresAlongBoreholesSitAtTheirDistanceAlongThePath()
        {
            // Runs once with straight holes from the Boreholes sheet and once with the inclined
            // holes from the Incl sheet.
            foreach (bool withIncl in new[] { false, true })
            {
                Input.FieldNames borFN, strFN;
                ITable bor = CheckedTable(withIncl ? "Incl" : "Boreholes", out borFN);
                ITable str = CheckedTable("StrAlBor", out strFN);
                string shp = Shp(withIncl ? "stralborincl" : "stralbor");
                Tools.InputToStrAlBor(ref bor, ref str, ref borFN, ref strFN, 0.5, withIncl, shp, null, TestFiles.XAxisAzim, null, doc);

                List<TestFiles.MultiPatch> patches = TestFiles.MultiPatches(shp);
                // A straight hole is modelled as one segment whose length only needs to exceed the
                // distance being walked.
                double[] b1 = withIncl ? Along(B1, 25, B1Incl) : Along(B1, 25, new double[] { 90, 90, 30 });
                double[] b2 = withIncl ? Along(B2, 12, B2Incl) : Along(B2, 12, new double[] { 45, 60, 40 });
                // B1's ellipse fan starts at its centre; B2's rectangle is centred between corners.
                AssertNear(b1, patches[0].Points[0]);
                // Points 0 and 2 of the rectangle are opposite corners, so their midpoint is its
                // centre.
                AssertNear(b2, Mid(patches[1].Points[0], patches[1].Points[2]));
                Assert.Equal(new object[] { "B1", "B2" }, TestFiles.Dbf(shp).Select(r => r["BoreholeID"]));
            }
        }

        [Fact]
        public void EllipsoidsAlongInclinedBoreholesSitAtTheirDistanceAlongThePath()
        {
            Input.FieldNames borFN, ellFN;
            ITable bor = CheckedTable("Incl", out borFN);
            ITable ell = CheckedTable("EllAlBor", out ellFN);
            Tools.InputToEllAlBor(ref bor, ref ell, ref borFN, ref ellFN, true, Shp("ellalbor"), null, TestFiles.XAxisAzim, Label(), doc);

            List<TestFiles.MultiPatch> patches = TestFiles.MultiPatches(Shp("ellalbor"));
            // The first and 36th points are the two poles, so their midpoint is the ellipsoid's
            // centre.
            AssertNear(Along(B1, 25, B1Incl), Mid(patches[0].Points[0], patches[0].Points[35]));
            AssertNear(Along(B2, 12, B2Incl), Mid(patches[1].Points[0], patches[1].Points[35]));
            Assert.Equal(new[] { "E1", "E2", "ellalbor_172.shp" }, LayerNames());
        }

        [Fact]
        public void LoggingPutsOnePointPerRowOffTheWallAndOneLinePerBorehole()
        {
            Input.FieldNames borFN, logFN;
            ITable bor = CheckedTable("Boreholes", out borFN);
            ITable log = CheckedTable("Logs", out logFN);
            string name = Shp("log");
            // The suffix is inserted before the last underscore, so log_172.shp becomes
            // log_point_172.shp and log_line_172.shp.
            string points = name.Insert(name.LastIndexOf('_'), "_point"), lines = name.Insert(name.LastIndexOf('_'), "_line");
            Tools.InputToLoggingCurve(ref bor, ref log, ref borFN, ref logFN, 0.5, 0, false, points, lines, null, TestFiles.XAxisAzim, Label(), doc);

            // B1 is vertical: each point lies (radius + (value - smallest) * scale) off its axis, at
            // its distance below the collar, in distance order.
            Feature[] b1 = Shapefile.ReadAllFeatures(TestFiles.LocalPath(points)).Where(f => (string)f.Attributes["BoreholeID"] == "B1").ToArray();
            Assert.Equal(new object[] { 5.0, 15.0, 25.0 }, b1.Select(f => f.Attributes["Distance"]));
            foreach (Feature f in b1)
            {
                NetTopologySuite.Geometries.Coordinate c = f.Geometry.Coordinate;
                // B1's radius is 0.1, the smallest value is 10 and the scale is 0.5, so a value of
                // 14 would sit 0.1 + 4 × 0.5 = 2.1 off the axis.
                double offset = 0.1 + ((double)f.Attributes["Value"] - 10) * 0.5;
                Assert.Equal(offset, Math.Sqrt(Math.Pow(c.X - 100, 2) + Math.Pow(c.Y - 200, 2)), 9);
                // B1 is vertical, so each point's Z is the collar height 50 minus its distance.
                Assert.Equal(50 - (double)f.Attributes["Distance"], c.Z, 9);
            }

            Feature[] curves = Shapefile.ReadAllFeatures(TestFiles.LocalPath(lines));
            Assert.Equal(new object[] { "B1", "B2" }, curves.Select(f => f.Attributes["BoreholeID"]));
            Assert.Equal(new object[] { 200.0, 150.0 }, curves.Select(f => f.Attributes["Diameter"]));
            // B1's line passes through its points' depths in the same order.
            Assert.Equal(b1.Select(f => f.Geometry.Coordinate.Z), curves[0].Geometry.Coordinates.Select(c => c.Z));
            Assert.Equal(new[] { "Log B1", "Log B2", "log_point_172.shp", "log_line_172.shp" }, LayerNames());
        }

        [Fact]
        public void ARowThatCannotBeReadIsLeftOutAndTheOthersAreStillWritten()
        {
            ITable table = TestFiles.Table("EmptyDiam");
            Input.FieldNames fN = TestFiles.FieldNames(table);
            // MessageBoxes.Count counts the message boxes raised during the call; zero means the
            // unreadable row is dropped without a message. This table is not passed through
            // CheckTable first.
            Assert.Equal(0, MessageBoxes.Count(() => Tools.InputToBoreholes(ref table, ref fN, Shp("partial"), null, TestFiles.XAxisAzim, null, doc)));

            Assert.Equal(new object[] { "B1", "B'3" }, TestFiles.Dbf(Shp("partial")).Select(r => r["BoreholeID"]));
            Assert.Equal(new[] { "partial_172.shp" }, LayerNames());
        }
    }
}
