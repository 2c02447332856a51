/*
 * The lexer of the form expression grammar (Expression.g4), written by hand beside the generated
 * parser: it turns expression text into the tokens that ExpressionParser reads. "/" separates path
 * steps, ".." is the parent and "." the current node, a name is an Identifier and "$" with a name a
 * Variable. A ":" with a name is a component suffix, typed by the name: min and max take part of a
 * range, count the size of a list, isSealed the sealed state, the address parts (city, zip, …) a
 * part of an address, and any other name a property of a chosen code. Anything else is reported to
 * the error listeners, as a generated lexer does.
 */
using System;
using System.Collections.Generic;
using Antlr4.Runtime;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Antlr.Generated {
public class ExpressionLexer : ITokenSource {
	private static readonly ISet<string> RangeComponents = new HashSet<string> { "min", "max" };
	private static readonly ISet<string> AddressComponents = new HashSet<string> {
		"locationName", "streetFullText", "city", "state", "zip", "latitude", "longitude", "locationMark",
		"isVerified", "reportingDistrict", "jurisdiction"
	};
	private readonly ICharStream _input;
	private readonly List<IAntlrErrorListener<int>> _errorListeners = new List<IAntlrErrorListener<int>>();

	public ExpressionLexer(ICharStream input) {
		_input = input;
	}

	public int Line => 1;

	public int Column => _input.Index;

	public ICharStream InputStream => _input;

	public string SourceName => _input.SourceName;

	public ITokenFactory TokenFactory { get; set; } = CommonTokenFactory.Default;

	public void AddErrorListener(IAntlrErrorListener<int> listener) {
		_errorListeners.Add(listener);
	}

	public IToken NextToken() {
		int start = _input.Index;
		int c = _input.LA(1);
		if (c == IntStreamConstants.EOF) {
			return Emit(TokenConstants.EOF, start, start - 1, "<EOF>");
		}
		if (c == '/') {
			_input.Consume();
			return Emit(ExpressionParser.PathSeparator, start);
		}
		if (c == '.') {
			_input.Consume();
			if (_input.LA(1) == '.') {
				_input.Consume();
				return Emit(ExpressionParser.PathParent, start);
			}
			return Emit(ExpressionParser.PathCurrent, start);
		}
		if (c == '$' || c == ':') {
			_input.Consume();
			if (ConsumeName()) {
				return c == '$' ? Emit(ExpressionParser.Variable, start) : EmitSuffix(start);
			}
		}
		else if (ConsumeName()) {
			return Emit(ExpressionParser.Identifier, start);
		}
		else {
			_input.Consume();
		}
		string text = _input.GetText(Antlr4.Runtime.Misc.Interval.Of(start, _input.Index - 1));
		foreach (var listener in _errorListeners) {
			listener.SyntaxError(Console.Error, null, c, 1, start, "token recognition error at: '" + text + "'", null);
		}
		return NextToken();
	}

	private bool ConsumeName() {
		if (!IsNameStart(_input.LA(1))) {
			return false;
		}
		while (IsNameStart(_input.LA(1)) || char.IsDigit((char)_input.LA(1))) {
			_input.Consume();
		}
		return true;
	}

	private static bool IsNameStart(int c) => c == '_' || (c > 0 && char.IsLetter((char)c));

	private IToken EmitSuffix(int start) {
		string name = _input.GetText(Antlr4.Runtime.Misc.Interval.Of(start + 1, _input.Index - 1));
		int type = RangeComponents.Contains(name) ? ExpressionParser.RangeComponentSuffix
			: AddressComponents.Contains(name) ? ExpressionParser.AddressComponentSuffix
			: name == "count" ? ExpressionParser.ListComponentSuffix
			: name == "isSealed" ? ExpressionParser.SealedComponentSuffix
			: ExpressionParser.ChoiceComponentSuffix;
		return Emit(type, start);
	}

	private IToken Emit(int type, int start, int? stop = null, string text = null) {
		int end = stop ?? _input.Index - 1;
		return TokenFactory.Create(Tuple.Create<ITokenSource, ICharStream>(this, _input), type, text,
			TokenConstants.DefaultChannel, start, end, 1, start);
	}
}
}
