/*
 * A WPF panel that collects the settings for building ellipsoids from a spreadsheet table and then
 * starts that build. Picking a table fills every column combo box with that table's field names
 * and proposes a default output shapefile path. OK runs the checks in order: input path, combo
 * boxes, output folder, then whether the output already exists. It then reopens the table and lets
 * Input.Check validate it. Last, it passes the table, field names, spatial reference, x-axis
 * azimuth and optional label settings to Tools.InputToEllipsoids.
 */
using ArcSceneLib;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Display;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Win32;
using Forms = System.Windows.Forms;
using System.IO;


namespace Geo3DVisualization {
    public partial class EllipsoidsUC : UserControl {
        /// <summary>
        /// The label check box can only be set after InitializeComponent, because the named
        /// controls do not exist before it.
        /// </summary>
        public EllipsoidsUC(double xAxisAzimuth, ISpatialReference sR, ArcSceneLib.FeatPars.Text3DPars text3DPars) {
            xAxisAzim = xAxisAzimuth;
            this.sR = sR;
            this.text3DPars = text3DPars;
            InitializeComponent();
            labelChB.IsChecked = true;
        }

        /// <summary>
        /// These three values are fixed at construction and passed unchanged to every run;
        /// xAxisAzim is used both to name the output file and to build the ellipsoids.
        /// </summary>
        private ISpatialReference sR;
        private double xAxisAzim;
        private ArcSceneLib.FeatPars.Text3DPars text3DPars;

        #region GUI
        private void inputBtn_Click(object sender, RoutedEventArgs e) {
            // A cancelled dialog gives an empty path, and the text box and combo boxes then keep
            // the table chosen before.
            string path = BrowseDialogs.ESRIGxDialog.GetPath("Input xls Table", new GxFilterTablesClass());
            if (path == "") return;
            inputTxb.Text = path;
            // Only the field names are read here; okBtn_Click opens the table again from the text
            // box.
            IFields f = GetXlsFields(inputTxb.Text);
            if (f == null)
                return;
            FillComboBoxes(f);
            // Input.Path is applied twice to the input path and out.shp is appended;
            // outputBtn_Click can replace this default.
            outputTxB.Text = Input.Path(Input.Path(inputTxb.Text)) + "\\out.shp";
        }

        /// <summary>
        /// Whether the label combo box is enabled decides, in okBtn_Click and FieldNames, if labels
        /// are passed on at all.
        /// </summary>
        private void labelChB_Checked(object sender, RoutedEventArgs e) {
            labelLbl.IsEnabled = true;
            labelCmB.IsEnabled = true;
        }

        private void labelChB_Unchecked(object sender, RoutedEventArgs e) {
            labelLbl.IsEnabled = false;
            labelCmB.IsEnabled = false;
        }

        private void outputBtn_Click(object sender, RoutedEventArgs e) {
            Forms.SaveFileDialog saveFileDialog = BrowseDialogs.SaveDialog("shp files (*.shp)|*.shp");
            // Only OK replaces the path; a cancelled dialog keeps the previous one.
            if (saveFileDialog.ShowDialog() == Forms.DialogResult.OK)
                outputTxB.Text = saveFileDialog.FileName;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e) {
            // Any failed check ends the click before the table is opened.
            if (!CheckInput())
                return;
            ArcSceneLib.FeatPars.Text3DPars labelPars;
            // The enabled state follows the check box, so an unchecked box sends null label
            // settings.
            if (labelCmB.IsEnabled)
                labelPars = text3DPars;
            else
                labelPars = null;
            Input.FieldNames fieldNames = FieldNames();
            // CheckTable takes the table and field names by ref and may replace them; a false
            // result stops the run.
            ITable tab = Input.XlsTable(inputTxb.Text);
            if (!Input.Check.CheckTable(ref tab, ref fieldNames))
                return;
            // This is the same azimuth-derived name that CheckOutShp tested for existence.
            string shpFullName = Output.AzimToName(outputTxB.Text, xAxisAzim);
            Tools.InputToEllipsoids(ref tab, ref fieldNames, shpFullName, sR, xAxisAzim, labelPars, ArcScene.Document);
        }
        #endregion


        #region GUI Help
        /// <summary>
        /// An empty name gives null, and inputBtn_Click then leaves the combo boxes untouched.
        /// </summary>
        private IFields GetXlsFields(string fullName) {
            if (fullName == "")
                return null;
            return Input.XlsTable(fullName).Fields;
        }

        private void FillComboBoxes(IFields f) {
            // Clearing first stops a second table's fields from being appended to the first one's.
            ClearComboBoxes();
            int n = f.FieldCount;
            for (int i = 0; i < n; i++) {
                xCmB.Items.Add(f.get_Field(i).Name);
                yCmB.Items.Add(f.get_Field(i).Name);
                zCmB.Items.Add(f.get_Field(i).Name);
                dipAzimCmB.Items.Add(f.get_Field(i).Name);
                dipCmB.Items.Add(f.get_Field(i).Name);
                aCmB.Items.Add(f.get_Field(i).Name);
                bCmB.Items.Add(f.get_Field(i).Name);
                cCmB.Items.Add(f.get_Field(i).Name);
                labelCmB.Items.Add(f.get_Field(i).Name);
            }
            // Preselection runs after the items are added, because SelectedValue can only select
            // an item that is already in the list.
            SetCmbValue(ref f);
        }

