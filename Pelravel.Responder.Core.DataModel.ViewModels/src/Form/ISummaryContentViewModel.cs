/*
 * Content shown in a summary section (a search result card, for example).
 */
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form;

public interface ISummaryContentViewModel : IFormContentViewModel
{
}
