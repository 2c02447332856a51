/*
 * Every config is IDisposable, so its owner must dispose it.
 */
using System;
using System.Buffers.Text;
using System.Collections.Generic;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

/// <summary>
/// Full configuration for an IField
/// </summary>
public interface IFieldConfig : IDisposable
{
    string Name { get; }
    IDynamicLabel Label { get; }
    IModeBehaviour ModeBehaviour { get; }
    /// <summary>
    /// This is exposed as a mutable List, so validators can be added after construction.
    /// </summary>
    List<IValidator> CustomValidators { get; }
}

/// <summary>
/// A field config with typed data and entity bindings (FieldConfig&lt;TBinding&gt;).
/// </summary>
public interface IFieldConfig<out TBinding> : IFieldConfig
    where TBinding : IBinding
{
    TBinding? DataBinding { get; }
    TBinding? EntityBinding { get; }
}
