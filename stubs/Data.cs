// Stand-in for the code generator's .NET data layer (not served by any registry here): data
// stores, the provider that runs a helper's cursors, and the SQL Server data store, which runs the
// cursors' SQL Server text on a SQLite file through Microsoft.Data.Sqlite. Only the members that
// the project calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using GeneXus.Application;
using Microsoft.Data.Sqlite;

namespace GeneXus.Data
{
   public interface IGxDataStore
   {
      GxSmartCacheProvider SmartCacheProvider { get; }
      SqliteCommand CreateCommand( string sqlServerText );
      void Commit( );
      void Close( );
   }

   public class GxSmartCacheProvider
   {
      // Nothing is cached by this stand-in, so a changed table leaves nothing stale.
      public void SetUpdated( string table ) { }
   }
}

namespace GeneXus.Data.NTier.SQLServer
{
   using GeneXus.Data;

   public class GxSqlServer : IGxDataStore
   {
      private readonly string file;
      private SqliteConnection connection;
      private SqliteTransaction transaction;

      public GxSqlServer( string file )
      {
         this.file = file;
      }

      public GxSmartCacheProvider SmartCacheProvider { get; } = new GxSmartCacheProvider();

      // Opened at first use, with an IMMEDIATE transaction begun at once: it takes the write lock,
      // so a second run waits for this one to commit, as the UPDLOCK on a row makes it wait.
      public SqliteCommand CreateCommand( string sqlServerText )
      {
         if ( connection == null )
         {
            connection = new SqliteConnection("Data Source=" + file);
            connection.Open();
         }
         transaction ??= connection.BeginTransaction(deferred: false);
         SqliteCommand cmd = connection.CreateCommand();
         cmd.Transaction = transaction;
         cmd.CommandText = ToSqlite(sqlServerText);
         return cmd;
      }

      public static string ToSqlite( string sql )
      {
         sql = Regex.Replace(sql, @"\s*WITH \((UPDLOCK|NOLOCK)\)", "");
         Match top = Regex.Match(sql, @"^SELECT TOP (\d+) ");
         return top.Success ? "SELECT " + sql.Substring(top.Length) + " LIMIT " + top.Groups[1].Value : sql;
      }

      public void Commit( )
      {
         transaction?.Commit();
         transaction = null;
      }

      public void Close( )
      {
         transaction?.Dispose();
         transaction = null;
         connection?.Dispose();
         connection = null;
      }
   }
}

namespace GeneXus.Data.NTier
{
   [Flags]
   public enum GxErrorMask { GX_NOMASK = 0, GX_MASKLOOPLOCK = 1 }

   public interface IFieldGetter
   {
      long getLong( int i );
      short getShort( int i );
      decimal getDecimal( int i );
      bool getBool( int i );
      string getVarchar( int i );
      DateTime getGXDate( int i );
      bool wasNull( int i );
   }

   public interface IFieldSetter
   {
      void SetParameter( int i, object value );
      void setNull( int i, SqlDbType type );
   }

   public interface IDataStoreHelper
   {
      ICursor[] getCursors( );
      void getResults( int cursor, IFieldGetter rslt, Object[] buf );
      void setParameters( int cursor, IFieldSetter stmt, Object[] parms );
   }

   public class DataStoreHelperBase { }

   public class CursorDef
   {
      public readonly string Name, Stmt;
      public readonly Object[] Parms;

      public CursorDef( string name, string stmt, bool hold, GxErrorMask errMask, bool blocking, IDataStoreHelper helper, Object[] parms, int blockSize, int cacheLevel, bool caching, bool singleRow ) : this(name, stmt, errMask, parms) { }

      public CursorDef( string name, string stmt, GxErrorMask errMask, Object[] parms )
      {
         Name = name;
         Stmt = stmt;
         Parms = parms;
      }
   }

   public interface ICursor
   {
      void Execute( IGxDataStore ds, IDataStoreHelper helper, int index, Object[] parms, Object[] buf );
      void ReadNext( IDataStoreHelper helper, int index, Object[] buf );
      int Status { get; }
      void Close( );
   }

   public abstract class Cursor : ICursor, IFieldSetter
   {
      protected readonly CursorDef def;
      protected SqliteCommand cmd;

      protected Cursor( CursorDef def )
      {
         this.def = def;
      }

      public int Status { get; protected set; }

