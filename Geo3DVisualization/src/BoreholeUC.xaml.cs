/*
 * WPF user control that reads a borehole's collar point, dip direction, dip, diameter, length,
 * label and output shapefile path, then asks ArcSceneLib.Tools.InputToBorehole to build it as a
 * multipatch feature in the ArcScene document. The x-axis azimuth, spatial reference and 3D text
 * settings come in through the constructor and are kept for the control's lifetime. Pressing OK
 * runs the checks first. Parsing writes straight into the fields, so the unit conversions,
 * shapefile name and borehole creation that follow read the values the checks just filled. Focus
 * handlers select each box's contents so a typed value replaces the old one.
 */
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

using ESRI.ArcGIS.Geometry;


namespace Geo3DVisualization
{
    public partial class BoreholeUC : System.Windows.Controls.UserControl
    {
        #region Private attributes

        ISpatialReference sR;

        /// <summary>
        /// Used twice: to turn the dip direction into an angle from the x axis, and to derive the
        /// output shapefile name.
        /// </summary>
        double xAxisAzim;
        /// <summary>
        /// The OK handler overwrites its text with the label box every time, even when the box is
        /// empty; it is passed on only when a label was entered.
        /// </summary>
        ArcSceneLib.FeatPars.Text3DPars text3DPars;

        double x;
        double y;
        double z;
        double dipDir;
        double dipDirRad;
        double dip;
        double dipRad;
        /// <summary>
        /// Result of AngleFromX; this, not dipDir, is what the geometry tool receives.
        /// </summary>
        double dipAngleFromX;
        /// <summary>
        /// Diameter as typed, in millimetres; it goes into the Diameter attribute, while diameter_m
        /// drives the geometry.
        /// </summary>
        double diameter_mm;
        double diameter_m;
        double length;
        /// <summary>
        /// Set only in okBtn_Click after all checks pass; CheckOutShp computes the same name into a
        /// local of its own.
        /// </summary>
        string shpFullName;

        #endregion

        public BoreholeUC(double xAxisAzimuth, ISpatialReference sR, ArcSceneLib.FeatPars.Text3DPars text3DPars)
        {
            xAxisAzim = xAxisAzimuth;
            this.sR = sR;
            this.text3DPars = text3DPars;

            InitializeComponent();
            // Must follow InitializeComponent, which creates the text boxes the handlers attach
            // to.
            TxbFocus();
        }

        private void outputBtn_Click(object sender, RoutedEventArgs e)
        {
            // Only records the chosen path; nothing is checked until OK is pressed.
            SaveFileDialog sfd = BrowseDialogs.SaveDialog("shp files (*.shp)|*.shp");
            if (sfd.ShowDialog() == DialogResult.OK)
                outputTxB.Text = sfd.FileName;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // A failed check ends the click here with no geometry built, though some fields may
            // already hold new values.
            if (!CheckInput())
                return;

            text3DPars.text = labelTxB.Text;

            dipDirRad = ArcSceneLib.Geometry.DegToRad(dipDir);
            dipRad = ArcSceneLib.Geometry.DegToRad(dip);
            // Needs dipDirRad, so the degree-to-radian conversion above must come first.
            dipAngleFromX = ArcSceneLib.Geometry.AngleFromX(dipDirRad, xAxisAzim);
            // Example: 150 mm gives 0.15 m.
            diameter_m = diameter_mm / 1000;
            // Same call as in CheckOutShp, so the name tested for an existing shapefile is the
            // name written.
            shpFullName = ArcSceneLib.Output.AzimToName(outputTxB.Text, xAxisAzim);
            CreateBorehole();
        }

        private void CreateBorehole()
        {
            ArcSceneLib.FeatPars.Text3DPars text3DLbl;
            // An empty label passes null so no text is placed; otherwise the settings whose text
            // was just set are used.
            if (labelTxB.Text != "")
                text3DLbl = text3DPars;
            else
                text3DLbl = null;

            IPoint location = ArcSceneLib.Geometry.ConstructPoint3D(x, y, z);
            ArcSceneLib.FeatPars.Attributes attributes = CreateAttributes();
            // location and attributes go by ref, so the tool may replace them; the current
            // ArcScene.Document is passed as the target.
            ArcSceneLib.Tools.InputToBorehole(ref location, dipAngleFromX, dipRad, diameter_m, length, text3DLbl, shpFullName, ref attributes, ArcScene.Document);
        }

