// Stand-in for ArcObjects' ESRI.ArcGIS.DataSourcesOleDB Excel workspace (ArcGIS can't be had
// here): a workbook (.xls or .xlsx, read with ExcelDataReader) is a workspace and each sheet a
// table. The first row holds the field names; a column whose non-empty cells are all numbers is
// Double, any other String; an empty cell is DBNull.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ExcelDataReader;

namespace ESRI.ArcGIS.DataSourcesOleDB
{
    public class ExcelWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace OpenFromFile(string fileName, int hWnd)
        {
            return new ExcelWorkspace(ReadSheets(fileName));
        }

        /// <summary>
        /// Every sheet of the workbook by name, each as its rows of cell values.
        /// </summary>
        public static Dictionary<string, List<object[]>> ReadSheets(string fileName)
        {
            Dictionary<string, List<object[]>> sheets = new Dictionary<string, List<object[]>>();
            using (FileStream stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    List<object[]> rows = new List<object[]>();
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        for (int i = 0; i < row.Length; i++) row[i] = reader.GetValue(i);
                        rows.Add(row);
                    }
                    sheets[reader.Name] = rows;
                } while (reader.NextResult());
            }
            return sheets;
        }
    }

    class ExcelWorkspace : IWorkspace, IFeatureWorkspace
    {
        readonly Dictionary<string, List<object[]>> sheets;

        public ExcelWorkspace(Dictionary<string, List<object[]>> sheets)
        {
            this.sheets = sheets;
        }

        // ArcGIS names sheets with a trailing $.
        public ITable OpenTable(string name)
        {
            List<object[]> rows;
            if (!sheets.TryGetValue(name.TrimEnd('$'), out rows) || rows.Count == 0)
                throw new Exception("Sheet \"" + name + "\" not found");

            object[] header = rows[0];
            List<object[]> data = rows.Skip(1).Where(r => r.Any(IsFilled)).ToList();
            Fields fields = new FieldsClass();
            List<int> columns = new List<int>();
            for (int c = 0; c < header.Length; c++)
            {
                if (!IsFilled(header[c])) continue;
                columns.Add(c);
                bool numeric = data.All(r => c >= r.Length || !IsFilled(r[c]) || r[c] is double);
                fields.AddField(new FieldClass
                {
                    Name = header[c].ToString(),
                    Type = numeric ? esriFieldType.esriFieldTypeDouble : esriFieldType.esriFieldTypeString
                });
            }

            TableClass table = new TableClass(fields);
            foreach (object[] r in data)
            {
                RowClass row = new RowClass(fields);
                for (int i = 0; i < columns.Count; i++)
                    if (columns[i] < r.Length && IsFilled(r[columns[i]])) row.set_Value(i, r[columns[i]]);
                table.Rows.Add(row);
            }
            return table;
        }

        public IFeatureClass CreateFeatureClass(string name, IFields fields, UID clsid, UID extClsid,
            esriFeatureType featureType, string shapeFieldName, string configKeyword)
        {
            throw new NotImplementedException("ExcelWorkspace.CreateFeatureClass: an Excel workspace is read only");
        }

        static bool IsFilled(object cell)
        {
            return cell != null && !(cell is DBNull) && cell.ToString() != "";
        }
    }
}

namespace ESRI.ArcGIS.Catalog
{
    public interface IGxObject
    {
        string FullName { get; }
    }

    public interface IEnumGxObject
    {
        IGxObject Next();
    }

    public interface IGxObjectFilter
    {
    }

    public class GxFilterTablesClass : IGxObjectFilter
    {
    }
}

namespace ESRI.ArcGIS.CatalogUI
{
    using System.Windows.Forms;
    using ESRI.ArcGIS.Catalog;
    using ESRI.ArcGIS.DataSourcesOleDB;
    using ESRI.ArcGIS.Geometry;

    public interface IGxDialog
    {
        IGxObjectFilter ObjectFilter { set; }
        string Title { set; }
        string ButtonCaption { set; }
        bool DoModalOpen(int parentWindow, out IEnumGxObject selection);
    }

    /// <summary>
    /// A Windows Forms open-file dialog for an Excel workbook; the object it gives back is the
    /// workbook's first sheet, named workbook\sheet$.
    /// </summary>
    public class GxDialogClass : IGxDialog, IEnumGxObject, IGxObject
    {
        string title;
        bool given;

        public IGxObjectFilter ObjectFilter { set { } }
        public string Title { set { title = value; } }
        public string ButtonCaption { set { } }
        public string FullName { get; private set; }

        public bool DoModalOpen(int parentWindow, out IEnumGxObject selection)
        {
            selection = null;
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = title;
                dialog.Filter = "Excel workbooks (*.xls;*.xlsx)|*.xls;*.xlsx";
                if (dialog.ShowDialog() != DialogResult.OK) return false;
                FullName = dialog.FileName + "\\" + ExcelWorkspaceFactoryClass.ReadSheets(dialog.FileName).Keys.First() + "$";
            }
            given = false;
            selection = this;
            return true;
        }

        public IGxObject Next()
        {
            if (given) return null;
            given = true;
            return this;
        }
    }

    public interface ISpatialReferenceDialog
    {
        ISpatialReference DoModalCreate(bool allowProjected, bool allowGeographic, bool allowUnknown, int parentWindow);
    }

    /// <summary>
    /// A Windows Forms open-file dialog for a projection file (.prj); the spatial reference it
    /// gives back is made from the file's WKT text. Cancelled, it gives null.
    /// </summary>
    public class SpatialReferenceDialogClass : ISpatialReferenceDialog
    {
        public ISpatialReference DoModalCreate(bool allowProjected, bool allowGeographic, bool allowUnknown, int parentWindow)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Projection files (*.prj)|*.prj";
                if (dialog.ShowDialog() != DialogResult.OK) return null;
                return new WktSpatialReference(File.ReadAllText(dialog.FileName));
            }
        }
    }
}
