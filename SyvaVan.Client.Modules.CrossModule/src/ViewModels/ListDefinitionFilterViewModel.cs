/*
 * Exposes the IncludeInactive and Description fields of a LookupFilterDTO as bindable properties
 * that read from and write straight through to the inherited Filter object, raising a change
 * notification only when a value actually changes.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// MEF supplies this class wherever IListDefinitionFilterViewModel is imported.
    /// </summary>
    [Export(typeof(IListDefinitionFilterViewModel))]
    public class ListDefinitionFilterViewModel : EditFilterSearchViewModel<LookupFilterDTO>,
        IListDefinitionFilterViewModel
    {
        [ImportingConstructor]
        public ListDefinitionFilterViewModel()
        {
        }

        public string Title => "List Definition Filter";

        public bool IncludeInactive
        {
            get { return Filter.IncludeInactive; }
            set
            {
                // Comparing first means assigning an equal value raises no PropertyChanged.
                if (Filter.IncludeInactive != value)
                {
                    Filter.IncludeInactive = value;
                    RaisePropertyChanged(() => IncludeInactive);
                }
            }
        }

        public string Description
        {
            get { return Filter.Description; }
            set
            {
                // String inequality treats null and empty as different, so switching between them
                // notifies.
                if (Filter.Description != value)
                {
                    Filter.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }
    }
}
