/*
 * Wraps a search input form as a wizard tab. The tab is itself a search input form, and it also
 * exposes the inner form along with submit and clear commands.
 */
using System.ComponentModel;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput.Base;

/// <summary>
/// Tabbed tab for each search form assigned to a single product. Contains the search form wizard.
/// </summary>
public interface ISearchInputFormWizardViewModel
    : ISearchInputFormViewModel, IViewModel, INotifyPropertyChanged, IDestructible
{
    ISearchInputFormViewModel SearchInputForm { get; }
    ICommand SubmitCommand { get; }
    ICommand ClearCommand { get; }
}
