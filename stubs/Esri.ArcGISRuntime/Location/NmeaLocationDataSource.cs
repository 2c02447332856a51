/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: a location data source
 * over a stream of NMEA sentences. Starting opens the stream through the creator and stopping hands
 * it to the close callback; this stand-in decodes no sentences, so it reports no locations.
 */
using System.IO;

namespace Esri.ArcGISRuntime.Location;

public class NmeaLocationDataSource : LocationDataSource
{
    private readonly Func<NmeaLocationDataSource, Task<Stream>> _streamCreator;
    private readonly Func<NmeaLocationDataSource, Task>? _streamCloser;
    private Stream? _stream;

    private NmeaLocationDataSource(Func<NmeaLocationDataSource, Task<Stream>> streamCreator,
        Func<NmeaLocationDataSource, Task>? streamCloser)
    {
        _streamCreator = streamCreator;
        _streamCloser = streamCloser;
    }

    public static NmeaLocationDataSource FromStreamCreator(Func<NmeaLocationDataSource, Task<Stream>> streamCreator,
        Func<NmeaLocationDataSource, Task>? streamCloser = null)
    {
        return new NmeaLocationDataSource(streamCreator, streamCloser);
    }

    protected override async Task OnStartAsync()
    {
        _stream = await _streamCreator(this);
    }

    protected override async Task OnStopAsync()
    {
        if (_stream != null && _streamCloser != null)
        {
            await _streamCloser(this);
        }

        _stream = null;
    }
}
