/*
 * ArcGIS add-in button that opens the Geo3D visualization form modally, and is enabled only while
 * an ArcScene application is available.
 */
using System.Windows.Forms;
using ESRI.ArcGIS.Desktop.AddIns;
namespace Geo3DVisualization
{
    public class Geo3DBtn : ESRI.ArcGIS.Desktop.AddIns.Button
    {
        public Geo3DBtn()
        {

        }
        protected override void OnClick()
        {
            Geo3DWF wf = new Geo3DWF();
            wf.ShowDialog();
        }
        protected override void OnUpdate()
        {
            Enabled =  ArcScene.Application != null;
        }
    }
}
