/*
 * Writes the main shapefile: a 100-byte header followed by one record per shape, each a big-endian
 * record number and content length and then the shape's own bytes. Lengths are counted in 16-bit
 * words, so the byte counts from GetContentLength are halved.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Zennotia.Common.Shapefile
{
    public class FileFormatSHP : FileFormat
    {
        public static byte[] FILE_CODE = { 0x00, 0x00, 0x27, 0x0A };
        public const int Version = 1000;

        public List<Shape> Shapes;
        public ShapeType Type;

        public override string Extension { get { return "shp"; } }
        public override string Description { get { return "ESRI Shapefile Main File"; } }
        public override string MIMEType { get { return "application/octet-stream"; } }



        public override void BinaryDeserialize(BinaryReader reader)
        {

            throw new Exception("The method or operation is not implemented.");
        }

        public override void BinarySerialize(BinaryWriter writer)
        {
            int[] shapeLength = new int[Shapes.Count];
            Box fileBox = new Box();
            byte[] buffer = new byte[50];

            // header length in 16-bit words
            int fileLen = 50;

            // Example: three Points of 20 bytes are 10 words each, so fileLen = 50 + 3 × (4 + 10)
            // = 92 words, 184 bytes.
            int count = Shapes.Count;

            for (int i = 0; i < count; i++)
            {
                Shape s = Shapes[i];
                shapeLength[i] = s.GetContentLength() / 2;
                fileLen += 4 + shapeLength[i];
            }

            for (int i = 0; i < 50; i++)
            {
                buffer[i] = 0;
            }

            fileBox = Box.ComputeBound(Shapes);

            // Header bytes: 4 code, 20 zero, 4 length, 4 version, 4 type, 32 bounds, 32 zero =
            // 100; only the code and the length are big-endian.
            writer.Write(FILE_CODE);
            writer.Write(buffer, 0, 20);
            Utilities.WriteBigEndian(writer, fileLen);
            writer.Write(Version);
            writer.Write((Int32)Type);

            fileBox.WriteXY(writer);

            writer.Write((double)0);
            writer.Write((double)0);
            writer.Write((double)0);
            writer.Write((double)0);

            for (int i = 0; i < count; i++)
            {
                // Record numbers start at 1.
                Utilities.WriteBigEndian(writer, i + 1);
                Utilities.WriteBigEndian(writer, shapeLength[i]);
                Shape s = Shapes[i];
                s.Write(writer);
            }
        }
    }


}
