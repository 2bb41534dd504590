using System.Text.Json;

namespace Braritor.Interface.Data
{
    /// <summary>
    /// 模块项目
    /// </summary>
    public class ModuleItem
    {
        /// <summary>
        /// 名字
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 信息
        /// </summary>
        public string Information { get; private set; }

        private ModuleItem() { }

        /// <summary>
        /// 模块项目
        /// </summary>
        /// <param name="name">名字</param>
        /// <param name="information">信息</param>
        public ModuleItem(string name, string information) : this()
        {
            Name = name;
            Information = information;
        }

        /// <summary>
        /// 转为 json 字符串
        /// </summary>
        /// <returns>json 字符串</returns>
        public string ToJson()
        {
            // JSON is built by hand. JsonEncodedText.Encode escapes quotes, backslashes and
            // control characters, and null is written as an empty string.
            return $"{{\"name\":\"{JsonEncodedText.Encode(Name ?? string.Empty)}\",\"information\":\"{JsonEncodedText.Encode(Information ?? string.Empty)}\"}}";
        }
    }
}
