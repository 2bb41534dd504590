using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Braritor.Util
{
    /// <summary>
    /// 태그 내에서 매칭된 데이터를 정의합니다.
    /// </summary>
    public class TagMatchData : MatchBaseData
    {
        /// <summary>
        /// Function names emitted by GetConvert in place of the tag call.
        /// </summary>
        public const string SET_TAG = "___NTS_SETTAG";
        public const string GET_VALUE = "___NTS_GETVALUE";
        public const string SET_VALUE = "___NTS_SETVALUE";
        public const string SetTagMethodName = "SetTag";
        public const string SetValueMethodName = "SetValue";
        public const string GetValueMethodName = "GetValue";

        /// <summary>
        /// 매칭된 문자열입니다.
        /// </summary>
        public string MatchString { get; private set; }

        /// <summary>
        /// 매칭된 문장열의 길이입니다.
        /// </summary>
        public int MatchLength { get; private set; }

        /// <summary>
        /// X@ 앞부분의 값입니다.
        /// </summary>
        public string Prefix { get; private set; }

        /// <summary>
        /// X@ 뒷부분의 값입니다.
        /// </summary>
        public string TagName { get; private set; }

        /// <summary>
        /// 사용될 메소드입니다.
        /// </summary>
        public string MethodName { get; private set; }

        /// <summary>
        /// 메소드에 입력되는 인수입니다.
        /// </summary>
        public string Parameter { get; private set; }

        /// <summary>
        /// Parameter 인자에서 Attribute 명칭이 선두에 오는 '@' 문자를 제거합니다.
        /// </summary>
        public string ParameterWithoutAt
        {
            get
            {
                // Removes everything up to and including the first '@', not only a leading one:
                // "a@b" gives "b".
                int index = Parameter.IndexOf('@');

                if (0 <= index)
                {
                    return Parameter.Remove(0,index + 1);
                }
                return Parameter;
            }
        }

        /// <summary>
        /// 매칭된 태그의 처리 결과입니다.
        /// </summary>
        public TagMatchResult TagMatchResult { get; private set; }

        /// <summary>
        /// TagMatchData의 생성자입니다.
        /// </summary>
        protected TagMatchData() : base()
        {
            MatchString = string.Empty;
            MatchLength = 0;
        }

        /// <summary>
        /// TagMatchData의 생성자입니다.
        /// </summary>
        /// <param name="originName">입력값의 문서명입니다.</param>
        /// <param name="originData">입략값의 전체 문서입니다.</param>
        /// <param name="data">이전 데이터를 입력합니다.</param>
        protected TagMatchData(string originName,string originData, MatchBaseData data) : base(originName,originData,data.Match)
        {
            if (data is TagMatchData tagData)
            {
                MatchString = tagData.MatchString;
                MatchLength = tagData.MatchLength;
                Prefix = tagData.Prefix;
                TagName = tagData.TagName;
                MethodName = tagData.MethodName;
                Parameter = tagData.Parameter;
                TagMatchResult = tagData.TagMatchResult;
            }
            else
            {
                MatchString = string.Empty;
                MatchLength = 0;
            }
        }

        /// <summary>
        /// TagMatchData의 생성자입니다.
        /// </summary>
        /// <param name="match">분할된 패턴의 결과가 들어온 Match값입니다.</param>
        /// <param name="splits">전후 조건을 케어하고 남은 문장이 들어옵니다.</param>
        public TagMatchData(string originName,string originData, Match match, string[] splits) : base(originName,originData,match)
        {
            MatchString = string.Empty;
            MatchLength = 0;

            // Any exception while slicing, such as no '@' or no '(', leaves the result as Error.
            try
            {
                if (splits != null && splits.Length > 0)
                {
                    // Order matters: _SetMethodName needs TagName, and each step appends to
                    // MatchString in turn.
                    _SetPrefixData(splits[0]);
                    _SetMethodName();
                    _SetParameter();
                }

                // Runs even without splits. A null MethodName then falls to default and gives
                // InvalidMethodName.
                _SetMatchResult();
            }
            catch (Exception)
            {
                TagMatchResult = TagMatchResult.Error;
            }
        }

        /// <summary>
        /// Prefix와 태그 이름을 설정합니다.
        /// </summary>
        /// <param name="value">'{'기호 및 '@' 문자를 포함하는 문장입니다.</param>
        private void _SetPrefixData(string value)
        {
            // With no '@', IndexOf is -1 and Substring throws, which the constructor turns into
            // Error.
            Prefix = value.Substring(0,value.IndexOf('@'));
            TagName = value.Substring(value.IndexOf('@') + 1);
            MatchString += value;
        }

        /// <summary>
        /// 사용할 메소드 명을 설정합니다.
        /// </summary>
        private void _SetMethodName()
        {
            var start = Match.Index + TagName.Length + 1;
            var end = OriginData.IndexOf('(',Match.Index);
            MethodName = OriginData.Substring(start,end - start);
            MatchString += string.Format(".{0}",MethodName);
        }

        /// <summary>
        /// 인자를 설정합니다.
        /// </summary>
        private void _SetParameter()
        {
            var index = OriginData.IndexOf('(',Match.Index);
            string text = OriginData.Substring(index);
            int ii = 0, start = 0, end = 0;
            // Counts nested parentheses so the loop stops at the matching ')'. "(f(x))" gives the
            // Parameter "f(x)".
            for (ii = 0; ii < text.Length; ii++)
            {
                if (text[ii] == '(') start++;
                if (text[ii] == ')') end++;
                if (start == end) break;
            }
            Parameter = text.Substring(1, ii - 1);
            MatchString += string.Format("({0})", Parameter);
            MatchLength = index + ii - Match.Index + 2; // OriginData에서 '@'(Match.Index - 1)부터 ')'(index + ii)까지
        }

        /// <summary>
        /// 매치 결과를 임시로 설정합니다.
        /// </summary>
        private void _SetMatchResult()
        {
            // Only failures are written. A passing check leaves TagMatchResult unchanged.
            switch (MethodName)
            {
                case SetTagMethodName: //"SetTag":
                    // SetTag passes only with an empty parameter, "null" or "undefined" in any
                    // case, or a parameter containing '@'. "@name" passes; "name" gives
                    // InvalidParameter.
                    if (!(string.IsNullOrEmpty(Parameter) || Parameter.ToLower() == "null" || Parameter.ToLower() == "undefined" || !(Parameter?.IndexOf('@') < 0)))
                        TagMatchResult = TagMatchResult.InvalidParameter;
                    break;
                case SetValueMethodName: //"SetValue":
                    if (string.IsNullOrEmpty(Parameter))
                        TagMatchResult = TagMatchResult.NoHasParameter;
                    break;
                case GetValueMethodName: //"GetValue":
                    // GetValue takes no argument, so a present parameter is reported as
                    // NoHasParameter, the same value used when SetValue lacks one.
                    if (!string.IsNullOrEmpty(Parameter))
                        TagMatchResult = TagMatchResult.NoHasParameter;
                    break;
                default:
                    TagMatchResult = TagMatchResult.InvalidMethodName;
                    break;
            }

        }

        /// <summary>
        /// 태그 결과를 강제로 설정합니다.
        /// </summary>
        /// <param name="result">태그 결과를 입력합니다.</param>
        public void SetResult(TagMatchResult result)
        {
            TagMatchResult = result;
        }

        /// <summary>
        /// 매칭된 문자를 컨버팅합니다.
        /// </summary>
        public string GetConvert()
        {
            // Any result other than Correct converts to an empty string.
            if (TagMatchResult != TagMatchResult.Correct) return "";

            switch (MethodName)
            {
                case SetTagMethodName: //"SetTag":
                    // The SetTag argument is quoted after stripping up to '@'. Prefix "X", TagName
                    // "foo" and Parameter "@bar" give "X___NTS_SETTAG('foo','bar')".
                    var setTagParam = (!string.IsNullOrEmpty(Parameter)) ? string.Format(",'{0}'", ParameterWithoutAt) : "";
                    return Prefix + string.Format("{0}('{1}'{2})", SET_TAG, TagName, setTagParam);
                case SetValueMethodName: //"SetValue":
                    // The SetValue argument is inserted as written, without quotes.
                    var setValParam = (!string.IsNullOrEmpty(Parameter)) ? string.Format(",{0}", Parameter) : "";
                    return Prefix + string.Format("{0}('{1}'{2})", SET_VALUE, TagName, setValParam);
                case GetValueMethodName: //"GetValue":
                    return Prefix + string.Format("{0}('{1}')", GET_VALUE, TagName);
                default:
                    return "";
            }
        }

        /// <summary>
        /// 문자열로 반환합니다.
        /// </summary>
        /// <returns>재정의된 문자열을 반환합니다.</returns>
        public override string ToString()
        {
            // The result name is appended only when it is not Correct.
            return (TagMatchResult == TagMatchResult.Correct) ? 
                string.Format("{0} - ({1},{2}) : {3}",OriginName,Row,Col,LineData) : 
                string.Format("{0} - ({1},{2}) : {3} ({4})", OriginName, Row, Col, LineData,TagMatchResult);
        }
    }
}
