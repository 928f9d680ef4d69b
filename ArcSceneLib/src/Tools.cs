/*
 * Builds 3D geological features in ArcScene feature classes from single sets of values, from table
 * rows, or from whole tables: boreholes, planar structures and ellipsoids as multipatches, and
 * logging curves as points plus a polyline. For each object kind a FeatPars parameter object is
 * built from values or a row, and its set flag gates the work; then CreateGeometry,
 * Output.CreateFeature and CreateLabel run in that order. Table variants walk a cursor and call
 * the row variants. Inclinometry and "along borehole" variants first rebuild each borehole path as
 * chained InclSegment objects inside an Inclination, then place objects by distance along it. The
 * Input* entry points create the output feature class, run the work inside a try that reports
 * errors in a message box, and then add the layer to the scene document.
 */
using static ArcSceneLib.FeatPars;
using static ArcSceneLib.Objects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.ArcScene;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ArcSceneLib
{
    /// <summary>
    /// Every member is static. The only state shared between calls lives in the objects passed in,
    /// notably text3DPars, whose text field several loops overwrite row by row before a label is
    /// created.
    /// </summary>
    public class Tools
    {
        /****************** ------- borehole ------- ******************/
        /*** (obj X) from values ***/
        public static void ValToBorehole(ref IPoint coords, double dipAngleFromX, double dip, double diameter, double length, Text3DPars text3DPars, ref IRow row, ref IFeatureClass fC)
        {
            // The parameter object validates its own input. When set is false, the method returns
            // without writing a feature or a label.
            BoreholePars bP = new BoreholePars(ref coords, dipAngleFromX, dip, diameter, length, text3DPars);
            if (!bP.set) return;
            IGeometry borehole = bP.CreateGeometry();
            // The feature is written before the label is created. This overload hands the source
            // row to Output.CreateFeature, and the next overload differs only in passing an
            // Attributes object instead.
            Output.CreateFeature(ref fC, ref borehole, ref row);
            // The inclinometry routine calls this method with null text3DPars for every segment,
            // then creates one label of its own after the last segment.
            bP.CreateLabel();
        }
        public static void ValToBorehole(ref IPoint coords, double dipAngleFromX, double dip, double diameter, double length, Text3DPars text3DPars, ref Attributes attr, ref IFeatureClass fC)
        {
            // Same pipeline as the row overload above. The Input* value entry points use this
            // overload, because they have no source row, only the Attributes that also defined the
            // output fields.
            BoreholePars bP = new BoreholePars(ref coords, dipAngleFromX, dip, diameter, length, text3DPars);
            if (!bP.set) return;
            IGeometry borehole = bP.CreateGeometry();
            Output.CreateFeature(ref fC, ref borehole, ref attr);
            bP.CreateLabel();
        }

        /****************** ------- structure ------- ******************/
        /*** (obj X) from values ***/
        public static void ValToStructure(ref IPoint point, double dipAngleFromX, double dip, double width, double height, double thickness, 
            double thicknessLimit, bool isEllipse,
            Text3DPars text3DPars, ref IRow row, ref IFeatureClass fC)
        {
            // thicknessLimit and isEllipse are passed straight to StructurePars. How they shape
            // the geometry is decided there, not here.
            StructurePars sP = new StructurePars(ref point, dipAngleFromX, dip, width, height, thickness, thicknessLimit, isEllipse, text3DPars);
            if (!sP.set) return;

            IGeometry structure = sP.CreateGeometry();
            Output.CreateFeature(ref fC, ref structure, ref row);
            sP.CreateLabel();
        }
        public static void ValToStructure(ref IPoint point, double dipAngleFromX, double dip, double width, double height, double thickness,
            double thicknessLimit, bool isEllipse,
            Text3DPars text3DPars, ref Attributes attr, ref IFeatureClass fC)
        {
            StructurePars sP = new StructurePars(ref point, dipAngleFromX, dip, width, height, thickness, thicknessLimit, isEllipse, text3DPars);
            if (!sP.set) return;
            
            IGeometry structure = sP.CreateGeometry();
            Output.CreateFeature(ref fC, ref structure, ref attr);
            sP.CreateLabel();
        }

        /****************** ------- ellipsoid ------- ******************/
        /*** (obj X) from values ***/
        public static void ValToEllipsoid(ref IPoint point, double dipAngleFromX, double dip, double a, double b, double c, Text3DPars text3DPars, ref IRow row, ref IFeatureClass fC)
        {
            // a, b and c are passed through unchanged. An invalid combination is expected to
            // surface as set being false.
            EllipsoidPars ePA = new EllipsoidPars(ref point, dipAngleFromX, dip, a, b, c, text3DPars);
            if (!ePA.set) return;

            IGeometry ellips = ePA.CreateGeometry();
            Output.CreateFeature(ref fC, ref ellips, ref row);
            ePA.CreateLabel();
        }
        public static void ValToEllipsoid(ref IPoint point, double dipAngleFromX, double dip, double a, double b, double c, Text3DPars text3DPars, ref Attributes attr, ref IFeatureClass fC)
        {
            EllipsoidPars ePA = new EllipsoidPars(ref point, dipAngleFromX, dip, a, b, c, text3DPars);
            if (!ePA.set) return;

            IGeometry ellips = ePA.CreateGeometry();
            Output.CreateFeature(ref fC, ref ellips, ref attr);
            ePA.CreateLabel();
        }

        /// <summary>
        /// one row, one object from table (borehole, structure, or ellipsoid)
        /// </summary>
        /****************** ------- borehole ------- ******************/
        /*** (obj 3)  from row ***/
        public static void RowToBorehole(ref IRow row, ref Input.FieldNames fN, ref IFeatureClass fC, double xAxisAzim, Text3DPars text3DPars)
        {
            // Field names in fN tell the parameter object which row columns to read. xAxisAzim is
            // passed on, as elsewhere in this class where Convert.ToAngleFromX uses it to turn a
            // dip-direction field into an angle from the X axis.
            BoreholePars bP = new BoreholePars(ref row, ref fN, xAxisAzim, text3DPars);
            if (!bP.set) return;

            IGeometry borehole = bP.CreateGeometry();
            // The same row is both the source of the geometry values and the attribute source for
            // the new feature.
            Output.CreateFeature(ref fC, ref borehole, ref row);
            bP.CreateLabel();
        }

        /****************** ------- structure ------- ******************/
        /*** (obj 3) from row ***/
        public static void RowToStructure(ref IRow row, ref Input.FieldNames fN, ref IFeatureClass fC, double thicknessLimit, double xAxisAzim, Text3DPars text3DPars)
        {
            // Same pattern as RowToBorehole, with thicknessLimit added for the structure geometry.
            StructurePars sP = new StructurePars(ref row, ref fN, thicknessLimit, xAxisAzim, text3DPars);
            if (!sP.set) return;

            IGeometry structure = sP.CreateGeometry();
            Output.CreateFeature(ref fC, ref structure, ref row);
            sP.CreateLabel();
        }

        /****************** ------- ellipsoid ------- ******************/
        /*** (obj 3) from row ***/
        public static void RowToEllipsoid(ref IRow row, ref Input.FieldNames fN, ref IFeatureClass fC, double xAxisAzim, Text3DPars text3DPars)
        {
            // Same pattern as RowToBorehole, for an ellipsoid read from one row.
            EllipsoidPars ePA = new EllipsoidPars(ref row, ref fN, xAxisAzim, text3DPars);
            if (!ePA.set) return;

            IGeometry ellips = ePA.CreateGeometry();
            Output.CreateFeature(ref fC, ref ellips, ref row);
            ePA.CreateLabel();
        }

        /// <summary>
        /// table of one object per row from table (borehole, structure, ellipsoid)
        /// </summary>
        /****************** ------- borehole ------- ******************/
        /*** (obj X) from table ***/
        public static void TableToBoreholes(ref ITable table, ref Input.FieldNames fN, ref IFeatureClass fC, double xAxisAzim, Text3DPars text3DPars)
        {
            // A null filter selects every row. true asks for a recycling cursor, which in
            // ArcObjects reuses one row object across NextRow calls, so row1 must not be kept
            // after the next call.
            ICursor c1 = table.Search(null, true);
            IRow row1;
            try
            {
                while ((row1 = c1.NextRow()) != null)
                {
                    // A row whose parameters are not set is skipped silently. An exception stops
                    // the loop and propagates to the caller, while the finally block still
                    // releases the cursor.
                    RowToBorehole(ref row1, ref fN, ref fC, xAxisAzim, text3DPars);
                }
            }
            finally
            {
                // Releasing the COM cursor here frees its hold on the table even when an exception
                // leaves the loop.
                if (Marshal.IsComObject(c1)) Marshal.ReleaseComObject(c1);
            }
        }

        /****************** ------- structure ------- ******************/
        /*** (obj X) from table ***/
        public static void TableToStructures(ref ITable table, ref Input.FieldNames fN, ref IFeatureClass fC, double thicknessLimit, double xAxisAzim, Text3DPars text3DPars)
        {
            // Same cursor walk as TableToBoreholes, one structure per row.
            ICursor c1 = table.Search(null, true);
            IRow row1;
            try
            {
                while ((row1 = c1.NextRow()) != null)
                {
                    RowToStructure(ref row1, ref fN, ref fC, thicknessLimit, xAxisAzim, text3DPars);
                }
            }
            finally
            {
                if (Marshal.IsComObject(c1)) Marshal.ReleaseComObject(c1);
            }
        }

        /****************** ------- ellipsoid ------- ******************/
        /*** (obj X) from table ***/
        public static void TableToEllipsoids(ref ITable table, ref Input.FieldNames fN, ref IFeatureClass fC, double xAxisAzim, Text3DPars text3DPars)
        {
            // Same cursor walk as TableToBoreholes, one ellipsoid per row.
            ICursor c1 = table.Search(null, true);
            IRow row1;
            try
            {
                while ((row1 = c1.NextRow()) != null)
                {
                    RowToEllipsoid(ref row1, ref fN, ref fC, xAxisAzim, text3DPars);
                }
            }
            finally
            {
                if (Marshal.IsComObject(c1)) Marshal.ReleaseComObject(c1);
            }
        }

        /****************** ------- inclinometry ------- ******************/
        public static void TableToInclinometry(ref ITable table, ref Input.FieldNames fN, ref IFeatureClass fC, double xAxisAzim, Text3DPars text3DPars)
        {
            // Each distinct borehole id becomes one chain of segments, so a table holds many
            // boreholes, each with many depth rows.
            IEnumerator boreholeIds =  Input.DistinctVal(ref table, fN.boreholeId);

            while (boreholeIds.MoveNext())
            {
                // The argument order (fC before fN) selects the per-borehole overload below.
                TableToInclinometry(ref table, ref fC, ref fN, xAxisAzim, boreholeIds.Current.ToString(), text3DPars);
            }
        }
        public static void TableToInclinometry(ref ITable table, ref IFeatureClass fC, ref Input.FieldNames fN, double xAxisAzim, string boreholeId, Text3DPars text3DPars)
        {
            // The id is quoted after SqlValue doubles its apostrophes, so A'1 becomes 'A''1'.
            // Ordering by base depth is required: the private overload treats each row's base
            // depth as the end of the previous segment.
            IQueryFilter filter = Input.QueryFilter(fN.boreholeId + " = '" + SqlValue(boreholeId) + "'", "ORDER BY " + fN.baseDepth);
            ICursor cursor = table.Search(filter, true);
            try
            {
                // A failure is reported per borehole, and the outer loop goes on with the next id.
                // Nothing here removes segments already written for the failed borehole.
                TableToInclinometry(ref cursor, ref fC, ref fN, xAxisAzim, text3DPars);
            }
            catch
            {
                MessageBox.Show("Cannot create borehole \"" + boreholeId + "\"!");
            }
            finally
            {
                if (Marshal.IsComObject(cursor)) Marshal.ReleaseComObject(cursor);
            }
        }
        /// <summary>
        /// Consumes an already ordered cursor for one borehole. Only the first row's x, y and z are
        /// read; every later position follows from chaining segments.
        /// </summary>
        private static void TableToInclinometry(ref ICursor c, ref IFeatureClass fC, ref Input.FieldNames fN, double xAxisAzim, Text3DPars text3DPars)
        {
            double startDepth, diameter = 0.0, endDepth = 0.0;
            IRow row = c.NextRow();
            IPoint startPt = Convert.ToPoint(ref row, fN.x, fN.y, fN.z);
            InclSegment segment = null;

            BoreholePars bP;
            // A label is made only when label parameters were given and a label field is named.
            // Its text comes from the first row.
            bool label = text3DPars != null && fN.label != "";
            if (label) text3DPars.text = Convert.ToString(ref row, fN.label);
            while (row != null)
            {
                // Depths are cumulative from the first row's start point at 0. With base depths 10
                // and 25, the segments are 10 and 15 long.
                startDepth = endDepth;
                segment = RowToInclSegment(ref startPt, startDepth, out endDepth, ref row, ref fN, xAxisAzim);
                diameter = Convert.ToDiameter(ref row, fN.diameter);
                // Each segment becomes its own borehole feature, carrying the attributes of its
                // row, with no label (null text3DPars).
                ValToBorehole(ref startPt, segment.dipAngleFromX, segment.dip, diameter, segment.length, null, ref row, ref fC);
                // The next segment starts where this one ends, so the pieces form one continuous
                // path.
                startPt = segment.End();
                row = c.NextRow();
            }
            // After the loop, startPt is the end of the last segment. The label is therefore
            // placed at the bottom of the hole, using the last segment's orientation and diameter
            // and a zero-length BoreholePars.
            if (label && fN.label != "" && segment != null)
            {
                bP = new BoreholePars(ref startPt, segment.dipAngleFromX, segment.dip, diameter, 0.0, text3DPars);
                bP.CreateLabel();
            }
        }

        /// <summary>
        /// inclination segments
        /// </summary>
        public static InclSegment RowToInclSegment(ref IPoint startPt, double startDepth, out double endDepth, ref IRow row, ref Input.FieldNames fN, double xAxisAzim)
        {
            // Length is this row's base depth minus the previous row's base depth. If rows are not
            // in ascending depth order, the difference is negative, which is why callers order by
            // baseDepth.
            endDepth = Convert.ToDoublePos(ref row, fN.baseDepth);
            double length = endDepth - startDepth;
            return RowToInclSegment(ref startPt, length, ref row, ref fN, xAxisAzim);
        }
        /// <summary>
        /// Builds a segment from an explicit length. The orientation fields of the row give its
        /// direction, and startPt its origin.
        /// </summary>
        public static InclSegment RowToInclSegment(ref IPoint startPt, double length, ref IRow row, ref Input.FieldNames fN, double xAxisAzim)
        {
            double dipAngleFromX = Convert.ToAngleFromX(ref row, fN.dipDir, xAxisAzim);
            double dip = Convert.ToDip(ref row, fN.dip);
            return new InclSegment(startPt, dipAngleFromX, dip, length);
        }
        /// <summary>
        /// inclination mother of inclination segments
        /// </summary>
        public static List<Inclination> TableToInclList(ref ITable borTable, ref Input.FieldNames borFN, ref IEnumerator boreholeIds, double xAxisAzim, bool withIncl)
        {
            // Only ids that yield an Inclination are kept, so the list can be shorter than the
            // number of ids. The enumerator is consumed by this call.
            List<Inclination> inclList = new List<Inclination>();
            while (boreholeIds.MoveNext())
            {
                Inclination incl = TableToIncl(ref borTable, ref borFN, boreholeIds.Current.ToString(), xAxisAzim, withIncl);
                if (incl != null) inclList.Add(incl);
            }
            return inclList;
        }
        /// <summary>
        /// withIncl picks the data layout. When true, rows are ordered by base depth and lengths
        /// come from depth differences. When false, each row carries its own length field and the
        /// rows are chained in cursor order, which is unsorted.
        /// </summary>
        public static Inclination TableToIncl(ref ITable table, ref Input.FieldNames fN, string boreholeId, double xAxisAzim, bool withIncl)
        {
            ICursor inclCur = null;
            /*** borehole cursor ***/
            if (withIncl)
                inclCur = SelectBorehole(ref table, fN.boreholeId, boreholeId, fN.baseDepth);
            else 
                inclCur = SelectBorehole(ref table, fN.boreholeId, boreholeId);
            
            // SelectBorehole has already shown the query error in a message box when it returns
            // null.
            if (inclCur == null) return null;
            try
            {
                IRow inclRow = inclCur.NextRow();
                // A borehole with no rows yields null. The finally block still releases the cursor
                // after this early return.
                if (inclRow == null) return null;
                double length;

                double endDepth = 0.0, diameter;
                // The collar position comes from the first row only.
                IPoint startPt = Convert.ToPoint(ref inclRow, fN.x, fN.y, fN.z);
                Inclination incl = null;

                // Diameter is read from the first row when the field is named, and is otherwise 0.
                // TableToLogCurves uses half of it as the curve's offset from the borehole axis.
                if (fN.diameter != "")
                {
                    diameter = Convert.ToDiameter(ref inclRow, fN.diameter);
                    incl = new Inclination(boreholeId, diameter);
                }
                else
                {
                    incl = new Inclination(boreholeId, 0.0);
                }
                while (inclRow != null)
                {
                    InclSegment segment;

                    if (withIncl)
                    {
                        double startDepth = endDepth;
                        segment = RowToInclSegment(ref startPt, startDepth, out endDepth, ref inclRow, ref fN, xAxisAzim);
                    }
                    else
                    {
                        length = Convert.ToDoublePos(ref inclRow, fN.length);
                        segment = RowToInclSegment(ref startPt, length, ref inclRow, ref fN, xAxisAzim);
                    }
                    // Segments are appended in path order, and each next one starts at the end of
                    // the previous, so distances along the hole add up across segments.
                    incl.Add(ref segment);
                    startPt = segment.End();
                    inclRow = inclCur.NextRow();
                }
                return incl;
            }
            finally
            {
                if (Marshal.IsComObject(inclCur)) Marshal.ReleaseComObject(inclCur);
            }
        }
        /// <summary>
        /// cursor for filter in one borehole from borehole table
        /// </summary>
        public static ICursor SelectBorehole(ref ITable table, string boreholeIdFN, string boreholeId)
        {
            // Builds an unordered recycling cursor over one borehole's rows. On an exception the
            // message is shown and null is returned, and callers treat null as "skip this
            // borehole".
            IQueryFilter filter = null;
            ICursor inclCur = null;
            try
            {
                filter = Input.QueryFilter(boreholeIdFN + " = '" + SqlValue(boreholeId) + "'", null);
                inclCur = table.Search(filter, true);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return null;
            }
            return inclCur;
        }

        /// <summary>
        /// Same as the overload above, but sorted by orderByFN. The inclinometry and log-curve code
        /// needs this sort so rows come in depth or distance order.
        /// </summary>
        public static ICursor SelectBorehole(ref ITable table, string boreholeIdFN, string boreholeId, string orderByFN)
        {
            IQueryFilter filter = null;
            ICursor inclCur = null;
            try
            {
                filter = Input.QueryFilter(boreholeIdFN + " = '" + SqlValue(boreholeId) + "'", "ORDER BY " + orderByFN);
                inclCur = table.Search(filter, true);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return null;
            }
            return inclCur;
        }

        /// <summary>
        /// value quoted for use inside a where clause
        /// </summary>
        private static string SqlValue(string value)
        {
            // Doubling single quotes keeps an id with an apostrophe inside the quoted literal of
            // the where clause. A null stays null, and the callers' string concatenation turns it
            // into an empty quoted value ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// ellipsoids along borehole
        /// </summary>
        public static void TableToEllAlBor(ref List<Inclination> inclList,
            ref ITable ellTable, ref Input.FieldNames ellFN,
            ref IFeatureClass fC, double xAxisAzim, Text3DPars text3DPars)
        {
            // For each rebuilt borehole, the rows in the ellipsoid table with the same id are
            // fetched. No ordering is needed, because each row is placed on its own by its
            // distance along the path.
            Inclination incl = null;
            for (int x = 0; x < inclList.Count; x++)
            {
                incl = inclList[x];
                string boreholeId = incl.id;
                ICursor c = SelectBorehole(ref ellTable, ellFN.boreholeId, boreholeId);
                if (c == null) continue;
                IRow row1;

                try
                {
                    while ((row1 = c.NextRow()) != null)
                    {
                        double distance = Convert.ToDoublePos(ref row1, ellFN.distance);
                        // The ellipsoid's anchor point is the position along the chained segments
                        // at the given distance from the collar.
                        IPoint curCoords = incl.CoordsByDist(distance);

                        double dipAngleFromX = Convert.ToAngleFromX(ref row1, ellFN.dipDir, xAxisAzim);
                        double dip = Convert.ToDip(ref row1, ellFN.dip);

                        double a = Convert.ToDoublePos(ref row1, ellFN.a);
                        double b = Convert.ToDoublePos(ref row1, ellFN.b);
                        double cVal = Convert.ToDoublePos(ref row1, ellFN.c);

                        // text3DPars is one shared object, and its text is overwritten for every
                        // row just before that row's ellipsoid and label are created.
                        bool label = text3DPars != null && ellFN.label != "";
                        if (label) text3DPars.text = Convert.ToString(ref row1, ellFN.label);

                        // The ellipsoid row, not the borehole row, supplies the feature
                        // attributes.
                        ValToEllipsoid(ref curCoords, dipAngleFromX, dip, a, b, cVal, text3DPars, ref row1, ref fC);
                    }
                }
                finally
                {
                    if (Marshal.IsComObject(c)) Marshal.ReleaseComObject(c);
                }
            }
        }

        /// <summary>
        /// structures along borehole
        /// </summary>
        public static void TableToStrAlBor(ref List<Inclination> inclList,
            ref ITable strTable, ref Input.FieldNames strFN,
            ref IFeatureClass fC, double thicknessLimit, double xAxisAzim, Text3DPars text3DPars)
        {
            // Same per-borehole walk as TableToEllAlBor, placing structures instead of ellipsoids.
            Inclination incl = null;
            for (int x = 0; x < inclList.Count; x++)
            {
                incl = inclList[x];
                string boreholeId = incl.id;
                ICursor c = SelectBorehole(ref strTable, strFN.boreholeId, boreholeId);
                if (c == null) continue;
                IRow row1;

                try
                {
                    while ((row1 = c.NextRow()) != null)
                    {
                        double distance = Convert.ToDoublePos(ref row1, strFN.distance);
                        IPoint curCoords = incl.CoordsByDist(distance);

                        double dipAngleFromX = Convert.ToAngleFromX(ref row1, strFN.dipDir, xAxisAzim);
                        double dip = Convert.ToDip(ref row1, strFN.dip);

                        double width = Convert.ToDoublePos(ref row1, strFN.width);
                        double height = Convert.ToDoublePos(ref row1, strFN.height);
                        // Thickness and shape have their own converters; ToIsEllipse decides the
                        // isEllipse flag from the shape field.
                        double thickness = Convert.ToThickness(ref row1, strFN.thickness);

                        bool isEllipse = Convert.ToIsEllipse(ref row1, strFN.shape);

                        bool label = text3DPars != null && strFN.label != "";
                        if (label) text3DPars.text = Convert.ToString(ref row1, strFN.label);

                        // thicknessLimit is the same for every structure, while the shared
                        // text3DPars carries this row's label text.
                        ValToStructure(ref curCoords, dipAngleFromX, dip, width, height, thickness, thicknessLimit, isEllipse, text3DPars, ref row1, ref fC);
                    }
                }
                finally
                {
                    if (Marshal.IsComObject(c)) Marshal.ReleaseComObject(c);
                }
            }
        }

        /// <summary>
        /// log curve points and lines along borehole
        /// </summary>
        public static void TableToLogCurves(ref List<Inclination> inclList,
            ref ITable logTable, ref Input.FieldNames logFN,
            ref ITable borTable, ref Input.FieldNames borFN,
            ref IFeatureClass pointFC, ref IFeatureClass lineFC,
            double scale, double logCurveAngle, ISpatialReference sR, Text3DPars text3DPars)
        {
            // Builds one LogCurve per borehole: measurements are pushed out from the borehole wall
            // in a direction fixed by logCurveAngle, producing point features and one polyline.
            Inclination incl = null;
            InclSegment inclSeg = null;
            LogCurve curve;
            for (int x = 0; x < inclList.Count; x++)
            {
                incl = inclList[x];
                string boreholeId = incl.id;
                // The curve starts at the borehole wall, so a reading equal to the borehole
                // minimum plots at the radius.
                double radius = incl.diameter / 2;

                // The polyline takes its attributes from the first matching row of the borehole
                // table.
                Attributes boreholeLineAttr = LogCurveLineAttr(ref borTable, ref borFN, boreholeId, sR);
                // The minimum measurement of this borehole is computed over its own cursor and
                // used as the zero of the curve's offset.
                double minVal = Input.MinVal(SelectBorehole(ref logTable, logFN.boreholeId, boreholeId), logFN.measurement);

                curve = null;

                // Sorting by distance makes points, and so the polyline's vertices, follow the
                // hole downward.
                ICursor c = SelectBorehole(ref logTable, logFN.boreholeId, boreholeId, logFN.distance);
                if (c == null) continue;
                IRow row1;

                try
                {
                    while ((row1 = c.NextRow()) != null)
                    {
                        // The curve is created on the first row, so its label text comes from that
                        // row, and boreholes without log rows never create a curve.
                        if (curve == null)
                        {
                            bool label = text3DPars != null && logFN.label != "";
                            if (label) text3DPars.text = Convert.ToString(ref row1, logFN.label);
                            curve = new LogCurve(boreholeId, scale, text3DPars, boreholeLineAttr);
                        }
                        double distance = Convert.ToDoublePos(ref row1, logFN.distance);
                        double measurement = Convert.ToDouble(ref row1, logFN.measurement);

                        // distance is passed by ref and then used as the point's local x
                        // coordinate, so the call may rewrite it relative to the returned segment.
                        inclSeg = incl.InclSegByDist(ref distance);
                        // Local frame: x runs along the segment, and the offset r = radius +
                        // (measurement - minVal) * scale is split by logCurveAngle in radians into
                        // y = r sin and z = r cos. Example: radius 0.05, measurement 12, minVal 2,
                        // scale 0.1 give r = 1.05; with an angle of 0, y is 0 and z is 1.05.
                        IPoint curCoords = Geometry.ConstructPoint3D(distance, (radius + (measurement - minVal) * scale) * Math.Sin(logCurveAngle), (radius + (measurement - minVal) * scale) * Math.Cos(logCurveAngle));

                        // Moves the local point into scene coordinates, using the segment's start
                        // point and orientation.
                        Geometry.TransformPoint(ref curCoords, inclSeg.start, inclSeg.dipAngleFromX, inclSeg.dip);

                        // Points are only collected here; features are written once all rows have
                        // been added.
                        curve.AddPoint(curCoords, measurement, ref row1, sR);
                    }
                    // Writes the collected points and the connecting line in one step, after the
                    // whole borehole has been read.
                    curve.CreateFeature(ref pointFC, ref lineFC);
                    curve.CreateLabel();
                }
                finally
                {
                    if (Marshal.IsComObject(c)) Marshal.ReleaseComObject(c);
                }
            }
        }

        /// <summary>
        /// Builds polyline attributes from the first row found for the borehole. The cursor is
        /// released before returning, because only that one row is used.
        /// </summary>
        public static Attributes LogCurveLineAttr(ref ITable borTable, ref Input.FieldNames borFN, string boreholeId, ISpatialReference sR)
        {
            ICursor borCur = SelectBorehole(ref borTable, borFN.boreholeId, boreholeId);
            IRow borRow = borCur.NextRow();
            Attributes attr = new Attributes(ref borRow, esriGeometryType.esriGeometryPolyline, sR);
            if (Marshal.IsComObject(borCur)) Marshal.ReleaseComObject(borCur);
            return attr;
        }

        /// <summary>
        /// Input to shp *
        /// </summary>
        /****************** ------- borehole ------- ******************/
        /*** (obj X) from values to shp ***/
        public static void InputToBorehole(ref IPoint coords, double dipAngleFromX, double dip, double diameter, double length, Text3DPars text3DPars,
            string shpFullName, ref Attributes attr, ISxDocument doc)
        {
            // The shapefile is created from the path and name split out of shpFullName, with the
            // fields held by attr. A null result ends the call without adding a layer.
            IFeatureClass fC = Output.CreateFC(Input.Path(shpFullName), Input.FileName(shpFullName), attr.fields);
            if (fC == null)
            {
                return;
            }
            try
            {
                ValToBorehole(ref coords, dipAngleFromX, dip, diameter, length, text3DPars, ref attr, ref fC);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
            // The layer is added even after a caught exception, so a partly written shapefile
            // still appears in the scene.
            Carto.AddFeatureLayer(ref fC, Input.FileName(shpFullName), doc);
        }

        /****************** ------- structure ------- ******************/
        /*** (obj X) from values to shp ***/
        public static void InputToStructure(ref IPoint coords, double dipAngleFromX, double dip, double width, double height, double thickness,
            double thicknessLimit, bool isEllipse, Text3DPars text3DPars,
            string shpFullName, ref Attributes attr, ISxDocument doc)
        {
            // Same flow as InputToBorehole, for one structure.
            IFeatureClass fC = Output.CreateFC(Input.Path(shpFullName), Input.FileName(shpFullName), attr.fields);
            if (fC == null) return;
            try
            {
                ValToStructure(ref coords, dipAngleFromX, dip, width, height, thickness, thicknessLimit, isEllipse, text3DPars, ref attr, ref fC);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
            Carto.AddFeatureLayer(ref fC, Input.FileName(shpFullName), doc);
        }

        /****************** ------- ellipsoid ------- ******************/
        /*** (obj X) from values to shp ***/
        public static void InputToEllipsoid(ref IPoint coords, double dipAngleFromX, double dip, double a, double b, double c, Text3DPars text3DPars,
            string shpFullName, ref Attributes attr, ISxDocument doc)
        {
            // Same flow as InputToBorehole, for one ellipsoid.
            IFeatureClass fC = Output.CreateFC(Input.Path(shpFullName), Input.FileName(shpFullName), attr.fields);
            if (fC == null) return;
            try
            {
                ValToEllipsoid(ref coords, dipAngleFromX, dip, a, b, c, text3DPars, ref attr, ref fC);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
            Carto.AddFeatureLayer(ref fC, Input.FileName(shpFullName), doc);
        }

        /// <summary>
        /// Input to shp **
        /// </summary>
        /****************** ------- borehole ------- ******************/
        /*** (list of objects) from table to shp ***/
        public static void InputToBoreholes(ref ITable table, ref Input.FieldNames fN,
            string shpFullName, ISpatialReference sR, double xAxisAzim, Text3DPars text3DPars, ISxDocument doc)
        {
            // The output schema copies the input table's fields, so each source row's attributes
            // have matching fields in the multipatch shapefile.
            IFeatureClass fC = Output.CreateFC(table.Fields, shpFullName, esriGeometryType.esriGeometryMultiPatch, sR);
            if (fC == null) return;
            try
            {
                TableToBoreholes(ref table, ref fN, ref fC, xAxisAzim, text3DPars);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
            Carto.AddFeatureLayer(ref fC, Input.FileName(shpFullName), doc);
        }

        /****************** ------- structure ------- ******************/
        /*** (list of objects) from table to shp ***/
        public static void InputToStructures(ref ITable table, ref Input.FieldNames fN, double thicknessLimit,
            string shpFullName, ISpatialReference sR, double xAxisAzim, Text3DPars text3DPars, ISxDocument doc)
        {
            // Same flow as InputToBoreholes, one structure per table row.
            IFeatureClass fC = Output.CreateFC(table.Fields, shpFullName, esriGeometryType.esriGeometryMultiPatch, sR);
            if (fC == null) return;
            try
            {
                TableToStructures(ref table, ref fN, ref fC, thicknessLimit, xAxisAzim, text3DPars);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
            Carto.AddFeatureLayer(ref fC, Input.FileName(shpFullName), doc);
        }

        /****************** ------- ellipsoid ------- ******************/
        /*** (list of objects) from table to shp ***/
        public static void InputToEllipsoids (ref ITable table, ref Input.FieldNames fN,
            string shpFullName, ISpatialReference sR, double xAxisAzim, Text3DPars text3DPars, ISxDocument doc)
        {
            // Same flow as InputToBoreholes, one ellipsoid per table row.
            IFeatureClass fC = Output.CreateFC(table.Fields, shpFullName, esriGeometryType.esriGeometryMultiPatch, sR);
            if (fC == null) return;
            try
            {
                TableToEllipsoids(ref table, ref fN, ref fC, xAxisAzim, text3DPars);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
            Carto.AddFeatureLayer(ref fC, Input.FileName(shpFullName), doc);
        }

        /****************** ------- inclinometry ------- ******************/
        /*** (list of objects) from table to shp ***/
        public static void InputToInclinometry(ref ITable table, ref Input.FieldNames fN,
            string shpFullName, ISpatialReference sR, double xAxisAzim, Text3DPars text3DPars, ISxDocument doc)
        {
            // Same flow as InputToBoreholes, but each borehole is built from many depth-ordered
            // rows grouped by id.
            IFeatureClass fC = Output.CreateFC(table.Fields, shpFullName, esriGeometryType.esriGeometryMultiPatch, sR);
            if (fC == null) return;
            try
            {
                TableToInclinometry(ref table, ref fN, ref fC, xAxisAzim, text3DPars);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
            Carto.AddFeatureLayer(ref fC, Input.FileName(shpFullName), doc);
        }

        /****************** ------- borehole paths ------- ******************/
        /*** "structures along borehole" from table to shp ***/
        public static void InputToStrAlBor(ref ITable borTable, ref ITable strTable,
            ref Input.FieldNames borFN, ref Input.FieldNames strFN, double thicknessLimit, bool withIncl,
            string shpFullName, ISpatialReference sR, double xAxisAzim, Text3DPars text3DPars, ISxDocument doc)
        {
            // The output schema comes from the structure table, because the structure rows supply
            // the feature attributes.
            IFeatureClass strFC = Output.CreateFC(strTable.Fields, shpFullName, esriGeometryType.esriGeometryMultiPatch, sR);
            if (strFC == null) return;

            // The ids are taken from the structure table, so only boreholes that have structures
            // are rebuilt.
            IEnumerator boreholeIds = Input.DistinctVal(ref strTable, strFN.boreholeId);
            // This call sits outside the try, so an exception from it leaves the method without
            // adding the layer.
            List<Inclination> inclList = TableToInclList(ref borTable, ref borFN, ref boreholeIds, xAxisAzim, withIncl);

            try
            {
                TableToStrAlBor(ref inclList, ref strTable, ref strFN, ref strFC, thicknessLimit, xAxisAzim, text3DPars);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
            Carto.AddFeatureLayer(ref strFC, Input.FileName(shpFullName), doc);
        }

        /*** "ellipsoids along borehole" from table to shp ***/
        public static void InputToEllAlBor(ref ITable borTable, ref ITable ellTable,
            ref Input.FieldNames borFN, ref Input.FieldNames ellFN, bool withIncl,
            string shpFullName, ISpatialReference sR, double xAxisAzim, Text3DPars text3DPars, ISxDocument doc)
        {
            // Same flow as InputToStrAlBor, with ellipsoid rows supplying both the schema and the
            // attributes.
            IFeatureClass ellFC = Output.CreateFC(ellTable.Fields, shpFullName, esriGeometryType.esriGeometryMultiPatch, sR);
            if (ellFC == null) return;

            IEnumerator boreholeIds = Input.DistinctVal(ref ellTable, ellFN.boreholeId);
            List<Inclination> inclList = TableToInclList(ref borTable, ref borFN, ref boreholeIds, xAxisAzim, withIncl);

            try
            {
                TableToEllAlBor(ref inclList, ref ellTable, ref ellFN, ref ellFC, xAxisAzim, text3DPars);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
            Carto.AddFeatureLayer(ref ellFC, Input.FileName(shpFullName), doc);
        }

        /// <summary>
        /// Writes logging curves as two shapefiles: points whose fields come from the log table,
        /// and lines whose fields come from the borehole table.
        /// </summary>
        public static void InputToLoggingCurve(ref ITable borTable, ref ITable logTable,
            ref Input.FieldNames borFN, ref Input.FieldNames logFN, double scale, double logCurveAngle, bool withIncl,
            string pointShpFullName, string lineShpFullName, ISpatialReference sR, double xAxisAzim, Text3DPars text3DPars, ISxDocument doc)
        {
            IFeatureClass pointFC = Output.CreateFC(logTable.Fields, pointShpFullName, esriGeometryType.esriGeometryPoint, sR);
            IFeatureClass lineFC = Output.CreateFC(borTable.Fields, lineShpFullName, esriGeometryType.esriGeometryPolyline, sR);
            // If either feature class could not be created, nothing is drawn. A feature class
            // already created by the other call is left as it is.
            if (pointFC == null || lineFC == null) return;

            // Ids come from the log table, so only boreholes with log rows get a path.
            IEnumerator boreholeIds = Input.DistinctVal(ref logTable, logFN.boreholeId);
            List<Inclination> inclList = TableToInclList(ref borTable, ref borFN, ref boreholeIds, xAxisAzim, withIncl);

            try
            {
                TableToLogCurves(ref inclList, ref logTable, ref logFN, ref borTable, ref borFN, ref pointFC, ref lineFC, scale, logCurveAngle, sR, text3DPars);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
            // Both layers are added after the work, including after a caught exception.
            Carto.AddFeatureLayer(ref pointFC, Input.FileName(pointShpFullName), doc);
            Carto.AddFeatureLayer(ref lineFC, Input.FileName(lineShpFullName), doc);
        }
    }
}
