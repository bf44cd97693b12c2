namespace DravaRex.Services
{
    using SQLite;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The local database: one table per model (User holds the signed-in user, OrderItem the
    /// cart). A table exists only once something was stored in it.
    /// </summary>
    public static class SqliteService
    {
        private const string DataBaseName = "DravaRex.db3";
        private const string FolderName = "Database";

        private static SQLiteConnection Connection()
        {
            return new SQLiteConnection(FileManagerService.GetFilePath(DataBaseName, FolderName));
        }

        public static bool IsExists(string table)
        {
            using (var db = Connection())
            {
                return db.ExecuteScalar<int>("SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = ?", table) > 0;
            }
        }

        /// <summary>
        /// The row stored last, or null when there is none.
        /// </summary>
        public static T GetOneObject<T>() where T : new()
        {
            using (var db = Connection())
            {
                var table = db.GetMapping<T>().TableName;
                if (!IsExists(table))
                    return default(T);
                return db.Query<T>("SELECT * FROM \"" + table + "\" ORDER BY rowid DESC LIMIT 1").FirstOrDefault();
            }
        }

        /// <summary>
        /// Every row, or an empty list when the table does not exist; the table is not created.
        /// </summary>
        public static List<T> GetList<T>() where T : new()
        {
            using (var db = Connection())
            {
                if (!IsExists(db.GetMapping<T>().TableName))
                    return new List<T>();
                return db.Table<T>().ToList();
            }
        }

        public static bool Insert<T>(ref T obj)
        {
            using (var db = Connection())
            {
                db.CreateTable(typeof(T));
                return db.Insert(obj) > 0;
            }
        }

        public static bool InsertOrReplace<T>(ref T obj)
        {
            using (var db = Connection())
            {
                db.CreateTable(typeof(T));
                return db.InsertOrReplace(obj) > 0;
            }
        }

        public static void Delete<T>(ref T obj)
        {
            using (var db = Connection())
            {
                db.Delete(obj);
            }
        }

        public static void DropTable<T>() where T : new()
        {
            using (var db = Connection())
            {
                db.DropTable<T>();
            }
        }
    }
}
