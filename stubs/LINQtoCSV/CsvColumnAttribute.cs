// Replacement for LINQtoCSV's CsvColumnAttribute (LINQtoCSV is served by no registry):
// marks a property as a CSV column, by header name or by position.
using System;
using System.Globalization;

namespace LINQtoCSV
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class CsvColumnAttribute : Attribute
    {
        public CsvColumnAttribute()
        {
            FieldIndex = int.MaxValue;
            CanBeNull = true;
            NumberStyle = NumberStyles.Any;
        }

        /// <summary>
        /// The column's header in a file whose first line holds the column names; the property's
        /// name when not given.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Orders the columns when the file is read by position: the first column of the file
        /// goes to the lowest FieldIndex, the second to the next, and so on.
        /// </summary>
        public int FieldIndex { get; set; }

        /// <summary>
        /// When false, an empty value is reported as a MissingRequiredFieldException.
        /// </summary>
        public bool CanBeNull { get; set; }

        /// <summary>
        /// The styles a numeric value is parsed with.
        /// </summary>
        public NumberStyles NumberStyle { get; set; }
    }
}
