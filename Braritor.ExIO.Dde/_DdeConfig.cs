using System;
using System.Xml.Linq;
using Braritor.Data;
using Braritor.Interface;
using Braritor.Util;

namespace Braritor.ExIO.Dde
{
    /// <summary>
    /// DDE 연계 프로그램 설정 (프로그램 폴더의 Config.xml)
    /// </summary>
    public class _DdeConfig
    {
        #region 공개 속성

        /// <summary>
        /// 데이타베이스 종류 (xdb)
        /// </summary>
        public string DatabaseType { get; private set; }

        /// <summary>
        /// 데이타베이스 연결 문자열
        /// </summary>
        public string DatabaseConnectionString { get; private set; }

        /// <summary>
        /// 드라이버 종류 (DdeServer, DdeClient)
        /// </summary>
        public IODriverTypes Type { get; private set; }

        /// <summary>
        /// DDE 서비스 이름
        /// </summary>
        public string ServiceName { get; private set; }

        /// <summary>
        /// DDE 토픽 이름
        /// </summary>
        public string TopicName { get; private set; }

        /// <summary>
        /// 서버 모드 에코 사용 여부
        /// </summary>
        public bool UseEcho { get; private set; }

        /// <summary>
        /// Braritor 서버 인증 방식
        /// </summary>
        public InterfaceSecurityTypes SecurityType { get; private set; }

        /// <summary>
        /// Braritor 서버 인증 키
        /// </summary>
        public string AuthenticationKey { get; private set; }

        /// <summary>
        /// Braritor 서버 주소
        /// </summary>
        public string HostName { get; private set; }

        /// <summary>
        /// Braritor 서버 포트
        /// </summary>
        public int Port { get; private set; }

        #endregion

        #region 생성자

        /// <summary>
        /// 프로그램 폴더의 Config.xml 을 읽는 생성자
        /// </summary>
        public _DdeConfig()
        {
            // Config.xml is read from the executable's folder, not the working directory. A
            // missing or malformed file throws here, so construction fails.
            XElement element = XElement.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config.xml"));

            // If a section is missing, its element is null and ?. passes null on to ElementParsor
            // instead of failing here.
            XElement databaseElem = element.Element("Database");
            DatabaseType = ElementParsor.String(databaseElem?.Attribute("type"));
            DatabaseConnectionString = ElementParsor.String(databaseElem?.Attribute("connection-string"));

            XElement ddeElem = element.Element("Dde");
            // The integer is cast straight to the enum, so a number outside IODriverTypes is kept
            // as is.
            Type = (IODriverTypes)ElementParsor.Int32(ddeElem?.Attribute("type"));
            ServiceName = ElementParsor.String(ddeElem?.Attribute("service-name"));
            TopicName = ElementParsor.String(ddeElem?.Attribute("topic-name"));
            UseEcho = ElementParsor.Boolean(ddeElem?.Attribute("use-echo"));

            XElement serverElem = element.Element("Server");
            // Same as the driver type: any integer is accepted as an InterfaceSecurityTypes value.
            SecurityType = (InterfaceSecurityTypes)ElementParsor.Int32(serverElem?.Attribute("security-type"));
            AuthenticationKey = ElementParsor.String(serverElem?.Attribute("authentication-key"));
            HostName = ElementParsor.String(serverElem?.Attribute("host-name"));
            Port = ElementParsor.Int32(serverElem?.Attribute("port"));
        }

        #endregion
    }
}
