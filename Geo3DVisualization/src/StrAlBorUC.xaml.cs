/*
 * Collects two Excel tables, one of structures and one of boreholes, and an output shapefile path,
 * then hands them to ArcSceneLib.Tools.InputToStrAlBor with the stored azimuth, spatial reference
 * and label settings. Each browse button loads the table's field names into its group of combo
 * boxes and preselects likely matches. The inclination check box swaps which borehole combos are
 * enabled, and that enabled state later decides which combos are validated and which field names
 * are sent. OK runs the checks in order, builds the two FieldNames sets, reads both tables, lets
 * the library check them, and only then writes into ArcScene.Document.
 */
using ArcSceneLib;
using ESRI.ArcGIS.ArcScene;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System.Windows;
using System.Windows.Controls;

namespace Geo3DVisualization
{
    /// <summary>
    /// Interaction logic for StrAlBorUC.xaml
    /// </summary>
    public partial class StrAlBorUC : System.Windows.Controls.UserControl
    {
        ISpatialReference sR;
        double xAxisAzim;
        /// <summary>
        /// Label style passed through to the tool; it is used only while the label combo is
        /// enabled, otherwise null is passed instead.
        /// </summary>
        ArcSceneLib.FeatPars.Text3DPars text3DPars;

        public StrAlBorUC(double xAxisAzimuth, ISpatialReference sR, ArcSceneLib.FeatPars.Text3DPars text3DPars)
        {
            this.xAxisAzim = xAxisAzimuth;
            this.sR = sR;
            this.text3DPars = text3DPars;
            this.InitializeComponent();
            // Starts with labelling switched on, so the label combo counts as enabled unless the
            // user clears the box.
            this.labelChB.IsChecked = true;


        }

        private void inputStrBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string path = BrowseDialogs.ESRIGxDialog.GetPath("Input Structures xls Table", new GxFilterTablesClass());
            // A cancelled dialog yields an empty path; returning here leaves the previous path and
            // combo contents as they were.
            if (path == "") return;
            inputStrTxb.Text = path;
            IFields f = GetXlsFields(inputStrTxb.Text);
            if (f == null) return;
            FillStrComboBoxes(f);
            // The default output is built by applying Input.Path twice to the table path and
            // appending out.shp; only the structures browse sets this default.
            outputTxB.Text = ArcSceneLib.Input.Path(ArcSceneLib.Input.Path(inputStrTxb.Text)) + "\\out.shp";
        }

