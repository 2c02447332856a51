/*
 * Exposes the people on a unit as a DynamicData change stream keyed by string.
 */
using System;

namespace Pelravel.Responder.App.Services.Cad.Models.Unit
{
    public interface ICadUnitPeople
    {
        IObservable<DynamicData.IChangeSet<ICadUnitPerson, string>> Connect();
    }
}