      // Parameter i is bound to the i-th @name of the cursor's definition.
      public void SetParameter( int i, object value )
      {
         object[] parm = (object[])def.Parms[i - 1];
         if ( value is DateTime d )
            value = d.ToString((SqlDbType)parm[1] == SqlDbType.Date ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
         cmd.Parameters.AddWithValue((string)parm[0], value);
      }

      public void setNull( int i, SqlDbType type ) => SetParameter(i, DBNull.Value);

      public void Execute( IGxDataStore ds, IDataStoreHelper helper, int index, Object[] parms, Object[] buf )
      {
         cmd = ds.CreateCommand(def.Stmt);
         helper.setParameters(index, this, parms);
         Run(helper, index, buf);
      }

      protected abstract void Run( IDataStoreHelper helper, int index, Object[] buf );

      public virtual void ReadNext( IDataStoreHelper helper, int index, Object[] buf ) { }

      public virtual void Close( )
      {
         cmd?.Dispose();
         cmd = null;
      }
   }

   // Reads all its rows at execute; the first is in the buffers at once, readNext moves to the
   // next, and the status is 101 once past the last.
   public class ForEachCursor : Cursor, IFieldGetter
   {
      private readonly List<object[]> rows = new List<object[]>();
      private int current;

      public ForEachCursor( CursorDef def ) : base(def) { }

      protected override void Run( IDataStoreHelper helper, int index, Object[] buf )
      {
         rows.Clear();
         using ( SqliteDataReader reader = cmd.ExecuteReader() )
            while ( reader.Read() )
            {
               object[] row = new object[reader.FieldCount];
               reader.GetValues(row);
               rows.Add(row);
            }
         current = -1;
         ReadNext(helper, index, buf);
      }

      public override void ReadNext( IDataStoreHelper helper, int index, Object[] buf )
      {
         current++;
         Status = current < rows.Count ? 0 : 101;
         if ( Status == 0 )
            helper.getResults(index, this, buf);
      }

      private object Field( int i ) => rows[current][i - 1];
      public bool wasNull( int i ) => Field(i) is DBNull;
      public long getLong( int i ) => wasNull(i) ? 0 : Convert.ToInt64(Field(i), CultureInfo.InvariantCulture);
      public short getShort( int i ) => (short)getLong(i);
      public decimal getDecimal( int i ) => wasNull(i) ? 0 : Convert.ToDecimal(Field(i), CultureInfo.InvariantCulture);
      public bool getBool( int i ) => getLong(i) != 0;
      public string getVarchar( int i ) => wasNull(i) ? "" : Convert.ToString(Field(i), CultureInfo.InvariantCulture);
      public DateTime getGXDate( int i ) => wasNull(i) ? DateTime.MinValue : DateTime.Parse(getVarchar(i), CultureInfo.InvariantCulture).Date;
   }

   // Runs its statement; the status is 1 when it would duplicate a key, else 0.
   public class UpdateCursor : Cursor
   {
      public UpdateCursor( CursorDef def ) : base(def) { }

      protected override void Run( IDataStoreHelper helper, int index, Object[] buf )
      {
         try
         {
            cmd.ExecuteNonQuery();
            Status = 0;
         }
         catch ( SqliteException e ) when ( e.SqliteExtendedErrorCode == SQLitePCL.raw.SQLITE_CONSTRAINT_PRIMARYKEY || e.SqliteExtendedErrorCode == SQLitePCL.raw.SQLITE_CONSTRAINT_UNIQUE )
         {
            Status = 1;
         }
      }
   }

   public interface IDataStoreProvider
   {
      void execute( int cursor, Object[] parms );
      int getStatus( int cursor );
      void readNext( int cursor );
      void close( int cursor );
   }

   // Runs the helper's cursors on the context's "Default" data store, filling the buffers given
   // for each cursor.
   public class DataStoreProvider : IDataStoreProvider
   {
      private readonly IGxDataStore ds;
      private readonly IDataStoreHelper helper;
      private readonly ICursor[] cursors;
      private readonly Object[][] buffers;

      public DataStoreProvider( IGxContext context, IDataStoreHelper helper, Object[][] buffers )
      {
         ds = context.GetDataStore("Default");
         this.helper = helper;
         this.buffers = buffers;
         cursors = helper.getCursors();
      }

      public void execute( int cursor, Object[] parms ) => cursors[cursor].Execute(ds, helper, cursor, parms, buffers[cursor]);
      public int getStatus( int cursor ) => cursors[cursor].Status;
      public void readNext( int cursor ) => cursors[cursor].ReadNext(helper, cursor, buffers[cursor]);
      public void close( int cursor ) => cursors[cursor].Close();
   }
}
