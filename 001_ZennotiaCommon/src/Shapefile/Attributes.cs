/*
 * Builds an attribute table for shapefile records in a DataTable through the COM-visible
 * IAttributes interface. Callers add columns first. Then, for each record, they call AddRow, which
 * makes the new row current, followed by the Set methods, which write into that current row.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;

namespace Zennotia.Common.Shapefile
{
    [ProgId("Zennotia.Shapefile.Attributes")]
    [ComVisible(true)]
    [Guid("E6E54D47-DEF4-4989-B6B2-D43B12711AFA")]
    public class Attributes : IAttributes
    {
        public DataTable Data;

        /// <summary>
        /// For COM exportation
        /// </summary>
        public Attributes()
        {
            Data = new DataTable();
        }

        public Attributes(DataTable table)
        {
            this.Data = table;
        }

        bool IAttributes.AddColumn(string columnName, DBFDataType type)
        {
            Type clrType = null;
            // Maps DBF types to CLR column types, with Number becoming a 32-bit int column; any
            // other type throws ArgumentException.
            if (type == DBFDataType.Boolean)
            {
                clrType = typeof(bool);
            }
            else if (type == DBFDataType.Date)
            {
                clrType = typeof(DateTime);
            }
            else if (type == DBFDataType.Number)
            {
                clrType = typeof(int);
            }
            else if (type == DBFDataType.String)
            {
                clrType = typeof(string);
            }
            else
            {
                throw new ArgumentException("DBF data type: " + type.ToString() + " is not supported.");
            }
            Data.Columns.Add(columnName, clrType);
            return true;
        }

        bool IAttributes.AddRow()
        {
            // The row is added to the table at once, so later Set calls change a row that is
            // already in Data.
            currentRow = Data.NewRow();
            Data.Rows.Add(currentRow);
            return true;
        }

        bool IAttributes.SetString(string columnName, string value)
        {
            // Needs a prior AddRow, otherwise currentRow is null; an unknown column name makes the
            // DataRow indexer throw.
            currentRow[columnName] = value;
            return true;
        }

        bool IAttributes.SetBool(string columnName, bool value)
        {
            currentRow[columnName] = value;
            return true;
        }

        bool IAttributes.SetDate(string columnName, DateTime value)
        {
            currentRow[columnName] = value;
            return true;
        }

        bool IAttributes.SetInt(string columnName, int value)
        {
            currentRow[columnName] = value;
            return true;
        }

        #region Privates

        /// <summary>
        /// The row targeted by the Set methods, replaced on every AddRow.
        /// </summary>
        DataRow currentRow;

        #endregion
    }
}
