using System;

using ESRI.ArcGIS.Desktop.AddIns;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcScene;

namespace Geo3DVisualization {
  /// <summary>
  /// This class contains references to members of the add-in assembly. 
  /// </summary>
  /// <remarks>
  /// This class is initialized with values from the add-in manifest.
  /// If you change any add-in metadata, you must modify this class 
  /// or your add-in may not work.
  /// For example, if you change the add-in name, you must update 
  /// ThisAddIn.Name.
  /// </remarks>
  internal static class ThisAddIn {
    #region Accessors
    /// <summary>
    /// Command IDs must match the add-in manifest, or the framework cannot find the button.
    /// </summary>
    internal class IDs {
      internal static string Geo3DBtn { get { return "IxreTor_Geo3DVisualization_Geo3DBtn"; } }
    }

    /// <summary>
    /// Add-in Name from the manifest.
    /// </summary>
    internal static string Name {
      get { return "Geo3DVisualization"; }
    }

    /// <summary>
    /// Add-in ID from the manifest.
    /// </summary>
    internal static string AddInID {
      // The add-in GUID must stay equal to the manifest's; changing it makes the host see a
      // different add-in.
      get { return "{cdf2b8e7-df37-4a05-bdb2-84eeaa298b32}"; }
    }

    /// <summary>
    /// Company name from the manifest.
    /// </summary>
    internal static string Company {
      get { return "IxreTor"; }
    }

    /// <summary>
    /// Add-in version from the manifest.
    /// </summary>
    internal static string Version {
      get { return "1.0"; }
    }

    /// <summary>
    /// Add-in description from the manifest.
    /// </summary>
    internal static string Description {
      get { return "visualization of geological objects in 3D"; }
    }

    /// <summary>
    /// Add-in author information from the manifest.
    /// </summary>
    internal static string Author {
      get { return "Doe John, Roe Jane, Poe Alex"; }
    }

    /// <summary>
    /// Add-in build date information from the manifest.
    /// </summary>
    internal static string Date {
      get { return "24.6.2013"; }
    }

    

    /// <summary>
    /// Convert the string representation of a UID to a <see cref="ESRI.ArcGIS.esriSystem.UID"/> object.
    /// </summary>
    /// <param name="id">The string representation of the UID</param>
    /// <returns>A <see cref="ESRI.ArcGIS.esriSystem.UID"/> object.</returns>
    internal static UID ToUID(this string id) {
      // Wraps a string ID, such as a command ID from IDs, in a COM UID object that ArcObjects
      // lookups accept.
      UID uid = new UIDClass();
      uid.Value = id;
      return uid;
    }
    #endregion
  }
}
