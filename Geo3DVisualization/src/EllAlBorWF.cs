/*
 * WinForms window titled Ellipsoids Along Boreholes Tool that hosts an EllAlBorUC inside an
 * ElementHost, letting the WPF control show as a form; the constructor's azimuth, spatial
 * reference and text settings are handed straight to that control.
 */
using System.ComponentModel;
using System.Drawing;
using ESRI.ArcGIS.Geometry;
using System.Windows.Forms;

namespace Geo3DVisualization
{
    public class EllAlBorWF : Form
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

        private EllAlBorUC ellAlBorUC1;
        private double xAxisAzimuth;
        private ISpatialReference sR;
        private ArcSceneLib.FeatPars.Text3DPars text3DPars;

        public EllAlBorWF(double xAxisAzimuth, ISpatialReference sR, ArcSceneLib.FeatPars.Text3DPars text3DPars)
        {
            this.xAxisAzimuth = xAxisAzimuth;
            this.sR = sR;
            this.text3DPars = text3DPars;

            // The fields must be set before this call, because InitializeComponent builds the
            // EllAlBorUC from them.
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.ellAlBorUC1 = new EllAlBorUC(xAxisAzimuth, sR, text3DPars);
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(-1, -1);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(553, 649);
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.ellAlBorUC1;
            // 
            // EllAlBorWF
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(552, 648);
            this.Controls.Add(this.elementHost1);
            this.Name = "EllAlBorWF";
            this.Text = "Ellipsoids Along Boreholes Tool";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
