/*
 * Extends GetEntityRequest with one free-text AdditionalInformation string, which stays null
 * unless set; the explicit constructor does nothing extra.
 */
namespace SyvaVan.Common.Requests.Admin
{
    public sealed class UpdateScanResultRequest : GetEntityRequest
    {
        #region Constructors

        public UpdateScanResultRequest()
        {
        }

        #endregion

        #region Properties

        public string AdditionalInformation { get; set; }

        #endregion
    }
}
