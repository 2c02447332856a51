/*
 * Joins the editable, composite-node, content and form view model roles into one contract for an
 * expanded form. It adds the records form model and the issue-resolution panel.
 */
using Pelravel.Responder.App.Services.Records.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Records.Forms;

public interface IFormExpandedViewModel
    : IEditableFormViewModel,
        ICompositeNodeViewModel,
        IFormContentViewModel,
        IViewModel,
        IDestructible,
        IFormViewModel
{
    IForm FormModel { get; }

    /// <summary>
    /// Redeclared with new so that this interface exposes a settable, nullable section. A caller
    /// holding a base interface reaches that interface's member instead.
    /// </summary>
    new ISectionViewModel? SelectedSection { get; set; }

    IFormMagicModeViewModel MagicModeViewModel { get; }
}
