/*
 * Reads the attachment rows of one mail message of a company, loads each non-empty attachment from
 * the send-attachments folder and parses it as an EnvioCFE_entreEmpresas envelope. If the error
 * flag is still false afterwards, it inserts one SobreEE row for the company from the Caratula of
 * the parsed envelope and the file name kept during the loop. The new row's id is the company's
 * highest SobreEEId plus one, read under an update lock just before the insert. Error message and
 * flag are shared between the loop's callees and the insert phase, and cleanup commits every data
 * store of the context at the end.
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
   /// Stores an envelope received from another company: reads the Caratula of the message's
   /// attachment and inserts it as an envelope of the company, under the attachment's file name.
   /// </summary>
   public class procesarsobreee : GXProcedure
   {
      /// <summary>
      /// Only keeps the context and its "Default" data store; cursors and buffers are made in
      /// initialize.
      /// </summary>
      public procesarsobreee( IGxContext context )
      {
         this.context = context;
         IsMain = false;
         dsDefault = context.GetDataStore("Default");
      }

      /// <summary>
      /// initialize must run first because it creates pr_default and the result buffers; the
      /// outputs are copied back after executePrivate has committed.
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
         /* Using cursor P00042 */
         pr_default.execute(0, new Object[] {AV8empresaID, AV9MailMensajeId});
         // Status 101 means past the last row; the buffers already hold the first row after
         // execute, and each readNext loads the next one.
         while ( (pr_default.getStatus(0) != 101) )
         {
            A282MailMensajeId = P00042_A282MailMensajeId[0];
            A1EmpresaId = P00042_A1EmpresaId[0];
            A293MailMensajeBodyAttachmentFileN = P00042_A293MailMensajeBodyAttachmentFileN[0];
            A294MailMensajeBodyAttachmentFileT = P00042_A294MailMensajeBodyAttachmentFileT[0];
            A292MailMensajeBodyAttachmentFile = P00042_A292MailMensajeBodyAttachmentFile[0];
            // Content made only of trailing spaces counts as empty after RTrim and takes the error
            // branch.
            if ( ! String.IsNullOrEmpty(StringUtil.RTrim( A292MailMensajeBodyAttachmentFile)) )
            {
               new prcgetparm(context ).execute(  "MAILCARPETAENVIOADJUNTOS", out  AV12MailCarpetaEnviosAdjunto) ;
               new prccrearadjuntospunto(context ).execute( ref  A1EmpresaId, ref  A282MailMensajeId) ;
               // The path trims name and type and joins them to the folder parameter as is, so
               // folder "C:\adj\", name "sobre1" and type "xml" give "C:\adj\sobre1.xml"; the
               // stored file name below is built without trimming.
               AV13Adjunto = AV12MailCarpetaEnviosAdjunto + StringUtil.Trim( A293MailMensajeBodyAttachmentFileN) + "." + StringUtil.Trim( A294MailMensajeBodyAttachmentFileT);
               new prccargararchivo(context ).execute(  AV13Adjunto, out  AV14XML, out  AV10errorMsg, out  AV11error) ;
               // prccargararchivo reports failure through the shared message and flag, so the
               // envelope is parsed only when it returned no error.
               if ( ! AV11error )
               {
                  AV15EnvioCFE.FromXml(AV14XML, "");
                  // Stored under the name that prcprocesarcorreosadjuntos looks it up by.
                  AV16NomArch = A293MailMensajeBodyAttachmentFileN + "." + A294MailMensajeBodyAttachmentFileT;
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
         // Only one row is inserted whatever the number of attachments, built from the envelope
         // and file name held in the fields when the loop ended.
         if ( ! AV11error )
         {
            // Starting at 0 makes the first envelope of a company get id 1.
            AV17SobreEEId = 0;
            /* Using cursor P00043 */
            pr_default.execute(1, new Object[] {AV8empresaID});
            // P00043 returns at most one row, the company's highest SobreEEId, since it sorts
            // descending with TOP 1; the break takes that row, so existing ids 3 and 7 give 7
            // here.
            while ( (pr_default.getStatus(1) != 101) )
            {
               AV17SobreEEId = P00043_A236SobreEEId[0];
               break;
            }
            pr_default.close(1);
            A1EmpresaId = AV8empresaID;
            // Continuing that example, the new row gets id 8.
            A236SobreEEId = AV17SobreEEId+1;
            A237SobreEEFecha = AV15EnvioCFE.gxTpr_Caratula.gxTpr_Fecha;
            // The RUT texts of the Caratula become numbers through NumberUtil.Val, and the long
            // cast drops any fraction.
            A304SobreEERUTEmisor = (long)(NumberUtil.Val( AV15EnvioCFE.gxTpr_Caratula.gxTpr_Rucemisor, "."));
            A303SobreEERUTReceptor = (long)(NumberUtil.Val( AV15EnvioCFE.gxTpr_Caratula.gxTpr_Rutreceptor, "."));
            A308SobreeEENomArch = AV16NomArch;
            A360SobreEEExterno = 1;
            /* Using cursor P00044 */
            pr_default.execute(2, new Object[] {A1EmpresaId, A236SobreEEId, A237SobreEEFecha, A304SobreEERUTEmisor, A303SobreEERUTReceptor, A308SobreeEENomArch, A360SobreEEExterno});
            // Closing frees the insert command; the SobreEE cache entry is then marked changed.
            pr_default.close(2);
            dsDefault.SmartCacheProvider.SetUpdated("SobreEE") ;
         }
         cleanup();
      }

      public void cleanup( )
      {
         // Commits all data stores of the context, making the insert durable and ending the
         // transaction that held the id lock.
         context.CommitDataStores("procesarSobreEE");
         exitApplication();
      }

      public override void initialize( )
      {
         // Each buffer holds one value in element 0, and the order here must match the buf indexes
         // used by getResults for each cursor.
         P00042_A282MailMensajeId = new long[1] ;
         P00042_A1EmpresaId = new long[1] ;
         P00042_A293MailMensajeBodyAttachmentFileN = new string[] {""} ;
         P00042_A294MailMensajeBodyAttachmentFileT = new string[] {""} ;
         P00042_A292MailMensajeBodyAttachmentFile = new string[] {""} ;
         P00043_A236SobreEEId = new long[1] ;
         AV12MailCarpetaEnviosAdjunto = "";
         AV13Adjunto = "";
         AV14XML = "";
         AV15EnvioCFE = new SdtEnvioCFE_entreEmpresas(context);
         AV16NomArch = "";
         // The three lists match cursors 0, 1 and 2; the last is empty because the INSERT returns
         // no columns.
         pr_default = new DataStoreProvider(context, new procesarsobreee__default(),
            new Object[][] {
                new Object[] {
               P00042_A282MailMensajeId, P00042_A1EmpresaId, P00042_A293MailMensajeBodyAttachmentFileN, P00042_A294MailMensajeBodyAttachmentFileT, P00042_A292MailMensajeBodyAttachmentFile
               }
               , new Object[] {
               P00043_A236SobreEEId
               }
               , new Object[] {
               }
            }
         );
      }

      private short A360SobreEEExterno ;
      private long AV8empresaID ;
      private long AV9MailMensajeId ;
      private long A282MailMensajeId ;
      private long A1EmpresaId ;
      private long AV17SobreEEId ;
      private long A236SobreEEId ;
      private long A304SobreEERUTEmisor ;
      private long A303SobreEERUTReceptor ;
      private DateTime A237SobreEEFecha ;
      private bool AV11error ;
      private string AV10errorMsg ;
      private string A293MailMensajeBodyAttachmentFileN ;
      private string A294MailMensajeBodyAttachmentFileT ;
      private string A292MailMensajeBodyAttachmentFile ;
      private string AV12MailCarpetaEnviosAdjunto ;
      private string AV13Adjunto ;
      private string AV14XML ;
      private string AV16NomArch ;
      private string A308SobreeEENomArch ;
      private IGxDataStore dsDefault ;
      private IDataStoreProvider pr_default ;
      private long[] P00042_A282MailMensajeId ;
      private long[] P00042_A1EmpresaId ;
      private string[] P00042_A293MailMensajeBodyAttachmentFileN ;
      private string[] P00042_A294MailMensajeBodyAttachmentFileT ;
      private string[] P00042_A292MailMensajeBodyAttachmentFile ;
      private long[] P00043_A236SobreEEId ;
      private SdtEnvioCFE_entreEmpresas AV15EnvioCFE ;
   }

   public class procesarsobreee__default : DataStoreHelperBase, IDataStoreHelper
   {
      /// <summary>
      /// This array order fixes the cursor numbers 0, 1 and 2 used by execute, getResults and
      /// setParameters.
      /// </summary>
      public ICursor[] getCursors( )
      {
         cursorDefinitions();
         return new Cursor[] {
          new ForEachCursor(def[0])
         ,new ForEachCursor(def[1])
         ,new UpdateCursor(def[2])
         };
      }

      private static CursorDef[] def;
      private void cursorDefinitions( )
      {
         // def is static and built only on the first call, so all instances share the definitions.
         if ( def == null )
         {
          Object[] prmP00042 ;
          prmP00042 = new Object[] {
          new Object[] {"@AV8empresaID",SqlDbType.Decimal,18,0} ,
          new Object[] {"@AV9MailMensajeId",SqlDbType.Decimal,12,0}
          };
          Object[] prmP00043 ;
          prmP00043 = new Object[] {
          new Object[] {"@AV8empresaID",SqlDbType.Decimal,18,0}
          };
          Object[] prmP00044 ;
          // Names are listed in binding order: setParameters position i binds to the i-th entry.
          prmP00044 = new Object[] {
          new Object[] {"@EmpresaId",SqlDbType.Decimal,18,0} ,
          new Object[] {"@SobreEEId",SqlDbType.Decimal,10,0} ,
          new Object[] {"@SobreEEFecha",SqlDbType.DateTime,8,0} ,
          new Object[] {"@SobreEERUTEmisor",SqlDbType.Decimal,12,0} ,
          new Object[] {"@SobreEERUTReceptor",SqlDbType.Decimal,12,0} ,
          new Object[] {"@SobreeEENomArch",SqlDbType.VarChar,200,0} ,
          new Object[] {"@SobreEEExterno",SqlDbType.SmallInt,1,0}
          };
          // UPDLOCK makes a second run that reads the highest id wait until this one commits, so
          // both cannot take the same next id; on the SQLite data store the hint is removed, TOP 1
          // becomes LIMIT 1, and the IMMEDIATE transaction gives the same wait.
          def= new CursorDef[] {
              new CursorDef("P00042", "SELECT [MailMensajeId], [EmpresaId], [MailMensajeBodyAttachmentFileN], [MailMensajeBodyAttachmentFileT], [MailMensajeBodyAttachmentFile] FROM [MailMensajeAdjuntos] WITH (NOLOCK) WHERE [EmpresaId] = @AV8empresaID and [MailMensajeId] = @AV9MailMensajeId ORDER BY [EmpresaId], [MailMensajeId], [MailMensajeBodyAttachmentId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this, prmP00042,100, 0,false,false )
             ,new CursorDef("P00043", "SELECT TOP 1 [SobreEEId] FROM [SobreEE] WITH (UPDLOCK) WHERE [EmpresaId] = @AV8empresaID ORDER BY [EmpresaId] DESC, [SobreEEId] DESC ",true, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this, prmP00043,1, 0,true,true )
             ,new CursorDef("P00044", "INSERT INTO [SobreEE]([EmpresaId], [SobreEEId], [SobreEEFecha], [SobreEERUTEmisor], [SobreEERUTReceptor], [SobreeEENomArch], [SobreEEExterno]) VALUES(@EmpresaId, @SobreEEId, @SobreEEFecha, @SobreEERUTEmisor, @SobreEERUTReceptor, @SobreeEENomArch, @SobreEEExterno)", GxErrorMask.GX_NOMASK,prmP00044)
             };
         }
      }

      public void getResults( int cursor ,
                              IFieldGetter rslt ,
                              Object[] buf )
      {
         switch ( cursor )
         {
               // Columns follow the SELECT list into buffers in order; NULL ids read as 0 and NULL
               // text as an empty string.
               case 0 :
                  ((long[]) buf[0])[0] = rslt.getLong(1) ;
                  ((long[]) buf[1])[0] = rslt.getLong(2) ;
                  ((string[]) buf[2])[0] = rslt.getVarchar(3) ;
                  ((string[]) buf[3])[0] = rslt.getVarchar(4) ;
                  ((string[]) buf[4])[0] = rslt.getVarchar(5) ;
                  break;
               // Only the single SobreEEId column is read for the highest-id query.
               case 1 :
                  ((long[]) buf[0])[0] = rslt.getLong(1) ;
                  break;
         }
      }

      public void setParameters( int cursor ,
                                 IFieldSetter stmt ,
                                 Object[] parms )
      {
         switch ( cursor )
         {
               // Casts unbox the values passed to execute, so each boxed type must match the cast
               // exactly or it throws.
               case 0 :
                  stmt.SetParameter(1, (long)parms[0]);
                  stmt.SetParameter(2, (long)parms[1]);
                  break;
               case 1 :
                  stmt.SetParameter(1, (long)parms[0]);
                  break;
               case 2 :
                  stmt.SetParameter(1, (long)parms[0]);
                  stmt.SetParameter(2, (long)parms[1]);
                  // The SQLite data layer binds a DateTime as text "yyyy-MM-dd HH:mm:ss" because
                  // this parameter is declared DateTime, not Date.
                  stmt.SetParameter(3, (DateTime)parms[2]);
                  stmt.SetParameter(4, (long)parms[3]);
                  stmt.SetParameter(5, (long)parms[4]);
                  stmt.SetParameter(6, (string)parms[5]);
                  stmt.SetParameter(7, (short)parms[6]);
                  break;
         }
      }
   }

}
