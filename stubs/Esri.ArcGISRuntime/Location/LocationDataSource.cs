/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: a source of position
 * reports that is started and stopped, and raises its reports, headings and errors as events.
 */
namespace Esri.ArcGISRuntime.Location;

public abstract class LocationDataSource
{
#pragma warning disable CS0067 // The stand-in decodes nothing, so it raises none of these.
    public event EventHandler<Location>? LocationChanged;

    public event EventHandler<double>? HeadingChanged;

    public event EventHandler<Exception>? ErrorChanged;
#pragma warning restore CS0067

    public Task StartAsync() => OnStartAsync();

    public Task StopAsync() => OnStopAsync();

    protected abstract Task OnStartAsync();

    protected abstract Task OnStopAsync();
}
