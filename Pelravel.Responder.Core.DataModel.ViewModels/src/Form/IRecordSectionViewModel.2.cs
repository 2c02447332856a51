/*
 * Record section that is also a field collection, a field and a navigation root, with a title and
 * subtitle.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
    public interface IRecordSectionViewModel : ISectionViewModel, IFieldCollectionViewModel, IBaseFieldViewModel, IFormNavigationRoot
    {
        string Title { get; }
        string Subtitle { get; }
    }
}
