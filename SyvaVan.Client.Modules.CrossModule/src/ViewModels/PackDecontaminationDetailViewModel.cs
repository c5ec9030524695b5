/*
 * Shows a decontamination certificate whose DecontaminationFullDTO is taken from the navigation
 * region's context rather than loaded by this class. The nullable IsContaminated and
 * IsDecontaminated values are each split into three mutually exclusive flags (yes, no and not
 * known) for binding. The contamination reason is enabled only when a reason is present.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof (IPackDecontaminationDetailViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackDecontaminationDetailViewModel : ViewModelWithModel<DecontaminationFullDTO>,
        IPackDecontaminationDetailViewModel
    {
        private readonly ILookupsDataService _dataService;

        [ImportingConstructor]
        public PackDecontaminationDetailViewModel(ILookupsDataService dataService)
        {
            Validator = new DecontaminationValidator();     
            _dataService = dataService;
        }

        public string Title
        {
            get { return "Decontamination Certificate"; }
        }

        /// <summary>
        /// For each nullable flag exactly one of its three properties is true: true gives (true,
        /// false, false), false gives (false, true, false) and null gives (false, false, true) for
        /// the yes, no and not-known properties.
        /// </summary>
        public bool IsContaminated
        {
            get
            {
                if (Model.IsContaminated != null) 
                    return Model.IsContaminated.Value;
                return false;
            } 
        }

        public bool IsNotContaminated
        {
            get
            {
                if (Model.IsContaminated != null)
                    return !(Model.IsContaminated.Value);
                return false;
            }
        }

        public bool IsContaminateNotKnown
        {
            get { return Model.IsContaminated == null; }
        }

        /// <summary>
        /// The same three-way split, applied to IsDecontaminated.
        /// </summary>
        public bool IsDeContaminated
        {
            get
            {
                if (Model.IsDecontaminated != null) 
                    return Model.IsDecontaminated.Value;
                return false;
            } 
        }

        public bool IsNotDeContaminated
        {
            get
            {
                if (Model.IsDecontaminated != null)
                    return !(Model.IsDecontaminated.Value);
                return false;
            } 

        }

        public bool IsDeContaminateNotKnown
        {
            get { return Model.IsDecontaminated == null; }
        }

        /// <summary>
        /// False both for a null reason and for an empty one.
        /// </summary>
        public bool IsContaminationReasonEnabled
        {
            get { return !string.IsNullOrEmpty(Model.ContaminationReason); }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, System.Action callback)
        {
            base.OnNavigatedToView(navigationContext, () =>
            {
                // The as cast leaves Model null when the region context holds anything other than
                // a DecontaminationFullDTO.
                Model = navigationContext.NavigationService.Region.Context as DecontaminationFullDTO;

                callback();
            });

            // Raised once the base call returns; the derived flag properties read Model and raise
            // no notifications of their own.
            RaisePropertyChanged(() => Model);
        }

        protected override void InitViewData()
        {
            base.InitViewData();
        }
    }
}
