/*
 * Keeps a keyed, observable cache of the people on one unit, synced from location updates. Each
 * call to Update rebuilds membership inside a single cache edit: people missing from the input are
 * removed, new ones are wrapped in CadUnitPerson, and people already present only get their
 * location refreshed in place. Subscribers watch the cache through Connect, which exposes the
 * entries as ICadUnitPerson.
 */
using DynamicData;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.UnitLocations;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;

public class CadUnitPeople : BaseUnitSubModel, ICadUnitPeople
{
    /// <summary>
    /// Keyed by CadUnitPerson.Id, so one Id maps to exactly one cached person object.
    /// </summary>
    private readonly SourceCache<CadUnitPerson, string> _cache;

    public CadUnitPeople(ICadUnitInternal unit) : base(unit)
    {
        _cache = new SourceCache<CadUnitPerson, string>(x => x.Id);
    }

    //------------------------------------------------------------
    #region Methods
    //------------------------------------------------------------

    public void Update(IReadOnlyCollection<IUnitPersonLocation> people)
    {
        // All removals and additions happen in one Edit, so subscribers get them as a single
        // change set.
        _cache.Edit(s =>
        {
            // ToDictionary throws on duplicate Ids. A null input becomes an empty lookup, so every
            // cached person is removed.
            var peopleLookup = people?.ToDictionary(x => x.Id, x => x) ?? new Dictionary<string, IUnitPersonLocation>();

            // The keys are copied with ToList before the loop because removing entries while
            // enumerating the live key set would fail.
            foreach (var key in s.Keys.ToList().Where(key => !peopleLookup.ContainsKey(key)))
            {
                s.Remove(key);
            }

            foreach (var person in peopleLookup.Values)
            {
                var existing = s.Lookup(person.Id);

                if (!existing.HasValue)
                {
                    var create = new CadUnitPerson(person);

                    s.AddOrUpdate(create);
                }
                else
                {
                    // An existing person keeps its object identity. Only its location changes, so
                    // the cache emits no update for it, and the person raises its own
                    // LocationUpdated event if the location changed.
                    existing.Value.UpdateLocation(person.LocationInfo);
                }
            }
        });
    }

    public System.IObservable<IChangeSet<ICadUnitPerson, string>> Connect()
    {
        // Exposes the cache as the interface type so callers cannot reach the concrete class.
        return _cache.Connect().Cast<CadUnitPerson, string, ICadUnitPerson>(x => x);
    }

    #endregion
}
