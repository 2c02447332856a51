/*
 * Configures a composite field whose title and subtitle are computed from a node by optional
 * producer delegates.
 */
using System;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config
{
    public class CompositeFieldConfig : FieldConfig, ICompositeFieldConfig
    {
        public Func<INode, IDynamicLabel>? TitleProducer { get; set; }
        public Func<INode, IDynamicLabel>? SubtitleProducer { get; set; }

        /// <summary>
        /// Returns null when no producer is set. Otherwise the producer runs on each call, so the
        /// label is built fresh for the given node and never cached here.
        /// </summary>
        public IDynamicLabel? GetTitle(INode node)
        {
            return TitleProducer?.Invoke(node);
        }

        public IDynamicLabel? GetSubtitle(INode node)
        {
            return SubtitleProducer?.Invoke(node);
        }
    }
}
