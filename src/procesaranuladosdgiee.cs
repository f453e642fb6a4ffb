/*
 * Reads the attachment rows of one mail message of a company, loads each non-empty attachment from
 * the send-attachments folder and parses it as a RECH document. If the error flag is still false
 * afterwards, it sets FEFacturaAnuladaDGI to 1 on every FEFactura row of the company whose CFE
 * type, series and number match an entry of the parsed RECH. Both phases run through pr_default,
 * which executes the helper class's cursors on the context's "Default" data store. The error
 * message and flag are shared state: prccargararchivo and the empty-attachment branch write them,
 * and the update phase reads them. cleanup commits every data store of the context once, after
 * both phases.
 */
using System;
using System.Data;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Utils;
namespace GeneXus.Programs {
   /// <summary>
   /// Applies a list of invoices rejected by DGI: marks each listed invoice of the company as
   /// annulled by DGI.
   /// </summary>
   public class procesaranuladosdgiee : GXProcedure
   {
      /// <summary>
      /// Only keeps the context and its "Default" data store; the cursors and their buffers are
      /// made in initialize.
      /// </summary>
      public procesaranuladosdgiee( IGxContext context )
      {
         this.context = context;
         IsMain = false;
         dsDefault = context.GetDataStore("Default");
      }

      /// <summary>
      /// initialize must run before executePrivate because it creates pr_default and the buffers
      /// the cursors fill; the outputs are copied back only after executePrivate, including its
      /// commit, has finished.
      /// </summary>
      public void execute( long aP0_empresaID ,
                           long aP1_MailMensajeId ,
                           out string aP2_errorMsg ,
                           out bool aP3_error )
      {
         this.AV8empresaID = aP0_empresaID;
         this.AV9MailMensajeId = aP1_MailMensajeId;
         this.AV10errorMsg = "" ;
         this.AV11error = false ;
         initialize();
         executePrivate();
         aP2_errorMsg=this.AV10errorMsg;
         aP3_error=this.AV11error;
      }

      void executePrivate( )
      {
         AV10errorMsg = "";
         /* Using cursor P00072 */
         pr_default.execute(0, new Object[] {AV8empresaID, AV9MailMensajeId});
         // Status 101 means past the last row; after execute the first row is already in the
         // P00072 buffers and each readNext loads the next, so the buffers are copied into the A
         // fields at the top of every pass.
         while ( (pr_default.getStatus(0) != 101) )
         {
            A282MailMensajeId = P00072_A282MailMensajeId[0];
            A1EmpresaId = P00072_A1EmpresaId[0];
            A293MailMensajeBodyAttachmentFileN = P00072_A293MailMensajeBodyAttachmentFileN[0];
            A294MailMensajeBodyAttachmentFileT = P00072_A294MailMensajeBodyAttachmentFileT[0];
            A292MailMensajeBodyAttachmentFile = P00072_A292MailMensajeBodyAttachmentFile[0];
            // RTrim before the test makes content made only of trailing spaces count as empty,
            // which takes the error branch.
            if ( ! String.IsNullOrEmpty(StringUtil.RTrim( A292MailMensajeBodyAttachmentFile)) )
            {
               new prcgetparm(context ).execute(  "MAILCARPETAENVIOADJUNTOS", out  AV12MailCarpetaEnviosAdjunto) ;
               new prccrearadjuntospunto(context ).execute( ref  A1EmpresaId, ref  A282MailMensajeId) ;
               // The folder parameter is joined directly to the trimmed name, a dot and the
               // trimmed type, so the folder value must end with its own separator: folder
               // "C:\adj\", name "rech1 " and type "xml" give "C:\adj\rech1.xml".
               AV13Adjunto = AV12MailCarpetaEnviosAdjunto + StringUtil.Trim( A293MailMensajeBodyAttachmentFileN) + "." + StringUtil.Trim( A294MailMensajeBodyAttachmentFileT);
               new prccargararchivo(context ).execute(  AV13Adjunto, out  AV14XML, out  AV10errorMsg, out  AV11error) ;
               // prccargararchivo reports failure through the shared message and flag, so the XML
               // is parsed only when it returned no error.
               if ( ! AV11error )
               {
                  AV15RECH.FromXml(AV14XML, "");
               }
            }
            else
            {
               AV10errorMsg = "Mail Mensaje Body Attachment File Es Vacio";
               AV11error = true;
            }
            pr_default.readNext(0);
         }
         pr_default.close(0);
         // The update phase runs only if the flag is false once the read loop has ended.
         if ( ! AV11error )
         {
            AV16CFEIndice = 1;
            // The index runs from 1 to Count inclusive, so Item(1) is the first CFE; Count is read
            // on each pass, and an empty CFE list runs no update.
            while ( AV16CFEIndice <= AV15RECH.gxTpr_Cfe.Count )
            {
               AV17CFE = AV15RECH.gxTpr_Cfe.Item(AV16CFEIndice);
               // The UPDATE matches on company, CFE type, series and number, so a CFE with no
               // matching invoice changes no row, while every matching row gets the value 1.
               A315FEFacturaAnuladaDGI = 1;
               /* Using cursor P00073 */
               pr_default.execute(1, new Object[] {A315FEFacturaAnuladaDGI, AV8empresaID, AV17CFE.gxTpr_Tipocfe, AV17CFE.gxTpr_Serie, AV17CFE.gxTpr_Nrocfe});
               // Closing the cursor on each pass lets the next execute start a fresh command for
               // the next CFE.
               pr_default.close(1);
               dsDefault.SmartCacheProvider.SetUpdated("FEFactura") ;
               AV16CFEIndice = AV16CFEIndice+1;
            }
         }
         cleanup();
      }

