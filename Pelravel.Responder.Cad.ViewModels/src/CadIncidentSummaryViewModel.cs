/*
 * Overview tab for one incident: it wraps the incident's details view model and subscribes itself
 * to it, and Destroy unsubscribes again. It always reports a populated state, shows no count, has
 * no selectable items and forces the wide layout.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;

namespace Pelravel.Responder.Cad.ViewModels;

/// <summary>
/// The cad incident summary view model
/// </summary>
public class CadIncidentSummaryViewModel : CadIncidentItemsBaseChild, IParameterizedViewModel<ICadIncident, CadIncidentDetailsViewModel>
{
    private CadIncidentDetailsViewModel _details;

    /// <summary>
    /// Initializes a new instance of the <see cref="CadIncidentSummaryViewModel"/> class.
    /// </summary>
    /// <param name="logger">The logger</param>
    /// <param name="context">The ui context</param>
    public CadIncidentSummaryViewModel(ILogger<CadIncidentSummaryViewModel> logger, IUiContext context) 
        : base(logger, context, Resources.Cad_Overview)
    {
    }

    /// <summary>
    /// Gets or sets the details.
    /// </summary>
    public CadIncidentDetailsViewModel Details
    {
        get => _details;
        private set => SetProperty(ref _details, value);
    }

    /// <summary>
    /// Initializes the specified incident.
    /// </summary>
    /// <param name="incident">The incident.</param>
    /// <param name="details">The details.</param>
    public void Initialize(ICadIncident incident, CadIncidentDetailsViewModel details)
    {
        // The base is initialized with the incident before the details are attached.
        base.Initialize(incident);
        Details = details;
        // Pairs with UnSubscribe in Destroy; Details must not be null here.
        Details.Subscribe(this);
    }

    /// <inheritdoc />
    public override string NoContentText => Resources.Cad_OverviewNoContent;

    /// <inheritdoc />
    public override string Icon => "IconCards";
        
    /// <inheritdoc />
    public override bool HasCount => false;
    
    /// <inheritdoc />
    public override ViewModelBase? SelectedItem { get; set; }

    /// <inheritdoc />
    protected override void UpdateState()
    {
        // Always populated, whatever the incident holds, because the overview has no list of its
        // own to be empty.
        State = ChildState.Populated;
    }
    
    /// <inheritdoc />
    public override DisplayType? ForcedDisplayType => DisplayType.Wide;

    /// <inheritdoc />
    public override void SelectDefault()
    {
        // do nothing.
    }

    /// <inheritdoc />
    public override void SelectItemById(string id)
    {
        // do nothing.
    }

    /// <summary>
    /// Destroys this instance.
    /// </summary>
    public override void Destroy()
    {
        // Details is checked for null because Destroy can run without Initialize having set it.
        base.Destroy();
        Details?.UnSubscribe(this);
    }
}
