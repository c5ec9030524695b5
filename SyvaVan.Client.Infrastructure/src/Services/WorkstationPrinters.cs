namespace SyvaVan.Client.Infrastructure.Services
{
    /// <summary>
    /// The printers the workstation is set up to use for each kind of output, and the offsets of
    /// label printing.
    /// </summary>
    public sealed class WorkstationPrinters
    {
        public string LaserPrinter { get; set; }
        public string LabelPrinter { get; set; }
        public string TagPrinter { get; set; }

        /// <summary>
        /// True when the workstation prints to screen only.
        /// </summary>
        public bool DisplayScreenOnly { get; set; }

        public double LeftOffSet { get; set; }
        public double TopOffSet { get; set; }
    }
}
