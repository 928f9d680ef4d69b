/*
 * Supplies candidate field-name lists for each kind of attribute and finds the first field of a
 * table that matches one of them. Each candidate string begins with a one-letter mark: e asks for
 * an exact case-insensitive match, s for a case-insensitive prefix, and c for a case-insensitive
 * substring. FindFN strips the mark, GetFN scans the fields in order using the test for that mark,
 * and the first non-empty result ends both loops. An empty string means no candidate matched.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.ArcScene;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Analyst3D;

namespace ArcSceneLib
{
    public class Gui
    {
        /// <summary>
        /// Candidates are tried in order, so an exact "X" field wins over a prefix match. Given
        /// fields "Xcoord" and "X", "eX" returns "X". Given only "Xcoord", "sX " fails and "sX"
        /// returns "Xcoord".
        /// </summary>
        public static string[] xFN()
        {
            return new string[] { "eX", "sX ", "sX" };
        }
        public static string[] yFN()
        {
            return new string[] { "eY", "sY ", "sY" };
        }
        public static string[] zFN()
        {
            return new string[] { "eZ", "sZ ", "sZ" };
        }
        /// <summary>
        /// Exact spellings come first and substring matches last. A field named "Dip_azim" misses
        /// every exact entry and "cdirection", then matches "cazimuth"? No: it contains "azim", so
        /// it is found by "cazim".
        /// </summary>
        public static string[] dipDirFN()
        {
            return new string[] 
                { 
                    "edip direction", "edip_direction", "edip direct", "edip_direct", "edip azimuth", "edip_azimuth",
                    "cdirection", "cazimuth", "cdirect", "cazim"
                };
        }
        public static string[] dipFN()
        {
            return new string[] { "edip", "cinclin" };
        }
        public static string[] widthFN()
        {
            return new string[] { "ewidth", "cwidth" };
        }
        public static string[] heightFN()
        {
            return new string[] { "eheight", "cheight" };
        }
        public static string[] thicknessFN()
        {
            return new string[] { "ethickness", "cthickness" };
        }
        public static string[] shapeFN()
        {
            return new string[] { "eshape", "cshape" };
        }
        public static string[] boreholeIdFN()
        {
            // All boreholes measurements refer to a given borehole.
            // Id within Excel for borehole with measurements is the same as corresponding Id in 
            // Excel sheet with boreholes!!!
            return new string[] { "eborehole id", "eborehole_id", "eboreholeid" };
        }
        public static string[] diameterFN()
        {
            return new string[] { "ediameter", "cdiameter" };
        }
        /// <summary>
        /// Because "edepth" and "cdepth" are also in baseDepthFN, one depth column can resolve both
        /// roles when no length or base field exists.
        /// </summary>
        public static string[] lengthFN()
        {
            // depth is used for borehole measurements and length for boreholes!!!
            return new string[] { "elength", "clength", "edepth", "cdepth" };
        }
        public static string[] distanceFN()
        {
            return new string[] { "edistance", "cdistance" };
        }
        /// <summary>
        /// The s entries carry a trailing "_" or space so that a prefix such as "a_" or "a1 "
        /// matches, while plain names like "area" do not.
        /// </summary>
        public static string[] aFN()
        {
            return new string[] { "ea", "ea1", "sa_", "sa ", "sa1_", "sa1 " };
        }
        public static string[] bFN()
        {
            return new string[] { "eb", "ea2", "sb_", "sb ", "sa2_", "sa2 " };
        }
        public static string[] cFN()
        {
            return new string[] { "ec", "ea3", "sc_", "sc ", "sa3_", "sa3 " };
        }
        public static string[] labelFN()
        {
            return new string[] { "elabel", "etext", "ename" };
        }
        public static string[] measurementFN()
        {
            // "height" deliberatelly not included!!!
            return new string[] { "evalue", "emeasurement", "cvalue", "cmeasurement" };
        }
        public static string[] baseDepthFN()
        {
            return new string[] { "ebase", "cbase", "edepth", "cdepth" };
        }

        // Marks: e - Excel field name, s - Shape field name, c - common
        public static string FindFN(string[] possiblefN, ref IFields f)
        {
            string templateFieldName = "";
            int i = 0;
            while (templateFieldName == "" && i < possiblefN.Length)
            {
                // The mark is the first character and the name is the rest. For example, "cinclin"
                // gives mark c and name "inclin".
                string mark = possiblefN[i].Substring(0, 1);
                string name = possiblefN[i].Remove(0, 1);
                templateFieldName = GetFN(ref f, name, mark);
                i++;
            }
            return templateFieldName;
        }

        /// <summary>
        /// Walks the fields from index 0 and returns the first one that passes the test for the
        /// given mark.
        /// </summary>
        private static string GetFN(ref IFields f, string name, string mark)
        {
            int numFields = f.FieldCount;
            string fieldName = "";
            int i = 0;
            while (fieldName == "" && i < numFields)
            {
                // A mark other than s, e or c runs no test, so fieldName stays "" and the search
                // goes on to the next candidate.
                if (mark == "s")
                    fieldName = SMarkCase(f.get_Field(i), name);
                if (mark == "e")
                    fieldName = EMarkCase(f.get_Field(i), name);
                if (mark == "c")
                    fieldName = CMarkCase(f.get_Field(i), name);
                i++;
            }
            return fieldName;
        }

        private static string SMarkCase(IField f, string name)
        {
            if (f.Name.StartsWith(name, StringComparison.OrdinalIgnoreCase))
                return f.Name;
            else
                return "";
        }

        /// <summary>
        /// This uses the same case-insensitive comparison as the validation code in Input, so "eX"
        /// matches "x" or "X".
        /// </summary>
        private static string EMarkCase(IField f, string name)
        {
            if (Input.CompStr(name, f.Name))
                return f.Name;
            else
                return "";
        }

        /// <summary>
        /// This matches the name anywhere in the field name. For example, "cwidth" matches
        /// "Vein_Width".
        /// </summary>
        private static string CMarkCase(IField f, string name)
        {
            if (f.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
                return f.Name;
            else
                return "";
        }
    }
}
