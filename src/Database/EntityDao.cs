/*
 * Maps query rows to objects by reflection and builds CRUD statements from the shape of a class.
 * The static EntityDao runs a command through Access.CreateCommand and reads each row with Fill. A
 * scalar T takes column 0 through Convert. Any other T is created with its parameterless
 * constructor, and each column is written to the public property of the same name, ignoring case.
 * EntityDao<T> names the table after the class and the columns after its public read-write scalar
 * properties, builds INSERT, UPDATE and DELETE text, and identifies rows by their [Key] properties
 * or by Id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace PELDEBEX.ServerCluster.Database
{
    /// <summary>
    /// Loads objects and values from queries: a scalar type reads the first column, a class is filled by column name.
    /// </summary>
    public static class EntityDao
    {
        /// <summary>
        /// Reads at most one row. When the query yields none it returns default(T), which is null
        /// for a class, zero for a number and Guid.Empty for a Guid.
        /// </summary>
        public static T Load<T>(Access access, string sql, Parameters parameters, int timeout = Constants.Timeout30)
        {
            IList<T> list = LoadAll<T>(access, 1, sql, parameters, timeout);
            return list.Count > 0 ? list[0] : default(T);
        }

        public static IList<T> LoadAll<T>(Access access, string sql, Parameters parameters, int timeout = Constants.Timeout30)
        {
            return LoadAll<T>(access, 0, sql, parameters, timeout);
        }

        public static IList<T> LoadAll<T>(Access access, int maxNumber, string sql, Parameters parameters, int timeout = Constants.Timeout30)
        {
            List<T> list = new List<T>();
            // This reader is local and disposed here, so it does not touch Connection.ADOReader.
            using (DbCommand command = access.CreateCommand(SelectText<T>(sql), parameters, timeout))
            using (DbDataReader reader = command.ExecuteReader())
            {
                // A maxNumber of 0 or less reads every row. With maxNumber 1, the count check
                // fails after the first row and stops the loop before Read is called again.
                while ((maxNumber <= 0 || list.Count < maxNumber) && reader.Read())
                    list.Add(Fill<T>(reader));
            }
            return list;
        }

        /// <summary>
        /// Loads the rows of a query whose {0} is the list of ids.
        /// </summary>
        public static IList<T> LoadAllByIds<T>(Access access, string sql, IList<Guid> ids)
        {
            // An empty list returns an empty result without running any query.
            if (ids.Count == 0)
                return new List<T>();
            // The ids are inlined as quoted text, not bound. For example, ids a and b give "'a',
            // 'b'", and "WHERE Id IN ({0})" becomes "WHERE Id IN ('a', 'b')". Because
            // string.Format runs on the text, any other brace in sql must be doubled.
            string list = string.Join(", ", ids.Select(id => $"'{id}'"));
            return LoadAll<T>(access, string.Format(sql, list), null);
        }

        /// <summary>
        /// A text that begins with WHERE is a condition on the table of T.
        /// </summary>
        internal static string SelectText<T>(string sql)
        {
            // For T = Project, "WHERE IsRemoved = 0" becomes "SELECT * FROM [Project] WHERE
            // IsRemoved = 0". A scalar T, or any text not starting with WHERE, is returned
            // unchanged.
            if (sql.TrimStart().StartsWith("WHERE", StringComparison.OrdinalIgnoreCase) && !IsScalar(typeof(T)))
                return $"SELECT * FROM [{typeof(T).Name}] {sql}";
            return sql;
        }

        internal static bool IsScalar(Type type)
        {
            // A nullable type counts by its underlying type, so int? and Guid? are scalar too.
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Guid)
                   || type == typeof(DateTime) || type == typeof(decimal);
        }

        internal static IEnumerable<PropertyInfo> Columns(Type type)
        {
            // Only public read-write instance properties of scalar types count, so a
            // List<MetaType> property is never a column. These are the columns of INSERT and
            // UPDATE.
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                       .Where(p => p.CanRead && p.CanWrite && IsScalar(p.PropertyType));
        }

        private static T Fill<T>(DbDataReader reader)
        {
            if (IsScalar(typeof(T)))
                return (T)Convert(reader.GetValue(0), typeof(T));

            // T needs a public parameterless constructor.
            T item = Activator.CreateInstance<T>();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                PropertyInfo property = typeof(T).GetProperty(reader.GetName(i),
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                // A column with no matching writable property is skipped. A NULL value leaves the
                // property at whatever the constructor set.
                if (property != null && property.CanWrite && !reader.IsDBNull(i))
                    property.SetValue(item, Convert(reader.GetValue(i), property.PropertyType));
            }
            return item;
        }

        internal static object Convert(object value, Type type)
        {
            // A null or DBNull gives the default of a non-nullable value type, such as 0, false or
            // Guid.Empty. It gives null for Nullable<T> and for reference types.
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || value is DBNull)
                return target == type && type.IsValueType ? Activator.CreateInstance(type) : null;
            // A value already of the target type passes through unchanged, such as a string for a
            // string property.
            if (target.IsInstanceOfType(value))
                return value;
            // A Guid may arrive as 16 raw bytes or as text.
            if (target == typeof(Guid))
                return value is byte[] bytes ? new Guid(bytes) : Guid.Parse(value.ToString());
            // An enum may arrive as its name, matched ignoring case, which is the form
            // CreateCommand writes, or as a number.
            if (target.IsEnum)
                return value is string name ? Enum.Parse(target, name, true) : Enum.ToObject(target, value);
            // Text flags: "1" is true and "0" is false. Anything else goes to bool.Parse, so
            // "True" or "false" work and other text throws.
            if (target == typeof(bool) && value is string flag)
                return flag == "1" || flag != "0" && bool.Parse(flag);
            // Text dates are parsed with the invariant culture, not the server's culture.
            if (target == typeof(DateTime) && value is string date)
                return DateTime.Parse(date, CultureInfo.InvariantCulture);
            if (target == typeof(string))
                return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            // Remaining cases, such as a long into an int property, use ChangeType. It throws on
            // overflow or when no conversion exists.
            return System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Reads and writes the table of T: the table is the class name, the columns its public read-write properties.
    /// </summary>
    public class EntityDao<T> where T : new()
    {
        /// <summary>
        /// The table is the bare class name in brackets, such as [Project], the same name
        /// SelectText uses.
        /// </summary>
        private static string Table => $"[{typeof(T).Name}]";

        /// <summary>
        /// Looked up by name on each use. Insert casts its value to Guid, so T must have a public
        /// Guid Id.
        /// </summary>
        private static PropertyInfo IdProperty => typeof(T).GetProperty("Id");

        /// <summary>
        /// The columns that name one row: the properties marked [Key], or Id where none is marked.
        /// </summary>
        private static List<PropertyInfo> Keys
        {
            get
            {
                // GoogleContactHeader marks Id, UserId and EmailAddress, so all three form its
                // key. EntityRelation marks none, so its key is Id alone.
                List<PropertyInfo> keys = EntityDao.Columns(typeof(T)).Where(c => c.IsDefined(typeof(KeyAttribute))).ToList();
                return keys.Count > 0 ? keys : new List<PropertyInfo> { IdProperty };
            }
        }

        private static string KeyCondition => string.Join(" AND ", Keys.Select(k => $"[{k.Name}] = @{k.Name}"));

        public static T Read(Access access, Guid id)
        {
            // Goes through SelectText, so the WHERE text becomes a full SELECT on the table. Only
            // the first matching row is returned, even for a type keyed by more than Id.
            return Load(access, "WHERE Id = @Id", new Parameters { { "Id", id } });
        }

        public static T Load(Access access, string sql, Parameters parameters)
        {
            return EntityDao.Load<T>(access, sql, parameters);
        }

        public static IList<T> LoadAll(Access access, int timeout = Constants.Timeout30)
        {
            return EntityDao.LoadAll<T>(access, $"SELECT * FROM {Table}", null, timeout);
        }

        public static IList<T> LoadAll(Access access, string sql, Parameters parameters, int timeout = Constants.Timeout30)
        {
            return EntityDao.LoadAll<T>(access, sql, parameters, timeout);
        }

        /// <summary>
        /// Inserts the entity, with a new Id when it has none, and returns its Id.
        /// </summary>
        public static Guid Insert(Access access, T entity)
        {
            // An empty Id is replaced before the insert, so the entity object the caller passed
            // also carries the new Id afterwards.
            if ((Guid)IdProperty.GetValue(entity) == Guid.Empty)
                IdProperty.SetValue(entity, Guid.NewGuid());
            List<PropertyInfo> columns = EntityDao.Columns(typeof(T)).ToList();
            string names = string.Join(", ", columns.Select(c => $"[{c.Name}]"));
            string values = string.Join(", ", columns.Select(c => "@" + c.Name));
            // Every column is written, and a null property is stored as NULL.
            access.ExecuteCommand($"INSERT INTO {Table} ({names}) VALUES ({values})", ValuesOf(entity, columns));
            return (Guid)IdProperty.GetValue(entity);
        }

        public static void Update(Access access, T entity)
        {
            List<PropertyInfo> columns = EntityDao.Columns(typeof(T)).ToList();
            // Key columns are left out of SET but stay in the parameters for the WHERE. With keys
            // Id and UserId and columns Id, UserId and Name, SET is just "[Name] = @Name".
            string set = string.Join(", ", columns.Except(Keys).Select(c => $"[{c.Name}] = @{c.Name}"));
            access.ExecuteCommand($"UPDATE {Table} SET {set} WHERE {KeyCondition}", ValuesOf(entity, columns));
        }

        public static void Delete(Access access, T entity)
        {
            // Only the key values are bound, so the other properties of the entity need not match
            // the stored row.
            access.ExecuteCommand($"DELETE FROM {Table} WHERE {KeyCondition}", ValuesOf(entity, Keys));
        }

        /// <summary>
        /// Raw property values are passed on; null and enum values are converted later in
        /// Access.CreateCommand.
        /// </summary>
        private static Parameters ValuesOf(T entity, IEnumerable<PropertyInfo> columns)
        {
            Parameters parameters = new Parameters();
            foreach (PropertyInfo column in columns)
                parameters.Add(column.Name, column.GetValue(entity));
            return parameters;
        }
    }
}
