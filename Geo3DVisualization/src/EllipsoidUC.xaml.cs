/*
 * WPF user control that reads a centre point, dip direction, dip, values a, b and c, a label and
 * an output shapefile path, then passes them to ArcSceneLib.Tools.InputToEllipsoid to build a
 * multipatch feature in the ArcScene document. The constructor keeps the x-axis azimuth, spatial
 * reference and 3D text settings. On OK, validation parses the boxes into the fields and sets the
 * shapefile name; only after both succeed are the angles converted and the ellipsoid created, so
 * CreateEllipsoid depends on fields filled by ValidateInput.
 */
using ESRI.ArcGIS.Geometry;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace Geo3DVisualization
{
    public partial class EllipsoidUC : System.Windows.Controls.UserControl
    {
        #region Variables

        ISpatialReference sR;

        /// <summary>
        /// Used for the angle from the x axis and for the shapefile name.
        /// </summary>
        double xAxisAzim;
        /// <summary>
        /// Its text is overwritten from the label box on each OK; it is passed on only when a label
        /// was entered.
        /// </summary>
        ArcSceneLib.FeatPars.Text3DPars text3DPars;

        double x;
        double y;
        double z;
        double dipDir;
        double dipDirRad;
        double dip;
        double dipRad;
        double dipAngleFromX;
        double a;
        double b;
        double c;
        /// <summary>
        /// Set by ValidateOutShp, even when that check then fails; CreateEllipsoid reads it.
        /// </summary>
        string shpFullName;

        #endregion

        public EllipsoidUC(double xAxisAzimuth, ISpatialReference sR, ArcSceneLib.FeatPars.Text3DPars text3DPars)
        {
            xAxisAzim = xAxisAzimuth;
            this.sR = sR;
            this.text3DPars = text3DPars;

            InitializeComponent();
            // Must follow InitializeComponent, which creates the text boxes.
            TxbFocus();
        }

        private void outputBtn_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog sfd = BrowseDialogs.SaveDialog("shp files (*.shp)|*.shp");
            if (sfd.ShowDialog() == DialogResult.OK)
                outputTxB.Text = sfd.FileName;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // A failure returns without a message; some fields may already hold new values.
            if (!ValidateInput())
                return;

            text3DPars.text = labelTxB.Text;

            dipDirRad = ArcSceneLib.Geometry.DegToRad(dipDir);
            dipRad = ArcSceneLib.Geometry.DegToRad(dip);
            // Needs dipDirRad from the line above, so the order matters.
            dipAngleFromX = ArcSceneLib.Geometry.AngleFromX(dipDirRad, xAxisAzim);

            CreateEllipsoid();
        }

        private bool ValidateInput()
        {
            // Parsing comes first, then the shapefile name is derived and tested.
            bool isValid = ValidateTxB();
            if (!isValid)
                return false;

            isValid = ValidateOutShp();
            if (!isValid)
                return false; 

            return true;
        }

        private bool ValidateTxB()
        {
            // Each box must be non-empty and parse as a number; the first failure stops the rest,
            // leaving later fields unchanged.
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

            // a, b and c are kept as typed and reach InputToEllipsoid and the attributes
            // unchanged.
            isValidDouble = ArcSceneLib.Input.StrToDouble(aTxB.Text, out a) && aTxB.Text != "";
            if (!isValidDouble)
                return false;

            isValidDouble = ArcSceneLib.Input.StrToDouble(bTxB.Text, out b) && bTxB.Text != "";
            if (!isValidDouble)
                return false;

            isValidDouble = ArcSceneLib.Input.StrToDouble(cTxB.Text, out c) && cTxB.Text != "";
            if (!isValidDouble)
                return false;

            return true;
        }

        private bool ValidateOutShp()
        {
            // Writes the field, not a local, so the name tested here is the one CreateEllipsoid
            // passes on.
            shpFullName = ArcSceneLib.Output.AzimToName(outputTxB.Text, xAxisAzim);
            // An existing shapefile of this name fails validation.
            if (ArcSceneLib.Output.ShpExists(shpFullName))
                return false;

            return true;
        }

        private void CreateEllipsoid()
        {
            ArcSceneLib.FeatPars.Text3DPars text3DLbl;
            // An empty label passes null so no text is placed.
            if (labelTxB.Text != "")
                text3DLbl = text3DPars;
            else
                text3DLbl = null;

            IPoint location = ArcSceneLib.Geometry.ConstructPoint3D(x, y, z);
            ArcSceneLib.FeatPars.Attributes attributes = CreateAttributes();
            // location and attributes go by ref; the tool receives the point from x, y, z, the
            // radian angles from okBtn_Click and a, b, c.
            ArcSceneLib.Tools.InputToEllipsoid(ref location, dipAngleFromX, dipRad, a, b, c, text3DLbl, shpFullName, ref attributes, ArcScene.Document);
        }

        private ArcSceneLib.FeatPars.Attributes CreateAttributes()
        {
            // Names pair with values by position; dip direction and dip are stored in degrees as
            // typed.
            System.Collections.Generic.List<string> fieldNames = new System.Collections.Generic.List<string> { "X", "Y", "Z", "Dip_Azim", "Dip", "a", "b", "c" };
            System.Collections.Generic.List<ESRI.ArcGIS.Geodatabase.esriFieldType> fieldTypes = new System.Collections.Generic.List<ESRI.ArcGIS.Geodatabase.esriFieldType>();
            System.Collections.Generic.List<object> values = new System.Collections.Generic.List<object> { x, y, z, dipDir, dip, a, b, c };
            // The count 8 must match the eight names and values; every field is a double.
            for (int i = 0; i < 8; ++i)
            {
                fieldTypes.Add(ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeDouble);
            }

            // Multipatch geometry with the spatial reference from the constructor.
            ArcSceneLib.FeatPars.Attributes attributes = new ArcSceneLib.FeatPars.Attributes(ref fieldNames, ref fieldTypes, ref values, esriGeometryType.esriGeometryMultiPatch, sR);
            return attributes;
        }

        /// <summary>
        /// Selecting all on focus lets a typed value replace the whole entry.
        /// </summary>
        private void TxbFocus()
        {
            xTxB.GotFocus += new RoutedEventHandler((object sender, RoutedEventArgs e) => { xTxB.SelectAll(); });
            yTxB.GotFocus += new RoutedEventHandler((object sender, RoutedEventArgs e) => { yTxB.SelectAll(); });
            zTxB.GotFocus += new RoutedEventHandler((object sender, RoutedEventArgs e) => { zTxB.SelectAll(); });
            dipAzimTxB.GotFocus += new RoutedEventHandler((object sender, RoutedEventArgs e) => { dipAzimTxB.SelectAll(); });
            dipTxB.GotFocus += new RoutedEventHandler((object sender, RoutedEventArgs e) => { dipTxB.SelectAll(); });
            aTxB.GotFocus += new RoutedEventHandler((object sender, RoutedEventArgs e) => { aTxB.SelectAll(); });
            bTxB.GotFocus += new RoutedEventHandler((object sender, RoutedEventArgs e) => { bTxB.SelectAll(); });
            cTxB.GotFocus += new RoutedEventHandler((object sender, RoutedEventArgs e) => { cTxB.SelectAll(); });
            labelTxB.GotFocus += new RoutedEventHandler((object sender, RoutedEventArgs e) => { labelTxB.SelectAll(); });
        }
    }
}
