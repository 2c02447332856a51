/*
 * Holds the members shared by every field configuration: a name, a label, a mode behaviour and
 * custom validators. A generic layer adds typed data and entity bindings. Write-only static
 * setters wrap plain values into label and mode objects, and Dispose releases each owned object.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

public class FieldConfig<TBinding> : FieldConfig, IFieldConfig<TBinding>
	where TBinding : IBinding
{
	public TBinding? DataBinding { get; set; }
	public TBinding? EntityBinding { get; set; }
}

public abstract class FieldConfig : IFieldConfig
{
	public string? Name { get; set; }
	public IDynamicLabel? Label { get; set; }
	public string? StaticLabel { set => Label = new StaticDynamicLabel(value); }

	private IModeBehaviour? _modeBehaviour;
	protected virtual IModeBehaviour CreateDefaultModeBehaviour() => new StaticModeBehaviour(FormMode.Required);
	/// <summary>
	/// The behaviour is created lazily on first read, defaulting to a static Required mode unless a
	/// subclass overrides CreateDefaultModeBehaviour. Dispose reads this property, so disposing a
	/// config whose behaviour was never set first creates the default and then disposes it.
	/// </summary>
	public IModeBehaviour ModeBehaviour { get => _modeBehaviour ??= CreateDefaultModeBehaviour(); set => _modeBehaviour = value; }
	public FormMode StaticMode { set => ModeBehaviour = new StaticModeBehaviour(value); }
	public List<IValidator> CustomValidators { get; set; } = [];

	public virtual void Dispose()
	{
		Label?.Dispose();
		ModeBehaviour?.Dispose();
		CustomValidators?
			.ForEach(v => v.Dispose());
	}
}
