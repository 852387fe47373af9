/*
 * Adds string extensions that parse text into a chosen primitive struct type and fall back to a
 * caller-supplied default instead of throwing. Both methods share one approach: test typeof(T)
 * against a fixed chain of supported types, call that type's TryParse, and box the success into a
 * ValueType. A null box signals failure and selects the default. Any other T, enums included,
 * raises ArgumentException.
 */
using System;

namespace Framework.Utility.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// 转化为值类型，防止出错,扩展为可以支持泛型类型为Nullable的,
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="str"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static T? ParseToBaseType3<T>(this string str, T? defaultValue) where T : struct
        {
            // The empty check runs before the type test, so an empty string returns the default
            // even for an unsupported T, without throwing.
            if (string.IsNullOrEmpty(str)) return defaultValue;
            Type type = typeof(T);
            // Stays null unless a TryParse succeeds; that null is what later selects defaultValue.
            ValueType result = null;
            // Only these exact types are supported; Nullable<T> cannot reach here because of the
            // struct constraint, and the nullable return type is what makes this overload usable
            // with nullable targets.
            if (type == typeof(int))
            {
                int n;
                if (int.TryParse(str, out n))
                {
                    result = n;
                }
            }
            else if (type == typeof(long))
            {
                long n;
                if (long.TryParse(str, out n))
                {
                    result = n;
                }
            }
            else if (type == typeof(bool))
            {
                bool n;
                if (bool.TryParse(str, out n))
                {
                    result = n;

                }
            }
            else if (type == typeof(short))
            {
                short n;
                if (short.TryParse(str, out n))
                {
                    result = n;

                }
            }
            else if (type == typeof(byte))
            {
                byte n;
                // Out-of-range text fails here rather than wrapping: "300" for byte leaves result
                // null and returns the default.
                if (byte.TryParse(str, out n))
                {
                    result = n;
                }
            }
            else if (type == typeof(char))
            {
                char n;
                // char.TryParse succeeds only for a string of exactly one character, so "ab" falls
                // back to the default.
                if (char.TryParse(str, out n))
                {
                    result = n;

                }
            }
            else if (type == typeof(float))
            {
                float n;
                // float, double, decimal and DateTime parsing use the current culture, so decimal
                // separators and date formats depend on the thread's culture.
                if (float.TryParse(str, out n))
                {
                    result = n;
                }
            }
            else if (type == typeof(double))
            {
                double n;
                if (double.TryParse(str, out n))
                {
                    result = n;
                }
            }
            else if (type == typeof(decimal))
            {
                decimal n;
                if (decimal.TryParse(str, out n))
                {
                    result = n;
                }
            }
            else if (type == typeof(DateTime))
            {
                DateTime n;
                if (DateTime.TryParse(str, out n))
                {
                    result = n;
                }
            }
            else if (type == typeof(sbyte))
            {
                sbyte n;
                if (sbyte.TryParse(str, out n))
                {
                    result = n;

                }
            }
            else if (type == typeof(ushort))
            {
                ushort n;
                if (ushort.TryParse(str, out n))
                {
                    result = n;

                }
            }
            else if (type == typeof(uint))
            {
                uint n;
                if (uint.TryParse(str, out n))
                {
                    result = n;

                }
            }
            else if (type == typeof(ulong))
            {
                ulong n;
                if (ulong.TryParse(str, out n))
                {
                    result = n;
                }
            }
            else
            {
                // Unsupported types throw even when the text would have been parseable, so callers
                // must stay within the listed types.
                throw new ArgumentException("不支持的类型:" + type.FullName, "T");
            }
            // The boxed value always has exactly type T, so the unbox succeeds; a defaultValue of
            // null makes failed parses return null.
            return result == null ? defaultValue : (T)result;
        }

        /// <summary>
        /// 转化为值类型，防止出错
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="str"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static T ParseToBaseType2<T>(this string str, T defaultValue) where T : struct
        {
            if (string.IsNullOrEmpty(str)) return defaultValue;
            Type type = typeof(T);
            ValueType result = null;
            if (type == typeof(int))
            {
                int n;
                if (int.TryParse(str, out n))
                {
                    result = n;
                }
            }
            else if (type == typeof(long))
            {
                long n;
                if (long.TryParse(str, out n))
                {
                    result = n;
                }
            }
            else if (type == typeof(bool))
            {
                bool n;
                if (bool.TryParse(str, out n))
                {
                    result = n;

                }
            }
            else if (type == typeof(short))
            {
                short n;
                if (short.TryParse(str, out n))
                {
                    result = n;

                }
            }
            else if (type == typeof(byte))
            {
                byte n;
                if (byte.TryParse(str, out n))
                {
                    result = n;
                }
            }
            else if (type == typeof(char))
            {
                char n;
                if (char.TryParse(str, out n))
                {
                    result = n;

                }
            }
            else if (type == typeof(float))
            {
                float n;
                if (float.TryParse(str, out n))
                {
                    result = n;
                }
            }
            else if (type == typeof(double))
            {
                double n;
                if (double.TryParse(str, out n))
                {
                    result = n;
                }
            }
            else if (type == typeof(decimal))
            {
                decimal n;
                if (decimal.TryParse(str, out n))
                {
                    result = n;
                }
            }
            else if (type == typeof(DateTime))
            {
                DateTime n;
                if (DateTime.TryParse(str, out n))
                {
                    result = n;
                }
            }
            else if (type == typeof(sbyte))
            {
                sbyte n;
                if (sbyte.TryParse(str, out n))
                {
                    result = n;

                }
            }
            else if (type == typeof(ushort))
            {
                ushort n;
                if (ushort.TryParse(str, out n))
                {
                    result = n;

                }
            }
            else if (type == typeof(uint))
            {
                uint n;
                if (uint.TryParse(str, out n))
                {
                    result = n;

                }
            }
            else if (type == typeof(ulong))
            {
                ulong n;
                if (ulong.TryParse(str, out n))
                {
                    result = n;
                }
            }
            else
            {
                // Raised only after a non-empty string reaches the chain, matching the nullable
                // overload.
                throw new ArgumentException("不支持的类型:" + type.FullName, "T");
            }
            // The cast is safe because each branch boxed a value of type T itself.
            return result == null ? defaultValue : (T)result;
        }
    }
}
