/*
 * Writes named entity fields into a JSON object at paths taken from a CAD entity spec. Each typed
 * Save overload hands its value to the matching JSON path utility, but only when the name has a
 * mapped path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Product.CadEntities;
using Pelravel.Responder.Core.Configuration.Models.Product.CadEntities.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Infrastructure.Util.Date;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.MasterEntityConverter;

public class CadMasterEntitySaver
{
    private readonly IJsonPathUtils _jsonPathUtils;
    private readonly Dictionary<string, string> _jsonPaths;
    private readonly JToken _root;

    public CadMasterEntitySaver(IJsonPathUtils jsonPathUtils, CadEntitySpec? spec, JToken root)
    {
        _jsonPathUtils = jsonPathUtils;
        // After ToNonNull, each property's name keys its binding's JSON path. A null spec or
        // property list gives an empty map, and two properties with the same name make
        // ToDictionary throw an ArgumentException.
        _jsonPaths = 
            spec?.Properties?.ToNonNull()
                .ToDictionary(p => p.Name, p => p.EntityBinding.JsonPath) 
            ?? new Dictionary<string, string>();
        _root = root;
    }

    public void Save(string name, string? value)
    {
        // Example: Save("vin", ...) writes only if the spec has a property named vin; otherwise
        // the value is dropped with no error.
        if (TryGetJsonPath(name, out var jsonPath))
        {
            _jsonPathUtils.SaveString(_root, jsonPath, value);
        }
    }

    public void Save(string name, DateOnly? date)
    {
        if (TryGetJsonPath(name, out var jsonPath))
        {
            _jsonPathUtils.SaveDate(_root, jsonPath, date);
        }
    }

    public void Save(string name, YearMonth? yearMonth)
    {
        if (TryGetJsonPath(name, out var jsonPath))
        {
            _jsonPathUtils.SaveYearMonth(_root, jsonPath, yearMonth);
        }
    }

    public void Save(string name, Code? value)
    {
        if (TryGetJsonPath(name, out var jsonPath))
        {
            _jsonPathUtils.SaveCode(_root, jsonPath, value);
        }
    }

    private bool TryGetJsonPath(string name, out string? jsonPath) => _jsonPaths.TryGetValue(name, out jsonPath);
}
