/*
 * The wizard step that shows the results of one past search, which CAD opens by this type.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchHistory;

public interface ISearchResultsDialog : IWizardItemViewModel
{
}
