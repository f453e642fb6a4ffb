// Stand-in for the code generator's .NET runtime (not served by any registry here): the context
// that keeps a program's data stores by name, and the procedure base class. Only the members that
// the project calls.
using System;
using System.Collections.Generic;
using GeneXus.Data;

namespace GeneXus.Application
{
   public interface IGxContext
   {
      short Gx_err { get; set; }
      void AddDataStore( string name, IGxDataStore dataStore );
      IGxDataStore GetDataStore( string name );
      void SetDefaultTheme( string theme );
      void SetSubmitInitialConfig( IGxContext caller );
      void CommitDataStores( string pgmname );
      void CloseConnections( );
      string GetMessage( string id, string language );
   }

   public class GxContext : IGxContext
   {
      private readonly Dictionary<string, IGxDataStore> dataStores = new Dictionary<string, IGxDataStore>();
      private static readonly Dictionary<string, string> messages = new Dictionary<string, string> {
         { "GXM_noupdate", "The record already exists" } };

      public short Gx_err { get; set; }

      public void AddDataStore( string name, IGxDataStore dataStore ) => dataStores[name] = dataStore;

      public IGxDataStore GetDataStore( string name ) => dataStores[name];

      // There is no user interface here, so a theme has nothing to apply to.
      public void SetDefaultTheme( string theme ) { }

      // A submitted copy loads its own data stores from the same settings as its caller, so there
      // is nothing to take over from the caller's context.
      public void SetSubmitInitialConfig( IGxContext caller ) { }

      public void CommitDataStores( string pgmname )
      {
         foreach ( IGxDataStore ds in dataStores.Values )
            ds.Commit();
      }

      public void CloseConnections( )
      {
         foreach ( IGxDataStore ds in dataStores.Values )
            ds.Close();
      }

      public string GetMessage( string id, string language ) => messages.TryGetValue(id, out string text) ? text : id;
   }
}

namespace GeneXus.Procedure
{
   using GeneXus.Application;

   public abstract class GXProcedure
   {
      protected IGxContext context;
      protected bool IsMain;

      public abstract void initialize( );

      // cleanup has already committed and closed what the procedure opened; nothing else is held.
      protected void exitApplication( ) { }
   }
}

// Imported by the generated files, which use nothing from them.
namespace GeneXus.Http { }
namespace GeneXus.Mail { }
namespace GeneXus.Mail.Model { }
namespace GeneXus.Cryptography { }
namespace GeneXus.Data.ADO { }
namespace GeneXus.Data.NTier.ADO { }
