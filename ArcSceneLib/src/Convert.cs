using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ArcSceneLib
{    
    public class Convert
    {
        public static int FieldIdx(ref IRow row, string fieldName)
        {
            int fieldIdx = row.Fields.FindField(fieldName);
            // FindField returns -1 for a name that is not in the row's fields, and that is turned
            // into an exception here.
            if (fieldIdx == -1) throw new Exception("ArcSceneLib.Convert.FieldIdx error: Field \"" + fieldName + "\" not found!");
            return fieldIdx;
        }

        /// <summary>
        /// The field is read as degrees clockwise from north. It is converted to radians and then
        /// passed with xAxisAzim to Geometry.AngleFromX.
        /// </summary>
        public static double ToAngleFromX(ref IRow row, string fieldName, double xAxisAzim)
        {
            double angleFromNorthCW;
            try
            {
                angleFromNorthCW = ToDouble(ref row, fieldName);
            }
            catch
            {
                throw;
            }
            angleFromNorthCW = Geometry.DegToRad(angleFromNorthCW);
            return Geometry.AngleFromX(angleFromNorthCW, xAxisAzim);
        }

        public static double ToDiameter(ref IRow row, string fieldName)
        {
            double diameterMM;
            try
            {
                diameterMM = ToDoublePos(ref row, fieldName);
            }
            catch
            {
                throw;
            }
            // Millimetres to metres: 250 becomes 0.25.
            return (diameterMM / 1000);
        }

        public static double ToDip(ref IRow row, string fieldName)
        {
            double dip;
            try
            {
                dip = ToDouble(ref row, fieldName);
            }
            catch
            {
                throw;
            }
            // Only a unit change from degrees to radians; the range of the value is not checked.
            return Geometry.DegToRad(dip);
        }

        public static double ToDouble(ref IRow row, string fieldName)
        {
            double doubleVal = 0.00;
            try
            {
                int fieldIdx = FieldIdx(ref row, fieldName);
                // A null or non-numeric value throws, like a missing field.
                if (!Double.TryParse(row.get_Value(fieldIdx).ToString(), out doubleVal)) throw new FormatException();
            }
            catch
            {
                // Any failure, including a missing field, is replaced by this one message, so the
                // FieldIdx message does not reach the caller.
                throw new Exception("ArcSceneLib.Convert.ToDouble error: Cannot convert row value to double in field \"" + fieldName + "\"!");
            }
            return doubleVal;
        }

        public static double ToDoublePos(ref IRow row, string fieldName)
        {
            double doubleVal;
            try
            {
                doubleVal = ToDouble(ref row, fieldName);
            }
            catch
            {
                throw;
            }
            // Zero counts as invalid as well as negatives.
            if (doubleVal <= 0) throw new Exception("ArcSceneLib.Convert.ToDoublePos error: Values in field \"" + fieldName + "\" must be bigger than zero!");
            return doubleVal;
        }

        public static bool ToIsEllipse(ref IRow row, string fieldName)
        {
            string val;
            try
            {
                val = ToString(ref row, fieldName);
            }
            catch
            {
                throw;
            }
            // Only these five tokens give true, as judged by Input.CompStr. Any other text,
            // including an empty value, gives false.
            if (Input.CompStr(val,"ellipse") || Input.CompStr(val, "e") || Input.CompStr(val, "1") || Input.CompStr(val, "yes") || Input.CompStr(val, "y")) return true;
            else return false;
        }

        public static IPoint ToPoint(ref IRow row, string xFieldName, string yFieldName, string zFieldName)
        {
            double x, y, z;
            try
            {
                // Fields are read in x, y, z order, so the first field that fails is the one named
                // in the exception and no point is built.
                x = ToDouble(ref row, xFieldName);
                y = ToDouble(ref row, yFieldName);
                z = ToDouble(ref row, zFieldName);
            }
            catch
            {
                throw;
            }
            return Geometry.ConstructPoint3D(x, y, z); 
        }

        public static string ToString(ref IRow row, string fieldName)
        {
            int fieldIdx;
            try
            {
                fieldIdx = FieldIdx(ref row, fieldName);
            }
            catch
            {
                throw;
            }
            // The raw value is returned as text without parsing or trimming.
            return row.get_Value(fieldIdx).ToString();
        }

        public static double ToThickness(ref IRow row, string fieldName)
        {
            // Same millimetre-to-metre scaling as ToDiameter: 12 becomes 0.012, and zero or
            // negative values throw.
            return (ToDoublePos(ref row, fieldName) / 1000);
        }
    }
}
