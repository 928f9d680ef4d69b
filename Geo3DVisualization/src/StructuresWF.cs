/*
 * A WinForms window that hosts the structures control and hands it the azimuth, spatial reference
 * and label parameters it is given.
 */
using System.Windows.Forms;
using ArcSceneLib;
using static ArcSceneLib.FeatPars;
using ESRI.ArcGIS.Geometry;

namespace Geo3DVisualization
{
    public partial class StructuresWF : Form
    {
        private double xAxisAzimuth;
        private ISpatialReference sR;
        private Text3DPars text3DPars;

        public StructuresWF(double xAxisAzimuth, ISpatialReference sR, Text3DPars text3DPars)
        {
            this.xAxisAzimuth = xAxisAzimuth;
            this.sR = sR;
            this.text3DPars = text3DPars;
            // The fields must be set first because InitializeComponent passes them to the hosted
            // control's constructor.
            InitializeComponent();
        }
    }
}
