/*
 * Wraps one code-table entry as a selectable list item with cached primary, secondary and group
 * labels. The labels come from delegates called at construction and again by SetStrings, so a
 * caller refreshes them after display settings change. Selection changes raise IsSelectedChanged
 * with the item itself. Equality follows the code's Id, so items for the same code compare equal.
 */
using System;

using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data
{
    public class CodeViewModel : BaseViewModel, IFilterable
    {
        private readonly Func<string> _primaryDisplay;
        private readonly Func<string> _secondaryDisplay;
        private readonly Func<string> _category;
        private string _group;
        private string _primaryLabel;
        private string _secondaryLabel;
        private bool? _isSelected;

        public CodeViewModel(Code code, Func<string> primaryDisplay, Func<string> secondaryDisplay, Func<string> category)
        {
            _primaryDisplay = primaryDisplay;
            _secondaryDisplay = secondaryDisplay;
            _category = category;
            Code = code;

            SetStrings();
        }

        public Code Code { get; }
        public event EventHandler<CodeViewModel> IsSelectedChanged;

        public string Group
        {
            get => _group;
            set => SetProperty(ref _group, value);
        }

        public string PrimaryLabel
        {
            get => _primaryLabel;
            set => SetProperty(ref _primaryLabel, value);
        }

        public string SecondaryLabel
        {
            get => _secondaryLabel;
            set => SetProperty(ref _secondaryLabel, value);
        }

        /// <summary>
        /// IsSelectedChanged fires only when the value actually changes, and it carries this item
        /// as the argument.
        /// </summary>
        public bool? IsSelected
        {
            get => _isSelected;
            set
            {
                if (SetProperty(ref _isSelected, value))
                {
                    IsSelectedChanged?.Invoke(this, this);
                }
            }
        }

        public bool IsValid => Code.IsValid();

        /// <summary>
        /// Raises PropertyChanged for IsSelected but not IsSelectedChanged, so bindings update
        /// while listeners to that event are left out. It can set true or false but never null.
        /// </summary>
        public void SetIsSelectedWithoutRaiseToModel(bool value)
        {
            SetProperty(ref _isSelected, value, nameof(IsSelected));
        }

        public void SetStrings()
        {
            Group = _category();
            PrimaryLabel = _primaryDisplay();
            SecondaryLabel = _secondaryDisplay();
        }

        public override string ToString() => PrimaryLabel;

        /// <summary>
        /// Null or empty text matches every item. Otherwise a case-insensitive substring of any
        /// label matches, for example "fir" matches the label "Fire".
        /// </summary>
        public bool ContainsText(string filterText)
        {
            return string.IsNullOrEmpty(filterText)
                || IsFilterMatch(filterText, PrimaryLabel)
                || IsFilterMatch(filterText, SecondaryLabel)
                || IsFilterMatch(filterText, Group);
        }

        public bool IsSimpleCode()
        {
            return string.IsNullOrWhiteSpace(Group) && string.IsNullOrWhiteSpace(SecondaryLabel);
        }

        /// <summary>
        /// Null or whitespace-only labels never match.
        /// </summary>
        private bool IsFilterMatch(string filterText, string propertyValue)
        {
            return !string.IsNullOrWhiteSpace(propertyValue) && propertyValue.Contains(filterText, StringComparison.InvariantCultureIgnoreCase);
        }

        protected bool Equals(CodeViewModel other)
        {
            return Equals(Code.Id, other.Code.Id);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type is compared, so an instance of a subclass never equals a plain
            // CodeViewModel with the same Id.
            if (obj.GetType() != GetType()) return false;
            return Equals((CodeViewModel)obj);
        }

        public override int GetHashCode()
        {
            return Code != null ? Code.GetHashCode() : 0;
        }
    }
}
