/*
 * Opens a read-only connection to dolDB.db under persistentDataPath for each instance. Every
 * caller in this document runs one query per instance inside a using block and reads the reader
 * before the block ends. Pooling is off, so each Dispose closes the file connection.
 */
using System;
using Microsoft.Data.Sqlite;
using UnityEngine;

namespace DAO {
	/// <summary>
	/// 游戏数据库 dolDB.db（启动时从安装包拷到 persistentDataPath）的一次连接
	/// </summary>
	public class Database : IDisposable {
		public static string dbFileName = "dolDB.db";

		SqliteConnection connection;
		SqliteCommand command;
		SqliteDataReader reader;

		public Database(){
			connection = new SqliteConnection("Data Source=" + Application.persistentDataPath + "/" + dbFileName + ";Mode=ReadOnly;Pooling=False");
			connection.Open();
		}

		/// <summary>
		/// 执行查询，返回的 reader 在 Dispose 之前一直可读
		/// </summary>
		public SqliteDataReader ExecuteQuery(string sql_str){
			// The command and reader are kept in fields so that Dispose can release them.
			command = connection.CreateCommand();
			command.CommandText = sql_str;
			reader = command.ExecuteReader();
			return reader;
		}

		/// <summary>
		/// The reader and command are released before the connection they depend on. Either can be
		/// null when no query was run.
		/// </summary>
		public void Dispose(){
			if (reader != null) {
				reader.Dispose();
			}
			if (command != null) {
				command.Dispose();
			}
			connection.Dispose();
		}
	}
}
