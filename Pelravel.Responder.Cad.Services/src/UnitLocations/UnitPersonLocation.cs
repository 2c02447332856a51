namespace Pelravel.Responder.Cad.Services.UnitLocations;


/// <summary>
///   Represents a person to be displayed in a list display, UI, etc.
/// </summary>
/// <remarks>
///   This interface is meant to be a read-only model for the Data Model in order to prevent
///   consumers from altering it.
/// </remarks>
public class UnitPersonLocation: IUnitPersonLocation
{
  public UnitPersonLocation(string id, string? firstName, string? lastName, string unitCallSign, ILocationInfo locationInfo)
  {
    Id = id;
    FirstName = firstName;
    LastName = lastName;
    UnitCallSign = unitCallSign;
    LocationInfo = locationInfo;
  }
  

  /// <inheritdoc />
  public string? FirstName { get; }


  /// <inheritdoc />
  public string? LastName { get; }


  /// <inheritdoc />
  /// <summary>
  ///   The unit call sign of the unit assigned to the encompassing <c>CadUnitLocation</c>.
  /// </summary>
  public string UnitCallSign { get; }

  /// <inheritdoc />
  public string Id { get; }

  /// <inheritdoc />
  public ILocationInfo LocationInfo { get; }
}
