/*
 * One row of a consultant preference CSV import, read through LINQtoCSV. FieldIndex sets each
 * column's position from 1 to 7. The first four columns are required; the last three may be empty.
 */
using LINQtoCSV;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class ImportConsultantPreferenceLineDTO : TransferObject
    {
        /// <summary>
        /// CanBeNull false makes the reader reject a row whose field here is empty; the same holds
        /// for columns 2 to 4.
        /// </summary>
        [CsvColumn(FieldIndex = 1, CanBeNull = false)]
        public string Type { get; set; }
    
        [CsvColumn(FieldIndex = 2, CanBeNull = false)]
        public string Reference { get; set; }
    
        [CsvColumn(FieldIndex = 3, CanBeNull = false)]
        public string Column3 { get; set; }
    
        [CsvColumn(FieldIndex = 4, CanBeNull = false)]
        public string Column4 { get; set; }
    
        /// <summary>
        /// CanBeNull true lets this field and columns 6 and 7 be empty.
        /// </summary>
        [CsvColumn(FieldIndex = 5, CanBeNull = true)]
        public string Column5 { get; set; }
  
        [CsvColumn(FieldIndex = 6, CanBeNull = true)]
        public string Column6 { get; set; }
    
        [CsvColumn(FieldIndex = 7, CanBeNull = true)]
        public string Column7 { get; set; }
    }
}
