/*
 * Lists the setting groups, each with an explicit value from 0 to 21, so a member keeps its number
 * even if the members are reordered.
 */
namespace SyvaVan.Common.Enums {
    public enum SettingGroupEnum {
        Internal = 00,
        General = 01,
        Printing = 02,
        RequiredField = 03,
        Washer = 04,
        StorageCabinet = 05,
        IAP = 06,
        Autoclave = 07,
        /// <summary>
        /// Leading zeros are decimal in C#, so 08 and 09 compile and equal 8 and 9.
        /// </summary>
        Despatch = 08,
        Transfer = 09,
        Theatre = 10,
        LoanSet = 11,
        Admin = 12,
        Booking = 13,
        StockModule = 14,

        // Members the client's screens of other versions name.
        Dispatch = 15,
        GeneralSettings = 16,
        IapSettings = 17,
        ItemRequired = 18,
        PrintLabels = 19,
        SiteNonScreen = 20,
        UserOptions = 21
    }
}
