using System;

using System.Collections.Generic;
using System.Reflection;
using System.Data.SQLite;
using System.Data;
using System.Globalization;
using System.Linq.Expressions;

using Sessions;
using System.Text;


#if USE_NEW_REFLECTION_API
using System.Reflection;
#else
using System.Linq;
#endif

namespace SQLite
{
    public class SQLCipherCommands
    {
        #region Cipher Constants

        private const string CipherDatabasePassword = "YOUR_DATABASE_PASSWORD";
        private const string CipherLicenseCode = "YOUR_CIPHER_LICENSE_CODE";

        private const string ResultLabel = "result";

        #endregion

        private SQLiteConnection _databaseCipher = null;
        private bool _storeDateTimeAsTicks;
        private string _dateTimeExactStoreFormat;

        public Int64 LastInsertRowId
        {
            get => _databaseCipher.LastInsertRowId;           
        }

        public SQLiteConnection DatabaseCipher
        {
            get => _databaseCipher;           
        }

        #region Cipher Commands

        public void GenerateCipherDatabase(string connectionString, string dateTimeFormat, bool storeDateTimeAsTicks, bool isDatabaseDebugMode)
        {
            _dateTimeExactStoreFormat = dateTimeFormat;
            _storeDateTimeAsTicks = storeDateTimeAsTicks;

            #region Database Cipher Connection
            _databaseCipher = new SQLiteConnection(connectionString);
            if (!isDatabaseDebugMode)
            {
                // Set encryption key to encrypted database
                _databaseCipher.SetPassword(CipherDatabasePassword);
            }
            _databaseCipher.Open();

            #region License Cipher
            // Use a command object to set the license key
            using (var command = _databaseCipher.CreateCommand())
            {
                // Set License
                command.CommandText = "PRAGMA cipher_license = '" + CipherLicenseCode + "'";

                // Set license key for this database connection!
                command.ExecuteScalar();
            }

            #endregion
            #endregion
        }

        public void Dispose()
        {
            _databaseCipher?.Dispose();
        }

        #region Get Cipher
        public IEnumerable<T> GetAllWithChildrenCipherCommand<T>(Dictionary<string, TableMapping> mappings, Expression<Func<T, bool>> filter = null, bool recursive = false)
        {
            if (_databaseCipher != null)
            {
                // Get All Query
                string passInTypeFullName = typeof(T).FullName;
                if (mappings.ContainsKey(passInTypeFullName))
                {
                    TableMapping map = mappings[passInTypeFullName];
                    string query = "select * from \"" + (map.TableName ?? string.Empty).Replace("\"", "\"\"") + "\"";

                    using (var cipherCommand = _databaseCipher.CreateCommand()) // Use Cipher Connection
                    {
                        cipherCommand.CommandText = query;
                        cipherCommand.Prepare();

                        SQLiteDataReader reader = cipherCommand.ExecuteReader();
                        while (reader.Read())
                        {
                            var obj = Activator.CreateInstance(map.MappedType);
                            SetObjectValue(reader, obj);
                            yield return (T)obj;
                        }
                        reader.Close();
                    }
                }
            }
        }


        public IEnumerable<T> ExecuteQueryCipherCommand<T>(Dictionary<string, TableMapping> mappings, string query, params object[] args)
        {
            if (_databaseCipher != null)
            {
                string passInTypeFullName = typeof(T).FullName;
                if (mappings.ContainsKey(passInTypeFullName))
                {
                    TableMapping map = mappings[passInTypeFullName];
                    using (var cipherCommand = _databaseCipher.CreateCommand()) // Use Cipher Connection
                    {
                        cipherCommand.CommandText = query;    // Prepare query command
                        cipherCommand.Prepare();

                        GenerateCipherCommandParameters(cipherCommand, args);

                        IDataReader reader = cipherCommand.ExecuteReader();
                        while (reader.Read())
                        {
                            var obj = Activator.CreateInstance(map.MappedType);
                            SetObjectValue(reader, obj);
                            yield return (T)obj;
                        }
                        reader.Close();
                    }
                }
            }
        }


        public IEnumerable<T> ExecuteQueryCipherCommand<T>(TableMapping map, string query, params object[] args)
        {
            if (_databaseCipher != null)
            {
                using (var cipherCommand = _databaseCipher.CreateCommand()) // Use Cipher Connection
                {
                    cipherCommand.CommandText = query;    // Prepare query command                    
                    cipherCommand.Prepare();

                    GenerateCipherCommandParameters(cipherCommand, args);

                    IDataReader reader = cipherCommand.ExecuteReader();
                    while (reader.Read())
                    {
                        var obj = Activator.CreateInstance(map.MappedType);
                        SetObjectValue(reader, obj);
                        yield return (T)obj;
                    }
                    reader.Close();
                }
            }
        }
        #endregion

