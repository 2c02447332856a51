/*
 * Search input form contract. SetInfo gives it the search context, CreateFormAndPopulate starts a
 * new form filled from entity data, and DuplicateAndOpenExistingForm opens a copy of an earlier
 * form. HasValidFormSpec and IsTabVisible tell the host whether the form can be used and shown.
 */
using System.ComponentModel;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput.Base;

/// <summary>
/// Base wizard for a single SearchInputForm. Used to setup and create search
/// </summary>
public interface ISearchInputFormViewModel
    : IViewModel,
        INotifyPropertyChanged,
        IDestructible
{
    string Name { get; }
    string Label { get; }

    bool HasValidFormSpec { get; }

    SearchType SearchType { get; }

    bool IsTabVisible { get; }

    void DuplicateAndOpenExistingForm(ISearchInputForm oldForm);

    void CreateFormAndPopulate(IEntityData entityData);

    void SetInfo(SearchInfo info);
}
