using System;
using System.Runtime.InteropServices;

namespace Zennotia.Common.Shapefile
{
    /// <summary>
    /// The attribute table as COM clients see it.
    /// </summary>
    [ComVisible(true)]
    public interface IAttributes
    {
        bool AddColumn(string columnName, DBFDataType type);
        bool AddRow();
        bool SetString(string columnName, string value);
        bool SetBool(string columnName, bool value);
        bool SetDate(string columnName, DateTime value);
        bool SetInt(string columnName, int value);
    }
}
