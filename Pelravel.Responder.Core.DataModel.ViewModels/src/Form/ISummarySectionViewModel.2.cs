/*
 * Summary section with a label, summary content entries and error information. IsSelected is
 * settable, so callers can change the selection.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
    public interface ISummarySectionViewModel : IFormContentViewModel
    {
        string Label { get; }
        IEnumerable<ISummaryContentViewModel> Fields { get; }
        IBaseDataError ErrorInfo { get; }
        bool IsSelected { get; set; }
    }

}
