#nullable enable
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.DataModel.Services.Base.Extensions;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Product.CadEntities;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Cad.Services.Internal.Models.MasterEntityConverter;

/// <summary>
/// Utility service used to save EntityData property values to json based on CadEntitySpec properties.
/// </summary>
public class CadMasterEntitySaver
{
    private readonly IJsonPathUtils _jsonPathUtils;
    private readonly Dictionary<string, string> _jsonPaths;
    private readonly Newtonsoft.Json.Linq.JToken _root;

    /// <summary>
    /// Intializes a new instance of the <see cref="CadMasterEntitySaver"/> class.
    /// </summary>
    /// <param name="jsonPathUtils">Json path utilities.</param>
    /// <param name="spec">The <see cref="CadEntitySpec"/> used to resolve json paths.</param>
    /// <param name="root">The json data.</param>
    public CadMasterEntitySaver(IJsonPathUtils jsonPathUtils, CadEntitySpec? spec, Newtonsoft.Json.Linq.JToken root)
    {
        _jsonPathUtils = jsonPathUtils;
        _jsonPaths = spec?.Properties.ToNonNull().ToDictionary(p => p.Name, p => p.EntityBinding.JsonPath) ?? [];
        _root = root;
    }

    #region Save Overloads

    /// <summary>
    /// Saves a string value for the specified property.
    /// </summary>
    /// <param name="name">The name of the property to save.</param>
    /// <param name="value">The string value to save.</param>
    public void Save(string name, string? value)
    {
        if (TryGetJsonPath(name, out var path))
        {
            _jsonPathUtils.SaveString(_root, path!, value);
        }
    }

    /// <summary>
    /// Saves a <see cref="DateOnly"/> value for the specified property.
    /// </summary>
    /// <param name="name">The name of the property to save.</param>
    /// <param name="date">The <see cref="DateOnly"/> value to save.</param>
    public void Save(string name, DateOnly? date)
    {
        if (TryGetJsonPath(name, out var path))
        {
            _jsonPathUtils.SaveDate(_root, path!, date);
        }
    }

    /// <summary>
    /// Saves a <see cref="YearMonth"/> value for the specified property.
    /// </summary>
    /// <param name="name">The name of the property to save.</param>
    /// <param name="yearMonth">The <see cref="YearMonth"/> value to save.</param>
    public void Save(string name, YearMonth? yearMonth)
    {
        if (TryGetJsonPath(name, out var path))
        {
            _jsonPathUtils.SaveYearMonth(_root, path!, yearMonth);
        }
    }

    /// <summary>
    /// Saves a <see cref="Code"/> value for the specified property.
    /// </summary>
    /// <param name="name">The name of the property to save.</param>
    /// <param name="value">The <see cref="Code"/> value to save.</param>
    public void Save(string name, Code? value)
    {
        if (TryGetJsonPath(name, out var path))
        {
            _jsonPathUtils.SaveCode(_root, path!, value);
        }
    }

    private bool TryGetJsonPath(string name, out string? jsonPath)
    {
        return _jsonPaths.TryGetValue(name, out jsonPath);
    }

    #endregion Save Overloads
}
