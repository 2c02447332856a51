using System;

namespace Pelravel.Responder.Cad.Services.Models.Unit
{
    public interface ICadUnitPeople
    {
        IObservable<DynamicData.IChangeSet<ICadUnitPerson, string>> Connect();
    }
}
