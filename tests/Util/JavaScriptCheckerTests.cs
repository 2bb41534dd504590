/*
 * Exercises JavaScriptChecker's tag scanning on script text: the match objects from AtKeyword and
 * AtKeywordWithMethod are checked for names, lengths and results, and ReplaceScript's output is
 * compared as one string.
 */
using System.Linq;
using Braritor.Util;
using Xunit;

namespace Braritor.Tests.Util
{
    public class JavaScriptCheckerTests
    {
        [Fact]
        public void AtKeyword_FindsTagNames()
        {
            var matches = JavaScriptChecker.AtKeyword("s", "@Tank1 + mail@host;\r\nx = (@탱크_2);");

            // Only Tank1 and 탱크_2 are expected, so the @ inside mail@host must not give a match,
            // while Hangul and underscores count as name characters.
            Assert.Equal(new[] {"Tank1", "탱크_2"}, matches.Select(m => m.MatchName));
            Assert.All(matches, m => Assert.Equal("s", m.OriginName));
        }

        [Fact]
        public void AtKeywordWithMethod_ReadsTagMethodAndParameter()
        {
            var match = Assert.Single(JavaScriptChecker.AtKeywordWithMethod("s", "@Tank1.SetValue(f(3))"));

            Assert.Equal("Tank1", match.TagName);
            Assert.Equal("SetValue", match.MethodName);
            Assert.Equal("f(3)", match.Parameter);
            Assert.Equal(TagMatchResult.Correct, match.TagMatchResult);
        }

        [Theory]
        [InlineData("@T.GetValue();")]
        [InlineData("x = @T.GetValue();")]
        [InlineData("x = 1;\r\ny = @Tank1.SetValue(f(3)) + 1;")]
        public void AtKeywordWithMethod_MatchLengthSpansTagCall(string script)
        {
            var match = Assert.Single(JavaScriptChecker.AtKeywordWithMethod("s", script));

            // The span runs from the @ to just past the last closing parenthesis: for
            // "@T.GetValue();" that is 12 + 1 - 0 = 13, so the semicolon is left out and nested
            // parentheses such as f(3) stay inside.
            Assert.Equal(script.LastIndexOf(')') + 1 - script.IndexOf('@'), match.MatchLength);
        }

        /// <summary>
        /// A missing SetValue argument and a surplus GetValue argument both give NoHasParameter;
        /// SetTag accepts a tag reference or null but not a quoted string.
        /// </summary>
        [Theory]
        [InlineData("x = @T.Foo(1);", TagMatchResult.InvalidMethodName)]
        [InlineData("@T.SetValue();", TagMatchResult.NoHasParameter)]
        [InlineData("@T.GetValue(1);", TagMatchResult.NoHasParameter)]
        [InlineData("@T.SetTag('a');", TagMatchResult.InvalidParameter)]
        [InlineData("@T.SetTag(@A);", TagMatchResult.Correct)]
        [InlineData("@T.SetTag(null);", TagMatchResult.Correct)]
        public void AtKeywordWithMethod_ChecksMethodAndParameter(string script, TagMatchResult expected)
        {
            var match = Assert.Single(JavaScriptChecker.AtKeywordWithMethod("s", script));

            Assert.Equal(expected, match.TagMatchResult);
        }

        [Fact]
        public void ReplaceScript_ConvertsTagCalls()
        {
            var script = "x = @Tank1.GetValue() + 1;\r\n@Tank2.SetValue(x);\r\n@Tank3.SetTag(@Tag4);";

            // Each tag call becomes a ___NTS_ function that takes the quoted tag name first, with
            // no space before a forwarded argument, and a tag passed to SetTag is quoted the same
            // way.
            Assert.Equal("x = ___NTS_GETVALUE('Tank1') + 1;\r\n___NTS_SETVALUE('Tank2',x);\r\n" +
                         "___NTS_SETTAG('Tank3','Tag4');", JavaScriptChecker.ReplaceScript(script));
        }
    }
}
