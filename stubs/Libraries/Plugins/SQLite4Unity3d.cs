// Stands in for the SQLite4Unity3d plug-in: hands on to the served sqlite-net-pcl package.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SQLite4Unity3d
{
	public class SQLiteException : Exception
	{
		public SQLiteException(string message, Exception inner) : base(message, inner) { }
	}

	public class SQLiteConnection : IDisposable
	{
		private readonly SQLite.SQLiteConnection Inner;

		public SQLiteConnection(string databasePath)
		{
			Inner = new SQLite.SQLiteConnection(databasePath, SQLite.SQLiteOpenFlags.ReadOnly);
		}

		/// <summary>Every row of T's table.</summary>
		public List<T> Table<T>() where T : new()
		{
			try
			{
				return Inner.Table<T>().ToList();
			}
			catch (SQLite.SQLiteException e)
			{
				throw new SQLiteException(e.Message, e);
			}
		}

		public void Dispose()
		{
			Inner.Dispose();
		}
	}
}
