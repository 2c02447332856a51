/*
 * Declares how search input forms are made by name, either empty or filled from entity data, and
 * how an existing form is duplicated.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services.Factories;

public interface ISearchFormFactory
{
    ISearchInputForm CreateSearchInputForm(string inputFormName);
    ISearchInputForm CreateSearchInputFormAndPopulate(string inputFormName, IEntityData entityData);
    ISearchInputForm DuplicateSearchInputForm(ISearchInputForm form);
}
