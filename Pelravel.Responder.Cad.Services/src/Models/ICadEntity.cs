/*
 * Base CAD model that raises ContentsChanged when its contents change.
 */
using System;

namespace Pelravel.Responder.Cad.Services.Models;

public interface ICadEntity
{
    public event EventHandler? ContentsChanged;
}