        #region Functional Command
        // Arguments and its types float, Guid, string, byte[], Not Null Check
        public int ExecuteNonQueryCipherCommand(string query, params object[] args)
        {
            int executeResult = 0;

            if (_databaseCipher != null)
            {
                using (var cipherCommand = _databaseCipher.CreateCommand())
                {
                    cipherCommand.CommandText = query;    // Prepare query command
                    cipherCommand.Prepare();

                    GenerateCipherCommandParameters(cipherCommand, args);

                    executeResult = cipherCommand.ExecuteNonQuery();
                }
            }

            return executeResult;
        }
        #endregion

        #region Binder Function
        private void GenerateCipherCommandParameters(SQLiteCommand cipherCommand, params object[] args)
        {
            int nextParameterNumber = 0;
            for (int query_param_idx = 0; query_param_idx < args.Length; query_param_idx++)
            {
                var parameter = cipherCommand.CreateParameter();
                parameter.ParameterName = nextParameterNumber.ToString();
                parameter.Value = CipherBinder(args[query_param_idx]);
                cipherCommand.Parameters.Add(parameter);
                nextParameterNumber++;
            }
        }

        private void SetObjectValue(IDataReader reader, object obj)
        {

            PropertyInfo[] property_info_array = obj.GetType().GetProperties();
            for (int query_i = 0; query_i < property_info_array.Length; query_i++)
            {
                string propName = property_info_array[query_i].Name;
                int ordinal = FindOrdinal(reader, propName);
                if (ordinal >= 0)
                {
                    for (int i = 0; i < property_info_array.Length; i++)
                    {
                        var prop = property_info_array[i];
                        if(prop.Name != ResultLabel) // To Avoid setting attributes for dynamic queries selecting various columns
                        {
                            if(prop.Name == propName)
                            {
                                var val = CipherReader(prop.PropertyType, reader[ordinal]);
                                prop.SetValue(obj, val);
                                break;
                            }
                        }
                    }
                }
            }
        }

