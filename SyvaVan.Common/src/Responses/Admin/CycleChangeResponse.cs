/*
 * Single-entity response typed to CycleChangeDTO, with an empty body adding no members.
 */
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class CycleChangeResponse : EntityResponse<CycleChangeDTO>
    {      
    }
}
