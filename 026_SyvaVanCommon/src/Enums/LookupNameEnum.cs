using System;

namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Values are explicit and contiguous, from 0 to 57. NotSet = 0 is what an unset lookup name
    /// holds.
    /// </summary>
    public enum LookupNameEnum
    {
        NotSet = 0,
        Removed = 1,
        InstrumentationPackItem = 2,
        LimitedUsePackItem = 3,
        ImplantPackItem = 4,
        MandatoryWashMethod = 5,
        OptionalWashMethod = 6,
        DoNotWashWashMethod = 7,
        TraySet = 8,
        SoftPack = 9,
        InstrumentPack = 10,
        WardPack = 11,
        Single = 12,
        Scope = 13,
        Wrap = 14,
        Tray = 15,
        Instrument = 16,
        Polypropylene = 17,
        Swab = 18,
        Linen = 19,
        Extras = 20,
        Consumable = 21,
        Implant = 22,
        SubComponent = 23,
        DryHeat = 24,
        Steam = 25,
        EthyleneOxide = 26,
        Irradiation = 27,
        LTS = 28,
        LTSFormalin = 29,
        GasPlasma = 30,
        Aseptic = 31,
        HydrogenPeroxide = 32,
        Blank = 33,
        SkipAutoclave = 34,
        NormalUse = 35,
        SpecialistUse = 36,
        ProceduresOnPost1997 = 37,
        Standard = 38,
        Ultrasonic = 39,
        Trolley = 40,
        Blood = 41,
        BodyFluid = 42,
        RespiredGas = 43,
        PathologicalSample = 44,
        Chemical = 45,
        Radioactive = 46,
        Other = 47,
        Negligible = 48,
        Minor = 49,
        Considerable = 50,
        Major = 51, 
        /// <summary>
        /// New names are appended with the next number. Existing numbers must not be reused or
        /// shifted.
        /// </summary>
        NeqisIPR = 52,
        Steelco = 53, 
        Trophon2 = 54, 
        ReplacementKitForLowStock = 55, 
        OneOffKitForProcedure = 56,
        ConsultantPreferenceRequirement = 57
    }
}
