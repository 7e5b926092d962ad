/*
 * Evaluates an infix maths string to a float. Each evaluation reruns
 * SimpleMathParser.ParseExpression, whose callbacks apply the shunting-yard method into _rpnTokens
 * using the precedence table in _sOperators, then walks those postfix tokens on a ValueStack.
 * Names the evaluator does not know go to the caller's DNamedTokenHandler, which can push a value
 * for them. The static helpers build a one-off instance per call, and any failure gives false or a
 * result of 0.
 */
using System.Collections.Generic;

namespace PrinoLix {
    public partial class SimpleMathExpression {
        #region Variables
        private const string LOG_TAG = "[SimpleMathExpression] ";
        /// <summary>
        /// GetOperatorPrecedence ranks '(' at 10, above the highest table entry (4); on the
        /// shunting-yard stack it is pushed with precedence 0 instead.
        /// </summary>
        private const int OPERATOR_PRECEDENCE_OPEN_BRACKET = 10;
        private static Operator[] _sOperators; // Defined below
        private string _expr;
        private SimpleMathParser.EParseOptions _parseOptions;
        private List<RpnToken> _rpnTokens;
        /// <summary>
        /// One-entry cache of the last operator FindOperator matched; a miss leaves it unchanged.
        /// </summary>
        private string _cachedOpStr;
        private Operator _cachedOp;
        #endregion // Variables

        #region Constructor
        public SimpleMathExpression(string expr, SimpleMathParser.EParseOptions parseOptions) { _expr = expr; _parseOptions = parseOptions; _rpnTokens = new List<RpnToken>(); }
        #endregion // Constructor

        #region Static Methods
        public static bool TryEvaluate(string expr, SimpleMathParser.EParseOptions parseOptions, DNamedTokenHandler namedTokenHandler, out float result) { return new SimpleMathExpression(expr, parseOptions).TryEvaluate(namedTokenHandler, out result); }
        public static float Evaluate(string expr, SimpleMathParser.EParseOptions parseOptions, DNamedTokenHandler namedTokenHandler) { return new SimpleMathExpression(expr, parseOptions).Evaluate(namedTokenHandler); }
        public static float EvaluateForX(string expr, float x) { return new SimpleMathExpression(expr, SimpleMathParser.EParseOptions.ALGEBRA).EvaluateForX(x); }
        #endregion // Static Methods

