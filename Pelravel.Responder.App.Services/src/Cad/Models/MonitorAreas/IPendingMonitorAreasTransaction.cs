/*
 * The pending change of the current session's monitor areas: its value holds the areas that the
 * change asks for.
 */
using Pelravel.Responder.App.Services.Cad.Models.Transaction;

namespace Pelravel.Responder.App.Services.Cad.Models.MonitorAreas;

public interface IPendingMonitorAreasValue : IBasePendingTransactionValue<ICollection<string>>;

public interface IPendingMonitorAreasTransaction : IPendingTransaction<IPendingMonitorAreasValue>;
