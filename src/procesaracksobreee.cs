/*
 * Applies a received acknowledgement for an outgoing envelope. It reads the XML attachment of one
 * mail message from disk and checks it against a configured schema. It then finds the matching
 * envelope row for the sender company and stores the acknowledgement state, raw XML and a
 * generated file name on it. Next it replaces the envelope's rejection reasons and updates the
 * inter-company state of its linked invoices. Every query and update goes through the numbered
 * cursors of procesaracksobreee__default, and the procedure reports failure through an error flag
 * and message.
 */
using System;
using System.Data;
using GeneXus.Application;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.SQLServer;
using GeneXus.Procedure;
using GeneXus.Utils;
using GeneXus.Programs;
namespace GeneXus.Programs
{
	/// <summary>
	/// Procedure object whose fields carry every value between the steps of executePrivate. The
	/// P003S* arrays are the row buffers the cursors fill, the A* fields hold the current row's
	/// columns, and the n* flags mark columns that are NULL.
	/// </summary>
	public class procesaracksobreee : GXProcedure
	{
		/// <summary>
		/// Standalone entry: builds its own context and loads the data stores. IsMain = true makes
		/// cleanup close the connections when the run ends.
		/// </summary>
		public procesaracksobreee( )
		{
			context = new GxContext( ) ;
			DataStoreUtil.LoadDataStores( context);
			dsCouldAPP = context.GetDataStore("CouldAPP");
			dsDefault = context.GetDataStore("Default");
			IsMain = true ;
			context.SetDefaultTheme("Classic");
		}

		/// <summary>
		/// Nested entry: shares the caller's context, so the caller keeps ownership of connections
		/// and of the final commit scope.
		/// </summary>
		public procesaracksobreee( IGxContext context )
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
		/// Synchronous entry: stores the inputs and resets the outputs. initialize must run before
		/// executePrivate because it creates the cursor provider and the row buffers that
		/// executePrivate reads.
		/// </summary>
		public void execute( long aP0_empresaID ,
							 long aP1_MailMensajeId ,
							 out string aP2_errorMsg ,
							 out bool aP3_error )
		{
			this.AV10empresaID = aP0_empresaID;
			this.AV18MailMensajeId = aP1_MailMensajeId;
			this.AV19errorMsg = "" ;
			this.AV12error = false ;
			initialize();
			executePrivate();
			aP2_errorMsg=this.AV19errorMsg;
			aP3_error=this.AV12error;
		}

		/// <summary>
		/// Same as execute, but also returns the error flag, so a caller can test success in one
		/// expression while still receiving the message.
		/// </summary>
		public bool executeUdp( long aP0_empresaID ,
								long aP1_MailMensajeId ,
								out string aP2_errorMsg )
		{
			execute(aP0_empresaID, aP1_MailMensajeId, out aP2_errorMsg, out aP3_error);
			return AV12error ;
		}

		/// <summary>
		/// Runs the procedure on a thread-pool thread using a fresh instance that copies the submit
		/// configuration from this context. The method returns before that work finishes.
		/// </summary>
		public void executeSubmit( long aP0_empresaID ,
								   long aP1_MailMensajeId ,
								   out string aP2_errorMsg ,
								   out bool aP3_error )
		{
			procesaracksobreee objprocesaracksobreee;
			objprocesaracksobreee = new procesaracksobreee();
			objprocesaracksobreee.AV10empresaID = aP0_empresaID;
			objprocesaracksobreee.AV18MailMensajeId = aP1_MailMensajeId;
			objprocesaracksobreee.AV19errorMsg = "" ;
			objprocesaracksobreee.AV12error = false ;
			objprocesaracksobreee.context.SetSubmitInitialConfig(context);
			objprocesaracksobreee.initialize();
			System.Threading.ThreadPool.QueueUserWorkItem(executePrivateCatch,objprocesaracksobreee);
			aP2_errorMsg=this.AV19errorMsg;
			aP3_error=this.AV12error;
		}

