/*
 * Windows Forms window that hosts the WPF StructureUC in an ElementHost. The fields must be set
 * before InitializeComponent, which passes them to the hosted control's constructor.
 */
using System.Windows.Forms;

using static ArcSceneLib.FeatPars;
using ESRI.ArcGIS.Geometry;

namespace Geo3DVisualization
{
    public partial class StructureWF : Form
    {
        private double xAxisAzimuth;
        private ISpatialReference sR;
        private Text3DPars text3DPars;

        public StructureWF(double xAxisAzimuth, ISpatialReference sR, Text3DPars text3DPars)
        {
            this.xAxisAzimuth = xAxisAzimuth;
            this.sR = sR;
            this.text3DPars = text3DPars;
            InitializeComponent();
        }
    }
}
