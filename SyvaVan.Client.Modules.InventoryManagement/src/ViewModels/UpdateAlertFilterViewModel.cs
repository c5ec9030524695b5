/*
 * Backs the alert filter popup by exposing fields of the inherited Filter DTO as bindable
 * properties. Each setter writes straight into Filter and raises change notification only when the
 * value differs, so the edits live in the Filter object rather than in fields of this class.
 */
using Microsoft.Practices.Prism.Regions;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// Exported under its interface and not kept alive in the region, so each opening builds a new
    /// instance.
    /// </summary>
    [Export(typeof(IUpdateAlertFilterViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class UpdateAlertFilterViewModel : EditFilterSearchViewModel<AlertUpdateFilterDTO>, IUpdateAlertFilterViewModel
    {
        #region Constructors

        [ImportingConstructor]
        public UpdateAlertFilterViewModel()
        {
        }

        #endregion

        #region IUpdateAlertFilterViewModel Members

        public string Title
        {
            get
            {
                return "Alerts Filter";
            }
        }

        public bool IncludeInactive
        {
            get
            {
                // Reads straight through to Filter, so Filter must be set before any of these
                // properties are used.
                return Filter.IncludeInactive;
            }
            set
            {
                if (Filter.IncludeInactive != value)
                {
                    Filter.IncludeInactive = value;
                    RaisePropertyChanged(() => IncludeInactive);
                }
            }
        }

        public string MessageText
        {
            get
            {
                return Filter.MessageText;
            }
            set
            {
                if (Filter.MessageText != value)
                {
                    Filter.MessageText = value;
                    RaisePropertyChanged(() => MessageText);
                }
            }
        }

        /// <summary>
        /// The page size is stored as the filter's PageSize under a different public name.
        /// </summary>
        public int MaximumRecordsPerPage
        {
            get
            {
                return Filter.PageSize;
            }
            set
            {
                if (Filter.PageSize != value)
                {
                    Filter.PageSize = value;
                    RaisePropertyChanged(() => MaximumRecordsPerPage);
                }
            }
        }

        #endregion
    }
}
