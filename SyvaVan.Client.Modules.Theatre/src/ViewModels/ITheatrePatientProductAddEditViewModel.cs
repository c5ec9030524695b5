namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    /// <summary>
    /// The theatre patient product add edit screen, as its view imports it.
    /// </summary>
    public interface ITheatrePatientProductAddEditViewModel
    {
    }
}
