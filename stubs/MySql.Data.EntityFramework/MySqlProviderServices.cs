// Stand-in for the Entity Framework 6 provider for MySQL (not served by NuGet here): the provider
// services EF calls to turn command trees into MySQL commands run through MySql.Data.
using System;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using MySql.Data.MySqlClient;

namespace MySql.Data.EntityFramework
{
    public sealed class MySqlProviderServices : DbProviderServices
    {
        public const string ProviderInvariantName = "MySql.Data.MySqlClient";

        public static readonly MySqlProviderServices Instance = new MySqlProviderServices();

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var command = new MySqlCommand();
            var generator = new SqlGenerator(command);
            command.CommandText = generator.Generate(commandTree);
            command.CommandType = CommandType.Text;
            foreach (var p in commandTree.Parameters)
            {
                var parameter = new MySqlParameter { ParameterName = p.Key };
                SetType(parameter, p.Value);
                command.Parameters.Add(parameter);
            }
            return CreateCommandDefinition(command);
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return "5.7";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new MySqlProviderManifest();
        }

        protected override void SetDbParameterValue(DbParameter parameter, TypeUsage parameterType, object value)
        {
            SetType((MySqlParameter)parameter, parameterType);
            parameter.Value = value ?? DBNull.Value;
        }

        internal static void SetType(MySqlParameter parameter, TypeUsage type)
        {
            var primitive = type.EdmType as PrimitiveType;
            if (primitive == null)
                return;
            switch (primitive.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Boolean: parameter.DbType = DbType.Boolean; break;
                case PrimitiveTypeKind.Byte: parameter.DbType = DbType.Byte; break;
                case PrimitiveTypeKind.SByte: parameter.DbType = DbType.SByte; break;
                case PrimitiveTypeKind.Int16: parameter.DbType = DbType.Int16; break;
                case PrimitiveTypeKind.Int32: parameter.DbType = DbType.Int32; break;
                case PrimitiveTypeKind.Int64: parameter.DbType = DbType.Int64; break;
                case PrimitiveTypeKind.Single: parameter.DbType = DbType.Single; break;
                case PrimitiveTypeKind.Double: parameter.DbType = DbType.Double; break;
                case PrimitiveTypeKind.Decimal: parameter.DbType = DbType.Decimal; break;
                case PrimitiveTypeKind.DateTime: parameter.DbType = DbType.DateTime; break;
                case PrimitiveTypeKind.Time: parameter.DbType = DbType.Time; break;
                case PrimitiveTypeKind.Guid: parameter.DbType = DbType.Guid; break;
                case PrimitiveTypeKind.Binary: parameter.DbType = DbType.Binary; break;
                case PrimitiveTypeKind.String: parameter.DbType = DbType.String; break;
            }
        }
    }
}
