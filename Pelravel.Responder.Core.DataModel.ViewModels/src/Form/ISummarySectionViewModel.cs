/*
 * Defines a section summary made of a label, summary entries, error information and a settable
 * selection flag.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
    /// <summary>
    ///     An interface for summary sections.
    /// </summary>
    public interface ISummarySectionViewModel : IFormContentViewModel
    {
        string Label { get; }

        IEnumerable<ISummaryContentViewModel> Fields { get; }
        
        IBaseDataError ErrorInfo { get; }
        
        /// <summary>
        /// This is settable here, unlike the read-only selection flags on navigation roots.
        /// </summary>
        bool IsSelected { get; set; }
    }
}
