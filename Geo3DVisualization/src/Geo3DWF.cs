/*
 * Windows Forms dialog that hosts the WPF Geo3D control.
 */
using System.Windows.Forms;
namespace Geo3DVisualization
{
    public partial class Geo3DWF : Form
    {
        public Geo3DWF()
        {
            InitializeComponent();
        }
    }
}
