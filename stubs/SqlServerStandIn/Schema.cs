// Part of the SQL Server stand-in (see Program.cs): the schema that it loads from a T-SQL script.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    internal class DbColumn
    {
        public string Name;
        public string Type;
        public int Length;
        public bool IsNullable;
    }

    internal class DbObject
    {
        public int Id;
        public string Name;
        public bool IsView;
        public List<DbColumn> Columns = new List<DbColumn>();
    }

    /// <summary>
    /// Tables and views read from CREATE TABLE and CREATE VIEW statements.
    /// </summary>
    internal class Schema
    {
        private const int FIRST_OBJECT_ID = 1977058079;

        /// <summary>systypes.xusertype of the types that the generator knows (MsSqlColumnHelper), as SQL Server numbers them.</summary>
        public static readonly Dictionary<string, int> TypeIds = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            { "image", 34 }, { "text", 35 }, { "uniqueidentifier", 36 }, { "tinyint", 48 }, { "int", 56 },
            { "datetime", 61 }, { "float", 62 }, { "ntext", 99 }, { "bit", 104 }, { "decimal", 106 },
            { "numeric", 108 }, { "bigint", 127 }, { "varbinary", 165 }, { "varchar", 167 }, { "binary", 173 },
            { "char", 175 }, { "nvarchar", 231 }, { "nchar", 239 }, { "xml", 241 }
        };

        private readonly List<DbObject> _objects = new List<DbObject>();

        public IList<DbObject> Objects
        {
            get { return _objects; }
        }

        public static Schema Load(string path)
        {
            Schema schema = new Schema();
            // Comments are stripped without regard to string literals, and each block comment ends
            // at its first closing marker, so nested block comments, which T-SQL allows, are not
            // handled as SQL Server handles them.
            string script = Regex.Replace(File.ReadAllText(path), @"--[^\n]*|/\*.*?\*/", " ", RegexOptions.Singleline);
            foreach (string statement in Regex.Split(script, @";|^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                if (statement.Trim().Length > 0)
                {
                    schema.Add(statement.Trim());
                }
            }
            return schema;
        }

        public DbObject Find(string name)
        {
            return _objects.Find(o => string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public static string PlainName(string name)
        {
            string[] parts = name.Split('.');
            return parts[parts.Length - 1].Trim().Trim('[', ']');
        }

        private void Add(string statement)
        {
            Match table = Regex.Match(statement, @"^CREATE\s+TABLE\s+(?<name>[\w\.\[\]]+)\s*\((?<body>.*)\)$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            // Views are read only as a list of plain or aliased columns from the first table named
            // after FROM; joins and WHERE clauses are ignored and expressions throw, whereas SQL
            // Server accepts all of these.
            Match view = Regex.Match(statement, @"^CREATE\s+VIEW\s+(?<name>[\w\.\[\]]+)\s+AS\s+SELECT\s+(?<list>.+?)\s+FROM\s+(?<table>[\w\.\[\]]+)", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            DbObject dbObject = new DbObject();
            if (table.Success)
            {
                // The schema prefix is dropped, so objects that differ only by schema collide in
                // Find, unlike SQL Server.
                dbObject.Name = PlainName(table.Groups["name"].Value);
                foreach (string definition in SplitTopLevel(table.Groups["body"].Value))
                {
                    if (!Regex.IsMatch(definition, @"^\s*(CONSTRAINT|PRIMARY|FOREIGN|UNIQUE|CHECK|INDEX)\b", RegexOptions.IgnoreCase))
                    {
                        dbObject.Columns.Add(ParseColumn(definition));
                    }
                }
            }
            else if (view.Success)
            {
                dbObject.Name = PlainName(view.Groups["name"].Value);
                dbObject.IsView = true;
                DbObject source = Find(PlainName(view.Groups["table"].Value));
                if (source == null)
                {
                    throw new InvalidDataException("Unknown table in view " + dbObject.Name + ": " + view.Groups["table"].Value);
                }
                foreach (string item in SplitTopLevel(view.Groups["list"].Value))
                {
                    AddViewColumns(dbObject, source, item.Trim());
                }
            }
            else
            {
                throw new InvalidDataException("Unsupported statement: " + statement);
            }
            // Ids are a fixed base plus 16 per object in load order, whereas SQL Server assigns
            // object ids itself.
            dbObject.Id = FIRST_OBJECT_ID + 16 * _objects.Count;
            _objects.Add(dbObject);
        }

        private static void AddViewColumns(DbObject view, DbObject source, string item)
        {
            if (item == "*")
            {
                view.Columns.AddRange(source.Columns);
                return;
            }
            Match match = Regex.Match(item, @"^(?<ref>[\w\.\[\]]+)(\s+AS)?(\s+(?<alias>[\w\[\]]+))?$", RegexOptions.IgnoreCase);
            DbColumn column = match.Success ? source.Columns.Find(c => string.Equals(c.Name, PlainName(match.Groups["ref"].Value), StringComparison.OrdinalIgnoreCase)) : null;
            if (column == null)
            {
                throw new InvalidDataException("Unknown column in view " + view.Name + ": " + item);
            }
            string alias = match.Groups["alias"].Success ? PlainName(match.Groups["alias"].Value) : column.Name;
            view.Columns.Add(new DbColumn { Name = alias, Type = column.Type, Length = column.Length, IsNullable = column.IsNullable });
        }

        private static DbColumn ParseColumn(string definition)
        {
            Match match = Regex.Match(definition.Trim(), @"^(?<name>\[[^\]]+\]|\w+)\s+(?<type>\[?\w+\]?)\s*(\((?<args>[^)]*)\))?(?<rest>.*)$", RegexOptions.Singleline);
            if (!match.Success)
            {
                throw new InvalidDataException("Unsupported column definition: " + definition);
            }
            string type = match.Groups["type"].Value.Trim('[', ']').ToLowerInvariant();
            string rest = match.Groups["rest"].Value.ToUpperInvariant();
            return new DbColumn
            {
                Name = PlainName(match.Groups["name"].Value),
                Type = type,
                Length = GetLength(type, match.Groups["args"].Value.Trim().ToLowerInvariant()),
                IsNullable = !(rest.Contains("NOT NULL") || rest.Contains("PRIMARY KEY") || rest.Contains("IDENTITY"))
            };
        }

        /// <summary>
        /// syscolumns.length: the column's size in bytes, -1 for (max).
        /// </summary>
        private static int GetLength(string type, string args)
        {
            int size = 1;
            if (args == "max")
            {
                return -1;
            }
            if (args.Length > 0)
            {
                size = int.Parse(args.Split(',')[0].Trim());
            }
            switch (type)
            {
                case "nchar":
                case "nvarchar":
                    return 2 * size;
                case "char":
                case "varchar":
                case "binary":
                case "varbinary":
                    return size;
                case "decimal":
                case "numeric":
                    int precision = args.Length > 0 ? size : 18;
                    return precision <= 9 ? 5 : precision <= 19 ? 9 : precision <= 28 ? 13 : 17;
                case "float":
                    return args.Length > 0 && size <= 24 ? 4 : 8;
                case "xml":
                    return -1;
                case "bit":
                case "tinyint":
                    return 1;
                case "int":
                    return 4;
                case "bigint":
                case "datetime":
                    return 8;
                case "image":
                case "ntext":
                case "text":
                case "uniqueidentifier":
                    return 16;
                default:
                    // Types not listed above throw here, though SQL Server also accepts others
                    // such as smallint, date and money.
                    throw new InvalidDataException("Unsupported column type: " + type);
            }
        }

        private static List<string> SplitTopLevel(string text)
        {
            List<string> parts = new List<string>();
            int depth = 0;
            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '(') depth++;
                else if (text[i] == ')') depth--;
                else if (text[i] == ',' && depth == 0)
                {
                    parts.Add(text.Substring(start, i - start));
                    start = i + 1;
                }
            }
            parts.Add(text.Substring(start));
            return parts.FindAll(p => p.Trim().Length > 0);
        }
    }
}
