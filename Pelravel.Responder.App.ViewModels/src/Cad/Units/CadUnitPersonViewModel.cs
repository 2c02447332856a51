/*
 * Keeps one map graphic in step with a unit person model. Initialize subscribes to the model's
 * ContentsChanged and LocationUpdated events and applies the label, location and icon at once.
 * Later changes are queued through the UI dispatcher, and Destroy detaches both handlers.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Cad.Units;

public class CadUnitPersonViewModel : MapGraphicItemViewModel<ICadUnitPerson>
{
    public CadUnitPersonViewModel(ILogger<CadUnitPersonViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
    {
    }

    public override void Initialize(IMapContext context, IMapGraphic graphic, ICadUnitPerson person)
    {
        base.Initialize(context, graphic, person);

        // Subscribing before the first Update means any change raised from here on triggers
        // another refresh, so none is lost between the initial read and the subscription.
        Model.ContentsChanged += PersonOnContentsChanged;
        Model.LocationUpdated += PersonOnLocationUpdated;

        Update(Model);
        UpdateLocation(Model);
    }

    public override string Id => Model.Id;

    private void PersonOnContentsChanged(object? sender, EventArgs e)
    {
        // The refresh is queued on the dispatcher rather than run in the context that raised the
        // event, so property changes reach the UI from the dispatcher.
        _uiContext.DispatchService.InvokeAsync(() => Update(Model));
    }

    private void PersonOnLocationUpdated(object? sender, EventArgs e)
    {
        _uiContext.DispatchService.InvokeAsync(() => UpdateLocation(Model));
    }

    private void Update(ICadUnitPerson person)
    {
        var name = TextUtil.ConcatenateWithSeparator(" ", person.FirstName, person.LastName);
        // No space goes before the bracket, so first name "Ann", last name "Lee" and call sign
        // "A12" give "Ann Lee(A12)".
        Label = name + "(" + person.UnitCallSign + ")";
        UpdateLocation(person);
    }

    private void UpdateLocation(ICadUnitPerson person)
    {
        Location = person.Location;
        // The icon is rebuilt along with the location, so a location event also refreshes the
        // icon.
        IconDefinition = person.Icon.ToMapIconDefinition();
    }

    public override void Destroy()
    {
        base.Destroy();

        // Detaching here stops the model from calling back into a destroyed view model.
        Model.ContentsChanged -= PersonOnContentsChanged;
        Model.LocationUpdated -= PersonOnLocationUpdated;
    }
}
