/*
 * Holds one person on a unit: fixed identity fields plus a location and icon that can change and
 * are guarded by a private lock. Location updates go through UpdateLocationUnsafe, which must run
 * under the lock except during construction. UpdateLocation raises LocationUpdated only after
 * releasing the lock, and only when the setters report a change. FireContentsChanged also hands
 * LocationUpdated to the update context so it is raised after a batch update.
 */
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.UnitLocations;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;

public class CadUnitPerson : CadEntityBase, ICadUnitPerson
{
    /// <summary>
    /// Guards _location and _icon. These two must be read and written together under this lock.
    /// </summary>
    private readonly object _lock;

    private GeoCoordinate?    _location;
    private IIconDefinition _icon;

    public CadUnitPerson(IUnitPersonLocation unitPersonLocation)
    {
        _lock = new object();
        
        Id           = unitPersonLocation.Id;
        FirstName    = unitPersonLocation.FirstName;
        LastName     = unitPersonLocation.LastName;
        UnitCallSign = unitPersonLocation.UnitCallSign;
        
        // Called without the lock because no other thread can see the object until the constructor
        // returns.
        UpdateLocationUnsafe(unitPersonLocation.LocationInfo);
    }

    //------------------------------------------------------------
    #region Event Declarations
    //------------------------------------------------------------

    public event EventHandler LocationUpdated;

    #endregion
    //------------------------------------------------------------
    #region Properties
    //------------------------------------------------------------

    public string Id { get; }

    public string FirstName { get; }

    public string LastName { get; }

    public string UnitCallSign { get; }

    public GeoCoordinate? Location
    {
        get
        {
            lock (_lock)
            {
                return _location;
            }
        }
    }

    public IIconDefinition Icon
    {
        get
        {
            lock (_lock)
            {
                // A null icon, for example after a null location info, falls back to the default
                // person icon.
                return _icon ?? CadUnitExtensions.DefaultPersonIcon;
            }
        }
    }

    #endregion
    //------------------------------------------------------------
    #region Methods
    //------------------------------------------------------------

    public void UpdateLocation(ILocationInfo location)
    {
        bool updated;
        
        lock (_lock)
        {
            // The result of the two setters is captured inside the lock, but the event is raised
            // outside it, so handlers never run while the lock is held.
            updated = UpdateLocationUnsafe(location);
        }
        
        if (updated)
        {
            LocationUpdated?.Invoke(this, EventArgs.Empty);
        }
    }
    
    private bool UpdateLocationUnsafe(ILocationInfo location)
    {
        // A null location clears both the coordinate and the icon. AggregateValueUpdates combines
        // the two setter results into the single flag that UpdateLocation uses to decide whether
        // to raise the event.
        return AggregateValueUpdates(() => SetValueUnsafe(ref _location, location?.Location),
                                     () => SetValueUnsafe(ref _icon, location?.IconDefinition));
    }

    protected override void FireContentsChanged(ICadUpdateContext updateContext)
    {
        base.FireContentsChanged(updateContext);
        
        // Passes LocationUpdated to the update context, which raises it after the update rather
        // than inline.
        updateContext.FireEventPostUpdate(LocationUpdated, this);
    }

    #endregion
}
