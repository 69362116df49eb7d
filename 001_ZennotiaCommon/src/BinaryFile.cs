using System;
using System.Collections.Generic;
using System.IO;

namespace Zennotia.Common
{
    /// <summary>
    /// A class for storing file content in binary form.
    /// </summary>
    public class BinaryFile
    {
        /// <summary>
        /// The base file name, it does not contain file path for compatiblity reason.
        /// </summary>
        public string FileName;

        /// <summary>
        /// The content of the file, it could be either CSV or KML file.
        /// </summary>
        public byte[] Content;

        /// <summary>
        /// Constructor.
        /// </summary>
        public BinaryFile()
        {
            // Starts with an empty array rather than null, so AppendData and WriteFile can read
            // Content.Length without a null check.
            Content = new byte[0];
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public BinaryFile(string fileName)
        {
            this.FileName = fileName;
            this.Content = new byte[0];
        }

        /// <summary>
        /// Loads file content from give file path.
        /// </summary>
        public void LoadFile(string sourceDirectory, string baseFileName)
        {
            this.FileName = baseFileName;
            // FileName is set before the open, so it holds the new name even if the open throws.
            // The path is built by plain concatenation, so sourceDirectory must end with its
            // separator.
            using (FileStream sourceFile = new FileStream(sourceDirectory + baseFileName, FileMode.Open, FileAccess.Read))
            using (BinaryReader reader = new BinaryReader(sourceFile))
            {
                // The length is cast to int, so only files up to int.MaxValue bytes can be read this
                // way.
                this.Content = reader.ReadBytes((int)(reader.BaseStream.Length));
            }
        }

        /// <summary>
        /// Write this file to give directory. File name will be automatically appended to directory path.
        /// </summary>
        public void WriteFile(string directory)
        {
            List<BinaryFile> fileList = new List<BinaryFile>();
            fileList.Add(this);
            Utilities.WriteBinaryFiles(directory, fileList);
        }

        /// <summary>
        /// Appends data to the end of current file content.
        /// Forms a new array and copy both to the new array.
        /// </summary>
        public void AppendData(byte[] data)
        {
            // Null or empty data leaves Content unchanged. Otherwise each call copies the whole
            // existing content into a new array.
            if (data != null && data.Length > 0)
            {
                byte[] f = new byte[this.Content.Length + data.Length];
                Array.Copy(this.Content, 0, f, 0, this.Content.Length);
                Array.Copy(data, 0, f, this.Content.Length, data.Length);
                this.Content = f;
            }
        }
    }
}
