/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: a source of position
 * reports that is started and stopped, tracks its status, and raises its reports, headings and
 * errors as events. Subclasses hand their reports in through UpdateLocation.
 */
namespace Esri.ArcGISRuntime.Location;

public abstract class LocationDataSource
{
    public event EventHandler<Location>? LocationChanged;

#pragma warning disable CS0067 // No source here reports headings or errors.
    public event EventHandler<double>? HeadingChanged;

    public event EventHandler<Exception>? ErrorChanged;
#pragma warning restore CS0067

    public LocationDataSourceStatus Status { get; private set; } = LocationDataSourceStatus.Stopped;

    public async Task StartAsync()
    {
        Status = LocationDataSourceStatus.Starting;
        await OnStartAsync();
        Status = LocationDataSourceStatus.Started;
    }

    public async Task StopAsync()
    {
        Status = LocationDataSourceStatus.Stopping;
        await OnStopAsync();
        Status = LocationDataSourceStatus.Stopped;
    }

    protected abstract Task OnStartAsync();

    protected abstract Task OnStopAsync();

    protected void UpdateLocation(Location location) => LocationChanged?.Invoke(this, location);
}

public enum LocationDataSourceStatus
{
    Stopped,
    Starting,
    Started,
    Stopping
}
