/*
 * Applies an invoice acknowledgement that arrived as a mail attachment. For each attachment row of
 * the given company and message, prccrearadjuntospunto writes the message's attachments to the
 * MAILCARPETAENVIOADJUNTOS folder, and prccargararchivo reads this one back to be parsed into
 * SdtACKCFE. The issuer RUC, as a number, then selects a company. The matching internal envelope
 * is flagged, and each detail's Estado goes into the matching FEFactura row. cleanup then commits
 * the Default data store at the end of every run that does not throw.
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
   /// Applies an acknowledgement of invoices: marks the acknowledged envelope and sets each listed
   /// invoice of it to the state that the acknowledgement gives.
   /// </summary>
   public class procesarackcfeee : GXProcedure
   {
      public procesarackcfeee( IGxContext context )
      {
         this.context = context;
         IsMain = false;
         // Kept so that each update can mark SobreEE or FEFactura as changed in the smart cache.
         dsDefault = context.GetDataStore("Default");
      }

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
         /* Using cursor P00062 */
         pr_default.execute(0, new Object[] {AV8empresaID, AV9MailMensajeId});
         // Each attachment row is handled in turn, and each pass overwrites error, message, parsed
         // document and RUC. What the later stage sees therefore comes from the last row handled.
         while ( (pr_default.getStatus(0) != 101) )
         {
            A282MailMensajeId = P00062_A282MailMensajeId[0];
            A1EmpresaId = P00062_A1EmpresaId[0];
            A293MailMensajeBodyAttachmentFileN = P00062_A293MailMensajeBodyAttachmentFileN[0];
            A294MailMensajeBodyAttachmentFileT = P00062_A294MailMensajeBodyAttachmentFileT[0];
            A292MailMensajeBodyAttachmentFile = P00062_A292MailMensajeBodyAttachmentFile[0];
            // RTrim first, so an attachment whose text is only trailing blanks counts as empty and
            // sets the error.
            if ( ! String.IsNullOrEmpty(StringUtil.RTrim( A292MailMensajeBodyAttachmentFile)) )
            {
               new prcgetparm(context ).execute(  "MAILCARPETAENVIOADJUNTOS", out  AV12MailCarpetaEnviosAdjunto) ;
               // This writes every attachment of the message, not only the current one, so the
               // file read next is on disk once the write succeeds.
               new prccrearadjuntospunto(context ).execute( ref  A1EmpresaId, ref  A282MailMensajeId) ;
               // This path must match the one prccrearadjuntospunto writes for this row (folder,
               // trimmed name, a dot, trimmed type), or prccargararchivo reports the file as
               // missing.
               AV13Adjunto = AV12MailCarpetaEnviosAdjunto + StringUtil.Trim( A293MailMensajeBodyAttachmentFileN) + "." + StringUtil.Trim( A294MailMensajeBodyAttachmentFileT);
               // prccargararchivo writes straight into AV11error and AV10errorMsg, so a missing
               // file skips parsing for this row.
               new prccargararchivo(context ).execute(  AV13Adjunto, out  AV14XML, out  AV10errorMsg, out  AV11error) ;
               if ( ! AV11error )
               {
                  AV15ACKCFE.FromXml(AV14XML, "");
                  // Val reads the RUC text with "." as the decimal separator, and the cast drops
                  // any fraction; "123456789012" gives 123456789012.
                  AV16SobreEERUTEmisor = (long)(NumberUtil.Val( AV15ACKCFE.gxTpr_Caratula.gxTpr_Rucemisor, "."));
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
         // Runs only when the last row handled left no error. With no attachment rows the flag
         // stays false, and this stage runs on the empty document that initialize created.
         if ( ! AV11error )
         {
            // The company is the issuer's, as procesaracksobreee finds it; 0 when none matches.
            AV17LecturaEmpresaID = AV8empresaID;
            AV19EmpresaEncontrada = 0;
            /* Using cursor P00063 */
            pr_default.execute(1, new Object[] {AV16SobreEERUTEmisor});
            // Several companies sharing the RUC leave the last one in ascending order, so the
            // highest EmpresaId wins.
            while ( (pr_default.getStatus(1) != 101) )
            {
               AV19EmpresaEncontrada = 1;
               AV17LecturaEmpresaID = P00063_A1EmpresaId[0];
               pr_default.readNext(1);
            }
            pr_default.close(1);
            // Without this reset, a miss would leave the caller's company ID in AV17, since it was
            // preset to AV8empresaID.
            if ( AV19EmpresaEncontrada == 0 )
            {
               AV17LecturaEmpresaID = 0;
            }
            // The envelope is sought by company and by the Caratula's IDEmisor as SobreEEId, only
            // among rows with SobreEEExterno = 0. UPDLOCK holds that row until the commit in
            // cleanup.
            AV20SobreEncontrado = 0;
            /* Using cursor P00064 */
            pr_default.execute(2, new Object[] {AV17LecturaEmpresaID, AV15ACKCFE.gxTpr_Caratula.gxTpr_Idemisor});
            while ( (pr_default.getStatus(2) != 101) )
            {
               A1EmpresaId = P00064_A1EmpresaId[0];
               A236SobreEEId = P00064_A236SobreEEId[0];
               AV20SobreEncontrado = 1;
               // The value 1 is written to SobreEEACKCFERecGen of the found envelope through
               // update cursor P00065.
               A243SobreEEACKCFERecGen = 1;
               /* Using cursor P00065 */
               pr_default.execute(3, new Object[] {A243SobreEEACKCFERecGen, A1EmpresaId, A236SobreEEId});
               pr_default.close(3);
               dsDefault.SmartCacheProvider.SetUpdated("SobreEE") ;
               AV18SobreEEId = A236SobreEEId;
               // Stops at the first match; the WHERE already fixes both company and envelope ID.
               break;
            }
            pr_default.close(2);
            if ( AV20SobreEncontrado == 0 )
            {
               // A company with no matching internal envelope ends here with an error, and no
               // invoice is touched.
               AV10errorMsg = "No se encontro el sobre";
               AV11error = true;
            }
            else
            {
               // GeneXus collections are 1-based, so the index runs from 1 to Count. An empty
               // detail list updates nothing and still ends without error.
               AV21DetalleIndice = 1;
               while ( AV21DetalleIndice <= AV15ACKCFE.gxTpr_Ackcfe_det.Count )
               {
                  AV22ACKCFE_Det = AV15ACKCFE.gxTpr_Ackcfe_det.Item(AV21DetalleIndice);
                  /* Using cursor P00066 */
                  pr_default.execute(4, new Object[] {AV22ACKCFE_Det.gxTpr_Estado, AV17LecturaEmpresaID, AV18SobreEEId, AV22ACKCFE_Det.gxTpr_Tipocfe, AV22ACKCFE_Det.gxTpr_Serie, AV22ACKCFE_Det.gxTpr_Nrocfe});
                  // Each detail sets FEEstadoEntreEmpresas on the invoice of the found company and
                  // envelope with the same type, series and number. A detail matching no invoice
                  // changes no row and raises no error.
                  pr_default.close(4);
                  dsDefault.SmartCacheProvider.SetUpdated("FEFactura") ;
                  AV21DetalleIndice = AV21DetalleIndice+1;
               }
            }
         }
         cleanup();
      }

      public void cleanup( )
      {
         // On the error paths no update cursor has run, so the commit then writes nothing of this
         // procedure's own.
         context.CommitDataStores("procesarACKCFEEE");
         exitApplication();
      }

      public override void initialize( )
      {
         P00062_A282MailMensajeId = new long[1] ;
         P00062_A1EmpresaId = new long[1] ;
         P00062_A293MailMensajeBodyAttachmentFileN = new string[] {""} ;
         P00062_A294MailMensajeBodyAttachmentFileT = new string[] {""} ;
         P00062_A292MailMensajeBodyAttachmentFile = new string[] {""} ;
         P00063_A1EmpresaId = new long[1] ;
         P00064_A1EmpresaId = new long[1] ;
         P00064_A236SobreEEId = new long[1] ;
         AV12MailCarpetaEnviosAdjunto = "";
         AV13Adjunto = "";
         AV14XML = "";
         // initialize runs on every execute, so each call parses into a new document.
         AV15ACKCFE = new SdtACKCFE(context);
         // The arrays are grouped per cursor in the order getResults fills buf: five for cursor 0,
         // one for 1 and two for 2. The two update cursors return nothing and get empty groups.
         pr_default = new DataStoreProvider(context, new procesarackcfeee__default(),
            new Object[][] {
                new Object[] {
               P00062_A282MailMensajeId, P00062_A1EmpresaId, P00062_A293MailMensajeBodyAttachmentFileN, P00062_A294MailMensajeBodyAttachmentFileT, P00062_A292MailMensajeBodyAttachmentFile
               }
               , new Object[] {
               P00063_A1EmpresaId
               }
               , new Object[] {
               P00064_A1EmpresaId, P00064_A236SobreEEId
               }
               , new Object[] {
               }
               , new Object[] {
               }
            }
         );
      }

      private short AV19EmpresaEncontrada ;
      private short AV20SobreEncontrado ;
      private short A243SobreEEACKCFERecGen ;
      private int AV21DetalleIndice ;
      private long AV8empresaID ;
      private long AV9MailMensajeId ;
      private long A282MailMensajeId ;
      private long A1EmpresaId ;
      private long AV16SobreEERUTEmisor ;
      private long AV17LecturaEmpresaID ;
      private long A236SobreEEId ;
      private long AV18SobreEEId ;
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
      private long[] P00062_A282MailMensajeId ;
      private long[] P00062_A1EmpresaId ;
      private string[] P00062_A293MailMensajeBodyAttachmentFileN ;
      private string[] P00062_A294MailMensajeBodyAttachmentFileT ;
      private string[] P00062_A292MailMensajeBodyAttachmentFile ;
      private long[] P00063_A1EmpresaId ;
      private long[] P00064_A1EmpresaId ;
      private long[] P00064_A236SobreEEId ;
      private SdtACKCFE AV15ACKCFE ;
      private SdtACKCFE_ACKCFE_Det AV22ACKCFE_Det ;
   }

   public class procesarackcfeee__default : DataStoreHelperBase, IDataStoreHelper
   {
      public ICursor[] getCursors( )
      {
         cursorDefinitions();
         // Positions 0 to 2 are read cursors and 3 and 4 are updates. pr_default.execute(n)
         // selects by these positions, matching the case numbers in getResults and setParameters.
         return new Cursor[] {
          new ForEachCursor(def[0])
         ,new ForEachCursor(def[1])
         ,new ForEachCursor(def[2])
         ,new UpdateCursor(def[3])
         ,new UpdateCursor(def[4])
         };
      }

      private static CursorDef[] def;
      private void cursorDefinitions( )
      {
         if ( def == null )
         {
          Object[] prmP00062 ;
          prmP00062 = new Object[] {
          new Object[] {"@AV8empresaID",SqlDbType.Decimal,18,0} ,
          new Object[] {"@AV9MailMensajeId",SqlDbType.Decimal,12,0}
          };
          Object[] prmP00063 ;
          prmP00063 = new Object[] {
          new Object[] {"@AV16SobreEERUTEmisor",SqlDbType.Decimal,12,0}
          };
          Object[] prmP00064 ;
          prmP00064 = new Object[] {
          new Object[] {"@AV17LecturaEmpresaID",SqlDbType.Decimal,18,0} ,
          new Object[] {"@AV15ACKCF_1Caratula_1Idemisor",SqlDbType.Decimal,10,0}
          };
          Object[] prmP00065 ;
          prmP00065 = new Object[] {
          new Object[] {"@SobreEEACKCFERecGen",SqlDbType.SmallInt,1,0} ,
          new Object[] {"@EmpresaId",SqlDbType.Decimal,18,0} ,
          new Object[] {"@SobreEEId",SqlDbType.Decimal,10,0}
          };
          Object[] prmP00066 ;
          // The declarations fix the widths: state and series are two-character Char, type is
          // SmallInt, and number is a seven-digit decimal.
          prmP00066 = new Object[] {
          new Object[] {"@FEEstadoEntreEmpresas",SqlDbType.Char,2,0} ,
          new Object[] {"@AV17LecturaEmpresaID",SqlDbType.Decimal,18,0} ,
          new Object[] {"@AV18SobreEEId",SqlDbType.Decimal,10,0} ,
          new Object[] {"@FEIDDocTipoCFE",SqlDbType.SmallInt,3,0} ,
          new Object[] {"@FEIDDocSerie",SqlDbType.Char,2,0} ,
          new Object[] {"@FEIDDocNro",SqlDbType.Decimal,7,0}
          };
          // Built once into the static field and shared by all instances. The reads use NOLOCK,
          // while P00064 takes UPDLOCK on the envelope row that is updated next.
          def= new CursorDef[] {
              new CursorDef("P00062", "SELECT [MailMensajeId], [EmpresaId], [MailMensajeBodyAttachmentFileN], [MailMensajeBodyAttachmentFileT], [MailMensajeBodyAttachmentFile] FROM [MailMensajeAdjuntos] WITH (NOLOCK) WHERE [EmpresaId] = @AV8empresaID and [MailMensajeId] = @AV9MailMensajeId ORDER BY [EmpresaId], [MailMensajeId], [MailMensajeBodyAttachmentId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this, prmP00062,100, 0,false,false )
             ,new CursorDef("P00063", "SELECT [EmpresaId] FROM [Empresa] WITH (NOLOCK) WHERE [EmpresaRUC] = @AV16SobreEERUTEmisor ORDER BY [EmpresaId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this, prmP00063,100, 0,false,false )
             ,new CursorDef("P00064", "SELECT [EmpresaId], [SobreEEId] FROM [SobreEE] WITH (UPDLOCK) WHERE [EmpresaId] = @AV17LecturaEmpresaID and [SobreEEId] = @AV15ACKCF_1Caratula_1Idemisor and [SobreEEExterno] = 0 ORDER BY [EmpresaId], [SobreEEId] ",true, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this, prmP00064,1, 0,true,true )
             ,new CursorDef("P00065", "UPDATE [SobreEE] SET [SobreEEACKCFERecGen]=@SobreEEACKCFERecGen  WHERE [EmpresaId] = @EmpresaId AND [SobreEEId] = @SobreEEId", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK,prmP00065)
             ,new CursorDef("P00066", "UPDATE [FEFactura] SET [FEEstadoEntreEmpresas]=@FEEstadoEntreEmpresas  WHERE [EmpresaId] = @AV17LecturaEmpresaID and [SobreEEId] = @AV18SobreEEId and [FEIDDocTipoCFE] = @FEIDDocTipoCFE and [FEIDDocSerie] = @FEIDDocSerie and [FEIDDocNro] = @FEIDDocNro", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK,prmP00066)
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
                  ((long[]) buf[0])[0] = rslt.getLong(1) ;
                  ((long[]) buf[1])[0] = rslt.getLong(2) ;
                  ((string[]) buf[2])[0] = rslt.getVarchar(3) ;
                  ((string[]) buf[3])[0] = rslt.getVarchar(4) ;
                  ((string[]) buf[4])[0] = rslt.getVarchar(5) ;
                  break;
               case 1 :
                  ((long[]) buf[0])[0] = rslt.getLong(1) ;
                  break;
               case 2 :
                  ((long[]) buf[0])[0] = rslt.getLong(1) ;
                  ((long[]) buf[1])[0] = rslt.getLong(2) ;
                  break;
         }
      }

      public void setParameters( int cursor ,
                                 IFieldSetter stmt ,
                                 Object[] parms )
      {
         switch ( cursor )
         {
               // Both take two longs in call order: company then message for cursor 0, and company
               // then envelope ID for cursor 2.
               case 0 :
               case 2 :
                  stmt.SetParameter(1, (long)parms[0]);
                  stmt.SetParameter(2, (long)parms[1]);
                  break;
               case 1 :
                  stmt.SetParameter(1, (long)parms[0]);
                  break;
               case 3 :
                  // The flag is passed as a short to match its SmallInt declaration.
                  stmt.SetParameter(1, (short)parms[0]);
                  stmt.SetParameter(2, (long)parms[1]);
                  stmt.SetParameter(3, (long)parms[2]);
                  break;
               // The order follows the execute call: state, company, envelope, type, series,
               // number. The type is cast to short because gxTpr_Tipocfe is short.
               case 4 :
                  stmt.SetParameter(1, (string)parms[0]);
                  stmt.SetParameter(2, (long)parms[1]);
                  stmt.SetParameter(3, (long)parms[2]);
                  stmt.SetParameter(4, (short)parms[3]);
                  stmt.SetParameter(5, (string)parms[4]);
                  stmt.SetParameter(6, (long)parms[5]);
                  break;
         }
      }
   }

}
