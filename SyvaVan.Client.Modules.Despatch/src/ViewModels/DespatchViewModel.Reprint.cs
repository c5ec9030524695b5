using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    public sealed partial class DespatchViewModel
    {
        /// <summary>
        /// Opens the reprint of despatch documents through an operator scan, as the other despatch
        /// popups open; there is no reprint permission of its own, so the despatch printing one is
        /// asked for.
        /// </summary>
        private void Reprint()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "DespatchReprintView", new[] { PermissionEnum.DespatchPrintingEdit });
        }
    }
}
