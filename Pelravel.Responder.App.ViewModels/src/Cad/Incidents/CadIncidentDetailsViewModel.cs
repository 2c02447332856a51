/*
 * Holds the sub-panels of one incident and builds them only while someone is viewing it.
 * Subscribers are counted by identity: the first Subscribe runs InitializeAll, and removing the
 * last one runs DestroyAll, which unsubscribes from the incident and discards every child. Some
 * children are built at once, while others sit behind Lazy wrappers and are only created when
 * their property is first read. Initialize swaps the incident and tears down the old children, and
 * Destroy is final but refused while any subscriber remains.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Incidents;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

using Microsoft.Extensions.Logging;

using Pelravel.Responder.App.Services.Cad.Logging;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.AdditionalDetails;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Comments;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Dispositions;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Hazards;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Involvements;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.PreviousIncidents;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Queries;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.ReportNumber;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Reports;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Units;

using CadIncidentAddressViewModel = Pelravel.Responder.App.ViewModels.Cad.Incidents.Address.CadIncidentAddressViewModel;

public class CadIncidentDetailsViewModel :
		BaseLoggingViewModel,
		ICadIncidentDetailsViewModel,
		IParameterizedViewModel<ICadIncident, INavigationContext>
{
	public CadIncidentDetailsViewModel(
		ILogger<CadIncidentDetailsViewModel> logger,
		IUiContext uiContext,
		IFeatureService featureService )
				: base(logger, uiContext)
	{
		this._featureService = featureService;
		this._subscribers = [];
	}

	/// <summary>
	/// Raised by NavigateDetailsTab; the flyout handles it by opening the expanded view.
	/// </summary>
	public event EventHandler<CadIncidentNavigationActions>? IncidentNavigationRequested;

	public INavigationContext? NavigationContext { get; private set; }

	public ICadReportNumbersViewModel? ReportNumbers
	{
		get => this._reportNumbers;
		private set => this.SetProperty( ref this._reportNumbers, value );
	}

	public ICadIncidentPermissionsViewModel? Permissions
	{
		get => this._permissions;
		private set => this.SetProperty( ref this._permissions, value );
	}

	public CadIncidentCommentsViewModel? Comments
	{
		get => this._comments;
		private set => this.SetProperty( ref this._comments, value );
	}

	public CadHazardsViewModel? Hazards
	{
		get => this._hazards;
		private set => this.SetProperty( ref this._hazards, value );
	}

	public CadIncidentAssignedUnitsViewModel? AssignedUnits
	{
		get => this._assignedUnits;
		private set => this.SetProperty( ref this._assignedUnits, value );
	}

	public CadInvolvementsPeopleViewModel? InvolvementsPeople
	{
		get => this._involvementsPeople;
		private set => this.SetProperty( ref this._involvementsPeople, value );
	}

	public CadInvolvementsVehiclesViewModel? InvolvementsVehicles
	{
		get => this._involvementsVehicles;
		private set => this.SetProperty( ref this._involvementsVehicles, value );
	}

	public CadIncidentAddressViewModel? Address
	{
		get => this._address;
		private set => this.SetProperty( ref this._address, value );
	}

	public CadEditingProgressViewModel? EditingProgressViewModel
	{
		get => this._editingProgressViewModel;
		private set => this.SetProperty( ref this._editingProgressViewModel, value );
	}

	/// <summary>
	/// Each of these reads Lazy.Value, so the first read creates that child; they return null while
	/// the wrapper field is null, before InitializeAll or after DestroyAll.
	/// </summary>
	public CadPreviousIncidentsViewModel? PreviousIncidents => this._previousIncidents?.Value;
	public CadIncidentReportsViewModel? Reports => this._reports?.Value;
	public CadIncidentQueriesViewModel? Queries => this._queries?.Value;
	public CadIncidentAdditionalDetailsViewModel? AdditionalDetails => this._additionalDetails?.Value;
	public CadIncidentUnitsViewModel? IncidentUnits => this._incidentUnits?.Value;
	public CadIncidentHistoricUnitsViewModel? HistoricUnits => this._historicUnits?.Value;
	public CadIncidentDispositionsViewModel? Dispositions => this._dispositions?.Value;
	public bool IsClosed => this.Incident?.IsClosed ?? false;

	/// <summary>
	/// Created once and cached; the scope lambda reads Incident, so it tracks the current incident.
	/// </summary>
	public LoggingActionCommand<CadIncidentNavigationActions> NavigateDetailsTabCommand => this._navigateDetailsTabCommand
					?? (this._navigateDetailsTabCommand = this.CreateCommand<CadIncidentNavigationActions>(
							UserAction.TabNavigated,
							this.NavigateDetailsTab)
							.WithAdditionalScopes(s => s.Incident(this.Incident)));

	public ICommand NavigateDetailsCommand => this._navigateDetailsCommand
					?? (this._navigateDetailsCommand = this.CreateCommand(
							UserAction.ButtonClicked,
							this.NavigateDetails)
							.WithAdditionalScopes(s => s.Incident(this.Incident)));

	public ICommand CopyLastCommentCommand => this._copyLastCommentCommand
			?? (this._copyLastCommentCommand = this.CreateCommand(
					UserAction.DataCopied,
					this.CopyLastComment));

	/// <summary>
	/// NavigationContext is always replaced, but children are kept when the incident is equal. For
	/// example, Initialize(A) then Initialize(A) destroys nothing, while Initialize(B) runs
	/// DestroyAll against A first and only then stores B. This method never calls InitializeAll;
	/// children are built only through Subscribe.
	/// </summary>
	public void Initialize( ICadIncident incident, INavigationContext navigationContext )
	{
		this.NavigationContext = navigationContext;
		if (!Equals( this.Incident, incident ) )
		{
			this.DestroyAll();
			this.Incident = incident;
		}
	}

	private void CopyLastComment()
	{
		// Does nothing when there is no last comment, so the clipboard keeps its old content.
		if (this.Comments.LastComment != null)
		{
			this._uiContext.ClipboardManager.SetText(this.Comments.LastComment.Comment, true);
		}
	}

	/// <summary>
	/// Subscribes this object to the incident, with ?. covering a null Incident, then builds the
	/// children. Permissions must come first, because most children below receive it as their
	/// parameter. The Lazy factories read Permissions when their value is first requested, not
	/// here.
	/// </summary>
	[SuppressMessage( "Code Smell", "S3776:Cognitive Complexity of methods should not be too high" )]
	protected virtual void InitializeAll()
	{
		( (ICadSubscribable?) this.Incident )?.Subscribe( subscriber: this );
		this.Permissions = this.CreateIncidentChild<ICadIncidentPermissionsViewModel>(this.Incident);
		this.EditingProgressViewModel = this.CreateIncidentChild<CadEditingProgressViewModel>(this.Incident);
		// The first three children take the incident itself; the overloads below pick the factory
		// parameter type from the argument's static type.
		this.Address=this.CreateIncidentChild<CadIncidentAddressViewModel>(this.Incident);
        this.ReportNumbers = this.CreateIncidentChild<ICadReportNumbersViewModel>(this.Permissions);
        this.Comments = this.CreateIncidentChild<CadIncidentCommentsViewModel>( this.Permissions );
        // Hazards, Reports and AdditionalDetails receive this view model rather than the
        // permissions.
        this.Hazards = this.CreateIncidentChild<CadHazardsViewModel>( this );
        this.AssignedUnits = this.CreateIncidentChild<CadIncidentAssignedUnitsViewModel>(this.Permissions);
        this.InvolvementsPeople = this.CreateIncidentChild<CadInvolvementsPeopleViewModel>( this.Permissions );
        this.InvolvementsVehicles = this.CreateIncidentChild<CadInvolvementsVehiclesViewModel>(this.Permissions);
        // InitialiseLazy skips a field whose wrapper already exists, so a repeated call keeps any
        // child already created.
        this.InitialiseLazy( ref this._previousIncidents, () =>
				this.CreateIncidentChild<CadPreviousIncidentsViewModel>( this.Permissions ), nameof(this.PreviousIncidents) );
        this.InitialiseLazy( ref this._reports, () =>
				this.CreateIncidentChild<CadIncidentReportsViewModel>( this ), nameof(this.Reports) );
        this.InitialiseLazy( ref this._queries, () =>
				this.CreateIncidentChild<CadIncidentQueriesViewModel>( this.Permissions ), nameof(this.Queries) );
        this.InitialiseLazy( ref this._additionalDetails, () =>
				this.CreateIncidentChild<CadIncidentAdditionalDetailsViewModel>( this ), nameof(this.AdditionalDetails) );
        this.InitialiseLazy( ref this._incidentUnits, () =>
				this.CreateIncidentChild<CadIncidentUnitsViewModel>( this.Permissions ), nameof(this.IncidentUnits) );
        this.InitialiseLazy( ref this._historicUnits, () =>
				this.CreateIncidentChild<CadIncidentHistoricUnitsViewModel>( this.Permissions ), nameof(this.HistoricUnits) );
        this.InitialiseLazy( ref this._dispositions, () =>
				this.CreateIncidentChild<CadIncidentDispositionsViewModel>( this.Permissions ), nameof(this.Dispositions) );

    }

	/// <summary>
	/// Unsubscribes from the current incident before anything else; Initialize relies on this
	/// running while Incident still holds the old value. Each child is destroyed and its field
	/// cleared, and change notifications let bindings see the null.
	/// </summary>
	private void DestroyAll()
	{
		( (ICadSubscribable?) this.Incident )?.Unsubscribe( subscriber: this );
		this.DestroyIncidentChild( ref this._permissions, nameof(this.Permissions) );
		this.DestroyIncidentChild( ref this._editingProgressViewModel, nameof(this.EditingProgressViewModel) );
		this.DestroyIncidentChild( ref this._hazards, nameof(this.Hazards) );
        this.DestroyIncidentChild(ref this._assignedUnits, nameof(this.AssignedUnits));
        this.DestroyIncidentChild(ref this._involvementsPeople, nameof(this.InvolvementsPeople));
        this.DestroyIncidentChild(ref this._involvementsVehicles, nameof(this.InvolvementsVehicles));
        this.DestroyIncidentChild(ref this._address, nameof(this.Address));
        this.DestroyIncidentChild(ref this._comments, nameof(this.Comments));
    this.DestroyIncidentChild(ref this._reportNumbers, nameof(this.ReportNumbers));
        // Lazy children are destroyed only if they were ever created, so an unopened tab is never
        // built just to be torn down.
        this.DestroyLazy(ref this._previousIncidents, nameof(this.PreviousIncidents));
        this.DestroyLazy(ref this._queries, nameof(this.Queries));
        this.DestroyLazy(ref this._reports, nameof(this.Reports));
        this.DestroyLazy(ref this._additionalDetails, nameof(this.AdditionalDetails));
        this.DestroyLazy(ref this._incidentUnits, nameof(this.IncidentUnits));
        this.DestroyLazy(ref this._historicUnits, nameof(this.HistoricUnits));
        this.DestroyLazy(ref this._dispositions, nameof(this.Dispositions));
    }

	/// <summary>
	/// Does nothing for a null field; otherwise destroys the child, clears the field, and raises a
	/// change notification only when a property name is given.
	/// </summary>
	private void DestroyIncidentChild<T>( ref T? storage, string? propertyName = null )
			where T : IDestructible
	{
		if (storage is null)
		{
			return;
		}
		storage.Destroy();
		storage = default;
		if (!string.IsNullOrEmpty( propertyName ))
		{
			this.RaisePropertyChanged( propertyName );
		}
	}

	/// <summary>
	/// Clearing the wrapper to null lets InitialiseLazy create a fresh one on the next
	/// InitializeAll instead of returning the old, destroyed value.
	/// </summary>
	private void DestroyLazy<T>( ref Lazy<T>? storage, string? propertyName = null )
			where T : IDestructible
	{
		if (storage is null)
		{
			return;
		}
		if (storage.IsValueCreated)
		{
			storage.Value?.Destroy();
		}
		storage = null;
		if (!string.IsNullOrEmpty( propertyName ))
		{
			this.RaisePropertyChanged( propertyName );
		}
	}

	/// <summary>
	/// Creates the wrapper but not its value, then notifies so a bound view reads the property
	/// again.
	/// </summary>
	private void InitialiseLazy<T>( ref Lazy<T>? storage, Func<T> value, string? propertyName = null )
	{
		if ( storage != null )
		{
			return;
		}

		storage = new Lazy<T>( value );
		this.RaisePropertyChanged( propertyName );
	}

	/// <summary>
	/// The three overloads differ only in the parameter type passed to the factory: Incident
	/// selects this one, Permissions the next, and this view model the last.
	/// </summary>
	private T CreateIncidentChild<T>( ICadIncident incident )
			where T : IParameterizedViewModel<ICadIncident>
	{
		return this._uiContext.ParameterizedViewModelFactory.CreateViewModel<T, ICadIncident>( incident );
	}

	private T CreateIncidentChild<T>( ICadIncidentPermissionsViewModel permissions )
			where T : IParameterizedViewModel<ICadIncidentPermissionsViewModel>
	{
		return this._uiContext.ParameterizedViewModelFactory.CreateViewModel<T, ICadIncidentPermissionsViewModel>( permissions );
	}

	private T CreateIncidentChild<T>( ICadIncidentDetailsViewModel details )
			where T : IParameterizedViewModel<ICadIncidentDetailsViewModel>
	{
		return this._uiContext.ParameterizedViewModelFactory.CreateViewModel<T, ICadIncidentDetailsViewModel>( details );
	}

	/// <summary>
	/// With no handler attached, the tab request is dropped.
	/// </summary>
	private void NavigateDetailsTab( CadIncidentNavigationActions navigationAction )
	{
		this.IncidentNavigationRequested?.Invoke( this, navigationAction);
	}

	/// <summary>
	/// Always asks for the summary view of the current incident, whatever the tab.
	/// </summary>
	public void NavigateDetails()
	{
		this._uiContext.NavigationService.NavigateIncidentExpandedViewAsync( this.Incident, null, CadIncidentNavigationActions.ShowSummary );
	}

	/// <summary>
	/// For example, flyout A subscribes, so the count becomes 1 and InitializeAll runs; B
	/// subscribes, making 2, and nothing is built; A again is ignored as a duplicate. After Destroy
	/// every call is ignored.
	/// </summary>
	public void Subscribe( object subscriber )
	{
		if (this._isDestroyed || this._subscribers.Contains( subscriber ))
		{
			return;
		}
		this._subscribers.Add( subscriber );
		if (this._subscribers.Count == 1)
		{
			this.InitializeAll();
		}
	}

	/// <summary>
	/// An unknown subscriber is a no-op; only the step from one subscriber to zero runs DestroyAll,
	/// so going from 2 to 1 keeps every child.
	/// </summary>
	public void UnSubscribe( object subscriber )
	{
		if (!this._subscribers.Remove( subscriber ) || this._subscribers.Count != 0)
		{
			return;
		}
		this.DestroyAll();
	}

	/// <summary>
	/// Refused while any subscriber remains and runs only once; the flag also blocks any later
	/// Subscribe.
	/// </summary>
	public void Destroy()
	{
		if (this._isDestroyed || this._subscribers.Count != 0 )
		{
			return;
		}
		this._isDestroyed = true;
		this._subscribers.Clear();
		this.DestroyAll();
	}

	/// <summary>
	/// Null until the first Initialize, which is why the casts and Equals above must cope with
	/// null.
	/// </summary>
	protected ICadIncident Incident;

	private readonly IFeatureService _featureService;

	private LoggingActionCommand<CadIncidentNavigationActions>? _navigateDetailsTabCommand;

	private ActionCommandBase? _navigateDetailsCommand;

	/// <summary>
	/// Compared by Contains and Remove, so identity or Equals decides duplicates; its count drives
	/// building and teardown.
	/// </summary>
	private readonly List<object> _subscribers;

	private bool _isDestroyed;

	private ICommand? _copyLastCommentCommand;

	private ICadIncidentPermissionsViewModel? _permissions;
	private CadEditingProgressViewModel? _editingProgressViewModel;
    private CadIncidentAddressViewModel? _address;
    private CadInvolvementsVehiclesViewModel? _involvementsVehicles;
	private CadInvolvementsPeopleViewModel? _involvementsPeople;
    private CadIncidentAssignedUnitsViewModel? _assignedUnits;
    private CadHazardsViewModel? _hazards;
	private CadIncidentCommentsViewModel? _comments;
	private ICadReportNumbersViewModel? _reportNumbers;
	/// <summary>
	/// A null wrapper means not set up; a wrapper whose value is not created means set up but not
	/// yet read.
	/// </summary>
	private Lazy<CadIncidentReportsViewModel>? _reports;
	private Lazy<CadIncidentQueriesViewModel>? _queries;
    private Lazy<CadPreviousIncidentsViewModel> ?_previousIncidents;
    private Lazy<CadIncidentAdditionalDetailsViewModel>? _additionalDetails;
    private Lazy<CadIncidentUnitsViewModel>? _incidentUnits;
    private Lazy<CadIncidentHistoricUnitsViewModel>? _historicUnits;
    private Lazy<CadIncidentDispositionsViewModel>? _dispositions;
}
