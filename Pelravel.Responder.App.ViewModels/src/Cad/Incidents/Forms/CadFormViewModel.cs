/*
 * Generic base for CAD form view models. It requires the form type to convert to the given DTO
 * type and forwards the logger and context unchanged to BaseSimpleFormViewModel. The form's fields
 * are its children.
 */
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms;

public abstract class CadFormViewModel<TCadForm, TDto> : BaseSimpleFormViewModel<TCadForm>
    where TCadForm : ICadForm<TDto>
{
    protected CadFormViewModel(
        ILogger<CadFormViewModel<TCadForm, TDto>> logger,
        IFormViewModelContext formViewModelContext)
        : base(logger, formViewModelContext)
    {
    }

    protected override IEnumerable<IField> GetFormFields(TCadForm form) => ((IRootNode<IField>)form).Children;
}
