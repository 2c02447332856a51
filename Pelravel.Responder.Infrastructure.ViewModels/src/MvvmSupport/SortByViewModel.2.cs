/*
 * One sort option with a label, a property to sort on and a direction, convertible to a
 * SortDescription. Its selected flag raises IsSelectedChanged, passing the option itself, only
 * when the flag changes to true.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport
{
    public class SortByViewModel : ViewModelBase
    {
        public event EventHandler<SortByViewModel> IsSelectedChanged;

        private bool _isSelected;

        public SortByViewModel(string groupName, string label, string propertyName, SortDirection direction)
        {
            GroupByName = groupName;
            Label = label;
            PropertyName = propertyName;
            Direction = direction;
        }

        public string Label { get; }
        public string PropertyName { get; }
        public SortDirection Direction { get; }
        /// <summary>
        /// Init-only, so an object initializer can replace the value the constructor set.
        /// </summary>
        public string GroupByName { get; init; }
        
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Deselecting raises PropertyChanged but not IsSelectedChanged.
                if (SetProperty(ref _isSelected, value) && value)
                {
                    IsSelectedChanged?.Invoke(this, this);
                }
            }
        }

        public SortDescription ToSortDescription()
        {
            return new SortDescription(PropertyName, Direction);
        }
    }
}
