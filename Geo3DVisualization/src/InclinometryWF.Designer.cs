namespace Geo3DVisualization
{
    partial class InclinometryWF
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.inclinometryUC1 = new Geo3DVisualization.InclinometryUC(xAxisAzimuth, sR, text3DPars);
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(12, 12);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(256, 555);
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.inclinometryUC1;
            // 
            // InclinometryWF
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(280, 579);
            this.Controls.Add(this.elementHost1);
            this.Name = "InclinometryWF";
            this.Text = "Inclinometry Tool";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private InclinometryUC inclinometryUC1;
    }
}
