/*
 * Reflection helpers in three groups: reading, converting and writing property values; listing
 * enum or static fields with their display names; and finding and creating types from DLLs loaded
 * at startup. The static constructor fills dicAssembly once, on first use of the class, from this
 * library's own folder, and every type-based lookup and creation method reads that cache instead
 * of scanning the disk again. GetValue and SetValue are the shared conversion points:
 * GetPropertyValues and both GetPropertyValue overloads read through GetValue<T>, and
 * SetPropertyValue writes through SetValue. The instance-finding methods use
 * Activator.CreateInstance, so each matched type needs a public parameterless constructor or the
 * call throws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace TelsaFen.Common
{
    // 反射助手类
    public static class ReflexHelper
    {
        /// <summary>
        /// Cache keyed by module file name (ManifestModule.Name), holding every type of each loaded
        /// assembly; a later load under the same key replaces the earlier array.
        /// </summary>
        private static Dictionary<string, Type[]> dicAssembly;
        static ReflexHelper()
        {
            dicAssembly = new Dictionary<string, Type[]>();
            // Runs with the default filter; after this, only GetObjectByAssemblyNameAndInterface
            // adds to the cache.
            LoadAssemblyFile();
        }

        #region  属性操作助手  
        /// <summary>
        /// Collects the values of public instance properties whose declared type is exactly T,
        /// skipping nulls; a property typed as a subclass or interface of T does not match.
        /// </summary>
        public static List<T> GetPropertyValues<T>(object objSource)
        {
            List<T> lstObject = new List<T>();
            Type t = typeof(T);
            Type type = objSource.GetType();
            PropertyInfo[] attrs = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            if (attrs != null)
            {
                foreach (PropertyInfo p in attrs)
                {
                    if (p.PropertyType == t)
                    {
                        // Goes through GetValue<T>, which converts with Convert.ChangeType; for an
                        // exact type match the conversion returns the same value.
                        var o = p.GetValue<T>(objSource);
                        if (o != null)
                        {
                            lstObject.Add(o);
                        }

                    }
                }
            }
            return lstObject;
        }

        // 获取静态属性类型值
        public static List<T> GetStaticPropertyValues<T>(Type classType)
        {
            // Reads each public property typed exactly as T with a null target, so it is meant for
            // classes that expose static properties of T; null values are left out.
            List<T> lstObject = new List<T>();
            Type t = typeof(T);
            PropertyInfo[] attrs = classType.GetProperties();
            if (attrs != null)
            {
                foreach (PropertyInfo p in attrs)
                {
                    if (p.PropertyType == t)
                    {
                        var o = p.GetValue(null, null);
                        if (p != null)
                        {
                            if (o != null)
                            {
                                T val = (T)o;
                                lstObject.Add(val);
                            }
                        }
                    }
                }
            }
            return lstObject;
        }


        // 获取类型的指定属性
        public static PropertyInfo GetPropertys<T>(string propertyName) where T : new()
        {
            Type type = typeof(T);
            // Returns null when no public property has that name.
            return type.GetProperty(propertyName);
        }

        //  获取类型的自定义特性
        public static T GetCustomdAttribute<T>(Type type)
        {
            // With inherit set to true, attributes declared on base classes are found too; only
            // the first one is returned, and default(T), which is null for attribute classes, is
            // returned when there are none.
            object[] objs = type.GetCustomAttributes(typeof(T), true);
            if (objs.Length > 0)
            {
                return (T)objs[0];
            }

            return default(T);
        }

        // 获取属性的自定义特性
        public static T GetPropertyAttribute<T>(PropertyInfo pInfo)
        {
            // This takes the first attribute of type T, inherited ones included.
            object[] objs = pInfo.GetCustomAttributes(typeof(T), true);
            if (objs.Length > 0)
            {
                return (T)objs[0];
            }

            // No matching attribute yields default(T), which is null for attribute types.
            return default(T);
        }

        public static T GetEnumAttribute<T>(object obj)
        {
            if (obj != null)
            {
                // The enum value's name from ToString is looked up as a field, so obj must be a
                // single defined member of its enum; for example Color.Red gives the field Red and
                // its attributes of type T.
                var attributes = obj.GetType().GetField(obj.ToString()).GetCustomAttributes(typeof(T), false);
                if (attributes != null && attributes.Length > 0)
                {
                    return (T)attributes[0];
                }
            }
            return default(T);
        }

        public static string GetEnumAttributeDisplayName(object obj)
        {
            if (obj != null)
            {
                EnumDisplayNameAttribute attributes = GetEnumAttribute<EnumDisplayNameAttribute>(obj);
                if (attributes != null)
                {
                    // When IsFitLanguageService.IsChinese is false, the member name is returned
                    // instead of the display name; a null obj or a member without
                    // EnumDisplayNameAttribute gives an empty string.
                    if (IsFitLanguageService.IsChinese)
                        return attributes.DisplayName;
                    else
                        return obj.ToString();
                }
            }
            return string.Empty;
        }

        // 获取类型的所有属性
        public static PropertyInfo[] GetPropertys<T>() where T : new()
        {
            Type type = typeof(T);
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
        }

        public static PropertyInfo[] GetPropertys(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
        }

        // 获取类型的带自定义特性的属性集合
        public static List<PropertyInfo> GetCustomProperties<T>(Type type)
        {
            // Keeps public instance properties that carry at least one attribute of type T; an
            // empty list means none do.
            List<PropertyInfo> pInfos = new List<PropertyInfo>();
            PropertyInfo[] infos = GetPropertys(type);
            if (infos.Length > 0)
            {

                foreach (PropertyInfo info in infos)
                {
                    object[] objs = info.GetCustomAttributes(typeof(T), false);
                    if (objs.Length > 0)
                    {
                        pInfos.Add(info);
                    }
                }
            }
            return pInfos;
        }

        // 获取类型的所有属性
        public static PropertyInfo[] GetPropertys(object obj)
        {
            Type type = obj.GetType();
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
        }

        // 设置属性值
        public static void SetPropertyValue(object obj, string propertyName, object objValue)
        {
            Type type = obj.GetType();
            // The lookup is case-sensitive, and an unknown name is ignored without any error.
            PropertyInfo pInfo = type.GetProperty(propertyName);
            if (pInfo != null)
            {
                SetValue(pInfo, obj, objValue);
            }
        }

        public static void SetValue(this PropertyInfo property, object entity, object objValue)
        {
            if (!property.CanWrite) return;//只读属性直接返回
            string propertyName = property.Name;
            System.Type type = property.PropertyType;

            if (type.IsGenericType && type.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))//如果为泛型Nullable<>
            {
                // A DBNull written to a DateTime? is skipped, so the existing value stays. For any
                // other case, null or DBNull sets the property to null.
                if (objValue == DBNull.Value && type == typeof(Nullable<DateTime>)) return;
                if (objValue == null || objValue == DBNull.Value)
                {
                    property.SetValue(entity, null, null);
                    return;
                }
                // Converts to the underlying type: for example, the string "42" written to an int?
                // property becomes 42, parsed with the current culture.
                System.ComponentModel.NullableConverter nullableConverter = new System.ComponentModel.NullableConverter(type);
                type = nullableConverter.UnderlyingType;//将type转换为Nullable<>对应的基础基元类型

                property.SetValue(entity, Convert.ChangeType(objValue, type, CultureInfo.CurrentCulture), null);
            }
            else
            {
                // For non-nullable properties, both null and DBNull leave the current value
                // untouched.
                if (objValue != null)
                {
                    if (objValue == DBNull.Value) return;
                    // IConvertible values such as strings and numbers are converted to the
                    // property type, so the long 7 becomes 7 for an int property; other values are
                    // assigned as they are and must already fit the property type.
                    if (objValue is System.IConvertible)
                    {
                        System.Type underlyingType = System.Nullable.GetUnderlyingType(property.PropertyType);
                        property.SetValue(entity, Convert.ChangeType(objValue, (underlyingType == null) ? property.PropertyType : underlyingType), null);
                    }
                    else
                    {
                        property.SetValue(entity, objValue, null);
                    }
                }

            }
        }

        // 获取属性值
        public static T GetValue<T>(this PropertyInfo property, object obj)
        {
            // Converts the raw value to T, or to the type inside T when T is nullable; for
            // example, an int property holding 5 read as string gives "5", and a null value read
            // as int? gives null.
            object objValue = property.GetValue(obj, null);
            Type destType;

            destType = Nullable.GetUnderlyingType(typeof(T));
            // A null value with a non-nullable value type T goes on to Convert.ChangeType, which
            // throws InvalidCastException.
            if (destType != null && objValue == null)
                return default(T);

            return (T)Convert.ChangeType(objValue, (destType == null) ? typeof(T) : destType);
        }

        public static T GetPropertyValue<T>(this object obj, string propertyName)
        {
            Type type = obj.GetType();
            // Exact, case-sensitive name lookup; a missing property gives default(T).
            PropertyInfo pInfo = type.GetProperty(propertyName);
            if (pInfo != null)
            {
                return pInfo.GetValue<T>(obj);
            }
            return default(T);
        }

        public static string GetPropertyValue(object obj, string propertyName)
        {
            Type type = obj.GetType();
            PropertyInfo[] pInfos = GetPropertys(type);
            foreach (var info in pInfos)
            {
                // Names are compared case-insensitively, so "name" matches a property Name; the
                // first match is converted to string through GetValue<string>.
                if (info.Name.ToUpper().Equals(propertyName.ToUpper()))
                {
                    return info.GetValue<string>(obj);
                }
            }
            return string.Empty;
        }

        #endregion

        #region 反射类型获取相关信息

        /// <summary>
        /// 获取显示名称
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<object> GetEnumCustomNames(Type type)
        {
            // Lists the public fields that carry EnumDisplayNameAttribute, which for an enum are
            // its members, as NameValueDisplay items of member name, value and display name;
            // members without the attribute are left out.
            List<object> ItemsSource = new List<object>();
            var typeFields = type.GetFields();
            if (typeFields.Length > 0)
            {
                foreach (FieldInfo mi in typeFields)
                {
                    var attributes = (EnumDisplayNameAttribute[])mi.GetCustomAttributes(typeof(EnumDisplayNameAttribute), false);
                    if (attributes.Length > 0)
                    {
                        var dispName = attributes[0];
                        // GetValue ignores its argument for static fields such as enum members, so
                        // passing the Type works there.
                        var item = new NameValueDisplay<string, object, string>(mi.Name, mi.GetValue(type), dispName.DisplayName);
                        ItemsSource.Add(item);
                    }
                }
            }
            return ItemsSource;
        }

        /// <summary>
        /// 获取结构名称和值
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<object> GetFieldNameValues(Type type)
        {
            // Works like GetEnumCustomNames but also keeps static fields without the attribute, as
            // plain NameValue pairs, so the list mixes two item types; instance fields without the
            // attribute, such as an enum's value__ field, are skipped.
            List<object> ItemsSource = new List<object>();
            var typeFields = type.GetFields();
            if (typeFields.Length > 0)
            {
                foreach (FieldInfo mi in typeFields)
                {
                    var attributes = (EnumDisplayNameAttribute[])mi.GetCustomAttributes(typeof(EnumDisplayNameAttribute), false);
                    if (attributes.Length > 0)
                    {
                        var dispName = attributes[0];
                        var item = new NameValueDisplay<string, object, string>(mi.Name, mi.GetValue(type), dispName.DisplayName);
                        ItemsSource.Add(item);
                    }
                    else if (mi.IsStatic)
                    {
                        var item = new NameValue<string, object>(mi.Name, mi.GetValue(type));
                        ItemsSource.Add(item);
                    }
                }
            }
            return ItemsSource;
        }

        /// <summary> 
        /// 获取显示名称（完整）
        /// </summary> 
        /// <param name="type"></param> 
        /// <returns></returns> 
        public static List<object> GetEnumCustomFullNames(Type type)
        {
            List<object> ItemsSource = new List<object>();
            var typeFields = type.GetFields();
            if (typeFields.Length > 0)
            {
                foreach (FieldInfo mi in typeFields)
                {
                    var attributes = (EnumDisplayNameAttribute[])mi.GetCustomAttributes(typeof(EnumDisplayNameAttribute), false);
                    if (attributes.Length > 0)
                    {
                        var dispName = attributes[0];
                        // The display text joins the display name and the member name: display
                        // name "Start" on member Begin gives "Start(Begin)".
                        var item = new NameValueDisplay<string, object, string>(mi.Name, mi.GetValue(type), string.Format("{0}({1})", dispName.DisplayName, mi.Name));
                        ItemsSource.Add(item);
                    }
                }
            }
            return ItemsSource;
        }
        #endregion

        #region 反射实例助手
        /// <summary>
        /// 动态创建实例
        /// </summary>
        public static object CreateInstance(Type type)
        {
            // Searches only the cached assembly whose module name matches the type's own; if that
            // assembly is not in the cache, the result is null.
            return CreateInstance(type.Assembly.ManifestModule.Name, type.FullName);
        }

        public static object CreateInstance(string classFullName)
        {
            // An empty assembly name makes GetAssmblyTypes search every cached assembly.
            return CreateInstance(string.Empty, classFullName);
        }

        public static object CreateInstance(string assemblyName, string classFullName)
        {
            Type[] allType = GetAssmblyTypes(assemblyName);
            return CreateInstance(allType, classFullName);
        }

        // 获取指定接口类型实例
        public static List<object> GetObjectByInterface(Type interfaceType)
        {
            // Creates an instance of every non-abstract cached type that implements an interface
            // with interfaceType's full name; the name match ignores case, and interfaces are
            // abstract, so they are never created themselves.
            var lstObj = new List<object>();
            foreach (var items in dicAssembly.Values)
            {
                foreach (var item in items)
                {
                    if (!item.IsAbstract)
                    {
                        Type type = item.GetInterface(interfaceType.FullName, true);
                        if (type != null)
                        {
                            lstObj.Add(Activator.CreateInstance(item));
                        }
                    }
                }
            }
            return lstObj;
        }

        // 获取指定接口类型实例
        public static List<object> GetObjectByInterface(string assemblyName, Type interfaceType)
        {
            var lstObj = new List<object>();
            // An assembly name that is not in the cache gives an empty list; the key is the module
            // file name as stored by LoadAssemblyFile.
            if (dicAssembly.ContainsKey(assemblyName))
            {
                foreach (var item in dicAssembly[assemblyName])
                {
                    if (!item.IsAbstract)
                    {
                        Type type = item.GetInterface(interfaceType.FullName, true);
                        if (type != null)
                        {
                            lstObj.Add(Activator.CreateInstance(item));
                        }
                    }
                }
            }
            return lstObj;
        }

        // 获取指定接口类型实例 并重新加载组件
        public static List<object> GetObjectByAssemblyNameAndInterface(string assemblyName, Type interfaceType)
        {
            // Loads matching DLLs with assemblyName as an extra filter, replacing cache entries
            // that have the same module name, then searches all cached assemblies, not just the
            // named one.
            LoadAssemblyFile(assemblyName);
            var lstObj = new List<object>();
            foreach (var items in dicAssembly.Values)
            {
                foreach (var item in items)
                {
                    if (!item.IsAbstract)
                    {
                        Type type = item.GetInterface(interfaceType.FullName, true);
                        if (type != null)
                        {
                            lstObj.Add(Activator.CreateInstance(item));
                        }
                    }
                }
            }
            return lstObj;
        }

        // 获取指定基类类型实例
        public static List<object> GetObjectByBaseType(Type baseClassType)
        {
            // Matches only types whose direct base is baseClassType; a class that derives through
            // an intermediate class is not included.
            var lstObj = new List<object>();
            foreach (var items in dicAssembly.Values)
            {
                foreach (var item in items)
                {
                    if (!item.IsAbstract)
                    {
                        if (item.BaseType == baseClassType)
                        {
                            lstObj.Add(Activator.CreateInstance(item));
                        }
                    }
                }
            }
            return lstObj;
        }

        // 获取指定基类类型实例
        public static List<object> GetObjectByBaseType(string assemblyName, Type baseClassType)
        {
            var lstObj = new List<object>();
            // An assembly name that is not in the cache gives an empty list.
            if (dicAssembly.ContainsKey(assemblyName))
            {
                foreach (var item in dicAssembly[assemblyName])
                {
                    if (!item.IsAbstract)
                    {
                        if (item.BaseType == baseClassType)
                        {
                            lstObj.Add(Activator.CreateInstance(item));
                        }
                    }
                }
            }
            return lstObj;
        }


        /// <summary>
        /// Loads DLLs from this library's own folder whose name contains "isfit", "ireal", "easy"
        /// or filterName, compared case-insensitively, and the program's parts named otherwise:
        /// those built on this library.
        /// </summary>
        private static void LoadAssemblyFile(string filterName = "isfit")
        {
            // Scans the folder of this library's assembly, which can differ from the working
            // directory.
            string filePath = Assembly.GetExecutingAssembly().Location;
            // Location is a full path, so its directory part is the containing folder.
            filePath = System.IO.Path.GetDirectoryName(filePath);
            System.IO.DirectoryInfo folder = new System.IO.DirectoryInfo(filePath);
            var FileList = folder.GetFiles("*.dll");
            foreach (var file in FileList)
            {
                // A file that cannot be loaded, or whose types cannot all be read, throws inside
                // this try; the empty catch skips it so the remaining files still load.
                try
                {
                    // Names are lowercased before matching, so the filter is case-insensitive; the
                    // reference check runs only when no name test matches, because || stops at the
                    // first true.
                    if (file.Name.ToLower().Contains("isfit")
                        || file.Name.ToLower().Contains("ireal")
                        || file.Name.ToLower().Contains("easy")
                        || file.Name.ToLower().Contains(filterName.ToLower())
                        || IsBuiltOnThisLibrary(file.FullName))
                    {
                        Assembly ass = Assembly.LoadFile(file.FullName);
                        var allTypes = ass.GetTypes();
                        // The module name, for example "Plugin.dll", is the key that
                        // GetAssmblyTypes and the assembly-name overloads look up.
                        dicAssembly[ass.ManifestModule.Name] = allTypes;
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Reads only the DLL's references; a file that is no .NET library throws here and is
        /// dropped by the caller's catch like any other.
        /// </summary>
        private static bool IsBuiltOnThisLibrary(string fileName)
        {
            // Simple names are compared, so a reference to any version of this library counts.
            string ownName = typeof(ReflexHelper).Assembly.GetName().Name;
            return Assembly.ReflectionOnlyLoadFrom(fileName).GetReferencedAssemblies().Any(name => name.Name == ownName);
        }

        private static Type[] GetAssmblyTypes(string assemblyName)
        {
            Type[] allTypes = null;
            // An empty or null name returns all cached types joined into one array; an unknown
            // name returns null, which CreateInstance below treats as no match.
            if (string.IsNullOrEmpty(assemblyName))
            {
                List<Type> lstTypes = new List<Type>();
                foreach (Type[] types in dicAssembly.Values)
                {
                    lstTypes.AddRange(types);
                }
                allTypes = lstTypes.ToArray();
            }
            else
            {
                if (dicAssembly.ContainsKey(assemblyName))
                {
                    allTypes = dicAssembly[assemblyName];
                }
            }
            return allTypes;
        }

        /// <summary>
        /// 创建实例
        /// </summary>
        /// <returns></returns>
        private static object CreateInstance(Type[] types, string classFullName)
        {
            if (types != null)
            {
                foreach (Type t in types)
                {
                    // The full name must match exactly, case included; the first matching type
                    // wins, and null is returned when none matches.
                    if (t.FullName.Equals(classFullName))
                    {
                        return Activator.CreateInstance(t);
                    }
                }
            }
            return null;
        }


        #endregion
    }
}
