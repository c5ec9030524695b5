/*
 * Holds settings for twelve signature slots as flat properties, with no base class and no logic:
 * each slot is a Title string plus two flags, IsDateRequired and Autocomplete. A slot is named by
 * a two-digit suffix whose first digit runs 1 to 4 and second 1 to 3, so code that reads the slots
 * must name each property directly rather than loop over them.
 */
namespace SyvaVan.Common.TransferObjects.Report
{
    public class PrintingChecklistSignatureDTO
    {
        public string Title11 { get; set; }
        public bool IsDateRequired11 { get; set; }
        public bool Autocomplete11 { get; set; }
        public string Title12 { get; set; }
        public bool IsDateRequired12 { get; set; }
        public bool Autocomplete12 { get; set; }
        public string Title13 { get; set; }
        public bool IsDateRequired13 { get; set; }
        public bool Autocomplete13 { get; set; }

        /// <summary>
        /// Each group sharing a first digit is laid out the same way as the one above; an unset
        /// Title stays null and unset flags stay false.
        /// </summary>
        public string Title21 { get; set; }
        public bool IsDateRequired21 { get; set; }
        public bool Autocomplete21 { get; set; }
        public string Title22 { get; set; }
        public bool IsDateRequired22 { get; set; }
        public bool Autocomplete22 { get; set; }
        public string Title23 { get; set; }
        public bool IsDateRequired23 { get; set; }
        public bool Autocomplete23 { get; set; }

        public string Title31 { get; set; }
        public bool IsDateRequired31 { get; set; }
        public bool Autocomplete31 { get; set; }
        public string Title32 { get; set; }
        public bool IsDateRequired32 { get; set; }
        public bool Autocomplete32 { get; set; }
        public string Title33 { get; set; }
        public bool IsDateRequired33 { get; set; }
        public bool Autocomplete33 { get; set; }

        public string Title41 { get; set; }
        public bool IsDateRequired41 { get; set; }
        public bool Autocomplete41 { get; set; }
        public string Title42 { get; set; }
        public bool IsDateRequired42 { get; set; }
        public bool Autocomplete42 { get; set; }
        public string Title43 { get; set; }
        public bool IsDateRequired43 { get; set; }
        public bool Autocomplete43 { get; set; }
    }
}
