/*
 * A WPF panel that keeps settings shared by the geology tools: an x-axis azimuth in radians, a
 * spatial reference and label styling read from spinners. Each tool button builds fresh label
 * parameters from the current spinners. It then opens its tool window modally, passing the azimuth
 * and spatial reference held at that moment. A spatial reference the user picks in the dialog
 * replaces the stored one and applies to every tool opened later.
 */
using System.Windows;
using System.Windows.Controls;
using ArcSceneLib;
using static ArcSceneLib.FeatPars;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.ArcScene;

namespace Geo3DVisualization
{
    /// <summary>
    /// Interaction logic for Geo3DUC.xaml
    /// </summary>
    public partial class Geo3DUC : UserControl
    {
        /// <summary>
        /// Held in radians, set from the degree spinner in UpDown_ValueChanged; it stays 0 until
        /// that handler has run.
        /// </summary>
        private double xAxisAzimuth;
        /// <summary>
        /// Starts as an unknown coordinate system and is replaced only by a non-null result from
        /// the coordinate system dialog.
        /// </summary>
        private ISpatialReference sR;

        public Geo3DUC()
        {
            InitializeComponent();
            xAxisAzimUpDown.Value = 172;
            sR = new UnknownCoordinateSystemClass();
            coordSysTxB.Text = sR.Name;
        }

        private void UpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                // The spinner value is nullable, so an emptied spinner makes Value.Value throw and
                // the catch below handles it.
                xAxisAzimuth = ArcSceneLib.Geometry.DegToRad(xAxisAzimUpDown.Value.Value);
            }
            catch
            {
                // Resets the spinner to 0 when its value cannot be read, leaving xAxisAzimuth
                // unchanged in this pass.
                xAxisAzimUpDown.Value = 0;
            }
        }

        private Text3DPars CreateText3DPars()
        {
            // GetValueOrDefault turns any empty spinner into 0, so an empty size or colour part
            // becomes 0.
            double textSize = labelSizeUpDown.Value.GetValueOrDefault();
            int red = (int)labelRedUpDown.Value.GetValueOrDefault();
            int green = (int)labelGreenUpDown.Value.GetValueOrDefault();
            int blue = (int)labelBlueUpDown.Value.GetValueOrDefault();
            int alpha = (int)labelTransparencyUpDown.Value.GetValueOrDefault();
            // The spinner holds transparency, so it is inverted into opacity: 0 gives alpha 255
            // (opaque) and 255 gives alpha 0. The byte cast keeps only the low 8 bits, so the
            // value must stay within 0 to 255.
            alpha = 255 - alpha;
            IColor textColor = Carto.GetColor(red, green, blue, (byte)alpha);
            Text3DPars text3DPars = new Text3DPars("", textSize, textColor, null, 0, ArcScene.Document);
            return text3DPars;
        }

        private void coordSysBtn_Click(object sender, RoutedEventArgs e)
        {
            ESRI.ArcGIS.CatalogUI.ISpatialReferenceDialog spatialReferenceDialog = new ESRI.ArcGIS.CatalogUI.SpatialReferenceDialogClass();
            // A cancelled dialog returns null; the current coordinate system and its name are kept.
            ISpatialReference newSR = spatialReferenceDialog.DoModalCreate(false, false, false, 0);
            if (newSR != null)
                sR = newSR;
            coordSysTxB.Text = sR.Name;
        }

        private void boreholeBtn_Click(object sender, RoutedEventArgs e)
        {
            // Label parameters are rebuilt on each click so the tool gets the current spinner
            // values, and ShowDialog blocks until the tool window closes.
            BoreholeWF boreholeWF = new BoreholeWF(xAxisAzimuth, sR, CreateText3DPars());
            boreholeWF.ShowDialog();
        }

        private void boreholesBtn_Click(object sender, RoutedEventArgs e)
        {
            BoreholesWF boreholesWF = new BoreholesWF(xAxisAzimuth, sR, CreateText3DPars());
            boreholesWF.ShowDialog();
        }

        private void structureBtn_Click(object sender, RoutedEventArgs e)
        {
            StructureWF structureWF = new StructureWF(xAxisAzimuth, sR, CreateText3DPars());
            structureWF.ShowDialog();
        }

        private void structuresBtn_Click(object sender, RoutedEventArgs e)
        {
            StructuresWF structuresWF = new StructuresWF(xAxisAzimuth, sR, CreateText3DPars());
            structuresWF.ShowDialog();
        }

        private void ellipsoidBtn_Click(object sender, RoutedEventArgs e)
        {
            EllipsoidWF ellipsoidWF = new EllipsoidWF(xAxisAzimuth, sR, CreateText3DPars());
            ellipsoidWF.ShowDialog();
        }

        private void ellipsoidsBtn_Click(object sender, RoutedEventArgs e)
        {
            EllipsoidsWF ellipsoidsWF = new EllipsoidsWF(xAxisAzimuth, sR, CreateText3DPars());
            ellipsoidsWF.ShowDialog();
        }

        private void inclinometryBtn_Click(object sender, RoutedEventArgs e)
        {
            InclinometryWF inclinometryWF = new InclinometryWF(xAxisAzimuth, sR, CreateText3DPars());
            inclinometryWF.ShowDialog();
        }

        private void strAlBorBtn_Click(object sender, RoutedEventArgs e)
        {
            StrAlBorWF strAlBorWF = new StrAlBorWF(xAxisAzimuth, sR, CreateText3DPars());
            strAlBorWF.ShowDialog();
        }

        private void ellAlBorBtn_Click(object sender, RoutedEventArgs e)
        {
            EllAlBorWF ellAlBorWF = new EllAlBorWF(xAxisAzimuth, sR, CreateText3DPars());
            ellAlBorWF.ShowDialog();
        }

        private void loggingBtn_Click(object sender, RoutedEventArgs e)
        {
            // Like the other tool buttons, this passes the azimuth, spatial reference and new
            // label parameters to a modal window.
            LoggingWF loggingWF = new LoggingWF(xAxisAzimuth, sR, CreateText3DPars());
            loggingWF.ShowDialog();
        }
    }
}
