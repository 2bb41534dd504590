namespace Braritor.Data
{
    /// <summary>
    /// 파일 형식
    /// </summary>
    public enum FileFormats : byte
    {
        /// <summary>
        /// 알 수 없음
        /// </summary>
        Unknown = 0x00,

        /// <summary>
        /// CSV
        /// </summary>
        CSV = 0x01,

        /// <summary>
        /// Excel
        /// </summary>
        Excel = 0x02

    };
}
