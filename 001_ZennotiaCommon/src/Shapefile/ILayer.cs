/*
 * Lets COM clients build a layer step by step: set Name and Type, add attribute columns, then per
 * feature a shape with its points and a row with its values, and save; each step reports success
 * as a bool.
 */
using System;
using System.Runtime.InteropServices;

namespace Zennotia.Common.Shapefile
{
    /// <summary>
    /// A layer as COM clients build and save it.
    /// </summary>
    [ComVisible(true)]
    public interface ILayer
    {
        string Name { get; set; }
        ShapeType Type { get; set; }
        IAttributes Attributes { set; }
        bool AddShape();
        bool AddPoint(double x, double y);
        bool AddAttributeColumn(string columnName, DBFDataType type);
        bool AddAttributeRow();
        bool SetAttributeString(string columnName, string value);
        bool SetAttributeBool(string columnName, bool value);
        bool SetAttributeDate(string columnName, DateTime value);
        bool SetAttributeInt(string columnName, int value);
        bool Save(String directory);
    }
}