        private void ClearComboBoxes() {
            xCmB.Items.Clear();
            yCmB.Items.Clear();
            zCmB.Items.Clear();
            dipAzimCmB.Items.Clear();
            dipCmB.Items.Clear();
            aCmB.Items.Clear();
            bCmB.Items.Clear();
            cCmB.Items.Clear();
            labelCmB.Items.Clear();
        }

        /// <summary>
        /// Each box gets the field Gui.FindFN reports for its role; a result that matches no item
        /// leaves that box without a selection, which CheckComboBoxes then rejects.
        /// </summary>
        private void SetCmbValue(ref IFields f) {
            xCmB.SelectedValue = Gui.FindFN(Gui.xFN(), ref f);
            yCmB.SelectedValue = Gui.FindFN(Gui.yFN(), ref f);
            zCmB.SelectedValue = Gui.FindFN(Gui.zFN(), ref f);
            dipAzimCmB.SelectedValue = Gui.FindFN(Gui.dipDirFN(), ref f);
            dipCmB.SelectedValue = Gui.FindFN(Gui.dipFN(), ref f);
            aCmB.SelectedValue = Gui.FindFN(Gui.aFN(), ref f);
            bCmB.SelectedValue = Gui.FindFN(Gui.bFN(), ref f);
            cCmB.SelectedValue = Gui.FindFN(Gui.cFN(), ref f);
            labelCmB.SelectedValue = Gui.FindFN(Gui.labelFN(), ref f);
        }

        /// <summary>
        /// The names come from the combo boxes' Text; label is left at its default when the label
        /// box is disabled.
        /// </summary>
        private Input.FieldNames FieldNames() {
            Input.FieldNames fieldNames = new Input.FieldNames();
            fieldNames.x = xCmB.Text;
            fieldNames.y = yCmB.Text;
            fieldNames.z = zCmB.Text;
            fieldNames.dipDir = dipAzimCmB.Text;
            fieldNames.dip = dipCmB.Text;
            fieldNames.a = aCmB.Text;
            fieldNames.b = bCmB.Text;
            fieldNames.c = cCmB.Text;
            if (labelCmB.IsEnabled)
                fieldNames.label = labelCmB.Text;
            return fieldNames;
        }

        /// <summary>
        /// The checks run in this order and stop at the first failure, so the user sees one message
        /// at most.
        /// </summary>
        private bool CheckInput() {
            if (!CheckInputTxb())
                return false;
            if (!CheckComboBoxes())
                return false;
            if (!CheckOutputTxb())
                return false;
            if (!CheckOutShp())
                return false;
            return true;

        }

        private bool CheckInputTxb() {
            if (inputTxb.Text != "")
                return true;
            System.Windows.MessageBox.Show("Input xls table must be chosen!");
            return false;
        }

        /// <summary>
        /// False means a shapefile with the azimuth-derived name already exists; no message is
        /// shown here.
        /// </summary>
        private bool CheckOutShp() {
            if (!Output.ShpExists(Output.AzimToName(outputTxB.Text, xAxisAzim)))
                return true;
            return false;
        }

        /// <summary>
        /// Only the folder part of the output path must exist, and any exception while building it
        /// is reported with the same message.
        /// </summary>
        private bool CheckOutputTxb() {
            try {
                if (outputTxB.Text != "" && System.IO.Directory.Exists(Input.Path(outputTxB.Text)))
                    return true;
                System.Windows.MessageBox.Show("Wrong outpu shp path!");
                return false;
            }
            catch {
                System.Windows.MessageBox.Show("Wrong outpu shp path!");
                return false;
            }
        }

        /// <summary>
        /// The chain stops at the first empty box; the label box counts only while it is enabled.
        /// </summary>
        private bool CheckComboBoxes() {
            bool condition = true;
            if (xCmB.Text == "")
                condition = false;
            else if (yCmB.Text == "")
                condition = false;
            else if (zCmB.Text == "")
                condition = false;
            else if (dipAzimCmB.Text == "")
                condition = false;
            else if (dipCmB.Text == "")
                condition = false;
            else if (aCmB.Text == "")
                condition = false;
            else if (bCmB.Text == "")
                condition = false;
            else if (cCmB.Text == "")
                condition = false;
            else if (labelCmB.IsEnabled && labelCmB.Text == "")
                condition = false;

            if (condition)
                return true;
            System.Windows.MessageBox.Show("All combo boxes must be set to any value!");
            return false;
        }
        #endregion


    }
}
