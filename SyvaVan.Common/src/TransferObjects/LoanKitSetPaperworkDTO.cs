/*
 * Holds one tray set's description and comment; the paperwork data source calls Clone on each set,
 * so its copied item list shares no set objects.
 */
namespace SyvaVan.Common.TransferObjects.Report
{
    public class LoanKitSetPaperworkDTO : TransferObject
    {
        #region Properties

        public string TraySetDescription { get; set; }

        public string Comment { get; set; }

        #endregion

        #region Ctor
       
        /// <summary>
        /// Copies Id, TraySetDescription and Comment.
        /// </summary>
        public object Clone ()
        {
            // Any other state inherited from TransferObject is not copied and keeps its default in
            // the clone.
            LoanKitSetPaperworkDTO lkSetPaperworkDto = new LoanKitSetPaperworkDTO
            {
                Id = this.Id,
                TraySetDescription = this.TraySetDescription,
                Comment = this.Comment
            };

            return lkSetPaperworkDto;
        }

        #endregion
    }
}
