/*
 * Returns offsite store locations as foreign key items with codes.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Transfer
{
    public sealed class OffsiteStoreLocationListResponse : EntityListResponse<ForeignKeyItemWithCode>
    {
    }
}
