/*
 * Adds a current login count to the module details.
 */
namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class ModuleHeaderDTO : ModuleDTO
    {
        #region Properties

        public int CurrentLoginCount { get; set; }

        #endregion
    }
}
