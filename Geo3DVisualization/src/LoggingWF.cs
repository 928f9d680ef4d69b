/*
 * Holds the Logging Tool form, which keeps the azimuth, spatial reference and text parameters and
 * passes them to the LoggingUC control it hosts.
 */
using System.Windows.Forms;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.ArcScene;
using ESRI.ArcGIS.Geodatabase;
using Geo3DVisualization;
using ArcSceneLib;
using static ArcSceneLib.FeatPars;
using System.Windows.Controls;

namespace Geo3DVisualization
{
    public partial class LoggingWF : Form
    {
        double xAxisAzimuth;
        ISpatialReference sR;
        Text3DPars text3DPars;

        public LoggingWF(double xAxisAzimuth, ISpatialReference sR, Text3DPars text3DPars)
        {
            // These fields are assigned before InitializeComponent, because the designer code
            // passes them straight to the LoggingUC constructor.
            this.xAxisAzimuth = xAxisAzimuth;
            this.sR = sR;
            this.text3DPars = text3DPars;

            this.InitializeComponent();
        }
    }
}
