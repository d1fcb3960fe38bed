// Stand-in for the Entity Framework 6 provider for MySQL (not served by NuGet here): the provider
// manifest, mapping EDM primitive types to the MySQL/MariaDB column types and back.
using System;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.Text;
using System.Xml;

namespace MySql.Data.EntityFramework
{
    public class MySqlProviderManifest : DbXmlEnabledProviderManifest
    {
        public MySqlProviderManifest()
            : base(XmlReader.Create(typeof(MySqlProviderManifest).Assembly.GetManifestResourceStream("MySql.Data.EntityFramework.ProviderManifest.xml")))
        {
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            throw new ProviderIncompatibleException("The MySQL provider does not describe the store schema: " + informationType);
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            string name = storeType.EdmType.Name.ToLowerInvariant();
            PrimitiveType edm = StoreTypeNameToEdmPrimitiveType[name];
            Facet f;
            switch (name)
            {
                case "char":
                case "varchar":
                case "text":
                case "longtext":
                    bool fixedLength = name == "char";
                    if (storeType.Facets.TryGetValue("MaxLength", false, out f) && f.Value is int && name != "text" && name != "longtext")
                        return TypeUsage.CreateStringTypeUsage(edm, true, fixedLength, (int)f.Value);
                    return TypeUsage.CreateStringTypeUsage(edm, true, fixedLength);
                case "varbinary":
                case "longblob":
                    if (storeType.Facets.TryGetValue("MaxLength", false, out f) && f.Value is int && name == "varbinary")
                        return TypeUsage.CreateBinaryTypeUsage(edm, false, (int)f.Value);
                    return TypeUsage.CreateBinaryTypeUsage(edm, false);
                case "decimal":
                    Facet p, s;
                    if (storeType.Facets.TryGetValue("Precision", false, out p) && p.Value is byte
                        && storeType.Facets.TryGetValue("Scale", false, out s) && s.Value is byte)
                        return TypeUsage.CreateDecimalTypeUsage(edm, (byte)p.Value, (byte)s.Value);
                    return TypeUsage.CreateDecimalTypeUsage(edm);
                case "datetime":
                case "timestamp":
                case "date":
                    return TypeUsage.CreateDateTimeTypeUsage(edm, null);
                case "time":
                    return TypeUsage.CreateTimeTypeUsage(edm, null);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(edm);
            }
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            PrimitiveType primitive = edmType.EdmType as PrimitiveType;
            if (primitive == null)
                throw new ArgumentException("The MySQL provider maps primitive types only: " + edmType);
            Facet f;
            switch (primitive.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Boolean: return Store("bit");
                case PrimitiveTypeKind.Byte: return Store("utinyint");
                case PrimitiveTypeKind.SByte: return Store("tinyint");
                case PrimitiveTypeKind.Int16: return Store("smallint");
                case PrimitiveTypeKind.Int32: return Store("int");
                case PrimitiveTypeKind.Int64: return Store("bigint");
                case PrimitiveTypeKind.Single: return Store("float");
                case PrimitiveTypeKind.Double: return Store("double");
                case PrimitiveTypeKind.Guid: return Store("guid");
                case PrimitiveTypeKind.DateTime:
                case PrimitiveTypeKind.DateTimeOffset: return TypeUsage.CreateDateTimeTypeUsage(StoreTypeNameToStorePrimitiveType["datetime"], null);
                case PrimitiveTypeKind.Time: return TypeUsage.CreateTimeTypeUsage(StoreTypeNameToStorePrimitiveType["time"], null);
                case PrimitiveTypeKind.Decimal:
                    byte precision = 18, scale = 2;
                    if (edmType.Facets.TryGetValue("Precision", false, out f) && f.Value is byte) precision = (byte)f.Value;
                    if (edmType.Facets.TryGetValue("Scale", false, out f) && f.Value is byte) scale = (byte)f.Value;
                    return TypeUsage.CreateDecimalTypeUsage(StoreTypeNameToStorePrimitiveType["decimal"], precision, scale);
                case PrimitiveTypeKind.String:
                    bool isFixed = edmType.Facets.TryGetValue("FixedLength", false, out f) && f.Value is bool && (bool)f.Value;
                    if (edmType.Facets.TryGetValue("MaxLength", false, out f) && f.Value is int && !f.IsUnbounded)
                    {
                        int max = (int)f.Value;
                        if (isFixed && max <= 255)
                            return TypeUsage.CreateStringTypeUsage(StoreTypeNameToStorePrimitiveType["char"], true, true, max);
                        if (max <= 16383)
                            return TypeUsage.CreateStringTypeUsage(StoreTypeNameToStorePrimitiveType["varchar"], true, false, max);
                    }
                    return TypeUsage.CreateStringTypeUsage(StoreTypeNameToStorePrimitiveType["longtext"], true, false);
                case PrimitiveTypeKind.Binary:
                    if (edmType.Facets.TryGetValue("MaxLength", false, out f) && f.Value is int && !f.IsUnbounded && (int)f.Value <= 65535)
                        return TypeUsage.CreateBinaryTypeUsage(StoreTypeNameToStorePrimitiveType["varbinary"], false, (int)f.Value);
                    return TypeUsage.CreateBinaryTypeUsage(StoreTypeNameToStorePrimitiveType["longblob"], false);
                default:
                    throw new NotSupportedException("The MySQL provider has no store type for " + primitive.PrimitiveTypeKind);
            }
        }

        private TypeUsage Store(string name)
        {
            return TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType[name]);
        }

        public override bool SupportsEscapingLikeArgument(out char escapeCharacter)
        {
            escapeCharacter = '\\';
            return true;
        }

        public override string EscapeLikeArgument(string argument)
        {
            var sb = new StringBuilder(argument.Length);
            foreach (char c in argument)
            {
                if (c == '\\' || c == '%' || c == '_')
                    sb.Append('\\');
                sb.Append(c);
            }
            return sb.ToString();
        }

        public override bool SupportsInExpression()
        {
            return true;
        }
    }
}
