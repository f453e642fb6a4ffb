/*
 * Processes one stored mail attachment, identified by company, message and attachment ids, by
 * routing it on its upper-cased file name to one of four handler procedures, then writes the
 * outcome back to the attachment row. execute and executeUdp do the work on the caller's thread
 * and copy the processed flag, error flag and error text into their outputs, while executeSubmit
 * queues a fresh instance on the thread pool. executePrivate reads and locks the attachment row,
 * matches its name against the patterns, stores the processed flag with an UPDATE, commits and
 * calls cleanup. The nested helper class supplies the three SQL cursors, binds their parameters
 * and maps result columns into the P00AX2_ and P00AX3_ buffers that initialize creates.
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
   public class prcprocesarcorreosadjuntos : GXProcedure
   {
      /// <summary>
      /// Standalone constructor: creates its own context and loads the data stores, so IsMain is
      /// true and cleanup later closes the connections.
      /// </summary>
      public prcprocesarcorreosadjuntos( )
      {
         context = new GxContext( );
         DataStoreUtil.LoadDataStores( context);
         dsCouldAPP = context.GetDataStore("CouldAPP");
         dsDefault = context.GetDataStore("Default");
         IsMain = true;
         context.SetDefaultTheme("Classic");
      }

      /// <summary>
      /// Nested-call constructor: reuses the caller's context and leaves IsMain false, so cleanup
      /// commits but leaves the caller's connections open.
      /// </summary>
      public prcprocesarcorreosadjuntos( IGxContext context )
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
      /// Synchronous entry point. The outputs start as not processed, no error and empty text, and
      /// keep those values unless executePrivate changes them; initialize must run first because it
      /// creates the cursor buffers and the data store provider.
      /// </summary>
      public void execute( long aP0_empresaID ,
                           long aP1_MailMensajeId ,
                           long aP2_MailMensajeBodyAttachmentId ,
                           out bool aP3_procesado ,
                           out short aP4_MailMensajeErrorBool ,
                           out string aP5_MailMensajeError )
      {
         this.AV8empresaID = aP0_empresaID;
         this.AV28MailMensajeId = aP1_MailMensajeId;
         this.AV29MailMensajeBodyAttachmentId = aP2_MailMensajeBodyAttachmentId;
         this.AV24procesado = false ;
         this.AV18MailMensajeErrorBool = 0 ;
         this.AV19MailMensajeError = "" ;
         initialize();
         executePrivate();
         aP3_procesado=this.AV24procesado;
         aP4_MailMensajeErrorBool=this.AV18MailMensajeErrorBool;
         aP5_MailMensajeError=this.AV19MailMensajeError;
      }

      /// <summary>
      /// Same run as execute, but the error text is returned instead of passed out, so the
      /// procedure can be called as a function.
      /// </summary>
      public string executeUdp( long aP0_empresaID ,
                                long aP1_MailMensajeId ,
                                long aP2_MailMensajeBodyAttachmentId ,
                                out bool aP3_procesado ,
                                out short aP4_MailMensajeErrorBool )
      {
         this.AV8empresaID = aP0_empresaID;
         this.AV28MailMensajeId = aP1_MailMensajeId;
         this.AV29MailMensajeBodyAttachmentId = aP2_MailMensajeBodyAttachmentId;
         this.AV24procesado = false ;
         this.AV18MailMensajeErrorBool = 0 ;
         this.AV19MailMensajeError = "" ;
         initialize();
         executePrivate();
         aP3_procesado=this.AV24procesado;
         aP4_MailMensajeErrorBool=this.AV18MailMensajeErrorBool;
         aP5_MailMensajeError=this.AV19MailMensajeError;
         return AV19MailMensajeError ;
      }

      /// <summary>
      /// Queues a new standalone instance, given this context's submit configuration and already
      /// initialized, on the thread pool. The call returns without waiting, and the out values are
      /// copied from this instance's fields.
      /// </summary>
      public void executeSubmit( long aP0_empresaID ,
                                 long aP1_MailMensajeId ,
                                 long aP2_MailMensajeBodyAttachmentId ,
                                 out bool aP3_procesado ,
                                 out short aP4_MailMensajeErrorBool ,
                                 out string aP5_MailMensajeError )
      {
         prcprocesarcorreosadjuntos objprcprocesarcorreosadjuntos;
         objprcprocesarcorreosadjuntos = new prcprocesarcorreosadjuntos();
         objprcprocesarcorreosadjuntos.AV8empresaID = aP0_empresaID;
         objprcprocesarcorreosadjuntos.AV28MailMensajeId = aP1_MailMensajeId;
         objprcprocesarcorreosadjuntos.AV29MailMensajeBodyAttachmentId = aP2_MailMensajeBodyAttachmentId;
         objprcprocesarcorreosadjuntos.AV24procesado = false ;
         objprcprocesarcorreosadjuntos.AV18MailMensajeErrorBool = 0 ;
         objprcprocesarcorreosadjuntos.AV19MailMensajeError = "" ;
         objprcprocesarcorreosadjuntos.context.SetSubmitInitialConfig(context);
         objprcprocesarcorreosadjuntos.initialize();
         ThreadPool.QueueUserWorkItem(executePrivateCatch, objprcprocesarcorreosadjuntos);
         aP3_procesado=this.AV24procesado;
         aP4_MailMensajeErrorBool=this.AV18MailMensajeErrorBool;
         aP5_MailMensajeError=this.AV19MailMensajeError;
      }

      /// <summary>
      /// Thread-pool callback: runs the queued instance and writes any exception to the event log
      /// under "Design" before throwing it again.
      /// </summary>
      private void executePrivateCatch( Object stateInfo )
      {
         try
         {
            ((prcprocesarcorreosadjuntos)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
            GXUtil.SaveToEventLog("Design", e);
            throw e;
         }
      }

      /// <summary>
      /// Shared by all three entry points. Cursor P00AX2 reads the attachment by its full
      /// three-part key under UPDLOCK, so the row stays locked until the commit at the end.
      /// </summary>
      void executePrivate( )
      {
         AV24procesado = false;
         // AV32AdjuntoEncontrado stays 0 when no attachment row matches the three keys.
         AV32AdjuntoEncontrado = 0;
         /* Using cursor P00AX2 */
         pr_default.execute(0, new Object[] {AV8empresaID, AV28MailMensajeId, AV29MailMensajeBodyAttachmentId});
         // Status 101 marks the end of the cursor; the break at the bottom of the body means at
         // most one row is handled.
         while ( (pr_default.getStatus(0) != 101) )
         {
            // Copy the fetched row out of the one-element buffers that getResults fills.
            A291MailMensajeBodyAttachmentId = P00AX2_A291MailMensajeBodyAttachmentId[0];
            A282MailMensajeId = P00AX2_A282MailMensajeId[0];
            A1EmpresaId = P00AX2_A1EmpresaId[0];
            A294MailMensajeBodyAttachmentFileT = P00AX2_A294MailMensajeBodyAttachmentFileT[0];
            A293MailMensajeBodyAttachmentFileN = P00AX2_A293MailMensajeBodyAttachmentFileN[0];
            A356MailMensajeBodyAttachmentFileP = P00AX2_A356MailMensajeBodyAttachmentFileP[0];
            AV32AdjuntoEncontrado = 1;
            new prcdebugfile(context ).execute(  AV33Pgmname, "Recorre Attachments"+StringUtil.Str( A291MailMensajeBodyAttachmentId, 12, 0)) ;
            // Outcome values are reset for the row before the file name decides which handler
            // runs.
            AV25error = false;
            AV19MailMensajeError = "";
            AV18MailMensajeErrorBool = 0;
            // Name and type are joined and upper-cased for matching, e.g. name
            // "sob_123456789012_12345678_7" and type "xml" give "SOB_123456789012_12345678_7.XML",
            // which takes the envelope branch; the envelope lookup below still uses the
            // original-case name.
            AV22filename = A293MailMensajeBodyAttachmentFileN + "." + A294MailMensajeBodyAttachmentFileT;
            AV23filenameUpper = StringUtil.Trim( StringUtil.Upper( AV22filename));
            AV24procesado = false;
            new prcdebugfile(context ).execute(  AV33Pgmname, "Archivo a procesar : "+ AV23filenameUpper) ;
            new prcdebugfile(context ).execute(  AV33Pgmname, "El tipo de archivo es : ") ;
            try
            {
               // Envelope file: SOB_, 12 digits, 8 digits, any number of digits, then XML.
               if ( GxRegex.IsMatch(AV23filenameUpper,"^SOB_([0-9]{12})_([0-9]{8})_([0-9]*).XML$$") )
               {
                  new prcdebugfile(context ).execute(  AV33Pgmname, "Un Sobre") ;
                  // Before handing the envelope on, look in SobreEE for a row of the same company
                  // with exactly this file name.
                  AV34SobreEncontrado = 0;
                  /* Using cursor P00AX3 */
                  pr_default.execute(1, new Object[] {AV8empresaID, AV22filename});
                  // Any matching row means the envelope is already registered, so processed
                  // becomes true.
                  while ( (pr_default.getStatus(1) != 101) )
                  {
                     A308SobreeEENomArch = P00AX3_A308SobreeEENomArch[0];
                     n308SobreeEENomArch = P00AX3_n308SobreeEENomArch[0];
                     A1EmpresaId = P00AX3_A1EmpresaId[0];
                     A236SobreEEId = P00AX3_A236SobreEEId[0];
                     AV34SobreEncontrado = 1;
                     AV24procesado = true;
                     new prcdebugfile(context ).execute(  AV33Pgmname, "El Sobre ya fue dado de alta en el sistema") ;
                     pr_default.readNext(1);
                  }
                  pr_default.close(1);
                  // Only an unregistered envelope goes to procesarsobreee. A1EmpresaId still holds
                  // the attachment's company here, because the lookup loop that overwrites it did
                  // not run. Its boolean output becomes the error flag through Convert.ToInt16,
                  // true giving 1 and false 0.
                  if ( AV34SobreEncontrado == 0 )
                  {
                     new prcdebugfile(context ).execute(  AV33Pgmname, "Se va a procesar el Sobre EE") ;
                     new procesarsobreee(context ).execute(  A1EmpresaId,  A282MailMensajeId, out  AV19MailMensajeError, out  GXt_boolean1) ;
                     AV18MailMensajeErrorBool = Convert.ToInt16(GXt_boolean1);
                  }
                  // An already registered envelope is reported as an error with the text "Ya fue
                  // procesado" while processed stays true, and that true is what gets written to
                  // the attachment row.
                  if ( AV24procesado )
                  {
                     AV18MailMensajeErrorBool = 1;
                     AV19MailMensajeError = "Ya fue procesado";
                  }
               }
               else if ( GxRegex.IsMatch(AV23filenameUpper,"^ME_([0-9]*)_SOB_([0-9]{12})_([0-9]{8})_([0-9]*).XML$$") )
               {
                  // ME_ prefix followed by an envelope-style name: procesarackcfeee sets the error
                  // text and the error boolean.
                  new prcdebugfile(context ).execute(  AV33Pgmname, "El correo es una respuesta a los comprobantes emitidos") ;
                  new procesarackcfeee(context ).execute(  A1EmpresaId,  A282MailMensajeId, out  AV19MailMensajeError, out  AV25error) ;
               }
               else if ( GxRegex.IsMatch(AV23filenameUpper,"^M_([0-9]*)_SOB_([0-9]{12})_([0-9]{8})_([0-9]*).XML$$") )
               {
                  // M_ prefix followed by an envelope-style name: procesaracksobreee sets the
                  // error text and error boolean in the same way.
                  new prcdebugfile(context ).execute(  AV33Pgmname, "El correo es una respuesta a los sobres emitidos") ;
                  new procesaracksobreee(context ).execute(  A1EmpresaId,  A282MailMensajeId, out  AV19MailMensajeError, out  AV25error) ;
               }
               else if ( GxRegex.IsMatch(AV23filenameUpper,"^RECH_([0-9]{12})_([0-9]{10}).XML$$") )
               {
                  // RECH_, 12 digits, 10 digits, then XML: procesaranuladosdgiee sets the error
                  // text and error boolean.
                  new prcdebugfile(context ).execute(  AV33Pgmname, "El correo es una lista de comprobantes que fueron rechazados por DGI") ;
                  new procesaranuladosdgiee(context ).execute(  A1EmpresaId,  A282MailMensajeId, out  AV19MailMensajeError, out  AV25error) ;
               }
               else
               {
                  // No pattern matched: the attachment is flagged as an error and no handler runs.
                  AV18MailMensajeErrorBool = 1;
                  AV19MailMensajeError = "Formato del XML no reconocido";
                  new prcdebugfile(context ).execute(  AV33Pgmname, "No es un nombre de archivo valido - No se hace nada") ;
               }
               // Reached only when nothing in the branches threw.
               AV27ErrCode = 0;
            }
            catch ( Exception e )
            {
               // Any exception from a lookup or handler is caught here and its full text kept as
               // the error message.
               AV27ErrCode = 2;
               AV26ErrDes = e.ToString();
            }
            // A failed run is recorded as not processed and as an error, overriding whatever the
            // branch had set.
            if ( AV27ErrCode == 2 )
            {
               AV19MailMensajeError = AV26ErrDes;
               new prcdebugfile(context ).execute(  AV33Pgmname, "Error al procesar mail "+StringUtil.Str( A282MailMensajeId, 12, 0)) ;
               new prcdebugfile(context ).execute(  AV33Pgmname, "El error es : "+ AV26ErrDes) ;
               AV24procesado = false;
               AV25error = true;
            }
            // A handler-reported error or an exception sets the error flag to 1; a flag of 1
            // already set by a branch stays.
            if ( AV25error )
            {
               AV18MailMensajeErrorBool = 1;
            }
            // Write the processed flag back to the attachment row; of the branches here only an
            // already registered envelope leaves it true, so every other outcome stores false.
            A356MailMensajeBodyAttachmentFileP = AV24procesado;
            /* Using cursor P00AX4 */
            pr_default.execute(2, new Object[] {A356MailMensajeBodyAttachmentFileP, A1EmpresaId, A282MailMensajeId, A291MailMensajeBodyAttachmentId});
            pr_default.close(2);
            // Marks MailMensajeAdjuntos as changed in the smart cache so cached reads of that
            // table pick up the update.
            dsDefault.SmartCacheProvider.SetUpdated("MailMensajeAdjuntos");
            break;
         }
         pr_default.close(0);
         // No attachment row for the three keys: reported as an error, with processed left false.
         if ( AV32AdjuntoEncontrado == 0 )
         {
            new prcdebugfile(context ).execute(  AV33Pgmname, "El correo no tiene archivos adjuntos") ;
            AV18MailMensajeErrorBool = 1;
            AV19MailMensajeError = "No se encontraron archivos adjuntos";
         }
         // Commits the update, which also ends the UPDLOCK taken by P00AX2.
         context.CommitDataStores("prcProcesarCorreosAdjuntos");
         cleanup();
      }

      /// <summary>
      /// Commits again, then closes connections only when this instance created its own context.
      /// </summary>
      public void cleanup( )
      {
         context.CommitDataStores("prcProcesarCorreosAdjuntos");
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
      /// Creates the one-element result buffers and hands them to the provider per cursor; the
      /// order of arrays in each inner list must match the buf indexes used in getResults, and the
      /// update cursor has no result buffers.
      /// </summary>
      public override void initialize( )
      {
         P00AX2_A291MailMensajeBodyAttachmentId = new long[1] ;
         P00AX2_A282MailMensajeId = new long[1] ;
         P00AX2_A1EmpresaId = new long[1] ;
         P00AX2_A294MailMensajeBodyAttachmentFileT = new string[] {""} ;
         P00AX2_A293MailMensajeBodyAttachmentFileN = new string[] {""} ;
         P00AX2_A356MailMensajeBodyAttachmentFileP = new bool[] {false} ;
         A294MailMensajeBodyAttachmentFileT = "";
         A293MailMensajeBodyAttachmentFileN = "";
         AV22filename = "";
         AV23filenameUpper = "";
         P00AX3_A308SobreeEENomArch = new string[] {""} ;
         P00AX3_n308SobreeEENomArch = new bool[] {false} ;
         P00AX3_A1EmpresaId = new long[1] ;
         P00AX3_A236SobreEEId = new long[1] ;
         A308SobreeEENomArch = "";
         AV26ErrDes = "";
         pr_default = new DataStoreProvider(context, new prcprocesarcorreosadjuntos__default(),
            new Object[][] {
                new Object[] {
               P00AX2_A291MailMensajeBodyAttachmentId, P00AX2_A282MailMensajeId, P00AX2_A1EmpresaId, P00AX2_A294MailMensajeBodyAttachmentFileT, P00AX2_A293MailMensajeBodyAttachmentFileN, P00AX2_A356MailMensajeBodyAttachmentFileP
               }
               , new Object[] {
               P00AX3_A308SobreeEENomArch, P00AX3_n308SobreeEENomArch, P00AX3_A1EmpresaId, P00AX3_A236SobreEEId
               }
               , new Object[] {
               }
            }
         );
         /* GeneXus formulas. */
         AV33Pgmname = "prcProcesarCorreosAdjuntos";
         context.Gx_err = 0;
      }

      /// <summary>
      /// The found flags hold 0 or 1; AV27ErrCode is 0 after a normal run and 2 after an exception.
      /// </summary>
      private short AV32AdjuntoEncontrado ;
      private short AV18MailMensajeErrorBool ;
      private short AV34SobreEncontrado ;
      private short AV27ErrCode ;
      private long AV8empresaID ;
      private long AV28MailMensajeId ;
      private long AV29MailMensajeBodyAttachmentId ;
      private long A291MailMensajeBodyAttachmentId ;
      private long A282MailMensajeId ;
      private long A1EmpresaId ;
      private long A236SobreEEId ;
      private string AV33Pgmname ;
      private bool AV24procesado ;
      private bool A356MailMensajeBodyAttachmentFileP ;
      private bool AV25error ;
      /// <summary>
      /// True when the fetched SobreeEENomArch was NULL.
      /// </summary>
      private bool n308SobreeEENomArch ;
      private bool GXt_boolean1 ;
      private string AV19MailMensajeError ;
      private string A294MailMensajeBodyAttachmentFileT ;
      private string A293MailMensajeBodyAttachmentFileN ;
      private string AV22filename ;
      private string AV23filenameUpper ;
      private string A308SobreeEENomArch ;
      private string AV26ErrDes ;
      private IGxDataStore dsCouldAPP ;
      private IGxDataStore dsDefault ;
      private IDataStoreProvider pr_default ;
      private long[] P00AX2_A291MailMensajeBodyAttachmentId ;
      private long[] P00AX2_A282MailMensajeId ;
      private long[] P00AX2_A1EmpresaId ;
      private string[] P00AX2_A294MailMensajeBodyAttachmentFileT ;
      private string[] P00AX2_A293MailMensajeBodyAttachmentFileN ;
      private bool[] P00AX2_A356MailMensajeBodyAttachmentFileP ;
      private string[] P00AX3_A308SobreeEENomArch ;
      private bool[] P00AX3_n308SobreeEENomArch ;
      private long[] P00AX3_A1EmpresaId ;
      private long[] P00AX3_A236SobreEEId ;
      private string aP5_MailMensajeError ;
   }

   /// <summary>
   /// Cursor helper for the procedure: index 0 reads the attachment, 1 looks up the envelope by
   /// file name, and 2 updates the processed flag; these indexes match the calls on pr_default.
   /// </summary>
   public class prcprocesarcorreosadjuntos__default : DataStoreHelperBase, IDataStoreHelper
   {
      public ICursor[] getCursors( )
      {
         cursorDefinitions();
         return new Cursor[] {
          new ForEachCursor(def[0])
         ,new ForEachCursor(def[1])
         ,new UpdateCursor(def[2])
       };
     }

     /// <summary>
     /// Static, so the definitions are built on first use and then shared by every instance.
     /// </summary>
     private static CursorDef[] def;
     private void cursorDefinitions( )
     {
        if ( def == null )
        {
         Object[] prmP00AX2 ;
         // Each parameter list follows the @ names of its statement in order; ids are decimals of
         // 18 or 12 digits and the file name a varchar of up to 200 characters.
         prmP00AX2 = new Object[] {
         new Object[] {"@AV8empresaID",SqlDbType.Decimal,18,0} ,
         new Object[] {"@AV28MailMensajeId",SqlDbType.Decimal,12,0} ,
         new Object[] {"@AV29MailMensajeBodyAttachmentId",SqlDbType.Decimal,12,0}
         };
         Object[] prmP00AX3 ;
         prmP00AX3 = new Object[] {
         new Object[] {"@AV8empresaID",SqlDbType.Decimal,18,0} ,
         new Object[] {"@AV22filename",SqlDbType.VarChar,200,0}
         };
         Object[] prmP00AX4 ;
         prmP00AX4 = new Object[] {
         new Object[] {"@MailMensajeBodyAttachmentFileP",SqlDbType.Bit,4,0} ,
         new Object[] {"@EmpresaId",SqlDbType.Decimal,18,0} ,
         new Object[] {"@MailMensajeId",SqlDbType.Decimal,12,0} ,
         new Object[] {"@MailMensajeBodyAttachmentId",SqlDbType.Decimal,12,0}
         };
         // P00AX2 locks the row it reads with UPDLOCK, P00AX3 reads SobreEE with NOLOCK, and
         // P00AX4 updates the one attachment row named by its full key.
         def= new CursorDef[] {
             new CursorDef("P00AX2", "SELECT [MailMensajeBodyAttachmentId], [MailMensajeId], [EmpresaId], [MailMensajeBodyAttachmentFileT], [MailMensajeBodyAttachmentFileN], [MailMensajeBodyAttachmentFileP] FROM [MailMensajeAdjuntos] WITH (UPDLOCK) WHERE [EmpresaId] = @AV8empresaID and [MailMensajeId] = @AV28MailMensajeId and [MailMensajeBodyAttachmentId] = @AV29MailMensajeBodyAttachmentId ORDER BY [EmpresaId], [MailMensajeId], [MailMensajeBodyAttachmentId] ",true, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this, prmP00AX2,1, 0,true,true )
            ,new CursorDef("P00AX3", "SELECT [SobreeEENomArch], [EmpresaId], [SobreEEId] FROM [SobreEE] WITH (NOLOCK) WHERE [EmpresaId] = @AV8empresaID and [SobreeEENomArch] = @AV22filename ORDER BY [EmpresaId], [SobreeEENomArch] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this, prmP00AX3,100, 0,true,false )
            ,new CursorDef("P00AX4", "UPDATE [MailMensajeAdjuntos] SET [MailMensajeBodyAttachmentFileP]=@MailMensajeBodyAttachmentFileP  WHERE [EmpresaId] = @EmpresaId AND [MailMensajeId] = @MailMensajeId AND [MailMensajeBodyAttachmentId] = @MailMensajeBodyAttachmentId", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK,prmP00AX4)
         };
      }
   }

   /// <summary>
   /// Copies the current row into the buffers from initialize; column numbers are 1-based and buf
   /// indexes 0-based, and for cursor 1 buf[1] records whether column 1 was NULL.
   /// </summary>
   public void getResults( int cursor ,
                           IFieldGetter rslt ,
                           Object[] buf )
   {
      switch ( cursor )
      {
            case 0 :
               ((long[]) buf[0])[0] = rslt.getLong(1) ;
               ((long[]) buf[1])[0] = rslt.getLong(2) ;
               ((long[]) buf[2])[0] = rslt.getLong(3) ;
               ((string[]) buf[3])[0] = rslt.getVarchar(4) ;
               ((string[]) buf[4])[0] = rslt.getVarchar(5) ;
               ((bool[]) buf[5])[0] = rslt.getBool(6) ;
               break;
            case 1 :
               ((string[]) buf[0])[0] = rslt.getVarchar(1) ;
               ((bool[]) buf[1])[0] = rslt.wasNull(1);
               ((long[]) buf[2])[0] = rslt.getLong(2) ;
               ((long[]) buf[3])[0] = rslt.getLong(3) ;
               break;
      }
   }

   /// <summary>
   /// Binds the values given to pr_default.execute, by position, to the statement parameters, so
   /// their order must follow the @ parameters in the SQL.
   /// </summary>
   public void setParameters( int cursor ,
                              IFieldSetter stmt ,
                              Object[] parms )
   {
      switch ( cursor )
      {
            case 0 :
               stmt.SetParameter(1, (long)parms[0]);
               stmt.SetParameter(2, (long)parms[1]);
               stmt.SetParameter(3, (long)parms[2]);
               break;
            case 1 :
               stmt.SetParameter(1, (long)parms[0]);
               stmt.SetParameter(2, (string)parms[1]);
               break;
            case 2 :
               stmt.SetParameter(1, (bool)parms[0]);
               stmt.SetParameter(2, (long)parms[1]);
               stmt.SetParameter(3, (long)parms[2]);
               stmt.SetParameter(4, (long)parms[3]);
               break;
      }
   }
}

}
