/*
 * Writes the index that goes with the main file: the same 100-byte header with a file length of 50
 * words plus 4 per shape, then for each shape its record offset and content length in 16-bit
 * words, both big-endian.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Zennotia.Common.Shapefile
{
    public class FileFormatSHX : FileFormat
    {
        public static byte[] FILE_CODE = { 0x00, 0x00, 0x27, 0x0A };
        public const int Version = 1000;

        public List<Shape> Shapes;
        public ShapeType Type;

        public override string Extension { get { return "shx"; } }
        public override string Description { get { return "ESRI Shapefile Index File"; } }
        public override string MIMEType { get { return "application/octet-stream"; } }



        public override void BinaryDeserialize(BinaryReader reader)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override void BinarySerialize(BinaryWriter writer)
        {
            Box fileBox = new Box();
            byte[] buffer = new byte[50];

            int count = Shapes.Count;

            // header (50 words) plus 4 words per index record
            int fileLen = 50 + 4 * count; 
            for (int i = 0; i < 50; i++)
            {
                buffer[i] = 0;
            }

            fileBox = Box.ComputeBound(Shapes);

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

            // Offsets follow where FileFormatSHP places each record: the first at word 50, right
            // after the header, and each next one 4 + content words later, so three 20-byte Points
            // give 50, 64 and 78.
            int offset = 50;
            for (int i = 0; i < count; i++)
            {
                Shape s = Shapes[i];
                int contentLen = s.GetContentLength() / 2;
                Utilities.WriteBigEndian(writer, offset);
                Utilities.WriteBigEndian(writer, contentLen);
                offset += 4 + contentLen;
            }
        }
    }


}
