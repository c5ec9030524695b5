using System;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    /// <summary>
    /// One tickable row of a multi-select list: what it stands for (an Id, a Name such as an enum
    /// name, or a numeric Value), the text shown, and whether it is active and ticked.
    /// </summary>
    public class SelectedItemViewModel : ViewModel
    {
        private bool _isSelected;

        public SelectedItemViewModel(ForeignKeyItem item)
            : this(item.Description, item.Id, item.IsActive)
        {
        }

        public SelectedItemViewModel(LookupDTO lookup)
            : this(lookup.Description, lookup.Id, lookup.IsActive)
        {
            Name = lookup.Name.HasValue ? lookup.Name.Value.ToString() : null;
        }

        /// <summary>
        /// The lookup entry shown under another text.
        /// </summary>
        public SelectedItemViewModel(LookupDTO lookup, string description)
            : this(lookup)
        {
            Description = description;
        }

        public SelectedItemViewModel(string description, Guid id, bool isActive)
        {
            Description = description;
            Id = id;
            IsActive = isActive;
        }

        public SelectedItemViewModel(string description, string name, bool isActive)
        {
            Description = description;
            Name = name;
            IsActive = isActive;
        }

        public SelectedItemViewModel(string description, long value, bool isActive)
        {
            Description = description;
            Value = value;
            IsActive = isActive;
        }

        public Guid Id { get; private set; }

        public string Name { get; private set; }

        public long Value { get; private set; }

        public string Description { get; private set; }

        public bool IsActive { get; private set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(() => IsSelected);
                }
            }
        }
    }
}
