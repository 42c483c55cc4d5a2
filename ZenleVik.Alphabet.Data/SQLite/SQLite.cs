/*
 * Supports the SQLite layer. A result holder maps each table type to an int. A locking
 * connection's Lock call enters a monitor on a per-connection object and returns an object whose
 * Dispose exits it, so a using block holds the lock for its body.
 */
#pragma warning disable 1591

namespace SQLite
{
	public class CreateTablesResult
	{
		public System.Collections.Generic.Dictionary<System.Type, int> Results { get; private set; }

		internal CreateTablesResult()
		{
			this.Results = new System.Collections.Generic.Dictionary<System.Type, int>();
		}
	}

	class SQLiteConnectionWithLock : SQLiteConnection
	{
		private readonly object _lockPoint = new object();

		public SQLiteConnectionWithLock(SQLiteConnectionString connectionString)
			: base(connectionString.DatabasePath, connectionString.StoreDateTimeAsTicks)
		{
		}

		public System.IDisposable Lock()
		{
			return new LockWrapper(_lockPoint);
		}

		class LockWrapper : System.IDisposable
		{
			private object _lockPoint;

			public LockWrapper(object lockPoint)
			{
				_lockPoint = lockPoint;
				System.Threading.Monitor.Enter(_lockPoint);
			}

			public void Dispose()
			{
				// Monitor rules require this to run on the thread that entered the lock.
				System.Threading.Monitor.Exit(_lockPoint);
			}
		}
	}    
}
#pragma warning restore 1591
