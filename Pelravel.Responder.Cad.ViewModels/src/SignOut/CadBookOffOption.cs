/*
 * Defines a fixed set of three book-off choices, each pairing localized summary and detail text
 * with a flag for whether the unit stays active. The private init setters allow values to be
 * assigned only inside this class, so other code selects one of these instances rather than
 * configuring its own.
 */
using System.Collections.Generic;
using Pelravel.Responder.Cad.ViewModels.Properties;

namespace Pelravel.Responder.Cad.ViewModels.SignOut;

public class CadBookOffOption
{
    public string? Summary {get; private init;}
    public string? Detail {get; private init;}
    public bool KeepUnitActive {get; private init;}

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
    /// KeepUnitActive is not set here, so it keeps its default of false, the same as EndSession.
    /// </summary>
    public static readonly CadBookOffOption NoBookOff = new()
    {
        Summary = Resources.Cad_NoEndSession,
        Detail = Resources.Cad_NoEndSession_Detail
    };
    
    /// <summary>
    /// Holds the three options in the order EndSession, EndSessionKeepUnitActive, NoBookOff, and
    /// anything enumerating All sees them in that order.
    /// </summary>
    public static readonly IReadOnlyList<CadBookOffOption> All = new[] {EndSession, EndSessionKeepUnitActive, NoBookOff};
}
