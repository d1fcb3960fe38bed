/*
 * Registers an Entity Framework configuration that keeps a model store in this assembly's folder
 * and maps the MySQL invariant name to its provider services and client factory.
 */
namespace GarviTro.Common {
  using System.Data.Entity;
  using System.Data.Entity.Infrastructure;
  using System.IO;
  using System.Runtime.CompilerServices;


  #region .NET FRAMEWORK 4.5.2
  public class MySqlDbConfiguration : DbConfiguration {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public MySqlDbConfiguration() {
      var assemblyLocation = Path.GetDirectoryName(GetType().Assembly.Location);
      // DefaultDbModelStore saves built models in that folder, so later runs can load them instead
      // of rebuilding.
      this.SetModelStore(new DefaultDbModelStore(assemblyLocation));
      // The EF provider and ADO.NET factory for the invariant name the connection string names.
      this.SetProviderServices(MySql.Data.EntityFramework.MySqlProviderServices.ProviderInvariantName, MySql.Data.EntityFramework.MySqlProviderServices.Instance);
      this.SetProviderFactory(MySql.Data.EntityFramework.MySqlProviderServices.ProviderInvariantName, MySql.Data.MySqlClient.MySqlClientFactory.Instance);
    }
  }
  #endregion
}
