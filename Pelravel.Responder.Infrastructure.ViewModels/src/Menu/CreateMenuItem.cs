/*
 * Base for entries in a create menu, plus the group type used to nest them. Each item builds its
 * own command at construction; the command calls the abstract Create and tags the log scope with
 * the item's label. Groups compare by value, so equal groups from different items can be merged.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Infrastructure.ViewModels.Menu;

public abstract class CreateMenuItem : MenuItemViewModel
{
    protected CreateMenuItem(ILogger<CreateMenuItem> logger, object label, int index, IUiContext uiContext) :
        base(logger, uiContext, label, index: index, isEnabled: true)
    {
        Command = CreateCommand(UserAction.CreateMenuItem, Create)
            .WithAdditionalScopes(s => s.AddProperty("createItem", label));
    }

    /// <summary>
    /// Exposes the base class's context publicly, which CreateDialogMenuItem relies on to reach the
    /// dialog service.
    /// </summary>
    public IUiContext UiContext => _uiContext;

    public abstract CreateMenuItemGroup Group { get; }

    public virtual CreateMenuItemStyle Style => CreateMenuItemStyle.Default;

    public abstract void Create();
}

/// <summary>
/// Used to create groups of create menu item types to allow nesting with the UI.
/// </summary>
/// <remarks>
/// Equality for this component is designed to be used by a helper that collapses all create menu items into a merged tree structure.
/// </remarks>
public class CreateMenuItemGroup : BaseViewModel, IEquatable<CreateMenuItemGroup>
{
    public CreateMenuItemGroup(string icon, string label, object additionalContent = null)
    {
        Icon = icon;
        Label = label;
        AdditionalContent = additionalContent;
    }

    public string Icon { get; }

    public string Label { get; }

    public object AdditionalContent { get; }

    public bool Equals(CreateMenuItemGroup other)
    {
        if (other is null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // Value equality compares icon and label as strings and AdditionalContent through
        // object.Equals, so two nulls match. For example, two groups with the same icon, the same
        // label and no extra content are equal.
        return Icon == other.Icon && Label == other.Label && Equals(AdditionalContent, other.AdditionalContent);
    }

    public override bool Equals(object obj)
    {
        if (obj is null)
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        // Requires the exact runtime type, so a derived group never equals a base group through
        // this overload.
        if (obj.GetType() != this.GetType())
        {
            return false;
        }

        return Equals((CreateMenuItemGroup)obj);
    }

    public override int GetHashCode()
    {
        // Hashes the same fields that Equals compares, so equal groups land in the same bucket.
        return AdditionalContent is null
            ? HashCode.Combine(Icon, Label)
            : HashCode.Combine(Icon, Label, AdditionalContent.GetHashCode());
    }

    public override string ToString()
    {
        return Label;
    }
}
