// Working replacement for the app's SQLite plug-in (SqliteDatabase, DataTable, DataRow), over Microsoft.Data.Sqlite.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>One result row: column name (case-insensitive) to value (int, double, string, byte[] or null).</summary>
public class DataRow : Dictionary<string, object>
{
	public DataRow() : base(StringComparer.OrdinalIgnoreCase) { }
}

/// <summary>Rows of a query result.</summary>
public class DataTable
{
	public List<DataRow> Rows { get; } = new List<DataRow>();
}

/// <summary>A database file; every Execute call opens and closes its own connection.</summary>
public class SqliteDatabase
{
	private readonly string pathDB;

	/// <summary>isOldLocal false: Documents/name; true: the old data file directly in persistentDataPath.</summary>
	public SqliteDatabase(string name, bool isOldLocal)
	{
		pathDB = isOldLocal ? Path.Combine(Application.persistentDataPath, name) : GetFilePathForAndroid(name);
	}

	/// <summary>The old data file in iCloud; here the same file as (name, true).</summary>
	public SqliteDatabase(bool isICloud, string name)
	{
		pathDB = Path.Combine(Application.persistentDataPath, name);
	}

	public string GetPathDB()
	{
		return pathDB;
	}

	public void ExecuteNonQuery(string sql, Dictionary<string, object> p)
	{
		using (SqliteConnection conn = Open())
		using (SqliteCommand cmd = MakeCommand(conn, sql, p))
		{
			cmd.ExecuteNonQuery();
		}
	}

	public DataTable ExecuteQuery(string sql, Dictionary<string, object> p)
	{
		DataTable dt = new DataTable();
		using (SqliteConnection conn = Open())
		using (SqliteCommand cmd = MakeCommand(conn, sql, p))
		using (SqliteDataReader reader = cmd.ExecuteReader())
		{
			while (reader.Read())
			{
				DataRow row = new DataRow();
				for (int i = 0; i < reader.FieldCount; i++)
				{
					object v = reader.GetValue(i);
					if (v is DBNull) v = null;
					else if (v is long l) v = unchecked((int)l);
					row.TryAdd(reader.GetName(i), v);
				}
				dt.Rows.Add(row);
			}
		}
		return dt;
	}

	private SqliteConnection Open()
	{
		Directory.CreateDirectory(Path.GetDirectoryName(pathDB));
		SqliteConnectionStringBuilder csb = new SqliteConnectionStringBuilder
		{
			DataSource = pathDB,
			Mode = SqliteOpenMode.ReadWriteCreate,
			Pooling = false,
		};
		SqliteConnection conn = new SqliteConnection(csb.ToString());
		conn.Open();
		return conn;
	}

	/// <summary>Binds only the keys (":name") that appear in the SQL as whole names; null binds as DBNull.</summary>
	private static SqliteCommand MakeCommand(SqliteConnection conn, string sql, Dictionary<string, object> p)
	{
		SqliteCommand cmd = conn.CreateCommand();
		cmd.CommandText = sql;
		if (p != null)
		{
			foreach (KeyValuePair<string, object> kv in p)
			{
				if (Regex.IsMatch(sql, Regex.Escape(kv.Key) + @"(?!\w)"))
					cmd.Parameters.AddWithValue(kv.Key, kv.Value ?? DBNull.Value);
			}
		}
		return cmd;
	}

	public static bool ExistsFileForAndroid(string fileName)
	{
		return File.Exists(GetFilePathForAndroid(fileName));
	}

	public static string GetFilePathForAndroid(string fileName)
	{
		return Path.Combine(GetDocPathForAndroid(), fileName);
	}

	public static string GetDocPathForAndroid()
	{
		return Path.Combine(Application.persistentDataPath, "Documents");
	}

	/// <summary>Starts the DB afresh before a first-install migration: deletes the file (and its
	/// journal) and leaves an empty file, which SQLite opens as an empty database.</summary>
	public static void InitializeDBFile(string name)
	{
		string path = GetFilePathForAndroid(name);
		Directory.CreateDirectory(GetDocPathForAndroid());
		File.Delete(path + "-journal");
		File.Delete(path);
		File.WriteAllBytes(path, new byte[0]);
	}
}
