/*
 * Saves a list of InspectionTrolleyDTO items through SaveEntityListRequest.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class SaveInspectionTrolleyRequest : SaveEntityListRequest<InspectionTrolleyDTO>
    { }
}
