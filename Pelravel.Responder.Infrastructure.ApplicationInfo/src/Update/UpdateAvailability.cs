/*
 * Lists the possible outcomes of an update check, from not checked to error.
 */
namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Update {
    public enum UpdateAvailability {
        NotChecked,
        NotUpdatable,
        NoUpdates,
        OptionalUpdate,
        RequiredUpdate,
        Offline,
        FakeUpdate,
        Error,
    }
}
