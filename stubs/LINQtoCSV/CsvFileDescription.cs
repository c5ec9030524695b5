// Replacement for LINQtoCSV's CsvFileDescription (LINQtoCSV is served by no registry):
// how a CSV file is laid out and how its rows are mapped.
namespace LINQtoCSV
{
    public class CsvFileDescription
    {
        public CsvFileDescription()
        {
            SeparatorChar = ',';
            FirstLineHasColumnNames = true;
            MaximumNbrExceptions = 100;
        }

        public char SeparatorChar { get; set; }

        /// <summary>
        /// When true the first line is a header and, unless UseFieldIndexForReadingData is set,
        /// its names map the columns to the properties' CsvColumn names.
        /// </summary>
        public bool FirstLineHasColumnNames { get; set; }

        /// <summary>
        /// Columns are mapped by position, in FieldIndex order, whatever the header says.
        /// </summary>
        public bool UseFieldIndexForReadingData { get; set; }

        /// <summary>
        /// Only properties carrying CsvColumn are columns; otherwise every public writable
        /// property is one.
        /// </summary>
        public bool EnforceCsvColumnAttribute { get; set; }

        /// <summary>
        /// Header names and trailing fields that map to no property are skipped instead of
        /// reported.
        /// </summary>
        public bool IgnoreUnknownColumns { get; set; }

        /// <summary>
        /// Row errors collected before reading stops and an AggregatedException is thrown.
        /// </summary>
        public int MaximumNbrExceptions { get; set; }
    }
}
