/*
 * Builds the inputs for 3D objects (cylindrical boreholes, planar or thickened structures, and
 * ellipsoids) and their floating 3D labels. Each object takes its values either directly from
 * explicit arguments or from a table row, using the column names in Input.FieldNames. Row-based
 * constructors read position and orientation through ObjectPars and sizes through the Convert
 * helpers, and can copy every row field into Attributes. Any failure is caught and shown as set ==
 * false with zeroed sizes, and CreateGeometry and CreateLabel do not check set themselves.
 * CreateGeometry builds a shape in a local frame and CreateLabel computes an anchor in that same
 * frame, and both pass through Geometry.TransformGeometry/TransformPoint with the same point,
 * angle from X and dip, so a label stays attached to its shape.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ArcScene;
using IName = ESRI.ArcGIS.esriSystem.IName;


namespace ArcSceneLib
{
    /// <summary>
    /// Holds no state or members of its own; it only groups the nested parameter classes, so
    /// callers refer to them as FeatPars.BoreholePars and so on.
    /// </summary>
    public class FeatPars
    {

        // Class to pack attributes to row fields
        public class Attributes {
            /// <summary>
            /// Output schema returned by Output.FCFields for the requested geometry type and
            /// spatial reference; it stays an empty Fields when ValToAttr rejects its input.
            /// </summary>
            public IFields fields { get; private set; }
            /// <summary>
            /// Attribute values in the order their source fields were added, collected before
            /// Output.FCFields builds the output schema.
            /// </summary>
            public List<object> data { get; private set; }
            /// <summary>
            /// True once fields and data have been filled; false when ValToAttr finds lists of
            /// unequal length, in which case both stay empty.
            /// </summary>
            public bool set { get; private set; }
            public Attributes(ref IRow row,
                              esriGeometryType gT,
                              ISpatialReference sR) {
                // Starting values, so fields and data are never null even when ValToAttr leaves
                // them unfilled.
                fields = new Fields();
                data = new List<object>();
                RowToAttr(ref row, gT, sR);
            }
            public Attributes(ref List<string> fieldNames,
                              ref List<esriFieldType> fieldTypes,
                              ref List<object> attributes,
                              esriGeometryType gT,
                              ISpatialReference sR) {
                fields = new Fields();
                data = new List<object>();
                ValToAttr(ref fieldNames, ref fieldTypes, ref attributes, gT, sR);
            }
            private void RowToAttr(ref IRow row,
                                   esriGeometryType gT,
                                   ISpatialReference sR) {
                IFields inputFields = new Fields();
                IFieldsEdit fieldsEdit = (IFieldsEdit)inputFields;
                // The field count is read once, and each pass copies the field definition and the
                // value at the same index, so data[i] always belongs to field i of inputFields.
                for (int i = 0, fieldCount = row.Fields.FieldCount; i < fieldCount; i++) {
                    fieldsEdit.AddField(row.Fields.get_Field(i));
                    data.Add(row.get_Value(i));
                }
                // The copied row schema is turned into an output schema for gT and sR, and the
                // result replaces the empty Fields made by the constructor.
                fields = Output.FCFields(ref inputFields, gT, sR);
                set = true;
            }
            private void ValToAttr(ref List<string> fieldNames,
                                   ref List<esriFieldType> fieldTypes,
                                   ref List<object> attributes,
                                   esriGeometryType gT,
                                   ISpatialReference sR) {
                // A null list makes these Count reads throw, and the exception leaves the
                // constructor.
                int noOfFields = fieldNames.Count;
                // All three lists must have the same length: for example 3 names, 3 types and 2
                // values gives set == false, and no field or value is added.
                if (noOfFields == fieldTypes.Count && noOfFields == attributes.Count) {
                    IFields inputFields = new Fields();
                    IFieldsEdit fieldsEdit = (IFieldsEdit)inputFields;
                    for (int i = 0; i < noOfFields ; i++) {
                        // Output.Field builds each field definition from a name and type pair, and
                        // the matching value goes into data at the same index.
                        fieldsEdit.AddField(Output.Field(fieldNames[i],fieldTypes[i]));
                        data.Add(attributes[i]);
                    }
                    fields = Output.FCFields(ref inputFields, gT, sR);
                    set = true;
                } else set = false;
            }
        }

        // Class to generate object parameters
        public class ObjectPars {
            /// <summary>
            /// Stores the IPoint reference it is given, so any later change to that point object
            /// also shows through here.
            /// </summary>
            public IPoint coords {get; private set; }
            /// <summary>
            /// Label rotation adds 0.5 * Math.PI to this value, so it is held in radians.
            /// </summary>
            public double dipAngleFromX { get; private set; }
            public double dip { get; private set; }
            public bool set { get; private set; }
            /// <summary>
            /// Explicit values are taken without checks, so set is always true on this path.
            /// </summary>
            public ObjectPars(ref IPoint coords,
                              double dipAngleFromX,
                              double dip) {
                this.coords = coords;
                this.dipAngleFromX = dipAngleFromX;
                this.dip = dip;
                set = true;
            }
            public ObjectPars(ref IRow row,
                              ref Input.FieldNames fN,
                              double xAxisAzim) {
                // An exception from any of the three Convert calls ends up in the catch, which
                // overwrites any values already assigned.
                try {
                    coords = Convert.ToPoint (ref row, fN.x, fN.y, fN.z);
                    dipAngleFromX = Convert.ToAngleFromX(ref row, fN.dipDir, xAxisAzim);
                    dip = Convert.ToDip(ref row, fN.dip);
                    set = true;
                }
                catch {
                    // The fallback origin point keeps coords non-null, so later transforms do not
                    // meet a null point, but set == false marks the values as unusable.
                    coords = Geometry.ConstructPoint3D(0, 0, 0);
                    dipAngleFromX = 0;
                    dip = 0;
                    set = false;
                }
            }
        }

        // Class to generate borehole parameters
        public class BoreholePars {
            public ObjectPars objPars { get; private set; }
            public double diameter { get; private set; }
            public double length { get; private set; }
            /// <summary>
            /// Null when the object was built from explicit values without Attributes, or by the
            /// row constructor that does not take a spatial reference.
            /// </summary>
            public Attributes attr { get; private set; }
            /// <summary>
            /// The caller's Text3DPars instance, not a copy: the row constructors write its text
            /// and CreateLabel writes its coords and rotAngle, so one instance shared by several
            /// boreholes keeps only the last values written.
            /// </summary>
            public Text3DPars labelPars { get; private set; }
            public bool set { get; private set; }
            /// <summary>
            /// Explicit-value constructors store their arguments unchecked and always report set ==
            /// true.
            /// </summary>
            public BoreholePars(ref IPoint coords,
                                double dipAngleFromX,
                                double dip,
                                double diameter,
                                double length,
                                Text3DPars labelPars) {
                objPars = new ObjectPars(ref coords, dipAngleFromX, dip);
                this.diameter = diameter;
                this.length = length;
                attr = null;
                this.labelPars = labelPars;
                this.set = true;
            }
            public BoreholePars(ref IPoint coords,
                                double dipAngleFromX,
                                double dip,
                                double diameter,
                                double length,
                                Text3DPars labelPars,
                                ref Attributes attr) {
                objPars = new ObjectPars(ref coords, dipAngleFromX, dip);
                this.diameter = diameter;
                this.length = length;
                this.attr = attr;
                this.labelPars = labelPars;
                set = true;
            }
            public BoreholePars(ref ObjectPars objPars,
                                double diameter,
                                double length,
                                Text3DPars labelPars) {
                this.objPars = objPars;
                this.diameter = diameter;
                this.length = length;
                attr = null;
                this.labelPars = labelPars;
                set = true;
            }
            public BoreholePars(ref ObjectPars objPars,
                                double diameter,
                                double length,
                                Text3DPars labelPars,
                                ref Attributes attr) {
                this.objPars = objPars;
                this.diameter = diameter;
                this.length = length;
                this.attr = attr;
                this.labelPars = labelPars;
                set = true;
            }
            /// <summary>
            /// Row constructor without attributes: orientation comes from ObjectPars, diameter and
            /// length come from the row, and the label text is taken from the row when a label
            /// column is named.
            /// </summary>
            public BoreholePars(ref IRow row,
                                ref Input.FieldNames fN,
                                double xAxisAzim,
                                Text3DPars labelPars) {
                // Assigned before anything can fail, so attr is null on both the success path and
                // the failure path.
                attr = null;
                objPars = new ObjectPars(ref row, ref fN, xAxisAzim);
                this.labelPars = labelPars;
                try {
                    // A failed ObjectPars is sent into the same catch as a conversion error, so
                    // all failures reset the fields in one place.
                    if (!objPars.set) throw new Exception();
                    diameter = Convert.ToDiameter(ref row, fN.diameter);
                    length = Convert.ToDoublePos(ref row, fN.length);
                    // The label text is read only when a Text3DPars was given and a label column
                    // name is set; otherwise the text already in labelPars is kept.
                    if (labelPars != null && fN.label != "") labelPars.text = Convert.ToString(ref row, fN.label);
                    set = true;
                }
                catch {
                    diameter = 0;
                    length = 0;
                    // Clearing labelPars on failure turns CreateLabel into a no-op for this
                    // borehole.
                    this.labelPars = null;
                    set = false;
                }
            }
            public BoreholePars(ref IRow row,
                                ref Input.FieldNames fN,
                                double xAxisAzim,
                                ISpatialReference sR,
                                Text3DPars labelPars) {
                // Built outside the try block, so an exception thrown while the row is copied
                // leaves the constructor instead of setting set to false.
                attr = new Attributes(ref row, esriGeometryType.esriGeometryMultiPatch, sR);
                objPars = new ObjectPars(ref row, ref fN, xAxisAzim);
                this.labelPars = labelPars;
                try {
                    // Both the copied attributes and the position and orientation must be valid
                    // before the sizes are read.
                    if (!(attr.set && objPars.set)) throw new Exception();
                    diameter = Convert.ToDiameter(ref row, fN.diameter);
                    length = Convert.ToDoublePos(ref row, fN.length);
                    if (labelPars != null && fN.label != "") labelPars.text = Convert.ToString(ref row, fN.label);
                    set = true;
                }
                catch {
                    // Unlike the Structure and Ellipsoid constructors, this catch leaves attr as
                    // built above.
                    diameter = 0;
                    length = 0;
                    this.labelPars = null;
                    set = false;
                }
            }
            public IGeometry CreateGeometry() {
                // ConstructCylinder takes a radius, so the diameter is halved: a diameter of 0.1
                // gives r = 0.05.
                double r = diameter / 2;
                // A full turn, so the wall is closed all the way round.
                double theta = 2 * Math.PI;
                // 15 degrees per step, so a full turn of theta gives 24 facets around the cylinder
                // wall.
                double delta = Geometry.DegToRad(15);
                IGeometry cylinder = Geometry.ConstructCylinder(r, length, theta, delta);
                // Places the cylinder built at the local origin at the borehole point, then
                // applies the angle from X and the dip.
                Geometry.TransformGeometry(ref cylinder, objPars.coords, objPars.dipAngleFromX, objPars.dip);
                return cylinder;
            }
            /// <summary>
            /// Does nothing when no label was requested or when parsing the row failed; otherwise
            /// it fills in position and rotation and adds the text to the scene.
            /// </summary>
            public void CreateLabel() {
                if (labelPars == null) return;
                labelPars.coords = GetLabelCoords();
                labelPars.rotAngle = GetLabelRotAngle();
                Carto.AddText3D(labelPars);
            }
            private IPoint GetLabelCoords() {
                // The anchor is at local x = length and is offset by the radius in y, then moved
                // with the same transform as the cylinder; for example length 30 and diameter 0.1
                // give local (30, 0.05, 0).
                IPoint coords = Geometry.ConstructPoint3D(length, diameter/2, 0);
                Geometry.TransformPoint(ref coords, objPars.coords, objPars.dipAngleFromX, objPars.dip);
                return coords;
            }
            private double GetLabelRotAngle() {
                // A quarter turn added to the object's angle from X; for example an angle of 0
                // gives π/2.
                return objPars.dipAngleFromX + 0.5 * Math.PI;
            }
        }

        // Class to generate structure parameters
        public class StructurePars {
            public ObjectPars objPars { get; private set; }
            public double width { get; private set; }
            public double height { get; private set; }
            public double thickness { get; private set; }
            /// <summary>
            /// A thickness below this limit, or a thickness of zero, gives a flat shape and no z
            /// offset for the label.
            /// </summary>
            public double thicknessLimit { get; private set; }
            public bool isEllipse { get; private set; }
            public Text3DPars labelPars { get; private set; }
            public Attributes attr { get; private set; }
            public bool set { get; private set; }
            /// <summary>
            /// Explicit-value constructors store every argument unchecked and always report set ==
            /// true.
            /// </summary>
            public StructurePars(ref IPoint coords,
                                 double dipAngleFromX,
                                 double dip,
                                 double width,
                                 double height,
                                 double thickness,
                                 double thicknessLimit,
                                 bool isEllipse,
                                 Text3DPars labelPars) {
                objPars = new ObjectPars(ref coords, dipAngleFromX, dip);
                this.width = width;
                this.height = height;
                this.thickness = thickness;
                this.thicknessLimit = thicknessLimit;
                this.isEllipse = isEllipse;
                this.labelPars = labelPars;
                attr = null;
                set = true;
            }
            public StructurePars(ref IPoint coords,
                                 double dipAngleFromX,
                                 double dip,
                                 double width,
                                 double height,
                                 double thickness,
                                 double thicknessLimit,
                                 bool isEllipse,
                                 Text3DPars labelPars,
                                 ref Attributes attr) {
                objPars = new ObjectPars(ref coords, dipAngleFromX, dip);
                this.width = width;
                this.height = height;
                this.thickness = thickness;
                this.thicknessLimit = thicknessLimit;
                this.isEllipse = isEllipse;
                this.labelPars = labelPars;
                this.attr = attr;
                set = true;
            }
            public StructurePars(ref ObjectPars objPars,
                                 double width,
                                 double height,
                                 double thickness,
                                 double thicknessLimit,
                                 bool isEllipse,
                                 Text3DPars labelPars) {
                this.objPars = objPars;
                this.width = width;
                this.height = height;
                this.thickness = thickness;
                this.thicknessLimit = thicknessLimit;
                this.isEllipse = isEllipse;
                this.labelPars = labelPars;
                attr = null;
                set = true;
            }
            public StructurePars(ref ObjectPars objPars,
                                 double width,
                                 double height,
                                 double thickness,
                                 double thicknessLimit,
                                 bool isEllipse,
                                 Text3DPars labelPars,
                                 ref Attributes attr) {
                this.objPars = objPars;
                this.width = width;
                this.height = height;
                this.thickness = thickness;
                this.thicknessLimit = thicknessLimit;
                this.isEllipse = isEllipse;
                this.labelPars = labelPars;
                this.attr = attr;
                set = true;
            }
            /// <summary>
            /// Here thicknessLimit comes before xAxisAzim, the opposite of the order used in the
            /// Borehole and Ellipsoid row constructors.
            /// </summary>
            public StructurePars(ref IRow row,
                                 ref Input.FieldNames fN,
                                 double thicknessLimit,
                                 double xAxisAzim,
                                 Text3DPars labelPars) {
                // Null before parsing, and set to null again in the catch.
                attr = null;
                objPars = new ObjectPars(ref row, ref fN, xAxisAzim);
                this.labelPars = labelPars;
                try {
                    // A failed ObjectPars is sent into the catch so that every size is reset
                    // together.
                    if (!objPars.set) throw new Exception();
                    width = Convert.ToDoublePos(ref row, fN.width);
                    height = Convert.ToDoublePos(ref row, fN.height);
                    thickness = Convert.ToThickness(ref row, fN.thickness);
                    // The limit is stored only on success; the catch sets it to 0.
                    this.thicknessLimit = thicknessLimit;
                    // The shape column decides between CreateEllipse and CreateRectangle when the
                    // geometry is built.
                    isEllipse = Convert.ToIsEllipse(ref row, fN.shape);
                    if (labelPars != null && fN.label != "") labelPars.text = Convert.ToString(ref row, fN.label);
                    set = true;
                }
                catch {
                    width = 0;
                    height = 0;
                    thickness = 0;
                    this.thicknessLimit = 0;
                    // On failure the shape falls back to ellipse, together with zero sizes.
                    isEllipse = true;
                    this.labelPars = null;
                    attr = null;
                    set = false;
                }
            }
            public StructurePars(ref IRow row,
                                 ref Input.FieldNames fN,
                                 double thicknessLimit,
                                 double xAxisAzim,
                                 ISpatialReference sR,
                                 Text3DPars labelPars) {
                // Built outside the try block, so an exception thrown while the row is copied
                // leaves the constructor.
                attr = new Attributes(ref row, esriGeometryType.esriGeometryMultiPatch, sR);
                objPars = new ObjectPars(ref row, ref fN, xAxisAzim);
                this.labelPars = labelPars;
                try {
                    // Both the attribute copy and the orientation must be valid; either failure
                    // clears attr and labelPars in the catch.
                    if (!(attr.set && objPars.set)) throw new Exception();
                    width = Convert.ToDoublePos(ref row, fN.width);
                    height = Convert.ToDoublePos(ref row, fN.height);
                    thickness = Convert.ToThickness(ref row, fN.thickness);
                    this.thicknessLimit = thicknessLimit;
                    isEllipse = Convert.ToIsEllipse(ref row, fN.shape);
                    if (labelPars != null && fN.label != "") labelPars.text = Convert.ToString(ref row, fN.label);
                    set = true;
                }
                catch {
                    width = 0;
                    height = 0;
                    thickness = 0;
                    this.thicknessLimit = 0;
                    isEllipse = true;
                    this.labelPars = null;
                    attr = null;
                    set = false;
                }
            }
            /// <summary>
            /// The shape is built at the local origin first and then moved and rotated with the
            /// same transform as its label.
            /// </summary>
            public IGeometry CreateGeometry() {
                IGeometry struc;
                if (isEllipse) struc = CreateEllipse();
                else struc = CreateRectangle();
                Geometry.TransformGeometry(ref struc, objPars.coords, objPars.dipAngleFromX, objPars.dip);
                return struc;
            }
            private IGeometry CreateEllipse() {
                double delta = 5.0 / 180 * Math.PI; // 5 deg in radians
                // Solid only when thickness is non-zero and at least the limit: with a limit of
                // 0.5, a thickness of 0.3 gives a flat ellipse and 0.8 gives a thick one; with a
                // limit of 0 and a thickness of 0 the shape stays flat because of the != 0 test.
                if (thickness >= thicknessLimit && thickness != 0)
                    return Geometry.ConstructEllipse(width / 2, height / 2, delta, thickness);
                else return Geometry.ConstructEllipse(width / 2, height / 2, delta);
            }
            private IGeometry CreateRectangle() {
                // Uses the same solid test as CreateEllipse and GetLabelCoords; the rectangle
                // takes the full width and height.
                if (thickness >= thicknessLimit && thickness != 0)
                    return Geometry.ConstructRectangle(width, height, thickness);
                else return Geometry.ConstructRectangle(width, height);
            }
            public void CreateLabel() {
                if (labelPars == null) return;
                labelPars.coords = GetLabelCoords();
                labelPars.rotAngle = GetLabelRotAngle();
                Carto.AddText3D(labelPars);
            }
            private IPoint GetLabelCoords() {
                double z = 0;
                // Must use the same condition as shape selection, so the label sits at
                // mid-thickness only when the shape is solid: a thickness of 0.8 gives z = 0.4.
                if (thickness >= thicknessLimit && thickness != 0) z = thickness / 2;
                // lower left corner on structure rectangle is center of structure,
                // otherwise occasional errors of missing label features
                // or failure to preserve text position
                IPoint coords = Geometry.ConstructPoint3D(-height/2,-width/2,z);
                // For example width 4, height 2 and a flat shape give local (-1, -2, 0) before the
                // transform.
                Geometry.TransformPoint(ref coords, objPars.coords, objPars.dipAngleFromX, objPars.dip);
                return coords;
            }
            private double GetLabelRotAngle() {
                // Same quarter-turn offset as the other label rotations.
                return objPars.dipAngleFromX + 0.5 * Math.PI;
            }
        }

        /// <summary>
        /// Holds the inputs for an ellipsoid: a, b and c go to Geometry.ConstructEllipsoid, and b
        /// also places the label.
        /// </summary>
        public class EllipsoidPars {
            public ObjectPars objPars { get; private set; }
            public double a { get; private set; }
            public double b { get; private set; }
            public double c { get; private set; }
            public Text3DPars labelPars { get; private set; }
            public Attributes attr { get; private set; }
            public bool set { get; private set; }
            /// <summary>
            /// Explicit-value constructors store their arguments unchecked and always report set ==
            /// true.
            /// </summary>
            public EllipsoidPars(ref IPoint coords,
                                 double dipAngleFromX,
                                 double dip,
                                 double a,
                                 double b,
                                 double c,
                                 Text3DPars labelPars) {
                objPars = new ObjectPars(ref coords, dipAngleFromX, dip);
                this.a = a;
                this.b = b;
                this.c = c;
                this.labelPars = labelPars;
                attr = null;
                set = true;
            }
            public EllipsoidPars(ref IPoint coords,
                                 double dipAngleFromX,
                                 double dip,
                                 double a,
                                 double b,
                                 double c,
                                 Text3DPars labelPars,
                                 ref Attributes attr) {
                objPars = new ObjectPars(ref coords, dipAngleFromX, dip);
                this.a = a;
                this.b = b;
                this.c = c;
                this.labelPars = labelPars;
                this.attr = attr;
                set = true;
            }
            public EllipsoidPars(ref ObjectPars objPars,
                                 double a,
                                 double b,
                                 double c,
                                 Text3DPars labelPars) {
                this.objPars = objPars;
                this.a = a;
                this.b = b;
                this.c = c;
                this.labelPars = labelPars;
                attr = null;
                set = true;
            }
            public EllipsoidPars(ref ObjectPars objPars,
                                 double a,
                                 double b,
                                 double c,
                                 Text3DPars labelPars,
                                 ref Attributes attr) {
                this.objPars = objPars;
                this.a = a;
                this.b = b;
                this.c = c;
                this.labelPars = labelPars;
                this.attr = attr;
                set = true;
            }
            public EllipsoidPars(ref IRow row,
                                 ref Input.FieldNames fN,
                                 double xAxisAzim,
                                 Text3DPars labelPars) {
                attr = null;
                objPars = new ObjectPars(ref row, ref fN, xAxisAzim);
                this.labelPars = labelPars;
                try {
                    // A failed ObjectPars is sent into the catch, which zeroes a, b and c.
                    if (!objPars.set) throw new Exception();
                    a = Convert.ToDoublePos(ref row, fN.a);
                    b = Convert.ToDoublePos(ref row, fN.b);
                    c = Convert.ToDoublePos(ref row, fN.c);
                    if (labelPars != null && fN.label != "") labelPars.text = Convert.ToString(ref row, fN.label);
                    set = true;
                }
                catch {
                    a = 0;
                    b = 0;
                    c = 0;
                    this.labelPars = null;
                    attr = null;
                    set = false;
                }
            }
            public EllipsoidPars(ref IRow row,
                                 ref Input.FieldNames fN,
                                 double xAxisAzim,
                                 ISpatialReference sR,
                                 Text3DPars labelPars) {
                // Built outside the try block, so an exception thrown while the row is copied is
                // not caught here.
                attr = new Attributes(ref row, esriGeometryType.esriGeometryMultiPatch, sR);
                objPars = new ObjectPars(ref row, ref fN, xAxisAzim);
                this.labelPars = labelPars;
                try {
                    // Both the attribute copy and the orientation must succeed before a, b and c
                    // are read.
                    if (!(attr.set && objPars.set)) throw new Exception();
                    a = Convert.ToDoublePos(ref row, fN.a);
                    b = Convert.ToDoublePos(ref row, fN.b);
                    c = Convert.ToDoublePos(ref row, fN.c);
                    if (labelPars != null && fN.label != "") labelPars.text = Convert.ToString(ref row, fN.label);
                    set = true;
                }
                catch {
                    a = 0;
                    b = 0;
                    c = 0;
                    this.labelPars = null;
                    attr = null;
                    set = false;
                }
            }
            public IGeometry CreateGeometry() {
                // The same count, 10, is passed for both segment arguments of ConstructEllipsoid.
                int noOfSegs = 10;
                IGeometry ellip = Geometry.ConstructEllipsoid(a, b, c, noOfSegs, noOfSegs);
                // Applies the same placement as the label anchor, so the two stay aligned.
                Geometry.TransformGeometry(ref ellip, objPars.coords, objPars.dipAngleFromX, objPars.dip);
                return ellip;
            }
            public void CreateLabel() {
                // Does nothing when no label was requested or when parsing the row failed.
                if (labelPars == null) return;
                labelPars.coords = GetLabelCoords();
                labelPars.rotAngle = GetLabelRotAngle();
                Carto.AddText3D(labelPars);
            }
            private IPoint GetLabelCoords() {
                // The anchor is at local y = b: b = 3 gives (0, 3, 0) before the transform.
                IPoint coords = Geometry.ConstructPoint3D(0, b, 0);
                Geometry.TransformPoint(ref coords, objPars.coords, objPars.dipAngleFromX, objPars.dip);
                return coords;
            }
            private double GetLabelRotAngle() {
                return objPars.dipAngleFromX + 0.5 * Math.PI;
            }
        }

        // Class to contain 3D text parameters
        public class Text3DPars {
            /// <summary>
            /// Public setters, because the parameter classes fill in text, coords and rotAngle
            /// after construction.
            /// </summary>
            public string text { get; set; }
            public double textHeight { get; set; }
            public IColor color { get; set; }
            public IPoint coords { get; set; }
            public double rotAngle { get; set; }
            /// <summary>
            /// Scene document passed along to Carto.AddText3D with the other label settings.
            /// </summary>
            public ISxDocument doc { get; set; }
            public Text3DPars(string text,
                              double textHeight,
                              IColor color,
                              IPoint coords,
                              double rotAngle,
                              ISxDocument doc) {
                this.text = text;
                this.textHeight = textHeight;
                this.color = color;
                this.coords = coords;
                this.rotAngle = rotAngle;
                this.doc = doc;
            }
            public bool Validate() {
                // Returns false when text is the empty string, textHeight is exactly zero, or
                // color or doc is null.
                if (text == "" || textHeight == 0 || color == null || doc == null) return false;
                else return true;
            }
        }

    }
}
