namespace SyvaVan.Common.Enums
{
    public enum IAPProcessEnum
    {
        /// <summary>
        /// SetChecking = 0 is the value of an unset IAP process.
        /// </summary>
        SetChecking = 0,
        TouchScreen = 1,
    }
}