        private static int FindOrdinal(IDataReader reader, string name)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                if (string.Equals(reader.GetName(i), name, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        private object CipherReader(Type clrType, Object obj)
        {
            try
            {
                if (clrType == null || (obj.GetType() == typeof(System.DBNull)))
                {
                    return null;
                }

                var clrTypeInfo = clrType.GetTypeInfo();
                if (clrTypeInfo.IsGenericType && clrTypeInfo.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    clrType = clrTypeInfo.GenericTypeArguments[0];
                    clrTypeInfo = clrType.GetTypeInfo();
                }

                if (clrType == typeof(String))
                {
                    return Convert.ToString(obj);
                }
                if (clrType == typeof(Int32))
                {
                    return Convert.ToInt32(obj);
                }
                if (clrType == typeof(Boolean))
                {
                    return Convert.ToBoolean(obj);
                }
                if (clrType == typeof(Double))
                {
                    return Convert.ToDouble(obj);
                }
                if (clrType == typeof(Single))
                {
                    return Convert.ToSingle(obj);
                }
                if (clrType == typeof(TimeSpan))
                {
                    return new TimeSpan((long)obj);
                }
                if (clrType == typeof(DateTime))
                {
                    if (_storeDateTimeAsTicks)
                    {
                        return new DateTime((long)obj);
                    }
                    else
                    {
                        var asString = (string)obj;
                        DateTime dt;
                        if (!DateTime.TryParseExact(asString, _dateTimeExactStoreFormat, System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                        {
                            dt = DateTime.Parse(asString);
                        }
                        return dt;
                    }
                }
                if (clrType == typeof(DateTimeOffset))
                {
                    return new DateTimeOffset((long)obj, TimeSpan.Zero);
                }
                if (clrTypeInfo.IsEnum)
                {
                    if (obj is string)
                    {
                        string enumDeclName = Convert.ToString(obj);
                        var val = Enum.Parse(clrType, enumDeclName, true); // Ignores case when compared
                        return val;
                    }
                    else
                    {
                        return Convert.ToInt32(obj);
                    }
                }
                if (clrType == typeof(Int64))
                {
                    return Convert.ToInt64(obj);
                }
                if (clrType == typeof(UInt32))
                {
                    return Convert.ToUInt32(obj);
                }
                if (clrType == typeof(decimal))
                {
                    return Convert.ToDecimal(obj);
                }
                if (clrType == typeof(Byte))
                {
                    return Convert.ToByte(obj);
                }
                if (clrType == typeof(UInt16))
                {
                    return Convert.ToUInt16(obj);
                }
                if (clrType == typeof(Int16))
                {
                    return Convert.ToInt16(obj);
                }
                if (clrType == typeof(sbyte))
                {
                    return Convert.ToSByte(obj);
                }
                if (clrType == typeof(byte[]))
                {
                    return (byte[])obj;
                }
                if (clrType == typeof(Guid))
                {
                    string guidValue = Convert.ToString(obj);
                    var guid = new Guid(guidValue);
                    return guid;
                }
                if (clrType == typeof(Uri))
                {
                    string apiSSLURIString = Convert.ToString(obj);
                    var uri = new Uri(apiSSLURIString);
                    return uri;
                }
                if (clrType == typeof(StringBuilder))
                {
                    string strBuilderFromValue = Convert.ToString(obj);
                    var strBuilder = new StringBuilder(strBuilderFromValue);
                    return strBuilder;
                }
                if (clrType == typeof(UriBuilder))
                {
                    string apiSSLURIBuilderFromString = Convert.ToString(obj);
                    var uriBuilderLogin = new UriBuilder(apiSSLURIBuilderFromString);
                    return uriBuilderLogin;
                }
                throw new NotSupportedException("Don't know how to read " + clrType);
            }catch(InvalidCastException ice)
            {
                throw new InvalidCastException("Unable to cast the clrType " + clrType.ToString() + ". Exception: " + ice.ToString());
            }
        }

        private object CipherBinder(object value)
        {
            try
            { 
            if (value == null)
            {
                return null;
            }
            if (value is Int32)
            {
                return (Int32)value;
            }
            if (value is String)
            {
                return (String)value;
            }
            if (value is Byte || value is UInt16 || value is SByte || value is Int16)
            {
                return Convert.ToInt32(value);
            }
            if (value is Boolean)
            {
                    return (bool)value ? 1 : 0;
            }
            if (value is UInt32 || value is Int64)
            {
                return Convert.ToInt64(value);
            }
            if (value is Single || value is Double || value is decimal)
            {
                return Convert.ToDouble(value);
            }
            if (value is TimeSpan)
            {
                var timeSpanVal = (TimeSpan)value;
                return timeSpanVal.Ticks;
            }
            if (value is DateTime)
            {
                var dateTimeVal = (DateTime)value;
                if (_storeDateTimeAsTicks)
                {
                    return dateTimeVal.Ticks;
                }
                else
                {
                    return dateTimeVal.ToString(_dateTimeExactStoreFormat, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            if (value is DateTimeOffset)
            {
                var dateTimeOffsetVal = (DateTimeOffset)value;
                return dateTimeOffsetVal.UtcTicks;
            }

            var byteArrayVal = value as byte[];
            if (byteArrayVal != null)
            {
                return (byte[])byteArrayVal;
            }
            if (value is Guid)
            {
                var guidVal = (Guid)value;
                string guidValStr = guidVal.ToString(); // Could also use guidVal.ToByteArray();
                return guidValStr;
            }
            var uriStringVal = value as Uri;
            if (uriStringVal != null)
            {                
                return uriStringVal.ToString();
            }

            var strBuilderVal = value as System.Text.StringBuilder;
            if (strBuilderVal != null)
            {
                return strBuilderVal.ToString();
            }

            var uriBuilderVal = value as System.UriBuilder;
            if (uriBuilderVal != null)
            {
                return uriBuilderVal.ToString();
            }              

            var type = value.GetType();
            var enumCacheInfo = EnumCache.GetInfo(type);
            if (enumCacheInfo.IsEnum)
            {
                var enumTypeVal = Convert.ToInt32(value);
                if (enumCacheInfo.StoreAsText)
                {
                    return enumCacheInfo.EnumValues[enumTypeVal];
                }
                else
                {
                    return enumTypeVal;
                }
            }
        
            throw new NotSupportedException("Cannot store type: " + Orm.GetType(value));
            }catch(InvalidCastException ice)
            {
                throw new InvalidCastException(String.Format("CipherBinder: Unable to cast the value {0}. Exception: {1}", value, ice));
            }
        }
    #endregion
        #endregion
    }
}
