/*
 * Abstract base holding settings every field config shares: name, label, mode behaviour and custom
 * validators. Dispose releases the label, the mode behaviour and each validator.
 */
using System;
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config
{
    public abstract class FieldConfig : Contract.Config.IFieldConfig
    {
        protected FieldConfig()
        {

        }

        public string Name { get; set; }

        public IDynamicLabel Label { get; set; }
        /// <summary>
        /// Write-only shortcut that wraps the text in a StaticDynamicLabel and replaces any label
        /// set before.
        /// </summary>
        public string StaticLabel
        { set => Label = new StaticDynamicLabel(value); }

        private IModeBehaviour _modeBehaviour;
        /// <summary>
        /// Subclasses override this to change the mode used when no behaviour was assigned; the
        /// base default is Normal.
        /// </summary>
        protected virtual IModeBehaviour CreateDefaultModeBehaviour()
            => new StaticModeBehaviour(FormMode.Normal);
        public IModeBehaviour ModeBehaviour
        {
            // The default is created lazily on first read, so setting null makes the next read
            // build a fresh one.
            get => _modeBehaviour ?? (_modeBehaviour = CreateDefaultModeBehaviour());
            set => _modeBehaviour = value;
        }
        public FormMode StaticMode
        {
            set => ModeBehaviour = new StaticModeBehaviour(value);
        }
        public List<IValidator> CustomValidators { get; set; } = new List<IValidator>();

        public virtual void Dispose()
        {
            ((IDisposable)Label)?.Dispose();
            // Reading ModeBehaviour here creates the default behaviour if none was set, and then
            // disposes it.
            ModeBehaviour?.Dispose();
            // Each validator is disposed in list order; the list itself is kept.
            CustomValidators?.ForEach(v => v.Dispose());
        }
    }
}
