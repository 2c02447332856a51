/*
 * Backs a text box that suggests several codes, taking its suggestions from the field's filtered
 * codes instead of the full list. A FilteredCodesChanged subscription made in the constructor
 * queues GenerateCodes on the UI dispatcher, so suggestions follow the dependent filter; Destroy
 * removes that subscription before the base teardown.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class DependentMultiselectSuggestingTextFieldViewModel : BaseMultiselectSuggestingTextFieldViewModel<IDependentMultiselectSuggestingTextField>
{
    /// <summary>
    /// Kept so Destroy can detach from the same instance the constructor subscribed to.
    /// </summary>
    private readonly IDependentMultiselectSuggestingTextField _primitiveField;

    public DependentMultiselectSuggestingTextFieldViewModel(IDependentMultiselectSuggestingTextField primitiveField,
        ILogger<DependentMultiselectSuggestingTextFieldViewModel> logger, ICompositeNodeViewModel parentViewModel,
        IFormViewModelContext formViewModelContext) : base(primitiveField, logger, parentViewModel,
        formViewModelContext)
    {
        _primitiveField = primitiveField;
        _primitiveField.FilteredCodesChanged += DependentChoiceFieldOnFilteredCodesChanged;
    }

    protected override IEnumerable<Code> GetCodes(IDependentMultiselectSuggestingTextField codeField) =>
        codeField.FilteredCodes;

    private void DependentChoiceFieldOnFilteredCodesChanged(object? sender, EventArgs e)
    {
        // Fire-and-forget: the handler returns before the list is rebuilt.
        Context.UiDispatchService.InvokeAsync(GenerateCodes);
    }

    public override void Destroy()
    {
        _primitiveField.FilteredCodesChanged -= DependentChoiceFieldOnFilteredCodesChanged;
        base.Destroy();
    }
}
