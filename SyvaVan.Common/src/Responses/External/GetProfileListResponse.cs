/*
 * Derives from EntityResponse over IprForeignKeyItem and adds IprProfileList, a list of such items
 * that stays null until assigned.
 */
namespace SyvaVan.Common.Responses.External
{
    using System.Collections.Generic;

    using SyvaVan.Common.TransferObjects.External;

    public sealed class GetProfileListResponse : EntityResponse<IprForeignKeyItem>
    {
        public IList<IprForeignKeyItem> IprProfileList { get; set; }
    }
}
