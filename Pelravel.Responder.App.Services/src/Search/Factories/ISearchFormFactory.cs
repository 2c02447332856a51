/*
 * Builds search input forms by name, either empty or pre-filled from entity data, and can
 * duplicate an existing form.
 */
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.App.Services.Search.Factories;

public interface ISearchFormFactory
{
    ISearchInputForm CreateSearchInputForm(string inputFormName);
    ISearchInputForm CreateSearchInputFormAndPopulate(string inputFormName, IEntityData entityData);
    ISearchInputForm DuplicateSearchInputForm(ISearchInputForm form);
}
