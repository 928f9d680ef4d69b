/*
 * Windows Forms window that hosts the WPF InclinometryUC in an ElementHost. The constructor stores
 * the azimuth, spatial reference and text settings first, because InitializeComponent passes these
 * fields to the control's constructor.
 */
using System.Windows.Forms;

using static ArcSceneLib.FeatPars;
using ESRI.ArcGIS.Geometry;

namespace Geo3DVisualization
{
    public partial class InclinometryWF : Form
    {
        private ISpatialReference sR;
        private double xAxisAzimuth;
        private Text3DPars text3DPars;


        public InclinometryWF(double xAxisAzimuth, ISpatialReference sR, Text3DPars text3DPars)
        {
            this.xAxisAzimuth = xAxisAzimuth;
            this.sR = sR;
            this.text3DPars = text3DPars;

            InitializeComponent();
        }

    }
}
