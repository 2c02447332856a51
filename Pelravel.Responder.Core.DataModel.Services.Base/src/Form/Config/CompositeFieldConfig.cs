/*
 * Declares the composite, compound-result and dependent field configurations. A composite config
 * builds its title and subtitle from a node through optional delegates, and returns null when no
 * delegate is set. The compound-result config holds a calculation behaviour alongside its child
 * configs and fields, and disposes only that behaviour after the base cleanup. The four dependent
 * variants use the same type arguments as the plain choice and suggesting-text configs but derive
 * from DependentPrimitiveFieldConfig.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

public class CompositeFieldConfig : FieldConfig, ICompositeFieldConfig
{
	public Func<INode, IDynamicLabel>? TitleProducer { get; set; }
	public Func<INode, IDynamicLabel>? SubtitleProducer { get; set; }
	/// <summary>
	/// The producer runs again on every call, so the result reflects whatever the delegate reads
	/// from the node at that moment. A missing producer gives null, not an empty label.
	/// </summary>
	public IDynamicLabel? GetTitle(INode node) => TitleProducer?.Invoke(node);
	public IDynamicLabel? GetSubtitle(INode node) => SubtitleProducer?.Invoke(node);
	public MasterEntity? MasterEntity { get; set; }
}

public class CompoundResultFieldConfig : FieldConfig, ICompoundResultFieldConfig
{
	public ICalculationBehaviour? CalculatedValueBehaviour { get; set; }
	public Configuration.Models.Product.SearchResults.Summary.Concat.ConcatenateCompoundSearchResultDisplay? Display { get; set; }
	public IEnumerable<IPrimitiveProducingFieldConfig>? ChildConfigs { get; set; }
	public IEnumerable<IInternalPrimitiveField>? ChildFields { get; set; }

	/// <summary>
	/// Base disposal runs first and releases the label, mode behaviour and validators. The
	/// calculation behaviour is then disposed here. The child configs and child fields are not
	/// disposed by this class.
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();
		CalculatedValueBehaviour?.Dispose();
	}
}

public class DependentChoiceFieldConfig :
	DependentPrimitiveFieldConfig<
		IDependentChoiceFieldTypeSpec,
		IChoicePrimitiveBinding,
		IChoiceFieldTypeCodeBinding
	>,
	IDependentChoiceFieldConfig;

public class DependentMultiselectChoiceFieldConfig :
	DependentPrimitiveFieldConfig<
		IDependentMultiselectChoiceFieldTypeSpec,
		IChoicePrimitiveBinding,
		IChoiceFieldTypeCodeBinding
	>,
	IDependentMultiselectChoiceFieldConfig;

public class DependentSuggestingTextFieldConfig :
	DependentPrimitiveFieldConfig<
		IDependentSuggestingTextFieldTypeSpec,
		ISimplePrimitiveBinding,
		ISuggestingTextCodeFieldTypeBinding
	>,
	IDependentSuggestingTextFieldConfig;

public class DependentMultiselectSuggestingTextFieldConfig :
	DependentPrimitiveFieldConfig<
		IDependentMultiselectSuggestingTextFieldTypeSpec,
		ISimplePrimitiveBinding,
		ISuggestingTextCodeFieldTypeBinding
	>,
	IDependentMultiselectSuggestingTextFieldConfig;
