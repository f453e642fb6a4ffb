/*
 * Exercises procesaracksobreee, which reads an envelope acknowledgement stored as a mail
 * attachment and applies it to the company's sent envelope that the acknowledgement names. The
 * helpers are internal so that the mail-routing tests can build the same envelopes and
 * acknowledgements. Failed runs return a message with the error flag set.
 */
using GeneXus.Programs;
using Xunit;

public class ProcesarAckSobreTests(Database db) : IClassFixture<Database>
{
    internal const string Motivos = "<MotivosRechazo><Motivo>S02</Motivo><Glosa>RUC erroneo</Glosa></MotivosRechazo><MotivosRechazo><Motivo>S08</Motivo><Glosa>Firma</Glosa></MotivosRechazo>";

    /// <summary>
    /// IDEmisor identifies the envelope. NomArch carries the name the envelope takes once
    /// acknowledged.
    /// </summary>
    internal static string Ack(long sobre, string estado, string motivos = "") =>
        "<ACKSobre xmlns=\"http://cfe.dgi.gub.uy\"><Caratula><RUCReceptor>219999999999</RUCReceptor><RUCEmisor>210000000012</RUCEmisor>" +
        $"<NomArch>Sob_210000000012_20260310_{sobre}.xml</NomArch><IDEmisor>{sobre}</IDEmisor></Caratula><Detalle><Estado>{estado}</Estado>{motivos}</Detalle></ACKSobre>";

    // The company 1 with RUC 210000000012 sent envelope SOBRE to 219999999999, with two invoices.
    internal static void OwnEnvelope(Database db, long sobre)
    {
        // OR IGNORE lets each test and each envelope call this without duplicating the company
        // row.
        db.Exec("INSERT OR IGNORE INTO Empresa VALUES (1, 210000000012)");
        db.Exec("INSERT INTO SobreEE (EmpresaId, SobreEEId, SobreEEFecha, SobreEERUTEmisor, SobreEERUTReceptor, SobreeEENomArch, SobreEEExterno) VALUES (1, @p0, '2026-03-10 00:00:00', 210000000012, 219999999999, 'enviado', 0)", sobre);
        // Invoice ids are the envelope id times ten plus one and plus two, so envelope 7 holds
        // invoices 71 and 72.
        db.Exec("INSERT INTO FEFactura (EmpresaId, FEFechaAlta, FECabId, SobreEEId, FEFacturaEsExterna, FEIDDocTipoCFE, FEIDDocSerie, FEIDDocNro) VALUES (1, '2026-03-10', @p0 * 10 + 1, @p0, 0, 111, 'A', 1), (1, '2026-03-10', @p0 * 10 + 2, @p0, 0, 111, 'A', 2)", sobre);
    }

    private (string, bool) Run(long mensaje, string texto)
    {
        // The attachment is named after the message, so each message id must be unique within the
        // class.
        db.Exec("INSERT INTO MailMensajeAdjuntos (EmpresaId, MailMensajeId, MailMensajeBodyAttachmentId, MailMensajeBodyAttachmentFileN, MailMensajeBodyAttachmentFileT, MailMensajeBodyAttachmentFile) VALUES (1, @p0, 1, @p1, 'xml', @p2)",
            mensaje, "M_1_Sob_210000000012_20260310_" + mensaje, texto);
        new procesaracksobreee().execute(1, mensaje, out string msg, out bool error);
        return (msg, error);
    }

    [Fact]
    public void AppliesARejectionToTheEnvelopeItsReasonsAndItsInvoices()
    {
        OwnEnvelope(db, 7);
        // This earlier reason must be replaced by the acknowledgement's reasons, not kept
        // alongside them.
        db.Exec("INSERT INTO SobreEERechazo VALUES (1, 7, 'S01', 'anterior')");
        string xml = Ack(7, "BS", Motivos);
        Assert.Equal(("", false), Run(70, xml));
        // Both generation flags are set, and the stored name is the acknowledgement's NomArch
        // without its extension.
        Assert.Equal("BS|1|1|Sob_210000000012_20260310_7", db.Value("SELECT SobreEEEstado || '|' || SobreEEACKSobreRecGen || '|' || SobreEEACKCFERecGen || '|' || SobreeEENomArch FROM SobreEE WHERE SobreEEId = 7"));
        Assert.Equal(xml, db.Value("SELECT SobreEEACKSobre FROM SobreEE WHERE SobreEEId = 7"));
        // Ordering by the third column fixes the order of the reasons in the concatenated text.
        Assert.Equal("S02 RUC erroneo,S08 Firma", db.Value("SELECT group_concat(SobreEEMotivo || ' ' || SobreEEGlosa) FROM (SELECT * FROM SobreEERechazo WHERE SobreEEId = 7 ORDER BY 3)"));
        // Every invoice of the envelope takes the envelope's state.
        Assert.Equal("BS,BS", db.Value("SELECT group_concat(FEEstadoEntreEmpresas) FROM FEFactura WHERE SobreEEId = 7"));
    }

    [Fact]
    public void LeavesTheEnvelopeUnchangedOnAnError()
    {
        OwnEnvelope(db, 8);
        // Blank attachment text is refused before any XML is read.
        Assert.Equal(("Mail Mensaje Body Attachment File Es Vacio", true), Run(80, " "));
        var (msg, error) = Run(81, Ack(8, "BS").Replace("<Estado>BS</Estado>", ""));
        Assert.True(error);
        Assert.Contains("Detalle", msg);
        Assert.Equal(("No se encontro el sobre", true), Run(82, Ack(99, "BS", Motivos)));
        // None of the failed runs wrote a state or a reason to envelope 8; a NULL state reads as
        // an empty string.
        Assert.Equal("", db.Value("SELECT SobreEEEstado FROM SobreEE WHERE SobreEEId = 8"));
        Assert.Equal("0", db.Value("SELECT count(*) FROM SobreEERechazo WHERE SobreEEId = 8"));
    }
}
