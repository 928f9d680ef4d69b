/*
 * Tests the add-in's host wiring and the scene helpers against an in-memory SxDocument. The first
 * test checks that the button's enabled state follows whether an AddInStartupObject has loaded
 * into an application, and that only the first load into that application succeeds. The other two
 * tests add a 3D text and a feature layer, then read the document's layers and graphics back
 * through TestFiles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Analyst3D;
using ESRI.ArcGIS.ArcScene;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Geo3DVisualization;
using Geo3DVisualization.Internal;
using Xunit;

namespace ArcSceneLib.Tests
{
    public class SceneTests
    {
        [Fact]
        public void HostLoadsTheAddInAndTheButtonIsEnabledOnlyThen()
        {
            // The button is created and updated before any startup object loads, so it must report
            // itself disabled.
            Geo3DBtn button = new Geo3DBtn();
            button.Update();
            Assert.False(button.Enabled);

            SxApplication app = new SxApplication();
            AddInStartupObject first = new AddInStartupObject();
            Assert.True(first.Load(app));
            // A second startup object loading into the same application returns false, so only the
            // first load counts.
            Assert.False(new AddInStartupObject().Load(app));
            button.Update();
            Assert.True(button.Enabled);
            first.Unload();
        }

        [Fact]
        public void AddText3DAddsAnActiveGraphicsLayerWithOneRedText()
        {
            SxDocument doc = new SxDocument();
            IPoint point = Geometry.ConstructPoint3D(1, 2, 3);
            // The rotation is passed as π/2 radians and read back below as 90, so the element
            // reports the angle in degrees.
            Carto.AddText3D(new FeatPars.Text3DPars("B1", 4.5, Carto.GetColor(255, 0, 0, 255), point, Math.PI / 2, doc));
            // Moving the point after the call checks that the anchor still reads (1, 2, 3), so the
            // element keeps its own coordinates and does not follow the caller's point.
            point.X = 99;

            ILayer layer = TestFiles.Layers(doc).Single();
            Assert.Equal("B1", layer.Name);
            Assert.Same(layer, doc.Scene.ActiveGraphicsLayer);
            IText3DElement text = TestFiles.Texts(doc).Single();
            Assert.Equal("B1", text.Text);
            Assert.Equal(4.5, text.Height);
            Assert.Equal(0.5, text.Depth, 12);
            Assert.Equal(90, text.RotationAngle, 9);
            Assert.Equal(esriT3DRotationAxis.esriT3DRotateAxisZ, text.AxisRotation);
            Assert.Equal(new[] { 1.0, 2, 3 }, new[] { text.AnchorPoint.X, text.AnchorPoint.Y, text.AnchorPoint.Z });
            IRgbColor color = (IRgbColor)((IFillShapeElement)text).Symbol.Color;
            Assert.Equal(new[] { 255, 0, 0 }, new[] { color.Red, color.Green, color.Blue });

            // Empty text, or no document, adds nothing.
            Carto.AddText3D(new FeatPars.Text3DPars("", 4.5, Carto.GetColor(255, 0, 0, 255), point, 0, doc));
            // Neither call adds a layer: the empty text and the null document each leave
            // LayerCount at the 1 from the first call.
            Carto.AddText3D(new FeatPars.Text3DPars("B2", 4.5, Carto.GetColor(255, 0, 0, 255), point, 0, null));
            Assert.Equal(1, doc.Scene.LayerCount);
        }

        [Fact]
        public void AddFeatureLayerAddsTheNamedLayerOfTheFeatureClass()
        {
            SxDocument doc = new SxDocument();
            // The text layer is added first, so the feature layer lands at index 1 and the order
            // check below is meaningful.
            Carto.AddText3D(new FeatPars.Text3DPars("B1", 1, Carto.GetColor(0, 0, 0, 255), Geometry.ConstructPoint3D(0, 0, 0), 0, doc));
            string dir = TestFiles.OutDir();
            List<string> names = new List<string> { "Name" };
            List<esriFieldType> types = new List<esriFieldType> { esriFieldType.esriFieldTypeString };
            // A point shapefile with one string field, written into a fresh temporary folder.
            IFeatureClass fC = Output.CreateFC(dir, "layer.shp", Output.FCFields(ref names, ref types, esriGeometryType.esriGeometryPoint, null));
            Carto.AddFeatureLayer(ref fC, "layer.shp", doc);

            Assert.Equal(new[] { "B1", "layer.shp" }, TestFiles.Layers(doc).Select(l => l.Name));
            // The feature layer at index 1 holds the very feature class object that was passed in.
            Assert.Same(fC, ((IFeatureLayer)doc.Scene.get_Layer(1)).FeatureClass);
        }
    }
}
