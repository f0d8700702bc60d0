/*
 * Recursive-descent evaluator for boolean text made of True, False, !, &&, || and parentheses.
 * Compute starts at Or, which calls And, which calls Not, so ! binds tightest and || loosest. All
 * levels share one cursor, _Pos, which Take and Skip move forward. E.g. "True || False && !False"
 * parses as True || (False && True) and gives true.
 */
using System;

namespace DorreVo.Model
{
    /// <summary>
    /// 组合条件的逻辑表达式：True/False 以 &amp;&amp;、||、! 和括号组合（子条件结果替换 $name$ 之后的文本）
    /// </summary>
    public class Expression
    {
        private readonly string _Text;
        private int _Pos;

        public Expression(string text)
        {
            _Text = text ?? "";
        }

        public bool Compute()
        {
            // Resetting the cursor lets the same instance be computed again; empty or null text
            // throws at the first value.
            _Pos = 0;
            bool result = Or();
            // Anything left after the top-level expression, such as an unmatched ')', is an error
            // rather than being ignored.
            Skip();
            if (_Pos < _Text.Length)
            {
                throw new FormatException("unexpected '" + _Text.Substring(_Pos) + "'");
            }
            return result;
        }

        private bool Or()
        {
            bool result = And();
            while (Take("||"))
            {
                // The non-short-circuit | still parses the right operand, which must happen to
                // move the cursor past it even when the result is already known.
                result = And() | result;
            }
            return result;
        }

        private bool And()
        {
            bool result = Not();
            while (Take("&&"))
            {
                result = Not() & result;
            }
            return result;
        }

        private bool Not()
        {
            if (Take("!"))
            {
                return !Not();
            }
            if (Take("("))
            {
                bool inner = Or();
                if (!Take(")"))
                {
                    throw new FormatException("')' expected");
                }
                return inner;
            }
            if (Take(bool.TrueString))
            {
                return true;
            }
            if (Take(bool.FalseString))
            {
                return false;
            }
            throw new FormatException("value expected at " + _Pos);
        }

        private bool Take(string token)
        {
            Skip();
            // Tokens match ignoring case, so true and TRUE also parse; a value is matched as a
            // prefix, so "Truex" leaves x for Compute to reject.
            if (string.Compare(_Text, _Pos, token, 0, token.Length, StringComparison.OrdinalIgnoreCase) == 0)
            {
                _Pos += token.Length;
                return true;
            }
            return false;
        }

        private void Skip()
        {
            while (_Pos < _Text.Length && char.IsWhiteSpace(_Text[_Pos]))
            {
                _Pos++;
            }
        }
    }
}
