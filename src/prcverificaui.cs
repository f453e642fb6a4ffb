/*
 * Decides whether an amount reaches the UI threshold on a document's issue date. The threshold
 * comes from the TOPE_UI parameter, the rate is the latest UnidadesIndexadas row dated on or
 * before the issue date, and the amount divided by that rate is compared with the threshold.
 * execute and executeUdp run this on the caller's thread, while executeSubmit queues a fresh
 * instance on the thread pool. The helper class defines the single query, binds its date parameter
 * and maps its two columns into the buffers that initialize creates.
 */
using System;
using System.Data;
using System.Threading;
using System.Xml.Serialization;
using GeneXus.Application;
using GeneXus.Http;
using GeneXus.Mail.Model;
using GeneXus.Procedure;
using GeneXus.Cryptography;
using GeneXus.Data;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Mail;
using GeneXus;
using GeneXus.Utils;
namespace GeneXus.Programs {
   public class prcverificaui : GXProcedure
   {
      /// <summary>
      /// Standalone constructor: owns its context, so cleanup closes the connections.
      /// </summary>
      public prcverificaui( )
      {
         context = new GxContext( );
         DataStoreUtil.LoadDataStores( context);
         dsCouldAPP = context.GetDataStore("CouldAPP");
         dsDefault = context.GetDataStore("Default");
         IsMain = true;
         context.SetDefaultTheme("Classic");
      }

      /// <summary>
      /// Nested-call constructor: shares the caller's context and leaves its connections open.
      /// </summary>
      public prcverificaui( IGxContext context )
      {
         this.context = context;
         IsMain = false;
         dsCouldAPP = context.GetDataStore("CouldAPP");
         dsDefault = context.GetDataStore("Default");
      }

      public void release( )
      {
      }

      /// <summary>
      /// The result starts false; initialize must create the buffers and provider before
      /// executePrivate runs.
      /// </summary>
      public void execute( DateTime aP0_FEIDDocFchEmis ,
                           decimal aP1_total ,
                           out bool aP2_supera )
      {
         this.AV12FEIDDocFchEmis = aP0_FEIDDocFchEmis;
         this.AV15total = aP1_total;
         this.AV16supera = false ;
         initialize();
         executePrivate();
         aP2_supera=this.AV16supera;
      }

      /// <summary>
      /// Same run as execute, returning the result instead of passing it out.
      /// </summary>
      public bool executeUdp( DateTime aP0_FEIDDocFchEmis ,
                              decimal aP1_total )
      {
         this.AV12FEIDDocFchEmis = aP0_FEIDDocFchEmis;
         this.AV15total = aP1_total;
         this.AV16supera = false ;
         initialize();
         executePrivate();
         aP2_supera=this.AV16supera;
         return AV16supera ;
      }

      /// <summary>
      /// Queues a new initialized instance and returns at once; the out value is copied from this
      /// instance's field.
      /// </summary>
      public void executeSubmit( DateTime aP0_FEIDDocFchEmis ,
                                 decimal aP1_total ,
                                 out bool aP2_supera )
      {
         prcverificaui objprcverificaui;
         objprcverificaui = new prcverificaui();
         objprcverificaui.AV12FEIDDocFchEmis = aP0_FEIDDocFchEmis;
         objprcverificaui.AV15total = aP1_total;
         objprcverificaui.AV16supera = false ;
         objprcverificaui.context.SetSubmitInitialConfig(context);
         objprcverificaui.initialize();
         ThreadPool.QueueUserWorkItem(executePrivateCatch, objprcverificaui);
         aP2_supera=this.AV16supera;
      }

