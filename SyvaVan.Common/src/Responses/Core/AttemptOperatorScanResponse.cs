/*
 * EntityResponse specialised to OperatorPermissionsDTO; adds no members.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class AttemptOperatorScanResponse : EntityResponse<OperatorPermissionsDTO>
    {
    }
}
