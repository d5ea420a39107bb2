// Part of the woodStore database stand-in: the data file, read again for every statement, and the
// statements that the file agent sends: the database list, and projections and sums over woodStore's
// table functions GetBestand and GetReservierung, their join and their BINARY_CHECKSUM.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace WoodStoreDb
{
    public enum SqlType
    {
        NVarChar,
        Int,
        BigInt,
        Float
    }

    public class WoodStoreTable
    {
        public (string Name, SqlType Type)[] Columns;
        public List<object[]> Rows;
    }

    public class WoodStoreData
    {
        private static readonly (string, SqlType)[] _Bestand =
        {
            ("Identnummer", SqlType.NVarChar), ("Material", SqlType.NVarChar), ("Dekor", SqlType.NVarChar), ("Laenge", SqlType.Int),
            ("Breite", SqlType.Int), ("Dicke", SqlType.Int), ("Maserung", SqlType.Int), ("Kosten", SqlType.Float),
            ("BestandPhys", SqlType.Int), ("Barcode", SqlType.NVarChar)
        };

        private static readonly (string, SqlType)[] _Reservierung = { ("Identnummer", SqlType.NVarChar), ("Menge", SqlType.Int) };

        private readonly string _DataFile;

        public WoodStoreData(string dataFile)
        {
            _DataFile = dataFile;
        }

        public bool AcceptsLogin(string user, string password, string database)
        {
            var data = Read();
            return user == (string)data["user"] && password == (string)data["password"]
                && data["databases"].Values<string>().Contains(database, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A statement of the file agent's, or EF Core's SELECT over one of them as a subquery:
        /// SELECT items FROM (statement) AS [alias].
        /// </summary>
        public WoodStoreTable Execute(string sql)
        {
            var data = Read();
            var statement = Normalize(sql);
            // Statements are matched as whole strings after whitespace is collapsed, so keyword
            // case and the spacing around parentheses and commas must match exactly. SQL Server
            // parses any statement and ignores the case of keywords.
            if (statement == "SELECT name from sys.databases")
            {
                return new WoodStoreTable { Columns = new[] { ("name", SqlType.NVarChar) }, Rows = data["databases"].Values<string>().Select(d => new object[] { d }).ToList() };
            }

            var composed = Regex.Match(statement, @"^SELECT (.+?) FROM \((.+)\) AS \[\w+\]$");
            if (!composed.Success)
            {
                return FunctionResult(data, statement);
            }

            var source = FunctionResult(data, composed.Groups[2].Value.Trim());
            var items = new SelectParser(composed.Groups[1].Value, source).Items();
            var rows = items.Any(i => i.IsAggregate)
                ? new List<object[]> { items.Select(i => i.Value(source.Rows, null)).ToArray() }
                : source.Rows.Select(row => items.Select(i => i.Value(source.Rows, row)).ToArray()).ToList();
            return new WoodStoreTable { Columns = items.Select(i => (i.Name, i.Type)).ToArray(), Rows = rows };
        }

        private JObject Read() => JObject.Parse(File.ReadAllText(_DataFile));

        private static string Normalize(string sql) => Regex.Replace(sql, @"\s+", " ").Trim();

        private static WoodStoreTable FunctionResult(JObject data, string statement)
        {
            var bestand = Table(data, "Bestand", _Bestand);
            var reservierung = Table(data, "Reservierung", _Reservierung);
            switch (statement)
            {
                case "select * from dbo.GetBestand()":
                    return bestand;
                case "select BINARY_CHECKSUM(*) as Checksum from dbo.GetBestand()":
                    return Checksums(bestand);
                case "select BINARY_CHECKSUM(*) as Checksum from dbo.GetReservierung()":
                    return Checksums(reservierung);
                case "select b.Identnummer, sum(r.Menge) as Menge from dbo.GetBestand() as b join dbo.GetReservierung() as r on b.Identnummer = r.Identnummer group by b.Identnummer":
                    // If GetBestand has two rows with the same Identnummer, this set counts each
                    // reservation once. SQL Server's join would pair every reservation with both
                    // rows and so double its sum.
                    var boards = new HashSet<string>(bestand.Rows.Select(b => (string)b[0]));
                    return new WoodStoreTable
                    {
                        Columns = _Reservierung,
                        Rows = reservierung.Rows.Where(r => boards.Contains((string)r[0])).GroupBy(r => (string)r[0])
                            .Select(g => new object[] { g.Key, g.Any(r => r[1] != null) ? g.Sum(r => (int?)r[1]) : null }).ToList()
                    };
                default:
                    throw new InvalidOperationException("The woodStore stand-in does not know this statement.");
            }
        }

        private static WoodStoreTable Table(JObject data, string name, (string Name, SqlType Type)[] columns) => new WoodStoreTable
        {
            Columns = columns,
            Rows = (data[name] ?? new JArray()).Select(row => columns.Select(c => Cast((row[c.Name] as JValue)?.Value, c.Type)).ToArray()).ToList()
        };

        private static object Cast(object value, SqlType type)
        {
            switch (value == null ? (SqlType?)null : type)
            {
                case SqlType.Int:
                    // Convert.ToInt32 rounds a fractional number to the nearest integer, with
                    // halves going to even, while SQL Server's CAST from float to int truncates.
                    // So CAST(2.7 AS Int) gives 3 here and 2 in SQL Server.
                    return Convert.ToInt32(value);
                case SqlType.BigInt:
                    return Convert.ToInt64(value);
                case SqlType.Float:
                    return Convert.ToDouble(value);
                case SqlType.NVarChar:
                    return Convert.ToString(value);
                default:
                    return null;
            }
        }

        /// <summary>
        /// One checksum a row, computed from all of the row's values (FNV-1a over their text).
        /// </summary>
        private static WoodStoreTable Checksums(WoodStoreTable table) => new WoodStoreTable
        {
            Columns = new[] { ("Checksum", SqlType.Int) },
            Rows = table.Rows.Select(row => new object[]
            {
                Encoding.UTF8.GetBytes(string.Join("\u0001", row.Select(v => v == null ? "\u0000" : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture))))
                    .Aggregate(unchecked((int)2166136261), (hash, b) => unchecked((hash ^ b) * 16777619))
            }).ToList()
        };

        private class SelectItem
        {
            public string Name = "";
            public SqlType Type;
            public bool IsAggregate;
            public Func<List<object[]>, object[], object> Value;
        }

        /// <summary>
        /// Reads EF Core's select list: columns [alias].[name], whole numbers, COALESCE, CAST and
        /// SUM, each item with an optional AS [name].
        /// </summary>
        private class SelectParser
        {
            private readonly List<string> _Tokens;
            private readonly WoodStoreTable _Source;
            private int _Next;

            public SelectParser(string selectList, WoodStoreTable source)
            {
                _Tokens = Regex.Matches(selectList, @"\[[^\]]*\]|\w+|[().,]").Cast<Match>().Select(m => m.Value).ToList();
                _Source = source;
            }

            public List<SelectItem> Items()
            {
                var items = new List<SelectItem>();
                do
                {
                    var item = Expression();
                    if (Peek("AS"))
                    {
                        _Next++;
                        item.Name = Take().Trim('[', ']');
                    }
                    items.Add(item);
                }
                while (Skip(","));
                if (_Next != _Tokens.Count)
                {
                    throw new InvalidOperationException("Unexpected " + _Tokens[_Next]);
                }
                return items;
            }

            private SelectItem Expression()
            {
                var token = Take();
                if (token.StartsWith("["))
                {
                    Expect(".");
                    var name = Take().Trim('[', ']');
                    var index = Array.FindIndex(_Source.Columns, c => c.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
                    if (index < 0)
                    {
                        throw new InvalidOperationException("Invalid column name " + name);
                    }
                    return new SelectItem { Name = _Source.Columns[index].Name, Type = _Source.Columns[index].Type, Value = (rows, row) => row[index] };
                }
                if (int.TryParse(token, out var number))
                {
                    return new SelectItem { Type = SqlType.Int, Value = (rows, row) => number };
                }

                Expect("(");
                SelectItem result;
                switch (token.ToUpperInvariant())
                {
                    case "CAST":
                        var value = Expression();
                        Expect("AS");
                        var type = (SqlType)Enum.Parse(typeof(SqlType), Take(), true);
                        result = new SelectItem { Type = type, IsAggregate = value.IsAggregate, Value = (rows, row) => Cast(value.Value(rows, row), type) };
                        break;
                    case "COALESCE":
                        var first = Expression();
                        Expect(",");
                        var second = Expression();
                        result = new SelectItem { Type = first.Type, IsAggregate = first.IsAggregate || second.IsAggregate, Value = (rows, row) => first.Value(rows, row) ?? second.Value(rows, row) };
                        break;
                    case "SUM":
                        // As in SQL Server, the sum has its argument's type: a sum of int past int's
                        // range is an arithmetic overflow error.
                        var summed = Expression();
                        result = new SelectItem
                        {
                            Type = summed.Type,
                            IsAggregate = true,
                            Value = (rows, row) =>
                            {
                                var values = rows.Select(r => summed.Value(rows, r)).Where(v => v != null).ToList();
                                return values.Count == 0 ? null : summed.Type == SqlType.Float
                                    ? values.Sum(Convert.ToDouble)
                                    : Cast(checked(values.Sum(Convert.ToInt64)), summed.Type);
                            }
                        };
                        break;
                    default:
                        throw new InvalidOperationException("Unknown function " + token);
                }
                Expect(")");
                return result;
            }

            private string Take() => _Next < _Tokens.Count ? _Tokens[_Next++] : throw new InvalidOperationException("Incomplete select list");

            private bool Peek(string token) => _Next < _Tokens.Count && _Tokens[_Next].Equals(token, StringComparison.OrdinalIgnoreCase);

            private bool Skip(string token) => Peek(token) && ++_Next > 0;

            private void Expect(string token)
            {
                if (!Skip(token))
                {
                    throw new InvalidOperationException("Expected " + token);
                }
            }
        }
    }
}
