/*
 * Editable form view model that carries its id and category. Its sections sit in an
 * ObservableList, so changes to them can be observed.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.Util.Collections;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
    public interface IEditableFormViewModel : ICompositeNodeViewModel, IFormContentViewModel
    {
        string FormId { get; }
        FormCategory Category { get; }
        
        ObservableList<ISectionViewModel> Sections { get; }
    }
}
