/*
 * Collects the inputs for building ellipsoids along boreholes in ArcScene. The user picks an
 * ellipsoid table and a borehole table, and their field names fill the combo boxes, with likely
 * fields preselected. The user then picks an output shapefile. Checkbox handlers switch between
 * two sets of borehole-orientation fields and turn the label field on or off. On OK, the inputs
 * are validated, field-name sets are built from the combo box text, both tables are checked, and
 * ArcSceneLib.Tools.InputToEllAlBor does the work.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ESRI.ArcGIS.Catalog;
using ArcSceneLib;
using static ArcSceneLib.FeatPars;
using System.IO;

namespace Geo3DVisualization
{
    /// <summary>
    /// Interaction logic for EllAlBorUC.xaml
    /// </summary>
    public partial class EllAlBorUC : UserControl
    {
        /// <summary>
        /// Spatial reference handed unchanged to the tool on OK.
        /// </summary>
        private ESRI.ArcGIS.Geometry.ISpatialReference sR;
        /// <summary>
        /// Azimuth used both to form the output shapefile name through Output.AzimToName and as a
        /// tool argument.
        /// </summary>
        private double xAxisAzim;
        /// <summary>
        /// Text parameters passed to the tool only while labelling is enabled; otherwise null is
        /// passed.
        /// </summary>
        private Text3DPars text3DPars;

        public EllAlBorUC(double xAxisAzimuth, ESRI.ArcGIS.Geometry.ISpatialReference sR, Text3DPars text3DPars)
        {
            this.xAxisAzim = xAxisAzimuth;
            this.sR = sR;
            this.text3DPars = text3DPars;
            InitializeComponent();
            // Done after InitializeComponent, because the checkbox exists only once the XAML has
            // been loaded.
            labelChB.IsChecked = true;
        }

        private void inputEllBtn_Click(object sender, RoutedEventArgs e)
        {
            // GetPath returns "" when the dialog is cancelled, and then the table chosen before
            // stays with its combo boxes.
            string path = BrowseDialogs.ESRIGxDialog.GetPath(
                "Input Ellipsoids xls Table", new GxFilterTablesClass());
            if (path == "") return;
            this.inputEllTxb.Text = path;
            // The path is read back from the text box, so the fields always match the table that
            // is shown.
            var f = GetXlsFields(this.inputEllTxb.Text);
            if (f == null) return;
            FillEllComboBoxes(f);

            // Proposes a default output of out.shp in the folder obtained by applying Input.Path
            // twice to the ellipsoid table path; it overwrites any output path entered earlier.
            this.outputTxB.Text = Input.Path(Input.Path(this.inputEllTxb.Text)) + "\\out.shp";
        }

        private void inputBorBtn_Click(object sender, RoutedEventArgs e)
        {
            string path = BrowseDialogs.ESRIGxDialog.GetPath(
                "Input Boreholes xls Table", new GxFilterTablesClass());
            if (path == "") return;
            this.inputBorTxb.Text = path;
            var f = GetXlsFields(this.inputBorTxb.Text);
            if (f == null) return;

            FillBorComboBoxes(f);
        }

        //Checkboxes
        private void labelChB_Checked(object sender, RoutedEventArgs e)
        {
            // labelCmB.IsEnabled is the state that okBtn_Click, EllFieldNames and CheckComboBoxes
            // read to decide whether labels are used.
            this.labelLbl.IsEnabled = true;
            this.labelCmB.IsEnabled = true;
        }

        private void labelChB_Unchecked(object sender, RoutedEventArgs e)
        {
            this.labelLbl.IsEnabled = false;
            this.labelCmB.IsEnabled = false;
        }


        private void inclinChB_Checked(object sender, RoutedEventArgs e)
        {
            // Inclinometry mode takes dip direction, inclination and base depth from the borehole
            // table and disables the straight-hole fields. CheckComboBoxes then requires only the
            // enabled set.
            this.iiParametersLbl.IsEnabled = true;
            this.dipAzimInclLbl.IsEnabled = true;
            this.dipAzimInclCmB.IsEnabled = true;
            this.inclinationLbl.IsEnabled = true;
            this.inclinCmB.IsEnabled = true;
            this.baseLbl.IsEnabled = true;
            this.baseCmB.IsEnabled = true;

            this.dipAzimBorLbl.IsEnabled = false;
            this.dipAzimBorCmB.IsEnabled = false;
            this.dipBorLbl.IsEnabled = false;
            this.dipBorCmB.IsEnabled = false;
            this.lengthLbl.IsEnabled = false;
            this.lengthCmB.IsEnabled = false;
        }

        private void inclinChB_Unchecked(object sender, RoutedEventArgs e)
        {
            this.iiParametersLbl.IsEnabled = false;
            this.dipAzimInclLbl.IsEnabled = false;
            this.dipAzimInclCmB.IsEnabled = false;
            this.inclinationLbl.IsEnabled = false;
            this.inclinCmB.IsEnabled = false;
            this.baseLbl.IsEnabled = false;
            this.baseCmB.IsEnabled = false;

            // The reverse of inclinChB_Checked: the dip direction, dip and length fields become
            // the required set.
            this.dipAzimBorLbl.IsEnabled = true;
            this.dipAzimBorCmB.IsEnabled = true;
            this.dipBorLbl.IsEnabled = true;
            this.dipBorCmB.IsEnabled = true;
            this.lengthLbl.IsEnabled = true;
            this.lengthCmB.IsEnabled = true;
        }

        private void outputBtn_Click(object sender, RoutedEventArgs e)
        {
            var browse = BrowseDialogs.SaveDialog("shp files (*.shp)|*.shp");
            if(browse.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                this.outputTxB.Text = browse.FileName;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // CheckInput shows its own message on failure, so the click just ends here.
            bool working = CheckInput();
            if (!working) return;

            Text3DPars text3DPars;
            if (labelCmB.IsEnabled)
                text3DPars = this.text3DPars;
            else
                text3DPars = null;

            var ellFieldNames = EllFieldNames();
            var borFieldNames = BorFieldNames();

            var ellTable = Input.XlsTable(this.inputEllTxb.Text);
            var borTable = Input.XlsTable(this.inputBorTxb.Text);

            // Both calls take ref arguments, so they may replace the table or the field names used
            // below. With &=, the borehole check still runs when the ellipsoid check has failed.
            working = Input.Check.CheckTable(ref ellTable, ref ellFieldNames);
            working &= Input.Check.CheckTable(ref borTable, ref borFieldNames);
            if (!working) return;

            // The name is built from the same path and azimuth that CheckOutShp used, so the
            // output that is created is the one checked for existence.
            var outputAzim = Output.AzimToName(this.outputTxB.Text, xAxisAzim);
            ArcSceneLib.Tools.InputToEllAlBor(
                ref borTable, ref ellTable, ref borFieldNames, ref ellFieldNames,
                (bool)inclinChB.IsChecked, outputAzim, this.sR, xAxisAzim, text3DPars, ArcScene.Document);
        }

        //Functions that serve buttons
        private ESRI.ArcGIS.Geodatabase.IFields GetXlsFields(string fullName)
        {
            // Returning null for an empty path lets callers skip filling the combo boxes.
            if (fullName == "")
                return null;
            return Input.XlsTable(fullName).Fields;
        }

        //Functions that fill combo boxes with fields and set some value from candidates
        //(if possible).
        private void FillEllComboBoxes(ESRI.ArcGIS.Geodatabase.IFields f)
        {
            ClearEllComboBoxes();
            // i holds the field count and j indexes the fields, so every combo box lists every
            // field in table order.
            for (int i = f.FieldCount, j = 0; j < i; j++)
            {
                borIdEllCmB.Items.Add(f.get_Field(j).Name);
                distanceCmB.Items.Add(f.get_Field(j).Name);
                dipAzimEllCmB.Items.Add(f.get_Field(j).Name);
                dipEllCmB.Items.Add(f.get_Field(j).Name);
                aCmB.Items.Add(f.get_Field(j).Name);
                bCmB.Items.Add(f.get_Field(j).Name);
                cCmB.Items.Add(f.get_Field(j).Name);
                labelCmB.Items.Add(f.get_Field(j).Name);
            }
            // Preselection runs after filling because SelectedValue can only match an item that is
            // already listed.
            SetEllCmbValue(ref f);
        }

        private void FillBorComboBoxes(ESRI.ArcGIS.Geodatabase.IFields f)
        {
            ClearBorComboBoxes();
            for (int i = f.FieldCount, j = 0; j < i; j++)
            {
                borIdBorCmB.Items.Add(f.get_Field(j).Name);
                xCmB.Items.Add(f.get_Field(j).Name);
                yCmB.Items.Add(f.get_Field(j).Name);
                zCmB.Items.Add(f.get_Field(j).Name);
                dipAzimBorCmB.Items.Add(f.get_Field(j).Name);
                dipBorCmB.Items.Add(f.get_Field(j).Name);
                lengthCmB.Items.Add(f.get_Field(j).Name);
                dipAzimInclCmB.Items.Add(f.get_Field(j).Name);
                inclinCmB.Items.Add(f.get_Field(j).Name);
                baseCmB.Items.Add(f.get_Field(j).Name);
            }
            SetBorCmbValue(ref f);
        }

        private void ClearEllComboBoxes()
        {
            borIdEllCmB.Items.Clear();
            distanceCmB.Items.Clear();
            dipAzimEllCmB.Items.Clear();
            dipEllCmB.Items.Clear();
            aCmB.Items.Clear();
            bCmB.Items.Clear();
            cCmB.Items.Clear();
            labelCmB.Items.Clear();
        }

        private void ClearBorComboBoxes()
        {
            borIdBorCmB.Items.Clear();
            xCmB.Items.Clear();
            yCmB.Items.Clear();
            zCmB.Items.Clear();
            dipAzimBorCmB.Items.Clear();
            dipBorCmB.Items.Clear();
            lengthCmB.Items.Clear();
            dipAzimInclCmB.Items.Clear();
            inclinCmB.Items.Clear();
            baseCmB.Items.Clear();
        }

        private void SetEllCmbValue(ref ESRI.ArcGIS.Geodatabase.IFields f)
        {
            // Gui.FindFN searches the fields for a candidate name, and its result becomes the
            // selected value.
            borIdEllCmB.SelectedValue = Gui.FindFN(Gui.boreholeIdFN(), ref f);
            distanceCmB.SelectedValue = Gui.FindFN(Gui.distanceFN(), ref f);
            dipAzimEllCmB.SelectedValue = Gui.FindFN(Gui.dipDirFN(), ref f);
            dipEllCmB.SelectedValue = Gui.FindFN(Gui.dipFN(), ref f);
            aCmB.SelectedValue = Gui.FindFN(Gui.aFN(), ref f);
            bCmB.SelectedValue = Gui.FindFN(Gui.bFN(), ref f);
            cCmB.SelectedValue = Gui.FindFN(Gui.cFN(), ref f);
            labelCmB.SelectedValue = Gui.FindFN(Gui.labelFN(), ref f);
        }

        private void SetBorCmbValue(ref ESRI.ArcGIS.Geodatabase.IFields f)
        {
            borIdBorCmB.SelectedValue = Gui.FindFN(Gui.boreholeIdFN(), ref f);
            xCmB.SelectedValue = Gui.FindFN(Gui.xFN(), ref f);
            yCmB.SelectedValue = Gui.FindFN(Gui.yFN(), ref f);
            zCmB.SelectedValue = Gui.FindFN(Gui.zFN(), ref f);
            dipAzimBorCmB.SelectedValue = Gui.FindFN(Gui.dipDirFN(), ref f);
            dipBorCmB.SelectedValue = Gui.FindFN(Gui.dipFN(), ref f);
            lengthCmB.SelectedValue = Gui.FindFN(Gui.lengthFN(), ref f);
            // The dip direction and dip candidates also preselect the inclinometry combo boxes, so
            // both modes start with a guess.
            dipAzimInclCmB.SelectedValue = Gui.FindFN(Gui.dipDirFN(), ref f);
            inclinCmB.SelectedValue = Gui.FindFN(Gui.dipFN(), ref f);
            baseCmB.SelectedValue = Gui.FindFN(Gui.baseDepthFN(), ref f);
        }

        private Input.FieldNames EllFieldNames()
        {
            Input.FieldNames fieldNames = new Input.FieldNames();
            fieldNames.boreholeId = this.borIdEllCmB.Text;
            fieldNames.distance = this.distanceCmB.Text;
            fieldNames.dipDir = this.dipAzimEllCmB.Text;
            fieldNames.dip = this.dipEllCmB.Text;
            fieldNames.a = this.aCmB.Text;
            fieldNames.b = this.bCmB.Text;
            fieldNames.c = this.cCmB.Text;
            // When labelling is off, label keeps its default from the FieldNames constructor.
            if (labelCmB.IsEnabled)
                fieldNames.label = this.labelCmB.Text;
            return fieldNames;
        }

        private Input.FieldNames BorFieldNames()
        {
            Input.FieldNames fieldNames = new Input.FieldNames();
            fieldNames.boreholeId = this.borIdBorCmB.Text;
            fieldNames.x = this.xCmB.Text;
            fieldNames.y = this.yCmB.Text;
            fieldNames.z = this.zCmB.Text;
            // This follows the checkbox itself, not the enabled state of the boxes. For example,
            // while inclinChB is checked, length is not set and baseDepth is taken from baseCmB.
            if (!(bool)this.inclinChB.IsChecked)
            {
                fieldNames.dipDir = this.dipAzimBorCmB.Text;
                fieldNames.dip = this.dipBorCmB.Text;
                fieldNames.length = this.lengthCmB.Text;
            }
            else
            {
                fieldNames.dipDir = this.dipAzimInclCmB.Text;
                fieldNames.dip = this.inclinCmB.Text;
                fieldNames.baseDepth = this.baseCmB.Text;
            }
            return fieldNames;
        }

        private bool CheckInput()
        {
            // The checks run in order and stop at the first failure, so at most one message
            // appears. The output path is checked before CheckOutShp builds a name from it.
            bool result;

            result = CheckInputTxb();
            if (!result) return false;

            result = CheckComboBoxes();
            if (!result) return false;

            result = CheckOutputTxb();
            if (!result) return false;

            result = CheckOutShp();
            if (!result) return false;

            return true;
        }

        private bool CheckInputTxb()
        {
            if (this.inputEllTxb.Text != "" && this.inputBorTxb.Text != "")
                return true;
            else
            {
                MessageBox.Show("Both xls tables must be chosen!");
                return false;
            }
        }

        private bool CheckOutShp()
        {
            // Passes only when no shapefile exists yet at the azimuth-based name; in that case no
            // message is shown.
            if (!Output.ShpExists(Output.AzimToName(this.outputTxB.Text, xAxisAzim)))
                return true;
            else
                return false;
        }

        private bool CheckOutputTxb()
        {
            // The catch turns any exception from deriving or testing the output directory into the
            // same message as an empty path.
            try
            {
                if (this.outputTxB.Text != "" && Directory.Exists(Input.Path(this.outputTxB.Text)))
                    return true;
                else
                {
                    MessageBox.Show("Wrong outpu shp path!");
                    return false;
                }
            }
            catch
            {
                MessageBox.Show("Wrong outpu shp path!");
                return false;
            }
        }

        private bool CheckComboBoxes()
        {
            bool result = true;

            // Text, not SelectedValue, is tested, so a box counts as set when it shows any text.
            // The else-if chain stops at the first empty box. Boxes gated on IsEnabled are
            // required only in the active mode; for example, with inclinChB checked, an empty
            // lengthCmB passes.
            if (borIdEllCmB.Text == "") result = false;
            else if (distanceCmB.Text == "") result = false;
            else if (dipAzimEllCmB.Text == "") result = false;
            else if (dipEllCmB.Text == "") result = false;
            else if (aCmB.Text == "") result = false;
            else if (bCmB.Text == "") result = false;
            else if (cCmB.Text == "") result = false;
            else if (labelCmB.Text == "" && labelCmB.IsEnabled) result = false;
            else if (borIdBorCmB.Text == "") result = false;
            else if (xCmB.Text == "") result = false;
            else if (yCmB.Text == "") result = false;
            else if (zCmB.Text == "") result = false;
            else if (dipAzimBorCmB.Text == "" && dipAzimBorCmB.IsEnabled) result = false;
            else if (dipBorCmB.Text == "" && dipBorCmB.IsEnabled) result = false;
            else if (lengthCmB.Text == "" && lengthCmB.IsEnabled) result = false;
            else if (dipAzimInclCmB.Text == "" && dipAzimInclCmB.IsEnabled) result = false;
            else if (inclinCmB.Text == "" && inclinCmB.IsEnabled) result = false;
            else if (baseCmB.Text == "" && baseCmB.IsEnabled) result = false;
            
            if (result == true)
                return true;
            else
            {
                MessageBox.Show("All combo boxes must be set to any value!");
                return false;
            }
        }
    }
}
