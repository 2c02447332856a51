/*
 * Implements a field holding a list of photos stored as a JSON array at one path. The base class
 * calls these overrides: there is no default, loading builds a PhotosValue when a list is found at
 * the bound path, saving writes the list back, and display text is a comma-joined list.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using DataType = Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource.DataType;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class PhotosField(
    IFieldContext context,
    IPhotosFieldConfig fieldConfig) : 
    BaseSimpleBoundPrimitiveField<PhotosValue?, IPhotosFieldTypeSpec, ISimplePrimitiveBinding>(
        context.LoggerFactory.CreateLogger<PhotosField>(), context, fieldConfig, DataType.Photos),
    IPhotosField
{
    protected override PhotosValue? GetDefaultValue()
    {
        return null;
    }
    
    protected override PhotosValue? GetLoadedValue(JToken root, ISimplePrimitiveBinding binding)
    {
        // Deserializes the bound path as a list of PhotoValue; a null result leaves the field with
        // no value instead of an empty PhotosValue.
        List<PhotoValue>? photos = FieldContext.PathUtils.LoadObject<List<PhotoValue>>(root, binding.FieldPath);
        if (photos is not null)
        {
            return new PhotosValue { Photos = photos };
        }
        return null;
    }
    
    protected override void SaveValue(JToken? root, ISimplePrimitiveBinding binding)
    {
        // When Value is null nothing is written to root for this path.
        if (Value is {} v)
        {
            SaveObject(root, binding.FieldPath, v.Photos);
        }
    }

    protected override string ToDisplayString(PhotosValue? value)
    {
        if (value is { } v)
        {
            // Each photo appears through its own ToString, so two photos give "a,b" where a and b
            // are those strings.
            List<PhotoValue> l = v.Photos.ToList();
            return string.Join(",", l);
        }
        return string.Empty;
    }
}
