using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    /// <summary>
    /// The filter popup of a list screen. Its properties edit Filter in place: the filter the list
    /// screen put in the region context, or the default filter when none came. OriginalFilter keeps
    /// the default filter, so Search can tell whether the user changed anything before it publishes
    /// Filter through FilterChangedEvent and goes back.
    /// </summary>
    public abstract class EditFilterSearchViewModel<TFilter> : NavigationAwareViewModel, IEditFilterSearchViewModel<TFilter>
        where TFilter : FilterTransferObject, new()
    {
        private readonly DelegateCommand _searchCommand;
        private readonly DelegateCommand _resetFilterCommand;
        private readonly DelegateCommand<string> _clearMultiSelectionCommand;
        private TFilter _filter;

        protected EditFilterSearchViewModel()
        {
            _searchCommand = new DelegateCommand(Search);
            _resetFilterCommand = new DelegateCommand(ResetFilter);
            _clearMultiSelectionCommand = new DelegateCommand<string>(ClearMultiSelection);
        }

        public TFilter Filter
        {
            get { return _filter; }
            protected set
            {
                _filter = value;
                RaisePropertyChanged(() => Filter);
            }
        }

        /// <summary>
        /// The default filter as it was built; the baseline for telling user changes.
        /// </summary>
        protected TFilter OriginalFilter { get; set; }

        public ICommand SearchCommand
        {
            get { return _searchCommand; }
        }

        public ICommand ResetFilterCommand
        {
            get { return _resetFilterCommand; }
        }

        public ICommand ClearMultiSelectionCommand
        {
            get { return _clearMultiSelectionCommand; }
        }

        /// <summary>
        /// The event the list screen listens to for the edited filter.
        /// </summary>
        public virtual CompositePresentationEvent<TFilter> FilterChangedEvent
        {
            get { return EventAggregator.GetEvent<CompositePresentationEvent<TFilter>>(); }
        }

        /// <summary>
        /// The smallest page size a search may ask for.
        /// </summary>
        protected virtual int MinimumRecordsPerPage
        {
            get { return 1; }
        }

        /// <summary>
        /// Builds the default filter (which becomes OriginalFilter too), then takes the list
        /// screen's filter from the region context when there is one.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            var filter = GetDataFromRegionContext<TFilter>();
            CreateDefaultFilter(defaultFilter => { });

            if (filter != null)
            {
                Filter = filter;
            }
        }

        /// <summary>
        /// Builds a new default filter, makes it Filter, passes it to callback, then keeps a copy
        /// as OriginalFilter.
        /// </summary>
        protected virtual void CreateDefaultFilter(Action<TFilter> callback)
        {
            var filter = new TFilter { IsDefaultFilter = true };
            Filter = filter;
            callback(filter);
            OriginalFilter = (TFilter)filter.Clone();
        }

        protected TFilter CloneFilter()
        {
            return (TFilter)Filter.Clone();
        }

        private void ResetFilter()
        {
            CreateDefaultFilter(filter => { });
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Clears the multi-select list named by fieldId.
        /// </summary>
        protected virtual void ClearMultiSelection(string fieldId)
        {
        }

        /// <summary>
        /// Marks whether the filter differs from the default, publishes it and goes back.
        /// </summary>
        protected virtual void Search()
        {
            if (Filter.PageSize < MinimumRecordsPerPage)
            {
                Filter.PageSize = MinimumRecordsPerPage;
            }

            Filter.HasFilterChanged = HasFilterChanged();
            Filter.IsDefaultFilter = !Filter.HasFilterChanged;

            FilterChangedEvent.Publish(Filter);
            GoBack();
        }

        /// <summary>
        /// True for the filter properties whose changes do not count as a change of filter; the
        /// paging and change flags themselves by default.
        /// </summary>
        protected virtual bool IsSkipFilterChangeCheck(string filterPropertyName)
        {
            return typeof(FilterTransferObject).GetProperty(filterPropertyName) != null;
        }

        /// <summary>
        /// Compares Filter with OriginalFilter, property by property (lists by their items).
        /// </summary>
        private bool HasFilterChanged()
        {
            if (OriginalFilter == null)
            {
                return false;
            }

            foreach (var property in typeof(TFilter).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0 || IsSkipFilterChangeCheck(property.Name))
                {
                    continue;
                }

                var current = property.GetValue(Filter, null);
                var original = property.GetValue(OriginalFilter, null);

                if (!AreEqual(current, original))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool AreEqual(object current, object original)
        {
            var currentList = current as IEnumerable;
            var originalList = original as IEnumerable;

            if (currentList != null && originalList != null && !(current is string))
            {
                return currentList.Cast<object>().SequenceEqual(originalList.Cast<object>());
            }

            return Equals(current, original);
        }
    }
}
