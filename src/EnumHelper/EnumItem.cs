/*
 * Holds one enum value and its description as produced by the enum helper.
 */
namespace Framework.Utility.EnumHelper
{
    /// <summary>
    /// 表示一个枚举
    /// </summary>
    public class EnumItem
    {
        public long Value { get; internal set; }
        public string Description { get; internal set; }
    }
}
