namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    /// <summary>
    /// The theatre patient stock add edit screen, as its view imports it.
    /// </summary>
    public interface ITheatrePatientStockAddEditViewModel
    {
    }
}
