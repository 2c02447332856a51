/*
 * Maps a product search type one to one onto the master entity for people, vehicles, organizations
 * or property.
 */
using System;
using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.App.ViewModels.Search.Extensions;

public static class SearchExtensions
{
    public static MasterEntity ToMasterEntity(this Core.Configuration.Models.Product.Search.SearchType type)
    {
        // Unlike GetMasterEntity, an unmapped value throws ArgumentOutOfRangeException, so callers
        // may pass only these four types.
        return type switch
        {
            Core.Configuration.Models.Product.Search.SearchType.Person => MasterEntity.Person,
            Core.Configuration.Models.Product.Search.SearchType.Vehicle => MasterEntity.Vehicle,
            Core.Configuration.Models.Product.Search.SearchType.Organization => MasterEntity.Organization,
            Core.Configuration.Models.Product.Search.SearchType.Property => MasterEntity.Property,
            _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
        };
    }
}
