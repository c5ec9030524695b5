namespace SyvaVan.Common.TransferObjects.Report
{
    //=========================================================================
    /// <summary>
    /// Description of ReportPackWeeklyProductionDTO.
    /// </summary>
    //=========================================================================
    public sealed class ReportPackWeeklyProductionDTO : TransferObject
    {
        #region Constructors       

        #endregion

        /// <summary>Display Order</summary>
        public int DisplayOrder { get; set; }

        /// <summary>Speciality name</summary>
        public string Speciality { get; set; }

        /// <summary>Monday Pack count</summary>
        public int MondayPackCount { get; set; }

        /// <summary>Monday total minutes</summary>
        public float MondaySMV { get; set; }


        /// <summary>Tuesday Pack count</summary>
        public int TuesdayPackCount { get; set; }

        /// <summary>Tuesday total minutes</summary>
        public float TuesdaySMV { get; set; }


        /// <summary>Wednesday Pack count</summary>
        public int WednesdayPackCount { get; set; }

        /// <summary>Wednesday total minutes</summary>
        public float WednesdaySMV { get; set; }


        /// <summary>Thursday Pack count</summary>
        public int ThursdayPackCount { get; set; }

        /// <summary>Thursday total minutes</summary>
        public float ThursdaySMV { get; set; }


        /// <summary>Friday Pack count</summary>
        public int FridayPackCount { get; set; }

        /// <summary>Friday total minutes</summary>
        public float FridaySMV { get; set; }


        /// <summary>Saturday Pack count</summary>
        public int SaturdayPackCount { get; set; }

        /// <summary>Saturday total minutes</summary>
        public float SaturdaySMV { get; set; }


        /// <summary>Sunday Pack count</summary>
        public int SundayPackCount { get; set; }

        /// <summary>Sunday total minutes</summary>
        public float SundaySMV { get; set; }


        /// <summary>Week pack total</summary>
        public int WeekTotalPackCount { get { return this.MondayPackCount + this.TuesdayPackCount + this.WednesdayPackCount + this.ThursdayPackCount + this.FridayPackCount + this.SaturdayPackCount + this.SundayPackCount; } }
        
        /// <summary>Week SMV total</summary>
        public float WeekTotalSMV { get { return this.MondaySMV + this.TuesdaySMV + this.WednesdaySMV + this.ThursdaySMV + this.FridaySMV + this.SaturdaySMV + this.SundaySMV; } }

        /// <summary>Week SMV total in hours</summary>
        public float WeekTotalSMVHours { get { return this.WeekTotalSMV / 60; } }
    }
}
