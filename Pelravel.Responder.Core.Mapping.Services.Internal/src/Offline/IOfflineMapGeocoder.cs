/*
 * Address search and verification on the locator of the loaded offline map package.
 */
using Pelravel.Responder.Core.LocationServices.Gis;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Offline;

public interface IOfflineMapGeocoder : IGisServiceAddressSearch, IGisServiceAddressVerification;
