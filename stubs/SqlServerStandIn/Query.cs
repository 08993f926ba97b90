// Part of the SQL Server stand-in (see Program.cs): runs a SELECT over the system tables
// sysobjects, syscolumns and systypes of the loaded schema.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    internal class QueryException : Exception
    {
        public QueryException(string message) : base(message) { }
    }

    internal class ResultSet
    {
        public List<string> Names = new List<string>();
        public List<Type> Types = new List<Type>();
        public List<object[]> Rows = new List<object[]>();
    }

    /// <summary>
    /// SELECT list FROM table [alias] [[INNER] JOIN table [alias] ON condition] [WHERE condition] [ORDER BY expression],
    /// with =, AND, OR, parentheses, @parameters, OBJECTPROPERTY and OBJECT_ID.
    /// </summary>
    internal class Query
    {
        private readonly Schema _schema;
        private readonly IDictionary<string, object> _parameters;
        private readonly List<string> _tokens;
        private int _position;

        public Query(Schema schema, string text, IDictionary<string, object> parameters)
        {
            _schema = schema;
            _parameters = parameters;
            _tokens = Regex.Matches(text, @"\[[^\]]*\]|N?'(?:[^']|'')*'|@\w+|\d+|[A-Za-z_]\w*|[(),.=*;]|\S")
                .Cast<Match>().Select(m => m.Value).ToList();
        }

        public ResultSet Run()
        {
            Expect("SELECT");
            List<Expression> select = new List<Expression>();
            List<string> names = new List<string>();
            do
            {
                // SELECT * is not expanded: the star is read as a column named *, which no row
                // has.
                Expression expression = ParseExpression();
                string name = expression.Name;
                if (Accept("AS") || (Peek() != null && Peek() != "," && !IsWord(Peek(), "FROM")))
                {
                    name = Schema.PlainName(Next());
                }
                select.Add(expression);
                names.Add(name);
            } while (Accept(","));

            Expect("FROM");
            List<Dictionary<string, object>> rows = ReadTable();
            // Only one join is read, and it always acts as an inner join; a second join gives a
            // syntax error.
            if (Peek() != null && (IsWord(Peek(), "INNER") || IsWord(Peek(), "JOIN")))
            {
                Accept("INNER");
                Expect("JOIN");
                List<Dictionary<string, object>> joined = ReadTable();
                Expect("ON");
                Condition on = ParseCondition();
                rows = rows.SelectMany(left => joined.Select(right => Merge(left, right))).Where(row => on(row)).ToList();
            }
            if (Accept("WHERE"))
            {
                Condition where = ParseCondition();
                rows = rows.Where(row => where(row)).ToList();
            }
            if (Accept("ORDER"))
            {
                Expect("BY");
                Expression order = ParseExpression();
                // ORDER BY takes one expression, always ascending, with no ASC or DESC. It is
                // evaluated on the source rows, so a select-list alias can't be used there as SQL
                // Server allows.
                rows = rows.OrderBy(row => order.Value(row), Comparer.Instance).ToList();
            }
            Accept(";");
            if (Peek() != null)
            {
                throw new QueryException("Incorrect syntax near '" + Peek() + "'.");
            }

            ResultSet result = new ResultSet();
            result.Names = names;
            result.Types = select.Select(e => e.Type).ToList();
            result.Rows = rows.Select(row => select.Select(e => e.Value(row)).ToArray()).ToList();
            return result;
        }

        #region System tables

        private List<Dictionary<string, object>> ReadTable()
        {
            string table = Schema.PlainName(Next()).ToLowerInvariant();
            string alias = table;
            if (Accept("AS") || (Peek() != null && Regex.IsMatch(Peek(), @"^\w+$") && !IsKeyword(Peek())))
            {
                alias = Next().ToLowerInvariant();
            }
            IEnumerable<object[]> values;
            string[] fields;
            switch (table)
            {
                case "sysobjects":
                    fields = new[] { "name", "id", "xtype" };
                    // sysobjects has only these three columns here, and every object is listed
                    // with xtype U or V.
                    values = _schema.Objects.Select(o => new object[] { o.Name, o.Id, o.IsView ? "V" : "U" });
                    break;
                case "syscolumns":
                    fields = new[] { "id", "name", "colid", "xusertype", "length", "isnullable" };
                    values = _schema.Objects.SelectMany(o => o.Columns.Select((c, i) =>
                        new object[] { o.Id, c.Name, i + 1, Schema.TypeIds[c.Type], c.Length, c.IsNullable ? 1 : 0 }));
                    break;
                case "systypes":
                    fields = new[] { "name", "xusertype" };
                    values = Schema.TypeIds.Select(t => new object[] { t.Key, t.Value });
                    break;
                default:
                    throw new QueryException("Invalid object name '" + table + "'.");
            }
            return values.Select(v => Enumerable.Range(0, fields.Length).ToDictionary(i => alias + "." + fields[i], i => v[i])).ToList();
        }

        private static Dictionary<string, object> Merge(Dictionary<string, object> left, Dictionary<string, object> right)
        {
            Dictionary<string, object> row = new Dictionary<string, object>(left);
            foreach (KeyValuePair<string, object> field in right)
            {
                row[field.Key] = field.Value;
            }
            return row;
        }

        #endregion

        #region Conditions and expressions

        private delegate bool Condition(Dictionary<string, object> row);

        private class Expression
        {
            public string Name = string.Empty;
            public Type Type = typeof(int);
            public Func<Dictionary<string, object>, object> Value;
        }

        private Condition ParseCondition()
        {
            Condition left = ParseAnd();
            while (Accept("OR"))
            {
                Condition first = left, second = ParseAnd();
                left = row => first(row) || second(row);
            }
            return left;
        }

        private Condition ParseAnd()
        {
            Condition left = ParseComparison();
            while (Accept("AND"))
            {
                Condition first = left, second = ParseComparison();
                left = row => first(row) && second(row);
            }
            return left;
        }

        private Condition ParseComparison()
        {
            if (Accept("("))
            {
                Condition inner = ParseCondition();
                Expect(")");
                return inner;
            }
            // Only = compares; <>, <, LIKE, IN, NOT and IS NULL all give a syntax error here.
            Expression left = ParseExpression();
            Expect("=");
            Expression right = ParseExpression();
            return row => Comparer.Instance.Compare(left.Value(row), right.Value(row)) == 0
                && left.Value(row) != null && right.Value(row) != null;
        }

        private Expression ParseExpression()
        {
            string token = Next();
            if (Regex.IsMatch(token, @"^\d+$"))
            {
                int number = int.Parse(token);
                return new Expression { Value = row => number };
            }
            if (token.StartsWith("'") || token.StartsWith("N'"))
            {
                string text = token.Substring(token.IndexOf('\'') + 1).TrimEnd('\'').Replace("''", "'");
                return new Expression { Type = typeof(string), Value = row => text };
            }
            if (token.StartsWith("@"))
            {
                object value;
                if (!_parameters.TryGetValue(token, out value))
                {
                    throw new QueryException("Must declare the scalar variable \"" + token + "\".");
                }
                return new Expression { Type = value is string ? typeof(string) : typeof(int), Value = row => value };
            }
            if (Accept("("))
            {
                return ParseFunction(token);
            }
            string name = Schema.PlainName(token).ToLowerInvariant();
            string qualifier = null;
            if (Accept("."))
            {
                qualifier = name;
                name = Schema.PlainName(Next()).ToLowerInvariant();
            }
            // Only columns called name or xtype are typed as strings. Every other column comes
            // back as int, whatever its SQL Server type.
            return new Expression
            {
                Name = Schema.PlainName(qualifier == null ? token : _tokens[_position - 1]),
                Type = name == "name" || name == "xtype" ? typeof(string) : typeof(int),
                Value = row => Field(row, qualifier, name)
            };
        }

        private Expression ParseFunction(string function)
        {
            List<Expression> arguments = new List<Expression>();
            do
            {
                arguments.Add(ParseExpression());
            } while (Accept(","));
            Expect(")");
            switch (function.ToUpperInvariant())
            {
                case "OBJECT_ID":
                    return new Expression { Value = row =>
                    {
                        DbObject dbObject = _schema.Find(Schema.PlainName(Convert.ToString(arguments[0].Value(row))));
                        return dbObject == null ? (object)null : dbObject.Id;
                    } };
                case "OBJECTPROPERTY":
                    return new Expression { Value = row => ObjectProperty(arguments[0].Value(row), Convert.ToString(arguments[1].Value(row))) };
                default:
                    throw new QueryException("'" + function + "' is not a recognized built-in function name.");
            }
        }

        private object ObjectProperty(object id, string property)
        {
            DbObject dbObject = _schema.Objects.FirstOrDefault(o => o.Id.Equals(id));
            if (dbObject == null)
            {
                return null;
            }
            switch (property.ToLowerInvariant())
            {
                case "isusertable":
                    return dbObject.IsView ? 0 : 1;
                case "isview":
                    return dbObject.IsView ? 1 : 0;
                case "ismsshipped":
                    // IsMSShipped is always 0 here.
                    return 0;
                default:
                    return null;
            }
        }

        private static object Field(Dictionary<string, object> row, string qualifier, string name)
        {
            if (qualifier != null)
            {
                object value;
                if (!row.TryGetValue(qualifier + "." + name, out value))
                {
                    throw new QueryException("The multi-part identifier \"" + qualifier + "." + name + "\" could not be bound.");
                }
                return value;
            }
            List<string> keys = row.Keys.Where(k => k.EndsWith("." + name)).ToList();
            // A bad or ambiguous column name is found only when a row is evaluated, so a query
            // over no rows succeeds here, where SQL Server rejects the name before running
            // anything.
            if (keys.Count != 1)
            {
                throw new QueryException(keys.Count == 0 ? "Invalid column name '" + name + "'." : "Ambiguous column name '" + name + "'.");
            }
            return row[keys[0]];
        }

        #endregion

        #region Tokens

        private static readonly string[] _keywords = { "WHERE", "ORDER", "INNER", "JOIN", "ON", "AND", "OR", "AS", "FROM" };

        private static bool IsKeyword(string token)
        {
            return _keywords.Any(k => IsWord(token, k));
        }

        private static bool IsWord(string token, string word)
        {
            return string.Equals(token, word, StringComparison.OrdinalIgnoreCase);
        }

        private string Peek()
        {
            return _position < _tokens.Count ? _tokens[_position] : null;
        }

        private string Next()
        {
            if (_position >= _tokens.Count)
            {
                throw new QueryException("Incorrect syntax near the end of the statement.");
            }
            return _tokens[_position++];
        }

        private bool Accept(string token)
        {
            if (Peek() != null && IsWord(Peek(), token))
            {
                _position++;
                return true;
            }
            return false;
        }

        private void Expect(string token)
        {
            if (!Accept(token))
            {
                throw new QueryException("Incorrect syntax near '" + (Peek() ?? token) + "'.");
            }
        }

        private class Comparer : IComparer<object>
        {
            public static readonly Comparer Instance = new Comparer();

            public int Compare(object x, object y)
            {
                if (x == null || y == null)
                {
                    return x == null ? (y == null ? 0 : -1) : 1;
                }
                if (x is string || y is string)
                {
                    return string.Compare(Convert.ToString(x), Convert.ToString(y), StringComparison.OrdinalIgnoreCase);
                }
                return Convert.ToInt64(x).CompareTo(Convert.ToInt64(y));
            }
        }

        #endregion
    }
}
