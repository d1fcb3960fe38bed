// Stand-in for the Entity Framework 6 provider for MySQL (not served by NuGet here): turns EF
// command trees (query, insert, update, delete) into MySQL/MariaDB SQL.
//
// A relational expression becomes a Select whose clauses are filled in as the tree is walked; an
// operator that cannot add its clause to the Select below it wraps that Select in a derived table.
// A variable bound to a merged Select is mapped to that Select's own alias.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Globalization;
using System.Linq;
using System.Text;
using MySql.Data.MySqlClient;

namespace MySql.Data.EntityFramework
{
    internal sealed class SqlGenerator
    {
        private sealed class Select
        {
            public string Columns;
            public string From;
            public readonly List<string> Where = new List<string>();
            public string GroupBy;
            public string OrderBy;
            public string Limit;
            public string Offset;
            public bool Distinct;
            public bool IsTable;
            public bool IsJoin;
            public string Alias;
            public string Raw;

            public override string ToString()
            {
                if (Raw != null)
                    return Raw;
                var sb = new StringBuilder("SELECT ");
                if (Distinct) sb.Append("DISTINCT ");
                sb.Append(Columns ?? "*").Append(" FROM ").Append(From);
                if (Where.Count > 0) sb.Append(" WHERE ").Append(string.Join(" AND ", Where.Select(w => "(" + w + ")")));
                if (GroupBy != null) sb.Append(" GROUP BY ").Append(GroupBy);
                if (OrderBy != null) sb.Append(" ORDER BY ").Append(OrderBy);
                if (Limit != null) sb.Append(" LIMIT ").Append(Limit);
                else if (Offset != null) sb.Append(" LIMIT 18446744073709551615");
                if (Offset != null) sb.Append(" OFFSET ").Append(Offset);
                return sb.ToString();
            }
        }

        private readonly MySqlCommand _command;
        private readonly Dictionary<string, string> _alias = new Dictionary<string, string>();
        private readonly HashSet<string> _joinVars = new HashSet<string>();
        private bool _constantsAsParameters;
        private int _aliasCount;

        public SqlGenerator(MySqlCommand command)
        {
            _command = command;
        }

        public string Generate(DbCommandTree tree)
        {
            var query = tree as DbQueryCommandTree;
            if (query != null)
                return Rel(query.Query).ToString();
            _constantsAsParameters = true;
            var insert = tree as DbInsertCommandTree;
            if (insert != null)
                return Insert(insert);
            var update = tree as DbUpdateCommandTree;
            if (update != null)
                return Update(update);
            var delete = tree as DbDeleteCommandTree;
            if (delete != null)
                return "DELETE FROM " + Q(Target(delete.Target)) + " WHERE " + Scalar(delete.Predicate);
            throw new NotSupportedException("The MySQL provider does not run " + tree.GetType().Name);
        }

        #region DML

        private string Target(DbExpressionBinding target)
        {
            string table = TableName(((DbScanExpression)target.Expression).Target);
            _alias[target.VariableName] = table;
            return table;
        }

        private string Insert(DbInsertCommandTree tree)
        {
            string table = Q(Target(tree.Target));
            var values = new Dictionary<string, string>();
            foreach (DbSetClause clause in tree.SetClauses)
                values[((DbPropertyExpression)clause.Property).Property.Name] = Scalar(clause.Value);
            var sql = new StringBuilder("INSERT INTO ").Append(table)
                .Append(" (").Append(string.Join(", ", values.Keys.Select(Q))).Append(") VALUES (")
                .Append(string.Join(", ", values.Values)).Append(")");
            if (tree.Returning != null)
            {
                // A key the insert did not set is the one the server generated.
                var entitySet = ((DbScanExpression)tree.Target.Expression).Target;
                var keys = entitySet.ElementType.KeyMembers.Select(k =>
                    table + "." + Q(k.Name) + " = " + (values.ContainsKey(k.Name) ? values[k.Name] : "LAST_INSERT_ID()"));
                sql.Append("; SELECT ").Append(Columns(tree.Returning)).Append(" FROM ").Append(table)
                   .Append(" WHERE ROW_COUNT() > 0 AND ").Append(string.Join(" AND ", keys));
            }
            return sql.ToString();
        }

