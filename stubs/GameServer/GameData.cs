// Stands in for the game's login and game servers: the game data (cards, levels, waves, runes, ...) read from
// the same dolDB data the client ships - a dolDB.db file, or the SQL text it is built from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Data.Sqlite;

namespace GameServer
{
    public class GameData
    {
        public class Row
        {
            public readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            public int I(string column)
            {
                object v;
                return values.TryGetValue(column, out v) && v != null && !(v is DBNull) ? Convert.ToInt32(v) : 0;
            }

            public string S(string column)
            {
                object v;
                return values.TryGetValue(column, out v) && v != null && !(v is DBNull) ? Convert.ToString(v) : "";
            }
        }

        private readonly Dictionary<string, List<Row>> _tables = new Dictionary<string, List<Row>>(StringComparer.OrdinalIgnoreCase);

        // The cards a draw hands out in turn: each kind of card (typeNumber) at its first level and own quality,
        // bosses left out, in table order.
        public readonly List<Row> drawCards;

        // database: the path of dolDB.db, the path of the SQL text it is built from, or that SQL text itself.
        public GameData(string database)
        {
            string sql = null;
            string source = database;
            if (File.Exists(database))
            {
                byte[] head = new byte[16];
                using (FileStream f = File.OpenRead(database))
                {
                    f.ReadExactly(head, 0, Math.Min(16, (int)f.Length));
                }
                if (Encoding.ASCII.GetString(head) != "SQLite format 3\0")
                {
                    sql = File.ReadAllText(database);
                }
            }
            else
            {
                sql = database;
            }
            string connection = sql == null ? "Data Source=" + source + ";Mode=ReadOnly" : "Data Source=:memory:";
            using (SqliteConnection db = new SqliteConnection(connection))
            {
                db.Open();
                if (sql != null)
                {
                    using (SqliteCommand load = db.CreateCommand())
                    {
                        load.CommandText = sql;
                        load.ExecuteNonQuery();
                    }
                }
                List<string> names = new List<string>();
                using (SqliteCommand list = db.CreateCommand())
                {
                    list.CommandText = "select name from sqlite_master where type = 'table'";
                    using (SqliteDataReader reader = list.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            names.Add(reader.GetString(0));
                        }
                    }
                }
                foreach (string name in names)
                {
                    List<Row> rows = new List<Row>();
                    using (SqliteCommand select = db.CreateCommand())
                    {
                        select.CommandText = "select * from \"" + name + "\"";
                        using (SqliteDataReader reader = select.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                Row row = new Row();
                                for (int i = 0; i < reader.FieldCount; i++)
                                {
                                    row.values[reader.GetName(i)] = reader.GetValue(i);
                                }
                                rows.Add(row);
                            }
                        }
                    }
                    _tables[name] = rows;
                }
            }
            drawCards = Rows("card").GroupBy(c => c.I("typeNumber"))
                .Select(kind => kind.OrderBy(c => c.I("quality")).ThenBy(c => c.I("level")).First())
                .Where(c => c.I("isBoss") == 0).OrderBy(c => c.I("id")).ToList();
        }

        public List<Row> Rows(string table)
        {
            List<Row> rows;
            return _tables.TryGetValue(table, out rows) ? rows : new List<Row>();
        }

        public Row Find(string table, string column, int value)
        {
            return Rows(table).Find(r => r.I(column) == value);
        }

        public Row Card(int id)
        {
            return Find("card", "id", id);
        }

        // The card row of the same kind (typeNumber) at another quality and level, as DAO.CardTable.GetNewId walks them.
        public Row CardOf(Row card, int quality, int level)
        {
            return Rows("card").Find(c => c.I("typeNumber") == card.I("typeNumber") && c.I("quality") == quality && c.I("level") == level);
        }

        public Row CardExp(int quality, int level)
        {
            return Rows("cardexp").Find(r => r.I("quality") == quality && r.I("level") == level);
        }

        public Row Strengthen(int strType, int strLevel)
        {
            return Rows("strengthen").Find(r => r.I("strType") == strType && r.I("strLevel") == strLevel);
        }

        public Row Player(int level)
        {
            return Find("player", "level", level);
        }

        // The player's level for an amount of exp: the highest level whose cumulative exp is reached.
        public int LevelOfExp(int exp, int level)
        {
            foreach (Row row in Rows("player"))
            {
                if (row.I("exp") <= exp && row.I("level") > level)
                {
                    level = row.I("level");
                }
            }
            return level;
        }

        // formation.position "0,1,0,1,0": 0 = front row (battle slot i), otherwise back row (slot i + 5).
        public int[] Positions(int formationId)
        {
            int[] positions = new int[5];
            Row row = Find("formation", "id", formationId);
            if (row != null)
            {
                string[] parts = row.S("position").Split(',');
                for (int i = 0; i < 5 && i < parts.Length; i++)
                {
                    int.TryParse(parts[i].Trim(), out positions[i]);
                }
            }
            return positions;
        }
    }
}
