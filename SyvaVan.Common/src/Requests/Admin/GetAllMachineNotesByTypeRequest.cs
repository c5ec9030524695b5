/*
 * List request adding one value, MachineNoteType, to what GetEntityListRequest carries; left unset
 * it holds the enum's zero value.
 */
namespace SyvaVan.Common.Requests.Admin
{
    using SyvaVan.Common.Enums;

    public sealed class GetAllMachineNotesByTypeRequest : GetEntityListRequest
    {
        #region Constructors

        public GetAllMachineNotesByTypeRequest()
        {
        }

        #endregion

        #region Properties

        public MachineNoteTypeEnum MachineNoteType { get; set; }

        #endregion
    }
}
