using System.ComponentModel;

namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// No values are given, so members count from 0 in order. Each Description holds a mixed-case
    /// extension with a leading dot, so comparing it with a lowercase extension must ignore case.
    /// </summary>
    public enum DocumentExtensionTypesEnum
    {
        /// <summary>
        /// Document extension for Word Document
        /// </summary>
        [Description(".Doc")]
        Doc,

        /// <summary>
        /// Document extension for Word Document 2006 and newer
        /// </summary>
        [Description(".Docx")]
        Docx,

        /// <summary>
        /// Document extension for Excel Document
        /// </summary>
        [Description(".Xls")]
        Xls,

        /// <summary>
        /// Document extension for Excel Document 2006 and newer
        /// </summary>
        [Description(".Xlsx")]
        Xlsx,

        /// <summary>
        /// Document extension for Text Document
        /// </summary>
        [Description(".Txt")]
        Txt,

        /// <summary>
        /// Document extension for Adobe PDF
        /// </summary>
        [Description(".Pdf")]
        Pdf
    }
}
