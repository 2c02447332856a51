/*
 * Shows a single-choice list whose options come from the field's filtered codes, not its full code
 * table, and rebuilds them whenever the field reports that its filter changed. The constructor
 * subscribes to FilteredCodesChanged and Destroy unsubscribes, so Destroy must be called to stop
 * further rebuilds.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class DependentChoiceFieldViewModel : BaseChoiceFieldViewModel<IDependentChoiceField>
{
    private readonly IDependentChoiceField _dependentChoiceField;

    public DependentChoiceFieldViewModel(IDependentChoiceField dependentChoiceField,
        ILogger<DependentChoiceFieldViewModel> logger, ICompositeNodeViewModel parentViewModel,
        IFormViewModelContext formViewModelContext) : base(dependentChoiceField, logger, parentViewModel,
        formViewModelContext)
    {
        _dependentChoiceField = dependentChoiceField;
        _dependentChoiceField.FilteredCodesChanged += DependentChoiceFieldOnFilteredCodesChanged;
    }

    protected override IEnumerable<Code> GetCodes(IDependentChoiceField choiceField) => choiceField.FilteredCodes;

    private void DependentChoiceFieldOnFilteredCodesChanged(object? sender, EventArgs e)
    {
        // Queues the rebuild on the UI dispatcher, so the option list is only rebuilt there,
        // whichever thread raised the event; the returned task is not awaited.
        Context.UiDispatchService.InvokeAsync(GenerateCodes);
    }

    public override void Destroy()
    {
        _dependentChoiceField.FilteredCodesChanged -= DependentChoiceFieldOnFilteredCodesChanged;
        base.Destroy();
    }
}