        private string Update(DbUpdateCommandTree tree)
        {
            string table = Q(Target(tree.Target));
            var sets = tree.SetClauses.Cast<DbSetClause>()
                .Select(c => Q(((DbPropertyExpression)c.Property).Property.Name) + " = " + Scalar(c.Value)).ToList();
            string predicate = Scalar(tree.Predicate);
            var sql = new StringBuilder();
            if (sets.Count > 0)
                sql.Append("UPDATE ").Append(table).Append(" SET ").Append(string.Join(", ", sets)).Append(" WHERE ").Append(predicate);
            else
                sql.Append("SELECT COUNT(*) FROM ").Append(table).Append(" WHERE ").Append(predicate);
            if (tree.Returning != null)
                sql.Append("; SELECT ").Append(Columns(tree.Returning)).Append(" FROM ").Append(table)
                   .Append(" WHERE ROW_COUNT() > 0 AND ").Append(predicate);
            return sql.ToString();
        }

        #endregion

        #region Relational expressions

        private Select Rel(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                    return new Select { From = Q(TableName(((DbScanExpression)e).Target)), IsTable = true };
                case DbExpressionKind.Filter:
                {
                    var f = (DbFilterExpression)e;
                    var s = Bind(f.Input, x => x.Columns == null && x.GroupBy == null && x.Limit == null && x.Offset == null && !x.Distinct);
                    s.Where.Add(Scalar(f.Predicate));
                    return s;
                }
                case DbExpressionKind.Project:
                {
                    var p = (DbProjectExpression)e;
                    var s = Bind(p.Input, x => x.Columns == null && x.GroupBy == null && !x.Distinct);
                    s.Columns = Columns(p.Projection);
                    s.IsJoin = false;
                    s.Alias = null;
                    return s;
                }
                case DbExpressionKind.Sort:
                {
                    var o = (DbSortExpression)e;
                    var s = Bind(o.Input, x => x.Columns == null && x.GroupBy == null && x.Limit == null && x.Offset == null && !x.Distinct);
                    s.OrderBy = SortKeys(o.SortOrder);
                    return s;
                }
                case DbExpressionKind.Skip:
                {
                    var k = (DbSkipExpression)e;
                    var s = Bind(k.Input, x => x.Columns == null && x.GroupBy == null && x.Limit == null && x.Offset == null && !x.Distinct);
                    s.OrderBy = SortKeys(k.SortOrder);
                    s.Offset = Scalar(k.Count);
                    return s;
                }
                case DbExpressionKind.Limit:
                {
                    var l = (DbLimitExpression)e;
                    var s = Rel(l.Argument);
                    if (s.IsTable || s.Raw != null || s.Limit != null)
                        s = Wrap(s, NewAlias("Limit"));
                    s.Limit = Scalar(l.Limit);
                    return s;
                }
                case DbExpressionKind.Distinct:
                {
                    var s = Rel(((DbDistinctExpression)e).Argument);
                    if (s.Columns == null || s.Limit != null || s.Offset != null || s.Raw != null)
                        s = Wrap(s, NewAlias("Distinct"));
                    s.Distinct = true;
                    return s;
                }
                case DbExpressionKind.GroupBy:
                    return GroupBy((DbGroupByExpression)e);
                case DbExpressionKind.InnerJoin:
                case DbExpressionKind.LeftOuterJoin:
                {
                    var j = (DbJoinExpression)e;
                    string op = e.ExpressionKind == DbExpressionKind.InnerJoin ? " INNER JOIN " : " LEFT OUTER JOIN ";
                    string left = FromItem(j.Left), right = FromItem(j.Right);
                    return new Select { From = left + op + right + " ON " + Scalar(j.JoinCondition), IsJoin = true };
                }
                case DbExpressionKind.CrossJoin:
                {
                    var c = (DbCrossJoinExpression)e;
                    return new Select { From = string.Join(" CROSS JOIN ", c.Inputs.Select(FromItem)), IsJoin = true };
                }
                case DbExpressionKind.UnionAll:
                case DbExpressionKind.Intersect:
                case DbExpressionKind.Except:
                {
                    var b = (DbBinaryExpression)e;
                    string op = e.ExpressionKind == DbExpressionKind.UnionAll ? " UNION ALL " : e.ExpressionKind == DbExpressionKind.Intersect ? " INTERSECT " : " EXCEPT ";
                    return new Select { Raw = "(" + Rel(b.Left) + ")" + op + "(" + Rel(b.Right) + ")" };
                }
                case DbExpressionKind.NewInstance:
                {
                    // A collection constructor: one row per element.
                    var n = (DbNewInstanceExpression)e;
                    var rows = n.Arguments.Select(a => "SELECT " + (a.ResultType.EdmType is RowType ? Columns(a) : Scalar(a) + " AS " + Q("X")));
                    return new Select { Raw = string.Join(" UNION ALL ", rows) };
                }
                default:
                    throw new NotSupportedException("The MySQL provider does not translate " + e.ExpressionKind);
            }
        }

