using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;

namespace JalneLia
{
    /// <summary>
    /// EF6 provider wiring for SQLite, found by EF in the context's assembly. The SQLite package's
    /// connection reports no provider factory, so the EF6 one is named for it here; SQL functions the
    /// provider emits but SQLite lacks are registered here too.
    /// </summary>
    public class SQLiteConfiguration : DbConfiguration
    {
        public SQLiteConfiguration()
        {
            SetProviderFactoryResolver(new SQLiteProviderFactoryResolver());
            SQLiteFunction.RegisterFunction(typeof(SQLiteAddMinutes));
            SQLiteFunction.RegisterFunction(typeof(SQLiteTruncateTime));
        }

        private class SQLiteProviderFactoryResolver : IDbProviderFactoryResolver
        {
            public DbProviderFactory ResolveProviderFactory(DbConnection connection)
            {
                return connection is SQLiteConnection
                    ? System.Data.SQLite.EF6.SQLiteProviderFactory.Instance
                    : DbProviderFactories.GetFactory(connection);
            }
        }
    }
}
