/*
 * Holds the display state shared by incident involvements: the roles text, grouped detail fields,
 * summary cell text, and a set of menu commands gated by the incident's permissions. Derived
 * classes should call UpdateRoles before UpdateDetailFields, because the roles group copies
 * RolesCommaSeparated when it is built. UpdateSummaryFields comes last when its text is read back
 * through CreateSummaryFromDetailField. A permissions state change raises a change notification
 * for Commands so bound views re-read which menus apply. The pending update transaction is fetched
 * on first use and feeds IsLocalModifiedOrUpdating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Transaction;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Involvements;

/// <summary>
/// Base view model for displaying details of a person, unit or asset involved in an incident
/// </summary>
public abstract class CadInvolvementBaseViewModel : BaseLoggingViewModel, IDestructible
{
    /// <summary>
    /// Icon keys that derived classes pass when building their edit, delete and search menu items.
    /// </summary>
    protected const string EditIcon = "IconEdit";
    protected const string DeleteIcon = "IconTrash";
    protected const string SearchIcon = "IconSearch";
    
    /// <summary>
    /// Starts as an empty list so DetailFields and CreateSummaryFromDetailField work before the
    /// first UpdateDetailFields call.
    /// </summary>
    private List<DisplayFieldCollection> _detailFields = [];
    private string? _summaryText;
    private string? _summarySecondaryText;
    private string? _roles;
    private string? _rolesCommaSeparated;
    /// <summary>
    /// Menu items are built on the first enumeration of Commands that reaches them and are reused
    /// after that, so each is created at most once.
    /// </summary>
    private EditIncidentMenuItem? _editMenuItem;
    private EditIncidentMenuItem? _deleteMenuItem;
    private MenuItemViewModel? _searchMenuItem;
    private bool _isLocalModified;
    /// <summary>
    /// Stays null until UpdateTransaction is first read, which then caches the result of
    /// GetUpdateTransaction.
    /// </summary>
    private IPendingTransaction? _updateTransaction;
    
    protected CadInvolvementBaseViewModel(ILogger<CadInvolvementBaseViewModel> logger, IUiContext uiContext,
        ICadIncidentPermissionsViewModel permissions) : base(logger, uiContext)
    {
        // Incident comes from the permissions object, so both properties always refer to the same
        // incident.
        Incident = permissions.Incident;
        Permissions = permissions;
        
        
        // Destroy removes this handler. Without that, the permissions object keeps a reference to
        // this view model.
        Permissions.StateChanged += PermissionsOnStateChanged;
    }


    /// <summary>
    /// Title to display in the detail dialog for this involvement
    /// </summary>
    public abstract  string DetailTitle { get; }

    /// <summary>
    /// Display roles in one line
    /// </summary>
    public virtual string? AdditionalDetails => !string.IsNullOrEmpty(Roles) ? Roles : Properties.Resources.Cad_NoRole;

    /// <summary>
    /// Roles separated by a pipe
    /// </summary>
    public string? Roles
    {
        get => _roles;
        private set => SetProperty(ref _roles, value);
    }

    /// <summary>
    /// Roles separated by a comma
    /// </summary>
    public string? RolesCommaSeparated
    {
        get => _rolesCommaSeparated;
        private set => SetProperty(ref _rolesCommaSeparated, value);
    }

    /// <summary>
    /// Collection of display fields to present in a detail dialog
    /// </summary>
    public List<DisplayFieldCollection> DetailFields
    {
        get => _detailFields;
        private set => SetProperty(ref _detailFields, value);
    }

    /// <summary>
    /// Text for in the list view table cell
    /// </summary>
    public string? SummaryText
    {
        get => _summaryText;
        private set => SetProperty(ref _summaryText, value);
    }

    /// <summary>
    /// Optional secondary text to display in cell
    /// </summary>
    public string? SummarySecondaryText
    {
        get => _summarySecondaryText;
        private set => SetProperty(ref _summarySecondaryText, value);
    }
    
    /// <summary>
    /// Permissions for the current incident, used to disable commands in the list view
    /// </summary>
    public ICadIncidentPermissionsViewModel Permissions { get; }
    
    /// <summary>
    /// Incident that this involvement was added to
    /// </summary>
    public ICadIncident Incident { get; }

    /// <summary>
    /// Optional menu commands that should be shown in the detail view
    /// </summary>
    public IEnumerable<MenuItemViewModel> Commands
    {
        get
        {
            // The iterator runs again on every enumeration, so CanEdit and CanSearch are checked
            // at that moment. Edit and delete are shown or hidden together, and search is
            // independent of them.
            if (Permissions.CanEdit)
            {
                yield return _editMenuItem ?? (_editMenuItem = CreateEditMenuItem());
                yield return _deleteMenuItem ?? (_deleteMenuItem = CreateDeleteMenuItem());
            }
            if (Permissions.CanSearch)
            {
                yield return _searchMenuItem ?? (_searchMenuItem = CreateSearchMenuItem());
            }
        }
    }

    /// <summary>
    /// Indicates whether there is no confirmation from the server that this has been saved
    /// </summary>
    public bool IsLocalModified
    {
        get => _isLocalModified;
        protected set
        {
            // The dependent IsLocalModifiedOrUpdating notification is raised only when SetProperty
            // reports that the value changed.
            if(SetProperty(ref _isLocalModified, value))
                RaisePropertyChanged(nameof(IsLocalModifiedOrUpdating));
        }
    }
    
    /// <summary>
    /// Checks both IsLocalModified and UpdateTransaction.IsInProgress
    /// </summary>
    public bool IsLocalModifiedOrUpdating => IsLocalModified || UpdateTransaction.IsInProgress;

    /// <summary>
    /// The update transaction used to update this involvement
    /// </summary>
    protected IPendingTransaction UpdateTransaction => _updateTransaction ??= GetUpdateTransaction();
    
    /// <summary>
    /// Get the specific pending transaction used to track these changes
    /// </summary>
    /// <returns>A pending transaction specific to the involvement type</returns>
    protected abstract IPendingTransaction GetUpdateTransaction();

    /// <summary>
    /// Create a menu for editing this view model
    /// </summary>
    /// <returns>Editing menu</returns>
    protected abstract EditIncidentMenuItem CreateEditMenuItem();

    /// <summary>
    /// Create a menu for deleting this view model
    /// </summary>
    /// <returns>Deleting menu</returns>
    protected abstract EditIncidentMenuItem CreateDeleteMenuItem();
    
    /// <summary>
    /// Create a menu for searching this view model
    /// </summary>
    /// <returns></returns>
    protected abstract MenuItemViewModel CreateSearchMenuItem();

    /// <summary>
    /// Updates roles and rolesCommaSeparated
    /// </summary>
    /// <param name="roles">roles</param>
    protected void UpdateRoles(IEnumerable<Code?>? roles)
    {
        // The list is built once so that both joins below work from the same sequence.
        var rolesList = roles.ToNonNullList();
        // For role codes displaying "Witness" and "Victim", Roles becomes "Witness | Victim" and
        // RolesCommaSeparated becomes "Witness, Victim".
        Roles = JoinCodeValues(rolesList, " | ");
        RolesCommaSeparated = JoinCodeValues(rolesList, ", ");
    }
    
    private string JoinCodeValues(IList<Code> codes, string separator)
    {
        // Codes with a null or empty DisplayValue are skipped, so no empty segments appear. For
        // example, "A", "" and "B" give "A | B", and a list with no usable values gives an empty
        // string.
        return string.Join(separator, codes.ToNonNull().Where(x => !string.IsNullOrEmpty(x?.DisplayValue))
            .Select(x => x.DisplayValue));
    }

    /// <summary>
    /// Set DetailFields property including the role field
    /// </summary>
    /// <param name="fields"></param>
    protected void UpdateDetailFields(params DisplayFieldCollection[] fields)
    {
        // This group takes RolesCommaSeparated as it is at call time. If UpdateRoles has not run
        // first, the group shows the previous roles.
        var rolesFieldCollection = new DisplayFieldCollection([
            new DisplayFieldViewModel(Properties.Resources.Cad_Roles, RolesCommaSeparated, false)], false);
        var updatedFields = fields.ToList();
        // The roles group is always placed first, ahead of every group the caller passes.
        updatedFields.Insert(0, rolesFieldCollection);
        // A new list is assigned on every call, so callers must pass all their groups each time
        // rather than a single changed one.
        DetailFields = updatedFields;
    }

    /// <summary>
    /// Set field values for summary list
    /// </summary>
    /// <param name="summaryText">Primary string</param>
    /// <param name="secondarySummaryText">Optional secondary string</param>
    protected void UpdateSummaryFields(string? summaryText, string? secondarySummaryText = null)
    {
        SummaryText = summaryText;
        SummarySecondaryText = secondarySummaryText;
    }

    /// <summary>
    /// Convenience method for looking up a display field value by its label
    /// </summary>
    /// <param name="label">Display label</param>
    /// <returns>Value of the first non-blank display field matching this label or null if not found</returns>
    protected string? CreateSummaryFromDetailField(string label)
    {
        // All groups are flattened in order, and the first field with this label and a
        // non-whitespace value wins. An Age field holding "42" returns "42", and no match returns
        // null. Because it reads DetailFields, call it after UpdateDetailFields.
        return DetailFields.SelectMany(x => x.Fields)
            .Where(x => x.Label == label && !string.IsNullOrWhiteSpace(x.Value)).Select(x => x.Value)
            .FirstOrDefault();
    }

    private void PermissionsOnStateChanged(object? sender, EventArgs e)
    {
        // Commands is computed from the permissions on each enumeration, so this notification
        // makes bound views enumerate it again.
        RaisePropertyChanged(nameof(Commands));
    }

    public virtual void Destroy()
    {
        Permissions.StateChanged -= PermissionsOnStateChanged;
        // Enumerating Commands here yields the items that the current permissions allow, building
        // any that do not exist yet, and destroys each one.
        Commands.ForEach(x => x.Destroy());
    }
}