      private void executePrivateCatch( Object stateInfo )
      {
         try
         {
            ((prcverificaui)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
            GXUtil.SaveToEventLog("Design", e);
            throw e;
         }
      }

      void executePrivate( )
      {
         // The threshold is read as text and parsed with '.' as the decimal separator, so
         // "10000.5" gives 10000.5.
         new prcgetparm(context ).execute( "TOPE_UI", out  GXt_char1) ;
         AV11TopeUI = NumberUtil.Val( GXt_char1, ".");
         // AV19CotizacionEncontrada records whether a rate row was found; it stays 0 when no rate is
         // dated on or before the issue date.
         AV19CotizacionEncontrada = 0;
         /* Using cursor P00052 */
         pr_default.execute(0, new Object[] {AV12FEIDDocFchEmis});
         // The query returns at most one row (TOP 1), and the break leaves after it.
         while ( (pr_default.getStatus(0) != 101) )
         {
            A186UIFechaCotizacion = P00052_A186UIFechaCotizacion[0];
            A187UIMontoCotizacion = P00052_A187UIMontoCotizacion[0];
            AV19CotizacionEncontrada = 1;
            AV13UIMontoCotizacion = A187UIMontoCotizacion;
            // A zero rate skips the division, leaving AV14TotalUI at its starting 0. Example: a
            // total of 50000 at a rate of 5 gives 10000 UI.
            if ( AV13UIMontoCotizacion != 0 )
            {
               AV14TotalUI = AV15total / AV13UIMontoCotizacion;
            }
            break;
         }
         pr_default.close(0);
         // No rate dated on or before the issue date: the amount counts as 0 UI.
         if ( AV19CotizacionEncontrada == 0 )
         {
            AV13UIMontoCotizacion = 0;
            AV14TotalUI = 0;
         }
         // Reaching the threshold exactly counts: 10000 UI against a threshold of 10000 gives
         // true. With a threshold of 0, a missing or zero rate also gives true, since 0 >= 0.
         if ( AV14TotalUI >= AV11TopeUI )
         {
            AV16supera = true;
         }
         else
         {
            AV16supera = false;
         }
         cleanup();
      }

      /// <summary>
      /// Closes connections only for a standalone instance; unlike the other procedure, nothing is
      /// committed here.
      /// </summary>
      public void cleanup( )
      {
         CloseOpenCursors();
         if ( IsMain )
         {
            context.CloseConnections();
         }
         exitApplication();
      }

      protected void CloseOpenCursors( )
      {
      }

      /// <summary>
      /// Hands the two one-element buffers to cursor 0 in the column order getResults writes them.
      /// </summary>
      public override void initialize( )
      {
         GXt_char1 = "";
         P00052_A186UIFechaCotizacion = new DateTime[] {DateTime.MinValue} ;
         P00052_A187UIMontoCotizacion = new decimal[1] ;
         A186UIFechaCotizacion = DateTime.MinValue;
         pr_default = new DataStoreProvider(context, new prcverificaui__default(),
            new Object[][] {
                new Object[] {
               P00052_A186UIFechaCotizacion, P00052_A187UIMontoCotizacion
               }
            }
         );
         /* GeneXus formulas. */
         context.Gx_err = 0;
      }

      private short AV19CotizacionEncontrada ;
      private decimal AV15total ;
      private decimal AV11TopeUI ;
      private decimal A187UIMontoCotizacion ;
      private decimal AV13UIMontoCotizacion ;
      private decimal AV14TotalUI ;
      private string GXt_char1 ;
      private DateTime AV12FEIDDocFchEmis ;
      private DateTime A186UIFechaCotizacion ;
      private bool AV16supera ;
      private IGxDataStore dsCouldAPP ;
      private IGxDataStore dsDefault ;
      private IDataStoreProvider pr_default ;
      private DateTime[] P00052_A186UIFechaCotizacion ;
      private decimal[] P00052_A187UIMontoCotizacion ;
      private bool aP2_supera ;
   }

   /// <summary>
   /// Holds the single rate query and its parameter and column mapping.
   /// </summary>
   public class prcverificaui__default : DataStoreHelperBase, IDataStoreHelper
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
          Object[] prmP00052 ;
          prmP00052 = new Object[] {
          new Object[] {"@AV12FEIDDocFchEmis",SqlDbType.DateTime,8,0}
          };
          // Sorting by date descending and keeping the top row picks the latest rate on or before
          // the given date.
          def= new CursorDef[] {
              new CursorDef("P00052", "SELECT TOP 1 [UIFechaCotizacion], [UIMontoCotizacion] FROM [UnidadesIndexadas] WITH (NOLOCK) WHERE [UIFechaCotizacion] <= @AV12FEIDDocFchEmis ORDER BY [UIFechaCotizacion] DESC ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this, prmP00052,1, 0,false,true )
             };
       }
     }

     /// <summary>
     /// Column 1 is read as a date and column 2 as a decimal into the buffers from initialize.
     /// </summary>
     public void getResults( int cursor ,
                             IFieldGetter rslt ,
                             Object[] buf )
     {
        switch ( cursor )
        {
              case 0 :
                 ((DateTime[]) buf[0])[0] = rslt.getGXDate(1) ;
                 ((decimal[]) buf[1])[0] = rslt.getDecimal(2) ;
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
                 stmt.SetParameter(1, (DateTime)parms[0]);
                 break;
        }
     }
  }

}