        private Select GroupBy(DbGroupByExpression g)
        {
            var s = Rel(g.Input.Expression);
            bool merge = s.Columns == null && s.GroupBy == null && s.Limit == null && s.Offset == null && !s.Distinct && s.Raw == null;
            string name = g.Input.VariableName;
            if (s.IsTable)
            {
                s = new Select { From = s.From + " AS " + Q(name), Alias = name };
                _alias[name] = name;
            }
            else if (merge && s.IsJoin)
            {
                _joinVars.Add(name);
                _joinVars.Add(g.Input.GroupVariableName);
            }
            else if (merge && s.Alias != null)
                _alias[name] = s.Alias;
            else
            {
                s = Wrap(s, name);
            }
            if (!_joinVars.Contains(name))
                _alias[g.Input.GroupVariableName] = name;

            var row = (RowType)((CollectionType)g.ResultType.EdmType).TypeUsage.EdmType;
            var columns = new List<string>();
            var keys = g.Keys.Select(Scalar).ToList();
            for (int i = 0; i < keys.Count; i++)
                columns.Add(keys[i] + " AS " + Q(row.Properties[i].Name));
            for (int i = 0; i < g.Aggregates.Count; i++)
                columns.Add(Aggregate(g.Aggregates[i]) + " AS " + Q(row.Properties[keys.Count + i].Name));
            s.Columns = string.Join(", ", columns);
            if (keys.Count > 0)
                s.GroupBy = string.Join(", ", keys);
            s.IsJoin = false;
            s.Alias = null;
            return s;
        }

        private string Aggregate(DbAggregate aggregate)
        {
            var f = aggregate as DbFunctionAggregate;
            if (f == null)
                throw new NotSupportedException("The MySQL provider does not translate group aggregates");
            string name = f.Function.Name.ToUpperInvariant();
            if (name == "BIGCOUNT") name = "COUNT";
            string arg = f.Arguments.Count > 0 ? Scalar(f.Arguments[0]) : "*";
            return name + "(" + (f.Distinct ? "DISTINCT " : "") + arg + ")";
        }

        /// <summary>
        /// The Select a binding's input gives, merged with the operator above it where canMerge
        /// allows, else wrapped in a derived table named by the binding.
        /// </summary>
        private Select Bind(DbExpressionBinding binding, Func<Select, bool> canMerge)
        {
            var s = Rel(binding.Expression);
            string name = binding.VariableName;
            if (s.IsTable)
            {
                _alias[name] = name;
                return new Select { From = s.From + " AS " + Q(name), Alias = name };
            }
            if (s.Raw == null && canMerge(s))
            {
                if (s.IsJoin)
                {
                    _joinVars.Add(name);
                    return s;
                }
                if (s.Alias != null)
                {
                    _alias[name] = s.Alias;
                    return s;
                }
            }
            return Wrap(s, name);
        }

        private Select Wrap(Select s, string name)
        {
            _alias[name] = name;
            return new Select { From = (s.IsTable ? s.From : "(" + s + ")") + " AS " + Q(name), Alias = name };
        }

        /// <summary>One input of a join: a table, a nested join, or a derived table.</summary>
        private string FromItem(DbExpressionBinding binding)
        {
            var s = Rel(binding.Expression);
            string name = binding.VariableName;
            if (s.IsJoin && s.Where.Count == 0 && s.Columns == null)
            {
                _joinVars.Add(name);
                return "(" + s.From + ")";
            }
            _alias[name] = name;
            if (s.IsTable)
                return s.From + " AS " + Q(name);
            if (s.Alias != null && s.Columns == null && s.Where.Count == 0 && s.OrderBy == null && s.Limit == null && s.Offset == null && !s.Distinct && s.From.EndsWith(" AS " + Q(s.Alias)) && !s.From.StartsWith("("))
            {
                _alias[name] = s.Alias;
                return s.From;
            }
            return "(" + s + ") AS " + Q(name);
        }

