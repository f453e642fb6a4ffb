/*
 * Exports the attachments of one mail message to files. execute copies the company and message IDs
 * in and reads the folder from parameter MAILCARPETAENVIOADJUNTOS through prcgetparm. It then
 * creates the folder and walks cursor P00022 over MailMensajeAdjuntos for that pair, writing each
 * row's text to a file. The nested helper class defines the query and fills the one-element arrays
 * that the loop reads. The IDs are ref parameters and come back unchanged.
 */
using System;
using System.Data;
using System.IO;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Data.NTier;
using GeneXus.Utils;
namespace GeneXus.Programs {
   /// <summary>
   /// Writes each attachment of the message, its text as it is, into the folder of parameter
   /// MAILCARPETAENVIOADJUNTOS as name + "." + type, creating the folder when needed.
   /// </summary>
   public class prccrearadjuntospunto : GXProcedure
   {
      public prccrearadjuntospunto( IGxContext context )
      {
         this.context = context;
         IsMain = false;
      }

      public void execute( ref long aP0_EmpresaId ,
                           ref long aP1_MailMensajeId )
      {
         this.A1EmpresaId = aP0_EmpresaId;
         this.A282MailMensajeId = aP1_MailMensajeId;
         initialize();
         executePrivate();
         aP0_EmpresaId=this.A1EmpresaId;
         aP1_MailMensajeId=this.A282MailMensajeId;
      }

      void executePrivate( )
      {
         new prcgetparm(context ).execute(  "MAILCARPETAENVIOADJUNTOS", out  AV8MailCarpetaEnviosAdjunto) ;
         // The folder value is trimmed before use. CreateDirectory does nothing when the folder
         // already exists, and throws when the trimmed value is empty.
         Directory.CreateDirectory(StringUtil.Trim( AV8MailCarpetaEnviosAdjunto));
         /* Using cursor P00022 */
         pr_default.execute(0, new Object[] {A1EmpresaId, A282MailMensajeId});
         // Each pass copies the current row out of the one-element buffers that getResults fills.
         // readNext then moves on, and the loop ends when the cursor status becomes 101.
         while ( (pr_default.getStatus(0) != 101) )
         {
            A293MailMensajeBodyAttachmentFileN = P00022_A293MailMensajeBodyAttachmentFileN[0];
            A294MailMensajeBodyAttachmentFileT = P00022_A294MailMensajeBodyAttachmentFileT[0];
            A292MailMensajeBodyAttachmentFile = P00022_A292MailMensajeBodyAttachmentFile[0];
            // The path is the trimmed folder followed directly by trimmed name, a dot and trimmed
            // type, with no separator added. For example, folder "out/", name "sobre1" and type
            // "xml" give out/sobre1.xml, but folder "out" would give outsobre1.xml beside it.
            // WriteAllText replaces an existing file, so two rows with equal name and type leave
            // only the later one.
            File.WriteAllText(StringUtil.Trim( AV8MailCarpetaEnviosAdjunto) + StringUtil.Trim( A293MailMensajeBodyAttachmentFileN) + "." + StringUtil.Trim( A294MailMensajeBodyAttachmentFileT), A292MailMensajeBodyAttachmentFile);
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
         AV8MailCarpetaEnviosAdjunto = "";
         P00022_A293MailMensajeBodyAttachmentFileN = new string[] {""} ;
         P00022_A294MailMensajeBodyAttachmentFileT = new string[] {""} ;
         P00022_A292MailMensajeBodyAttachmentFile = new string[] {""} ;
         // These arrays are the very objects getResults writes into as buf[0], buf[1] and buf[2].
         // initialize runs on each execute, so every call starts with fresh ones.
         pr_default = new DataStoreProvider(context, new prccrearadjuntospunto__default(),
            new Object[][] {
                new Object[] {
               P00022_A293MailMensajeBodyAttachmentFileN, P00022_A294MailMensajeBodyAttachmentFileT, P00022_A292MailMensajeBodyAttachmentFile
               }
            }
         );
      }

      private long A1EmpresaId ;
      private long A282MailMensajeId ;
      private string AV8MailCarpetaEnviosAdjunto ;
      private string A293MailMensajeBodyAttachmentFileN ;
      private string A294MailMensajeBodyAttachmentFileT ;
      private string A292MailMensajeBodyAttachmentFile ;
      private IDataStoreProvider pr_default ;
      private string[] P00022_A293MailMensajeBodyAttachmentFileN ;
      private string[] P00022_A294MailMensajeBodyAttachmentFileT ;
      private string[] P00022_A292MailMensajeBodyAttachmentFile ;
   }

   public class prccrearadjuntospunto__default : DataStoreHelperBase, IDataStoreHelper
   {
      public ICursor[] getCursors( )
      {
         cursorDefinitions();
         return new Cursor[] {
          new ForEachCursor(def[0])
         };
      }

      /// <summary>
      /// Static, so the cursor definition is built on first use and shared by every helper
      /// instance.
      /// </summary>
      private static CursorDef[] def;
      private void cursorDefinitions( )
      {
         if ( def == null )
         {
          Object[] prmP00022 ;
          prmP00022 = new Object[] {
          new Object[] {"@EmpresaId",SqlDbType.Decimal,18,0} ,
          new Object[] {"@MailMensajeId",SqlDbType.Decimal,12,0}
          };
          // Rows come ordered by attachment ID within the company and message, which fixes the
          // order of the writes. NOLOCK lets the read go ahead without waiting on other
          // transactions' locks.
          def= new CursorDef[] {
              new CursorDef("P00022", "SELECT [MailMensajeBodyAttachmentFileN], [MailMensajeBodyAttachmentFileT], [MailMensajeBodyAttachmentFile] FROM [MailMensajeAdjuntos] WITH (NOLOCK) WHERE [EmpresaId] = @EmpresaId and [MailMensajeId] = @MailMensajeId ORDER BY [EmpresaId], [MailMensajeId], [MailMensajeBodyAttachmentId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this, prmP00022,100, 0,false,false )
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
                  ((string[]) buf[1])[0] = rslt.getVarchar(2) ;
                  ((string[]) buf[2])[0] = rslt.getVarchar(3) ;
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
                  // Values arrive in the order of the array passed to execute: company ID first,
                  // then message ID.
                  stmt.SetParameter(1, (long)parms[0]);
                  stmt.SetParameter(2, (long)parms[1]);
                  break;
         }
      }
   }

}
