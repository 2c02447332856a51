/*
 * Configures a field that picks one item from the list found at ListPath. An optional
 * IncludeItemCondition spec is attached to decide which items are offered. The simple variant
 * overrides the base default field type.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

public abstract class ListItemChoiceFieldConfig<TFieldType> :
	PrimitiveFieldConfig<TFieldType, ISimplePrimitiveBinding>,
	IListItemChoiceFieldConfig<TFieldType>
	where TFieldType : IFieldTypeSpec
{
	public string? ListPath { get; set; }
	public IConditionSpec? IncludeItemCondition { get; set; }
}

public class SimpleListItemChoiceFieldConfig :
	ListItemChoiceFieldConfig<ISimpleListItemChoiceFieldTypeSpec>,
	ISimpleListItemChoiceFieldConfig
{
	/// <summary>
	/// Every call returns a new spec instance rather than a shared one.
	/// </summary>
	protected override ISimpleListItemChoiceFieldTypeSpec CreateDefaultFieldType() => new SimpleListItemChoiceFieldTypeSpec();
}