		/// <summary>
		/// Thread-pool callback: writes any exception to the event log under "Design" and then
		/// rethrows it.
		/// </summary>
		private void executePrivateCatch( object stateInfo )
		{
			try
			{
				((procesaracksobreee)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("Design", e);
				throw e;
			}
		}

		/// <summary>
		/// Main flow: load and validate the acknowledgement XML, resolve the company, update the
		/// envelope, rewrite the rejection rows, and finally update the linked invoices. Each later
		/// stage is gated on AV12error.
		/// </summary>
		void executePrivate( )
		{
			AV19errorMsg = "";
			/* Using cursor P003S2 */
			pr_default.execute(0, new Object[] {AV10empresaID, AV18MailMensajeId});
			// Cursor 0 yields the attachment rows of the given company and message, one per pass,
			// ordered by attachment id. The flags and values set in this loop are overwritten on
			// each pass, so what follows sees the outcome of the last attachment.
			while ( (pr_default.getStatus(0) != 101) )
			{
				A282MailMensajeId = P003S2_A282MailMensajeId[0];
				A1EmpresaId = P003S2_A1EmpresaId[0];
				A293MailMensajeBodyAttachmentFileN = P003S2_A293MailMensajeBodyAttachmentFileN[0];
				A294MailMensajeBodyAttachmentFileT = P003S2_A294MailMensajeBodyAttachmentFileT[0];
				A291MailMensajeBodyAttachmentId = P003S2_A291MailMensajeBodyAttachmentId[0];
				A292MailMensajeBodyAttachmentFile = P003S2_A292MailMensajeBodyAttachmentFile[0];
				// Writes the stored attachment file value to the debug output under the program
				// name set in initialize.
				new prcdebugfile(context ).execute(  AV36Pgmname,  A292MailMensajeBodyAttachmentFile) ;
				// A blank attachment file value counts as an error. Because prccargararchivo
				// assigns the error flag through an out parameter, a later non-blank attachment
				// replaces this error with its own result.
				if ( ! String.IsNullOrEmpty(StringUtil.RTrim( A292MailMensajeBodyAttachmentFile)) )
				{
					new prcgetparm(context ).execute(  "MAILCARPETAENVIOADJUNTOS", out  AV31MailCarpetaEnviosAdjunto) ;
					// The company and message ids are passed by reference, so this call can change
					// the A1EmpresaId and A282MailMensajeId values used below.
					new prccrearadjuntospunto(context ).execute( ref  A1EmpresaId, ref  A282MailMensajeId) ;
					// Path is folder + name + "." + type. For example, folder "C:\in\", name
					// "ack1" and type "xml" give "C:\in\ack1.xml". The folder parameter is not
					// trimmed, so its exact stored value is used.
					AV30Adjunto = AV31MailCarpetaEnviosAdjunto + StringUtil.Trim( A293MailMensajeBodyAttachmentFileN) + "." + StringUtil.Trim( A294MailMensajeBodyAttachmentFileT);
					// Loads the file text into AV9XML and sets the error flag and message that
					// gate the schema check.
					new prccargararchivo(context ).execute(  AV30Adjunto, out  AV9XML, out  AV19errorMsg, out  AV12error) ;
					new prcgetparm(context ).execute(  "DIRECTORIOESQUEMAS", out  GXt_char1) ;
					AV23archivoDelEsquema = StringUtil.Trim( GXt_char1);
					new prcgetparm(context ).execute(  "NAMESPACECFE", out  GXt_char1) ;
					AV24nameSpace = StringUtil.Trim( GXt_char1);
					new prcgetparm(context ).execute(  "XSDACKSOBREEE", out  GXt_char1) ;
					// The schema path is the trimmed schema directory followed directly by the
					// trimmed schema file name, with no separator added here.
					AV23archivoDelEsquema = StringUtil.Trim( AV23archivoDelEsquema) + StringUtil.Trim( GXt_char1);
					if ( ! AV12error )
					{
						// Runs only when the file loaded. On failure it sets the same flag, which
						// also skips parsing.
						new verificarelesquema(context ).execute(  AV23archivoDelEsquema,  AV24nameSpace,  AV9XML, out  AV19errorMsg, out  AV12error) ;
					}
					if ( ! AV12error )
					{
						// Parses the validated XML into the acknowledgement object. Its header and
						// detail supply the envelope key, sender and receiver, state and rejection
						// reasons used in the later stages.
						AV8ACKSobre.FromXml(AV9XML, "");
						AV13NomSobreOriginal = StringUtil.Trim( AV8ACKSobre.gxTpr_Caratula.gxTpr_Nomarch);
						// Keeps everything after the first underscore of the header file name. For
						// "Sob_123_456", "_" is found at 4, so desde = 5, largo = 11 - 5 + 1 = 7,
						// and the result is "123_456", upper-cased. With no underscore the search
						// gives 0, desde = 1, and the whole name is kept.
						AV14desde = (short)(StringUtil.StringSearch( AV13NomSobreOriginal, "_", 1)+1);
						AV15largo = (short)(StringUtil.Len( AV13NomSobreOriginal)-AV14desde+1);
						AV13NomSobreOriginal = StringUtil.Upper( StringUtil.Substring( AV13NomSobreOriginal, AV14desde, AV15largo));
						// The sender and receiver identifiers arrive as text and are converted to
						// numbers for the lookups in cursors 1 and 2.
						AV27SobreEERUTEmisor = (long)(NumberUtil.Val( AV8ACKSobre.gxTpr_Caratula.gxTpr_Rucemisor, "."));
						AV28SobreEERUTReceptor = (long)(NumberUtil.Val( AV8ACKSobre.gxTpr_Caratula.gxTpr_Rucreceptor, "."));
					}
				}
				else
				{
					AV19errorMsg = "Mail Mensaje Body Attachment File Es Vacio";
					AV12error = true;
				}
				// Moves to the next attachment row. The loop stops when the cursor status becomes
				// 101.
				pr_default.readNext(0);
			}
			pr_default.close(0);
			if ( ! AV12error )
			{
				// The caller's company id is used until the lookup below replaces it.
				AV32LecturaEmpresaID = AV10empresaID;
				AV37EmpresaEncontrada = 0;
				/* Using cursor P003S3 */
				pr_default.execute(1, new Object[] {AV27SobreEERUTEmisor});
				// Looks for a company whose RUC equals the sender number. Rows come in EmpresaId
				// order and each one overwrites the id, so the largest matching EmpresaId wins.
				while ( (pr_default.getStatus(1) != 101) )
				{
					A169EmpresaRUC = P003S3_A169EmpresaRUC[0];
					A1EmpresaId = P003S3_A1EmpresaId[0];
					AV37EmpresaEncontrada = 1;
					AV32LecturaEmpresaID = A1EmpresaId;
					pr_default.readNext(1);
				}
				pr_default.close(1);
				// When no company matches, the envelope search runs with company id 0, not with
				// the caller's id.
				if ( AV37EmpresaEncontrada == 0 )
				{
					AV32LecturaEmpresaID = 0;
				}
				AV38SobreEncontrado = 0;
				/* Using cursor P003S4 */
				pr_default.execute(2, new Object[] {AV32LecturaEmpresaID, AV8ACKSobre.gxTpr_Caratula.gxTpr_Idemisor, AV27SobreEERUTEmisor, AV28SobreEERUTReceptor});
				while ( (pr_default.getStatus(2) != 101) )
				{
					A360SobreEEExterno = P003S4_A360SobreEEExterno[0];
					A303SobreEERUTReceptor = P003S4_A303SobreEERUTReceptor[0];
					n303SobreEERUTReceptor = P003S4_n303SobreEERUTReceptor[0];
					A304SobreEERUTEmisor = P003S4_A304SobreEERUTEmisor[0];
					n304SobreEERUTEmisor = P003S4_n304SobreEERUTEmisor[0];
					A236SobreEEId = P003S4_A236SobreEEId[0];
					n236SobreEEId = P003S4_n236SobreEEId[0];
					A1EmpresaId = P003S4_A1EmpresaId[0];
					A241SobreEEEstado = P003S4_A241SobreEEEstado[0];
					n241SobreEEEstado = P003S4_n241SobreEEEstado[0];
					A243SobreEEACKCFERecGen = P003S4_A243SobreEEACKCFERecGen[0];
					n243SobreEEACKCFERecGen = P003S4_n243SobreEEACKCFERecGen[0];
					A242SobreEEACKSobreRecGen = P003S4_A242SobreEEACKSobreRecGen[0];
					n242SobreEEACKSobreRecGen = P003S4_n242SobreEEACKSobreRecGen[0];
					A244SobreEEACKSobre = P003S4_A244SobreEEACKSobre[0];
					n244SobreEEACKSobre = P003S4_n244SobreEEACKSobre[0];
					A237SobreEEFecha = P003S4_A237SobreEEFecha[0];
					n237SobreEEFecha = P003S4_n237SobreEEFecha[0];
					A308SobreeEENomArch = P003S4_A308SobreeEENomArch[0];
					n308SobreeEENomArch = P003S4_n308SobreeEENomArch[0];
					AV38SobreEncontrado = 1;
					// The envelope takes the acknowledgement's state. Only state "BS" also sets
					// the CFE-receipt flag; for any other state that column keeps the value read
					// from the row.
					A241SobreEEEstado = AV8ACKSobre.gxTpr_Detalle.gxTpr_Estado;
					n241SobreEEEstado = false;
					if ( StringUtil.StrCmp(A241SobreEEEstado, "BS") == 0 )
					{
						A243SobreEEACKCFERecGen = 1;
						n243SobreEEACKCFERecGen = false;
					}
					// The envelope-receipt flag is always set to 1 and the raw acknowledgement XML
					// is stored, even when the envelope already had them.
					A242SobreEEACKSobreRecGen = 1;
					n242SobreEEACKSobreRecGen = false;
					A244SobreEEACKSobre = AV9XML;
					n244SobreEEACKSobre = false;
					AV16SobreEEId = A236SobreEEId;
					// The stored envelope date is converted to a numeric date string for the file
					// name built below.
					new prcconvertirfechadateastringnum(context ).execute(  A237SobreEEFecha, out  AV29FechaStr) ;
					new numerica12string(context ).execute(  A304SobreEERUTEmisor, out  GXt_char1) ;
					// File name is "Sob_" + sender text + "_" + date + "_" + envelope id. Str pads
					// the id to 10 characters and Trim removes the padding, so id 42 gives
					// "..._42".
					A308SobreeEENomArch = "Sob_" + StringUtil.Trim( GXt_char1) + "_" + StringUtil.Trim( AV29FechaStr) + "_" + StringUtil.Trim( StringUtil.Str( A236SobreEEId, 10, 0));
					n308SobreeEENomArch = false;
					// Cursor 3 updates by company and envelope id. The n* flags make setParameters
					// send NULL where a flag is true.
					pr_default.execute(3, new Object[] {n241SobreEEEstado, A241SobreEEEstado, n243SobreEEACKCFERecGen, A243SobreEEACKCFERecGen, n242SobreEEACKSobreRecGen, A242SobreEEACKSobreRecGen, n244SobreEEACKSobre, A244SobreEEACKSobre, n308SobreeEENomArch, A308SobreeEENomArch, A1EmpresaId, n236SobreEEId, A236SobreEEId});
					pr_default.close(3);
					// Marks SobreEE as changed so the smart cache drops cached reads of that
					// table.
					dsDefault.SmartCacheProvider.SetUpdated("SobreEE") ;
					// Stops after the first match, so at most one envelope is updated per run.
					break;
				}
				pr_default.close(2);
				// No matching envelope is an error, and it skips the rejection and invoice stages.
				if ( AV38SobreEncontrado == 0 )
				{
					AV19errorMsg = "No se encontro el sobre";
					AV12error = true;
				}
				if ( ! AV12error )
				{
					// AV16SobreEEId stays 0 unless an envelope was found. This guard keeps the
					// delete and inserts from running against envelope id 0.
					if ( 0 != AV16SobreEEId )
					{
						// Removes every stored rejection reason of the envelope before inserting
						// the ones in the acknowledgement, so the table ends up holding exactly
						// the current set.
						pr_default.execute(4, new Object[] {AV32LecturaEmpresaID, AV16SobreEEId});
						pr_default.close(4);
						dsDefault.SmartCacheProvider.SetUpdated("SobreEERechazo") ;
						AV40MotivoIndice = 1;
						// The reasons collection is read with 1-based indexes, from 1 to Count. An
						// empty collection inserts nothing and leaves the envelope with no
						// rejection rows.
						while ( AV40MotivoIndice <= AV8ACKSobre.gxTpr_Detalle.gxTpr_Motivosrechazo.Count )
						{
							AV17ACKMotivosRechazoCF = AV8ACKSobre.gxTpr_Detalle.gxTpr_Motivosrechazo.Item(AV40MotivoIndice);
							A1EmpresaId = AV32LecturaEmpresaID;
							A236SobreEEId = AV16SobreEEId;
							n236SobreEEId = false;
							A207SobreEEMotivo = AV17ACKMotivosRechazoCF.gxTpr_Motivo;
							A208SobreEEGlosa = AV17ACKMotivosRechazoCF.gxTpr_Glosa;
							// Inserts one rejection row per reason, with the motive and gloss
							// taken from the acknowledgement.
							pr_default.execute(5, new Object[] {A1EmpresaId, n236SobreEEId, A236SobreEEId, A207SobreEEMotivo, A208SobreEEGlosa});
							pr_default.close(5);
							dsDefault.SmartCacheProvider.SetUpdated("SobreEERechazo") ;
							// Status 1 on the insert sets Gx_err to 1 and loads the no-update
							// message. Otherwise both are cleared, so only the last insert's
							// outcome remains.
							if ( (pr_default.getStatus(5) == 1) )
							{
								context.Gx_err = 1;
								Gx_emsg = context.GetMessage( "GXM_noupdate", "");
							}
							else
							{
								context.Gx_err = 0;
								Gx_emsg = "";
							}
							AV40MotivoIndice = AV40MotivoIndice+1;
						}
						/* Using cursor P003S8 */
						pr_default.execute(6, new Object[] {AV32LecturaEmpresaID, AV16SobreEEId});
						// Cursor 6 locks each non-external invoice linked to this envelope and
						// company. Cursor 7 writes each one back by its own key: company,
						// registration date and header id.
						while ( (pr_default.getStatus(6) != 101) )
						{
							A310FEFacturaEsExterna = P003S8_A310FEFacturaEsExterna[0];
							n310FEFacturaEsExterna = P003S8_n310FEFacturaEsExterna[0];
							A236SobreEEId = P003S8_A236SobreEEId[0];
							n236SobreEEId = P003S8_n236SobreEEId[0];
							A1EmpresaId = P003S8_A1EmpresaId[0];
							A232FEEstadoEntreEmpresas = P003S8_A232FEEstadoEntreEmpresas[0];
							n232FEEstadoEntreEmpresas = P003S8_n232FEEstadoEntreEmpresas[0];
							A2FEFechaAlta = P003S8_A2FEFechaAlta[0];
							A3FECabId = P003S8_A3FECabId[0];
							// Only states "BS" and "AS" are copied to the invoice. For any other
							// state the invoice's current value is written back unchanged.
							if ( StringUtil.StrCmp(AV8ACKSobre.gxTpr_Detalle.gxTpr_Estado, "BS") == 0 )
							{
								A232FEEstadoEntreEmpresas = "BS";
								n232FEEstadoEntreEmpresas = false;
							}
							if ( StringUtil.StrCmp(AV8ACKSobre.gxTpr_Detalle.gxTpr_Estado, "AS") == 0 )
							{
								A232FEEstadoEntreEmpresas = "AS";
								n232FEEstadoEntreEmpresas = false;
							}
							pr_default.execute(7, new Object[] {n232FEEstadoEntreEmpresas, A232FEEstadoEntreEmpresas, A1EmpresaId, A2FEFechaAlta, A3FECabId});
							pr_default.close(7);
							dsDefault.SmartCacheProvider.SetUpdated("FEFactura") ;
							pr_default.readNext(6);
						}
						pr_default.close(6);
					}
				}
			}
			// cleanup runs on every path that reaches the end of executePrivate, whether or not an
			// error was flagged.
			cleanup();
		}

		/// <summary>
		/// Commits all data stores under the program's name before closing. Connections close only
		/// when this instance created its own context.
		/// </summary>
		public void cleanup( )
		{
			context.CommitDataStores( "procesarACKSobreEE");
			CloseOpenCursors();
			if (IsMain)
			{
				context.CloseConnections();
			}
			exitApplication();
		}

		protected void CloseOpenCursors( )
		{
		}

		/// <summary>
		/// Creates the one-element row buffers and hands them to the cursor provider. The order of
		/// the buffers in each inner array must match the buf indexes used by getResults for that
		/// cursor. Update, delete and insert cursors get empty arrays.
		/// </summary>
		public override void initialize( )
		{
			P003S2_A282MailMensajeId = new long[1] ;
			P003S2_A1EmpresaId = new long[1] ;
			P003S2_A293MailMensajeBodyAttachmentFileN = new string[] {""} ;
			P003S2_A294MailMensajeBodyAttachmentFileT = new string[] {""} ;
			P003S2_A291MailMensajeBodyAttachmentId = new long[1] ;
			P003S2_A292MailMensajeBodyAttachmentFile = new string[] {""} ;
			A293MailMensajeBodyAttachmentFileN = "";
			A294MailMensajeBodyAttachmentFileT = "";
			A292MailMensajeBodyAttachmentFile = "";
			AV31MailCarpetaEnviosAdjunto = "";
			AV30Adjunto = "";
			AV9XML = "";
			AV23archivoDelEsquema = "";
			AV24nameSpace = "";
			AV8ACKSobre = new SdtACKSobre(context);
			AV13NomSobreOriginal = "";
			P003S3_A169EmpresaRUC = new long[1] ;
			P003S3_A1EmpresaId = new long[1] ;
			P003S4_A360SobreEEExterno = new short[1] ;
			P003S4_A303SobreEERUTReceptor = new long[1] ;
			P003S4_n303SobreEERUTReceptor = new bool[] {false} ;
			P003S4_A304SobreEERUTEmisor = new long[1] ;
			P003S4_n304SobreEERUTEmisor = new bool[] {false} ;
			P003S4_A236SobreEEId = new long[1] ;
			P003S4_n236SobreEEId = new bool[] {false} ;
			P003S4_A1EmpresaId = new long[1] ;
			P003S4_A241SobreEEEstado = new string[] {""} ;
			P003S4_n241SobreEEEstado = new bool[] {false} ;
			P003S4_A243SobreEEACKCFERecGen = new short[1] ;
			P003S4_n243SobreEEACKCFERecGen = new bool[] {false} ;
			P003S4_A242SobreEEACKSobreRecGen = new short[1] ;
			P003S4_n242SobreEEACKSobreRecGen = new bool[] {false} ;
			P003S4_A244SobreEEACKSobre = new string[] {""} ;
			P003S4_n244SobreEEACKSobre = new bool[] {false} ;
			P003S4_A237SobreEEFecha = new DateTime[] {DateTime.MinValue} ;
			P003S4_n237SobreEEFecha = new bool[] {false} ;
			P003S4_A308SobreeEENomArch = new string[] {""} ;
			P003S4_n308SobreeEENomArch = new bool[] {false} ;
			A241SobreEEEstado = "";
			A244SobreEEACKSobre = "";
			A237SobreEEFecha = DateTime.MinValue;
			A308SobreeEENomArch = "";
			AV29FechaStr = "";
			GXt_char1 = "";
			AV17ACKMotivosRechazoCF = new SdtACKMotivosRechazoCF(context);
			A207SobreEEMotivo = "";
			A208SobreEEGlosa = "";
			Gx_emsg = "";
			P003S8_A310FEFacturaEsExterna = new short[1] ;
			P003S8_n310FEFacturaEsExterna = new bool[] {false} ;
			P003S8_A236SobreEEId = new long[1] ;
			P003S8_n236SobreEEId = new bool[] {false} ;
			P003S8_A1EmpresaId = new long[1] ;
			P003S8_A232FEEstadoEntreEmpresas = new string[] {""} ;
			P003S8_n232FEEstadoEntreEmpresas = new bool[] {false} ;
			P003S8_A2FEFechaAlta = new DateTime[] {DateTime.MinValue} ;
			P003S8_A3FECabId = new long[1] ;
			A232FEEstadoEntreEmpresas = "";
			A2FEFechaAlta = DateTime.MinValue;
			pr_default = new DataStoreProvider(context, new procesaracksobreee__default(),
				new Object[][] {
					new Object[] {
					P003S2_A282MailMensajeId, P003S2_A1EmpresaId, P003S2_A293MailMensajeBodyAttachmentFileN, P003S2_A294MailMensajeBodyAttachmentFileT, P003S2_A291MailMensajeBodyAttachmentId, P003S2_A292MailMensajeBodyAttachmentFile
					}
					, new Object[] {
					P003S3_A169EmpresaRUC, P003S3_A1EmpresaId
					}
					, new Object[] {
					P003S4_A360SobreEEExterno, P003S4_A303SobreEERUTReceptor, P003S4_n303SobreEERUTReceptor, P003S4_A304SobreEERUTEmisor, P003S4_n304SobreEERUTEmisor, P003S4_A236SobreEEId, P003S4_A1EmpresaId, P003S4_A241SobreEEEstado, P003S4_n241SobreEEEstado, P003S4_A243SobreEEACKCFERecGen,
					P003S4_n243SobreEEACKCFERecGen, P003S4_A242SobreEEACKSobreRecGen, P003S4_n242SobreEEACKSobreRecGen, P003S4_A244SobreEEACKSobre, P003S4_n244SobreEEACKSobre, P003S4_A237SobreEEFecha, P003S4_n237SobreEEFecha, P003S4_A308SobreeEENomArch, P003S4_n308SobreeEENomArch
					}
					, new Object[] {
					}
					, new Object[] {
					}
					, new Object[] {
					}
					, new Object[] {
					P003S8_A310FEFacturaEsExterna, P003S8_n310FEFacturaEsExterna, P003S8_A236SobreEEId, P003S8_n236SobreEEId, P003S8_A1EmpresaId, P003S8_A232FEEstadoEntreEmpresas, P003S8_n232FEEstadoEntreEmpresas, P003S8_A2FEFechaAlta, P003S8_A3FECabId
					}
					, new Object[] {
					}
				}
			);
			/* GeneXus formulas. */
			AV36Pgmname = "procesarACKSobreEE";
			// Clears the context's error code so the run starts with no error set.
			context.Gx_err = 0;
		}

		private short AV14desde ;
		private short AV15largo ;
		/// <summary>
		/// Set to 1 when a company with the sender's RUC is found; if it stays 0, company id 0 is
		/// used for the envelope lookup.
		/// </summary>
		private short AV37EmpresaEncontrada ;
		/// <summary>
		/// Set to 1 when cursor 2 returns an envelope; if it stays 0, the run ends with the
		/// not-found error.
		/// </summary>
		private short AV38SobreEncontrado ;
		private short A360SobreEEExterno ;
		private short A243SobreEEACKCFERecGen ;
		private short A242SobreEEACKSobreRecGen ;
		private short A310FEFacturaEsExterna ;
		/// <summary>
		/// Index for the reasons collection, starting at 1.
		/// </summary>
		private int AV40MotivoIndice ;
		private long AV10empresaID ;
		private long AV18MailMensajeId ;
		private long A282MailMensajeId ;
		private long A1EmpresaId ;
		private long A291MailMensajeBodyAttachmentId ;
		private long AV27SobreEERUTEmisor ;
		private long AV28SobreEERUTReceptor ;
		/// <summary>
		/// Company id used for the envelope, rejection and invoice statements: the caller's id, the
		/// id found by RUC, or 0.
		/// </summary>
		private long AV32LecturaEmpresaID ;
		private long A169EmpresaRUC ;
		private long A303SobreEERUTReceptor ;
		private long A304SobreEERUTEmisor ;
		private long A236SobreEEId ;
		/// <summary>
		/// Id of the updated envelope. It holds 0 when none was found, which skips the rejection
		/// and invoice stages.
		/// </summary>
		private long AV16SobreEEId ;
		private long A3FECabId ;
		private string AV36Pgmname ;
		private string A241SobreEEEstado ;
		/// <summary>
		/// Scratch string reused for successive parameter and conversion results.
		/// </summary>
		private string GXt_char1 ;
		private string Gx_emsg ;
		private string A232FEEstadoEntreEmpresas ;
		private DateTime A237SobreEEFecha ;
		private DateTime A2FEFechaAlta ;
		/// <summary>
		/// Shared error flag set by the called procedures and by this code. It gates each later
		/// stage and is returned to the caller.
		/// </summary>
		private bool AV12error ;
		private bool n303SobreEERUTReceptor ;
		private bool n304SobreEERUTEmisor ;
		private bool n236SobreEEId ;
		private bool n241SobreEEEstado ;
		private bool n243SobreEEACKCFERecGen ;
		private bool n242SobreEEACKSobreRecGen ;
		private bool n244SobreEEACKSobre ;
		private bool n237SobreEEFecha ;
		private bool n308SobreeEENomArch ;
		private bool n310FEFacturaEsExterna ;
		private bool n232FEEstadoEntreEmpresas ;
		private string AV9XML ;
		private string A244SobreEEACKSobre ;
		private string AV19errorMsg ;
		private string A293MailMensajeBodyAttachmentFileN ;
		private string A294MailMensajeBodyAttachmentFileT ;
		private string AV31MailCarpetaEnviosAdjunto ;
		private string AV30Adjunto ;
		private string AV23archivoDelEsquema ;
		private string AV24nameSpace ;
		private string AV13NomSobreOriginal ;
		private string A308SobreeEENomArch ;
		private string AV29FechaStr ;
		private string A207SobreEEMotivo ;
		private string A208SobreEEGlosa ;
		private string A292MailMensajeBodyAttachmentFile ;
		private GeneXus.Data.IGxDataStore dsCouldAPP ;
		private GeneXus.Data.IGxDataStore dsDefault ;
		private IDataStoreProvider pr_default ;
		private long[] P003S2_A282MailMensajeId ;
		private long[] P003S2_A1EmpresaId ;
		private string[] P003S2_A293MailMensajeBodyAttachmentFileN ;
		private string[] P003S2_A294MailMensajeBodyAttachmentFileT ;
		private long[] P003S2_A291MailMensajeBodyAttachmentId ;
		private string[] P003S2_A292MailMensajeBodyAttachmentFile ;
		private long[] P003S3_A169EmpresaRUC ;
		private long[] P003S3_A1EmpresaId ;
		private short[] P003S4_A360SobreEEExterno ;
		private long[] P003S4_A303SobreEERUTReceptor ;
		private bool[] P003S4_n303SobreEERUTReceptor ;
		private long[] P003S4_A304SobreEERUTEmisor ;
		private bool[] P003S4_n304SobreEERUTEmisor ;
		private long[] P003S4_A236SobreEEId ;
		private bool[] P003S4_n236SobreEEId ;
		private long[] P003S4_A1EmpresaId ;
		private string[] P003S4_A241SobreEEEstado ;
		private bool[] P003S4_n241SobreEEEstado ;
		private short[] P003S4_A243SobreEEACKCFERecGen ;
		private bool[] P003S4_n243SobreEEACKCFERecGen ;
		private short[] P003S4_A242SobreEEACKSobreRecGen ;
		private bool[] P003S4_n242SobreEEACKSobreRecGen ;
		private string[] P003S4_A244SobreEEACKSobre ;
		private bool[] P003S4_n244SobreEEACKSobre ;
		private DateTime[] P003S4_A237SobreEEFecha ;
		private bool[] P003S4_n237SobreEEFecha ;
		private string[] P003S4_A308SobreeEENomArch ;
		private bool[] P003S4_n308SobreeEENomArch ;
		private short[] P003S8_A310FEFacturaEsExterna ;
		private bool[] P003S8_n310FEFacturaEsExterna ;
		private long[] P003S8_A236SobreEEId ;
		private bool[] P003S8_n236SobreEEId ;
		private long[] P003S8_A1EmpresaId ;
		private string[] P003S8_A232FEEstadoEntreEmpresas ;
		private bool[] P003S8_n232FEEstadoEntreEmpresas ;
		private DateTime[] P003S8_A2FEFechaAlta ;
		private long[] P003S8_A3FECabId ;
		private bool aP3_error ;
		private SdtACKSobre AV8ACKSobre ;
		private SdtACKMotivosRechazoCF AV17ACKMotivosRechazoCF ;
	}

