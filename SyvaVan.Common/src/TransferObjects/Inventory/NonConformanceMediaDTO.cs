/*
 * Describes one non-conformance media file: its type, name, title and two flags. FileStatus turns
 * the two flags into a status label.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class NonConformanceMediaDTO : TransferObject
    {
        public ImageAndDocumentTypeEnum FileType { get; set; }

        public string FileName { get; set; }

        public string Title { get; set; }

        public bool IsPending { get; set; }

        public bool IsRemoved { get; set; }

        /// <summary>
        /// Checks IsRemoved first, so a file flagged both removed and pending reads "Pending
        /// Removal". IsPending alone gives "Pending Add", and neither flag gives "Added".
        /// </summary>
        public string FileStatus
        {
            get
            {
                if (this.IsRemoved)
                {
                    return "Pending Removal";
                }

                if (this.IsPending)
                {
                    return "Pending Add";
                }

                return "Added";
            }
        }
    }
}
