/*
 * Gathers request values for redisplaying forms, layering values set in code over posted form
 * values and then query-string values. The private constructor creates the override collection,
 * and the public one chains to it before storing the two request collections. Reads check the
 * overrides first, then the form, then the query string. Writes go only to the overrides, through
 * Add, Set, the indexer or SetModel, which flattens an object's public fields and properties into
 * named entries.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;

namespace Framework.Utility.HtmlHelp
{
    public class ModelState
    {
        /// <summary>
        /// Every instance goes through here via this(), so _values is never null.
        /// </summary>
        private ModelState()
        {
            _values = new NameValueCollection();
        }
        private NameValueCollection _formValues;
        private NameValueCollection _queryValues;
        public ModelState(NameValueCollection formValues, NameValueCollection queryValues)
            : this()
        {
            _formValues = formValues;
            _queryValues = queryValues;
        }

        /// <summary>
        /// Values set in code; these take precedence over both request collections.
        /// </summary>
        private NameValueCollection _values;

        public string GetValue(string name)
        {
            // GetValues is used as an existence test so that a key with overrides shadows the
            // request entirely; the indexer then joins multiple values with commas, e.g. "1,2".
            string[] v = _values.GetValues(name);
            if (v != null)
                return _values[name];
            else
                return _formValues[name] ?? _queryValues[name];
        }
        /// <summary>
        /// 仅从post请求中获取
        /// </summary>
        public string GetValueForm(string name)
        {
            return _formValues[name];
        }
        /// <summary>
        /// 仅从get请求中获取
        /// </summary>
        public string GetValueQuery(string name)
        {
            return _queryValues[name];
        }
        public string[] GetValues(string name)
        {
            // Whole arrays are taken from the first source that has the name; the sources are not
            // merged.
            return _values.GetValues(name) ?? _formValues.GetValues(name) ?? _queryValues.GetValues(name);
        }
        public string[] GetValuesQuery(string name)
        {
            return _queryValues.GetValues(name);
        }
        public string[] GetValuesForm(string name)
        {
            return _formValues.GetValues(name);
        }

        public void Add(string name, params string[] values)
        {
            // Null or empty value arrays leave the collection untouched rather than clearing the
            // key.
            if (values == null || values.Length < 1) return;
            foreach (string c in values)
            {
                _values.Add(name, c);
            }
        }
        public string this[string key]
        {
            get
            {
                return GetValue(key);
            }
            set
            {
                //如果是,隔开的int类型数据
                if (Utils.StrToIntArray(value, ",").Length > 0)
                {
                    _values.Remove(key);
                    Set<int>(key,Utils.StrToIntArray(value, ","));
                }
                else
                {
                    Set(key, value);
                }
            }
        }

        public bool HasKey(string key)
        {
            // True if the name exists in any of the three sources, since GetValue falls through
            // all of them.
            return GetValue(key) != null;
        }

        /// <summary>
        /// The first value replaces whatever the key held and the rest are appended, e.g. Set("a",
        /// "1", "2") leaves exactly ["1", "2"].
        /// </summary>
        public void Set(string name, params string[] values)
        {
            if (values == null || values.Length < 1) return;
            _values.Set(name, values[0]);
            for (int i = 1; i < values.Length; i++)
            {
                _values.Add(name, values[i]);
            }
        }
        /// <summary>
        /// 使用指定的模型更新模型状态，用于使模型返回Model树状态
        /// </summary>
        /// <param name="model"></param>
        public void SetModel(object model)
        {
            SetModel(null, model);
        }
        /// <summary>
        /// 使用指定的模型更新模型状态，用于使模型返回Model树状态
        /// </summary>
        /// <param name="prefix">{1}_{2}模型支持两级</param>
        /// <param name="model"></param>
        public void SetModel(string prefix, object model)
        {
            // A prefix of "order" turns property Id into "order_Id"; no prefix keeps the bare
            // name.
            if (string.IsNullOrEmpty(prefix))
            {
                prefix = string.Empty;
            }
            else
            {
                prefix = prefix + "_";
            }
            // model must not be null; its runtime type is reflected, so derived members are
            // included.
            Type tp = model.GetType();
            Type ietype = typeof(IEnumerable);
            PropertyInfo[] plist = tp.GetProperties();
            FieldInfo[] flist = tp.GetFields(BindingFlags.Instance | BindingFlags.Public);
            // Fields are written before properties, so a property with the same name as a field
            // overwrites the field's scalar value.
            Array.ForEach(flist, (p) =>
                {
                    string pname = prefix + p.Name;
                    object v = p.GetValue(model);
                    //v是一个集合类型,循环得到一个一个值
                    if (p.FieldType != typeof(string) && ietype.IsAssignableFrom(p.FieldType))
                    {
                        Set(pname, (IEnumerable)v);
                    }
                    else
                    {
                        // Convert.ToString turns a null member into an empty string, so the key
                        // still exists with an empty value.
                        Set(pname, Convert.ToString(v));
                    }
                });
            Array.ForEach(plist, (p) =>
            {
                string pname = prefix + p.Name;
                object v = p.GetValue(model, null);
                //v是一个集合类型,循环得到一个一个值
                if (p.PropertyType != typeof(string) && ietype.IsAssignableFrom(p.PropertyType))
                {
                    Set(pname, (IEnumerable)v);
                }
                else
                {
                    Set(pname, Convert.ToString(v));
                }
            });
        }
        /// <summary>
        /// Unlike the string overload, this appends to existing values rather than replacing them;
        /// a null sequence leaves them in place.
        /// </summary>
        public void Set(string name, IEnumerable values)
        {
            if (values == null) return;
            foreach (var v in values)
            {
                _values.Add(name, v.ToString());
            }
        }
        public void Set<T>(string name, IEnumerable<T> values)
        {
            // values must not be null; each element is appended as its ToString text, e.g. [3, 5]
            // becomes "3" and "5".
            foreach (var v in values)
            {
                _values.Add(name, v.ToString());
            }
        }
    }
}