	/// <summary>
	/// Defines the eight statements used by procesaracksobreee and how their parameters and results
	/// are bound. Each cursor's index here matches the number passed to pr_default.
	/// </summary>
	public class procesaracksobreee__default : DataStoreHelperBase, IDataStoreHelper
	{
		/// <summary>
		/// Index 0 to 7 map to P003S2 to P003S9. Indexes 3, 4, 5 and 7 are update, delete or insert
		/// statements and return no rows.
		/// </summary>
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
			 new ForEachCursor(def[0])
			,new ForEachCursor(def[1])
			,new ForEachCursor(def[2])
			,new UpdateCursor(def[3])
			,new UpdateCursor(def[4])
			,new UpdateCursor(def[5])
			,new ForEachCursor(def[6])
			,new UpdateCursor(def[7])
			};
		}

		/// <summary>
		/// Built once on first use and shared by every instance through the static field.
		/// </summary>
		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			if ( def == null )
			{
				Object[] prmP003S2 ;
				prmP003S2 = new Object[] {
				new Object[] {"@AV10empresaID",SqlDbType.Decimal,18,0} ,
				new Object[] {"@AV18MailMensajeId",SqlDbType.Decimal,12,0}
				};
				Object[] prmP003S3 ;
				prmP003S3 = new Object[] {
				new Object[] {"@AV27SobreEERUTEmisor",SqlDbType.Decimal,12,0}
				};
				Object[] prmP003S4 ;
				prmP003S4 = new Object[] {
				new Object[] {"@AV32LecturaEmpresaID",SqlDbType.Decimal,18,0} ,
				new Object[] {"@AV8ACKSo_1Caratula_1Idemisor",SqlDbType.Decimal,10,0} ,
				new Object[] {"@AV27SobreEERUTEmisor",SqlDbType.Decimal,12,0} ,
				new Object[] {"@AV28SobreEERUTReceptor",SqlDbType.Decimal,12,0}
				};
				Object[] prmP003S5 ;
				prmP003S5 = new Object[] {
				new Object[] {"@SobreEEEstado",SqlDbType.Char,2,0} ,
				new Object[] {"@SobreEEACKCFERecGen",SqlDbType.SmallInt,1,0} ,
				new Object[] {"@SobreEEACKSobreRecGen",SqlDbType.SmallInt,1,0} ,
				new Object[] {"@SobreEEACKSobre",SqlDbType.VarChar,2097152,0} ,
				new Object[] {"@SobreeEENomArch",SqlDbType.VarChar,200,0} ,
				new Object[] {"@EmpresaId",SqlDbType.Decimal,18,0} ,
				new Object[] {"@SobreEEId",SqlDbType.Decimal,10,0}
				};
				Object[] prmP003S6 ;
				prmP003S6 = new Object[] {
				new Object[] {"@AV32LecturaEmpresaID",SqlDbType.Decimal,18,0} ,
				new Object[] {"@AV16SobreEEId",SqlDbType.Decimal,10,0}
				};
				Object[] prmP003S7 ;
				prmP003S7 = new Object[] {
				new Object[] {"@EmpresaId",SqlDbType.Decimal,18,0} ,
				new Object[] {"@SobreEEId",SqlDbType.Decimal,10,0} ,
				new Object[] {"@SobreEEMotivo",SqlDbType.VarChar,5,0} ,
				new Object[] {"@SobreEEGlosa",SqlDbType.VarChar,150,0}
				};
				Object[] prmP003S8 ;
				prmP003S8 = new Object[] {
				new Object[] {"@AV32LecturaEmpresaID",SqlDbType.Decimal,18,0} ,
				new Object[] {"@AV16SobreEEId",SqlDbType.Decimal,10,0}
				};
				Object[] prmP003S9 ;
				prmP003S9 = new Object[] {
				new Object[] {"@FEEstadoEntreEmpresas",SqlDbType.Char,2,0} ,
				new Object[] {"@EmpresaId",SqlDbType.Decimal,18,0} ,
				new Object[] {"@FEFechaAlta",SqlDbType.Date,8,0} ,
				new Object[] {"@FECabId",SqlDbType.Decimal,12,0}
				};
				def= new CursorDef[] {
					new CursorDef("P003S2", "SELECT [MailMensajeId], [EmpresaId], [MailMensajeBodyAttachmentFileN], [MailMensajeBodyAttachmentFileT], [MailMensajeBodyAttachmentId], [MailMensajeBodyAttachmentFile] FROM [MailMensajeAdjuntos] WITH (NOLOCK) WHERE [EmpresaId] = @AV10empresaID and [MailMensajeId] = @AV18MailMensajeId ORDER BY [EmpresaId], [MailMensajeId], [MailMensajeBodyAttachmentId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this, prmP003S2,100, 0,false,false )
					,new CursorDef("P003S3", "SELECT [EmpresaRUC], [EmpresaId] FROM [Empresa] WITH (NOLOCK) WHERE [EmpresaRUC] = @AV27SobreEERUTEmisor ORDER BY [EmpresaId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this, prmP003S3,100, 0,false,false )
					,new CursorDef("P003S4", "SELECT [SobreEEExterno], [SobreEERUTReceptor], [SobreEERUTEmisor], [SobreEEId], [EmpresaId], [SobreEEEstado], [SobreEEACKCFERecGen], [SobreEEACKSobreRecGen], [SobreEEACKSobre], [SobreEEFecha], [SobreeEENomArch] FROM [SobreEE] WITH (UPDLOCK) WHERE [EmpresaId] = @AV32LecturaEmpresaID and [SobreEEId] = @AV8ACKSo_1Caratula_1Idemisor and [SobreEERUTEmisor] = @AV27SobreEERUTEmisor and [SobreEERUTReceptor] = @AV28SobreEERUTReceptor and [SobreEEExterno] = 0 ORDER BY [EmpresaId], [SobreEEId] ",true, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this, prmP003S4,1, 0,true,true )
					,new CursorDef("P003S5", "UPDATE [SobreEE] SET [SobreEEEstado]=@SobreEEEstado, [SobreEEACKCFERecGen]=@SobreEEACKCFERecGen, [SobreEEACKSobreRecGen]=@SobreEEACKSobreRecGen, [SobreEEACKSobre]=@SobreEEACKSobre, [SobreeEENomArch]=@SobreeEENomArch  WHERE [EmpresaId] = @EmpresaId AND [SobreEEId] = @SobreEEId", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK,prmP003S5)
					,new CursorDef("P003S6", "DELETE FROM [SobreEERechazo]  WHERE [EmpresaId] = @AV32LecturaEmpresaID and [SobreEEId] = @AV16SobreEEId", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK,prmP003S6)
					,new CursorDef("P003S7", "INSERT INTO [SobreEERechazo]([EmpresaId], [SobreEEId], [SobreEEMotivo], [SobreEEGlosa]) VALUES(@EmpresaId, @SobreEEId, @SobreEEMotivo, @SobreEEGlosa)", GxErrorMask.GX_NOMASK,prmP003S7)
					,new CursorDef("P003S8", "SELECT [FEFacturaEsExterna], [SobreEEId], [EmpresaId], [FEEstadoEntreEmpresas], [FEFechaAlta], [FECabId] FROM [FEFactura] WITH (UPDLOCK) WHERE ([EmpresaId] = @AV32LecturaEmpresaID and [SobreEEId] = @AV16SobreEEId) AND ([FEFacturaEsExterna] = 0) ORDER BY [EmpresaId], [SobreEEId] ",true, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this, prmP003S8,1, 0,true,false )
					,new CursorDef("P003S9", "UPDATE [FEFactura] SET [FEEstadoEntreEmpresas]=@FEEstadoEntreEmpresas  WHERE [EmpresaId] = @EmpresaId AND [FEFechaAlta] = @FEFechaAlta AND [FECabId] = @FECabId", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK,prmP003S9)
				};
			}
		}

		/// <summary>
		/// Copies the current row's columns into the buffers created in initialize. Nullable
		/// columns also set their wasNull flag in the next buffer slot.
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
					((string[]) buf[2])[0] = rslt.getVarchar(3) ;
					((string[]) buf[3])[0] = rslt.getVarchar(4) ;
					((long[]) buf[4])[0] = rslt.getLong(5) ;
					((string[]) buf[5])[0] = rslt.getVarchar(6) ;
					break;
				case 1 :
					((long[]) buf[0])[0] = rslt.getLong(1) ;
					((long[]) buf[1])[0] = rslt.getLong(2) ;
					break;
				// Column 4 (SobreEEId) has no null flag read here, so its n flag buffer keeps its
				// initial false value.
				case 2 :
					((short[]) buf[0])[0] = rslt.getShort(1) ;
					((long[]) buf[1])[0] = rslt.getLong(2) ;
					((bool[]) buf[2])[0] = rslt.wasNull(2);
					((long[]) buf[3])[0] = rslt.getLong(3) ;
					((bool[]) buf[4])[0] = rslt.wasNull(3);
					((long[]) buf[5])[0] = rslt.getLong(4) ;
					((long[]) buf[6])[0] = rslt.getLong(5) ;
					((string[]) buf[7])[0] = rslt.getVarchar(6) ;
					((bool[]) buf[8])[0] = rslt.wasNull(6);
					((short[]) buf[9])[0] = rslt.getShort(7) ;
					((bool[]) buf[10])[0] = rslt.wasNull(7);
					((short[]) buf[11])[0] = rslt.getShort(8) ;
					((bool[]) buf[12])[0] = rslt.wasNull(8);
					((string[]) buf[13])[0] = rslt.getVarchar(9) ;
					((bool[]) buf[14])[0] = rslt.wasNull(9);
					((DateTime[]) buf[15])[0] = rslt.getGXDate(10) ;
					((bool[]) buf[16])[0] = rslt.wasNull(10);
					((string[]) buf[17])[0] = rslt.getVarchar(11) ;
					((bool[]) buf[18])[0] = rslt.wasNull(11);
					break;
				case 6 :
					((short[]) buf[0])[0] = rslt.getShort(1) ;
					((bool[]) buf[1])[0] = rslt.wasNull(1);
					((long[]) buf[2])[0] = rslt.getLong(2) ;
					((bool[]) buf[3])[0] = rslt.wasNull(2);
					((long[]) buf[4])[0] = rslt.getLong(3) ;
					((string[]) buf[5])[0] = rslt.getVarchar(4) ;
					((bool[]) buf[6])[0] = rslt.wasNull(4);
					((DateTime[]) buf[7])[0] = rslt.getGXDate(5) ;
					((long[]) buf[8])[0] = rslt.getLong(6) ;
					break;
			}
		}

		/// <summary>
		/// Binds the Object[] passed to pr_default.execute to the statement's positional
		/// parameters, in the order of the prm definitions.
		/// </summary>
		public void setParameters( int cursor ,
								   IFieldSetter stmt ,
								   Object[] parms )
		{
			switch ( cursor )
			{
				// These three cursors each take a company id and a second id, so they share one
				// binding.
				case 0 :
				case 4 :
				case 6 :
					stmt.SetParameter(1, (long)parms[0]);
					stmt.SetParameter(2, (long)parms[1]);
					break;
				case 1 :
					stmt.SetParameter(1, (long)parms[0]);
					break;
				case 2 :
					stmt.SetParameter(1, (long)parms[0]);
					stmt.SetParameter(2, (long)parms[1]);
					stmt.SetParameter(3, (long)parms[2]);
					stmt.SetParameter(4, (long)parms[3]);
					break;
				case 3 :
					// Each nullable column is set to NULL where its n-flag is true.
					if ( (bool)parms[0] ) stmt.setNull( 1 , SqlDbType.Char ); else stmt.SetParameter(1, (string)parms[1]);
					if ( (bool)parms[2] ) stmt.setNull( 2 , SqlDbType.SmallInt ); else stmt.SetParameter(2, (short)parms[3]);
					if ( (bool)parms[4] ) stmt.setNull( 3 , SqlDbType.SmallInt ); else stmt.SetParameter(3, (short)parms[5]);
					if ( (bool)parms[6] ) stmt.setNull( 4 , SqlDbType.VarChar ); else stmt.SetParameter(4, (string)parms[7]);
					if ( (bool)parms[8] ) stmt.setNull( 5 , SqlDbType.VarChar ); else stmt.SetParameter(5, (string)parms[9]);
					stmt.SetParameter(6, (long)parms[10]);
					if ( (bool)parms[11] ) stmt.setNull( 7 , SqlDbType.Decimal ); else stmt.SetParameter(7, (long)parms[12]);
					break;
				// Insert parameters: company, envelope id (NULL when its flag is true), motive and
				// gloss.
				case 5 :
					stmt.SetParameter(1, (long)parms[0]);
					if ( (bool)parms[1] ) stmt.setNull( 2 , SqlDbType.Decimal ); else stmt.SetParameter(2, (long)parms[2]);
					stmt.SetParameter(3, (string)parms[3]);
					stmt.SetParameter(4, (string)parms[4]);
					break;
				// Invoice update: the new state, which may be NULL, followed by the three key
				// columns.
				case 7 :
					if ( (bool)parms[0] ) stmt.setNull( 1 , SqlDbType.Char ); else stmt.SetParameter(1, (string)parms[1]);
					stmt.SetParameter(2, (long)parms[2]);
					stmt.SetParameter(3, (DateTime)parms[3]);
					stmt.SetParameter(4, (long)parms[4]);
					break;
			}
		}
	}

}
