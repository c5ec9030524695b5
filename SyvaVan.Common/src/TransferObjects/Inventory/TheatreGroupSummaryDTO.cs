namespace SyvaVan.Common.TransferObjects.Inventory
{
    using SyvaVan.Common.TransferObjects;

    /// <summary>
    /// DataTransferObject for TheatreGroupSummaryDTO.
    /// </summary>
    ///	<param name="Name">IN: name.</param>
    /// <param name="MinimumLevel">IN: MinimumLevel.</param>
    /// <param name="CurrentLevel">IN: CurrentLevel.</param>
    /// <param name="SSDLevel">IN: SSDLevel.</param>
    /// <param name="WARec">IN: WARec.</param>
    /// <param name="WAInsp">IN: WAInsp.</param>
    /// <param name="InWash">IN: InWash.</param>
    /// <param name="Washed">IN: Washed.</param>
    /// <param name="IAPPacking">IN: IAPPacking.</param>
    /// <param name="IAPPacked">IN: IAPPacked.</param>
    /// <param name="InAutoclave">IN: InAutoclave.</param>
    /// <param name="Autoclaved">IN: Autoclaved.</param>
    /// <param name="InDespatch">IN: InDespatch.</param>
    /// <param name="InTransitRtn">IN: InTransitRtn.</param>
    /// <param name="AwaitingRtn">IN: AwaitingRtn.</param>
    public class TheatreGroupSummaryDTO : TransferObject
    {
        #region Properties

        /// <summary>
        /// One row per theatre item group, with a pack count for each stage of processing.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The minimum level is held to compare with the current level; the class does not check
        /// one against the other.
        /// </summary>
        public int MinimumLevel { get; set; }

        public int CurrentLevel { get; set; }

        public int SSDLevel { get; set; }

        /// <summary>
        /// Each of the counts that follow is one stage of the cycle, from waiting to be received
        /// through washing, packing and autoclave to return; a pack at another stage is in none of
        /// them.
        /// </summary>
        public int WARec { get; set; }

        public int WAInsp { get; set; }

        public int InWash { get; set; }

        public int Washed { get; set; }

        public int IAPPacking { get; set; }

        public int IAPPacked { get; set; }

        public int InAutoclave { get; set; }

        public int Autoclaved { get; set; }

        public int InDespatch { get; set; }

        public int InTransitRtn { get; set; }

        public int AwaitingRtn { get; set; }
        #endregion
    }
}
