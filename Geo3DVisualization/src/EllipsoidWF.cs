/*
 * WinForms window titled Ellipsoid Tool that hosts an EllipsoidUC inside an ElementHost, letting
 * the WPF control show as a form; the constructor's azimuth, spatial reference and text settings
 * are handed straight to that control.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ESRI.ArcGIS.Geometry;


namespace Geo3DVisualization
{
    public class EllipsoidWF : Form
    {
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private EllipsoidUC ellipsoidUC1;
        private double xAxisAzimuth;
        private ISpatialReference sR;
        private ArcSceneLib.FeatPars.Text3DPars text3DPars;

        public EllipsoidWF(double xAxisAzimuth, ISpatialReference sR, ArcSceneLib.FeatPars.Text3DPars text3DPars)
        {
            this.xAxisAzimuth = xAxisAzimuth;
            this.sR = sR;
            this.text3DPars = text3DPars;

            // The fields must be set before this call, because InitializeComponent builds the
            // EllipsoidUC from them.
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.ellipsoidUC1 = new EllipsoidUC(xAxisAzimuth, sR, text3DPars);
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(12, 12);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(261, 423);
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.ellipsoidUC1;
            // 
            // EllipsoidWF
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(286, 447);
            this.Controls.Add(this.elementHost1);
            this.Name = "EllipsoidWF";
            this.Text = "Ellipsoid Tool";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
