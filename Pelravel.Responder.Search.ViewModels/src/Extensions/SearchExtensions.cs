/*
 * Maps each of the four search categories to its matching master entity kind, so code that starts
 * from a search type can reach the entity model for it.
 */
using System;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.Search.ViewModels.Extensions;

public static class SearchExtensions
{
    public static MasterEntity ToMasterEntity(this SearchType type)
    {
        switch (type)
        {
            case SearchType.Person:
                return MasterEntity.MasterPerson;
            case SearchType.Vehicle:
                return MasterEntity.MasterVehicle;
            case SearchType.Organization:
                return MasterEntity.MasterOrganization;
            case SearchType.Property:
                return MasterEntity.MasterProperty;
            default:
                // Any other value, such as an undefined cast integer, throws instead of falling
                // back to a default entity.
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }
}