        private string NewAlias(string prefix)
        {
            return prefix + "_" + (++_aliasCount);
        }

        private string SortKeys(IList<DbSortClause> keys)
        {
            return string.Join(", ", keys.Select(k => Scalar(k.Expression) + (k.Ascending ? " ASC" : " DESC")));
        }

        private string Columns(DbExpression projection)
        {
            var n = projection as DbNewInstanceExpression;
            var row = projection.ResultType.EdmType as RowType;
            if (n != null && row != null)
                return string.Join(", ", n.Arguments.Select((a, i) => Scalar(a) + " AS " + Q(row.Properties[i].Name)));
            var v = projection as DbVariableReferenceExpression;
            if (v != null)
                return Q(Resolve(v.VariableName)) + ".*";
            return Scalar(projection) + " AS " + Q("X");
        }

        private static string TableName(EntitySetBase set)
        {
            return string.IsNullOrEmpty(set.Table) ? set.Name : set.Table;
        }

        #endregion

        #region Scalar expressions

        private string Scalar(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Constant:
                    return Constant((DbConstantExpression)e);
                case DbExpressionKind.Null:
                    return "NULL";
                case DbExpressionKind.ParameterReference:
                    return "@" + ((DbParameterReferenceExpression)e).ParameterName;
                case DbExpressionKind.VariableReference:
                    return Q(Resolve(((DbVariableReferenceExpression)e).VariableName));
                case DbExpressionKind.Property:
                    return Property((DbPropertyExpression)e);
                case DbExpressionKind.Equals: return Binary(e, " = ");
                case DbExpressionKind.NotEquals: return Binary(e, " <> ");
                case DbExpressionKind.LessThan: return Binary(e, " < ");
                case DbExpressionKind.LessThanOrEquals: return Binary(e, " <= ");
                case DbExpressionKind.GreaterThan: return Binary(e, " > ");
                case DbExpressionKind.GreaterThanOrEquals: return Binary(e, " >= ");
                case DbExpressionKind.And: return Binary(e, " AND ");
                case DbExpressionKind.Or: return Binary(e, " OR ");
                case DbExpressionKind.Plus: return Arithmetic(e, " + ");
                case DbExpressionKind.Minus: return Arithmetic(e, " - ");
                case DbExpressionKind.Multiply: return Arithmetic(e, " * ");
                case DbExpressionKind.Divide: return Arithmetic(e, " / ");
                case DbExpressionKind.Modulo: return Arithmetic(e, " % ");
                case DbExpressionKind.UnaryMinus:
                    return "-(" + Scalar(((DbArithmeticExpression)e).Arguments[0]) + ")";
                case DbExpressionKind.Not:
                    return "NOT (" + Scalar(((DbNotExpression)e).Argument) + ")";
                case DbExpressionKind.IsNull:
                    return "(" + Scalar(((DbIsNullExpression)e).Argument) + ") IS NULL";
                case DbExpressionKind.Like:
                {
                    var l = (DbLikeExpression)e;
                    string sql = "(" + Scalar(l.Argument) + ") LIKE (" + Scalar(l.Pattern) + ")";
                    if (l.Escape.ExpressionKind != DbExpressionKind.Null)
                        sql += " ESCAPE " + (l.Escape.ExpressionKind == DbExpressionKind.Constant ? Literal(((DbConstantExpression)l.Escape).Value) : Scalar(l.Escape));
                    return sql;
                }
                case DbExpressionKind.Case:
                {
                    var c = (DbCaseExpression)e;
                    var sb = new StringBuilder("CASE");
                    for (int i = 0; i < c.When.Count; i++)
                        sb.Append(" WHEN ").Append(Scalar(c.When[i])).Append(" THEN ").Append(Scalar(c.Then[i]));
                    sb.Append(" ELSE ").Append(Scalar(c.Else)).Append(" END");
                    return sb.ToString();
                }
                case DbExpressionKind.Cast:
                {
                    var c = (DbCastExpression)e;
                    return "CAST(" + Scalar(c.Argument) + " AS " + CastType(c.ResultType) + ")";
                }
                case DbExpressionKind.In:
                {
                    var i = (DbInExpression)e;
                    if (i.List.Count == 0)
                        return "1 = 0";
                    return Scalar(i.Item) + " IN (" + string.Join(", ", i.List.Select(Scalar)) + ")";
                }
                case DbExpressionKind.Function:
                    return Function((DbFunctionExpression)e);
                case DbExpressionKind.Element:
                    return "(" + Rel(((DbElementExpression)e).Argument) + ")";
                case DbExpressionKind.IsEmpty:
                    return "NOT EXISTS (" + Rel(((DbIsEmptyExpression)e).Argument) + ")";
                default:
                    throw new NotSupportedException("The MySQL provider does not translate " + e.ExpressionKind);
            }
        }

        private string Binary(DbExpression e, string op)
        {
            var b = (DbBinaryExpression)e;
            return "(" + Scalar(b.Left) + ")" + op + "(" + Scalar(b.Right) + ")";
        }

        private string Arithmetic(DbExpression e, string op)
        {
            var a = (DbArithmeticExpression)e;
            return "(" + Scalar(a.Arguments[0]) + ")" + op + "(" + Scalar(a.Arguments[1]) + ")";
        }

        /// <summary>
        /// A column of a variable, through the joins the variable stands for: Join1.Extent2.col
        /// becomes Extent2.col.
        /// </summary>
        private string Property(DbPropertyExpression p)
        {
            var names = new List<string>();
            DbExpression current = p;
            while (current is DbPropertyExpression)
            {
                var pe = (DbPropertyExpression)current;
                names.Insert(0, pe.Property.Name);
                current = pe.Instance;
            }
            var v = current as DbVariableReferenceExpression;
            if (v == null)
                throw new NotSupportedException("The MySQL provider does not translate a property of " + current.ExpressionKind);
            string name = v.VariableName;
            int i = 0;
            while (_joinVars.Contains(name) && i < names.Count - 1)
                name = names[i++];
            return Q(Resolve(name)) + "." + Q(names[names.Count - 1]);
        }

        private string Resolve(string name)
        {
            string target;
            while (_alias.TryGetValue(name, out target) && target != name)
                name = target;
            return name;
        }

        private string Constant(DbConstantExpression c)
        {
            if (!_constantsAsParameters)
                return Literal(c.Value);
            var parameter = new MySqlParameter { ParameterName = "p" + _command.Parameters.Count, Value = c.Value };
            MySqlProviderServices.SetType(parameter, c.ResultType);
            _command.Parameters.Add(parameter);
            return "@" + parameter.ParameterName;
        }

        private static string Literal(object value)
        {
            if (value == null || value is DBNull) return "NULL";
            if (value is bool) return (bool)value ? "1" : "0";
            if (value is string) return "'" + ((string)value).Replace("\\", "\\\\").Replace("'", "''") + "'";
            if (value is char) return Literal(value.ToString());
            if (value is DateTime) return "'" + ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture) + "'";
            if (value is DateTimeOffset) return Literal(((DateTimeOffset)value).DateTime);
            if (value is TimeSpan) return "'" + ((TimeSpan)value).ToString("c", CultureInfo.InvariantCulture) + "'";
            if (value is Guid) return "'" + value + "'";
            if (value is byte[]) return "X'" + BitConverter.ToString((byte[])value).Replace("-", "") + "'";
            if (value is double) return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            if (value is float) return ((float)value).ToString("R", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static string CastType(TypeUsage type)
        {
            var primitive = type.EdmType as PrimitiveType;
            switch (primitive == null ? PrimitiveTypeKind.String : primitive.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Boolean:
                case PrimitiveTypeKind.SByte:
                case PrimitiveTypeKind.Int16:
                case PrimitiveTypeKind.Int32:
                case PrimitiveTypeKind.Int64:
                    return "SIGNED";
                case PrimitiveTypeKind.Byte:
                    return "UNSIGNED";
                case PrimitiveTypeKind.Decimal:
                    Facet p, s;
                    byte precision = type.Facets.TryGetValue("Precision", false, out p) && p.Value is byte ? (byte)p.Value : (byte)18;
                    byte scale = type.Facets.TryGetValue("Scale", false, out s) && s.Value is byte ? (byte)s.Value : (byte)2;
                    return "DECIMAL(" + precision + ", " + scale + ")";
                case PrimitiveTypeKind.Single:
                case PrimitiveTypeKind.Double:
                    return "DOUBLE";
                case PrimitiveTypeKind.DateTime:
                case PrimitiveTypeKind.DateTimeOffset:
                    return "DATETIME";
                case PrimitiveTypeKind.Time:
                    return "TIME";
                case PrimitiveTypeKind.Binary:
                    return "BINARY";
                default:
                    return "CHAR";
            }
        }

        private static readonly Dictionary<string, string> Units = new Dictionary<string, string>
        {
            { "Years", "YEAR" }, { "Months", "MONTH" }, { "Days", "DAY" }, { "Hours", "HOUR" },
            { "Minutes", "MINUTE" }, { "Seconds", "SECOND" }, { "Milliseconds", "MICROSECOND" },
            { "Microseconds", "MICROSECOND" }, { "Nanoseconds", "MICROSECOND" },
        };

        private string Function(DbFunctionExpression f)
        {
            var args = f.Arguments.Select(Scalar).ToList();
            string name = f.Function.Name;
            if (f.Function.NamespaceName != "Edm")
                return name + "(" + string.Join(", ", args) + ")";
            if (name.StartsWith("Add") && Units.ContainsKey(name.Substring(3)))
            {
                string amount = name == "AddMilliseconds" ? "(" + args[1] + ") * 1000" : name == "AddNanoseconds" ? "(" + args[1] + ") / 1000" : args[1];
                return "DATE_ADD(" + args[0] + ", INTERVAL " + amount + " " + Units[name.Substring(3)] + ")";
            }
            if (name == "DiffDays")
                return "DATEDIFF(" + args[1] + ", " + args[0] + ")";
            if (name.StartsWith("Diff") && Units.ContainsKey(name.Substring(4)))
            {
                string diff = "TIMESTAMPDIFF(" + Units[name.Substring(4)] + ", " + args[0] + ", " + args[1] + ")";
                return name == "DiffMilliseconds" ? "(" + diff + " DIV 1000)" : name == "DiffNanoseconds" ? "(" + diff + " * 1000)" : diff;
            }
            switch (name)
            {
                case "Concat": return "CONCAT(" + args[0] + ", " + args[1] + ")";
                case "Contains": return "(LOCATE(" + args[1] + ", " + args[0] + ") > 0)";
                case "StartsWith": return "(LOCATE(" + args[1] + ", " + args[0] + ") = 1)";
                case "EndsWith": return "(RIGHT(" + args[0] + ", CHAR_LENGTH(" + args[1] + ")) = " + args[1] + ")";
                case "IndexOf": return "LOCATE(" + args[0] + ", " + args[1] + ")";
                case "Length": return "CHAR_LENGTH(" + args[0] + ")";
                case "ToLower": return "LOWER(" + args[0] + ")";
                case "ToUpper": return "UPPER(" + args[0] + ")";
                case "Trim": case "LTrim": case "RTrim": case "Left": case "Right": case "Replace": case "Reverse":
                case "Substring": case "Abs": case "Floor": case "Round": case "Truncate": case "Power":
                case "Year": case "Month": case "Day": case "Hour": case "Minute": case "Second": case "DayOfYear":
                    return name.ToUpperInvariant() + "(" + string.Join(", ", args) + ")";
                case "Ceiling": return "CEILING(" + args[0] + ")";
                case "Millisecond": return "(MICROSECOND(" + args[0] + ") DIV 1000)";
                case "TruncateTime": return "DATE(" + args[0] + ")";
                case "CurrentDateTime": case "CurrentDateTimeOffset": return "NOW()";
                case "CurrentUtcDateTime": return "UTC_TIMESTAMP()";
                case "NewGuid": return "UUID()";
                case "BitwiseAnd": return "(" + args[0] + " & " + args[1] + ")";
                case "BitwiseOr": return "(" + args[0] + " | " + args[1] + ")";
                case "BitwiseXor": return "(" + args[0] + " ^ " + args[1] + ")";
                case "BitwiseNot": return "(~" + args[0] + ")";
                case "Count": case "BigCount": return "COUNT(" + args[0] + ")";
                case "Sum": case "Avg": case "Min": case "Max":
                    return name.ToUpperInvariant() + "(" + args[0] + ")";
                default:
                    throw new NotSupportedException("The MySQL provider does not translate the function " + name);
            }
        }

        private static string Q(string name)
        {
            return "`" + name.Replace("`", "``") + "`";
        }

        #endregion
    }
}
