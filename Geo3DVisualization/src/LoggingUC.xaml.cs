/*
 * Runs the logging dialog. The user picks a logging table and a boreholes table, maps their
 * columns in combo boxes, and chooses an output shapefile, then OK checks all of this and passes
 * it to Tools.InputToLoggingCurve. The inclination check box switches between two sets of borehole
 * geometry inputs. CheckComboBoxes reads the IsEnabled state that these handlers set, while
 * BorFieldNames reads IsChecked, so the two must stay in step. The azimuth, spatial reference and
 * text parameters come from the constructor and go unchanged into the output step.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.ArcScene;
using ESRI.ArcGIS.Geodatabase;
using ArcSceneLib;
using static ArcSceneLib.FeatPars;

namespace Geo3DVisualization
{
    /// <summary>
    /// Interaction logic for LoggingUC.xaml
    /// </summary>
    public partial class LoggingUC : UserControl
    {
        private ISpatialReference sR;
        private double xAxisAzim;
        private Text3DPars text3DPars;

        public LoggingUC(double xAxisAzimuth, ISpatialReference sR, Text3DPars text3DPars)
        {
            this.xAxisAzim = xAxisAzimuth;
            this.sR = sR;
            this.text3DPars = text3DPars;

            InitializeComponent();

            // The control starts with the label option checked.
            this.labelChB.IsChecked = true;            
        }

        private void inputLogBtn_Click(object sender, RoutedEventArgs e)
        {
            // A cancelled dialog gives an empty path, and the text box and combo boxes then keep
            // the table chosen before.
            string path = BrowseDialogs.ESRIGxDialog.GetPath("Input Logging xls Table", new ESRI.ArcGIS.Catalog.GxFilterTablesClass());
            if (path == "") return;
            this.inputLogTxb.Text = path;

            // The path is not empty here, so a null result can only come from the table's Fields.
            IFields f = this.GetXlsFields(this.inputLogTxb.Text);

            if (f == null)
                return;

            // The combo boxes are refilled only when a field list was read, so a failed read
            // leaves the earlier mapping in place.
            this.FillLogComboBoxes(f);

            // Proposes a default output named out.shp, placed under the folder that Input.Path
            // gives when applied twice to the logging table path. Later calls to GetShpName insert
            // the point and line suffixes into this name.
            this.outputTxB.Text = Input.Path(Input.Path(this.inputLogTxb.Text)) + "\\out.shp";
        }

        private void inputBorBtn_Click(object sender, RoutedEventArgs e)
        {
            string path = BrowseDialogs.ESRIGxDialog.GetPath("Input Boreholes xls Table", new ESRI.ArcGIS.Catalog.GxFilterTablesClass());
            // Unlike the logging table, choosing a boreholes table leaves the output path
            // unchanged.
            if (path == "") return;
            this.inputBorTxb.Text = path;

            IFields f = this.GetXlsFields(this.inputBorTxb.Text);

            if (f == null)
                return;

            this.FillBorComboBoxes(f);
        }

        private void labelChB_Checked(object sender, RoutedEventArgs e)
        {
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
            // Checking the box turns on the dip azimuth, inclination and base depth combos and
            // turns off the dip azimuth, dip and length combos, so only one geometry set is
            // validated and read.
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
            // This is the mirror of the Checked handler, which restores the dip azimuth, dip and
            // length set.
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

        private void outputBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog sFD = BrowseDialogs.SaveDialog("shp files (*.shp)|*.shp");

            // If the dialog is cancelled, the current output path stays as it was.
            if (sFD.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                this.outputTxB.Text = sFD.FileName;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // CheckInput must pass before the field names are read, since LogFieldNames and
            // BorFieldNames take combo texts without checking them.
            bool isCorrect = this.CheckInput();

            if (!isCorrect)
                return;

            Text3DPars t3DPars;
            // A null Text3DPars tells the output step that no labels are wanted. This follows the
            // label combo's enabled state, which the label check box controls.
            if (this.labelCmB.IsEnabled)
                t3DPars = this.text3DPars;
            else
                t3DPars = null;

            string pointName = this.GetShpName("point");
            string lineName = this.GetShpName("line");

            // OK stops without a message if either derived shapefile already exists, because
            // CheckOutShp shows none.
            isCorrect = this.CheckOutShp(pointName);
            if (!isCorrect)
                return;
            isCorrect = this.CheckOutShp(lineName);
            if (!isCorrect)
                return;

            Input.FieldNames logFNs = this.LogFieldNames();

            Input.FieldNames borFNs = this.BorFieldNames();

            ITable logTable = Input.XlsTable(this.inputLogTxb.Text);

            ITable borTable = Input.XlsTable(this.inputBorTxb.Text);

            // CheckTable takes the table and field names by ref, so the values passed on to
            // InputToLoggingCurve are whatever the check leaves in them.
            isCorrect = Input.Check.CheckTable(ref logTable, ref logFNs);
            if (!isCorrect)
                return;

            isCorrect = Input.Check.CheckTable(ref borTable, ref borFNs);
            if (!isCorrect)
                return;

            double scale = (double)this.scaleUpDown.Value;
            // The curve angle is entered in degrees and converted to radians. Scale is passed on
            // as entered.
            double logAngle = ArcSceneLib.Geometry.DegToRad((double)this.logCurveAngleUpDown.Value);

            Tools.InputToLoggingCurve(ref borTable, ref logTable, ref borFNs, ref logFNs, scale, logAngle, (bool)this.inclinChB.IsChecked,
                                      pointName, lineName, this.sR, this.xAxisAzim, t3DPars, ArcScene.Document);
        }

        private IFields GetXlsFields(string fullName)
        {
            if (fullName == "")
                return null;

            return Input.XlsTable(fullName).Fields;
        }

        private string GetShpName(string nameInsert)
        {
            // Builds the output name from the output text box and the x-axis azimuth, and returns
            // an empty string when AzimToName gives one.
            string name = Output.AzimToName(this.outputTxB.Text, this.xAxisAzim);

            if (name == "")
                return "";

            // The suffix goes before the last underscore. For example, a name out_45.shp with
            // "point" becomes out_point_45.shp. A name with no underscore gives LastIndexOf -1,
            // and Insert then throws ArgumentOutOfRangeException.
            return name.Insert(name.LastIndexOf('_'), "_" + nameInsert);
        }

        private void FillLogComboBoxes(IFields f)
        {
            // Clearing first keeps the lists from growing duplicates when the user picks another
            // table.
            this.ClearLogComboBoxes();

            int fCount = f.FieldCount;

            // Every field is offered in every combo box. Mapping a field to a role is left to the
            // user and to the preselection below.
            for (int fI = 0; fI < fCount; fI++)
            {
                this.borIdLogCmB.Items.Add(f.get_Field(fI).Name);
                this.distanceCmB.Items.Add(f.get_Field(fI).Name);
                this.measurCmB.Items.Add(f.get_Field(fI).Name);
                this.labelCmB.Items.Add(f.get_Field(fI).Name);
            }

            // Preselects each combo with the field that Gui.FindFN matches to that role's default
            // name.
            this.SetLogCmbValue(ref f);
        }

        private void FillBorComboBoxes(IFields f)
        {
            this.ClearBorComboBoxes();

            int fCount = f.FieldCount;

            for (int fI = 0; fI < fCount; fI++)
            {
                this.borIdBorCmB.Items.Add(f.get_Field(fI).Name);
                this.xCmB.Items.Add(f.get_Field(fI).Name);
                this.yCmB.Items.Add(f.get_Field(fI).Name);
                this.zCmB.Items.Add(f.get_Field(fI).Name);
                this.dipAzimBorCmB.Items.Add(f.get_Field(fI).Name);
                this.dipBorCmB.Items.Add(f.get_Field(fI).Name);
                this.diameterCmB.Items.Add(f.get_Field(fI).Name);
                this.lengthCmB.Items.Add(f.get_Field(fI).Name);
                this.dipAzimInclCmB.Items.Add(f.get_Field(fI).Name);
                this.inclinCmB.Items.Add(f.get_Field(fI).Name);
                this.baseCmB.Items.Add(f.get_Field(fI).Name);
            }

            // The same preselection step for the boreholes combo boxes.
            this.SetBorCmbValue(ref f);
        }

        private void ClearLogComboBoxes()
        {
            this.borIdLogCmB.Items.Clear();
            this.distanceCmB.Items.Clear();
            this.measurCmB.Items.Clear();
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
            this.diameterCmB.Items.Clear();
            this.lengthCmB.Items.Clear();
            this.dipAzimInclCmB.Items.Clear();
            this.inclinCmB.Items.Clear();
            this.baseCmB.Items.Clear();
        }

        private void SetLogCmbValue(ref IFields f)
        {
            this.borIdLogCmB.SelectedValue = Gui.FindFN(Gui.boreholeIdFN(), ref f);
            this.distanceCmB.SelectedValue = Gui.FindFN(Gui.distanceFN(), ref f);
            this.measurCmB.SelectedValue = Gui.FindFN(Gui.measurementFN(), ref f);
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
            this.diameterCmB.SelectedValue = Gui.FindFN(Gui.diameterFN(), ref f);
            this.lengthCmB.SelectedValue = Gui.FindFN(Gui.lengthFN(), ref f);
            // Both geometry sets are preselected from the same dipDirFN and dipFN defaults, so
            // switching the inclination box keeps the same suggested columns.
            this.dipAzimInclCmB.SelectedValue = Gui.FindFN(Gui.dipDirFN(), ref f);
            this.inclinCmB.SelectedValue = Gui.FindFN(Gui.dipFN(), ref f);
            this.baseCmB.SelectedValue = Gui.FindFN(Gui.baseDepthFN(), ref f);
        }

        /// <summary>
        /// call only after CheckInput()
        /// </summary>
        /// <returns></returns>
        private Input.FieldNames LogFieldNames()
        {
            Input.FieldNames logFNs = new Input.FieldNames();

            logFNs.boreholeId = this.borIdLogCmB.Text;
            logFNs.distance = this.distanceCmB.Text;
            logFNs.measurement = this.measurCmB.Text;
            // When labels are disabled, label is left at its FieldNames default.
            if (this.labelCmB.IsEnabled)
                logFNs.label = this.labelCmB.Text;

            return logFNs;
        }

        /// <summary>
        /// call only after CheckInput()
        /// </summary>
        /// <returns></returns>
        private Input.FieldNames BorFieldNames()
        {
            Input.FieldNames borFNs = new Input.FieldNames();

            borFNs.boreholeId = this.borIdBorCmB.Text;
            borFNs.x = this.xCmB.Text;
            borFNs.y = this.yCmB.Text;
            borFNs.z = this.zCmB.Text;
            // Diameter is always required. The remaining names come from whichever geometry set
            // the inclination box selects: length for one set, base depth for the other.
            borFNs.diameter = this.diameterCmB.Text;
            if (!(bool)this.inclinChB.IsChecked)
            {
                borFNs.dipDir = this.dipAzimBorCmB.Text;
                borFNs.dip = this.dipBorCmB.Text;
                borFNs.length = this.lengthCmB.Text;
            }
            else
            {
                borFNs.dipDir = this.dipAzimInclCmB.Text;
                borFNs.dip = this.inclinCmB.Text;                
                borFNs.baseDepth = this.baseCmB.Text;
            }

            return borFNs;
        }

        private bool CheckInput()
        {
            // Checks run in order and stop at the first failure, so the user sees one message at a
            // time.
            bool corr = this.CheckInputTxb();
            if (!corr)
                return false;

            corr = this.CheckComboBoxes();
            if (!corr)
                return false;

            corr = this.CheckOutputTxb();
            if (!corr)
                return false;

            return true;
        }

        /// <summary>
        /// return true, if correct, false if incorrect
        /// </summary>
        /// <returns></returns>
        private bool CheckInputTxb()
        {
            // Only checks that both paths are filled in. Whether the files can be read is left to
            // later steps.
            if (this.inputLogTxb.Text != "" && this.inputBorTxb.Text != "")
                return true;

            MessageBox.Show("Both xls tables must be chosen!");
            return false;
        }

        private bool CheckOutShp(string fullName)
        {
            // Returns false when the shapefile already exists, without telling the user why.
            if (Output.ShpExists(fullName))
                return false;

            return true;
        }

        /// <summary>
        /// return true, if correct, false if incorrect
        /// </summary>
        /// <returns></returns>
        private bool CheckOutputTxb()
        {
            try
            {
                // Accepts the path only if its folder, as given by Input.Path, exists.
                if (outputTxB.Text != "" && System.IO.Directory.Exists(Input.Path(this.outputTxB.Text)))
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

        /// <summary>
        /// return true, if correct, false if incorrect
        /// </summary>
        /// <returns></returns>
        private bool CheckComboBoxes()
        {
            bool res = true;

            // The else-if chain stops at the first empty combo. Combos that are disabled, by the
            // label box or the inclination box, are not required.
            if (this.borIdLogCmB.Text == "")
                res = false;
            else if (this.distanceCmB.Text == "")
                res = false;
            else if (this.measurCmB.Text == "")
                res = false;
            else if (this.labelCmB.Text == "" && this.labelCmB.IsEnabled)
                res = false;

            else if (this.borIdBorCmB.Text == "")
                res = false;
            else if (this.xCmB.Text == "")
                res = false;
            else if (this.yCmB.Text == "")
                res = false;
            else if (this.zCmB.Text == "")
                res = false;
            else if (this.dipAzimBorCmB.Text == "" && this.dipAzimBorCmB.IsEnabled)
                res = false;
            else if (this.dipBorCmB.Text == "" && this.dipBorCmB.IsEnabled)
                res = false;
            else if (this.diameterCmB.Text == "")
                res = false;
            else if (this.lengthCmB.Text == "" && this.lengthCmB.IsEnabled)
                res = false;
            else if (this.dipAzimInclCmB.Text == "" && this.dipAzimInclCmB.IsEnabled)
                res = false;
            else if (this.inclinCmB.Text == "" && this.inclinCmB.IsEnabled)
                res = false;
            else if (this.baseCmB.Text == "" && this.baseCmB.IsEnabled)
                res = false;

            // The single message does not name which combo box is empty.
            if (!res)
            {
                MessageBox.Show("All combo boxes must be set to any value!");
                return false;
            }

            return true;
        }
    }
}
