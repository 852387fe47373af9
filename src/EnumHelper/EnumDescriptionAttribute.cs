/*
 * Defines the attribute that attaches a display description to a single enum field, for the enum
 * helper to read through reflection.
 */
using System;
using System.ComponentModel;

namespace Framework.Utility.EnumHelper
{
    /// <summary>
    /// 自定义的枚举时的Description属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Field,AllowMultiple=false)]
    public class EnumDescriptionAttribute:Attribute
    {
        public EnumDescriptionAttribute(string description)
        {
            Description = description;
        }
        public string Description { get; set; }
    }
}
