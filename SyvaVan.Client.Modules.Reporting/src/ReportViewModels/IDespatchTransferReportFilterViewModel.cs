using System.Windows.Input;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Sent and destination transfer points are chosen through separate commands.
    /// </summary>
    public interface IDespatchTransferReportFilterViewModel
    {
        #region List selection commands

        ICommand SelectSentTransferPointCommand { get; }
        ICommand SelectDestTransferPointCommand { get; }

        /// <summary>
        /// SelectProcessingSiteCommand - fired when processing site selected
        /// </summary>
        ICommand SelectProcessingSiteCommand { get; }

        /// <summary>
        /// SelectOperatorCommand - fired when operator selected
        /// </summary>
        ICommand SelectOperatorCommand { get; }
        ICommand SelectItemTypeCommand { get; }
        ICommand SelectSpecialityCommand { get; }



        #endregion
        
    }
}
