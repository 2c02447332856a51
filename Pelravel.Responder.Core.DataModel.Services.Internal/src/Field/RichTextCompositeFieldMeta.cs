/*
 * Holds the per-section metadata of a rich-text narrative or note: the author, creation and update
 * times, and, for narratives, the primary flag and narrative type. Narrative sources and the
 * signature are carried through as raw JSON objects. Values come in through FromDto or
 * LoadDefaultValue and go out through ToDto. InitializeParent must run before the display title
 * exists and before Activate can find the sibling RichTextField. Activate then subscribes to that
 * field's edits so each edit stamps WhenUpdated, and setters that affect the title rebuild it and
 * raise Updated once the update finishes.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Extensions;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Internal.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.Util.Text;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
    public class RichTextCompositeFieldMeta : BaseCompositeFieldMeta, IRichTextSectionMeta
    {
        private readonly ILogger<RichTextCompositeFieldMeta> _logger;

        private string _author;
        private DateTimeOffset? _whenCreated;
        private DateTimeOffset? _whenUpdated;
        private bool _isPrimary;
        private RichTextField _richTextField;
        private FormUpdateContextAwareDynamicLabel _displayTitle;

        private string _narrativeTypeId;
        private List<JObject> _narrativeSources;
        private JObject _signature;
        /// <summary>
        /// Code-table id of the signed-in user, resolved once at construction from the identity's
        /// uuid and compared with _author for the edit and delete rights; null when the user has no
        /// code-table entry.
        /// </summary>
        private readonly string _currentUserId;

        public event EventHandler Updated;

        public RichTextCompositeFieldMeta(
            IFieldContext fieldContext,
            MasterEntity? masterEntity,
            IListFieldItemType itemType = null
        ) : base(
            fieldContext,
            masterEntity
        )
        {
            _logger = FieldContext.LoggerFactory.CreateLogger<RichTextCompositeFieldMeta>();
            // For a new narrative the item type supplies the initial narrative type;
            // LoadDefaultValue writes it back through the title-aware setter, while FromDto
            // replaces it with the stored type.
            _narrativeTypeId = itemType?.Id;
            var currentUserUuid = FieldContext.IdentitySource.User.Id;
            var currentUserCode = FieldContext.CodeTableService.GetUserByUuid(currentUserUuid);
            _currentUserId = currentUserCode?.Id;
        }

        public bool IsNarrative => MasterEntity == Configuration.Models.Shared.MasterEntity.Narrative;

        public bool IsNote => MasterEntity == Configuration.Models.Shared.MasterEntity.Note;

        public IDynamicLabel DisplayTitle => _displayTitle;

        public bool CanEdit => IsCreatedByCurrentUser;

        /// <summary>
        /// The primary narrative can be edited by its author but never deleted or retyped; a
        /// section by any other author cannot be edited, deleted or retyped.
        /// </summary>
        public bool CanDelete => !_isPrimary && IsCreatedByCurrentUser;

        public bool CanUpdateType => !_isPrimary && IsCreatedByCurrentUser;

        /// <summary>
        /// Plain string equality, so a null author also matches a null current user id.
        /// </summary>
        private bool IsCreatedByCurrentUser => _author == _currentUserId;

        public string Author => _author;

        /// <summary>
        /// Author, IsPrimary and narrative type all feed the title, so they go through
        /// SetDisplayTitleProperty; WhenCreated only records the change, and WhenUpdated also
        /// raises Updated without touching the title.
        /// </summary>
        private void SetAuthor(string value, IFormUpdateContext context)
        {
            SetDisplayTitleProperty(ref _author, value, context);
        }

        public DateTimeOffset? WhenCreated => _whenCreated;

        private void SetWhenCreated(DateTimeOffset? value, IFormUpdateContext context)
        {
            SetAndRecordChange(ref _whenCreated, value, context);
        }

        public DateTimeOffset? WhenUpdated => _whenUpdated;

        private void SetWhenUpdated(DateTimeOffset? value, IFormUpdateContext context)
        {
            SetRecordAndNotifyChange(ref _whenUpdated, value, context);
        }

        public bool IsPrimary => _isPrimary;

        private void SetIsPrimary(bool value, IFormUpdateContext context)
        {
            SetDisplayTitleProperty(ref _isPrimary, value, context);
        }

        public string NarrativeTypeId => _narrativeTypeId;

        public void SetNarrativeType(string value, IFormUpdateContext context)
        {
            SetDisplayTitleProperty(ref _narrativeTypeId, value, context);
        }

        public override void ResetToDefaultValue(IFormUpdateContext context)
        {
            // Resetting is not supported for these sections; callers always get
            // NotSupportedException.
            throw new System.NotSupportedException();
        }

        public override void LoadDefaultValue(IFormUpdateContext context)
        {
            // Both timestamps come from this single Now() reading, so a new narrative starts with
            // WhenUpdated equal to WhenCreated, authored by the current user and non-primary; a
            // note gets only its author and creation time.
            var now = Now();
            SetWhenCreated(now, context);
            SetAuthor(_currentUserId, context);
            if (IsNarrative)
            {
                SetWhenUpdated(now, context);
                SetIsPrimary(false, context);
                SetNarrativeType(_narrativeTypeId, context);
            }
        }

        protected override void FromDto(CompositeFieldMetaDto dto, IFormUpdateContext context)
        {
            base.FromDto(dto, context);
            // Sources and signature are assigned directly with no change recording or events,
            // unlike the values below that go through setters.
            _narrativeSources = dto.NarrativeSources;
            _signature = dto.Signature;
            SetAuthor(dto.Author, context);
            SetWhenCreated(dto.WhenCreated, context);
            if (IsNarrative)
            {
                SetWhenUpdated(dto.WhenUpdated, context);
                // A missing IsPrimary in stored data loads as false.
                SetIsPrimary(dto.IsPrimary ?? false, context);
                SetNarrativeType(dto.NarrativeType, context);
            }
        }

        protected override CompositeFieldMetaDto ToDto(NodeSaveOptions saveOptions)
        {
            // Mirrors FromDto: notes omit WhenUpdated, IsPrimary and NarrativeType, leaving them
            // unset in the saved JSON.
            var dto = new CompositeFieldMetaDto
            {
                Id = Id,
                Author = Author,
                WhenCreated = WhenCreated,
                NarrativeSources = _narrativeSources,
                Signature = _signature
            };
            if (IsNarrative)
            {
                dto.WhenUpdated = WhenUpdated;
                dto.IsPrimary = IsPrimary;
                dto.NarrativeType = NarrativeTypeId;
            }
            return dto;
        }

        public override void InitializeParent(IInternalCompositeField parent)
        {
            base.InitializeParent(parent);
            // The label calls CreateDisplayTitle on demand; until this line runs _displayTitle is
            // null, so setters called earlier skip the title refresh.
            _displayTitle = new FormUpdateContextAwareDynamicLabel(parent.RootNodeInternal, CreateDisplayTitle);
            if (IsNarrative)
            {
                // Edits are tracked on the first RichTextField among the parent's children; when
                // there is none, Activate and Deactivate do nothing.
                _richTextField = Parent.Children.OfType<RichTextField>().FirstOrDefault();
            }
        }

        public override void Activate(IFormUpdateContext context)
        {
            if (IsNarrative && _richTextField != null)
            {
                // Each Activate adds another handler, so Activate and Deactivate must stay paired
                // or one edit stamps WhenUpdated more than once.
                _richTextField.Edited +=  OnRichTextFieldEdited;
            }
        }

        public override void Deactivate(IFormUpdateContext context)
        {
            if (IsNarrative && _richTextField != null)
            {
                _richTextField.Edited -= OnRichTextFieldEdited;
            }
        }

        private void OnRichTextFieldEdited(IFormUpdateContext context)
        {
            SetWhenUpdated(Now(), context);
        }

        private DateTimeOffset? Now()
        {
            // Time is read through the context's TimeProvider, so the clock can be replaced
            // through FieldContext.
            return FieldContext.TimeProvider.GetLocalNow();
        }

        private void SetDisplayTitleProperty<T>(
            ref T storage,
            T value,
            IFormUpdateContext context
        )
        {
            // The title is refreshed and Updated queued only when the stored value actually
            // changed, so setting an equal value is silent.
            var hasChanged = SetAndRecordChange(ref storage, value, context);
            if (hasChanged)
            {
                _displayTitle?.SetValueAndFireChanged(CreateDisplayTitle, context);
                context.FireEventPostUpdate(Updated, this);
            }
        }

        private string CreateDisplayTitle()
        {
            // The author is looked up by code id here, whereas the constructor resolves the user
            // by uuid; narratives and notes get titles, and any other master entity gets an empty
            // string.
            var authorCode = FieldContext.CodeTableService.GetUserByCodeId(Author);
            if (IsNarrative)
            {
                return GenerateNarrativeTitle(IsPrimary, authorCode);
            }
            if (IsNote)
            {
                return GenerateNoteTitle(authorCode);
            }
            return string.Empty;
        }

        /// <summary>
        /// Example: a primary narrative gets PrimaryTitle with the author's name; a non-primary one
        /// whose type id resolves to a description gets SecondaryTitleWithType(description, name);
        /// a blank type id or an empty description falls back to SecondaryTitle(name).
        /// </summary>
        private string GenerateNarrativeTitle(bool isPrimary, Code authorCode)
        {
            if (isPrimary)
            {
                return string.Format(
                    Resources.RichTextNarrative_PrimaryTitle,
                    ToDisplayName(authorCode)
                );
            }

            //this should always have a value, but some data was missing NARR_TYPE
            if (!string.IsNullOrWhiteSpace(NarrativeTypeId))
            {
                var narrativeType = FieldContext.CodeTableService.GetNarrativeDescription(NarrativeTypeId);
                if (!string.IsNullOrWhiteSpace(narrativeType)) {
                    return string.Format(
                        Resources.RichTextNarrative_SecondaryTitleWithType,
                        narrativeType,
                        ToDisplayName(authorCode)
                    );
                }
            }

            return string.Format(
                Resources.RichTextNarrative_SecondaryTitle,
                ToDisplayName(authorCode)
            );
        }

        private string GenerateNoteTitle(Code authorCode)
        {
            return ToDisplayName(authorCode);
        }

        private string ToDisplayName(Code authorCode)
        {
            // When the author code or its display string is missing, an error is logged and the
            // unknown-name resource is used, so a title is always produced.
            var displayString = authorCode?.DisplayString();
            if (displayString != null)
            {
                return displayString;
            }

            _logger.LogError("Rich text author not found");
            return Resources.RichTextNarrative_UnknownDisplayName;
        }

        private void SetRecordAndNotifyChange<T>(
            ref T storage,
            T value,
            IFormUpdateContext context
        )
        {
            // Same as SetDisplayTitleProperty but leaves the title alone; used for WhenUpdated.
            var hasChanged = SetAndRecordChange(ref storage, value, context);
            if (hasChanged)
            {
                context.FireEventPostUpdate(Updated, this);
            }
        }
    }
}
