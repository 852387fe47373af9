/*
 * Maps enum values to their descriptions and answers lookups by value, flag combination or whole
 * type. A private factory, getEnumMap, reflects over a type's public static fields and keeps only
 * those carrying EnumDescriptionAttribute, keyed by the value widened to long. Each public method
 * obtains that dictionary through fetchOrCreateEnumMap, which hands getEnumMap to the
 * ReaderWriterCache base, and then either lists it, indexes it, or filters its keys with hasFlag.
 * Callers reach it through the single Instance, since the constructor is private.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Framework.Utility.EnumHelper
{
    /// <summary>
    /// 枚举帮助类
    /// </summary>
    public class Helper : ReaderWriterCache<Type, Dictionary<long, EnumItem>>
    {
        /// <summary>
        /// The only instance; it is created when the class is initialised and returned by Instance.
        /// </summary>
        private static readonly Helper _instance = new Helper();
        private Helper()
        {
        }

        public static Helper Instance
        {
            get
            {
                return _instance;
            }
        }
        /// <summary>
        /// 获得枚举的类型的值和描述对 ，将枚举类型转化为List列表
        /// </summary>
        /// <typeparam name="EnumType"></typeparam>
        /// <returns></returns>
        public List<EnumItem> GetItemList<EnumType>()
        {
            Type t = typeof(EnumType);
            // Fields without EnumDescriptionAttribute have no entry, so they are absent from the
            // returned list.
            var map = fetchOrCreateEnumMap(t);
            return map.Values.ToList();
        }
        /// <summary>
        /// 根据枚举类型的值，获取描述信息
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public string GetDescription(Enum v)
        {
            Type t=v.GetType();
            var _map = fetchOrCreateEnumMap(t);
            // A value whose field lacks the attribute, or a combined flag value that has no field
            // of its own, has no key, and the dictionary indexer throws KeyNotFoundException.
            return _map[Convert.ToInt64(v)].Description;
        }
        /// <summary>
        /// 从枚举中获取多个枚举值
        /// </summary>
        /// <returns></returns>
        public List<long> GetValues(Enum values)
        {
            Type t = values.GetType();
            var lv = Convert.ToInt64(values);
            var _map = fetchOrCreateEnumMap(t);
            // With value 5 and keys 0, 1, 2 and 4, hasFlag keeps 1 and 4, so the result is [1, 4];
            // a value of 0 yields only the key 0, if one is described.
            var result = _map.Keys.Aggregate(new List<long>(), (a, b) =>
                {
                    if (hasFlag(lv, b))
                    {
                        a.Add(b);
                    }
                    return a;
                });
            return result;
        }
        /// <summary>
        /// 根据枚举类型，获取描述串
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public string GetDescriptions(Enum v)
        {
            Type t = v.GetType();
            var _map = fetchOrCreateEnumMap(t);
            var lv = Convert.ToInt64(v);
            // With keys 1 "A", 2 "B" and 4 "C" and value 5, the fold builds ",A,C" and TrimStart
            // strips the comma to give "A,C"; no match gives "".
            return _map.Keys.Aggregate("", (a, b) =>
                {
                    if (hasFlag(lv, b))
                    {
                        return a + "," + _map[b].Description;
                    }
                    return a;
                }).TrimStart(',');

        }

        /// <summary>
        /// Flag test: with value 5 the keys 1 and 4 match and 2 does not. A key of 0 matches only
        /// the value 0.
        /// </summary>
        private static bool hasFlag(long value, long key)
        {
            return (value & key) == key && (key != 0 || value == 0);
        }

        private Dictionary<long, EnumItem> fetchOrCreateEnumMap(Type t)
        {
            // The lambda defers building the map, so reflection runs only when the base class asks
            // getEnumMap for it.
            return FetchOrCreateItem(t, () =>
               {
                   return getEnumMap(t);
               });
        }
        private static Dictionary<long, EnumItem> getEnumMap(Type t)
        {
            var _map = new Dictionary<long, EnumItem>();
            // For an enum, the public static fields are exactly its declared members; the instance
            // field that holds the underlying value is excluded.
            FieldInfo[] fs = t.GetFields(BindingFlags.Static | BindingFlags.Public);
            foreach (var item in fs)
            {
                // Convert.ToInt64 throws OverflowException for a ulong-based member above
                // long.MaxValue.
                long key = Convert.ToInt64(item.GetValue(null));
                EnumDescriptionAttribute[] d = (EnumDescriptionAttribute[])item.GetCustomAttributes(typeof(EnumDescriptionAttribute), false);
                if (d.Length>0)
                {
                    // Members that share a value overwrite one another here, so the last one read
                    // wins rather than causing an exception.
                    _map[key] = new EnumItem { Value = key, Description = d[0].Description };
                }
            }
            return _map;
        }
    }
}
