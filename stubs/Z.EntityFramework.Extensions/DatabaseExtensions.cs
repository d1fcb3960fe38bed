// Stands in for Z.EntityFramework.Extensions: the helpers it adds to DbContext.Database, run
// through Entity Framework's own Database API.
using System.Data.Entity;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Infrastructure;
using System.Reflection;

public static class DatabaseExtensions
{
    // Runs the SQL text on the context's connection and returns the number of rows changed.
    public static int ExecuteNonQuery(this Database database, string sql)
    {
        return database.ExecuteSqlCommand(sql);
    }

    // The EntityConnection of the context the Database belongs to.
    public static EntityConnection GetEntityConnection(this Database database)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        object internalContext = typeof(Database).GetField("_internalContext", flags).GetValue(database);
        DbContext context = (DbContext)internalContext.GetType().GetProperty("Owner", flags).GetValue(internalContext, null);
        return (EntityConnection)((IObjectContextAdapter)context).ObjectContext.Connection;
    }
}
