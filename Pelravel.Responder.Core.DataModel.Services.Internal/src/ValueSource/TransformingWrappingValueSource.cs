/*
 * Wraps a child value source and exposes a value derived from it by a function the caller
 * supplies. The data type and print formatter go to the base wrapper.
 */
using System;

using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.ValueSource {
    public class TransformingWrappingValueSource<TWrapper, TChildSource> : BaseWrappingValueSource<TWrapper, TChildSource> where TChildSource : IValueSource {
        private readonly Func<TChildSource, TWrapper> _valueExtractor;

        public TransformingWrappingValueSource(TChildSource childSource, DataType dataType, PrintValueFormatter<TWrapper> formatter, Func<TChildSource, TWrapper> valueExtractor) : base(childSource, dataType, formatter) {
            _valueExtractor = valueExtractor;
        }

        /// <summary>
        /// Nothing is cached: the extractor runs on every read, so the result follows the child's
        /// current state.
        /// </summary>
        public override TWrapper Value {
            get { return _valueExtractor(ChildSource); }
        }
    }
}
