/*
 * Exposes a primary unit, the other units, two sets of status counts, a total and a data template
 * for each as dependency properties, for the control template to bind and render. The control
 * itself computes nothing: the counts and the total are supplied by the caller and are not derived
 * from the unit collections. Every property is registered with AffectsMeasure and AffectsArrange,
 * so setting any of them invalidates layout.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls.UnitCollection
{
	public class UnitCollectionControl : Control
	{
		/// <summary>
		/// Typed as object, so any data item can be the primary unit; it is shown through
		/// PrimaryUnitTemplate. The default is null.
		/// </summary>
		public static readonly DependencyProperty PrimaryUnitProperty =
			DependencyProperty.Register(nameof(PrimaryUnit), typeof(object), typeof(UnitCollectionControl),
				new FrameworkPropertyMetadata(null,
					FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

		public static readonly DependencyProperty PrimaryUnitTemplateProperty =
			DependencyProperty.Register(nameof(PrimaryUnitTemplate), typeof(DataTemplate), typeof(UnitCollectionControl),
				new FrameworkPropertyMetadata(null,
					FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

		/// <summary>
		/// Any enumerable is accepted; the control never reads or counts it, so a null or empty
		/// value only reaches the template.
		/// </summary>
		public static readonly DependencyProperty OtherUnitsProperty =
			DependencyProperty.Register(nameof(OtherUnits), typeof(IEnumerable), typeof(UnitCollectionControl),
				new FrameworkPropertyMetadata(null,
					FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

		public static readonly DependencyProperty OtherUnitTemplateProperty =
			DependencyProperty.Register(nameof(OtherUnitTemplate), typeof(DataTemplate), typeof(UnitCollectionControl),
				new FrameworkPropertyMetadata(null,
					FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

		/// <summary>
		/// StatusCounts and StatusCountsIncludingPrimary are separate inputs; neither is computed
		/// from the other or from PrimaryUnit.
		/// </summary>
		public static readonly DependencyProperty StatusCountsProperty =
			DependencyProperty.Register(nameof(StatusCounts), typeof(IEnumerable), typeof(UnitCollectionControl),
				new FrameworkPropertyMetadata(null,
					FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

		public static readonly DependencyProperty StatusCountsIncludingPrimaryProperty =
			DependencyProperty.Register(nameof(StatusCountsIncludingPrimary), typeof(IEnumerable),
				typeof(UnitCollectionControl),
				new FrameworkPropertyMetadata(null,
					FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

		public static readonly DependencyProperty StatusCountTemplateProperty =
			DependencyProperty.Register(nameof(StatusCountTemplate), typeof(DataTemplate), typeof(UnitCollectionControl),
				new FrameworkPropertyMetadata(null,
					FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

		/// <summary>
		/// Defaults to 0 and is independent of OtherUnits, so a caller that never sets it shows
		/// zero whatever the collections hold.
		/// </summary>
		public static readonly DependencyProperty TotalCountProperty =
			DependencyProperty.Register(nameof(TotalCount), typeof(int), typeof(UnitCollectionControl),
				new FrameworkPropertyMetadata(0,
					FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

		public static readonly DependencyProperty TotalCountTemplateProperty =
			DependencyProperty.Register(nameof(TotalCountTemplate), typeof(DataTemplate), typeof(UnitCollectionControl),
				new FrameworkPropertyMetadata(null,
					FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

		/// <summary>
		/// The wrappers only read and write the dependency property values, so bindings and styles
		/// that set the value directly bypass these accessors.
		/// </summary>
		public object PrimaryUnit
		{
			get => GetValue(PrimaryUnitProperty);
			set => SetValue(PrimaryUnitProperty, value);
		}

		public DataTemplate PrimaryUnitTemplate
		{
			// The cast succeeds on null because the registered default is null, and the property
			// type rejects non-template values on set.
			get => (DataTemplate)GetValue(PrimaryUnitTemplateProperty);
			set => SetValue(PrimaryUnitTemplateProperty, value);
		}

		public IEnumerable OtherUnits
		{
			get => (IEnumerable)GetValue(OtherUnitsProperty);
			set => SetValue(OtherUnitsProperty, value);
		}

		public DataTemplate OtherUnitTemplate
		{
			get => (DataTemplate)GetValue(OtherUnitTemplateProperty);
			set => SetValue(OtherUnitTemplateProperty, value);
		}

		public IEnumerable StatusCounts
		{
			get => (IEnumerable)GetValue(StatusCountsProperty);
			set => SetValue(StatusCountsProperty, value);
		}

		public IEnumerable StatusCountsIncludingPrimary
		{
			get => (IEnumerable)GetValue(StatusCountsIncludingPrimaryProperty);
			set => SetValue(StatusCountsIncludingPrimaryProperty, value);
		}

		public DataTemplate StatusCountTemplate
		{
			get => (DataTemplate)GetValue(StatusCountTemplateProperty);
			set => SetValue(StatusCountTemplateProperty, value);
		}

		public int TotalCount
		{
			// The unboxing cast is valid because the registration default is an int 0 and the
			// property type accepts only int.
			get => (int)GetValue(TotalCountProperty);
			set => SetValue(TotalCountProperty, value);
		}

		public DataTemplate TotalCountTemplate
		{
			get => (DataTemplate)GetValue(TotalCountTemplateProperty);
			set => SetValue(TotalCountTemplateProperty, value);
		}
	}
}
