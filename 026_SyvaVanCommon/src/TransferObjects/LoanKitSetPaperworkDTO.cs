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
        /// Copies only Id and TraySetDescription. Comment is not copied, so cloned loan-kit items
        /// have no comment.
        /// </summary>
        public object Clone ()
        {
            LoanKitSetPaperworkDTO lkSetPaperworkDto = new LoanKitSetPaperworkDTO
            {
                Id = this.Id,
                TraySetDescription = this.TraySetDescription
            };

            return lkSetPaperworkDto;
        }

        #endregion
    }
}
