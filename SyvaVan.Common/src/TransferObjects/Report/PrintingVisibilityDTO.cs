using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// Switches that hide sections of the pack label and checklist, plus configurable headings and
    /// message text. Every flag defaults to false, so a new instance hides nothing. The text
    /// properties default to null.
    /// </summary>
    public sealed class PrintingVisibilityDTO
    {
        /// <summary>
        /// Hides the no second use icon on the Pack Label
        /// </summary>
        public bool HideNoSecondUseIcon { get; set; }

        /// <summary>
        /// Hide the details on the Pack Label / Patient Checklist
        /// </summary>
        public bool HideSterilisationMethod { get; set; }

        /// <summary>
        /// Hides the details on the Pack Label / Patient Checklist
        /// </summary>
        public bool HideSterileLabel { get; set; }

        /// <summary>
        /// Hides the details on the Pack Label
        /// </summary>
        public bool HideManufactureDate { get; set; }

        /// <summary>
        /// Are the expiry details on the back of the label hidden
        /// </summary>
        public bool HideExpiryDate { get; set; }

        /// <summary>
        /// Are Instruments Added hidden
        /// </summary>
        public bool HideInstrumentsAdded { get; set; }

        /// <summary>
        /// Are Sharps Removed hidden
        /// </summary>
        public bool HideSharpsRemovedSection { get; set; }

        /// <summary>
        /// Whether the CE Mark should be hidden for the pack
        /// </summary>
        public bool HideCEMark { get; set; }

        /// <summary>
        /// Whether the UKCA Mark should be hidden for the pack
        /// </summary>
        public bool HideUKCAMark { get; set; }

        /// <summary>
        /// Whether the labels footer should be hidden.
        /// </summary>
        public bool HideLabelFooter { get; set; }

        /// <summary>
        /// Whether the Rating should be hidden.
        /// </summary>
        public bool HideRatingOnLabel { get; set; }

        /// <summary>
        /// Whether the post 97 rating message should be hidden.
        /// </summary>
        public bool HidePost97RatingMessage { get; set; }

        /// <summary>
        /// The text of the post 97 rating message
        /// </summary>
        public string Post97RatingMessageText { get; set; }

        /// <summary>
        /// The heading for the Stock Code in the pack details area of the pack label and checlklist
        /// </summary>
        public string StockCodeDisplayHeading { get; set; }

        /// <summary>
        /// Configurable text to be display above the left column on Checklist
        /// </summary>
        public string ChecklistLeftColumnLabel { get; set; }

        /// <summary>
        /// Configurable text to be display above the right column on Checklist
        /// </summary>
        public string ChecklistRightColumnLabel { get; set; }

        /// <summary>
        /// Repeat content header on each page of printed pack checklist
        /// </summary>
        public bool ChecklistRepeatContentHeaderOnEachPage { get; set; }

        /// <summary>
        /// Whether Item Action font should be dark
        /// </summary>
        public bool ChecklistItemActionDarkFont { get; set; }
    }
}