        #region Methods
        public bool TryEvaluate(DNamedTokenHandler namedTokenHandler, out float result) { return EvaluateRpn(namedTokenHandler, out result); }
        /// <summary>
        /// Drops the success flag; every failure path in EvaluateRpn sets the result to 0, so
        /// failure returns 0.
        /// </summary>
        public float Evaluate(DNamedTokenHandler namedTokenHandler) { float result; TryEvaluate(namedTokenHandler, out result); return result; }
        /// <summary>
        /// Uses the ALGEBRA options. The parser lowercases names, so "X" matches too; any other
        /// name fails and gives 0. For "2x+1" at x = 3 the postfix is 2 x * 1 +, giving 7.
        /// </summary>
        public float EvaluateForX(float x) {
            return Evaluate((name, stack) => {
                if (name.Equals("x")) { stack.PushValues(x); return true; }
                else return false;
            });
        }
        /// <summary>
        /// Shunting-yard conversion to postfix. It is rebuilt on every evaluation, and false if the
        /// expression does not parse.
        /// </summary>
        private bool CreateRpn() {
            _rpnTokens.Clear();
            var opStack = new Stack<Operator>();
            // The lambdas are, in order, ParseExpression's number, operator, open-bracket,
            // close-bracket, name, separator and end callbacks.
            return SimpleMathParser.ParseExpression(_expr, (str, val) => { _rpnTokens.Add(new RpnToken() { _str = str, _value = val }); }, (opStr, opArity) => {
                var o1 = FindOperator(opStr);
                // Symbols the parser accepts but the table lacks, such as '=' or '<', are dropped
                // here, so "2=3" leaves two values and EvaluateRpn fails.
                if (o1 != null) {
                    while (opStack.Count > 0) {
                        var o2 = opStack.Peek();
                        // Pops while the stacked operator binds at least as tightly
                        // (left-associative incoming) or strictly tighter (right-associative). A
                        // '(' sits on the stack with precedence 0, so popping stops there. "2*3+4"
                        // gives 2 3 * 4 +, while "2^3^2" gives 2 3 2 ^ ^ = 512.
                        if (!((o1._left && o1._prec <= o2._prec) || (!o1._left && o1._prec < o2._prec))) { break; }
                        _rpnTokens.Add(new RpnToken() { _str = opStack.Pop()._str });
                    }
                    opStack.Push(o1);
                }
            }, funcName => opStack.Push(new Operator { _str = funcName, _prec = 0, _left = true }),
            () => {
                // Pops back to the matching '(' and discards it; a function pushed before the
                // bracket stays until a lower-precedence operator or the end pops it, so
                // "sin(x)+1" gives x sin 1 +.
                while (opStack.Count > 0) {
                    var opStr = opStack.Pop()._str;
                    if (opStr.Equals("(")) { break; }
                    _rpnTokens.Add(new RpnToken() { _str = opStr });
                }
            }, varName => _rpnTokens.Add(new RpnToken() { _str = varName }), () => { opStack.Clear(); }, _ => {
                while (opStack.Count > 0) {
                    var opStr = opStack.Pop()._str;
                    if (opStr.Equals("(")) { UnityEngine.Debug.LogError(LOG_TAG + "Parentheses mismatched: " + _expr); break; }
                    _rpnTokens.Add(new RpnToken() { _str = opStr });
                }
            }, _parseOptions);
        }
        private Operator FindOperator(string opStr) {
            // Compared with Equals, so matching is case-sensitive; the parser lowercases operators
            // before they arrive.
            if (_cachedOpStr != null && _cachedOpStr.Equals(opStr)) { return _cachedOp; }
            foreach (var o in _sOperators) { if (o._str.Equals(opStr)) { (_cachedOpStr, _cachedOp) = (opStr, o); return o; } }
            return null;
        }
        private bool IsOperator(string token) { return token.Equals("(") || token.Equals(")") || FindOperator(token) != null; }
        private int GetOperatorPrecedence(string op) { return op.Equals("(") ? OPERATOR_PRECEDENCE_OPEN_BRACKET : FindOperator(op)._prec; }
        private bool IsOperatorLeftAssociative(string op) { return op.Equals("(") || FindOperator(op)._left; }
        private bool EvaluateRpn(DNamedTokenHandler namedTokenHandler, out float result) {
            if (!CreateRpn()) { result = 0f; return false; }
            var valueStack = new ValueStack();
            // PopValues fills this top of stack first, so for "7-2" (postfix 7 2 -) it holds [2,
            // 7], giving rhs 2, lhs 7 and 5.
            var operands = new float[2];
            float lhs = 0f, rhs = 0f;
            var lacksOperands = false;
            // A missing operand does not stop the loop: the operator pushes nothing, lacksOperands
            // is set, and the check after the loop fails the evaluation.
            System.Func<bool> leftAndRightAreNumbers = () => {
                if (!valueStack.PopValues(2, operands)) { lacksOperands = true; return false; }
                rhs = operands[0]; lhs = operands[1]; return true;
            };
            System.Func<bool> operandIsNumber = () => {
                if (!valueStack.PopValues(1, operands)) { lacksOperands = true; return false; }
                lhs = operands[0]; return true;
            };
            foreach (var o in _rpnTokens) {
                if (o._value.HasValue) { valueStack.PushValues(o._value.Value); }
                else {
                    switch (o._str) {
                        case "^": if (leftAndRightAreNumbers()) { valueStack.PushValues(UnityEngine.Mathf.Pow(lhs, rhs)); } break;
                        // Float remainder keeps lhs's sign: -7 % 3 gives -1.
                        case "%": if (leftAndRightAreNumbers()) { valueStack.PushValues(lhs % rhs); } break;
                        case "mod":
                        if (leftAndRightAreNumbers()) {
                            // Keeps lhs's fraction: 7.5 mod 2 gives 7 % 2 + 0.5 = 1.5. rhs is
                            // truncated, so an rhs between -1 and 1 becomes 0, and the evaluation
                            // fails as integer % by 0 cannot be taken.
                            var i = (int)lhs; var f = lhs - i;
                            if ((int)rhs == 0) { result = 0f; return false; }
                            valueStack.PushValues((i % (int)rhs) + f);
                        }
                        break;
                        case "*": if (leftAndRightAreNumbers()) { valueStack.PushValues(lhs * rhs); } break;
                        // Float division: dividing by 0 gives an infinity or NaN, not a failure.
                        case "/": if (leftAndRightAreNumbers()) { valueStack.PushValues(lhs / rhs); } break;
                        case "x/": // Swapped order of input
                        // Postfix 2 8 x/ gives 8 / 2 = 4.
                        if (leftAndRightAreNumbers()) { valueStack.PushValues(rhs / lhs); }
                        break;
                        case "+": if (leftAndRightAreNumbers()) { valueStack.PushValues(lhs + rhs); } break;
                        case "-": if (leftAndRightAreNumbers()) { valueStack.PushValues(lhs - rhs); } break;
                        // Unary minus, which the parser emits for a '-' where an operand is
                        // expected.
                        case "_": if (operandIsNumber()) { valueStack.PushValues(-lhs); } break;
                        // Mathf.Sin and Mathf.Cos take radians.
                        case "sin": if (operandIsNumber()) { valueStack.PushValues(UnityEngine.Mathf.Sin(lhs)); } break;
                        case "cos": if (operandIsNumber()) { valueStack.PushValues(UnityEngine.Mathf.Cos(lhs)); } break;
                        #region Not operators but a continuation of parsing, so going with it
                        // Just allow it, regardless of whether it's following an operator or not
                        case "sin(": break; case "cos(": break;
                        #endregion // Not operators but a continuation of parsing, so going with it
                        default:
                        // Names go to the caller. A false return aborts the whole evaluation with
                        // 0.
                        if (!namedTokenHandler(o._str, valueStack)) { result = 0f; return false; }
                        break;
                    }
                }
            }
            // An operator lacking operands, an empty stack, or several values left over (operands
            // with no operator between them) means failure.
            if (lacksOperands || valueStack.Count != 1) { result = 0f; return false; }
            result = valueStack.Pop(); return true;
        }
        #endregion // Methods

