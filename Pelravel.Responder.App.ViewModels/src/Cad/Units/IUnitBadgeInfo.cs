/*
 * Describes the read-only data a unit status badge draws from: identity, status, agency, map icon
 * and comment. The last-update time is nullable, so a badge may have none.
 */
using System;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;

namespace Pelravel.Responder.App.ViewModels.Cad.Units;

public interface IUnitBadgeInfo
{
    string CallSign { get; }
    StatusCategoryCode StatusCategoryCode { get; }
    string StatusAbbreviation { get; }
    string AgencyCode { get; }
    bool IsInUserAgencyOrUnknown { get; }
    bool IsPrimary { get; }
    IMapIconDefinition IconDefinition { get; }
    string StatusComment { get; }
    DateTimeOffset? LastUpdatedTime { get; }
}
