/*
 * Carries the values printed on one pack tag label as plain properties, mostly preformatted
 * strings plus a barcode image and a loan flag. Clone builds a new instance that copies Id and
 * each property declared here one by one, so callers can change the copy's fields without touching
 * the source.
 */
using System;
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class PackTagLabelDTO : TransferObject
    {
        #region Properties

        public string Description { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string CreatedBy { get; set; }
        public string CreationDate { get; set; }
        /// <summary>
        /// CreationDate holds text and CreationDateFull holds the DateTime. Nothing in this class
        /// derives one from the other, so a producer has to fill both, and Clone copies them
        /// separately.
        /// </summary>
        public DateTime CreationDateFull { get; set; }
        public string Category { get; set; }
        public string QualityControl { get; set; }
        public string Speciality { get; set; }
        public string TransferPoint { get; set; }
        public string TransferPointLevel1 { get; set; }
        public string TransferPointLevel2 { get; set; }
        public string SiteName { get; set; }
        public string SiteAddress { get; set; }
        public string DisplayStart { get; set; }
        public string DisplayEnd { get; set; }
        public bool IsLoanPack { get; set; }
        /// <summary>
        /// Clone assigns this array by reference, so the original and the copy share one byte
        /// buffer. Writing into the bytes through one object changes the other, while assigning a
        /// new array to one of them does not.
        /// </summary>
        public byte[] BarcodeImage { get; set; }
        public string WeightInKg { get; set; }
        public string DescriptionFont { get; set; }
        public string TransferPointFont { get; set; }
        #endregion Properties

        #region IClonable

        /// <summary>
        /// Returns object, so callers cast the result back to PackTagLabelDTO. The copied strings
        /// are immutable, so sharing them causes no coupling, and BarcodeImage is the one mutable
        /// value the two objects share.
        /// </summary>
        public object Clone()
        {
            return new PackTagLabelDTO
                       {
                           Id = this.Id,
                           Description = this.Description,
                           UniqueCode = this.UniqueCode,
                           UserCode = this.UserCode,
                           GIAI = this.GIAI,
                           CreatedBy = this.CreatedBy,
                           CreationDate = this.CreationDate,
                           CreationDateFull = this.CreationDateFull,
                           Category = this.Category,
                           QualityControl = this.QualityControl,
                           Speciality = this.Speciality,
                           TransferPoint = this.TransferPoint,
                           TransferPointLevel1 = this.TransferPointLevel1,
                           TransferPointLevel2 = this.TransferPointLevel2,
                           SiteName = this.SiteName,
                           SiteAddress = this.SiteAddress,
                           DisplayStart = this.DisplayStart,
                           DisplayEnd = this.DisplayEnd,
                           IsLoanPack = this.IsLoanPack,
                           BarcodeImage = this.BarcodeImage,
                           WeightInKg = this.WeightInKg,
                           DescriptionFont = this.DescriptionFont,
                           TransferPointFont = this.TransferPointFont,
                       };
        }

        #endregion IClonable
    }
}
