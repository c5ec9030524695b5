/*
 * Lets the user review a list of non-conformance pack items passed in through the region
 * navigation context, then hands the list back by publishing it on the event aggregator and
 * navigating back. Items arrive on navigation and are held both in Models and in
 * NonConformancePackItems, and Save publishes the latter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Provides a ViewModel for the AddNonConformanceContents view.
    /// </summary>
    [Export(typeof(INonConformanceAddContentsViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class NonConformanceAddContentsViewModel : EditableListViewModel<NonConformancePackItemDTO>,
        INonConformanceAddContentsViewModel
    {
        private ObservableCollection<NonConformancePackItemDTO> _nonConformancePackItems;

        /// <summary>
        /// Constructor
        /// </summary>
        [ImportingConstructor]
        public NonConformanceAddContentsViewModel()
        {
        }

        public ObservableCollection<NonConformancePackItemDTO> NonConformancePackItems
        {
            get { return _nonConformancePackItems; }
            set
            {
                if (_nonConformancePackItems != value)
                {
                    _nonConformancePackItems = value;
                    RaisePropertyChanged(() => NonConformancePackItems);
                }
            }
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            Title = "Select Non Conformance Item Contents";
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The region context must be a List<NonConformancePackItemDTO>; anything else becomes
            // null through the as cast, and the collection constructor then throws.
            Models = new ObservableCollection<NonConformancePackItemDTO>(navigationContext.NavigationService.Region.Context as List<NonConformancePackItemDTO>);
            // Assigned through the field, so no change notification is raised for
            // NonConformancePackItems here.
            _nonConformancePackItems = new ObservableCollection<NonConformancePackItemDTO>(Models);
            base.OnNavigatedToView(navigationContext, () =>
            {
                callback();
            });
        }

        public override bool CanSave()
        {
            // Saving is always allowed, including for an empty list.
            return true;
        }

        public override void Save()
        {
            // Publishes a new List built from NonConformancePackItems on the
            // CompositePresentationEvent for that list type, so every subscriber to that event
            // receives it before the view returns to the previous one.
            EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<List<NonConformancePackItemDTO>>>()
                 .Publish(NonConformancePackItems.ToList());
            GoBack();
        }

        /// <summary>
        /// Creates the default instance of the model.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            // Starts empty; OnNavigatedToView replaces it with the passed-in items.
            Models = new Collection<NonConformancePackItemDTO>();
        }
    }
}
