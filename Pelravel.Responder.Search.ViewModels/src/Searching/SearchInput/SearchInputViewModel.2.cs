/*
 * Contracts for search input. ISearchInputViewModel exposes the selected form, which may be null,
 * and takes a search context. Each ISearchInputFormViewModel has a search type, a label and tab
 * visibility. It also takes a context and is filled from an earlier form or from entity data.
 */
using System.ComponentModel;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Searching.Entity;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchInput;

public interface ISearchInputFormViewModel : IViewModel, INotifyPropertyChanged, IDestructible
{
    string Name { get; }

    bool HasValidFormSpec { get; }

    SearchType SearchType { get; }

    string Label { get; }

    void DuplicateAndOpenExistingForm(ISearchInputForm oldForm);

    void CreateFormAndPopulate(IEntityData entityData);

    void SetContext(SearchContext context);

    bool IsTabVisible { get; }
}

public interface ISearchInputViewModel : IDestructible
{
    ISearchInputFormViewModel? SelectedForm { get; }

    void SetContext(SearchContext context);
}
