namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Get the next Giai number.
    /// </summary>
    public class GetNextGIAICodeRequest : CustomRequest
    {
       
    }
}
