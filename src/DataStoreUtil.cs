using System;
using GeneXus.Application;
using GeneXus.Data.NTier.SQLServer;
namespace GeneXus.Programs {
   /// <summary>
   /// Registers the program's data stores, each on the database file named by its own setting:
   /// the environment variable DATASTORE_DEFAULT or DATASTORE_COULDAPP, else a file of that
   /// store's name in the working directory.
   /// </summary>
   public static class DataStoreUtil
   {
      public static void LoadDataStores( IGxContext context )
      {
         context.AddDataStore("Default", new GxSqlServer(DatabaseFile("Default")));
         context.AddDataStore("CouldAPP", new GxSqlServer(DatabaseFile("CouldAPP")));
      }

      public static string DatabaseFile( string dataStore )
      {
         return Environment.GetEnvironmentVariable("DATASTORE_" + dataStore.ToUpperInvariant()) ?? dataStore + ".db";
      }
   }
}
