using System;
using System.IO;
using ArcSceneLib;
using ESRI.ArcGIS.ArcScene;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using NetTopologySuite.IO.Esri.Dbf;

namespace BoreholesExample
{
    /// <summary>
    /// Reads a borehole sheet, given as /dir\workbook.xls\Sheet$, and writes it as a boreholes
    /// shapefile into an ArcScene document the way BoreholesUC's OK does: fields picked by
    /// Gui.FindFN, the sheet checked, the output named after the x-axis azimuth (172 degrees, the
    /// add-in's default). The output folder is the second argument, or a new temporary folder.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: BoreholesExample.exe /dir\\workbook.xls\\Sheet$ [output folder]");
                return 2;
            }
            string outDir = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "boreholes-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(outDir);
            double xAxisAzim = ArcSceneLib.Geometry.DegToRad(172);

            ITable table = Input.XlsTable(args[0]);
            if (table == null) return 1;
            IFields f = table.Fields;
            Input.FieldNames fN = new Input.FieldNames();
            fN.x = Gui.FindFN(Gui.xFN(), ref f);
            fN.y = Gui.FindFN(Gui.yFN(), ref f);
            fN.z = Gui.FindFN(Gui.zFN(), ref f);
            fN.dipDir = Gui.FindFN(Gui.dipDirFN(), ref f);
            fN.dip = Gui.FindFN(Gui.dipFN(), ref f);
            fN.diameter = Gui.FindFN(Gui.diameterFN(), ref f);
            fN.length = Gui.FindFN(Gui.lengthFN(), ref f);
            fN.label = Gui.FindFN(Gui.labelFN(), ref f);
            if (!Input.Check.CheckTable(ref table, ref fN)) return 1;

            ISxDocument doc = new SxDocument();
            FeatPars.Text3DPars label = new FeatPars.Text3DPars("", 10, Carto.GetColor(0, 0, 0, 255), null, 0, doc);
            string shp = Output.AzimToName(outDir + "\\boreholes.shp", xAxisAzim);
            Tools.InputToBoreholes(ref table, ref fN, shp, new UnknownCoordinateSystemClass(), xAxisAzim, label, doc);

            for (int i = 0; i < doc.Scene.LayerCount; i++)
                Console.WriteLine("layer: " + doc.Scene.get_Layer(i).Name);
            using (DbfReader dbf = new DbfReader(Path.ChangeExtension(shp.Replace('\\', '/'), ".dbf"), null))
                Console.WriteLine("features written: " + dbf.RecordCount + " in " + shp.Replace('\\', '/'));
            return 0;
        }
    }
}
