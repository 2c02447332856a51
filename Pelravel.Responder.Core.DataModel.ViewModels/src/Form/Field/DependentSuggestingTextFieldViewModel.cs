/*
 * Backs a single-value suggesting text field whose suggestions are limited to the field's filtered
 * codes. Each FilteredCodesChanged event queues GenerateCodes on the UI dispatcher, so the
 * suggestion list is rebuilt there. The subscription lasts from construction until Destroy, which
 * removes it and then runs the base teardown.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class DependentSuggestingTextFieldViewModel : BaseSuggestingTextFieldViewModel<IDependentSuggestingTextField>
{
    private readonly IDependentSuggestingTextField _primitiveField;

    public DependentSuggestingTextFieldViewModel(IDependentSuggestingTextField primitiveField,
        ILogger<DependentSuggestingTextFieldViewModel> logger, ICompositeNodeViewModel parentViewModel,
        IFormViewModelContext formViewModelContext) : base(primitiveField, logger, parentViewModel,
        formViewModelContext)
    {
        _primitiveField = primitiveField;
        _primitiveField.FilteredCodesChanged += DependentChoiceFieldOnFilteredCodesChanged;
    }

    protected override IEnumerable<Code> GetCodes(IDependentSuggestingTextField choiceField) =>
        choiceField.FilteredCodes;

    /// <summary>
    /// Sender and arguments are ignored, so any filter change triggers a full rebuild.
    /// </summary>
    private void DependentChoiceFieldOnFilteredCodesChanged(object? sender, EventArgs e)
    {
        Context.UiDispatchService.InvokeAsync(GenerateCodes);
    }

    public override void Destroy()
    {
        _primitiveField.FilteredCodesChanged -= DependentChoiceFieldOnFilteredCodesChanged;
        base.Destroy();
    }
}
