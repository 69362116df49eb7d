/*
 * Checks that Layer writes the three files of an ESRI shapefile, .shp geometry, .shx index and
 * .dbf attributes, with the header fields, offsets and record layouts the format prescribes. Fill
 * builds a layer through ILayer with one column of each DBFDataType. Save writes the layer into a
 * fresh temporary directory and reads the three files back, and each test then inspects bytes at
 * fixed offsets. The format mixes byte orders: file lengths, record numbers, offsets and content
 * lengths are big-endian and counted in 16-bit words, while shape types, counts and coordinates
 * are little-endian and read with BitConverter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;
using Zennotia.Common;
using Zennotia.Common.Shapefile;

namespace Zennotia.Tests.Common
{
    public class ShapefileTests
    {
        private static readonly DateTime Surveyed = new DateTime(2026, 3, 9);

        /// <summary>
        /// Reads a big-endian 32-bit integer starting at the given byte.
        /// </summary>
        private static int BigEndian(byte[] b, int at) { return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3]; }

        /// <summary>A layer with one attribute column of each DBFDataType, built through ILayer.</summary>
        private static void Fill(ILayer layer, ShapeType type, double[][] shapes)
        {
            // The layer name becomes the base name of the saved files.
            layer.Name = type.ToString();
            layer.Type = type;
            layer.AddAttributeColumn("site name", DBFDataType.String);
            layer.AddAttributeColumn("depth_cm", DBFDataType.Number);
            layer.AddAttributeColumn("found", DBFDataType.Boolean);
            layer.AddAttributeColumn("surveyed", DBFDataType.Date);
            for (int i = 0; i < shapes.Length; i++)
            {
                layer.AddShape();
                for (int p = 0; p < shapes[i].Length; p += 2) layer.AddPoint(shapes[i][p], shapes[i][p + 1]);
                // Each SetAttribute call that follows fills the row this call has just added.
                layer.AddAttributeRow();
                layer.SetAttributeString("site name", "site " + i);
                layer.SetAttributeInt("depth_cm", 120 + i);
                // Even-numbered shapes are marked found, so record 1 gets F.
                layer.SetAttributeBool("found", i % 2 == 0);
                layer.SetAttributeDate("surveyed", Surveyed);
            }
        }

        private static Dictionary<string, byte[]> Save(Layer layer)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Save reports success as a bool, and the files are named after layer.Name.
            Assert.True(layer.Save(dir));
            Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
            foreach (string ext in new[] { "shp", "shx", "dbf" }) files[ext] = File.ReadAllBytes(Path.Combine(dir, layer.Name + "." + ext));
            return files;
        }

        [Fact]
        public void PointLayerSavesShpShxAndDbfInTheFormat()
        {
            Layer layer = new Layer();
            Fill(layer, ShapeType.Point, new[] { new[] { 1.5, 2.5 }, new[] { -3.0, 4.0 }, new[] { 10.0, -7.0 } });
            Dictionary<string, byte[]> f = Save(layer);

            byte[] shp = f["shp"];
            // A 100-byte header plus, for each point, an 8-byte record header and 20 bytes of
            // content: type 4, x 8, y 8.
            Assert.Equal(100 + 3 * (8 + 20), shp.Length);
            // 9994 is the shapefile file code, 1000 the version, and shape type 1 marks points.
            Assert.Equal(9994, BigEndian(shp, 0));
            // The file length field counts 16-bit words, so it is half the byte count.
            Assert.Equal(shp.Length / 2, BigEndian(shp, 24));
            Assert.Equal(1000, BitConverter.ToInt32(shp, 28));
            Assert.Equal(1, BitConverter.ToInt32(shp, 32));
            // The bounding box is Xmin, Ymin, Xmax, Ymax taken across all three points.
            Assert.Equal(new[] { -3.0, -7.0, 10.0, 4.0 }, new[] { BitConverter.ToDouble(shp, 36), BitConverter.ToDouble(shp, 44), BitConverter.ToDouble(shp, 52), BitConverter.ToDouble(shp, 60) });
            // The second record header sits at 100 + 28. Its content is 10 words, and its x
            // follows the 4-byte shape type, at 140.
            Assert.Equal(2, BigEndian(shp, 128));
            Assert.Equal(10, BigEndian(shp, 132));
            Assert.Equal(-3.0, BitConverter.ToDouble(shp, 140));

            byte[] shx = f["shx"];
            Assert.Equal(100 + 3 * 8, shx.Length);
            Assert.Equal(shx.Length / 2, BigEndian(shx, 24));
            // Each index entry is an offset and a length in words: records start at bytes 100, 128
            // and 156, which gives 50, 64 and 78.
            Assert.Equal(new[] { 50, 10, 64, 10, 78, 10 }, new[] { BigEndian(shx, 100), BigEndian(shx, 104), BigEndian(shx, 108), BigEndian(shx, 112), BigEndian(shx, 116), BigEndian(shx, 120) });

            byte[] dbf = f["dbf"];
            // Header: 32 bytes, then 32 per column descriptor, then one terminator byte. Record:
            // one deletion-flag byte, then the four column widths 253, 11, 1 and 19.
            int headerLength = 33 + 4 * 32, recordLength = 1 + 253 + 11 + 1 + 19;
            Assert.Equal(3, dbf[0]);
            // The record count is little-endian at byte 4.
            Assert.Equal(3, BitConverter.ToInt32(dbf, 4));
            Assert.Equal(headerLength, BitConverter.ToUInt16(dbf, 8));
            Assert.Equal(recordLength, BitConverter.ToUInt16(dbf, 10));
            Assert.Equal(headerLength + 3 * recordLength, dbf.Length);
            Assert.Equal(0x0D, dbf[headerLength - 1]);
            string[] descriptors = new string[4];
            for (int c = 0; c < 4; c++)
            {
                int at = 32 + c * 32;
                Assert.Equal(0, dbf[at + 10]);
                // Each descriptor is a 10-byte name, a null at byte 10, the type letter at 11 and
                // the width at 16.
                descriptors[c] = Encoding.ASCII.GetString(dbf, at, 10).TrimEnd('\0') + ":" + (char)dbf[at + 11] + dbf[at + 16];
            }
            // The space in "site name" becomes an underscore, and dates are stored as 19-character
            // text rather than as a date field.
            Assert.Equal(new[] { "site_name:C253", "depth_cm:N11", "found:L1", "surveyed:C19" }, descriptors);
            string record = Encoding.ASCII.GetString(dbf, headerLength + recordLength, recordLength);
            // Record 1 is a blank deletion flag, then "site 1" padded to 253 characters, then 121
            // right-aligned in 11, then F, then the date as text.
            Assert.Equal(" site 1" + new string(' ', 247) + "        121F2026-03-09T00:00:00", record);
        }

        [Fact]
        public void PolygonRingsAreClosedAndTheComInterfacesSaveTheSameFiles()
        {
            // Neither ring repeats its first point; the saved file must close them.
            double[][] rings = { new[] { 0.0, 0.0, 4.0, 0.0, 4.0, 3.0 }, new[] { 10.0, 10.0, 12.0, 10.0, 12.0, 12.0, 10.0, 12.0 } };
            Layer direct = new Layer();
            Fill(direct, ShapeType.Polygon, rings);

            Layer viaCom = new Layer();
            // With no shapes, Fill only sets name, type and columns, so shapes and attributes can
            // then be added through the COM interfaces.
            Fill(viaCom, ShapeType.Polygon, new double[0][]);
            ILayer com = viaCom;
            Attributes table = new Attributes();
            IAttributes attributes = table;
            attributes.AddColumn("site name", DBFDataType.String);
            attributes.AddColumn("depth_cm", DBFDataType.Number);
            attributes.AddColumn("found", DBFDataType.Boolean);
            attributes.AddColumn("surveyed", DBFDataType.Date);
            for (int i = 0; i < rings.Length; i++)
            {
                com.AddShape();
                for (int p = 0; p < rings[i].Length; p += 2) com.AddPoint(rings[i][p], rings[i][p + 1]);
                attributes.AddRow();
                attributes.SetString("site name", "site " + i);
                attributes.SetInt("depth_cm", 120 + i);
                attributes.SetBool("found", i % 2 == 0);
                attributes.SetDate("surveyed", Surveyed);
            }
            // The attribute table built through IAttributes is handed to the layer before saving.
            com.Attributes = attributes;

            Dictionary<string, byte[]> f = Save(direct);
            byte[] shp = f["shp"];
            // First record: 44 + 4 (one part) + 16 * 4 points (3 and the closing one) = 112 bytes.
            Assert.Equal(56, BigEndian(shp, 104));
            // Shape type 5 marks polygons. After the 32-byte box comes the part count at 144 and
            // the point count at 148.
            Assert.Equal(5, BitConverter.ToInt32(shp, 108));
            Assert.Equal(1, BitConverter.ToInt32(shp, 144));
            Assert.Equal(4, BitConverter.ToInt32(shp, 148));
            // The first and last of the four points are equal: 156 is the first x after the single
            // part index, and 48 bytes further on is the fourth point.
            Assert.Equal(BitConverter.ToDouble(shp, 156), BitConverter.ToDouble(shp, 156 + 48));
            Assert.Equal(BitConverter.ToDouble(shp, 164), BitConverter.ToDouble(shp, 164 + 48));
            Assert.Equal(shp.Length / 2, BigEndian(shp, 24));
            // The second record starts at 50 + 4 + 56 = 110 words. Its 5 points, 4 plus the
            // closing one, give 44 + 4 + 80 = 128 bytes, which is 64 words.
            Assert.Equal(new[] { 50, 56, 110, 64 }, new[] { BigEndian(f["shx"], 100), BigEndian(f["shx"], 104), BigEndian(f["shx"], 108), BigEndian(f["shx"], 112) });

            Dictionary<string, byte[]> g = Save(viaCom);
            // Both layers are named Polygon but save to separate directories, and their files must
            // match byte for byte.
            foreach (string ext in f.Keys) Assert.Equal(f[ext], g[ext]);
        }

        [Fact]
        public void ShapesOfAnotherTypeAreRefused()
        {
            Layer layer = new Layer();
            layer.Type = ShapeType.Point;
            // A shape whose type differs from the layer's is rejected with false.
            Assert.False(layer.AddShape(new Polygon()));
            Assert.True(layer.AddShape(new Point(1, 2)));
        }

        [Fact]
        public void LongFieldNamesAreShortenedAndKeptApartAndNumbersTooWideAreWrittenAsNull()
        {
            FileFormatDBF.Field field = new FileFormatDBF.Field();
            // In these examples underscores are dropped and each word capitalised, then cut to
            // nine characters. Leading digits are removed and '-' becomes '_'.
            Assert.Equal("RoadSurfa", field.CreateDBFFieldName("road_surface_type"));
            Assert.Equal("abc_d", field.CreateDBFFieldName("12abc-d"));

            Layer layer = new Layer();
            layer.Name = "roads";
            layer.AddAttributeColumn("road_surface_type", DBFDataType.String);
            layer.AddAttributeColumn("road_surface_width", DBFDataType.Number);
            byte[] dbf = Save(layer)["dbf"];
            Assert.Equal("RoadSurfa", Encoding.ASCII.GetString(dbf, 32, 11).TrimEnd('\0'));
            // A second column name that shortens to the same name gets a digit appended.
            Assert.Equal("RoadSurfa1", Encoding.ASCII.GetString(dbf, 64, 11).TrimEnd('\0'));

            // A byte field is three characters wide. 7 is right-aligned, while 1234 does not fit
            // and DBNull has no value, so both are written as asterisks.
            field.DotNetDataType = typeof(byte);
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            field.WriteFieldValue(writer, 1234);
            field.WriteFieldValue(writer, 7);
            field.WriteFieldValue(writer, DBNull.Value);
            writer.Flush();
            Assert.Equal("***  7***", Encoding.ASCII.GetString(stream.ToArray()));
        }
    }
}