        private void inputBorBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string path = BrowseDialogs.ESRIGxDialog.GetPath("Input Boreholes xls Table", new GxFilterTablesClass());
            // Same cancel rule as for the structures table; the borehole browse does not touch the
            // output path.
            if (path == "") return;
            inputBorTxb.Text = path;
            IFields f = GetXlsFields(inputBorTxb.Text);
            if (f == null) return;
            FillBorComboBoxes(f);
        }

        private void labelChB_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.labelLbl.IsEnabled = true;
            this.labelCmB.IsEnabled = true;
        }

        private void labelChB_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.labelLbl.IsEnabled = false;
            this.labelCmB.IsEnabled = false;
        }

        /// <summary>
        /// Inclination mode enables the dip-azimuth, inclination and base-depth combos and disables
        /// the dip, dip-azimuth and length combos; CheckComboBoxes reads these IsEnabled flags to
        /// decide which combos must be filled.
        /// </summary>
        private void inclinChB_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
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

        /// <summary>
        /// Exact mirror of the Checked handler, so the two borehole field sets are never enabled
        /// together.
        /// </summary>
        private void inclinChB_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.iiParametersLbl.IsEnabled = false;
            this.dipAzimInclLbl.IsEnabled = false;
            this.dipAzimInclCmB.IsEnabled = false;
            this.inclinationLbl.IsEnabled = false;
            this.inclinCmB.IsEnabled = false;
            this.baseLbl.IsEnabled = false;
            this.baseCmB.IsEnabled = false;
            this.dipAzimBorLbl.IsEnabled = true;
            this.dipAzimBorCmB.IsEnabled = true;
            this.dipBorLbl.IsEnabled = true;
            this.dipBorCmB.IsEnabled = true;
            this.lengthLbl.IsEnabled = true;
            this.lengthCmB.IsEnabled = true;
        }

        private void outputBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A Windows Forms save dialog is used, so its result is compared with
            // System.Windows.Forms.DialogResult rather than a WPF bool.
            System.Windows.Forms.SaveFileDialog saveFileDialog = BrowseDialogs.SaveDialog("shp files (*.shp)|*.shp");
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                outputTxB.Text = saveFileDialog.FileName;
        }

        private void okBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Nothing is read from the tables until the form-level checks pass, including the
            // check that the output shapefile does not already exist.
            bool check = CheckInput();
            if (!check) return;
            ArcSceneLib.FeatPars.Text3DPars labelPars;
            // The label combo's enabled state stands for the label check box, matching how
            // StrFieldNames decides whether to set a label field.
            if (labelCmB.IsEnabled)
                labelPars = text3DPars;
            else labelPars = null;
            ArcSceneLib.Input.FieldNames strNames = StrFieldNames();
            ArcSceneLib.Input.FieldNames borNames = BorFieldNames();
            ITable strTable = ArcSceneLib.Input.XlsTable(inputStrTxb.Text);
            ITable borTable = ArcSceneLib.Input.XlsTable(inputBorTxb.Text);
            // Both tables and name sets go by ref, so CheckTable may replace them; with && the
            // borehole table is checked only if the structures table passes.
            check = ArcSceneLib.Input.Check.CheckTable(ref strTable, ref strNames) && ArcSceneLib.Input.Check.CheckTable(ref borTable, ref borNames);
            if (!check) return;
            // The same AzimToName call is used in CheckOutShp, so the file checked for existence
            // is the one written here.
            string output = ArcSceneLib.Output.AzimToName(outputTxB.Text, xAxisAzim);

            // The spin box is in millimetres and the limit is passed on in table units, so a value
            // of 25 mm becomes 0.025; a cleared box reads as 0, Minimum keeps it from going
            // negative.
            double limit = thicknessLimitUpDown.Value.GetValueOrDefault() / 1000;

            ArcSceneLib.Tools.InputToStrAlBor(ref borTable, ref strTable, ref borNames, ref strNames, limit, (bool)inclinChB.IsChecked, output, sR, xAxisAzim, labelPars, ArcScene.Document);

        }

        /// <summary>
        /// Returns null for an empty name, which the callers treat as nothing to fill; otherwise
        /// the workbook is opened only to read its field list.
        /// </summary>
        private IFields GetXlsFields(string fullName)
        {
            if (fullName == "") return null;
            ITable xlsTable = ArcSceneLib.Input.XlsTable(fullName);
            return xlsTable.Fields;
        }

        private void FillStrComboBoxes(IFields f)
        {
            // Clearing first keeps a reloaded table from appending its names after the previous
            // table's names.
            ClearStrComboBoxes();
            int count = f.FieldCount;
            for (int i = 0; i < count; i++)
            {
                this.borIdStrCmB.Items.Add(f.get_Field(i).Name);
                this.distanceCmB.Items.Add(f.get_Field(i).Name);
                this.dipAzimStrCmB.Items.Add(f.get_Field(i).Name);
                this.dipStrCmB.Items.Add(f.get_Field(i).Name);
                this.widthCmB.Items.Add(f.get_Field(i).Name);
                this.heightCmB.Items.Add(f.get_Field(i).Name);
                this.thicknessCmB.Items.Add(f.get_Field(i).Name);
                this.shapeCmB.Items.Add(f.get_Field(i).Name);
                this.labelCmB.Items.Add(f.get_Field(i).Name);
            }
            // Preselection runs after the items are added, since each combo can only select a name
            // already in its list.
            SetStrCmbValue(ref f);
        }

        private void FillBorComboBoxes(IFields f)
        {
            // Same clear-then-fill pattern as the structures group, over the ten borehole combos.
            ClearBorComboBoxes();
            int count = f.FieldCount;
            for (int i = 0; i < count; i++)
            {
                this.borIdBorCmB.Items.Add(f.get_Field(i).Name);
                this.xCmB.Items.Add(f.get_Field(i).Name);
                this.yCmB.Items.Add(f.get_Field(i).Name);
                this.zCmB.Items.Add(f.get_Field(i).Name);
                this.dipAzimBorCmB.Items.Add(f.get_Field(i).Name);
                this.dipBorCmB.Items.Add(f.get_Field(i).Name);
                this.lengthCmB.Items.Add(f.get_Field(i).Name);
                this.dipAzimInclCmB.Items.Add(f.get_Field(i).Name);
                this.inclinCmB.Items.Add(f.get_Field(i).Name);
                this.baseCmB.Items.Add(f.get_Field(i).Name);
            }
            SetBorCmbValue(ref f);
        }

        private void ClearStrComboBoxes()
        {
            this.borIdStrCmB.Items.Clear();
            this.distanceCmB.Items.Clear();
            this.dipAzimStrCmB.Items.Clear();
            this.dipStrCmB.Items.Clear();
            this.widthCmB.Items.Clear();
            this.heightCmB.Items.Clear();
            this.thicknessCmB.Items.Clear();
            this.shapeCmB.Items.Clear();
            this.labelCmB.Items.Clear();
        }

        private void ClearBorComboBoxes()
        {
            this.borIdBorCmB.Items.Clear();
            this.xCmB.Items.Clear();
            this.yCmB.Items.Clear();
            this.zCmB.Items.Clear();
            this.dipAzimBorCmB.Items.Clear();
            this.dipBorCmB.Items.Clear();
            this.lengthCmB.Items.Clear();
            this.dipAzimInclCmB.Items.Clear();
            this.inclinCmB.Items.Clear();
            this.baseCmB.Items.Clear();

        }

        /// <summary>
        /// Each combo is set to whatever Gui.FindFN returns when matching the role's default name
        /// against the loaded fields.
        /// </summary>
        private void SetStrCmbValue(ref IFields f)
        {
            this.borIdStrCmB.SelectedValue = Gui.FindFN(Gui.boreholeIdFN(), ref f);
            this.distanceCmB.SelectedValue = Gui.FindFN(Gui.distanceFN(), ref f);
            this.dipAzimStrCmB.SelectedValue = Gui.FindFN(Gui.dipDirFN(), ref f);
            this.dipStrCmB.SelectedValue = Gui.FindFN(Gui.dipFN(), ref f);
            this.widthCmB.SelectedValue = Gui.FindFN(Gui.widthFN(), ref f);
            this.heightCmB.SelectedValue = Gui.FindFN(Gui.heightFN(), ref f);
            this.thicknessCmB.SelectedValue = Gui.FindFN(Gui.thicknessFN(), ref f);
            this.shapeCmB.SelectedValue = Gui.FindFN(Gui.shapeFN(), ref f);
            this.labelCmB.SelectedValue = Gui.FindFN(Gui.labelFN(), ref f);


        }

        private void SetBorCmbValue(ref IFields f)
        {
            this.borIdBorCmB.SelectedValue = Gui.FindFN(Gui.boreholeIdFN(), ref f);
            this.xCmB.SelectedValue = Gui.FindFN(Gui.xFN(), ref f);
            this.yCmB.SelectedValue = Gui.FindFN(Gui.yFN(), ref f);
            this.zCmB.SelectedValue = Gui.FindFN(Gui.zFN(), ref f);
            this.dipAzimBorCmB.SelectedValue = Gui.FindFN(Gui.dipDirFN(), ref f);
            this.dipBorCmB.SelectedValue = Gui.FindFN(Gui.dipFN(), ref f);
            this.lengthCmB.SelectedValue = Gui.FindFN(Gui.lengthFN(), ref f);
            // The inclination combos reuse the dip-direction and dip defaults, so both borehole
            // field sets start with the same preselected columns.
            this.dipAzimInclCmB.SelectedValue = Gui.FindFN(Gui.dipDirFN(), ref f);
            this.inclinCmB.SelectedValue = Gui.FindFN(Gui.dipFN(), ref f);
            this.baseCmB.SelectedValue = Gui.FindFN(Gui.baseDepthFN(), ref f);



        }

        /// <summary>
        /// Names are taken from each combo's Text; the label name is left at its default when
        /// labelling is off.
        /// </summary>
        private ArcSceneLib.Input.FieldNames StrFieldNames()
        {
            ArcSceneLib.Input.FieldNames names = new ArcSceneLib.Input.FieldNames();
            names.boreholeId = this.borIdStrCmB.Text;
            names.distance = this.distanceCmB.Text;
            names.dipDir = this.dipAzimStrCmB.Text;
            names.dip = this.dipStrCmB.Text;
            names.width = this.widthCmB.Text;
            names.height = this.heightCmB.Text;
            names.thickness = this.thicknessCmB.Text;
            names.shape = this.shapeCmB.Text;
            if (this.labelCmB.IsEnabled)
                names.label = this.labelCmB.Text;
            return names;
        }

        /// <summary>
        /// IsChecked picks the field set: length in the dip mode, base depth in the inclination
        /// mode, never both.
        /// </summary>
        private ArcSceneLib.Input.FieldNames BorFieldNames()
        {
            ArcSceneLib.Input.FieldNames names = new ArcSceneLib.Input.FieldNames();
            names.boreholeId = this.borIdBorCmB.Text;
            names.x = this.xCmB.Text;
            names.y = this.yCmB.Text;
            names.z = this.zCmB.Text;
            if (!(bool)inclinChB.IsChecked)
            {
                names.dipDir = this.dipAzimBorCmB.Text;
                names.dip = this.dipBorCmB.Text;
                names.length = this.lengthCmB.Text;
            }
            else
            {
                names.dipDir = this.dipAzimInclCmB.Text;
                names.dip = this.inclinCmB.Text;
                names.baseDepth = this.baseCmB.Text;
            }
            return names;
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, so only one message appears
        /// per click.
        /// </summary>
        private bool CheckInput()
            //very basic check
        {
            bool check = CheckInputTxb();
            if (!check) return false;
            check = CheckComboBoxes();
            if (!check) return false;
            check = CheckOutputTxb();
            if (!check) return false;
            check = CheckOutShp();
            if (!check) return false;
            return true;
        }

        private bool CheckInputTxb()
        {
            // Only emptiness is tested here; whether the files can be opened is left to the table
            // reads in okBtn_Click.
            if (this.inputStrTxb.Text == "" || this.inputBorTxb.Text == "")
            {
                System.Windows.MessageBox.Show("Both xls tables must be chosen!");
                return false;
            }
            else return true;

        }

        /// <summary>
        /// Fails when the target shapefile already exists; this method shows no message of its own.
        /// </summary>
        private bool CheckOutShp()
        {
            if (ArcSceneLib.Output.ShpExists(ArcSceneLib.Output.AzimToName(outputTxB.Text, xAxisAzim))) return false; else return true;
        }

        private bool CheckOutputTxb()
        {
            try
            {
                // Only the folder given by Input.Path has to exist; the shapefile itself is
                // created later by the tool.
                if (this.outputTxB.Text != "" && System.IO.Directory.Exists(Input.Path(this.outputTxB.Text)))
                    return true;
                else
                {
                    System.Windows.MessageBox.Show("Wrong outpu shp path!");
                    return false;
                }
            }
            catch
            {
                System.Windows.MessageBox.Show("Wrong outpu shp path!");
                return false;
            }
        }

        /// <summary>
        /// The else-if chain stops at the first empty combo; disabled combos are exempt, so in
        /// inclination mode the dip, dip-azimuth and length combos may stay empty.
        /// </summary>
        private bool CheckComboBoxes()
        {
            bool anyNull = false;
            if (borIdStrCmB.Text == "")
                anyNull = true;
            else if (distanceCmB.Text == "")
                anyNull = true;
            else if (dipAzimStrCmB.Text == "")
                anyNull = true;
            else if (dipStrCmB.Text == "")
                anyNull = true;
            else if (widthCmB.Text == "")
                anyNull = true;
            else if (heightCmB.Text == "")
                anyNull = true;
            else if (thicknessCmB.Text == "")
                anyNull = true;
            else if (shapeCmB.Text == "")
                anyNull = true;
            else if (labelCmB.Text == "" && labelCmB.IsEnabled)
                anyNull = true;
            else if (borIdBorCmB.Text == "")
                anyNull = true;
            else if (xCmB.Text == "")
                anyNull = true;
            else if (yCmB.Text == "")
                anyNull = true;
            else if (zCmB.Text == "")
                anyNull = true;
            else if (dipAzimBorCmB.Text == "" && dipAzimBorCmB.IsEnabled)
                anyNull = true;
            else if (dipBorCmB.Text == "" && dipBorCmB.IsEnabled)
                anyNull = true;
            else if (lengthCmB.Text == "" && lengthCmB.IsEnabled)
                anyNull = true;
            else if (dipAzimInclCmB.Text == "" && dipAzimInclCmB.IsEnabled)
                anyNull = true;
            else if (inclinCmB.Text == "" && inclinCmB.IsEnabled)
                anyNull = true;
            else if (baseCmB.Text == "" && baseCmB.IsEnabled)
                anyNull = true;
            // Reached with anyNull still false only when every required combo has text.
            if (!anyNull) return true;
            System.Windows.MessageBox.Show("All combo boxes must be set to any value!");
            return false;
        }
    }
}
