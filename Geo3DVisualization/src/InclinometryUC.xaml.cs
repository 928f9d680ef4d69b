/*
 * WPF panel that turns a chosen xls table into an inclinometry shapefile in the current ArcScene
 * document. Choosing a table reads its fields, lists every field name in each mapping combo box
 * and preselects likely matches. The OK button validates the input, the output path and the
 * mappings, then runs the conversion with the chosen field names and the settings held from
 * construction. The enabled state of the label combo box decides whether a label field is
 * required, collected and passed on with the text settings.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using static ArcSceneLib.FeatPars;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace Geo3DVisualization
{
    public partial class InclinometryUC : UserControl
    {
        ISpatialReference sR;
        double xAxisAzim;
        Text3DPars text3DPars;

        public InclinometryUC(double xAxisAzimuth, ISpatialReference sR, Text3DPars text3DPars)
        {
            xAxisAzim = xAxisAzimuth;
            this.sR = sR;
            this.text3DPars = text3DPars;
            InitializeComponent();
            // Set after InitializeComponent because the controls exist only from then on;
            // labelling starts switched on.
            labelChB.IsChecked = true;
        }

        private void inputBtn_Click(object sender, RoutedEventArgs e)
        {
            // A cancelled dialog gives an empty path, and the text box and combo boxes then keep
            // the table chosen before.
            string path = BrowseDialogs.ESRIGxDialog.GetPath("Input xls Table", new GxFilterTablesClass());
            if (path == "") return;
            inputTxb.Text = path;
            IFields fields = GetXlsFields(inputTxb.Text);
            if (fields == null)
                return;
            FillComboBoxes(fields);
            // The default output is out.shp in the folder obtained by applying
            // ArcSceneLib.Input.Path twice to the table path; the output button can replace it.
            outputTxB.Text = ArcSceneLib.Input.Path(ArcSceneLib.Input.Path(inputTxb.Text)) + "\\out.shp";
        }

        private void labelChB_Checked(object sender, RoutedEventArgs e)
        {
            labelLbl.IsEnabled = true;
            labelCmB.IsEnabled = true;
        }

        private void labelChB_Unchecked(object sender, RoutedEventArgs e)
        {
            labelLbl.IsEnabled = false;
            labelCmB.IsEnabled = false;
        }

        private void outputBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog dialog = BrowseDialogs.SaveDialog("shp files (*.shp)|*.shp");
            // Only an OK result replaces the output path; cancelling keeps the previous one.
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                outputTxB.Text = dialog.FileName;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!CheckInput())
                return;
            // Text settings go to the tool only while labelling is enabled; otherwise null is
            // passed.
            Text3DPars labelPars = labelCmB.IsEnabled ? text3DPars : null;
            ArcSceneLib.Input.FieldNames fieldNames = FieldNames();
            ITable table = ArcSceneLib.Input.XlsTable(inputTxb.Text);
            // CheckTable takes the table and field names by reference and can replace them; a
            // false result stops the run before anything is written.
            if (!ArcSceneLib.Input.Check.CheckTable(ref table, ref fieldNames))
                return;
            // The name depends on the x-axis azimuth, derived the same way as in CheckOutShp, so
            // the existence check and the written file agree.
            string outName = ArcSceneLib.Output.AzimToName(outputTxB.Text, xAxisAzim);
            ArcSceneLib.Tools.InputToInclinometry(ref table, ref fieldNames, outName, sR, xAxisAzim, labelPars, ArcScene.Document);
        }

        private IFields GetXlsFields(string fullName)
        {
            // Guards against an empty path; the caller returns on null and leaves the combo boxes
            // unchanged.
            if (fullName == "")
                return null;
            return ArcSceneLib.Input.XlsTable(fullName).Fields;
        }

        private void FillComboBoxes(IFields f)
        {
            // Clearing first keeps names from an earlier table from piling up when another table
            // is picked.
            ClearComboBoxes();
            int count = f.FieldCount;
            // Every box gets every field name in the same order; a table with 5 fields gives each
            // of the 9 boxes 5 items.
            for (int i = 0; i < count; i++)
            {
                string name = f.get_Field(i).Name;
                boreholeIdCmB.Items.Add(name);
                xCmB.Items.Add(name);
                yCmB.Items.Add(name);
                zCmB.Items.Add(name);
                diameterCmB.Items.Add(name);
                dipAzimCmB.Items.Add(name);
                inclinCmB.Items.Add(name);
                baseCmB.Items.Add(name);
                labelCmB.Items.Add(name);
            }
            // Preselection runs after the items are added, since a value can only select an item
            // that already exists.
            SetCmbValue(ref f);
        }

        private void ClearComboBoxes()
        {
            boreholeIdCmB.Items.Clear();
            xCmB.Items.Clear();
            yCmB.Items.Clear();
            zCmB.Items.Clear();
            diameterCmB.Items.Clear();
            dipAzimCmB.Items.Clear();
            inclinCmB.Items.Clear();
            baseCmB.Items.Clear();
            labelCmB.Items.Clear();
        }

        private void SetCmbValue(ref IFields f)
        {
            // The items are plain strings, so SelectedValue selects the item equal to the name
            // FindFN returns.
            boreholeIdCmB.SelectedValue = ArcSceneLib.Gui.FindFN(ArcSceneLib.Gui.boreholeIdFN(), ref f);
            xCmB.SelectedValue = ArcSceneLib.Gui.FindFN(ArcSceneLib.Gui.xFN(), ref f);
            yCmB.SelectedValue = ArcSceneLib.Gui.FindFN(ArcSceneLib.Gui.yFN(), ref f);
            zCmB.SelectedValue = ArcSceneLib.Gui.FindFN(ArcSceneLib.Gui.zFN(), ref f);
            diameterCmB.SelectedValue = ArcSceneLib.Gui.FindFN(ArcSceneLib.Gui.diameterFN(), ref f);
            dipAzimCmB.SelectedValue = ArcSceneLib.Gui.FindFN(ArcSceneLib.Gui.dipDirFN(), ref f);
            inclinCmB.SelectedValue = ArcSceneLib.Gui.FindFN(ArcSceneLib.Gui.dipFN(), ref f);
            baseCmB.SelectedValue = ArcSceneLib.Gui.FindFN(ArcSceneLib.Gui.baseDepthFN(), ref f);
            labelCmB.SelectedValue = ArcSceneLib.Gui.FindFN(ArcSceneLib.Gui.labelFN(), ref f);
        }

        private ArcSceneLib.Input.FieldNames FieldNames()
        {
            ArcSceneLib.Input.FieldNames fieldNames = new ArcSceneLib.Input.FieldNames();
            // CheckInput has already ensured that none of these is empty.
            fieldNames.boreholeId = boreholeIdCmB.Text;
            fieldNames.x = xCmB.Text;
            fieldNames.y = yCmB.Text;
            fieldNames.z = zCmB.Text;
            fieldNames.diameter = diameterCmB.Text;
            fieldNames.dipDir = dipAzimCmB.Text;
            fieldNames.dip = inclinCmB.Text;
            fieldNames.baseDepth = baseCmB.Text;
            // The label stays unset while labelling is off, matching the looser rule in
            // CheckComboBoxes.
            if (labelCmB.IsEnabled)
                fieldNames.label = labelCmB.Text;
            return fieldNames;
        }

        private bool CheckInput()
        {
            // The && operator short-circuits, so the checks run in this order and only the first
            // failure shows its message.
            return CheckInputTxb() && CheckComboBoxes() && CheckOutputTxb() && CheckOutShp();
        }

        private bool CheckInputTxb()
        {
            // Only emptiness is tested; whether the file exists is not checked here.
            if (inputTxb.Text != "")
                return true;
            MessageBox.Show("Input xls table must be chosen!");
            return false;
        }

        private bool CheckOutShp()
        {
            // Fails without a message of its own when the azimuth-specific output shapefile
            // already exists.
            return !ArcSceneLib.Output.ShpExists(ArcSceneLib.Output.AzimToName(outputTxB.Text, xAxisAzim));
        }

        private bool CheckOutputTxb()
        {
            try
            {
                // An exception thrown while resolving a malformed path is handled the same way as
                // a missing folder.
                if (outputTxB.Text != "" && Directory.Exists(ArcSceneLib.Input.Path(outputTxB.Text)))
                    return true;
                MessageBox.Show("Wrong outpu shp path!");
                return false;
            }
            catch
            {
                MessageBox.Show("Wrong outpu shp path!");
                return false;
            }
        }

        private bool CheckComboBoxes()
        {
            // The label box counts only while it is enabled, so an unchecked label option never
            // blocks the run.
            bool allSet = boreholeIdCmB.Text != ""
                && xCmB.Text != ""
                && yCmB.Text != ""
                && zCmB.Text != ""
                && diameterCmB.Text != ""
                && dipAzimCmB.Text != ""
                && inclinCmB.Text != ""
                && baseCmB.Text != ""
                && (!labelCmB.IsEnabled || labelCmB.Text != "");
            if (allSet)
                return true;
            MessageBox.Show("All combo boxes must be set to any value!");
            return false;
        }
    }
}
