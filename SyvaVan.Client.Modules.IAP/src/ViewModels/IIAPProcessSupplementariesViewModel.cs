using System.Collections;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Lists the supplementaries to process and prints or removes them; the view hands it the
    /// rows selected in its grid.
    /// </summary>
    public interface IIAPProcessSupplementariesViewModel
    {
        void SetSelectedProcessSupplementaries(IList selectedItems);
    }
}
