/*
 * Builds shapefile feature classes and writes features into them through ArcObjects. Field sets
 * are made from parallel name and type lists or from an existing IFields, and always follow the
 * required fields, whose shape field is set to the given geometry type and spatial reference with
 * Z and M enabled. CreateFC opens a shapefile workspace through Input and creates the class there.
 * CreateFeature overloads store the geometry first, then copy attributes by index offset or by
 * name and store again. Several helpers report problems with a MessageBox and return null or true
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using static ArcSceneLib.FeatPars;
using ESRI.ArcGIS.Geometry;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;

namespace ArcSceneLib
{
    public class Output
    {
        
        /// <summary>
        /// Copies source field i into feature field i+2, skipping the two required fields FCFields
        /// puts first. A row with 3 fields writes feature fields 2, 3 and 4. Any failing field is
        /// silently skipped and left unset.
        /// </summary>
        public static void AddAttributes(ref IFeature f, ref IRow row)
        {
            int n = row.Fields.FieldCount;
            for (int i = 0; i < n; i++)
            {
                try
                {
                   f.set_Value(i + 2, row.get_Value(i));
                }
                catch{}
            }
        }
        
        
        
        /// <summary>
        /// Pairs data[i] with the name of attributes.fields field i+2 and sets the value by that
        /// name, so data holds no entries for the leading required fields. A failing lookup, such
        /// as an index past the last field, is skipped.
        /// </summary>
        public static void AddAttributes(ref IFeature f, ref Attributes attributes)
        {
            for (int i=0; i < attributes.data.Count; i++)
            {
                try
                {
                    SetValue(ref f, attributes.fields.get_Field(i+2).Name, attributes.data[i]);
                }
                catch { }
            }
        }
        
        /// <summary>
        /// Names and types must have equal counts. For example, names ["H","Z"] with types [Double,
        /// Double] give the required fields followed by H and Z.
        /// </summary>
        public static IFields FCFields(ref List<string> fieldNames, ref List<esriFieldType> fieldTypes, esriGeometryType gT, ISpatialReference sR)
        {
            if (fieldNames.Count != fieldTypes.Count)
                throw new Exception("ArcSceneLib.Output.FCFields error - different counts of field names and field types!");

            IFields tableFields = new FieldsClass();
            IFieldsEdit tableFieldsEdit = (IFieldsEdit)tableFields;
                       
            for (int i = 0; i < fieldNames.Count; i++)
            {
                tableFieldsEdit.AddField(Field(fieldNames[i], fieldTypes[i]));
            }
                        
            return FCFields(ref tableFields, gT, sR);
        }
        /// <summary>
        /// Starts from the configured required fields and appends every field of f in order, so
        /// field i of f ends up after the required ones.
        /// </summary>
        public static IFields FCFields(ref IFields f, esriGeometryType gT, ISpatialReference sR)
        {
            IFields tableFields = GeometryDefField(sR, gT);
            IFieldsEdit tableFieldsEdit = (IFieldsEdit)tableFields;
            int n = f.FieldCount;
            for (int i = 0; i < n; i++)
            {
                tableFieldsEdit.AddField(f.get_Field(i));
            }
            return tableFields;
        }
        
        
        public static void CreateFeature(ref IFeatureClass fC, ref IGeometry geometry)
        {
            try
            {
                IFeature feature = fC.CreateFeature();
                feature.Shape = geometry;
                feature.Store();
            }
            catch (Exception e)
            {
                // The new exception's message begins with the original message. Only that text is
                // carried over.
                throw new Exception(e.Message + " ArcSceneLib.Output.CreateFeature error: Cannot create a new feature.");
            }
        }
        
        /// <summary>
        /// The shape is stored before attributes are copied, so the feature and its geometry are
        /// already saved if copying fails. The second Store saves the attribute values.
        /// </summary>
        public static void CreateFeature(ref IFeatureClass fC, ref IGeometry geometry, ref IRow attributes)
        {
            IFeature feature = null;
            try
            {
                feature = fC.CreateFeature();
                feature.Shape = geometry;
                feature.Store();
                AddAttributes(ref feature, ref attributes);
                feature.Store();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + " ArcSceneLib.Output.CreateFeature error: Cannot create a new feature.");
            }
        }
        /// <summary>
        /// Same order as the IRow overload, but attributes are matched by field name through
        /// SetValue.
        /// </summary>
        public static void CreateFeature(ref IFeatureClass fC, ref IGeometry geometry, ref Attributes attributes)
        {
            try
            {
                IFeature feature = fC.CreateFeature();
                feature.Shape = geometry;
                feature.Store();
                AddAttributes(ref feature, ref attributes);
                feature.Store();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + " ArcSceneLib.Output.CreateFeature error: Cannot create a new feature.");
            }
        }
        
        /// <summary>
        /// Creates a simple feature class named "Shape" for its shape field, with no class or
        /// extension identifiers. Any failure shows a message and returns null, so callers must
        /// check for null.
        /// </summary>
        public static IFeatureClass CreateFC(string path, string name, IFields fields)
        {
            IFeatureWorkspace fW = Input.ShpFeatureWorkspace(path);
            IFeatureClass fC = null;

            try
            {
                fC = fW.CreateFeatureClass(name, fields, (UID)null, (UID)null, esriFeatureType.esriFTSimple, "Shape", "");
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + " ArcSceneLib.Output.FeatureClass error: Cannot create a new feature class.");
                return null;
            }
            return fC;
        }
        /// <summary>
        /// fullName is split by Input into folder and file name. Errors from FCFields happen before
        /// the try block and propagate, but creation errors return null.
        /// </summary>
        public static IFeatureClass CreateFC(IFields tableFields, string fullName, esriGeometryType type, ISpatialReference sR)
        {
            IFields fields = FCFields(ref tableFields, type, sR);
            IFeatureClass fC;
            try
            {
                fC = CreateFC(Input.Path(fullName), Input.FileName(fullName), fields);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return null;
            }
            return fC;
        }

        /// <summary>
        /// Only the name and type are set, and all other field properties keep their defaults.
        /// </summary>
        public static IField Field(string name, esriFieldType type)
        {
            IField result = new FieldClass();
            IFieldEdit resultEdit = (IFieldEdit)result;

            resultEdit.Name = name;
            resultEdit.Type = type;
            return result;
        }
        
        /// <summary>
        /// The shape field is found by the description's shape field name and edited in place, so
        /// the returned collection already holds the configured geometry definition.
        /// </summary>
        public static IFields GeometryDefField(ISpatialReference sR, esriGeometryType gT)
        {
            IFeatureClassDescription fCD = new FeatureClassDescriptionClass();
            IObjectClassDescription fCOD = (IObjectClassDescription)fCD;
            IFields tableFields = fCOD.RequiredFields;
            int shapeFieldIndex = tableFields.FindField(fCD.ShapeFieldName);

            IField geometryField = tableFields.get_Field(shapeFieldIndex);
            GeometryDef(ref geometryField, sR, gT);
            return tableFields;
        }
        public static void GeometryDef(ref IField field, ISpatialReference sR, esriGeometryType gT)
        {
            IGeometryDef geometryDef = field.GeometryDef;
            IGeometryDefEdit geometryDefEdit = (IGeometryDefEdit)geometryDef;
            geometryDefEdit.GeometryType_2 = gT;
            // Z and M are enabled for every geometry type, whatever gT is.
            geometryDefEdit.HasM_2 = true;
            geometryDefEdit.HasZ_2 = true;
            geometryDefEdit.SpatialReference_2 = sR;
        }

        public static void SetValue(ref IRow row, string fieldName, object value)
        {
            int fieldIndex = row.Fields.FindField(fieldName);
            // A missing field leaves the row unchanged and only shows a message. A failed set is
            // rethrown.
            if (fieldIndex == -1)
            {
                MessageBox.Show("ArcSceneLib.Output.SetValue error: field \"" + fieldName + "\" not found!");
                return;
            }
            try
            {
                row.set_Value(fieldIndex, value);                  
            }
            catch (Exception e)
            {
               throw e;
            }
        }
        public static void SetValue(ref IFeature feature, string fieldName, object value)
        {
            // There is no not-found check here. A missing field gives -1, set_Value then throws,
            // and the catch below handles it.
            int fieldIndex = feature.Fields.FindField(fieldName);
            try
            {
                feature.set_Value(fieldIndex, value);
            }
            catch (Exception e)
            {
                // On failure the feature is stored with whatever values were already set, and the
                // error is shown.
                feature.Store();
                MessageBox.Show(e.Message + " ArcSceneLib.Output.SetValue error: field \"" + fieldName + "\" cannot be set!");
            }

        }   
        
        /// <summary>
        /// Appends the text of Geometry.RadToDeg(xAxisAzim) before the extension. "C:\out\a"
        /// becomes "C:\out\a.shp" and then "C:\out\a_&lt;value&gt;.shp". Replace affects every
        /// ".shp" in the path, and names shorter than 4 characters give an empty string.
        /// </summary>
        public static string AzimToName(string fullName, double xAxisAzim)
        {
            string result;
            if (fullName.Length < 4)
                return "";
            if (fullName.Substring(fullName.Length - 4) != ".shp")
                fullName += ".shp";
            result = Geometry.RadToDeg(xAxisAzim).ToString();
            return fullName.Replace(".shp", "_" + result + ".shp");
        }

        /// <summary>
        /// If Input cannot split the name, the method shows a message and returns true, the same
        /// answer as an existing file.
        /// </summary>
        public static bool ShpExists(string fullName)
        {
            string path = "";
            string name = "";
            try
            {
                path = Input.Path(fullName);
                name = Input.FileName(fullName);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return true;
            }
            return ShpExists(path, name);
        }
        /// <summary>
        /// The folder is opened as a shapefile workspace, and an open failure also returns true.
        /// </summary>
        public static bool ShpExists(string path, string fileName)
        {

            IWorkspaceFactory workspaceFactory = new ESRI.ArcGIS.DataSourcesFile.ShapefileWorkspaceFactoryClass();
            IWorkspace2 wS = null;
            try
            {
                wS = (IWorkspace2)workspaceFactory.OpenFromFile(path, 0);
            }
            catch 
            {
                MessageBox.Show("ArcSceneLib.Output.ShpExists error: Cannot get workspace from path: \"" + path + "\"!");
                return true;
            }
            return ObjectExists(wS, fileName);
        }
        /// <summary>
        /// Checks only for a feature class dataset with that name and shows a message when one
        /// exists.
        /// </summary>
        public static bool ObjectExists(IWorkspace2 w2, string name)
        {
            if (w2.get_NameExists(esriDatasetType.esriDTFeatureClass, name)) 
            {
                MessageBox.Show("ArcSceneLib.Output.ObjectExists error: Object \"" + name + "\" already exists!");
                return true;
            
            }
            else
                return false;
           
        }
        
        /// <summary>
        /// Creates the Access workspace factory through COM by ProgID. Each call makes a new
        /// instance.
        /// </summary>
        public static IWorkspaceFactory AccessWF()
        {
            System.Type type = System.Type.GetTypeFromProgID("esriDataSourcesGDB.AccessWorkspaceFactory");
            return (IWorkspaceFactory)System.Activator.CreateInstance(type);
        }
    }
}