      public void cleanup( )
      {
         // Commits all data stores of the context, so the updates become durable together only
         // here; an exception thrown before cleanup leaves them uncommitted.
         context.CommitDataStores("procesarAnuladosDGIEE");
         exitApplication();
      }

      public override void initialize( )
      {
         // Each buffer holds one value: getResults writes the current row into element 0, and the
         // order of these arrays in the provider's first list must match the buf indexes of
         // getResults case 0.
         P00072_A282MailMensajeId = new long[1] ;
         P00072_A1EmpresaId = new long[1] ;
         P00072_A293MailMensajeBodyAttachmentFileN = new string[] {""} ;
         P00072_A294MailMensajeBodyAttachmentFileT = new string[] {""} ;
         P00072_A292MailMensajeBodyAttachmentFile = new string[] {""} ;
         AV12MailCarpetaEnviosAdjunto = "";
         AV13Adjunto = "";
         AV14XML = "";
         AV15RECH = new SdtRECH(context);
         // List positions match cursor numbers; the second list is empty because cursor 1 is an
         // UPDATE that returns no columns.
         pr_default = new DataStoreProvider(context, new procesaranuladosdgiee__default(),
            new Object[][] {
                new Object[] {
               P00072_A282MailMensajeId, P00072_A1EmpresaId, P00072_A293MailMensajeBodyAttachmentFileN, P00072_A294MailMensajeBodyAttachmentFileT, P00072_A292MailMensajeBodyAttachmentFile
               }
               , new Object[] {
               }
            }
         );
      }

      private short A315FEFacturaAnuladaDGI ;
      private int AV16CFEIndice ;
      private long AV8empresaID ;
      private long AV9MailMensajeId ;
      private long A282MailMensajeId ;
      private long A1EmpresaId ;
      private bool AV11error ;
      private string AV10errorMsg ;
      private string A293MailMensajeBodyAttachmentFileN ;
      private string A294MailMensajeBodyAttachmentFileT ;
      private string A292MailMensajeBodyAttachmentFile ;
      private string AV12MailCarpetaEnviosAdjunto ;
      private string AV13Adjunto ;
      private string AV14XML ;
      private IGxDataStore dsDefault ;
      private IDataStoreProvider pr_default ;
      private long[] P00072_A282MailMensajeId ;
      private long[] P00072_A1EmpresaId ;
      private string[] P00072_A293MailMensajeBodyAttachmentFileN ;
      private string[] P00072_A294MailMensajeBodyAttachmentFileT ;
      private string[] P00072_A292MailMensajeBodyAttachmentFile ;
      private SdtRECH AV15RECH ;
      private SdtRECH_CFE AV17CFE ;
   }

