/*
 * Lets the user pick a single catalog object or a save-file target. GetPath opens a modal ArcGIS
 * catalog dialog restricted by the given filter and returns the chosen object's full name.
 * SaveDialog only configures a Windows Forms save dialog; the caller shows it and reads the file
 * name.
 */
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;

namespace Geo3DVisualization
{
    class BrowseDialogs
    {
        public class ESRIGxDialog
        {
            public static string GetPath(string title, ESRI.ArcGIS.Catalog.IGxObjectFilter gxObjectFilter)
            {
                ESRI.ArcGIS.CatalogUI.IGxDialog gxDialog = new ESRI.ArcGIS.CatalogUI.GxDialogClass();
                gxDialog.ObjectFilter = gxObjectFilter;
                gxDialog.Title = title;
                gxDialog.ButtonCaption = "OK";
                IGxObject gxObj;
                IEnumGxObject enumGxObj;
                // The 0 passed is the parent window handle; a false result means the dialog was
                // cancelled and "" is returned.
                if (gxDialog.DoModalOpen(0, out enumGxObj))
                {
                    // Only the first selected object is read, so any further selections are
                    // ignored.
                    gxObj = enumGxObj.Next();
                    string name = gxObj.FullName;
                    return name;
                }
                else
                    return "";
            }
        }

        public static System.Windows.Forms.SaveFileDialog SaveDialog(string filter)
        {
            System.Windows.Forms.SaveFileDialog browser = new System.Windows.Forms.SaveFileDialog();
            browser.Filter = filter;
            // RestoreDirectory makes the dialog restore the process's current directory when it
            // closes.
            browser.RestoreDirectory = true;
            return browser;
        }
    }
}
