/*
 * Maps a product search type one to one onto the master entity for records, locations, subjects or
 * folders.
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
            Core.Configuration.Models.Product.Search.SearchType.Records => MasterEntity.Record,
            Core.Configuration.Models.Product.Search.SearchType.Locations => MasterEntity.Location,
            Core.Configuration.Models.Product.Search.SearchType.Subjects => MasterEntity.Subject,
            Core.Configuration.Models.Product.Search.SearchType.Folders => MasterEntity.Folder,
            _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
        };
    }
}
