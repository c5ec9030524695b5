/*
 * Single-entity response typed to CycleChangeDTO, the same payload type as CycleChangeResponse.
 */
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class SaveCycleChangeResponse : EntityResponse<CycleChangeDTO>
    {      
    }
}
