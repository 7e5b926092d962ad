/*
 * Tokenises an infix maths string and reports each token through callbacks in source order,
 * leaving what to build from them to the caller. ParseExpression strips whitespace, then at each
 * index tries IsNumber, IsOperator and IsName in that order, tracking whether an operand or an
 * operator comes next. That flag decides whether '-' is unary and, under IMPLICIT_MULTIPLICATION,
 * where a '*' is inserted. It returns false on the first token it cannot place, after earlier
 * tokens' callbacks have already fired.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace PrinoLix {
    public static class SimpleMathParser {
        #region Variables
        private const string LOG_TAG = "[SimpleMathParser] ";
        private static readonly Regex _sMatchWhitespace; // Defined below
        #endregion // Variables

        #region Static Methods
        /// <summary>
        /// Reads digits with one decimal mark, '.' or ',', and parses them in the invariant
        /// culture, so "3,5" and "3.5" both give 3.5. A ',' straight after digits is always a
        /// decimal mark: "1,2" is 1.2, not two values. No sign is read; '-' is left to IsOperator.
        /// </summary>
        public static bool IsNumber(string str, int start, out int length, out float value) {
            var strLen = str.Length;
            var idx = start;
            var hasDecimalPoint = false;
            var hasDot = false;

            while (idx < strLen) {
                var chr = str[idx];
                if ('0' <= chr && chr <= '9') { ++idx; }
                else if (chr == '.' && !hasDot) { ++idx; hasDot = true; }
                else if (chr == ',' && !hasDot) {
                    if (hasDecimalPoint) { break; }
                    ++idx; hasDecimalPoint = true;
                    while (idx < strLen) {
                        var chr2 = str[idx];
                        if (chr2 < '0' || '9' < chr2) { break; }
                        ++idx; hasDot = true;
                    }
                    break;
                }
                else { break; }
            }
            if (start < idx) {
                length = idx - start;
                return float.TryParse(str.Substring(start, length).Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            }
            length = 0; value = 0f; return false;
        }
        /// <summary>
        /// isExpectingInfixOrPostfix is true right after an operand. The whole letter run is
        /// matched first, case-insensitively, so only a run of exactly "sin" or "cos" is a
        /// function; "sinx" is not.
        /// </summary>
        public static bool IsOperator(string str, int start, bool isExpectingInfixOrPostfix, out int length, out int arity) {
            var strLen = str.Length;
            var idx = start;
            var builder = "";
            while (idx < strLen) {
                var chr = Char.ToLower(str[idx]);
                if ('a' <= chr && chr <= 'z') { builder += chr; ++idx; }
                else { break; }
            }
            switch (builder) {
                case "sin": case "cos": length = idx - start; arity = 1; return true;
            }
            // Every listed symbol reports arity 2, brackets and ',' included; ParseExpression
            // picks out '(' and ',' by their text.
            switch (str[start]) {
                // Undefined operators include: '|', '"', '$', '@', '&', ';', ':', '`', '!', '?', '[', ']', '{', '}'
                case '%': case '\\': case '£': case '€': case '¥': case '#': case '\'':
                case '+': case '*': case '^': case '~': case ',':
                case '(': case ')': case '=': case '<': case '>':
                length = 1; arity = 2;  return true;
                case '-': length = 1; arity = isExpectingInfixOrPostfix ? 2 : 1; return true;
                // Refused where an operand is expected, so "/2" does not parse.
                case '/': if (isExpectingInfixOrPostfix) { length = 1; arity = 2; return true; } break;
            }
            length = 0; arity = 0; return false;
        }
        /// <summary>
        /// Reads a lowercased run of letters, digits and '$'. "sin" and "cos" come back as "sin("
        /// and "cos(" with isFunction set. Under SINGLE_LETTER_VARIABLES the run must be exactly
        /// one character, so "xy" is refused rather than split into x and y.
        /// </summary>
        public static bool IsName(string str, int start, out int length, out string name, out bool isFunction, EParseOptions options) {
            name = null;
            isFunction = false;
            var strLen = str.Length;
            var idx = start;
            var builder = "";
            while (idx < strLen) {
                var chr = Char.ToLower(str[idx]);
                if (('a' <= chr && chr <= 'z') || ('0' <= chr && chr <= '9')) { builder += chr; ++idx; }
                else if (idx < strLen && '$' == str[idx]) { builder += "$"; ++idx; }
                else { break; }
            }
            switch (builder) {
                case "sin": case "cos":
                length = idx - start;
                name = builder + "(";
                isFunction = true;
                return true;
            }
            if ((options & EParseOptions.SINGLE_LETTER_VARIABLES) == EParseOptions.SINGLE_LETTER_VARIABLES ? builder.Length == 1 : 0 < builder.Length) {
                length = idx - start;
                name = builder;
                return true;
            }
            length = 0;
            return false;
        }
        /// <summary>
        /// On a false return the caller must discard whatever the callbacks collected. onEnd
        /// receives the length of the whitespace-free expression.
        /// </summary>
        public static bool ParseExpression(string expr, Action<string, float> onNumber, Action<string, int> onOperator, Action<string> onOpenParenthesis, Action onCloseParenthesis, Action<string> onVariable, Action onSeparator, Action<int> onEnd, EParseOptions parseOptions) {
            // All whitespace goes first, so "1 2" reads as the number 12.
            expr = _sMatchWhitespace.Replace(expr, "");
            var idx = 0;
            var exprLen = expr.Length;
            var bracketCount = 0;
            // Counts operators in a row since the last operand or bracket; a second one fails the
            // parse unless IMPLICIT_MULTIPLICATION is set, so "2*-3" needs ALGEBRA.
            var explicitOperatorCount = 0;
            var isExpectingOperand = true;
            var isImplicitMultiplication = (parseOptions & EParseOptions.IMPLICIT_MULTIPLICATION) != EParseOptions.NONE;
            while (idx < exprLen) {
                // ')' closes only while a bracket is open; otherwise it falls through to
                // IsOperator.
                if (0 < bracketCount && expr[idx] == ')') { onCloseParenthesis(); ++idx; --bracketCount; explicitOperatorCount = 0; isExpectingOperand = false; continue; }
                int tokenLen;
                float value;
                int arity;
                string varName;
                bool isFunction;
                if (IsNumber(expr, idx, out tokenLen, out value)) {
                    if (isExpectingOperand || isImplicitMultiplication) {
                        // Under IMPLICIT_MULTIPLICATION an operand right after another gets a '*'
                        // first: "2x" is reported as 2, *, x.
                        if (!isExpectingOperand) { onOperator("*", 2); }
                        onNumber(expr.Substring(idx, tokenLen), value); explicitOperatorCount = 0; isExpectingOperand = false;
                    }
                    // An operand straight after another, with no implicit multiplication, does not parse.
                    else { tokenLen = 0; }
                }
                else if (IsOperator(expr, idx, !isExpectingOperand, out tokenLen, out arity)) {
                    var opStr = expr.Substring(idx, tokenLen).ToLowerInvariant();
                    // With implicit multiplication, "2(x)" and "2sin(x)" emit "*" before the bracket or function too.
                    if (isImplicitMultiplication && !isExpectingOperand && (opStr == "(" || opStr == "sin" || opStr == "cos")) { onOperator("*", 2); }
                    switch (opStr) {
                        case "sin": onOperator(opStr, arity); isExpectingOperand = true; break;
                        case "cos": onOperator(opStr, arity); isExpectingOperand = true; break;
                        case "(": onOpenParenthesis(opStr); ++bracketCount; explicitOperatorCount = 0; isExpectingOperand = true; break;
                        case ",": onSeparator(); explicitOperatorCount = 0; isExpectingOperand = true; break;
                        default:
                        if (isExpectingOperand && opStr.Equals("-")) { opStr = "_"; arity = 1; }
                        onOperator(opStr, arity);
                        ++explicitOperatorCount;
                        isExpectingOperand = true;
                        break;
                    }
                }
                else if (IsName(expr, idx, out tokenLen, out varName, out isFunction, parseOptions)) {
                    if (isExpectingOperand || isImplicitMultiplication) {
                        if (!isExpectingOperand) { onOperator("*", 2); }
                        onVariable(varName); explicitOperatorCount = 0; isExpectingOperand = false;
                    }
                    else { tokenLen = 0; }
                }
                // tokenLen 0 means no reader matched, or an operand followed another without
                // implicit multiplication, as in "(1)2" under PROGRAM.
                if (tokenLen == 0) { UnityEngine.Debug.LogError(LOG_TAG + "Cannot parse at index " + idx + ": '" + expr[idx] + "'"); return false; }
                else if (1 < explicitOperatorCount && !isImplicitMultiplication) { UnityEngine.Debug.LogError(LOG_TAG + "Cannot parse multiple bracketless operators in a row '" + expr[idx] + "'"); return false; }
                else { idx += tokenLen; }
            }
            // An unclosed '(' fails here, so onEnd is never called with brackets open.
            if (0 < bracketCount) { UnityEngine.Debug.LogError(LOG_TAG + "Cannot parse with unmatched bracket(s), bracket count: " + bracketCount); return false; }
            onEnd(idx);
            return true;
        }
        #endregion // Static Methods

        #region Static Constructor
        static SimpleMathParser() => _sMatchWhitespace = new Regex(@"\s+");
        #endregion // Static Constructor

        #region Public Types
        [Flags]
        public enum EParseOptions { NONE = 0x0, IMPLICIT_MULTIPLICATION = 0x1, SINGLE_LETTER_VARIABLES = 0x2, ALGEBRA = IMPLICIT_MULTIPLICATION | SINGLE_LETTER_VARIABLES, PROGRAM = NONE }
        #endregion // Public Types
    }
}
