namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Save
    /// </summary>
    public sealed class SaveLabelSettingRequest : SaveEntityRequest<TransferObjects.Report.LabelSettingFullDTO>
    {
    }
}
