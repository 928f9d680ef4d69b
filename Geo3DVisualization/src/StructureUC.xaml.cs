/*
 * WPF control that turns a typed point, dip direction, dip, size, thickness and shape into a 3D
 * structure written as a multipatch shapefile in the ArcScene document. On OK, validation parses
 * the text boxes into fields and resolves the output name. The handler then converts thickness to
 * metres and angles to radians in those same fields. CreateStructure reads them and passes them to
 * Tools.InputToStructure with an attribute record built from them, so the fields must be filled in
 * that order before it runs.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;

using ArcSceneLib;
using static ArcSceneLib.FeatPars;

namespace Geo3DVisualization
{
	public partial class StructureUC : UserControl
	{
		/// <summary>
		/// Spatial reference from the caller, handed to the attribute record for the output
		/// geometry.
		/// </summary>
		private ISpatialReference sR;
		private double xAxisAzim;
		private Text3DPars text3DPars;
		/// <summary>
		/// x through thickness are overwritten by ValidateTxB on every OK click, so the later
		/// mm-to-m division never compounds across clicks.
		/// </summary>
		private double x;
		private double y;
		private double z;
		private double dipDir;
		private double dipDirRad;
		private double dip;
		private double dipRad;
		private double dipAngleFromX;
		private double width;
		private double height;
		private double thickness;
		private double thicknessLimit;
		private bool isEllipse;
		private string shape;
		private string shpFullName;

		private string ellipse;
		private string rectangle;

		public StructureUC(double xAxisAzimuth, ISpatialReference sR, Text3DPars text3DPars)
		{
			this.xAxisAzim = xAxisAzimuth;
			this.sR = sR;
			this.text3DPars = text3DPars;

			// These strings fill the combo box and are also the value stored in the S_shape
			// attribute.
			ellipse = "ellipse";
			rectangle = "rectangle";

			this.InitializeComponent();
			TxbFocus();
			InitCmB();
		}

		private void InitCmB()
		{
			shapeCmB.Items.Clear();
			shapeCmB.Items.Add(ellipse);
			shapeCmB.Items.Add(rectangle);

			shapeCmB.SelectedValue = ellipse;
		}

		private void outputBtn_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Forms.SaveFileDialog sFD = BrowseDialogs.SaveDialog("shp files (*.shp)|*.shp");
			if (sFD.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				outputTxB.Text = sFD.FileName;
		}

		private void okBtn_Click(object sender, RoutedEventArgs e)
		{
			//-------- validation -------
			bool valid = ValidateInput();
			if (!valid)
				return;

			//-------- extract text3D parameters -------
			text3DPars.text = labelTxB.Text;

			//---------- convert mm to m ---------
			thickness = thickness / 1000.0;
			// Spinner value in mm, converted to metres like thickness; a cleared box reads as 0,
			// the value the XAML starts it at.
			thicknessLimit = thicknessLimitUpDown.Value.GetValueOrDefault() / 1000.0;

			//---------- get shape -----------
			if (shapeCmB.Text == ellipse)
			{
				// Any combo text other than "ellipse" falls through to the rectangle branch.
				shape = ellipse;
				isEllipse = true;
			}
			else
			{
				shape = rectangle;
				isEllipse = false;
			}

			//--------- convert angles to radians ------------
			dipDirRad = Geometry.DegToRad(dipDir);
			dipRad = Geometry.DegToRad(dip);

			//--------- compute angle of the rolled ellipse from x-axis ---------
			dipAngleFromX = Geometry.AngleFromX(dipDirRad, xAxisAzim);

			//----- create the structure -------
			CreateStructure();
		}

		private bool ValidateInput()
		{
			//-------- validate textBoxes -------
			bool valid = ValidateTxB();
			if (!valid)
				return false;

			//----- validate output -----
			valid = ValidateOutShp();
			if (!valid)
				return false;

			return true;
		}

		private bool ValidateTxB()
		{
			// StrToDouble runs first and assigns x even when the check fails. An empty box is
			// rejected whatever StrToDouble returns for it.
			bool valid = Input.StrToDouble(xTxB.Text, out x) && xTxB.Text != "";
			if (!valid)
				return false;

			valid = Input.StrToDouble(yTxB.Text, out y) && yTxB.Text != "";
			if (!valid)
				return false;

			valid = Input.StrToDouble(zTxB.Text, out z) && zTxB.Text != "";
			if (!valid)
				return false;

			// The dip azimuth box feeds dipDir in degrees; okBtn_Click converts it later.
			valid = Input.StrToDouble(dipAzimTxB.Text, out dipDir) && dipAzimTxB.Text != "";
			if (!valid)
				return false;

			valid = Input.StrToDouble(dipTxB.Text, out dip) && dipTxB.Text != "";
			if (!valid)
				return false;

			valid = Input.StrToDouble(widthTxB.Text, out width) && widthTxB.Text != "";
			if (!valid)
				return false;

			valid = Input.StrToDouble(heightTxB.Text, out height) && heightTxB.Text != "";
			if (!valid)
				return false;

			valid = Input.StrToDouble(thicknessTxB.Text, out thickness) && thicknessTxB.Text != "";
			if (!valid)
				return false;

			return true;
		}

		private bool ValidateOutShp()
		{
			//---------- if necessary, add the azimuth of the 1st coordinate ---------
			shpFullName = Output.AzimToName(outputTxB.Text, xAxisAzim);

			//--------- validtate that shp does not already exist -------
			bool valid = Output.ShpExists(shpFullName);
			// An existing shapefile blocks creation. The method returns false and shows no
			// message.
			if (valid)
				return false;

			return true;
		}

		private void CreateStructure()
		{
			Text3DPars outText3DPars;
			// With an empty label, null text parameters go to InputToStructure.
			if (labelTxB.Text != "")
				outText3DPars = text3DPars;
			else
				outText3DPars = null;

			IPoint pnt = Geometry.ConstructPoint3D(x, y, z);

			Attributes attributes = CreateAttributes();
			Tools.InputToStructure(ref pnt, dipAngleFromX, dipRad, width, height, thickness, thicknessLimit,
			                       isEllipse, outText3DPars, shpFullName, ref attributes, ArcScene.Document);
		}

		private Attributes CreateAttributes()
		{
			List<string> fieldNames = new List<string>() { "X", "Y", "Z", "Dip_Azim", "Dip", "Width", "Height", "Thickness", "S_shape" };
			List<esriFieldType> fieldTypes = new List<esriFieldType>();
			List<object> fieldValues = new List<object>() { x, y, z, dipDir, dip, width, height, thickness, shape };
			// Types match values by position: eight doubles (X to Thickness), then one string for
			// S_shape. Thickness is stored in metres because it is converted before this runs.
			for (int i = 0; i < 8; i++)
				fieldTypes.Add(esriFieldType.esriFieldTypeDouble);

			fieldTypes.Add(esriFieldType.esriFieldTypeString);

			return new Attributes(ref fieldNames, ref fieldTypes, ref fieldValues, esriGeometryType.esriGeometryMultiPatch, sR);
		}

		/// <summary>
		/// Selecting all on focus lets a typed value replace the old one.
		/// </summary>
		private void TxbFocus()
		{
			xTxB.GotFocus += delegate { xTxB.SelectAll(); };
			yTxB.GotFocus += delegate { yTxB.SelectAll(); };
			zTxB.GotFocus += delegate { zTxB.SelectAll(); };
			dipAzimTxB.GotFocus += delegate { dipAzimTxB.SelectAll(); };
			dipTxB.GotFocus += delegate { dipTxB.SelectAll(); };
			widthTxB.GotFocus += delegate { widthTxB.SelectAll(); };
			heightTxB.GotFocus += delegate { heightTxB.SelectAll(); };
			thicknessTxB.GotFocus += delegate { thicknessTxB.SelectAll(); };
			labelTxB.GotFocus += delegate { labelTxB.SelectAll(); };
		}
	}
}
