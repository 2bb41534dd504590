/*
 * Exercises Module settings without a network. The tests cover SetTag by type string or enum and
 * which Change overloads each tag type accepts, the system number ranges, authentication key rules
 * per security type, Start without a key, and sending while unconnected. Two static modules are
 * shared by all tests, so state from earlier cases stays. Tag names are made unique per case for
 * that reason.
 */
using System;
using System.Linq;
using Braritor.Interface;
using Xunit;

namespace Braritor.Tests.Interface
{
    public class ModuleSettingTests
    {
        // Module 마다 RSA 키를 만드는 데 ~1초: 이 클래스의 테스트는 차례로 돌므로 나눠 쓴다
        private static readonly Module _Module = new Module("m", 9);
        private static readonly Module _Keyed = new Module("k", 1);

        private static char _Sign(ErrorCodes code)
        {
            // Any code other than these three gives '?', which never appears in an expected
            // string.
            return code == ErrorCodes.Success ? 'S' : code == ErrorCodes.NotSupportedFormat ? 'N' : code == ErrorCodes.NotExistName ? 'X' : '?';
        }

        // 글자: Change(bool), Change(double), Change(string), Change(위도, 경도, 고도) 의 결과
        [Theory]
        [InlineData("0", "SSNN")]
        [InlineData("d", "SSNN")]
        [InlineData("Digital", "SSNN")]
        [InlineData("1", "NSNN")]
        [InlineData("A", "NSNN")]
        [InlineData("analog", "NSNN")]
        [InlineData("2", "NNSS")]
        [InlineData("p", "NNSS")]
        [InlineData("POST", "NNSS")]
        [InlineData("3", "NNSN")]
        [InlineData("s", "NNSN")]
        [InlineData("string", "NNSN")]
        [InlineData("4", "NNSN")]
        [InlineData("c", "NNSN")]
        [InlineData("Composite", "NNSN")]
        [InlineData("x", "XXXX")]
        public void SetTagFromTypeString_ChangeTakesOnlyThatTypesValues(string itemType, string expected)
        {
            // A distinct name per case, since _Module keeps tags set by earlier cases.
            var name = "t" + itemType;

            // Only the unknown type "x" is refused, and every Change on that missing tag then
            // reports NotExistName.
            Assert.Equal(expected == "XXXX" ? ErrorCodes.NotSupportedFormat : ErrorCodes.Success, _Module.SetTag(1, name, itemType));

            // The order matches the letters: bool, double, string, then the three-number overload.
            var results = new[] { _Module.Change(name, true), _Module.Change(name, 1.0), _Module.Change(name, "v"), _Module.Change(name, 1, 2, 3) };
            Assert.Equal(expected, new string(results.Select(_Sign).ToArray()));
        }

        [Fact]
        public void SetTag_RefusesUnsupportedTypeAndExistingName()
        {
            // Image is refused outright, while BidirectionalIndex is accepted but later rejects a
            // bool change.
            Assert.Equal(ErrorCodes.NotSupportedFormat, _Module.SetTag(1, "image", InterfaceTagTypes.Image));
            Assert.Equal(ErrorCodes.Success, _Module.SetTag(2, "bi", InterfaceTagTypes.BidirectionalIndex));
            Assert.Equal(ErrorCodes.Success, _Module.SetTag(4, "str", InterfaceTagTypes.String));
            Assert.Equal(ErrorCodes.Success, _Module.Change("str", "v"));
            // "bi" already exists, so a valid type and a new number still give ExistName.
            Assert.Equal(ErrorCodes.ExistName, _Module.SetTag(3, "bi", "d"));
            Assert.Equal(ErrorCodes.NotSupportedFormat, _Module.Change("bi", true));
        }

        [Theory]
        [InlineData(1, true)]
        [InlineData(175, true)]
        [InlineData(227, true)]
        [InlineData(229, true)]
        [InlineData(0, false)]
        [InlineData(176, false)]
        [InlineData(228, false)]
        [InlineData(251, false)]
        public void SetSystemNumber_OutsideItsRangesThrows(byte number, bool valid)
        {
            // An invalid number must leave the old value in place.
            var before = _Module.SystemNumber;

            var error = Record.Exception(() => _Module.SetSystemNumber(number));

            Assert.Equal(valid ? null : typeof(ArgumentOutOfRangeException), error?.GetType());
            Assert.Equal(valid ? number : before, _Module.SystemNumber);
            // ModuleType always equals the system number as decimal text.
            Assert.Equal(_Module.SystemNumber.ToString(), _Module.ModuleType);
        }

        [Theory]
        [InlineData(InterfaceSecurityTypes.SymmetricKey, "1234567", typeof(Exception))]
        [InlineData(InterfaceSecurityTypes.AsymmetricKey, "123456789", typeof(Exception))]
        [InlineData(InterfaceSecurityTypes.SymmetricKey, null, typeof(NullReferenceException))]
        [InlineData(InterfaceSecurityTypes.AsymmetricKey, "12345678", null)]
        [InlineData(InterfaceSecurityTypes.Simple, "1234567", null)]
        public void SetAuthenticationKey_SecureTypesTakeOnly8Characters(InterfaceSecurityTypes type, string key, Type expected)
        {
            // The security type is set first because the key rule depends on it.
            _Keyed.SetSecurityType(type);
            var before = _Keyed.UID;

            var error = Record.Exception(() => _Keyed.SetAuthenticationKey(key));

            Assert.Equal(expected, error?.GetType());
            // UID takes the key only when it is accepted under a secure type. With Simple, or on
            // an exception, UID keeps its old value.
            Assert.Equal(expected == null && type != InterfaceSecurityTypes.Simple ? key : before, _Keyed.UID);
        }

        [Fact]
        public void StartSecureModuleWithoutKey_Throws()
        {
            // Port 1 is never reached; Start must throw before connecting because a secure type
            // has no key.
            var module = new Module("m", 1, "127.0.0.1", 1, InterfaceSecurityTypes.SymmetricKey);

            Assert.Equal("Authentication key is null", Assert.Throws<Exception>(() => module.Start(100)).Message);
        }

        [Fact]
        public void SendWithoutConnection_SendsNothingAndDoesNotThrow()
        {
            var written = 0;
            _Module.Writing += (client, time, name, bytes) => written++;

            // Neither a byte array nor null raises Writing or throws while unconnected.
            _Module.SendSync(new byte[] { 1 });
            _Module.SendSync(null);

            Assert.Equal(0, written);
        }
    }
}
