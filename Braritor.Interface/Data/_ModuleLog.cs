namespace Braritor.Interface.Data
{
    /// <summary>
    /// 标记
    /// </summary>
    public class _ModuleLog
    {
        /// <summary>
        /// 模块
        /// </summary>
        public const uint MODULE = 0xa0000000;
        /// <summary>
        /// 模块 - 原始接收
        /// </summary>
        public const uint RAW_RECV = 0xa0000001;
        /// <summary>
        /// 模块 - 接收
        /// </summary>
        public const uint RECEIVED = 0xa0000002;
        /// <summary>
        /// 模块 - 原始发送
        /// </summary>
        public const uint RAW_SEND = 0xa0000003;
        /// <summary>
        /// 模块 - 发送
        /// </summary>
        public const uint SEND = 0xa0000004;
        /// <summary>
        /// 模块 - 消息
        /// </summary>
        public const uint MESSAGE = 0xa0000011;
        /// <summary>
        /// 模块 - 错误
        /// </summary>
        public const uint ERROR = 0xa0000012;
        /// <summary>
        /// 模块 - 调试
        /// </summary>
        public const uint DEBUG = 0xa0000013;
     
        /// <summary>
        /// 接口
        /// </summary>
        public const uint IO = 0xa0000100;
        /// <summary>
        /// 接口 - 原始接收
        /// </summary>
        public const uint IO_RAW_RECV = 0xa0000101;
        /// <summary>
        /// 接口 - 接收
        /// </summary>
        public const uint IO_RECEIVED = 0xa0000102;
        /// <summary>
        /// 接口 - 原始发送
        /// </summary>
        public const uint IO_RAW_SEND = 0xa0000103;
        /// <summary>
        /// 接口 - 发送
        /// </summary>
        public const uint IO_SEND = 0xa0000104;
        /// <summary>
        /// 接口 - 消息
        /// </summary>
        public const uint IO_MESSAGE = 0xa0000111;
        /// <summary>
        /// 接口 - 错误
        /// </summary>
        public const uint IO_ERROR = 0xa0000112;
        /// <summary>
        /// 接口 - 调试
        /// </summary>
        public const uint IO_DEBUG = 0xa0000113;
    }
}
