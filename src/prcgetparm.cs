/*
 * Looks up one configuration value in table Parametros by its code. execute clears the output,
 * runs cursor P00012 with the code and keeps the value of the row it reads, so an unknown code
 * yields "". The helper class holds the single query. It copies its one column into the array that
 * initialize registers with the data store provider.
 */
using System;
using System.Data;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Data.NTier;
namespace GeneXus.Programs {
   /// <summary>
   /// The value of a parameter by its code; "" when there is none.
   /// </summary>
   public class prcgetparm : GXProcedure
   {
      public prcgetparm( IGxContext context )
      {
         this.context = context;
         IsMain = false;
      }

      public void execute( string aP0_ParametroCodigo ,
                           out string aP1_ParametroValor )
      {
         this.AV8ParametroCodigo = aP0_ParametroCodigo;
         this.AV9ParametroValor = "" ;
         initialize();
         executePrivate();
         aP1_ParametroValor=this.AV9ParametroValor;
      }

      void executePrivate( )
      {
         /* Using cursor P00012 */
         pr_default.execute(0, new Object[] {AV8ParametroCodigo});
         while ( (pr_default.getStatus(0) != 101) )
         {
            // Each row read overwrites the value, so if several rows shared a code, the last one
            // read would be returned.
            AV9ParametroValor = P00012_A101ParametroValor[0];
            pr_default.readNext(0);
         }
         pr_default.close(0);
         cleanup();
      }

      public void cleanup( )
      {
         exitApplication();
      }

      public override void initialize( )
      {
         // This one-element array is the slot getResults fills from column 1. It is recreated on
         // each execute, so no value carries over from an earlier call.
         P00012_A101ParametroValor = new string[] {""} ;
         pr_default = new DataStoreProvider(context, new prcgetparm__default(),
            new Object[][] {
                new Object[] {
               P00012_A101ParametroValor
               }
            }
         );
      }

      private string AV8ParametroCodigo ;
      private string AV9ParametroValor ;
      private IDataStoreProvider pr_default ;
      private string[] P00012_A101ParametroValor ;
   }

   public class prcgetparm__default : DataStoreHelperBase, IDataStoreHelper
   {
      public ICursor[] getCursors( )
      {
         cursorDefinitions();
         return new Cursor[] {
          new ForEachCursor(def[0])
         };
      }

      private static CursorDef[] def;
      private void cursorDefinitions( )
      {
         if ( def == null )
         {
          Object[] prmP00012 ;
          prmP00012 = new Object[] {
          new Object[] {"@AV8ParametroCodigo",SqlDbType.VarChar,40,0}
          };
          // NOLOCK lets the lookup proceed without waiting on other transactions' locks.
          def= new CursorDef[] {
              new CursorDef("P00012", "SELECT [ParametroValor] FROM [Parametros] WITH (NOLOCK) WHERE [ParametroCodigo] = @AV8ParametroCodigo ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this, prmP00012,1, 0,false,true )
             };
         }
      }

      public void getResults( int cursor ,
                              IFieldGetter rslt ,
                              Object[] buf )
      {
         switch ( cursor )
         {
               case 0 :
                  ((string[]) buf[0])[0] = rslt.getVarchar(1) ;
                  break;
         }
      }

      public void setParameters( int cursor ,
                                 IFieldSetter stmt ,
                                 Object[] parms )
      {
         switch ( cursor )
         {
               case 0 :
                  // The code is bound as text, declared above as VarChar of length 40.
                  stmt.SetParameter(1, (string)parms[0]);
                  break;
         }
      }
   }

}
