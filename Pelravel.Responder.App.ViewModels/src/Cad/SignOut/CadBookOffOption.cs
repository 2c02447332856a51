/*
 * Defines the fixed choices offered when ending a dispatch session: end it, end it but keep the
 * unit active, or keep the session going. All lists the three choices in that order.
 */
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using System.Collections.Generic;

namespace Pelravel.Responder.App.ViewModels.Cad.SignOut
{
    public class CadBookOffOption
    {
        /// <summary>
        /// The init accessors are private, so only the static instances below exist, and each of
        /// them sets Summary and Detail.
        /// </summary>
        public string Summary { get; private init; } = null!;
        public string Detail { get; private init; } = null!;
        public bool KeepUnitActive { get; private init; }

        public static readonly CadBookOffOption EndSession = new()
        {
            Summary = Resources.Cad_EndSession,
            Detail = Resources.Cad_EndSession_Detail,
            KeepUnitActive = false
        };

        public static readonly CadBookOffOption EndSessionKeepUnitActive = new()
        {
            Summary = Resources.Cad_EndSessionKeepUnit,
            Detail = Resources.Cad_EndSessionKeepUnit_Detail,
            KeepUnitActive = true
        };

        /// <summary>
        /// KeepUnitActive is left at its default of false.
        /// </summary>
        public static readonly CadBookOffOption NoBookOff = new()
        {
            Summary = Resources.Cad_NoEndSession,
            Detail = Resources.Cad_NoEndSession_Detail
        };

        public static readonly IReadOnlyList<CadBookOffOption> All = [EndSession, EndSessionKeepUnitActive, NoBookOff];
    }
}
