using System.IO;

namespace Zennotia.Common.Shapefile
{
    /// <summary>
    /// A file format that serializes itself to bytes.
    /// </summary>
    public abstract class FileFormat
    {
        public abstract string Extension { get; }
        public abstract string Description { get; }
        public abstract string MIMEType { get; }

        public abstract void BinarySerialize(BinaryWriter writer);
        public abstract void BinaryDeserialize(BinaryReader reader);

        /// <summary>
        /// Serializes into a BinaryFile named name + "." + Extension.
        /// </summary>
        public void BinarySerialize(string name, out BinaryFile file)
        {
            file = new BinaryFile(name + "." + Extension);
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                BinarySerialize(writer);
                writer.Flush();
                file.Content = stream.ToArray();
            }
        }
    }
}
