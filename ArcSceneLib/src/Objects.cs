/*
 * Describes a path as an ordered chain of straight segments and a curve as 3D points with values
 * and attributes. InclSegment and Inclination find points along the chain through
 * Geometry.SphericalToCartesian, with dip as the downward angle and dipAngleFromX as the angle in
 * the X-Y plane. LogCurve fills three parallel lists through AddPoint, then CreateFeature writes
 * point features and one polyline, and CreateLabel places a turned text at the last point.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ArcSceneLib
{
    using ESRIGeometry = ESRI.ArcGIS.Geometry;
    using ESRIGeodatabase = ESRI.ArcGIS.Geodatabase;
  
    public class Objects
    {
        public class InclSegment
        {
            public ESRIGeometry.IPoint start { get; private set; }
            public double dipAngleFromX { get; private set; }
            public double dip { get; private set; }
            public double length { get; private set; }

            public InclSegment(ESRIGeometry.IPoint start, double dipAngleFromX, double dip, double length)
            {
                this.start = start;
                this.dipAngleFromX = dipAngleFromX;
                this.dip = dip;
                this.length = length;
            }

            /// <summary>
            /// Example: start (0, 0, 0), length 5, dip π/2 gives about (0, 0, -5).
            /// </summary>
            public ESRIGeometry.IPoint End()
            {
                return Geometry.SphericalToCartesian(this.start, this.length, this.dip, this.dipAngleFromX);
            }
        }

        public class Inclination
        {
            public string id { get; private set; }
            public double diameter { get; private set; }
            public List<InclSegment> inclSegList { get; private set; }

            public Inclination(string id, double diameter)
            {
                this.id = id;
                this.diameter = diameter;
                this.inclSegList = new List<InclSegment>();
            }

            /// <summary>
            /// Appends in path order; nothing checks that the segment starts where the previous one
            /// ends.
            /// </summary>
            public void Add(ref InclSegment segment)
            {
                inclSegList.Add(segment);
            }

            public int Count()
            {
                return this.inclSegList.Count;
            }

            public InclSegment this[int i]
            {
                get { return this.inclSegList[i]; }
            }

            public ESRIGeometry.IPoint CoordsByDist(double dist)
            {
                // InclSegByDist cuts dist to the remainder inside the chosen segment, measured
                // from its start. Example: lengths 10 and 20, dist 25 leaves 15 along the second.
                InclSegment target = InclSegByDist(ref dist);
                return Geometry.SphericalToCartesian(target.start, dist, target.dip, target.dipAngleFromX);
            }

            /// <summary>
            /// Changes the caller's dist. Overshoot lands on the last segment, past its end:
            /// lengths 10 and 20, dist 40 gives 30 along the second; a negative dist selects the
            /// first.
            /// </summary>
            public InclSegment InclSegByDist(ref double dist)
            {
                Int32 n = inclSegList.Count();
                if (n == 0)
                    throw new Exception("ArcSceneLib.Objects.Inclination.InclSegByDist error: Empty inclination object!");

                InclSegment target = null;
                for (Int32 i = 0; i < n; i++)
                {
                    double length = inclSegList[i].length;
                    // The i == n - 1 test makes the last segment take any overshoot, so target is
                    // never null for a non-empty list.
                    if (dist <= length || i == n - 1)
                    {
                        target = inclSegList[i];
                        break;
                    }
                    else
                        dist = dist - length;
                }

                return target;
            }
        }

        public class LogCurve
        {
            FeatPars.Attributes lineAttr; // line curve polyline attributes

            public string boreholeId { get; private set; }
            public double scale { get; private set; }
            public FeatPars.Text3DPars labelPars { get; private set; }
            public List<ESRIGeometry.IPoint> coordList { get; private set; }
            public List<double> valueList { get; private set; }
            public List<FeatPars.Attributes> pointAttrList { get; private set; }

            public LogCurve(string boreholeId, double scale, FeatPars.Text3DPars labelPars, FeatPars.Attributes lineAttr)
            {
                this.boreholeId = boreholeId;
                this.scale = scale;
                this.labelPars = labelPars;
                this.lineAttr = lineAttr;
                this.coordList = new List<ESRIGeometry.IPoint>();
                this.valueList = new List<double>();
                this.pointAttrList = new List<FeatPars.Attributes>();
            }

            /// <summary>
            /// Adds to all three lists at once, so one index describes one point in each.
            /// </summary>
            public void AddPoint(ESRIGeometry.IPoint coords, double value, ref ESRIGeodatabase.IRow attributes, ESRIGeometry.ISpatialReference sR)
            {
                coordList.Add(coords);
                valueList.Add(value);
                FeatPars.Attributes attr = new FeatPars.Attributes(ref attributes, ESRIGeometry.esriGeometryType.esriGeometryPoint, sR);
                pointAttrList.Add(attr);
            }

            /// <summary>
            /// ConstructPoint marks each stored point Z-aware in place before it is written.
            /// </summary>
            public void CreateFeature(ref ESRIGeodatabase.IFeatureClass pointFC, ref ESRIGeodatabase.IFeatureClass lineFC)
            {
                int n = this.valueList.Count;

                for (int i = 0; i < n; i++)
                {
                    FeatPars.Attributes attr = pointAttrList[i];
                    ESRIGeometry.IGeometry geometry = Geometry.ConstructPoint(this.coordList[i]);
                    Output.CreateFeature(ref pointFC, ref geometry, ref attr);
                }

                ESRIGeometry.IGeometry lineGeometry = Geometry.ConstructPolyline(coordList);
                Output.CreateFeature(ref lineFC, ref lineGeometry, ref this.lineAttr);
            }

            public void CreateLabel()
            {
                if (this.labelPars == null)
                    return;

                // Overwrites the position and angle on the labelPars object before passing it on;
                // with no points stored, Last and [0] throw.
                this.labelPars.coords = GetLabelCoords();
                this.labelPars.rotAngle = GetLabelRotAngle();
                Carto.AddText3D(this.labelPars);
            }


            ESRIGeometry.IPoint GetLabelCoords()
            {
                return this.coordList.Last();
            }

            // calculation of rotation angle of 3D label
            double GetLabelRotAngle()
            {
                double xStart = this.coordList[0].X;
                double yStart = this.coordList[0].Y;
                double xEnd = this.coordList.Last().X;
                double yEnd = this.coordList.Last().Y;
                    
                // The start-to-end heading plus π/2 turns the label across the curve. Example:
                // start (0, 0), end (0, 5) gives π/2 + π/2 = π; equal ends give Atan2(0, 0) = 0,
                // so π/2.
                return Math.Atan2(yEnd - yStart, xEnd - xStart) + (Math.PI/2);
            }
        }
    }
}
