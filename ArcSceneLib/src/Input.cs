/*
 * Opens spreadsheet and shapefile tables through ArcObjects workspace factories and validates them
 * against a set of resolved field names. FieldNames holds the actual column name chosen for each
 * attribute role, with "" when a role is unresolved, and lists the roles that must hold numbers.
 * Check.CheckTable first checks the name and type of every field, then walks every row checking
 * values by role, stopping at the first failure after showing a message box. Other helpers split
 * catalog paths, open workspaces and tables, find field indexes, take a column minimum, gather
 * distinct values and build query filters. Most failures are reported by a message box together
 * with a null or false result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.ArcScene;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Analyst3D;
using ESRI.ArcGIS.DataSourcesFile;

namespace ArcSceneLib
{
    public class Input
    {
        /// <summary>
        /// Each property holds the table column resolved for one role, for example by Gui.FindFN.
        /// An empty string means the role has no column.
        /// </summary>
        public class FieldNames
        {
            // Names of fields that must hold numeric values
            private List<string> numericFN;

            string xName;
            string yName;
            string zName;
            string dipDirName;
            string dipName;
            string widthName;
            string heightName;
            string thicknessName;
            string boreholeIdName;
            string diameterName;
            string lengthName;
            string distanceName;
            string aName;
            string bName;
            string cName;
            string shapeName;
            string labelName;
            string measurementName;
            string baseDepthName;

            public string x
            {
                get { return xName; }
                set { xName = value; }
            }
            public string y
            {
                get { return yName; }
                set { yName = value; }
            }
            public string z
            {
                get { return zName; }
                set { zName = value; }
            }
            public string dipDir
            {
                get { return dipDirName; }
                set { dipDirName = value; }
            }
            public string dip
            {
                get { return dipName; }
                set { dipName = value; }
            }
            public string width
            {
                get { return widthName; }
                set { widthName = value; }
            }
            public string height
            {
                get { return heightName; }
                set { heightName = value; }
            }
            public string thickness
            {
                get { return thicknessName; }
                set { thicknessName = value; }
            }
            public string boreholeId
            {
                get { return boreholeIdName; }
                set { boreholeIdName = value; }
            }
            public string diameter
            {
                get { return diameterName; }
                set { diameterName = value; }
            }
            public string length
            {
                get { return lengthName; }
                set { lengthName = value; }
            }
            public string distance
            {
                get { return distanceName; }
                set { distanceName = value; }
            }
            public string a
            {
                get { return aName; }
                set { aName = value; }
            }
            public string b
            {
                get { return bName; }
                set { bName = value; }
            }
            public string c
            {
                get { return cName; }
                set { cName = value; }
            }
            public string shape
            {
                get { return shapeName; }
                set { shapeName = value; }
            }
            public string label
            {
                get { return labelName; }
                set { labelName = value; }
            }
            public string measurement
            {
                get { return measurementName; }
                set { measurementName = value; }
            }
            public string baseDepth
            {
                get { return baseDepthName; }
                set { baseDepthName = value; }
            }

            public FieldNames()
            {
                x = "";
                y = "";
                z = "";
                dipDir = "";
                dip = "";
                width = "";
                height = "";
                thickness = "";
                boreholeId = "";
                diameter = "";
                length = "";
                distance = "";
                a = "";
                b = "";
                c = "";
                shape = "";
                label = "";
                measurement = "";
                baseDepth = "";

                numericFN = new List<string>();
            }

            /// <summary>
            /// Includes every role except boreholeId, shape and label. Unresolved roles add ""
            /// entries. The same list instance is cleared and returned each time, so a list from an
            /// earlier call changes when this is called again.
            /// </summary>
            public List<String> NumericFN()
            {
                numericFN.Clear();
                numericFN.Add(x);
                numericFN.Add(y);
                numericFN.Add(z);
                numericFN.Add(dipDir);
                numericFN.Add(dip);
                numericFN.Add(width);
                numericFN.Add(height);
                numericFN.Add(thickness);
                numericFN.Add(diameter);
                numericFN.Add(length);
                numericFN.Add(distance);
                numericFN.Add(a);
                numericFN.Add(b);
                numericFN.Add(c);
                numericFN.Add(measurement);
                numericFN.Add(baseDepth);
                return numericFN;
            }
        }

        /// <summary>
        /// This is a case-insensitive comparison that follows the current culture. Two nulls
        /// compare equal.
        /// </summary>
        public static bool CompStr(string str1, string str2)
        {
            if (String.Compare(str1, str2, true) == 0)
                return true;
            else
                return false;
        }

        public static IWorkspaceFactory ExcelWorkspaceFactory()
        {
            return new ESRI.ArcGIS.DataSourcesOleDB.ExcelWorkspaceFactoryClass();
        }

        public class Check
        {
            /// <summary>
            /// The schema is checked before the row scan, so rows are only read once every field
            /// has a valid name and type.
            /// </summary>
            public static bool CheckTable(ref ITable table, ref FieldNames fN)
            {
                // Check field names
                if (!CheckFields(table.Fields, ref fN))
                    return false;

                // Check numeric fields and value ranges
                return LoopTable(ref table, ref fN);
            }

            private static bool LoopTable(ref ITable table, ref FieldNames fN)
            {
                // Passing true gives a recycling cursor, so the same row object is reused by each
                // NextRow call and rows must not be kept.
                ICursor cursor = table.Search(null, true);
                IRow row;
                try
                {
                    while ((row = cursor.NextRow()) != null)
                    {
                        // The first bad row stops the scan. The finally block still releases the
                        // cursor.
                        bool b = CheckValues(ref row, ref fN);
                        if (!b)
                            return false;
                    }
                }
                finally
                {
                    if (Marshal.IsComObject(cursor)) Marshal.ReleaseComObject(cursor);
                }
                return true;
            }

            /// <summary>
            /// Every field of the table is checked, not just the resolved ones. The first failure
            /// stops the loop, and only its message is shown.
            /// </summary>
            public static bool CheckFields(IFields fields, ref FieldNames fN)
            {
                for (int i = 0; i < fields.FieldCount; i++)
                {
                    if (!CheckFieldName(fields.get_Field(i).Name) ||
                        !CheckNumField(fields.get_Field(i), ref fN))
                        return false;
                }
                return true;
            }

            /// <summary>
            /// For example, "Dip Dir" fails the character rule and "dip_direction" (13 characters)
            /// fails the length rule. The pattern uses *, so an empty name passes.
            /// </summary>
            public static bool CheckFieldName(string name)
            {
                // Check if only alphanumeric or underscore characters
                Regex rx = new Regex(@"^[a-zA-Z0-9_]*$");
                bool b = rx.IsMatch(name);
                if (!b)
                {
                    MessageBox.Show("Incorrect field name \"" + name +
                        "\" (should contain only alphanumeric or underscore characters, white spaces are also forbidden)!");
                    return false;
                }

                // Check if no more than 10 characters
                b = name.Length <= 10;
                if (!b)
                {
                    MessageBox.Show("Incorrect field name \"" + name + "\" (contains more than 10 characters)!");
                    return false;
                }

                return true;
            }

            /// <summary>
            /// A field is checked only if its name equals one of the resolved numeric roles, and
            /// then it must be of type double. For example, an x column stored as integers fails
            /// here, before any row is read.
            /// </summary>
            public static bool CheckNumField(IField field, ref FieldNames fN)
            {
                bool fnMark = false;
                List<string> nfN = fN.NumericFN();
                for (int i = 0; i < nfN.Count; i++)
                {
                    if (CompStr(field.Name, nfN[i]))
                        fnMark = true;
                }
                if (!fnMark)
                    return true;

                if (field.Type == esriFieldType.esriFieldTypeDouble)
                    return true;
                else
                {
                    MessageBox.Show("All values in field \"" + field.Name + "\" must be numeric!");
                    return false;
                }
            }

            /// <summary>
            /// Each field is tested against the roles in the order shown, and the first role whose
            /// name matches decides the single check applied. Fields that match no role pass. The
            /// bounds are inclusive for dipDir (0 to 360) and dip (-90 to 90), and the other listed
            /// roles must be greater than zero.
            /// </summary>
            public static bool CheckValues(
                ref IRow row,
                ref FieldNames fN)
            {
                // First pass through all fields
                for (int i = 0; i < row.Fields.FieldCount; i++)
                {
                    bool b = true;
                    string fieldName = row.Fields.get_Field(i).Name;

                    // Check numeric fields

                    if (CompStr(fieldName, fN.x))
                        b = CheckNumeric(ref row, fN.x);
                    else if (CompStr(fieldName, fN.y))
                        b = CheckNumeric(ref row, fN.y);
                    else if (CompStr(fieldName, fN.z))
                        b = CheckNumeric(ref row, fN.z);

                    else if (CompStr(fieldName, fN.dipDir))
                        b = CheckRange(ref row, fN.dipDir, 0, 360);
                    else if (CompStr(fieldName, fN.dip))
                        b = CheckRange(ref row, fN.dip, -90, 90);
                    else if (CompStr(fieldName, fN.width))
                        b = CheckPositive(ref row, fN.width);
                    else if (CompStr(fieldName, fN.height))
                        b = CheckPositive(ref row, fN.height);
                    else if (CompStr(fieldName, fN.thickness))
                        b = CheckPositive(ref row, fN.thickness);
                    else if (CompStr(fieldName, fN.diameter))
                        b = CheckPositive(ref row, fN.diameter);
                    else if (CompStr(fieldName, fN.length))
                        b = CheckPositive(ref row, fN.length);
                    else if (CompStr(fieldName, fN.distance))
                        b = CheckPositive(ref row, fN.distance);
                    else if (CompStr(fieldName, fN.a))
                        b = CheckPositive(ref row, fN.a);
                    else if (CompStr(fieldName, fN.b))
                        b = CheckPositive(ref row, fN.b);
                    else if (CompStr(fieldName, fN.c))
                        b = CheckPositive(ref row, fN.c);
                    else if (CompStr(fieldName, fN.baseDepth))
                        b = CheckPositive(ref row, fN.baseDepth);

                    if (!b)
                        return false;
                }
                return true;
            }
            public static bool CheckNumeric(ref IRow row, string fieldName)
            {
                try
                {
                    Convert.ToDouble(ref row, fieldName);
                }
                catch (System.NullReferenceException e)
                {
                    // A NullReferenceException gets an extra hint about leading spaces in field
                    // names.
                    MessageBox.Show(e.Message + "\r\nCheck if a field name does not begin with a space character.");
                    return false;
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                    return false;
                }

                return true;
            }
            /// <summary>
            /// The value is read again after the numeric check has passed. The bounds are
            /// inclusive: with 0 to 360, the value 360 passes and 360.5 fails.
            /// </summary>
            public static bool CheckRange(
                ref IRow row,
                string fieldName,
                double min,
                double max)
            {
                // Check if a field is numeric only
                if (!CheckNumeric(ref row, fieldName))
                    return false;

                // Check range of values
                double value = Convert.ToDouble(ref row, fieldName);
                if (value < min || value > max)
                {
                    MessageBox.Show(
                        "Values in field \"" + fieldName + "\" must be within the interval <" +
                        min + "°, " + max + "°>!");
                    return false;
                }
                return true;
            }
            /// <summary>
            /// Zero counts as a failure, so only values strictly greater than zero pass.
            /// </summary>
            public static bool CheckPositive(ref IRow row, string fieldName)
            {
                // Check if a field is numeric only
                if (!CheckNumeric(ref row, fieldName))
                    return false;

                // Check if positive
                double value = Convert.ToDouble(ref row, fieldName);
                if (value <= 0)
                {
                    MessageBox.Show("Values in field \"" + fieldName + "\" must be positive!");
                    return false;
                }
                return true;
            }

        }

        /// <summary>
        /// Returns -1 when the field is missing, after showing a message. Callers must test for -1
        /// before using the index.
        /// </summary>
        public static int FieldIdx(ref IRow row, string fieldName)
        {
            int idx = row.Fields.FindField(fieldName);
            if (idx == -1)
                MessageBox.Show("ArcSceneLib.Input.FieldIdx error: field \"" + fieldName + "\" not found!");
            return idx;
        }

        /// <summary>
        /// Takes the text after the last backslash. For example, "C:\data\book.xls\Sheet1" gives
        /// "Sheet1". A name with no backslash throws instead of showing a message.
        /// </summary>
        public static string FileName(string fullName)
        {
            int i = fullName.LastIndexOf("\\");
            if (i == -1)
                throw new Exception("ArcSceneLib.Input.FileName error: cannot get file name from \"" + fullName + "\"");
            return fullName.Substring(i + 1);
        }

        /// <summary>
        /// Takes the text before the last backslash. For example, "C:\data\book.xls\Sheet1" gives
        /// "C:\data\book.xls", which XlsTable opens as the workspace.
        /// </summary>
        public static string Path(string fullName)
        {
            int i = fullName.LastIndexOf("\\");
            if (i == -1)
                throw new Exception("ArcSceneLib.Input.Path error: cannot get path from \"" + fullName + "\"");
            return fullName.Remove(i);
        }

        /// <summary>
        /// The cursor must yield at least one row, because the first row seeds the minimum. The
        /// method consumes the whole cursor and releases it, so the caller must not use the cursor
        /// afterwards.
        /// </summary>
        public static double MinVal(ICursor c, string fieldName)
        {
            IRow r = c.NextRow();
            double min = Convert.ToDouble(ref r, fieldName);
            while ((r = c.NextRow()) != null)
            {
                double val = Convert.ToDouble(ref r, fieldName);
                if (val < min)
                    min = val;
            }
            if (Marshal.IsComObject(c)) Marshal.ReleaseComObject(c);
            return min;
        }

        /// <summary>
        /// The path is the folder given to the shapefile workspace factory. Any failure to open it
        /// gives a message and null.
        /// </summary>
        public static IFeatureWorkspace ShpFeatureWorkspace(string path)
        {
            IWorkspaceFactory workspaceFactory = new ShapefileWorkspaceFactoryClass();
            IWorkspace workspace = null;
            try
            {
                workspace = workspaceFactory.OpenFromFile(path, 0);
            }
            catch
            {
                MessageBox.Show(
                    "ArcSceneLib.Input.ShpFeatureWorkspace error: cannot create a new feature workspace from path \""
                    + path + "\".");
                return null;
            }
            return (IFeatureWorkspace)workspace;
        }

        /// <summary>
        /// The parse uses the current culture's number format. On failure, value stays 0 and the
        /// method returns false after a message.
        /// </summary>
        public static bool StrToDouble(string text, out double value)
        {
            value = 0;
            try
            {
                value = Double.Parse(text);
            }
            catch
            {
                MessageBox.Show("ArcSceneLib.Input.StrToDouble error: Invalid input \"" + text + "\"");
                return false;
            }
            return true;
        }

        public static ITable XlsTable(string fullName)
        {
            // The full name is workbook\sheet, as the catalog dialog gives it: the spreadsheet file
            // becomes the workspace and the sheet name after it the table name.
            return XlsTable(FileName(fullName), Path(fullName));
        }

        /// <summary>
        /// Opens the spreadsheet file as an Excel workspace, then opens the named sheet through the
        /// overload below. Returns null with a message if either step fails.
        /// </summary>
        public static ITable XlsTable(string tableName, string tablePath)
        {
            IWorkspaceFactory workspaceFactory = ExcelWorkspaceFactory();
            IWorkspace workspace = null;
            try
            {
                workspace = workspaceFactory.OpenFromFile(tablePath, 0);
            }
            catch
            {
                MessageBox.Show(
                    "ArcSceneLib.Input.XlsTable error: Workspace cannot be opened from path \"" + tablePath + "\".");
                return null;
            }

            return XlsTable(tableName, workspace);
        }

        /// <summary>
        /// The workspace is used through IFeatureWorkspace to open the table by name. Returns null
        /// with a message if OpenTable throws.
        /// </summary>
        public static ITable XlsTable(string tableName, IWorkspace w)
        {
            IFeatureWorkspace featureWorkspace = (IFeatureWorkspace)w;

            ITable table = null;
            try
            {
                table = featureWorkspace.OpenTable(tableName);
            }
            catch
            {
                MessageBox.Show("ArcSceneLib.Input.OpenXlsTable error: xls table cannot be opened.");
                return null;
            }

            return table;
        }

        // Used for comboBoxes
        public static IEnumerator DistinctVal(ref ITable table, string fieldName)
        {
            IEnumerator allDistinctValEnum;

            ICursor cursor = table.Search(null, false);

            IDataStatistics dataStatistics = new DataStatisticsClass();
            dataStatistics.Field = fieldName;
            dataStatistics.Cursor = cursor;

            try
            {
                allDistinctValEnum = dataStatistics.UniqueValues;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return null;
            }
            finally
            {
                if (Marshal.IsComObject(cursor)) Marshal.ReleaseComObject(cursor);
            }

            return allDistinctValEnum;
        }

        /// <summary>
        /// The postfix clause goes after the where clause, for example "ORDER BY depth" to sort the
        /// rows a cursor returns.
        /// </summary>
        public static IQueryFilter QueryFilter(string whereClause, string postfixClause)
        {
            IQueryFilter queryFilter = new QueryFilterClass();
            queryFilter.WhereClause = whereClause;

            IQueryFilterDefinition queryFilterDef = (IQueryFilterDefinition)queryFilter;
            queryFilterDef.PostfixClause = postfixClause;

            return queryFilter;
        }
    }
}
