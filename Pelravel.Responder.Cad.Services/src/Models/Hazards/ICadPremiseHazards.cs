/*
 * Set of hazards with an ETag and a HasHazards flag, raising StateChanged when its state changes.
 */
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Cad.Services.Models.Hazards;

public interface ICadPremiseHazards
{
    event EventHandler? StateChanged;

    string? Etag { get; }

    bool HasHazards { get; }
    ICollection<ICadPremiseHazard> Hazards { get; }
}
