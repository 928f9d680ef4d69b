/*
 * Builds and adds ArcScene layers and 3D text, and makes RGB colours and fill symbols for them.
 * AddText3D is the main path: it makes a graphics layer named after the text, adds it to the
 * document and makes it the scene's active graphics layer, then builds a 3D text element, fills it
 * with the given colour and puts it in that layer. Every layer added through AddLayer triggers a
 * viewer refresh on the document's scene.
 */
using ESRI.ArcGIS.ArcScene;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Analyst3D;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;

namespace ArcSceneLib
{
    public class Carto
    {
        /// <summary>
        /// The feature class is only assigned to the new layer, never replaced.
        /// </summary>
        public static void AddFeatureLayer(ref IFeatureClass fC, string layerName, ISxDocument doc)
        {
            AddLayer(FeatureLayer(ref fC, layerName), doc);
        }

        public static void AddGraphicsLayer(IGraphicsLayer gL, ISxDocument doc)
        {
            AddLayer((ILayer)gL, doc);
            // Set after the layer is in the document, so the active graphics layer is one the
            // scene already holds.
            doc.Scene.ActiveGraphicsLayer = (ILayer)gL;
        }

        public static void AddLayer(ILayer layer, ISxDocument doc)
        {
            doc.AddLayer(layer);
            Refresh(doc.Scene);
        }

        /// <summary>
        /// Each call creates its own layer named with the text. The layer is added and refreshed
        /// before the element goes into it.
        /// </summary>
        public static void AddText3D(IPoint coords, string text, double textHeight, double rotAngle, IColor color, ISxDocument doc)
        {
            IGraphicsLayer gL = GraphicsLayer(text);
            AddGraphicsLayer(gL, doc);
            IElement e = (IElement)Text3DElement(coords, text, textHeight, rotAngle);
            // The cast inside SetColor needs the text element to also be an IFillShapeElement, or
            // it throws InvalidCastException.
            SetColor(ref e, color);
            ((IGraphicsContainer)gL).AddElement(e, 0);
        }

        public static void AddText3D(FeatPars.Text3DPars text3DPars)
        {
            // Invalid parameters end the call silently, with no layer or element created.
            if (!text3DPars.Validate()) return;
            AddText3D(text3DPars.coords, text3DPars.text, text3DPars.textHeight, text3DPars.rotAngle, text3DPars.color, text3DPars.doc);
        }

        public static IFeatureLayer FeatureLayer(ref IFeatureClass fC, string name)
        {
            IFeatureLayer fL = new FeatureLayerClass();
            fL.FeatureClass = fC;
            fL.Name = name;
            return fL;
        }

        public static IGraphicsLayer GraphicsLayer(string name)
        {
            IGraphicsLayer gL = new GraphicsLayer3DClass();
            ((ILayer)gL).Name = name;
            return gL;
        }

        public static IRgbColor GetColor(int r, int g, int b, byte a)
        {
            IRgbColor rgbColor = new RgbColorClass();
            rgbColor.Red = r;
            rgbColor.Green = g;
            rgbColor.Blue = b;
            rgbColor.Transparency = a;
            return rgbColor;
        }

        public static IFillSymbol FillSymbol(IColor color)
        {
            IFillSymbol fSym = new SimpleFillSymbolClass();
            fSym.Color = color;
            return fSym;
        }

        public static void SetColor(ref IElement e, IColor c)
        {
            // The fill symbol carries the colour, so this works only on elements with a fill.
            IFillShapeElement fSElement = (IFillShapeElement)e;
            fSElement.Symbol = FillSymbol(c); // set symbol color     
        }

        public static IText3DElement Text3DElement(IPoint coords, string text, double textHeight, double rotAngle)
        {
            // Depth scales with height: a height of 9 gives a depth of 1.
            double textDepth = textHeight / 9.0;

            IText3DElement text3DE = new Text3DElementClass();
            text3DE.Text = text;
            text3DE.Depth = textDepth;
            text3DE.Height = textHeight;
            text3DE.AxisRotation = esriT3DRotationAxis.esriT3DRotateAxisZ;
            // rotAngle is passed through Geometry.RadToDeg before it is stored, and the rotation
            // is about the Z axis.
            text3DE.RotationAngle = Geometry.RadToDeg(rotAngle);
            // The anchor is a fresh 3D point built from the coordinates rather than the given
            // point object.
            text3DE.AnchorPoint = Geometry.ConstructPoint3D(coords.X, coords.Y, coords.Z);
            // Update is called last so the element takes in all the properties set above.
            text3DE.Update();
            return text3DE;
        }

        public static void Refresh(IScene scene)
        {
            scene.SceneGraph.RefreshViewers();
        }
    }
}
