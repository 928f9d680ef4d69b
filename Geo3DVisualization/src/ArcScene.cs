using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.ArcScene;
using ESRI.ArcGIS.Analyst3D;
using Geo3DVisualization.Internal;
using ESRI.ArcGIS.esriSystem;


namespace Geo3DVisualization
{
    /// <summary>
    /// Utility class to get references to commonly utilized ArcScene and related assemblies components
    /// </summary>
    internal static class ArcScene
    {
        // Reference to the application object (frmAppRef).
        static IApplication s_app;

        // Reference to the event object on the document.
        static ISxDocumentEvents_Event s_docEvent;

        /// <summary>
        /// Gets the reference to the ArcGIS Application object.
        /// </summary>
        /// <value>The application.</value>
        public static IApplication Application
        {
            get
            {
                // The hook is fetched once and cached; it stays null until the add-in has been
                // loaded by the host.
                if (s_app == null)
                    s_app = AddInStartupObject.GetHook<ISxApplication>() as IApplication;
                return s_app;
            }
        }
        /// <summary>
        /// Gets the reference to the ArcScene Document object.
        /// </summary>
        /// <value>The doc.</value>
        public static ISxDocument Document
        {
            // Yields null when no application hook is available, so callers such as okBtn_Click
            // may pass a null document on.
            get { return (Application != null) ? Application.Document as ISxDocument : null; }
        }
        /// <summary>
        /// Gets the reference to the ArcGIS ISxApplication object.
        /// </summary>
        /// <value>The app ref.</value>
        public static ISxApplication ThisApplication
        {
            get { return Application as ISxApplication; }
        }
        /// <summary>
        /// Gets the reference to the ArcGIS Dockable Window Manager
        /// </summary>
        /// <value>The dockable window manager.</value>
        public static IDockableWindowManager DockableWindowManager
        {
            // The application object is cast to each interface; the result is null if it does not
            // implement it.
            get { return Application as IDockableWindowManager; }
        }
        /// <summary>
        /// Gets the current ArcScene document events
        /// </summary>
        /// <value>The events.</value>
        public static ISxDocumentEvents_Event Events
        {
            get
            {
                // Re-read on every access, so the events always belong to the document that is
                // open now.
                s_docEvent = Document as ISxDocumentEvents_Event;
                return s_docEvent;
            }
        }
        /// <summary>
        /// Gets the reference to the ArcGIS 3D Analyst Scene object.
        /// </summary>
        /// <value>The scene.</value>
        public static IScene Scene
        {
            get
            {
                ISxDocument doc = ArcScene.Document;
                // Null-safe: no document means no scene rather than an exception.
                return (doc != null) ? doc.Scene: null;
            }
        }
    }
}
