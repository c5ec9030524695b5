namespace SyvaVan.Common.Enums
{
    public enum IAPProcessEnum
    {
        /// <summary>
        /// SetChecking = 0 is the value of an unset IAP process.
        /// </summary>
        SetChecking = 0,
        TouchScreen = 1,

        // Members the client's screens of other versions name.
        Assembly = 2,
        SetChecked = 3,
        TouchScreenChecked = 4,
        UnitSetChecking = 5,
    }
}
