/*
 * WPF panel that turns a borehole table into a shapefile in the ArcScene document. Choosing a
 * table fills eight combo boxes with its field names, preselects default fields and proposes an
 * output path. OK validates the form, collects the chosen field names and checks the table, then
 * passes it to InputToBoreholes with the azimuth, spatial reference and optional label settings
 * given at construction. The label check box switches the label combo on or off, and only that
 * enabled state later decides whether labels are written.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;

using static Geo3DVisualization.BrowseDialogs;

using ArcSceneLib;
using static ArcSceneLib.FeatPars;
using static ArcSceneLib.Gui;
using static ArcSceneLib.Input;
using static ArcSceneLib.Output;
using static ArcSceneLib.Tools;

using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace Geo3DVisualization
{
    /// <summary>
    /// Interaction logic for BoreholesUC.xaml
    /// </summary>
    public partial class BoreholesUC : UserControl
    {
        ISpatialReference sR;
        double xAxisAzim;
        /// <summary>
        /// Label settings, passed on only while the label combo is enabled; otherwise null is
        /// passed instead.
        /// </summary>
        Text3DPars text3DPars;

        public BoreholesUC(double xAxisAzimuth, ISpatialReference sR, Text3DPars text3DPars)
        {
            xAxisAzim = xAxisAzimuth;
            this.sR = sR;
            this.text3DPars = text3DPars;
            InitializeComponent();

            // Labelling starts switched on.
            labelChB.IsChecked = true;
        }

        private void inputBtn_Click(object sender, RoutedEventArgs e)
        {
            // A cancelled dialog returns an empty path; the table chosen before, the combo boxes
            // and the output path then stay as they were.
            string path = ESRIGxDialog.GetPath("Input xls Table", new GxFilterTablesClass());
            if (path == "")  return;
            inputTxb.Text = path;

            // GetXlsFields returns null only for an empty path, and then the combo boxes are left
            // as they were.
            IFields f = GetXlsFields(inputTxb.Text);
            if (f == null)  return;
            FillComboBoxes(f);

            // The proposed output is out.shp in the location that Input.Path gives when applied
            // twice to the table path; the user can still change it with the output button.
            outputTxB.Text = Input.Path(Input.Path(inputTxb.Text)) + "\\out.shp";
        }

        private void labelChB_Checked(object sender, RoutedEventArgs e)
        {
            // okBtn_Click, FieldNames and CheckComboBoxes read the label combo's enabled state,
            // not the check box, to decide whether labels are used.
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
            System.Windows.Forms.SaveFileDialog sFileDialog = SaveDialog("shp files (*.shp)|*.shp");
            // Only an OK result replaces the output path, so cancelling keeps the earlier one.
            if (sFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)    outputTxB.Text = sFileDialog.FileName;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // Stops at the first failed check, and nothing is read from the table until the form
            // is complete.
            if (!CheckInput())  return;

            Text3DPars t3DP;
            // When labelling is off, a null Text3DPars is passed on.
            if (labelCmB.IsEnabled)     t3DP = text3DPars;
            else                        t3DP = null;
            Input.FieldNames fN = FieldNames();
            ITable t = XlsTable(inputTxb.Text);
            // CheckTable takes the table and the field names by reference and may replace either;
            // if it fails, nothing is written.
            if (!Check.CheckTable(ref t, ref fN))  return;
            // CheckOutShp makes the same AzimToName call, so the name checked for an existing
            // shapefile is the name written here.
            string outShpName = AzimToName(outputTxB.Text, xAxisAzim);
            InputToBoreholes(ref t, ref fN, outShpName, sR, xAxisAzim, t3DP, ArcScene.Document);
        }


        private IFields GetXlsFields(string fullName)
        {
            if (fullName == "")     return null;

            return XlsTable(fullName).Fields;
        }

        private void FillComboBoxes(IFields f)
        {
            // Clearing first keeps a second table choice from appending its fields after those of
            // the first table.
            ClearComboBoxes();

            int fCount = f.FieldCount;
            // Every combo box gets every field name, in the table's field order, so any field can
            // be mapped to any role.
            for (int i = 0; i < fCount; i++)
            {
                xCmB.Items.Add(f.get_Field(i).Name);
                yCmB.Items.Add(f.get_Field(i).Name);
                zCmB.Items.Add(f.get_Field(i).Name);
                dipAzimCmB.Items.Add(f.get_Field(i).Name);
                dipCmB.Items.Add(f.get_Field(i).Name);
                diameterCmB.Items.Add(f.get_Field(i).Name);
                lengthCmB.Items.Add(f.get_Field(i).Name);
                labelCmB.Items.Add(f.get_Field(i).Name);
            }

            // Preselection runs after filling, because SelectedValue can only match an item that
            // is already in the list.
            SetCmbValue(ref f);
        }

        private void ClearComboBoxes()
        {
            xCmB.Items.Clear();
            yCmB.Items.Clear();
            zCmB.Items.Clear();
            dipAzimCmB.Items.Clear();
            dipCmB.Items.Clear();
            diameterCmB.Items.Clear();
            lengthCmB.Items.Clear();
            labelCmB.Items.Clear();
        }

        private void SetCmbValue(ref IFields f)
        {
            // Each combo box selects what FindFN returns for the default name given by the
            // matching FeatPars function.
            xCmB.SelectedValue = FindFN(xFN(), ref f);
            yCmB.SelectedValue = FindFN(yFN(), ref f);
            zCmB.SelectedValue = FindFN(zFN(), ref f);
            dipAzimCmB.SelectedValue = FindFN(dipDirFN(), ref f);
            dipCmB.SelectedValue = FindFN(dipFN(), ref f);
            diameterCmB.SelectedValue = FindFN(diameterFN(), ref f);
            lengthCmB.SelectedValue = FindFN(lengthFN(), ref f);
            labelCmB.SelectedValue = FindFN(labelFN(), ref f);
        }

        private Input.FieldNames FieldNames()
        {
            Input.FieldNames fN = new Input.FieldNames();

            // The combo Text is read, so each name is whatever the combo box currently shows.
            fN.x = xCmB.Text;
            fN.y = yCmB.Text;
            fN.z = zCmB.Text;
            fN.dipDir = dipAzimCmB.Text;
            fN.dip = dipCmB.Text;
            fN.diameter = diameterCmB.Text;
            fN.length = lengthCmB.Text;
            // When labelling is off, label keeps the value that a new FieldNames holds.
            if (labelCmB.IsEnabled)     fN.label = labelCmB.Text;

            return fN;
        }


        private bool CheckInput()
        {
            // Checks run in this order and stop at the first failure, so at most one of their
            // messages appears per click.
            if (!CheckInputTxb())    return false;
            if (!CheckComboBoxes())  return false;
            if (!CheckOutputTxb())   return false;
            if (!CheckOutShp())      return false;

            return true;
        }

        private bool CheckInputTxb()
        {
            if ((inputTxb.Text != ""))  return true;

            System.Windows.MessageBox.Show("Input xls table must be chosen!");
            return false;
        }

        private bool CheckOutShp()
        {
            // Fails when a shapefile with the azimuth-derived name already exists, which stops
            // okBtn_Click before anything is written.
            if (!ShpExists(AzimToName(outputTxB.Text, xAxisAzim)))   return true;
            else                                                        return false;
        }

        private bool CheckOutputTxb()
        {
            // Any exception raised while checking the folder is reported in the same way as a
            // missing folder.
            try
            {
                // The location that Input.Path derives from the output path must already exist as
                // a directory.
                if (((outputTxB.Text != "")) && (Directory.Exists(Input.Path(outputTxB.Text))))    return true;

                System.Windows.MessageBox.Show("Wrong outpu shp path!");
                return false;
            }
            catch
            {
                System.Windows.MessageBox.Show("Wrong outpu shp path!");
                return false;
            }
        }

        private bool CheckComboBoxes()
        {
            // Every box is checked before anything is reported, so one message covers all the
            // empty boxes.
            bool b = true;
            if (xCmB.Text == "")                                    b = false;
            if (yCmB.Text == "")                                    b = false;
            if (zCmB.Text == "")                                    b = false;
            if (dipAzimCmB.Text == "")                              b = false;
            if (dipCmB.Text == "")                                  b = false;
            if (diameterCmB.Text == "")                             b = false;
            if (lengthCmB.Text == "")                               b = false;
            // The label box counts only while it is enabled.
            if (((labelCmB.IsEnabled) && (labelCmB.Text == "")))    b = false;

            if (b)  return true;

            System.Windows.MessageBox.Show("All combo boxes must be set to any value!");
            return false;
        }

    }
}
