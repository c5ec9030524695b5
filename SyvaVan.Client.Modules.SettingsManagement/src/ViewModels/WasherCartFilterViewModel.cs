/*
 * Exposes the Name and IncludeInactive fields of the inherited WasherCartFilterDTO for binding.
 * Each setter writes straight into Filter and notifies only when the value differs. The title is
 * fixed text.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(IWasherCartFilterViewModel))]
    public class WasherCartFilterViewModel : EditFilterSearchViewModel<WasherCartFilterDTO>, IWasherCartFilterViewModel
    {
        public bool IncludeInactive
        {
            get { return Filter.IncludeInactive; }
            set
            {
                if (Filter.IncludeInactive != value)
                {
                    Filter.IncludeInactive = value;
                    RaisePropertyChanged(() => IncludeInactive);
                }
            }
        }        
        
        /// <summary>
        /// String comparison uses value equality, so null and "" count as different and switching
        /// between them still raises a notification.
        /// </summary>
        public string Name
        {
            get { return Filter.Name; }
            set
            {
                if (Filter.Name != value)
                {
                    Filter.Name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

        public string Title
        {
            get { return "Washer Cart Filter"; }
        }
    }
}
