/*
 * Binds the autoclave trolley filter popup to an AutoclaveTrolleyFilterDTO, letting the user
 * narrow results by name and choose whether inactive trolleys are included; each property writes
 * straight into Filter and notifies only on a real change.
 */
namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using System.ComponentModel.Composition;
    using SyvaVan.Common.TransferObjects.Autoclave;

    [Export(typeof(IAutoclaveTrolleyFilterViewModel))]
    public class AutoclaveTrolleyFilterViewModel : Client.Infrastructure.ViewModels.EditFilterSearchViewModel<AutoclaveTrolleyFilterDTO>, IAutoclaveTrolleyFilterViewModel
    {
        #region Properties (3) 

		public bool IncludeInactive
		{
			get
			{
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

		public string Name
        {
            get
            {
				return Filter.Name;
            }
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
                // A fixed caption, so it never raises a change notification.
                get { return "Autoclave Trolley Filter"; }
            }

        #endregion Properties 
    }
}
