using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Zennotia.Common
{
    /// <summary>
    /// Helpers shared by the file writers and CSVFile.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Writes each file to directory/FileName, replacing a file of the same name.
        /// </summary>
        public static void WriteBinaryFiles(string directory, List<BinaryFile> files)
        {
            foreach (BinaryFile file in files)
            {
                File.WriteAllBytes(Path.Combine(directory, file.FileName), file.Content);
            }
        }

        public static bool HasWhiteSpace(string s)
        {
            foreach (char c in s)
            {
                if (Char.IsWhiteSpace(c)) return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the value most significant byte first, as the shapefile headers need.
        /// </summary>
        public static void WriteBigEndian(BinaryWriter writer, int value)
        {
            writer.Write((byte)(value >> 24));
            writer.Write((byte)(value >> 16));
            writer.Write((byte)(value >> 8));
            writer.Write((byte)value);
        }

        /// <summary>
        /// Writes exactly length bytes of ASCII, cut or padded with zeros. With zeroTerminated the
        /// last byte is always 0.
        /// </summary>
        public static void WriteASCIIString(BinaryWriter writer, int length, string value, bool zeroTerminated)
        {
            byte[] buffer = new byte[length];
            int room = zeroTerminated ? length - 1 : length;
            byte[] text = Encoding.ASCII.GetBytes(value ?? "");
            Array.Copy(text, buffer, Math.Min(room, text.Length));
            writer.Write(buffer);
        }
    }
}
