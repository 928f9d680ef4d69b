/*
 * Windows Forms dialog hosting the WPF boreholes control, which is built from the azimuth, spatial
 * reference and text settings stored here.
 */
using System.Windows.Forms;
using static ArcSceneLib.FeatPars;
using ESRI.ArcGIS.Geometry;
namespace Geo3DVisualization {
    public partial class BoreholesWF : Form {
        public BoreholesWF( double xAxisAzimuth,ISpatialReference sR,Text3DPars text3DPars)
        {
            this.xAxisAzimuth = xAxisAzimuth;
            this.sR = sR;
            this.text3DPars = text3DPars;
            // Runs last because the designer code builds the hosted control from these fields.
            InitializeComponent();
        }
        double xAxisAzimuth;
        ISpatialReference sR;
        Text3DPars text3DPars;
    }
}
