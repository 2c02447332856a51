/*
 * Binds a date field holding an optional DateOnly through the text-bound primitive base and adds
 * nothing beyond the constructor, so the field may hold no date.
 */
using System;
using System.Formats.Asn1;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class DateFieldViewModel : BasePrimitiveTextBoundFieldViewModel<DateOnly?, IDateField>
{
    public DateFieldViewModel(IDateField dateField, ILogger<DateFieldViewModel> logger,
        ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext) : base(dateField, logger,
        parentViewModel, formViewModelContext)
    {
    }
}
