/*
 * Splits the script text into code, whitespace, literal and comment pieces, lets each public
 * method rewrite only whitespace pieces (CommentTrim also drops comments), then joins the pieces
 * again. Quoted strings, backtick templates and regular expression literals become single Literal
 * pieces, so their contents never change. _TrimAround serves the five operator trims and keeps a
 * space wherever removing it would fuse two characters into another token. Every call splits the
 * text afresh, so the methods can be chained in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Braritor.Util
{
    /// <summary>
    /// 스크립트 압축용 문자열 확장 메서드
    /// (문자열, 템플릿, 정규식 리터럴과 주석 안은 건드리지 않는다)
    /// </summary>
    public static class StringExtensions
    {
        #region Types

        private enum _PieceKinds
        {
            Code,
            WhiteSpace,
            Literal,
            Comment,
        }

        /// <summary>
        /// Text is mutable so methods rewrite pieces in place before _Join. The class keeps
        /// reference equality, which the HashSet in CommentTrim relies on.
        /// </summary>
        private class _Piece
        {
            public _PieceKinds Kind;

            public string Text;

            public _Piece(_PieceKinds kind, string text)
            {
                this.Kind = kind;
                this.Text = text;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Characters after which a '/' begins a regular expression rather than a division, as in
        /// "x = /a/". IndexOf reads the "+-*" run as three plain characters, not a range.
        /// </summary>
        private const string _REGEX_PREFIX = "(,=:[!&|?{};+-*/%<>~^";

        /// <summary>
        /// Words after which '/' still begins a regular expression, as in "return /a/";
        /// _IsRegexStart matches them only as whole words.
        /// </summary>
        private static readonly string[] _RegexKeywords =
        {
            "return", "typeof", "case", "do", "else", "in", "of", "new", "delete", "void", "throw", "instanceof",
            "yield", "await",
        };

        /// <summary>
        /// 붙이면 다른 토큰(또는 주석)이 되는 두 글자
        /// </summary>
        private static readonly string[] _JoinTokens =
        {
            "++", "--", "+=", "-=", "*=", "/=", "%=", "==", "!=", "<=", ">=", "&=", "|=", "^=", "**", "<<", ">>",
            "&&", "||", "??", "=>", "//", "/*", "?.", "..", "<!",
        };

        #endregion

        #region Extension Methods

        /// <summary>
        /// 줄 앞뒤 공백과 빈 줄을 없애고, 줄 안의 연속 공백은 하나로 접는다.
        /// </summary>
        public static string WhiteSpaceTrim(this string source)
        {
            // Whitespace inside literals and comments is kept. A whitespace piece at either end is
            // the text's leading or trailing run and becomes empty; the rest fold, so "a  =\n\n
            // b" becomes "a =\nb". A null source throws NullReferenceException in _Split, and an
            // empty one gives an empty string.
            var pieces = _Split(source);
            for (var i = 0; i < pieces.Count; i++)
            {
                if (pieces[i].Kind == _PieceKinds.WhiteSpace)
                {
                    pieces[i].Text = (i == 0 || i == pieces.Count - 1) ? string.Empty : _Fold(pieces[i].Text);
                }
            }

            return _Join(pieces);
        }

        /// <summary>
        /// 주석(// ..., /* ... */)을 없앤다. 주석이 가르던 자리는 공백 하나나 줄바꿈 하나로 남긴다.
        /// </summary>
        public static string CommentTrim(this string source)
        {
            var pieces = _Split(source);
            var results = new List<_Piece>();
            // Holds the separator pieces that took in a comment. Only these are folded or emptied
            // later, so whitespace away from comments stays as it was.
            var merged = new HashSet<_Piece>();
            foreach (var piece in pieces)
            {
                var last = results.LastOrDefault();
                if (piece.Kind == _PieceKinds.Comment)
                {
                    var space = (piece.Text.StartsWith("//") || piece.Text.IndexOfAny(new[] {'\r', '\n'}) >= 0)
                        ? (piece.Text.Contains("\r\n") ? "\r\n" : "\n")
                        : " ";
                    if (last != null && last.Kind == _PieceKinds.WhiteSpace)
                    {
                        last.Text += space;
                    }
                    else
                    {
                        last = new _Piece(_PieceKinds.WhiteSpace, space);
                        results.Add(last);
                    }

                    merged.Add(last);
                }
                else if (piece.Kind == _PieceKinds.WhiteSpace && last != null && merged.Contains(last))
                {
                    // _Split never yields two whitespace pieces in a row, so whitespace can only
                    // follow whitespace here when a comment stood between them.
                    last.Text += piece.Text;
                }
                else
                {
                    results.Add(piece);
                }
            }

            for (var i = 0; i < results.Count; i++)
            {
                if (merged.Contains(results[i]))
                {
                    // Example: "a // c\r\nb" builds the separator " \n\r\n", which folds to "\r\n"
                    // and gives "a\r\nb". A comment at the very start or end leaves an empty
                    // piece, so "// h\nx" becomes "x".
                    results[i].Text = (i == 0 || i == results.Count - 1) ? string.Empty : _Fold(results[i].Text);
                }
            }

            return _Join(results);
        }

        /// <summary>
        /// 산술 연산자(+ - * / %) 앞뒤의 공백을 없앤다.
        /// </summary>
        public static string ArithmeticOpTrim(this string source)
        {
            return _TrimAround(source, "+-*/%");
        }

        /// <summary>
        /// 괄호(( ) [ ] { }) 앞뒤의 공백을 없앤다.
        /// </summary>
        public static string BracketTrim(this string source)
        {
            return _TrimAround(source, "()[]{}");
        }

        /// <summary>
        /// '=' 앞뒤의 공백을 없앤다.
        /// </summary>
        public static string EqualSignTrim(this string source)
        {
            return _TrimAround(source, "=");
        }

        /// <summary>
        /// ',' 앞뒤의 공백을 없앤다.
        /// </summary>
        public static string CommaTrim(this string source)
        {
            return _TrimAround(source, ",");
        }

        /// <summary>
        /// ':' 앞뒤의 공백을 없앤다.
        /// </summary>
        public static string ColonTrim(this string source)
        {
            return _TrimAround(source, ":");
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// 대상 문자 앞뒤의 줄 안 공백을 없앤다. 붙여서 다른 토큰이 되는 곳은 남긴다.
        /// </summary>
        private static string _TrimAround(string source, string targets)
        {
            var pieces = _Split(source);
            // The loop skips the first and last piece so every space has both neighbours. Pieces
            // from _Split are never empty, so the character indexing below stays in range.
            for (var i = 1; i < pieces.Count - 1; i++)
            {
                var piece = pieces[i];
                // Runs that contain a line break are kept; only spaces within a line are removed.
                if (piece.Kind != _PieceKinds.WhiteSpace || piece.Text.IndexOfAny(new[] {'\r', '\n'}) >= 0)
                {
                    continue;
                }

                var prev = pieces[i - 1];
                var next = pieces[i + 1];
                var prevChar = prev.Text[prev.Text.Length - 1];
                var nextChar = next.Text[0];
                // Only Code neighbours count, so a target character at the edge of a literal or
                // comment does not cause removal from that side.
                var isTarget = (prev.Kind == _PieceKinds.Code && targets.IndexOf(prevChar) >= 0)
                               || (next.Kind == _PieceKinds.Code && targets.IndexOf(nextChar) >= 0);
                // Example: in "a + +b" the first space goes, but the second forms "++" and stays,
                // giving "a+ +b".
                if (isTarget && !_JoinTokens.Contains(new string(new[] {prevChar, nextChar})))
                {
                    piece.Text = string.Empty;
                }
            }

            return _Join(pieces);
        }

        /// <summary>
        /// 공백 덩어리를 줄바꿈 하나 또는 공백 하나로 접는다.
        /// </summary>
        private static string _Fold(string space)
        {
            // CRLF wins over LF, and LF over a lone CR; anything else becomes one space. So "
            // \r\n\r\n  " gives "\r\n", and blank lines and indentation disappear.
            if (space.Contains("\r\n"))
            {
                return "\r\n";
            }

            if (space.Contains('\n'))
            {
                return "\n";
            }

            return space.Contains('\r') ? "\r" : " ";
        }

        private static string _Join(List<_Piece> pieces)
        {
            var builder = new StringBuilder();
            foreach (var piece in pieces)
            {
                builder.Append(piece.Text);
            }

            return builder.ToString();
        }

        /// <summary>
        /// 스크립트를 코드, 공백, 리터럴, 주석 조각으로 나눈다.
        /// </summary>
        private static List<_Piece> _Split(string source)
        {
            // Code characters gather in the builder and are flushed as one Code piece when another
            // kind of piece starts, so no two Code pieces or two whitespace pieces are ever
            // adjacent.
            var pieces = new List<_Piece>();
            var code = new StringBuilder();
            // Index of the last code character, or of the last character of the latest literal.
            // Whitespace and comments leave it unchanged, so _IsRegexStart looks past them.
            var prevSignificant = -1;
            // Stays true after a literal until the next code character, so the '/' in "'a' / 2" is
            // read as division.
            var prevLiteral = false;
            var index = 0;
            while (index < source.Length)
            {
                var ch = source[index];
                var next = index + 1 < source.Length ? source[index + 1] : '\0';
                int end;
                _PieceKinds kind;
                if (char.IsWhiteSpace(ch))
                {
                    end = index;
                    while (end < source.Length && char.IsWhiteSpace(source[end]))
                    {
                        end++;
                    }

                    kind = _PieceKinds.WhiteSpace;
                }
                else if (ch == '/' && next == '/')
                {
                    // The line comment ends before its line break, which then starts the next
                    // whitespace piece.
                    end = source.IndexOfAny(new[] {'\r', '\n'}, index);
                    end = end < 0 ? source.Length : end;
                    kind = _PieceKinds.Comment;
                }
                else if (ch == '/' && next == '*')
                {
                    end = source.IndexOf("*/", index + 2, StringComparison.Ordinal);
                    // An unclosed block comment runs to the end of the source.
                    end = end < 0 ? source.Length : end + 2;
                    kind = _PieceKinds.Comment;
                }
                else if (ch == '"' || ch == '\'' || ch == '`')
                {
                    // Only backtick templates may span lines.
                    end = _LiteralEnd(source, index, ch, ch == '`');
                    kind = _PieceKinds.Literal;
                }
                else if (ch == '/' && !prevLiteral && _IsRegexStart(source, prevSignificant)
                                   && (end = _RegexEnd(source, index)) > index)
                {
                    // Reached only when _RegexEnd found a closing slash on the same line, which
                    // also set end. Otherwise the '/' falls to the code branch. In "x = a / b; r =
                    // /ab+c/g;" the first '/' follows 'a' and stays code; the second follows '='
                    // and becomes the literal "/ab+c/g".
                    kind = _PieceKinds.Literal;
                }
                else
                {
                    code.Append(ch);
                    prevSignificant = index;
                    prevLiteral = false;
                    index++;
                    continue;
                }

                if (code.Length > 0)
                {
                    pieces.Add(new _Piece(_PieceKinds.Code, code.ToString()));
                    code.Clear();
                }

                pieces.Add(new _Piece(kind, source.Substring(index, end - index)));
                if (kind == _PieceKinds.Literal)
                {
                    // Points at the literal's closing character.
                    prevSignificant = end - 1;
                    prevLiteral = true;
                }

                index = end;
            }

            if (code.Length > 0)
            {
                pieces.Add(new _Piece(_PieceKinds.Code, code.ToString()));
            }

            return pieces;
        }

        /// <summary>
        /// 따옴표/템플릿 리터럴의 끝(닫는 따옴표 다음) 위치
        /// </summary>
        private static int _LiteralEnd(string source, int start, char quote, bool multiLine)
        {
            var index = start + 1;
            while (index < source.Length)
            {
                var ch = source[index];
                if (ch == '\\')
                {
                    // A backslash skips the escaped character, or a backslash-CRLF continuation as
                    // a whole. A trailing backslash can step past the end, which ends the loop at
                    // source.Length.
                    index += (index + 2 < source.Length && source[index + 1] == '\r' && source[index + 2] == '\n') ? 3 : 2;
                    continue;
                }

                if (ch == quote)
                {
                    return index + 1;
                }

                // A quoted string reaching a line break ends just before it without a closing
                // quote, leaving the break as whitespace.
                if (!multiLine && (ch == '\r' || ch == '\n'))
                {
                    return index;
                }

                index++;
            }

            return source.Length;
        }

        /// <summary>
        /// '/'가 나눗셈이 아니라 정규식 리터럴의 시작인지 (앞의 의미 있는 글자로 판단)
        /// </summary>
        private static bool _IsRegexStart(string source, int prevSignificant)
        {
            // A '/' with nothing before it starts a regular expression.
            if (prevSignificant < 0)
            {
                return true;
            }

            var prev = source[prevSignificant];
            // After "++" or "--", as in "i++ / 2", the slash is division.
            if ((prev == '+' || prev == '-') && prevSignificant > 0 && source[prevSignificant - 1] == prev)
            {
                return false;
            }

            if (_REGEX_PREFIX.IndexOf(prev) >= 0)
            {
                return true;
            }

            // Walks back over letters to the start of the word that ends at prev. That word must
            // not follow a word character, so "return /a/" counts, but "_return /a/" does not.
            // When prev is ')' or a digit, the word is one character and no keyword, so "(a) / 2"
            // stays division.
            var start = prevSignificant;
            while (start > 0 && char.IsLetter(source[start - 1]))
            {
                start--;
            }

            var word = source.Substring(start, prevSignificant - start + 1);
            return (start == 0 || !_IsWordChar(source[start - 1])) && _RegexKeywords.Contains(word);
        }

        private static bool _IsWordChar(char ch)
        {
            return char.IsLetterOrDigit(ch) || ch == '_' || ch == '$';
        }

        /// <summary>
        /// 정규식 리터럴의 끝(플래그 다음) 위치. 같은 줄에서 닫히지 않으면 start를 돌려준다.
        /// </summary>
        private static int _RegexEnd(string source, int start)
        {
            // Tracks a [...] set, inside which '/' does not close the expression, so "/[/]/" is
            // one literal.
            var inClass = false;
            var index = start + 1;
            while (index < source.Length)
            {
                var ch = source[index];
                // Returning start makes _Split treat the '/' as code.
                if (ch == '\r' || ch == '\n')
                {
                    return start;
                }

                if (ch == '\\')
                {
                    index += 2;
                    continue;
                }

                if (ch == '[')
                {
                    inClass = true;
                }
                else if (ch == ']')
                {
                    inClass = false;
                }
                else if (ch == '/' && !inClass)
                {
                    // Skips flags such as g and i after the closing slash.
                    index++;
                    while (index < source.Length && _IsWordChar(source[index]))
                    {
                        index++;
                    }

                    return index;
                }

                index++;
            }

            return start;
        }

        #endregion
    }
}