        #region Private Classes
        private class ValueStack : Stack<float>, IValueStack {
            /// <summary>
            /// Pops popCount values, top first, only when 0 to 4 are asked for and both the stack
            /// and the array hold enough; otherwise nothing is popped, the array is zeroed and
            /// false is returned. A popCount of 0 succeeds without change.
            /// </summary>
            public bool PopValues(int popCount, float[] values) {
                if (0 <= popCount && popCount <= 4 && values != null && popCount <= Count && popCount <= values.Length) {
                    for (int i = 0; i < popCount; ++i) { values[i] = Pop(); }
                    return true;
                }
                UnityEngine.Debug.LogError(LOG_TAG + "Not enough values on the stack to pop " + popCount + " values");
                if (values != null) { for (int i = 0; i < values.Length; ++i) { values[i] = 0f; } }
                return false;
            }
            /// <summary>
            /// Pushes in argument order, so the last argument ends on top.
            /// </summary>
            public void PushValues(params float[] values) { for (int i = 0; i < values.Length; ++i) Push(values[i]); }
        }
        #endregion // Private Classes

        #region Static Constructor
        /// <summary>
        /// Higher _prec binds tighter: + and - are 2; *, /, x/, % and mod are 3; sin, cos, ^ and
        /// unary _ are 4. _left is left false for ^ and _, making them right-associative, so "-2^2"
        /// gives 2 2 ^ _ = -4.
        /// </summary>
        static SimpleMathExpression() => _sOperators = new Operator[] {
            #region Definitions
            new Operator { _str = "sin", _prec = 4, _left = true },
            new Operator { _str = "cos", _prec = 4, _left = true },
            new Operator { _str = "+", _prec = 2, _left = true },
            new Operator { _str = "-", _prec = 2, _left = true },
            new Operator { _str = "*", _prec = 3, _left = true },
            new Operator { _str = "/", _prec = 3, _left = true },
            new Operator { _str = "x/", _prec = 3, _left = true },
            new Operator { _str = "%", _prec = 3, _left = true },
            new Operator { _str = "mod", _prec = 3, _left = true },
            new Operator { _str = "^", _prec = 4 },
            new Operator { _str = "_", _prec = 4 }
            #endregion // Definitions
        };
        #endregion // Static Constructor

        #region Private Types
        private delegate bool DGetNextToken(out string token);
        #endregion // Private Types

        #region Public Types
        /// <summary>
        /// name arrives lowercased from the parser; the handler pushes its value and returns true,
        /// or returns false to fail the whole evaluation.
        /// </summary>
        public delegate bool DNamedTokenHandler(string name, IValueStack valueStack);
        public interface IValueStack { void PushValues(params float[] values); bool PopValues(int popCount, float[] values); }
        private class Operator { public string _str; public int _prec; public bool _left; }
        /// <summary>
        /// _value is set for numbers; operators and names carry only _str, which picks the
        /// evaluator's case.
        /// </summary>
        private struct RpnToken { public string _str; public float? _value; }
        #endregion // Public Types
    }
}
