// Stand-in for ArcObjects' ESRI.ArcGIS.Geodatabase (ArcGIS can't be had here): fields and schemas,
// an in-memory table with cursors, the one where clause and ORDER BY postfix the callers write,
// distinct values, and the workspace and feature interfaces that the Excel and shapefile
// workspaces of this stand-in implement.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriFieldType
    {
        esriFieldTypeDouble,
        esriFieldTypeString,
        esriFieldTypeOID,
        esriFieldTypeGeometry
    }

    public enum esriFeatureType
    {
        esriFTSimple
    }

    public enum esriDatasetType
    {
        esriDTFeatureClass
    }

    public interface IGeometryDef
    {
        esriGeometryType GeometryType { get; }
        bool HasZ { get; }
        bool HasM { get; }
        ISpatialReference SpatialReference { get; }
    }

    public interface IGeometryDefEdit
    {
        esriGeometryType GeometryType_2 { set; }
        bool HasZ_2 { set; }
        bool HasM_2 { set; }
        ISpatialReference SpatialReference_2 { set; }
    }

    public class GeometryDefClass : IGeometryDef, IGeometryDefEdit
    {
        public esriGeometryType GeometryType { get; private set; }
        public bool HasZ { get; private set; }
        public bool HasM { get; private set; }
        public ISpatialReference SpatialReference { get; private set; }
        public esriGeometryType GeometryType_2 { set { GeometryType = value; } }
        public bool HasZ_2 { set { HasZ = value; } }
        public bool HasM_2 { set { HasM = value; } }
        public ISpatialReference SpatialReference_2 { set { SpatialReference = value; } }
    }

    public interface IField
    {
        string Name { get; }
        esriFieldType Type { get; }
        IGeometryDef GeometryDef { get; }
    }

    public interface IFieldEdit
    {
        string Name { set; }
        esriFieldType Type { set; }
    }

    public class FieldClass : IField, IFieldEdit
    {
        public string Name { get; set; }
        public esriFieldType Type { get; set; }
        public IGeometryDef GeometryDef { get; set; }
    }

    public interface IFields
    {
        int FieldCount { get; }
        IField get_Field(int index);
        int FindField(string name);
    }

    public interface IFieldsEdit
    {
        void AddField(IField field);
    }

    public class Fields : IFields, IFieldsEdit
    {
        readonly List<IField> fields = new List<IField>();

        public int FieldCount { get { return fields.Count; } }

        public IField get_Field(int index)
        {
            return fields[index];
        }

        public int FindField(string name)
        {
            return fields.FindIndex(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public void AddField(IField field)
        {
            fields.Add(field);
        }
    }

    public class FieldsClass : Fields
    {
    }

    public interface IRow
    {
        IFields Fields { get; }
        object get_Value(int index);
        void set_Value(int index, object value);
    }

    public interface ICursor
    {
        IRow NextRow();
    }

    public interface IQueryFilter
    {
        string WhereClause { get; set; }
    }

    public interface IQueryFilterDefinition
    {
        string PostfixClause { get; set; }
    }

    public class QueryFilterClass : IQueryFilter, IQueryFilterDefinition
    {
        public string WhereClause { get; set; }
        public string PostfixClause { get; set; }
    }

    public interface ITable
    {
        IFields Fields { get; }
        ICursor Search(IQueryFilter filter, bool recycling);
    }

    public interface IDataStatistics
    {
        string Field { set; }
        ICursor Cursor { set; }
        IEnumerator UniqueValues { get; }
    }

    public class DataStatisticsClass : IDataStatistics
    {
        string field;
        ICursor cursor;

        public string Field { set { field = value; } }
        public ICursor Cursor { set { cursor = value; } }

        // Each distinct value of the field once, over the cursor's rows, in the order first met.
        public IEnumerator UniqueValues
        {
            get
            {
                List<object> values = new List<object>();
                IRow row;
                while ((row = cursor.NextRow()) != null)
                {
                    int i = row.Fields.FindField(field);
                    if (i == -1) throw new Exception("Field \"" + field + "\" not found");
                    object v = row.get_Value(i);
                    if (!values.Contains(v)) values.Add(v);
                }
                return values.GetEnumerator();
            }
        }
    }

    /// <summary>
    /// A row of values over a schema. Values given to a Double field are held as doubles and to a
    /// String field as text; one that can't be converted throws, as a type mismatch does.
    /// </summary>
    public class RowClass : IRow
    {
        protected readonly object[] values;

        public RowClass(IFields fields)
        {
            Fields = fields;
            values = Enumerable.Repeat((object)DBNull.Value, fields.FieldCount).ToArray();
        }

        public IFields Fields { get; private set; }

        public object get_Value(int index)
        {
            return values[index];
        }

        public void set_Value(int index, object value)
        {
            esriFieldType type = Fields.get_Field(index).Type;
            if (value == null || value is DBNull) values[index] = DBNull.Value;
            else if (type == esriFieldType.esriFieldTypeDouble) values[index] = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            else if (type == esriFieldType.esriFieldTypeString) values[index] = value.ToString();
            else values[index] = value;
        }
    }

    /// <summary>
    /// Rows held in memory. Search takes a null filter (all rows), a where clause of the form
    /// field = 'text' ('' standing for ') compared with each value's text, and a postfix clause
    /// ORDER BY field, ascending, numbers as numbers.
    /// </summary>
    public class TableClass : ITable
    {
        static readonly Regex whereRx = new Regex(@"^\s*(\w+)\s*=\s*'((?:[^']|'')*)'\s*$");
        static readonly Regex orderRx = new Regex(@"^\s*ORDER\s+BY\s+(\w+)\s*$", RegexOptions.IgnoreCase);

        public TableClass(IFields fields)
        {
            Fields = fields;
            Rows = new List<IRow>();
        }

        public IFields Fields { get; private set; }
        public List<IRow> Rows { get; private set; }

        /// <summary>
        /// The recycling flag is ignored, so each row the cursor gives is its own object held in
        /// the table. In ArcObjects a recycling cursor hands back one row object that is refilled
        /// on each NextRow.
        /// </summary>
        public ICursor Search(IQueryFilter filter, bool recycling)
        {
            IEnumerable<IRow> rows = Rows;
            if (filter != null && !string.IsNullOrEmpty(filter.WhereClause))
            {
                Match m = whereRx.Match(filter.WhereClause);
                // Any other where clause throws here, while ArcObjects accepts the SQL syntax of
                // the data source.
                if (!m.Success) throw new NotImplementedException("Where clause not supported: " + filter.WhereClause);
                int i = FieldIndex(m.Groups[1].Value);
                string text = m.Groups[2].Value.Replace("''", "'");
                rows = rows.Where(r => System.Convert.ToString(r.get_Value(i), CultureInfo.InvariantCulture) == text);
            }
            string postfix = filter is IQueryFilterDefinition ? ((IQueryFilterDefinition)filter).PostfixClause : null;
            if (!string.IsNullOrEmpty(postfix))
            {
                Match m = orderRx.Match(postfix);
                // Only an ascending ORDER BY on one field is taken. Postfix clauses that
                // ArcObjects accepts, such as DESC or several fields, throw here.
                if (!m.Success) throw new NotImplementedException("Postfix clause not supported: " + postfix);
                int i = FieldIndex(m.Groups[1].Value);
                rows = rows.OrderBy(r => r.get_Value(i), Comparer<object>.Create(CompareValues));
            }
            return new CursorClass(rows.ToList());
        }

        int FieldIndex(string name)
        {
            int i = Fields.FindField(name);
            if (i == -1) throw new Exception("Field \"" + name + "\" not found");
            return i;
        }

        static int CompareValues(object a, object b)
        {
            if (a is double && b is double) return ((double)a).CompareTo((double)b);
            if (a is DBNull) return b is DBNull ? 0 : -1;
            if (b is DBNull) return 1;
            return string.CompareOrdinal(a.ToString(), b.ToString());
        }
    }

    public class CursorClass : ICursor
    {
        readonly IEnumerator<IRow> rows;

        public CursorClass(IEnumerable<IRow> rows)
        {
            this.rows = rows.GetEnumerator();
        }

        public IRow NextRow()
        {
            return rows.MoveNext() ? rows.Current : null;
        }
    }

    public interface IWorkspace
    {
    }

    public interface IWorkspace2
    {
        bool get_NameExists(esriDatasetType type, string name);
    }

    public interface IWorkspaceFactory
    {
        IWorkspace OpenFromFile(string fileName, int hWnd);
    }

    public interface IFeature : IRow
    {
        IGeometry Shape { get; set; }
        void Store();
    }

    public interface IFeatureClass
    {
        IFields Fields { get; }
        IFeature CreateFeature();
    }

    public interface IFeatureWorkspace
    {
        ITable OpenTable(string name);
        IFeatureClass CreateFeatureClass(string name, IFields fields, UID clsid, UID extClsid,
            esriFeatureType featureType, string shapeFieldName, string configKeyword);
    }

    public interface IFeatureClassDescription
    {
        string ShapeFieldName { get; }
    }

    public interface IObjectClassDescription
    {
        IFields RequiredFields { get; }
    }

    public class FeatureClassDescriptionClass : IFeatureClassDescription, IObjectClassDescription
    {
        public string ShapeFieldName { get { return "Shape"; } }

        // A new object-id field and a new shape field with its own geometry definition each call.
        public IFields RequiredFields
        {
            get
            {
                Fields fields = new FieldsClass();
                fields.AddField(new FieldClass { Name = "OBJECTID", Type = esriFieldType.esriFieldTypeOID });
                fields.AddField(new FieldClass { Name = ShapeFieldName, Type = esriFieldType.esriFieldTypeGeometry, GeometryDef = new GeometryDefClass() });
                return fields;
            }
        }
    }
}
