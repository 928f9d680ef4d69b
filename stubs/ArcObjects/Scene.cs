// Stand-in for the ArcScene host and the ArcObjects namespaces it serves to an add-in
// (ESRI.ArcGIS.esriSystem, Display, Carto, Analyst3D, Framework, ArcScene, Desktop.AddIns), which
// can't be had here: an application whose document keeps its scene's layers in the order added,
// graphics layers holding 3D text elements, colours and fill symbols, and the add-in base classes
// with one public entry each for a host to load, unload, update and click. Nothing is drawn.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Analyst3D;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.esriSystem
{
    public interface UID
    {
        object Value { get; set; }
    }

    public class UIDClass : UID
    {
        public object Value { get; set; }
    }

    public interface IName
    {
    }
}

namespace ESRI.ArcGIS.Display
{
    public interface IColor
    {
        byte Transparency { get; set; }
    }

    public interface IRgbColor : IColor
    {
        int Red { get; set; }
        int Green { get; set; }
        int Blue { get; set; }
    }

    public class RgbColorClass : IRgbColor
    {
        public byte Transparency { get; set; }
        public int Red { get; set; }
        public int Green { get; set; }
        public int Blue { get; set; }
    }

    public interface IFillSymbol
    {
        IColor Color { get; set; }
    }

    public class SimpleFillSymbolClass : IFillSymbol
    {
        public IColor Color { get; set; }
    }
}

namespace ESRI.ArcGIS.Carto
{
    public interface ILayer
    {
        string Name { get; set; }
    }

    public interface IFeatureLayer : ILayer
    {
        IFeatureClass FeatureClass { get; set; }
    }

    public class FeatureLayerClass : IFeatureLayer
    {
        public string Name { get; set; }
        public IFeatureClass FeatureClass { get; set; }
    }

    public interface IGraphicsLayer
    {
    }

    public interface IElement
    {
    }

    public interface IFillShapeElement
    {
        IFillSymbol Symbol { get; set; }
    }

    public interface IGraphicsContainer
    {
        void AddElement(IElement element, int zorder);
        void Reset();
        IElement Next();
    }
}

namespace ESRI.ArcGIS.Analyst3D
{
    public enum esriT3DRotationAxis
    {
        esriT3DRotateAxisZ
    }

    public interface IText3DElement
    {
        string Text { get; set; }
        double Depth { get; set; }
        double Height { get; set; }
        esriT3DRotationAxis AxisRotation { get; set; }
        double RotationAngle { get; set; }
        IPoint AnchorPoint { get; set; }
        void Update();
    }

    public class Text3DElementClass : IText3DElement, IElement, IFillShapeElement
    {
        public string Text { get; set; }
        public double Depth { get; set; }
        public double Height { get; set; }
        public esriT3DRotationAxis AxisRotation { get; set; }
        public double RotationAngle { get; set; }
        public IPoint AnchorPoint { get; set; }
        public IFillSymbol Symbol { get; set; }

        // No renderer: there is no text mesh to rebuild.
        public void Update()
        {
        }
    }

    public class GraphicsLayer3DClass : IGraphicsLayer, ILayer, IGraphicsContainer
    {
        readonly List<IElement> elements = new List<IElement>();
        int next;

        public string Name { get; set; }

        public void AddElement(IElement element, int zorder)
        {
            elements.Add(element);
        }

        public void Reset()
        {
            next = 0;
        }

        public IElement Next()
        {
            return next < elements.Count ? elements[next++] : null;
        }
    }

    public interface ISceneGraph
    {
        void RefreshViewers();
    }

    public interface IScene
    {
        int LayerCount { get; }
        ILayer get_Layer(int index);
        ILayer ActiveGraphicsLayer { get; set; }
        ISceneGraph SceneGraph { get; }
    }

    public class SceneClass : IScene, ISceneGraph
    {
        internal readonly List<ILayer> layers = new List<ILayer>();

        public int LayerCount { get { return layers.Count; } }

        public ILayer get_Layer(int index)
        {
            return layers[index];
        }

        public ILayer ActiveGraphicsLayer { get; set; }
        public ISceneGraph SceneGraph { get { return this; } }

        // No renderer: nothing to draw.
        public void RefreshViewers()
        {
        }
    }
}

namespace ESRI.ArcGIS.Framework
{
    public interface IDocument
    {
    }

    public interface IApplication
    {
        IDocument Document { get; }
    }

    public interface IDockableWindowManager
    {
    }
}

namespace ESRI.ArcGIS.ArcScene
{
    public interface ISxDocument : IDocument
    {
        IScene Scene { get; }
        void AddLayer(ILayer layer);
    }

    public interface ISxApplication : IApplication
    {
    }

    public interface ISxDocumentEvents_Event
    {
    }

    public class SxDocument : ISxDocument, ISxDocumentEvents_Event
    {
        readonly SceneClass scene = new SceneClass();

        public IScene Scene { get { return scene; } }

        public void AddLayer(ILayer layer)
        {
            scene.layers.Add(layer);
        }
    }

    /// <summary>
    /// The ArcScene application a host hands to an add-in as its hook, with one open document.
    /// </summary>
    public class SxApplication : ISxApplication, IDockableWindowManager
    {
        readonly SxDocument document = new SxDocument();

        public IDocument Document { get { return document; } }
    }
}

namespace ESRI.ArcGIS.Desktop.AddIns
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
    }

    public abstract class AddInEntryPoint
    {
        protected abstract bool Initialize(object hook);
        protected abstract void Shutdown();

        // What a host calls when it loads the add-in with its hook, and when it unloads it.
        public bool Load(object hook)
        {
            return Initialize(hook);
        }

        public void Unload()
        {
            Shutdown();
        }
    }

    public abstract class Button
    {
        public bool Enabled { get; set; }

        protected virtual void OnClick()
        {
        }

        protected virtual void OnUpdate()
        {
        }

        // What a host calls when the button is clicked, and when it refreshes the button's state.
        public void Click()
        {
            OnClick();
        }

        public void Update()
        {
            OnUpdate();
        }
    }
}
