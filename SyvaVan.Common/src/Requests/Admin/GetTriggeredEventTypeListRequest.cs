/*
 * List request with one flag, IncludeRecordLevelEvents, which is false unless set, so callers must
 * set it to true to opt in.
 */
namespace SyvaVan.Common.Requests.Admin
{
    public sealed class GetTriggeredEventTypeListRequest : GetEntityListRequest
    {
        #region Constructors

        public GetTriggeredEventTypeListRequest()
        {
        }

        #endregion

        #region Properties

        public bool IncludeRecordLevelEvents { get; set; }

        #endregion
    }
}
