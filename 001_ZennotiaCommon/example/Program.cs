/*
 * Converts a CSV of name, x, y rows into a point shapefile: it prints every parse error, builds a
 * Point layer with one string column "name", adds one shape, point and attribute row per CSV row,
 * and saves it.
 */
using System;
using System.Collections;
using System.Globalization;
using Zennotia.Common;
using Zennotia.Common.Shapefile;

namespace Zennotia.Common.Example
{
    /// <summary>
    /// Turns a CSV of points (name, x, y) into a point shapefile with a name attribute:
    /// CsvToShapefile.exe points.csv outputDirectory layerName
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: CsvToShapefile <points.csv> <output directory> <layer name>");
                return 2;
            }
            ArrayList errors;
            ArrayList rows = new CSVFile().ParseFile(args[0], out errors);
            foreach (string error in errors) Console.Error.WriteLine(error);
            // With no rows returned it exits with 1, after the errors above; usage errors give 2
            // and success 0.
            if (rows == null) return 1;

            Layer layer = new Layer();
            layer.Name = args[2];
            layer.Type = ShapeType.Point;
            layer.AddAttributeColumn("name", DBFDataType.String);
            foreach (ArrayList row in rows)
            {
                layer.AddShape();
                // Column 1 is x and column 2 is y, read with the invariant culture so "12.5"
                // parses the same under any locale.
                layer.AddPoint(Double.Parse((string)row[1], CultureInfo.InvariantCulture), Double.Parse((string)row[2], CultureInfo.InvariantCulture));
                layer.AddAttributeRow();
                layer.SetAttributeString("name", (string)row[0]);
            }
            layer.Save(args[1]);
            Console.WriteLine("{0} points written to {1}", rows.Count, args[1]);
            return 0;
        }
    }
}