        private ArcSceneLib.FeatPars.Attributes CreateAttributes()
        {
            // Names and values pair by position: X, Y, Z, Dip_Azim, Dip, Diameter in millimetres,
            // Length; dip values stay in degrees.
            System.Collections.Generic.List<string> fieldNames = new System.Collections.Generic.List<string>{ "X", "Y", "Z", "Dip_Azim", "Dip", "Diameter", "Length" };
            System.Collections.Generic.List<ESRI.ArcGIS.Geodatabase.esriFieldType> fieldTypes = new System.Collections.Generic.List<ESRI.ArcGIS.Geodatabase.esriFieldType>();
            System.Collections.Generic.List<object> values = new System.Collections.Generic.List<object> { x, y, z, dipDir, dip, diameter_mm, length };
            // The count 7 must equal the number of names and values; every field is a double.
            for (int i = 0; i < 7; ++i)
            {
                fieldTypes.Add(ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeDouble);
            }

            // Multipatch geometry with the spatial reference from the constructor.
            ArcSceneLib.FeatPars.Attributes attributes = new ArcSceneLib.FeatPars.Attributes(ref fieldNames, ref fieldTypes, ref values, esriGeometryType.esriGeometryMultiPatch, sR);
            return attributes;
        }

        /// <summary>
        /// Order is numbers, then output folder, then no existing shapefile; only the folder check
        /// shows a message, the others return false without one.
        /// </summary>
        private bool CheckInput()
        {
            bool isValid = CheckTxB();
            if (!isValid)
                return false;

            isValid = CheckOutputTxb();
            if (!isValid)
                return false;

            isValid = CheckOutShp();
            if (!isValid)
                return false;

            return true;
        }

        private bool CheckTxB()
        {
            // The empty-text test rejects blank boxes whatever StrToDouble makes of them; the
            // first bad box stops the rest, so later fields keep their previous values.
            bool isValidDouble = ArcSceneLib.Input.StrToDouble(xTxB.Text, out x) && xTxB.Text != "";
            if (!isValidDouble)
                return false;

            isValidDouble = ArcSceneLib.Input.StrToDouble(yTxB.Text, out y) && yTxB.Text != "";
            if (!isValidDouble)
                return false;

            isValidDouble = ArcSceneLib.Input.StrToDouble(zTxB.Text, out z) && zTxB.Text != "";
            if (!isValidDouble)
                return false;

            isValidDouble = ArcSceneLib.Input.StrToDouble(dipAzimTxB.Text, out dipDir) && dipAzimTxB.Text != "";
            if (!isValidDouble)
                return false;

            isValidDouble = ArcSceneLib.Input.StrToDouble(dipTxB.Text, out dip) && dipTxB.Text != "";
            if (!isValidDouble)
                return false;

            isValidDouble = ArcSceneLib.Input.StrToDouble(diameterTxB.Text, out diameter_mm) && diameterTxB.Text != "";
            if (!isValidDouble)
                return false;

            isValidDouble = ArcSceneLib.Input.StrToDouble(lengthTxB.Text, out length) && lengthTxB.Text != "";
            if (!isValidDouble)
                return false;

            return true;
        }

        private bool CheckOutShp()
        {
            // Returns false when a shapefile of this name already exists.
            string shpFullName = ArcSceneLib.Output.AzimToName(outputTxB.Text, xAxisAzim);
            if (ArcSceneLib.Output.ShpExists(shpFullName))
                return false;
            else
                return true;
        }

        private bool CheckOutputTxb()
        {
            try
            {
                // The box must be non-empty, checked before Path is called, and the directory Path
                // returns must exist.
                if (outputTxB.Text != "" && System.IO.Directory.Exists(ArcSceneLib.Input.Path(outputTxB.Text)))
                    return true;
                System.Windows.MessageBox.Show("Wrong outpu shp path!");
                return false;
            }
            catch
            {
                // Any exception from the path handling ends in the same message and false.
                System.Windows.MessageBox.Show("Wrong outpu shp path!");
                return false;
            }

        }

        /// <summary>
        /// Selecting all on focus lets a typed value replace the whole entry; the label box is
        /// included.
        /// </summary>
        private void TxbFocus()
        {
            xTxB.GotFocus += new RoutedEventHandler((object sender, RoutedEventArgs e) => { xTxB.SelectAll(); });
            yTxB.GotFocus += new RoutedEventHandler((object sender, RoutedEventArgs e) => { yTxB.SelectAll(); });
            zTxB.GotFocus += new RoutedEventHandler((object sender, RoutedEventArgs e) => { zTxB.SelectAll(); });
            dipAzimTxB.GotFocus += new RoutedEventHandler((object sender, RoutedEventArgs e) => { dipAzimTxB.SelectAll(); });
            dipTxB.GotFocus += new RoutedEventHandler((object sender, RoutedEventArgs e) => { dipTxB.SelectAll(); });
            diameterTxB.GotFocus += new RoutedEventHandler((object sender, RoutedEventArgs e) => { diameterTxB.SelectAll(); });
            lengthTxB.GotFocus += new RoutedEventHandler((object sender, RoutedEventArgs e) => { lengthTxB.SelectAll(); });
            labelTxB.GotFocus += new RoutedEventHandler((object sender, RoutedEventArgs e) => { labelTxB.SelectAll(); });
        }
    }
}
