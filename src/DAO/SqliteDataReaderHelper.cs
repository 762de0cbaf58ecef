/*
 * Reads columns of the current row by name, turning a NULL into 0 for ints and into an empty
 * string for strings, so callers never handle DBNull.
 */
using Microsoft.Data.Sqlite;

namespace DAO {
	/// <summary>
	/// 按列名读取当前行
	/// </summary>
	public class SqliteDataReaderHelper {
		SqliteDataReader reader;

		public SqliteDataReaderHelper(SqliteDataReader reader){
			this.reader = reader;
		}

		public bool Read(){
			return reader.Read();
		}

		public int GetInt(string name){
			int ordinal = reader.GetOrdinal(name);
			if (reader.IsDBNull(ordinal)) {
				return 0;
			}
			return reader.GetInt32(ordinal);
		}

		public string GetString(string name){
			int ordinal = reader.GetOrdinal(name);
			if (reader.IsDBNull(ordinal)) {
				return string.Empty;
			}
			return reader.GetString(ordinal);
		}
	}
}
