namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// The set of patient id formats.
    /// </summary>
    public enum PatientIdFormatEnum
    {
        /// <summary>
        /// Numeric characters only.
        /// e.g. 12345
        /// </summary>
        BasicNumeric = 0,        
        /// <summary>
        /// Alpha numeric characters only.
        /// e.g. 12345ABCD123
        /// </summary>
        BasicAlphanumeric = 1,        
        /// <summary>
        /// Basic numeric plus must follow rules associated with modulus 11 check-digit algorithm.
        /// </summary>
        NHSNumeric = 2,        
        /// <summary>
        /// Basic alphanumeric plus must follow rules associated with modulus 11 check-digit algorithm.
        /// NHS numbers do not contain alpha characters - this can only apply to other known id formats.
        /// </summary>
        NHSAlphanumeric = 3,

        // Members the client's screens of other versions name.
        DDDDDDDDD = 4,
        DDDDDDDDDD = 5,
        DDD_DDD_DDDD = 6,
        DD_DDD_DDDD = 7,
        FreeText = 8,
        NHS100 = 9,
        NHS511 = 10,
        NotNHS = 11
    }
}
