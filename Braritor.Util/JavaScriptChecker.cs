/*
 * Finds @name tags in script text and records where each one sits. The regular expressions match
 * an @ followed by letters, digits, underscores or Hangul syllables, together with the one
 * non-word character before it. Each search therefore prepends "\r\n", so a tag at the very start
 * of the text can match. MatchBaseData turns a match position into a row, a column and the line's
 * text, and MatchData adds the bare tag name. ReplaceScript rewrites method-style tags through
 * TagMatchData and then strips the prefix again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Braritor.Util
{
    public class JavaScriptChecker
    {
        private static readonly Regex _TagNameExpression = new Regex(@"[^_0-9a-zA-Z가-힣]@[_0-9a-zA-Z가-힣]+");

        private static readonly Regex _TagMethodExpression = new Regex(@"[^_0-9a-zA-Z가-힣]@[_0-9a-zA-Z가-힣]+(\r)*(\n)*\.");

        public static List<MatchData> AtKeyword(string originName, string originData)
        {
            var results = new List<MatchData>();
            try
            {
                var matches = _TagNameExpression.Matches("\r\n" + originData);
                foreach (Match match in matches)
                {
                    if (match.Index <= -1)
                    {
                        continue;
                    }

                    results.Add(new MatchData(originName, originData, match));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return results;
        }

        public static List<TagMatchData> AtKeywordWithMethod(string originName, string originData)
        {
            var results = new List<TagMatchData>();

            try
            {
                var matchs = _TagMethodExpression.Matches("\r\n" + originData).Cast<Match>()
                    .Select(m => new TagMatchData(originName, originData, m, m.Value.Split(new[] {'.'}, 2)));
                results.AddRange(matchs);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return results;
        }

        public static string ReplaceScript(string origin)
        {
            var _tmp = "\r\n" + origin;
            var matchs = _TagMethodExpression.Matches(_tmp).Cast<Match>()
                .Select(m => new TagMatchData(string.Empty, origin, m, m.Value.Split(new[] {'.'}, 2)));
            foreach (var match in matchs)
            {
                // Replaces every occurrence of each match's MatchString in the text with its
                // GetConvert result.
                _tmp = _tmp.Replace(match.MatchString, match.GetConvert());
            }

            return _tmp.Substring(_tmp.StartsWith("\r\n", StringComparison.Ordinal) ? 2 : 1); // 매칭을 위해 붙인 "\r\n"을 뗀다.
        }
    }

    public class MatchBaseData
    {
        public string OriginName { get; private set; }

        public string OriginData { get; private set; }

        public string Type { get; private set; }

        public Match Match { get; private set; }

        public string LineData { get; private set; }

        public int Row { get; private set; }

        public int Col { get; private set; }

        protected MatchBaseData()
        {
        }

        protected MatchBaseData(string originName, string originData, Match match) : this()
        {
            OriginName = originName;
            OriginData = originData;
            _SetData(match);
        }

        /// <summary>
        /// Row and Col come from the text before the match. For OriginData "ab\ncd@x" and index 5,
        /// the text before is "ab\ncd" and the line starts at 3, so Row is 2 and Col is 2
        /// (zero-based). LineData is "cd@x", with CR, LF and tab trimmed from its ends. An index
        /// past the end leaves Row, Col and LineData unset.
        /// </summary>
        private void _SetData(Match match)
        {
            int preindex = 0;
            int index = match.Index;
            int length = OriginData.Length;
            if (index <= length)
            {
                #region temp

                var Preline = OriginData.Substring(preindex, index - preindex);

                int bindex = Preline.LastIndexOf('\n') + 1;
                int aindex = OriginData.IndexOf('\n', bindex);
                Row = Preline.Count(d => d.Equals('\n')) + 1;
                Col = index - bindex;

                LineData = OriginData.Substring(bindex, (aindex < 0 ? length : aindex) - bindex)
                    ?.Trim(new[] {'\r', '\n', '\t'});

                #endregion
            }

            Match = match;
        }

        public override string ToString()
        {
            // Formats as "name - (row,col) : line", for example "a.js - (2,2) : cd@x".
            var pos = string.Format("{0} - ({1},{2}) : ", OriginName, Row, Col);
            return string.Format("{0}{1}", pos, LineData);
        }
    }

    public class MatchData : MatchBaseData
    {
        public const string TYP_METHOD = "Method";

        public const string TYP_VARIABLE = "Variable";

        public string MatchName { get; private set; }

        protected MatchData()
        {
        }

        public MatchData(string originName, string originData, Match match) : base(originName, originData, match)
        {
            _SetMatchName(match);
        }

        private void _SetMatchName(Match match)
        {
            if (match != null)
            {
                var index = match.Value.IndexOf('@') + 1;
                MatchName = match.Value.Substring(index, match.Length - index);
            }
        }
    }
}
