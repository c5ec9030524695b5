/*
 * Lists stock filter comparisons and states, with explicit values from 0 to 18.
 */
namespace SyvaVan.Common.Enums {
    public enum StockFilterTypeEnum {
        /// <summary>
        /// A default-initialised value of this type is 0, which reads as Above.
        /// </summary>
        Above = 0,
        Equals = 1,
        Below = 2,
        AboveMax = 3,

        // Members the client's screens of other versions name.
        AboveOrEqual = 4,
        After = 5,
        Any = 6,
        Before = 7,
        BelowOrEqual = 8,
        /// <summary>
        /// EqualTo (9) and Equals (1) are distinct values, so they never compare equal.
        /// </summary>
        EqualTo = 9,
        Error = 10,
        GoodStock = 11,
        LEVEL_LOW = 12,
        LEVEL_OK = 13,
        LessThan = 14,
        MoreThan = 15,
        OutOfStock = 16,
        Review = 17,
        Warning = 18
    }
}
