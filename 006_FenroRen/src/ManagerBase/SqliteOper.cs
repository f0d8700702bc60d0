/*
 * Keeps one lazily created wrapper around a SQLite writer bound to the local file
 * localClientCfg.db, and maps query results onto objects by reflection. GetLstFromDB runs SQL
 * through the writer and passes a reader that has rows to ReadEntityListByReader. That method
 * builds one T per row and fills each property whose name matches a column, converting the value
 * according to the property's type. ConvertDataReaderToDataTable is a separate static helper that
 * copies any reader into a DataTable.
 */
using GARNOVIA.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Reflection;

namespace FenroRen.ManagerBase
{
    public class SqliteOper
    {
        /// <summary>
        /// Static, but assigned only by the private constructor, so it is null until Instance has
        /// been read once.
        /// </summary>
        static GARNOVIA.Common.SQLiteDBWriter _sqliteOper;
        public static SqliteOper Instance
        {
            get
            {
                // The instance, and with it the database file, is created on the first read of
                // Instance.
                if (_func == null)
                {
                    _func = new SqliteOper();
                }
                return _func;
            }
        }
        static  SqliteOper _func;

        private SqliteOper()
        {
            _sqliteOper = new SQLiteDBWriter();
            // The file name is fixed, so every query made through this class goes to the same
            // database.
            _sqliteOper.CreateDB("localClientCfg.db");
        }
        /// <summary>
        /// Exposes the shared writer to callers that need operations this class does not wrap.
        /// </summary>
        public GARNOVIA.Common.SQLiteDBWriter Fun()
        {
            return _sqliteOper;
        }
        #region 操作sqlite数据库
 
        /// <summary>
        /// 本地sqlite数据库查询，返回实体模型列表可能包含空数据列表(支持任意实体类)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sql"></param>
        /// <returns></returns>
        public List<T> GetLstFromDB<T>(string sql) where T : new()
        {

            // Starts empty, so a null reader or a result with no rows yields an empty list rather
            // than null.
            var res = new List<T>();
            DbDataReader dbReader = _sqliteOper.ReadData(sql);

            if (dbReader != null)
            {
                if (dbReader.HasRows)
                {
                    res = ReadEntityListByReader<T>(dbReader);
                }
                // ReadEntityListByReader has already disposed the reader in its finally block, so
                // this Close is needed only on the no-rows path.
                dbReader.Close();
            }
            return res;
        }

        private List<T> ReadEntityListByReader<T>(DbDataReader reader) where T : new()
        {
            List<T> result = new List<T>();
            T model;
            PropertyInfo pi;
            object value;

            try
            {
                //循环每行数据
                while (reader.Read())
                {
                    // The new() constraint guarantees a parameterless constructor for reference
                    // types; value types start from default(T).
                    model = (T)(typeof(T).IsValueType ? default(T) : Activator.CreateInstance(typeof(T)));

                    // NonPublic properties are enumerated, but GetSetMethod() below returns only a
                    // public setter, so properties without one are skipped.
                    foreach (PropertyInfo propertyInfo in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic))
                    {
                        pi = propertyInfo;     //获取类型实例（字段1，字段2...）                                        
                        value = new object();      //重置
                        try
                        {
                            // The indexer throws when no column has this name; the property is
                            // then left at its default. For example, a Remark property with no
                            // Remark column stays null.
                            value = reader[pi.Name];
                        }
                        catch (Exception ex)
                        {
                            continue;    //PropertyInfo里有字段数据库表中没有字段，跳过，不做映射操作
                        }

                        if (value == DBNull.Value || value == null)
                        {
                            continue;    //如果数据库为空则跳过不做映射
                        }

                        MethodInfo info = pi.GetSetMethod();
                        if (info == null)   //如果没有提供set方法则跳过，不映射 
                        {
                            continue;
                        }
                        //映射数据
                        if (pi.PropertyType == typeof(bool?))
                        {
                            // Only bool? takes this branch; Convert.ToBoolean turns a stored 1
                            // into true and 0 into false. A plain bool property falls through to
                            // the generic branch at the end.
                            pi.SetValue(model, Convert.ToBoolean(value), null);
                        }
                        else if (pi.PropertyType == typeof(string))
                        {
                            pi.SetValue(model, value.ToString(), null);
                        }
                        else if (pi.PropertyType == typeof(int))
                        {
                            pi.SetValue(model, Convert.ToInt32(value), null);
                        }
                        else if (pi.PropertyType == typeof(long))
                        {
                            pi.SetValue(model, Convert.ToInt64(value), null);
                        }
                        else if (pi.PropertyType == typeof(DateTime?) || pi.PropertyType == typeof(DateTime))
                        {
                            // The value is parsed from its string form, so it must be text or an
                            // object whose ToString is parseable as a date.
                            pi.SetValue(model, DateTime.Parse(value.ToString()), null);
                        }
                        else if (pi.PropertyType == typeof(decimal))
                        {
                            pi.SetValue(model, Convert.ToDecimal(value), null);
                        }
                        else if (pi.PropertyType == typeof(float))
                        {
                            pi.SetValue(model, float.Parse(value.ToString()), null);
                        }
                        else if (pi.PropertyType == typeof(double))
                        {
                            pi.SetValue(model, double.Parse(value.ToString()), null);
                        }
                        else
                        {
                            // Nullable types are unwrapped before conversion. For example, for an
                            // int? property with a stored long 5, the target is int, 5L is not an
                            // int and int is not an enum, so ChangeType gives 5. For an enum
                            // property, a stored 2 becomes that enum's member with value 2.
                            Type targetType = Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType;
                            object converted = targetType.IsInstanceOfType(value) ? value
                                : targetType.IsEnum ? Enum.ToObject(targetType, value)
                                : Convert.ChangeType(value, targetType);
                            pi.SetValue(model, converted, null);
                        }
                    }
                    result.Add(model);
                }
            }
            finally
            {
                // Runs even when a conversion throws, so the reader is released before the
                // exception leaves the method.
                if (reader != null)
                    reader.Dispose();    //释放数据流
            }

            return result;
        }


        #endregion
        /// <summary>
        /// Columns take the reader's names and field types, then every remaining row is copied in.
        /// </summary>
        public static DataTable ConvertDataReaderToDataTable(DbDataReader reader)
        {
            try
            {
                DataTable objDataTable = new DataTable();
                int intFieldCount = reader.FieldCount;
                for (int intCounter = 0; intCounter < intFieldCount; ++intCounter)
                {
                    objDataTable.Columns.Add(reader.GetName(intCounter), reader.GetFieldType(intCounter));
                }

                // Pauses notifications, index upkeep and constraint checks during the bulk load;
                // EndLoadData turns them back on.
                objDataTable.BeginLoadData();
                object[] objValues = new object[intFieldCount];
                while (reader.Read())
                {
                    reader.GetValues(objValues);
                    // Passing true accepts changes, so the loaded rows are marked Unchanged rather
                    // than Added.
                    objDataTable.LoadDataRow(objValues, true);
                }

                reader.Close();
                objDataTable.EndLoadData();
                return objDataTable;
            }
            catch (Exception objException)
            {
                // The original failure is kept as the inner exception.
                throw new Exception("ConvertError!", objException);
            }
        }
    }
}
