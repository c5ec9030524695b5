using System;
using System.Collections.Generic;
using System.Linq;

namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Used to map correct lookups from LookupHolder and to correct Lookup Tables in the DB.
    /// 
    /// Values are used exclusively for clone and temporary lookup creation and management. Value
    /// should be set to corresponding position of Lookup in LookupHolderDTOFactory._listOfLookups.
    /// 
    /// Some values are arbitrary as withheld for versions archived prior to redevelopment utilising
    /// these values. DO NOT use value previously rendered deprecated (but withheld for archive).
    /// </summary>
    public enum LookupTypeEnum
    {
        /// <summary>
        /// Lookup List matches to CSSD001
        /// </summary>
        PackItemType = 0,

        /// <summary>
        /// Pack Speciality matches to CSSD002 Clone
        /// </summary>
        PackSpeciality = 1,

        /// <summary>
        /// This is temporary and will subsequently be moved to PackItemType
        /// </summary>
        InstrumentPackItemTypeBase = 2,

        /// <summary>
        /// Instrument Pack Item Type Match to CSSD003 Clone
        /// </summary>
        InstrumentPackItemType = 3,

        /// <summary>
        /// Limited Use Pack Item Type CSSD004 Clone
        /// </summary>
        LimitedUsePackItemType = 4,

        /// <summary>
        /// Implant Pack Item Type Match to CSSD005 Clone
        /// </summary>
        ImplantPackItemType = 5,

        /// <summary>
        /// Pack Category Match to CSSD006 Clone
        /// </summary>
        PackCategory = 6,

        /// <summary>
        /// Pack Group Match to CSSD007 Clone
        /// </summary>
        PackGroup = 7,

        /// <summary>
        /// Pack Instrument Size Match to CSSD008 Clone
        /// </summary>
        InstrumentPackItemSize = 8,

        /// <summary>
        /// Limited Pack Size Match to CSSD009 Clone
        /// </summary>
        LimitedUsePackItemSize = 9,

        /// <summary>
        /// Implant Pack Size Match to CSSD010 Clone
        /// </summary>
        ImplantPackItemSize = 10,

        /// <summary>
        /// Pack Manufacturer Match to CSSD011 Clone
        /// </summary>
        PackManufacturer = 11,

        /// <summary>
        /// Pack Model Match to CSSD012 Clone
        /// </summary>
        PackModel = 12,

        /// <summary>
        /// Limited Use Pack Item Match to CSSD013 Clone
        /// </summary>
        PackLimitedUseItem = 13,

        /// <summary>
        /// Pack Rating Match to CSSD014 Clone
        /// </summary>
        PackRating = 14,

        /// <summary>
        /// Pack skill Level Match to CSSD015 Clone
        /// </summary>
        PackSkillLevel = 15,

        /// <summary>
        /// Pack Sterile Method Match to CSSD016 Clone
        /// </summary>
        PackSterileMethod = 16,

        /// <summary>
        /// Pack Sterile Icon Match to CSSD017 Clone
        /// </summary>
        PackSterileIcon = 17,

        /// <summary>
        /// Pack Wash Method Match to CSSD018 Clone
        /// </summary>
        PackWashMethod = 18,

        /// <summary>
        /// Pack Expiry Date Match to CSSD019 Clone
        /// </summary>
        PackExpiryPeriod = 19,

        /// <summary>
        /// Pack Item Header Match to CSSD020 Clone
        /// </summary>
        PackItemHeader = 20,

        /// <summary>
        /// Pack Section Group Lookup Match to CSSD021 Clone
        /// </summary>
        PackSectionGroupLookup = 21,

        /// <summary>
        /// Pack Extra Process Action Match to CSSD022 Clone
        /// </summary>
        PackExtraProcessAction = 22,

        /// <summary>
        /// Pack Lock Reason Match to CSSD030 Clone
        /// </summary>
        PackLockReason = 23,

        /// <summary>
        /// Transfer Point Cost Match to CSSD031 Clone
        /// </summary>
        TransferPointCostCentre = 24,

        /// <summary>
        /// Budget Holder Match to CSSD032 Clone
        /// </summary>
        TransferPointBudgetHolder = 25,

        /// <summary>
        /// XPat Level1 Match to CSSD035 Clone
        /// </summary>
        TransferPointLevel1 = 26,

        /// <summary>
        /// XPat Level2 Match to CSSD036 Clone
        /// </summary>
        TransferPointLevel2 = 27,

        /// <summary>
        /// Stock Item type Match to CSSD040 Clone
        /// </summary>
        StockItemType = 28,

        /// <summary>
        /// Stock Item Category Match to CSSD041 Clone
        /// </summary>
        StockItemCategory = 29,

        /// <summary>
        /// Stock item product code Match to CSSD042 Clone
        /// </summary>
        StockItemProductCode = 30,

        /// <summary>
        /// Stock item size Match to CSSD043 Clone
        /// </summary>
        StockItemSize = 31,

        /// <summary>
        /// Stock Item Expense code Match to CSSD044 Clone
        /// </summary>
        StockItemExpenseCode = 32,

        /// <summary>
        /// Stock item Depot Match to CSSD045 Clone
        /// </summary>
        StockItemDepot = 33,

        /// <summary>
        /// Stock Item Location Match to CSSD046 Clone
        /// </summary>
        StockItemShelfLocation = 34,

        /// <summary>
        /// Stock Item case name Match to CSSD047 Clone
        /// </summary>
        StockItemCaseName = 35,

        /// <summary>
        /// Pack Supervisor override Reason Match to CSSD051 Clone
        /// </summary>
        SupervisorOverrideReasonPack = 36,

        /// <summary>
        /// Stock Item override reason Match to CSSD052 Clone
        /// </summary>
        SupervisorOverrideReasonItem = 37,

        /// <summary>
        /// Washer Extra Process Action
        /// </summary>
        WasherExtraProcessAction = 38,

        /// <summary>
        /// Washer Type Match to CSSD062.1 Clone
        /// </summary>
        WasherType = 39,

        /// <summary>
        /// WasherProgram type Match to CSSD062.2 Clone
        /// </summary>
        WasherProgramType = 40,

        /// <summary>
        /// Autoclave Extra Process Action
        /// </summary>
        AutoclaveExtraProcessAction = 41,

        /// <summary>
        /// Autoclave type Match to CSSD061.2 Clone
        /// </summary>
        AutoclaveProgramType = 42,

        /// <summary>
        /// SC Extra Process Action
        /// </summary>
        StorageCabinetExtraProcessAction = 43,

        /// <summary>
        /// Contamination Type Match to CSSD080 Clone
        /// </summary>
        ContaminationType = 44,

        /// <summary>
        /// Loan Kit Reason Match to CSSD081 Clone
        /// </summary>
        LoanKitReason = 45,

        /// <summary>
        /// Store Location Level1 Match to CSSD090.1 Clone
        /// </summary>
        StoreLocationLevel1 = 46,

        /// <summary>
        /// Store Location Level2 Match to CSSD090.2 Clone
        /// </summary>
        StoreLocationLevel2 = 47,

        /// <summary>
        /// Store Location Level3 Match to CSSD090.3 Clone
        /// </summary>
        StoreLocationLevel3 = 48,
        
        /// <summary>
        /// Stock Module Item Type lookup, corresponding to stockmoduletype field of Item entity. CSSD210.1
        ///  - Not currently used. Needs redevelopment -
        /// </summary>
        StockModuleItemType = 49,

        /// <summary>
        /// Stock Module Rejection Reason, corresponding to the rejectreason field of stockmodulebatch and stockmoduleitem. CSSD210.2
        /// </summary>
        StockModuleRejectionReason = 50,

        /// <summary>
        /// NCReport IssueTo lookup, corresponding to the action issueto element of NCReportTypeXMl entities
        /// </summary>
        NCReportIssueTo = 51,

        /// <summary>
        /// NCReport Root cause lookup, corresponding to the rootcause element of NCReportTypeXMl entities
        /// </summary>
        NCRootCause = 52,

        /// <summary>
        /// NCReport Patient Impact lookup, corresponding to the impact element of NCReportTypeXMl entities
        /// </summary>
        NCPatientImpact = 53,

        /// <summary>
        /// NCReport Action Status lookup, corresponding to the actionstatus element of NCReportTypeXMl entities
        /// </summary>
        NCActionStatus = 54,

        /// <summary>
        /// Procedure chapter lookup, corresponding to the procedurechapterlookUpId entity.
        /// </summary>
        BookingProcedureChapter = 55,

        /// <summary>
        /// Procedure Speciality lookup, corresponding to the specialitylookupid entity.
        /// </summary>
        BookingProcedureSpeciality = 56,

        /// <summary>
        /// Consultant Preference lookup, corresponding to the varianty of a consultant preference (typically preferred and alternative)
        /// </summary>
        ConsultantPreferenceVariant = 57,

        /// <summary>
        /// Booking Supplier lookup
        /// </summary>
        BookingSupplier = 58,

        /// <summary>
        /// Logistics skip reason lookup
        /// </summary>
        LogisticsJobSkipReason = 59,

        /// <summary>
        /// Vehicle Check Type lookup
        /// </summary>
        VehicleCheckType = 60,

        /// <summary>
        /// External system lookup
        /// </summary>
        ExternalSystem = 61,

        /// <summary>
        /// Email whitelist type lookup
        /// </summary>
        EmailDomainWhitelist = 62,

        // Members the client's screens of other versions name.
        AutoclaveProgram = 63,
        Manufacturer = 64,
        NCReportTo = 65,
        PackItemSize = 66,
        ProductCode = 67,
        ProductionPackSetCategory = 68,
        SterileMethod = 69,
        WasherProgram = 70
    }
}
