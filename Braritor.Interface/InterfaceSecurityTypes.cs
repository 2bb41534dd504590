namespace Braritor.Interface
{
    /// <summary>
    /// InterfaceSecurityTypes
    /// </summary>
    public enum InterfaceSecurityTypes : byte
    {
        /// <summary>
        /// 보안 없음
        /// </summary>
        None = 0,
        /// <summary>
        /// 간단한 인증 체계
        /// </summary>
        Simple = 1,
        /// <summary>
        /// 동일한 인증키
        /// </summary>
        SymmetricKey = 2,
        /// <summary>
        /// 서로 다른 인증키
        /// </summary>
        AsymmetricKey = 3,
    }
}
