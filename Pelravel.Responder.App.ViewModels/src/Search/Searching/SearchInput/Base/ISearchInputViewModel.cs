/*
 * Search input host whose selected form may be null when none is chosen; it is set up through
 * SetContext with search info.
 */
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput.Base;

public interface ISearchInputViewModel : IDestructible
{
    ISearchInputFormWizardViewModel? SelectedForm { get; }

    void SetContext(SearchInfo info);
}
