/*
 * Maps one CSV import row in a layout driven by a row type and a type string. Name, Code, GIAI and
 * Info are marked nullable, and two further properties are filled outside the CSV attributes.
 */
using LINQtoCSV;
using SyvaVan.Common.Enums;
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class ImportCSVPackV2DTO : TransferObject
    {
        /// <summary>
        /// Header text "RowType" is read into ImportRowTypeEnum by LINQtoCSV.
        /// </summary>
        [CsvColumn(Name = "RowType")]
        public ImportRowTypeEnum RowType { get; set; }

        [CsvColumn(Name = "Type")]
        public string Type { get; set; }

        /// <summary>
        /// CanBeNull = true is set on Name, Code, GIAI and Info, but not on RowType or Type.
        /// </summary>
        [CsvColumn(Name = "Name", CanBeNull = true)]
        public string Name { get; set; }

        [CsvColumn(Name = "Code", CanBeNull = true)]
        public string UserCode { get; set; }

        [CsvColumn(Name = "GIAI", CanBeNull = true)]
        public string GIAI { get; set; }

        [CsvColumn(Name = "Info", CanBeNull = true)]
        public string InfoRow { get; set; }

        /// <summary>
        /// TypeEnum and Quantity carry no CsvColumn attribute, unlike the properties above.
        /// </summary>
        public ImportTypeEnum? TypeEnum { get; set; }

        public int Quantity { get; set; }
    }
}
