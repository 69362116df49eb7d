/*
 * Writes a DataTable as a dBASE table. Setting Data builds one Field per column, each with a type
 * letter, width and decimal count taken from the column's .NET type and a short name unique within
 * the table. BinarySerialize then writes the header, a 32-byte descriptor per Field and a 0x0D
 * terminator, and then one fixed-width record per row in which each Field formats its own value.
 * Data must be set before BinarySerialize, because only the Data setter builds the Field array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Data;

namespace Zennotia.Common.Shapefile
{
    public class FileFormatDBF : FileFormat
    {
        public enum Error
        {
            [Description(LongDescription = "Length of record must be > 1")]
            RecordLengthUnder,

            [Description(LongDescription = "Length of record must not exceed max length")]
            RecrodLengthOver,

            [Description(LongDescription = "Must have at least one field")]
            TooFewFields,

            [Description(LongDescription = "Number of fields must not exceed max")]
            TooManyFields,

            [Description(LongDescription = "File size reported by the OS must match logical length")]
            FileSizeMismatch
        }

        /// <summary>
        /// One column: its full DataTable name, the name written to the file, and the type letter,
        /// width and decimal count that fix how WriteFieldValue lays out its bytes.
        /// </summary>
        public class Field
        {
            /// <summary>
            /// UpdateFields keeps numbered names within this many characters.
            /// </summary>
            public const int MAX_NAME_LENGTH = 10;

            // 11 bytes: The name of the field (a 0x00 terminated string)
            private string name;

            // 1 byte: The field type (a 1-byte ascii-7 character)
            private DBFDataType dataType;

            // 1 byte: binary	field length
            private byte length;

            // 1 byte: binary	decimal count (Number of decimals if N, else 0x00)
            private byte decimalCount;

            // The name written in the descriptor, unique in its table; null until the table sets it.
            private string dbfName;

            public String Name
            {
                get { return name; }
                set { name = value; }
            }

            public String DBFName
            {
                get { return dbfName; }
                set { dbfName = value; }
            }

            public DBFDataType DataType
            {
                get { return dataType; }
                set { dataType = value; }
            }

            /// <summary>
            /// Write-only mapping from a .NET type to a DBF type and width in which each integer
            /// width holds the longest text of its type, e.g. int gets 11 for -2147483648.
            /// Floating-point and DateTime values become String fields so WriteFieldValue can write
            /// their round-trip or sortable text; any other type, such as decimal, throws
            /// NotImplementedException.
            /// </summary>
            public System.Type DotNetDataType
            {
                set
                {
                    if (value == typeof(bool))
                    {
                        dataType = DBFDataType.Boolean;
                        length = 1;
                        decimalCount = 0;
                    }
                    else if (value == typeof(byte))
                    {
                        dataType = DBFDataType.Number;
                        length = 3;
                        decimalCount = 0;
                    }
                    else if (value == typeof(char))
                    {
                        dataType = DBFDataType.String;
                        length = 1;
                    }
                    else if (value == typeof(DateTime))
                    {
                        // 19 characters is the length of the sortable "s" form yyyy-MM-ddTHH:mm:ss
                        // that WriteFieldValue uses.
                        dataType = DBFDataType.String;
                        length = 19;
                        decimalCount = 0;
                    }
                    else if (value == typeof(double))
                    {
                        // Stored as text written with the round-trip "R" format, not as a
                        // fixed-decimal Number.
                        dataType = DBFDataType.String;
                        length = 40;
                        decimalCount = 0;
                    }
                    else if (value == typeof(float))
                    {
                        dataType = DBFDataType.String;
                        length = 40;
                        decimalCount = 0;
                    }
                    else if (value == typeof(short))
                    {
                        dataType = DBFDataType.Number;
                        length = 6;
                        decimalCount = 0;
                    }
                    else if (value == typeof(int))
                    {
                        dataType = DBFDataType.Number;
                        length = 11;
                        decimalCount = 0;
                    }
                    else if (value == typeof(long))
                    {
                        // 20 characters fit long.MinValue: nineteen digits plus a sign.
                        dataType = DBFDataType.Number;
                        length = 20;
                        decimalCount = 0;
                    }
                    else if (value == typeof(sbyte))
                    {
                        dataType = DBFDataType.Number;
                        length = 4;
                        decimalCount = 0;
                    }
                    else if (value == typeof(string))
                    {
                        dataType = DBFDataType.String;
                        length = 253;
                        decimalCount = 0;
                    }
                    else if (value == typeof(ushort))
                    {
                        dataType = DBFDataType.Number;
                        length = 5;
                        decimalCount = 0;
                    }
                    else if (value == typeof(uint))
                    {
                        dataType = DBFDataType.Number;
                        // 10 characters hold uint.MaxValue, the longest uint text.
                        length = MAX_NAME_LENGTH;
                        decimalCount = 0;
                    }
                    else if (value == typeof(ulong))
                    {
                        dataType = DBFDataType.Number;
                        length = 20;
                        decimalCount = 0;
                    }
						else
						{
							throw new NotImplementedException("DBF support for data type: " + value.ToString() + " is not implemented yet.");
						}
                }
            }

            /// <summary>
            /// The first character of the ShortDescription attribute on the current DBFDataType
            /// value, written as the descriptor's type letter.
            /// </summary>
            public Char DataTypeAbbr
            {
                get { return EnumDescription.GetDescriptionAttribute(dataType).ShortDescription[0]; }
            }

            // 1 byte: Field length (binary)
            public byte Length
            {
                get { return length; }
                set { length = value; }
            }

            // 1 byte:  Decimal count (binary). Number of decimals. Used when type is N.
            public byte DecimalCount
            {
                get { return decimalCount; }
                set { decimalCount = value; }
            }

            public Field()
            {
            }

            /// <summary>
            /// Create a DBF field instance from a DataColumn instance.
            /// </summary>
            public Field(DataColumn dataColumn)
            {
                // Only the name and the type-derived settings are copied; DBFName stays null until
                // UpdateFields sets it.
                this.Name = dataColumn.ColumnName;
                this.DotNetDataType = dataColumn.DataType;
            }

            /// <summary>
            /// Writes 32 bytes, with the type letter taking one, matching the per-field size in
            /// GetHeaderLength: 11 name, 1 type letter, 4 reserved, 1 width, 1 decimal count and 14
            /// reserved.
            /// </summary>
            public void WriteFieldDescriptor(BinaryWriter bw)
            {
                byte[] buffer = new byte[50];
                for (int i = 0; i < 50; i++)
                {
                    buffer[i] = 0;
                }

                // With no DBFName set, the name is derived on the spot, so two such Fields can
                // write the same name.
                Utilities.WriteASCIIString(bw, 11, dbfName ?? CreateDBFFieldName(Name), true);
                bw.Write(DataTypeAbbr);

                // write reserved area.
                bw.Write(buffer, 0, 4);

                bw.Write(Length);

                if (DataType == DBFDataType.Number)
                {
                    bw.Write(DecimalCount);
                }
                else
                {
                    bw.Write((byte)0x00);
                }

                // write reserved
                bw.Write(buffer, 0, 14);
            }

            /// <summary>
            /// Derives a name of at most 9 characters. Non-word characters become underscores and
            /// leading digits are dropped; a longer result is rebuilt by capitalising each
            /// underscore-separated word and joining them, then cut to 9. Example: "road surface
            /// type" becomes "road_surface_type" (17), then "RoadSurfaceType" (15), then
            /// "RoadSurfa".
            /// </summary>
            public string CreateDBFFieldName(string fullName)
            {
                Regex r = new Regex(@"[^\w_]");
                String shortName = r.Replace(fullName, "_");
                r = new Regex(@"^[0-9]+");
                // A name made only of digits comes out empty here.
                shortName = r.Replace(shortName, "");

                if (shortName.Length > 9)
                {
                    r = new Regex(@"[_]+");
                    String[] words = r.Split(shortName);
                    shortName = "";
                    for (int i = 0; i < words.Length; i++)
                    {
                        // Split gives empty entries for leading or trailing underscores; they are
                        // skipped.
                        if (!String.IsNullOrEmpty(words[i]))
                        {
                            shortName += words[i].Substring(0, 1).ToUpper();
                            if (words[i].Length >= 2)
                            {
                                shortName += words[i].Substring(1);
                            }
                        }
                    }
                }
                
                if (shortName.Length > 9)
                {
                    shortName = shortName.Substring(0, 9);
                }

                return shortName;
            }

            /// <summary>
            /// Writes a NULL for the current type
            /// </summary>
            public void WriteNullValue(BinaryWriter writer)
            {
                // Null text per type: "?" for Boolean, eight zeros for Date, the whole width
                // filled with '*' for Number (width 11 gives 11 asterisks) and an empty string for
                // String, each passed to WriteASCIIString with the field width.
                String formattedString = "";

                if (dataType == DBFDataType.Boolean)
                {
                    formattedString = "?";
                }
                else if (dataType == DBFDataType.Date)
                {
                    formattedString = "00000000";
                }
                else if (dataType == DBFDataType.Number)
                {
                    formattedString = formattedString.PadLeft(length, '*');
                }
                else if (dataType == DBFDataType.String)
                {
                    formattedString = "";
                }
                else
                {
                    throw new NotImplementedException("Writing NULL for DBF DataType: " + dataType.ToString() + " is not implemented yet.");
                }


                Utilities.WriteASCIIString(writer, length, formattedString, false);
            }

			/// <summary>
			/// Formats the value as text for this field's type; null and DBNull go to
			/// WriteNullValue, as does a number whose text is wider than the field.
			/// </summary>
			public void WriteFieldValue(BinaryWriter writer, object value)
			{
				String formattedString = "";
				if ((value == DBNull.Value) || (value == null))
				{
					WriteNullValue(writer);
					return;
				}
				else if (dataType == DBFDataType.Boolean)
                {
					bool boolValue = Convert.ToBoolean(value);
                    formattedString = (boolValue) ? "T" : "F";
                }
                else if (dataType == DBFDataType.Date)
                {
                    DateTime dateValue = Convert.ToDateTime(value);
                    formattedString = dateValue.ToString("yyyyMMdd");
                }
                else if (dataType == DBFDataType.Number)
                {
                    // Example: DecimalCount 0 and value 42 give format "f0" and text "42", padded
                    // left to width 11 as nine spaces then "42"; text of 12 or more characters is
                    // written as the null value instead.
                    String decimalFormatFloat = "f" + DecimalCount.ToString();
                    IFormattable formattableValue = value as IFormattable;
                    // A null format provider means the current culture's number format, including
                    // its decimal separator.
                    formattedString = formattableValue.ToString(decimalFormatFloat, null);
                    if (formattedString.Length > length)
                    {
                        WriteNullValue(writer);
                        return;
                    }

                    formattedString = formattedString.PadLeft(this.length, ' ');
                }
                else if (dataType == DBFDataType.String)
                {
					// Double and Single use "R" so the text parses back to the same value;
					// DateTime uses the sortable "s" pattern, 19 characters, the width
					// DotNetDataType gives it.
					if (value is System.Double)
                    {
                        double doubleVal = (double)value;
                        formattedString = doubleVal.ToString("R");
                    }
					else if (value is System.Single)
                    {
                        float floatVal = (Single)value;
                        formattedString = floatVal.ToString("R");
                    }
					else if (value is System.DateTime)
						{
							DateTime invalue = (DateTime)value;
							formattedString = invalue.ToString("s");
						}
                    else
                    {
						formattedString = value.ToString();
                    }

                    // Padding and then cutting leaves exactly length characters, e.g. a
                    // 300-character string in a 253-wide field keeps its first 253.
                    formattedString = formattedString.PadRight(this.length, ' ');
                    if (formattedString.Length > length)
                    {
                        formattedString = formattedString.Substring(0, this.length);
                    }
                }
                else
                {
                    throw new NotImplementedException("Writing DBF DataType: " + dataType.ToString() + " is not implemented yet.");
                }

                Utilities.WriteASCIIString(writer, length, formattedString, false);
			}
		}

        /// <summary>
        /// Built by UpdateFields in the same order as data's columns; null until Data is set.
        /// </summary>
        private Field[] columns;
        private DataTable data;
        public override string Extension { get { return "dbf"; } }
        public override string Description { get { return "XBase Data File"; } }
        public override string MIMEType { get { return "application/dbf"; } }

        public Field[] Columns { get { return columns; } }
        /// <summary>
        /// Setting Data rebuilds columns; columns added to the table later are not picked up until
        /// Data is set again.
        /// </summary>
        public DataTable Data 
        {
            get
            {
                return data;
            }

            set
            {
                data = value;
                UpdateFields();
            }
        }

        public FileFormatDBF()
        {
        }

        /// <summary>
        /// Header first, then one record per row in the table's row order.
        /// </summary>
        public override void BinarySerialize(BinaryWriter writer)
        {
            WriteHeader(writer);

            int recordCount = this.data.Rows.Count;
            for (int row = 0; row < recordCount; row++)
            {
                this.WriteRecord(writer, data.Rows[row]);
            }
        }

        public override void BinaryDeserialize(BinaryReader reader)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        private bool Check()
        {

            return true;
        }

        /// <summary>
        /// A fixed 32-byte prefix (1 version byte, 3 date bytes, 4-byte record count, 2-byte header
        /// length, 2-byte record length, 20 zero bytes), then the descriptors and 0x0D, adding up
        /// to GetHeaderLength's 33 + 32 per field.
        /// </summary>
        private void WriteHeader(BinaryWriter bw)
        {
            byte[] zeroBuffer = new byte[50];
            for (int i = 0; i < 50; i++)
            {
                zeroBuffer[i] = 0;
            }


            //First write the bytes.
            //1-4: DBF id = 0x03, no memo.
            bw.Write((byte)0x03);

            //Last update: This will be the date we're writing the file.
            DateTime now = DateTime.Now;
            // The year is one byte counted from 1900, followed by the month and the day, all from
            // local time.
            byte year = (byte)(now.Year - 1900);
            bw.Write(year);
            byte month = (byte)now.Month;
            bw.Write(month);
            byte day = (byte)now.Day;
            bw.Write(day);

            //5-8: Num Records: 4 bytes, little endian.
            uint num_records = (uint)data.Rows.Count;
            bw.Write(num_records);

            //9-10: Header Length.
            bw.Write(GetHeaderLength());

            //11-12: Record Length
            bw.Write(GetRecordLength());

            //13-32: Reserved room.
            bw.Write(zeroBuffer, 0, 20);

            //33-n
            foreach (Field field in columns)
            {
                field.WriteFieldDescriptor(bw);
            }

            //n+2: 0x0D
            bw.Write((byte)0x0D);
        }

        private void WriteRecord(BinaryWriter writer, DataRow row)
        {
            // Each record starts with a one-byte flag; 0x20, a space, marks it as not deleted and
            // is the extra byte counted in GetRecordLength.
            writer.Write((byte)0x20);
            foreach (Field field in this.columns)
            {
                // Values are looked up by the full column name, not by the shortened DBFName.
                object value = row[field.Name];
                field.WriteFieldValue(writer, value);
            }
        }

        private UInt16 GetHeaderLength()
        {
            // Example: 3 fields give 33 + 96 = 129 bytes.
            return (UInt16)(33 + Columns.Length * 32);
        }
        /// <summary>
        /// Example: an int field (11) and a string field (253) give 11 + 253 + 1 = 265 bytes per
        /// record.
        /// </summary>
        private UInt16 GetRecordLength()
        {
            UInt16 recordLength = 0;
            foreach (Field f in Columns)
            {
                recordLength += f.Length;
            }
            recordLength += 1;
            return recordLength;
        }

		private void UpdateFields()
		{
            int columnCount = data.Columns.Count;
            columns = new Field[columnCount];
            // Shortened names can clash; a clash gets a number at the end, within the 10 characters.
            HashSet<string> dbfNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < columnCount; i++)
            {
                columns[i] = new Field(data.Columns[i]);
                string shortName = columns[i].CreateDBFFieldName(columns[i].Name);
                columns[i].DBFName = shortName;
                // Example: a second column shortened to "RoadSurfa" clashes, so n = 1 gives
                // "RoadSurfa1"; at n = 10 the base is cut to 8 characters, giving "RoadSurf10".
                // The set ignores case, so "Name" and "NAME" also clash.
                for (int n = 1; !dbfNames.Add(columns[i].DBFName); n++)
                {
                    string number = n.ToString();
                    columns[i].DBFName = shortName.Substring(0, Math.Min(shortName.Length, Field.MAX_NAME_LENGTH - number.Length)) + number;
                }
            }
        }
    }
}