   /// <summary>
   /// Defines the procedure's cursors: 0 reads the message's attachment rows and 1 updates one
   /// invoice's flag.
   /// </summary>
   public class procesaranuladosdgiee__default : DataStoreHelperBase, IDataStoreHelper
   {
      public ICursor[] getCursors( )
      {
         // The order of this array fixes cursor numbers 0 and 1 used by execute, getResults and
         // setParameters.
         cursorDefinitions();
         return new Cursor[] {
          new ForEachCursor(def[0])
         ,new UpdateCursor(def[1])
         };
      }

      private static CursorDef[] def;
      private void cursorDefinitions( )
      {
         // def is static and built only on the first call, so all instances share one set of
         // definitions.
         if ( def == null )
         {
          Object[] prmP00072 ;
          // Entries are listed in binding order, since setParameters position i binds to the i-th
          // name here.
          prmP00072 = new Object[] {
          new Object[] {"@AV8empresaID",SqlDbType.Decimal,18,0} ,
          new Object[] {"@AV9MailMensajeId",SqlDbType.Decimal,12,0}
          };
          Object[] prmP00073 ;
          prmP00073 = new Object[] {
          new Object[] {"@FEFacturaAnuladaDGI",SqlDbType.SmallInt,1,0} ,
          new Object[] {"@AV8empresaID",SqlDbType.Decimal,18,0} ,
          new Object[] {"@FEIDDocTipoCFE",SqlDbType.SmallInt,3,0} ,
          new Object[] {"@FEIDDocSerie",SqlDbType.Char,2,0} ,
          new Object[] {"@FEIDDocNro",SqlDbType.Decimal,7,0}
          };
          // Rows come ordered by attachment id within the message, so attachments are processed in
          // that order.
          def= new CursorDef[] {
              new CursorDef("P00072", "SELECT [MailMensajeId], [EmpresaId], [MailMensajeBodyAttachmentFileN], [MailMensajeBodyAttachmentFileT], [MailMensajeBodyAttachmentFile] FROM [MailMensajeAdjuntos] WITH (NOLOCK) WHERE [EmpresaId] = @AV8empresaID and [MailMensajeId] = @AV9MailMensajeId ORDER BY [EmpresaId], [MailMensajeId], [MailMensajeBodyAttachmentId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this, prmP00072,100, 0,false,false )
             ,new CursorDef("P00073", "UPDATE [FEFactura] SET [FEFacturaAnuladaDGI]=@FEFacturaAnuladaDGI  WHERE [EmpresaId] = @AV8empresaID and [FEIDDocTipoCFE] = @FEIDDocTipoCFE and [FEIDDocSerie] = @FEIDDocSerie and [FEIDDocNro] = @FEIDDocNro", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK,prmP00073)
             };
         }
      }

      public void getResults( int cursor ,
                              IFieldGetter rslt ,
                              Object[] buf )
      {
         switch ( cursor )
         {
               // Columns 1 to 5 follow the SELECT list into buffers 0 to 4; a NULL id reads as 0
               // and NULL text as an empty string.
               case 0 :
                  ((long[]) buf[0])[0] = rslt.getLong(1) ;
                  ((long[]) buf[1])[0] = rslt.getLong(2) ;
                  ((string[]) buf[2])[0] = rslt.getVarchar(3) ;
                  ((string[]) buf[3])[0] = rslt.getVarchar(4) ;
                  ((string[]) buf[4])[0] = rslt.getVarchar(5) ;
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
                  // Each cast unboxes the value passed to execute, so its boxed type must be
                  // exactly long or short as written, or the cast throws.
                  stmt.SetParameter(1, (long)parms[0]);
                  stmt.SetParameter(2, (long)parms[1]);
                  break;
               case 1 :
                  stmt.SetParameter(1, (short)parms[0]);
                  stmt.SetParameter(2, (long)parms[1]);
                  stmt.SetParameter(3, (short)parms[2]);
                  stmt.SetParameter(4, (string)parms[3]);
                  stmt.SetParameter(5, (long)parms[4]);
                  break;
         }
      }
   }

}
