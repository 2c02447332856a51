/*
 * The public contracts of the field kinds that the form engine builds (FieldFactory) and that the
 * field view models take: each names the value it holds and the shared contract it adds (codes,
 * a filtered code list, list item choices or a range).
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Date;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

public interface IChoiceField : IPrimitiveField<Code?>, IChoiceFieldShared;

public interface IMultiselectChoiceField : IPrimitiveField<ICollection<Code>?>, IChoiceFieldShared;

public interface IDependentChoiceField : IChoiceField, IDynamicFilteredChoiceField;

public interface IDependentMultiselectChoiceField : IMultiselectChoiceField, IDynamicFilteredChoiceField;

public interface IDependentSuggestingTextField : ISuggestingTextField, IDynamicFilteredChoiceField;

public interface IDependentMultiselectSuggestingTextField : IMultiselectSuggestingTextField, IDynamicFilteredChoiceField;

public interface IListItemChoiceField : IPrimitiveField<string?>, IListItemChoiceFieldShared;

public interface IMultiselectListItemChoiceField : IPrimitiveField<ICollection<string>?>, IListItemChoiceFieldShared;

public interface IDateField : IPrimitiveField<DateOnly?>;

public interface ITimeField : IPrimitiveField<TimeOnly?>;

public interface ITimestampField : IPrimitiveField<DateTimeOffset?>;

public interface IYearMonthField : IPrimitiveField<YearMonth?>;

public interface ILocationField : IPrimitiveField<GeoCoordinate?>;

public interface IPhotosField : IPrimitiveField<PhotosValue?>;

public interface ICommentField : IPrimitiveField<CommentValue?>;

public interface IRichTextField : IPrimitiveField<RichTextValue?>;

public interface IAgeField : IRangeField;

public interface IHeightMeasurementField : IRangeField;

public interface IWeightMeasurementField : IRangeField;
