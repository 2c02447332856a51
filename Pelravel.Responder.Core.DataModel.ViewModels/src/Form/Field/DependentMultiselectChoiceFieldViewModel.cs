/*
 * Shows a multiselect choice list limited to the field's filtered codes and rebuilds it on the UI
 * dispatcher each time FilteredCodesChanged fires. It subscribes through the base's Field property
 * at construction and unsubscribes in Destroy before the base teardown, so a destroyed view model
 * gets no further refreshes.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class DependentMultiselectChoiceFieldViewModel : BaseMultiSelectChoiceFieldViewModel<IDependentMultiselectChoiceField>
{
    public DependentMultiselectChoiceFieldViewModel(IDependentMultiselectChoiceField multiChoiceField,
        ILogger<DependentMultiselectChoiceFieldViewModel> logger, ICompositeNodeViewModel parentViewModel,
        IFormViewModelContext formViewModelContext) : base(multiChoiceField, logger, parentViewModel,
        formViewModelContext)
    {
        Field.FilteredCodesChanged += MultiChoiceFieldOnFilteredCodesChanged;
    }
    protected override IEnumerable<Code> GetCodes(IDependentMultiselectChoiceField choiceField) => choiceField.FilteredCodes;

    private void MultiChoiceFieldOnFilteredCodesChanged(object? sender, EventArgs e)
    {
        Context.UiDispatchService.InvokeAsync(GenerateCodes);
    }

    public override void Destroy()
    {
        // Detaching first means no new refresh is queued once teardown begins.
        Field.FilteredCodesChanged -= MultiChoiceFieldOnFilteredCodesChanged;
        base.Destroy();
    }
}
