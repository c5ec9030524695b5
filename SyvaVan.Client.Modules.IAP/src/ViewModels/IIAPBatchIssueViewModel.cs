namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Lists and manages the batch issues recorded against stock.
    /// </summary>
    public interface IIAPBatchIssueViewModel
    {
    }
}
