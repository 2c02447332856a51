/*
 * A selection toggle that carries a map icon as its value; like every toggle, it starts selected
 * unless told otherwise.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.Filter;

public class SubFilterMapIconToggle(
    ILogger<SubFilterMapIconToggle> logger,
    IUiContext uiContext,
    string label,
    IMapIconDefinition value,
    bool isSelected = true
) : SubFilterToggle<IMapIconDefinition>(logger, uiContext, label, value, isSelected);
