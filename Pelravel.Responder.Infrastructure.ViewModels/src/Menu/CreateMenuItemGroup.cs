/*
 * View model for a group of create menu items, identified by its icon and label. Two instances
 * with the same icon and label are equal and share a hash code, so they can serve as the same
 * grouping key.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Menu
{
    public class CreateMenuItemGroup : ViewModelBase, IEquatable<CreateMenuItemGroup>
    {
        public CreateMenuItemGroup(string icon, string label)
        {
            Icon = icon;
            Label = label;
        }

        public string Icon { get; }

        public string Label { get; }

        public bool Equals(CreateMenuItemGroup other)
        {
            // No == operator is defined here, so this is a reference null check.
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return Icon == other.Icon && Label == other.Label;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Exact type check: an instance of a derived class never equals a base instance, even
            // when icon and label match.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((CreateMenuItemGroup)obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Icon, Label);
        }

        public override string ToString()
        {
            // Returns Label unchanged, which may be null.
            return Label;
        }
    }
}
