/*
 * Exposes the single OK command that a location selection view can bind to.
 */
namespace SyvaVan.Client.Modules.Stock.ViewModels
{
    #region Using Directives

    using System.Windows.Input;

    #endregion

    public interface ISelectQuickIssueLocationViewModel
    {
        ICommand OKCommand { get; }
    }
}
