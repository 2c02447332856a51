/*
 * Reads and writes coded values at a JSON path inside a Newtonsoft token tree, using
 * IJsonPathUtils to find or store the token. A code is stored either as a plain string, when a
 * code binding is given on save, or as a SavedCode object; the loaders accept both forms. Public
 * load methods fetch the token with LoadJToken, then branch on its kind to string or object
 * handling, which resolves it against a CodeTable. The fallback variants wrap unmatched values in
 * InvalidCode so they survive a round trip, and the save methods write an InvalidCode back as its
 * raw value.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Codes;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Extensions;

public static class JsonPathUtilsExtensions
{
    /// <summary>
    /// Returns null when nothing is found at the path, when the token is neither a string nor an
    /// object, or when the table has no match.
    /// </summary>
    public static Code? LoadCode(
        this IJsonPathUtils jsonPathUtils,
        JToken root,
        string path,
        CodeTable codeTable,
        string? codeBinding = null)
    {
        return LoadCode(jsonPathUtils, root, path, codeTable, false, codeBinding);
    }

    /// <summary>
    /// Unmatched strings come back as an InvalidCode holding the string, and unmatched objects as
    /// an InvalidCode holding their Description.
    /// </summary>
    public static Code? LoadCodeWithInvalidCodeFallback(
        this IJsonPathUtils jsonPathUtils,
        JToken root,
        string path,
        CodeTable codeTable,
        string? codeBinding = null)
    {
        return LoadCode(jsonPathUtils, root, path, codeTable, true, codeBinding);
    }

    private static Code? LoadCode(
        this IJsonPathUtils jsonPathUtils,
        JToken root,
        string path,
        CodeTable codeTable,
        bool useInvalidCodeFallback,
        string? codeBinding = null)
    {
        var token = jsonPathUtils.LoadJToken(root, path);
        return LoadCodeFromToken(token, codeTable, useInvalidCodeFallback, codeBinding);
    }

    private static Code? LoadCodeFromToken(
        JToken token,
        CodeTable codeTable,
        bool useInvalidCodeFallback,
        string? codeBinding)
    {
        // Only string JValues and JObjects are treated as codes; numbers, arrays, JSON nulls and a
        // null token all reach the discard arm and give null.
        return token switch
        {
            JValue { Type: JTokenType.String } @string => LoadCodeFromString(@string.Value<string>()!, codeTable, useInvalidCodeFallback, codeBinding),
            JObject jobject => LoadCodeFromObject(jobject, codeTable, useInvalidCodeFallback),
            _ => null
        };
    }

    private static Code? LoadCodeFromString(string savedString, CodeTable codeTable, bool useInvalidCodeFallback, string? codeBinding)
    {
        // With a binding, the lookup is keyed on it, which matches SaveCode writing
        // code.GetCodeProperty(codeBinding) as the string.
        var code = codeBinding == null
            ? codeTable.GetCodeWithLoadingFallbacks(savedString)
            : codeTable.GetCodeWithLoadingFallbacks(codeBinding, savedString);

        if (useInvalidCodeFallback && code == null)
        {
            code = new InvalidCode(savedString);
        }

        return code;
    }

    private static Code? LoadCodeFromObject(JObject savedObject, CodeTable codeTable, bool useInvalidCodeFallback)
    {
        var savedCode = SavedCode.FromJson(savedObject);
        var code = savedCode.GetMatchingCode(codeTable);
        // An unmatched object with no Description still gives null with the fallback, so it is
        // dropped rather than kept as an invalid code with no text.
        if (useInvalidCodeFallback && code == null && savedCode.Description != null)
        {
            code = new InvalidCode(savedCode.Description);
        }

        return code;
    }

    /// <summary>
    /// Get the unrepresentable version of the code.
    /// </summary>
    public static string? LoadUnrepresentableCode(
        this IJsonPathUtils jsonPathUtils,
        JToken root,
        string path)
    {
        var token = jsonPathUtils.LoadJToken(root, path);
        // A stored string is returned as is, without any table lookup.
        return token switch
        {
            JValue { Type: JTokenType.String } @string => @string.Value<string>()!,
            JObject jobject => LoadUnrepresentableCodeFromObject(jobject),
            _ => null
        };
    }

    private static string? LoadUnrepresentableCodeFromObject(JObject savedObject)
    {
        var savedCode = SavedCode.FromJson(savedObject);
        // The first non-null of Description, Code1 and Id wins; for example, an object holding
        // only Id and Code1 yields Code1.
        return savedCode.Description ?? savedCode.Code1 ?? savedCode.Id;
    }

    /// <summary>
    /// Load codes, including invalid ones.
    /// </summary>
    public static List<Code>? LoadCodesWithInvalidCodeFallback(
        this IJsonPathUtils jsonPathUtils,
        JToken root,
        string path,
        CodeTable codeTable,
        string? codeBinding = null)
    {
        var token = jsonPathUtils.LoadJToken(root, path);
        switch (token)
        {
            case JArray array:
                // Items that load as null are removed, so an array of three with one unmatched,
                // description-less object gives two codes; an empty array gives an empty list, not
                // null.
                return array.Children().Select(t => LoadCodeFromToken(t, codeTable, true, codeBinding)).Where(c => c != null).ToList()!;
            // A single string or object is accepted in place of an array and wrapped in a one-item
            // list, or gives null if it cannot be loaded.
            case JValue { Type: JTokenType.String }:
            case JObject:
                var code = LoadCodeFromToken(token, codeTable, true, codeBinding);
                return code == null ? null : new List<Code> { code! };
            default:
                return null;
        }
    }

    public static void SaveCode(
        this IJsonPathUtils jsonPathUtils,
        JToken root,
        string path,
        Code? code,
        string? codeBinding = null)
    {
        // A null code writes nothing, so whatever is already at the path is left unchanged.
        if (code == null)
        {
            return;
        }

        // The binding decides the stored shape: a SavedCode object without one, a bound property
        // string with one.
        if (codeBinding == null)
        {
            var savedCode = new SavedCode(code);
            jsonPathUtils.SaveObject(root, path, savedCode);
        }
        else
        {
            jsonPathUtils.SaveString(root, path, ToSavedString(code, codeBinding));
        }
    }

    /// <summary>
    /// Save the unrepresentable version of the code.
    /// </summary>
    public static void SaveUnrepresentableCode(
        this IJsonPathUtils jsonPathUtils,
        JToken root,
        string path,
        string? unrepresentableString,
        string? codeBinding = null)
    {
        if (unrepresentableString == null)
        {
            return;
        }

        if (codeBinding == null)
        {
            // Only Description is set, which LoadUnrepresentableCode reads first and which the
            // fallback loaders turn into an InvalidCode.
            var savedCode = new SavedCode { Description = unrepresentableString };
            jsonPathUtils.SaveObject(root, path, savedCode);
        }
        else
        {
            jsonPathUtils.SaveString(root, path, unrepresentableString);
        }
    }

    public static void SaveCodes(
        this IJsonPathUtils jsonPathUtils,
        JToken root,
        string path,
        ICollection<Code>? codes,
        string? codeBinding = null)
    {
        // A null or empty collection writes nothing and leaves the path unchanged.
        if (codes == null || codes.Count == 0)
        {
            return;
        }

        if (codeBinding == null)
        {
            // Entries whose SavedCode reports IsEmpty are removed; if none remain, nothing is
            // written.
            var savedCodes = codes.Select(ToSavedCode).Where(s => !s.IsEmpty).ToList();
            if (savedCodes.Count != 0)
            {
                jsonPathUtils.SaveObject(root, path, savedCodes);
            }
        }
        else
        {
            // Codes with no value for the binding give null and are removed; if all are removed,
            // nothing is written.
            var values = codes.Select(c => ToSavedString(c, codeBinding)).Where(s => s != null).ToList();
            if (values.Count != 0)
            {
                jsonPathUtils.SaveStrings(root, path, values!);
            }
        }
    }

    private static string? ToSavedString(Code code, string codeBinding)
    {
        // An InvalidCode is stored as its raw value, so reloading it with the fallback gives the
        // same text back.
        return code is InvalidCode ? ((InvalidCode)code).InvalidValue : code.GetCodeProperty(codeBinding);
    }

    private static SavedCode ToSavedCode(Code code)
    {
        return code is InvalidCode ? new SavedCode { Description = ((InvalidCode)code).InvalidValue } : new SavedCode(code);
    }
}
