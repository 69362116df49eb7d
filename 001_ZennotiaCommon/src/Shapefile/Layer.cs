/*
 * Collects shapes of one type and a table of attributes through step-by-step COM-visible calls,
 * then writes them as SHP, SHX and DBF files. AddShape makes the new shape current so that
 * AddPoint feeds it coordinates, and AddAttributeRow makes the new row current so that the
 * SetAttribute methods fill it; each AddPoint therefore needs an earlier AddShape and each
 * SetAttribute an earlier AddAttributeRow. Save hands the shape list and the table to the three
 * writers and serializes each under Name.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Data;


namespace Zennotia.Common.Shapefile
{
    [ComVisible(true)]
    [Guid("87C0D84F-C46D-4dae-9F26-A42E1E0F0259")]
    [ProgId("Zennotia.Shapefile.Layer")]
    public class Layer : ILayer
    {
        Shape currentShape;
        List<Shape> shapes;
        DataTable attributeTable;
        ShapeType type;
        String name;

        DataRow currentRow;

        /// <summary>
        /// Created empty on first read, so the getter never returns null.
        /// </summary>
        public List<Shape> Shapes
        {
            get
            {
                if (shapes == null)
                {
                    shapes = new List<Shape>();
                }
                return shapes;
            }
            set
            {
                shapes = value;
            }
        }

        public IAttributes Attributes
        {
            // Takes the DataTable of an Attributes instance; any other IAttributes implementation
            // fails the cast.
            set { AttributeTable = ((Attributes)value).Data; }
        }

        public DataTable AttributeTable
        {
            get
            {
                if (attributeTable == null)
                {
                    attributeTable = new DataTable();
                }
                return attributeTable;
            }
            set
            {
                attributeTable = value;
            }
        }

        public ShapeType Type
        {
            get
            {
                return type;
            }

            set
            {
                type = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        public Layer()
        {
        }

        public Layer(List<Shape> shapes, DataTable attributes, ShapeType type)
        {
            Shapes = shapes;
            AttributeTable = attributes;
            Type = type;
        }

        /// <summary>Adds a shape to the layer.</summary>
        public bool AddShape(Shape shape)
        {
            // A shape of another type is refused with false and is neither stored nor made
            // current; the check uses Type as it is at call time.
            if (shape.GetShapeType() != Type) return false;
            currentShape = shape;
            Shapes.Add(shape);
            return true;
        }

        public bool Save(String directory)
        {
            List<BinaryFile> files = Save();
            foreach (BinaryFile file in files)
            {
                file.WriteFile(directory);
            }
            return true;
        }

        /// <summary>
        /// The SHP and SHX writers share the same Shapes list, and the DBF writer derives its
        /// fields from AttributeTable at this point. The files come back in SHP, SHX, DBF order.
        /// </summary>
        public List<BinaryFile> Save()
        {
            FileFormatDBF dbf = new FileFormatDBF();
            dbf.Data = AttributeTable;

            FileFormatSHP shp = new FileFormatSHP();
            shp.Shapes = Shapes;
            shp.Type = Type;

            FileFormatSHX shx = new FileFormatSHX();
            shx.Shapes = Shapes;
            shx.Type = Type;
            BinaryFile shpFile;
            BinaryFile shxFile;
            BinaryFile dbfFile;

            dbf.BinarySerialize(Name, out dbfFile);
            shp.BinarySerialize(Name, out shpFile);
            shx.BinarySerialize(Name, out shxFile);
            List<BinaryFile> files = new List<BinaryFile>();
            files.Add( shpFile );
            files.Add( shxFile );
            files.Add( dbfFile );
            return files;
        }

        public bool AddShape()
        {
            // CreatShape builds an empty shape of this layer's type, which AddShape then makes
            // current.
            Shape s = Shape.CreatShape(type);
            return AddShape(s);
        }

        /// <summary>Coordinates are added to the most recently added shape.</summary>
        public bool AddPoint(double x, double y)
        {
            return currentShape.AddPoint(x, y);
        }

        public bool AddAttributeColumn(string columnName, DBFDataType type)
        {
            System.Type dotNetType = null;
            // Number maps to Int32, an 11-wide whole-number field; Date maps to DateTime, which
            // FileFormatDBF writes as a 19-character String field rather than a Date field.
            if (type == DBFDataType.Boolean) dotNetType = typeof(bool);
            else if (type == DBFDataType.Date) dotNetType = typeof(DateTime);
            else if (type == DBFDataType.Number) dotNetType = typeof(Int32);
            else if (type == DBFDataType.String) dotNetType = typeof(String);
            else throw new ArgumentException("DBF data type: " + type.ToString() + " is not supported.");

            DataColumn column = AttributeTable.Columns.Add(columnName, dotNetType);
            return true;
        }

        public bool AddAttributeRow()
        {
            // The row is added at once, so later SetAttribute calls change it in place inside the
            // table.
            currentRow = AttributeTable.NewRow();
            AttributeTable.Rows.Add(currentRow);
            return true;
        }

        public bool SetAttributeString(string columnName, string value)
        {
            // Needs an earlier AddAttributeRow and an existing column named columnName.
            currentRow[columnName] = value;
            return true;
        }

        public bool SetAttributeBool(string columnName, bool value)
        {
            currentRow[columnName] = value;
			return true;
        }

        public bool SetAttributeDate(string columnName, DateTime value)
        {
            currentRow[columnName] = value;
			return true;
        }

        public bool SetAttributeInt(string columnName, int value)
        {
            currentRow[columnName] = value;
            return true;
        }

    }
}
