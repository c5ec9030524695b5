using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// Data transfer object for the main label report
    /// </summary>
    public sealed class MainLabelDataSourceDTO : TransferObject
    {
        #region Properties

        /// <summary>
        /// The pack description version
        /// </summary>
        public int VersionNo { get; set; }

        /// <summary>
        /// The date the version was created
        /// </summary>
        public DateTime VersionCreated { get; set; }

        /// <summary>
        /// The pack's lot number
        /// </summary>
        public int Lot { get; set; }

        /// <summary>
        /// The temp number
        /// </summary>
        public int? Temp { get; set; }

        /// <summary>
        /// The pack's unique code
        /// </summary>
        public string UniqueCode { get; set; }

        /// <summary>
        /// The pack's user code
        /// </summary>
        public string UserCode { get; set; }

        /// <summary>
        /// The pack's GIAI code
        /// </summary>
        public string GIAI { get; set; }

        /// <summary>
        /// The pack's description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The category the pack is in
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// The processing site
        /// </summary>
        public string QualityControl { get; set; }

        /// <summary>
        /// The pack's serial number
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// The pack's transfer point
        /// </summary>
        public string DefaultTransferPoint { get; set; }

        /// <summary>
        /// The pack's transfer point cost centre name
        /// </summary>
        public string DefaultTransferPointCostCentre { get; set; }

        /// <summary>
        /// The pack's transfer point level 1 name
        /// </summary>
        public string DefaultTransferPointLevel1 { get; set; }

        /// <summary>
        /// The pack's transfer point level 2 name
        /// </summary>
        public string DefaultTransferPointLevel2 { get; set; }

        /// <summary>
        /// The pack's packing type description
        /// </summary>
        public string PackItemTypeDescription { get; set; }

        /// <summary>
        /// The specialty
        /// </summary>
        public string Speciality { get; set; }

        /// <summary>
        /// The packer's name
        /// </summary>
        public string PackedBy { get; set; }

        /// <summary>
        /// The packer's identifier
        /// </summary>
        public string PackedByID { get; set; }

        /// <summary>
        /// The pack's shelf life
        /// </summary>
        public int? ShelfLifeOverride { get; set; }

        /// <summary>
        /// The product
        /// </summary>
        public string Product { get; set; }

        /// <summary>
        /// The manufacturer
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// The model
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// True to show CE mark, false to hide
        /// </summary>
        public bool ShowCEMark { get; set; }

        /// <summary>
        /// The CE mark number
        /// </summary>
        public string CENumber { get; set; }

        /// <summary>
        /// True to show "Don't reset" text
        /// </summary>
        public bool ShowSingleUse { get; set; }

        /// <summary>
        /// True to show comment 1 on the label
        /// </summary>
        public bool ShowOnLabelComment1 { get; set; }

        /// <summary>
        /// True to show comment 2 on the label
        /// </summary>
        public bool ShowOnLabelComment2 { get; set; }

        /// <summary>
        /// True to show comment 1 on the patient checklist
        /// </summary>
        public bool ShowOnChecklistComment1 { get; set; }

        /// <summary>
        /// True to show comment 2 on the patient checklist
        /// </summary>
        public bool ShowOnChecklistComment2 { get; set; }

        /// <summary>
        /// The first pack comment
        /// </summary>
        public string Comment1 { get; set; }

        /// <summary>
        /// The second pack comment
        /// </summary>
        public string Comment2 { get; set; }

        /// <summary>
        /// The third pack comment
        /// </summary>
        public string Comment3 { get; set; }

        /// <summary>
        /// Provision for additional user-defined text stored against the pack
        /// </summary>
        public string UserDefinedText1 { get; set; }

        /// <summary>
        /// Provision for additional user-defined text stored against the pack
        /// </summary>
        public string UserDefinedText2 { get; set; }

        /// <summary>
        /// Provision for additional user-specified text entered at packing - written to the label
        /// </summary>
        public string LabelText1 { get; set; }

        /// <summary>
        /// Provision for additional user-specified text entered at packing - written to the label
        /// </summary>
        public string LabelText2 { get; set; }

        /// <summary>
        /// Does the pack have a specific rating applied to it.
        /// </summary>
        public string PackRating { get; set; }

        /// <summary>
        /// Does the pack have a specific rating applied to it.
        /// </summary>
        public LookupNameEnum? PackRatingName { get; set; }

        /// <summary>
        /// Is this an obsolete version of the pack description
        /// </summary>
        public bool IsObsoleteVersion { get; set; }

        /// <summary>
        /// If show assembled by is checked, shows the person who assembled the pack
        /// </summary>
        public bool ShowAssembledBy { get; set; }

        /// <summary>
        /// The pack's priority type.
        /// </summary>
        public PackPriorityEnum PriorityType { get; set; }

        /// <summary>
        /// The pack's system priority type.
        /// </summary>
        public PackSystemPriorityEnum? SystemPriorityType { get; set; }

        /// <summary>
        /// The pack's priority transfer point.
        /// </summary>
        public string PriorityTransferPoint { get; set; }

        /// <summary>
        /// The pack's priority comment.
        /// </summary>
        public string PriorityComment { get; set; }

        /// <summary>
        /// The pack type
        /// </summary>
        public LookupNameEnum? PackItemTypeName { get; set; }

        /// <summary>
        /// The sterilization method
        /// </summary>
        public LookupNameEnum PackSterileMethod { get; set; }

        /// <summary>
        /// The date and time the pack was manufactured
        /// </summary>
        public DateTime? ManufactureDate { get; set; }

        /// <summary>
        /// The date and time the pack expires
        /// </summary>
        public DateTime? ExpiresDate { get; set; }

        /// <summary>
        /// The date and time the pack was last scanned
        /// </summary>
        public DateTime? LastScanned { get; set; }

        /// <summary>
        /// Last IAP Process
        /// </summary>
        public IAPProcessEnum? LastIAPProcess { get; set; }

        /// <summary>
        /// ID of the operator that last performed an IAP Process on the pack
        /// </summary>
        public Guid? LastIAPProcessOperatorId { get; set; }

        /// <summary>
        /// Message for packs with a "Limited Use" rating
        /// </summary>
        public string LimitedUseMessage { get; set; }

        /// <summary>
        /// The current provider's name
        /// </summary>
        public string CurrentProvider { get; set; }

        /// <summary>
        /// The current provider's ID
        /// </summary>
        public Guid CurrentProviderId { get; set; }

        /// <summary>
        /// The address of the current provider
        /// </summary>
        public string CurrentProviderAddress { get; set; }

        /// <summary>
        /// The contact of the current provider
        /// </summary>
        public string CurrentProviderContact { get; set; }

        /// <summary>
        /// The items in the pack
        /// </summary>
        public List<MainLabelPackItemDTO> Items { get; set; }

        /// <summary>
        /// Item Actions because of missing stock
        /// </summary>
        public List<ItemActionLabelDTO> ItemActionLabels { get; set; }

        /// <summary>
        /// The pack comment
        /// </summary>
        public string ItemComment { get; set; }

        /// <summary>
        /// Text representation of the barcode (start + middle + end)
        /// Used for barcodes where the utility has not been configured to output both start and end codes seperately
        /// </summary>
        public string DisplayCode { get; set; }

        /// <summary>
        /// Text representation of the start code (without the middle data)
        /// </summary>
        public string DisplayStart { get; set; }

        /// <summary>
        /// Text representation of the middle code (without the start and end data)
        /// </summary>
        public string DisplayMiddle { get; set; }

        /// <summary>
        /// Text representation of the end code
        /// </summary>
        public string DisplayEnd { get; set; }

        /// <summary>
        /// Text representation of barcode sequence 1 contents
        /// </summary>
        public string BarcodeValue { get; set; }

        /// <summary>
        /// Text representation of barcode sequence 2 contents
        /// </summary>
        public string Barcode2Value { get; set; }

        /// <summary>
        /// Text representation of barcode sequence 3 contents
        /// </summary>
        public string Barcode3Value { get; set; }

        /// <summary>
        /// Barcode sequence 1 as an image
        /// </summary>
        public byte[] Barcode { get; set; }

        /// <summary>
        /// Barcode sequence 2 as an image
        /// </summary>
        public byte[] Barcode2 { get; set; }

        /// <summary>
        /// Barcode sequence 3 as an image
        /// </summary>
        public byte[] Barcode3 { get; set; }

        /// <summary>
        /// Display the weight in Kilograms
        /// </summary>
        public string WeightInKg { get; set; }

        /// <summary>
        /// Determines if the pack is designated as of a Heavy weight
        /// </summary>
        public bool Heavy { get; set; }

        /// <summary>
        /// Determines if the pack is a loan pack
        /// </summary>
        public bool IsLoanPack { get; set; }

        /// <summary>
        /// Determines if the pack is a trackable pack
        /// </summary>
        public bool IsTrackable { get; set; }

        /// <summary>
        /// The barcode as free format text, in place of barcode text.
        /// </summary>
        public string FreeFormatLabel { get; set; }

        /// <summary>
        /// The wash method
        /// </summary>
        public LookupNameEnum? WashMethod { get; set; }

        /// <summary>
        /// The sterile icon displayed on the label preview.
        /// </summary>
        public byte[] SterileIcon { get; set; }

        /// <summary>
        /// The sterile label displayed on the label preview.
        /// </summary>
        public byte[] SterileLabel { get; set; }

        /// <summary>
        /// GIAI Site Code
        /// </summary>
        public string SiteGIAICode { get; set; }

        /// <summary>
        /// Gets or Sets the Identification Code for use in Identification only barcodes
        /// </summary>
        public string IdentificationCode { get; set; }

        /// <summary>
        /// GS1 Printing DTO - SiteCode from the TOMS barcode data
        /// </summary>
        public string TOMSSiteCode { get; set; }

        /// <summary>
        /// GS1 Printing DTO - ExpiryDate from the TOMS barcode data
        /// </summary>
        public string TOMSExpiryDate { get; set; }

        /// <summary>
        /// GS1 Printing DTO - UniqueCode from the TOMS barcode data
        /// </summary>
        public string TOMSUniqueCode { get; set; }

        /// <summary>
        /// GS1 Printing DTO - GIAICode from the TOMS barcode data
        /// </summary>
        public string TOMSGIAICode { get; set; }

        /// <summary>
        /// Defined to enable PackId to be set directly from current pack being set up
        /// </summary>
        public Guid PackId { get; set; }

        /// <summary>
        /// Used to check value of NTPID field for loan packs
        /// </summary>
        public Guid? NTPId { get; set; }

        /// <summary>
        /// Used for TOMS/GS1 barcode printing
        /// </summary>
        public string GS1PrintCode { get; set; }

        /// <summary>
        /// GS1-128 formated parser string (honours serial number range parse on printing)
        /// </summary>
        public string GS1CodeFormatted { get; set; }

        /// <summary>
        /// Printing Options
        /// </summary>
        public MainLabelPrintOptionDTO PrintOption { get; set; }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Builds a copy for a separate label print. Scalars and strings are copied as they stand.
        /// The byte arrays (barcode and sterile images) are assigned by reference, so the copy
        /// shares those array instances with the source. Items, ItemActionLabels and PrintOption
        /// are cloned one by one, so editing them in the copy leaves the source untouched.
        /// </summary>
        public object Clone()
        {
            // A fresh instance starts with every property at its default, so any property not
            // assigned below stays at its default in the copy.
            MainLabelDataSourceDTO retVal = new MainLabelDataSourceDTO();

            // Id comes from the base TransferObject and is carried across so the copy still refers
            // to the same record.
            retVal.Id = Id;
            retVal.VersionNo = VersionNo;
            retVal.VersionCreated = VersionCreated;
            retVal.Lot = Lot;
            retVal.Temp = Temp;
            retVal.UniqueCode = UniqueCode;
            retVal.UserCode = UserCode;
            retVal.GIAI = GIAI;
            retVal.Description = Description;
            retVal.Category = Category;
            retVal.QualityControl = QualityControl;
            retVal.SerialNumber = SerialNumber;
            retVal.DefaultTransferPoint = DefaultTransferPoint;
            retVal.DefaultTransferPointCostCentre = DefaultTransferPointCostCentre;
            retVal.DefaultTransferPointLevel1 = DefaultTransferPointLevel1;
            retVal.DefaultTransferPointLevel2 = DefaultTransferPointLevel2;
            retVal.PackItemTypeDescription = PackItemTypeDescription;
            retVal.Speciality = Speciality;
            retVal.PackedBy = PackedBy;
            retVal.PackedByID = PackedByID;
            retVal.ShelfLifeOverride = ShelfLifeOverride;
            retVal.Product = Product;
            retVal.Manufacturer = Manufacturer;
            retVal.Model = Model;
            retVal.ShowCEMark = ShowCEMark;
            retVal.CENumber = CENumber;
            retVal.ShowSingleUse = ShowSingleUse;
            retVal.ShowOnLabelComment1 = ShowOnLabelComment1;
            retVal.ShowOnLabelComment2 = ShowOnLabelComment2;
            retVal.ShowOnChecklistComment1 = ShowOnChecklistComment1;
            retVal.ShowOnChecklistComment2 = ShowOnChecklistComment2;
            retVal.Comment1 = Comment1;
            retVal.Comment2 = Comment2;
            retVal.Comment3 = Comment3;
            retVal.UserDefinedText1 = UserDefinedText1;
            retVal.UserDefinedText2 = UserDefinedText2;
            retVal.LabelText1 = LabelText1;
            retVal.LabelText2 = LabelText2;
            retVal.PackRating = PackRating;
            retVal.PackRatingName = PackRatingName;
            retVal.IsObsoleteVersion = IsObsoleteVersion;
            retVal.ShowAssembledBy = ShowAssembledBy;
            retVal.PriorityType = PriorityType;
            retVal.SystemPriorityType = SystemPriorityType;
            retVal.PriorityTransferPoint = PriorityTransferPoint;
            retVal.PriorityComment = PriorityComment;
            retVal.PackItemTypeName = PackItemTypeName;
            retVal.PackSterileMethod = PackSterileMethod;
            retVal.ManufactureDate = ManufactureDate;
            retVal.ExpiresDate = ExpiresDate;
            retVal.LastScanned = LastScanned;
            retVal.LastIAPProcess = LastIAPProcess;
            retVal.LastIAPProcessOperatorId = LastIAPProcessOperatorId;
            retVal.LimitedUseMessage = LimitedUseMessage;
            retVal.CurrentProvider = CurrentProvider;
            retVal.CurrentProviderId = CurrentProviderId;
            retVal.CurrentProviderAddress = CurrentProviderAddress;
            retVal.CurrentProviderContact = CurrentProviderContact;
            retVal.ItemComment = ItemComment;
            retVal.DisplayCode = DisplayCode;
            retVal.DisplayStart = DisplayStart;
            retVal.DisplayMiddle = DisplayMiddle;
            retVal.DisplayEnd = DisplayEnd;
            retVal.BarcodeValue = BarcodeValue;
            retVal.Barcode2Value = Barcode2Value;
            retVal.Barcode3Value = Barcode3Value;
            // Arrays are reference types, so these three lines share the image bytes with the
            // source rather than duplicating them. Writing into one array's contents shows up in
            // both objects; assigning a new array to either object does not.
            retVal.Barcode = Barcode;
            retVal.Barcode2 = Barcode2;
            retVal.Barcode3 = Barcode3;
            retVal.WeightInKg = WeightInKg;
            retVal.Heavy = Heavy;
            retVal.IsLoanPack = IsLoanPack;
            retVal.IsTrackable = IsTrackable;
            retVal.FreeFormatLabel = FreeFormatLabel;
            retVal.WashMethod = WashMethod;
            // The sterile icon and label images are shared by reference in the same way as the
            // barcode images.
            retVal.SterileIcon = SterileIcon;
            retVal.SterileLabel = SterileLabel;
            retVal.IdentificationCode = IdentificationCode;
            retVal.SiteGIAICode = SiteGIAICode;
            retVal.TOMSSiteCode = TOMSSiteCode;
            retVal.TOMSExpiryDate = TOMSExpiryDate;
            retVal.TOMSUniqueCode = TOMSUniqueCode;
            retVal.TOMSGIAICode = TOMSGIAICode;
            retVal.PackId = PackId;
            retVal.NTPId = NTPId;
            retVal.GS1PrintCode = GS1PrintCode;
            retVal.GS1CodeFormatted = GS1CodeFormatted;
            // Both lists are created before the null checks below, so the copy's lists are never
            // null. A source with null lists gives empty lists in the copy.
            retVal.Items = new List<MainLabelPackItemDTO>();
            retVal.ItemActionLabels = new List<ItemActionLabelDTO>();
            // A default print option is set first so the copy always has one. It is replaced by a
            // clone only when the source has one.
            retVal.PrintOption = new MainLabelPrintOptionDTO();

            // A null source list is skipped rather than cloned, which leaves the empty list
            // created above.
            if (Items != null)
            {
                foreach (MainLabelPackItemDTO item in Items)
                {
                    // Each item is cloned so the two labels never share item objects. A null entry
                    // in the source list would throw here. If Clone returned some other type, the
                    // "as" cast would add a null entry.
                    retVal.Items.Add(item.Clone() as MainLabelPackItemDTO);
                }
            }

            // Same rule as Items: a null source list gives an empty list, and each entry is cloned
            // individually.
            if (ItemActionLabels != null)
            {
                foreach (ItemActionLabelDTO item in ItemActionLabels)
                {
                    // A null entry in ItemActionLabels would throw here. A Clone result that is
                    // not an ItemActionLabelDTO would be added as null.
                    retVal.ItemActionLabels.Add(item.Clone() as ItemActionLabelDTO);
                }
            }

            // Without this check, a source with no print option would throw on Clone. With it, the
            // default created above is kept.
            if (PrintOption != null)
            {
                // If the Clone result is not a MainLabelPrintOptionDTO, the "as" cast stores null
                // here, overwriting the default set above.
                retVal.PrintOption = PrintOption.Clone() as MainLabelPrintOptionDTO;
            }

            // Returned as object, so callers must cast the result back to MainLabelDataSourceDTO.
            return retVal;
        }

        #endregion Public Methods
    }
}
