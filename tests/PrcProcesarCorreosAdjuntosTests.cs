/*
 * Exercises prcprocesarcorreosadjuntos, which takes one stored attachment by company, message and
 * attachment id and handles it by its file name. Received Sob_ envelopes are stored, M_ and ME_
 * names apply envelope and invoice acknowledgements, RECH_ names mark rejected invoices, and
 * anything else is refused. The tests share one database and run in no fixed order, so each one
 * uses its own message and envelope ids.
 */
using GeneXus.Programs;
using Xunit;

public class PrcProcesarCorreosAdjuntosTests(Database db) : IClassFixture<Database>
{
    /// <summary>
    /// A received envelope whose Idemisor is the given id and whose issuer RUC is the
    /// counterpart's.
    /// </summary>
    private static string Envio(long id) =>
        "<EnvioCFE_entreEmpresas xmlns=\"http://cfe.dgi.gub.uy\" version=\"1.0\"><Caratula version=\"1.0\"><RutReceptor>210000000012</RutReceptor><RUCEmisor>219999999999</RUCEmisor>" +
        $"<Idemisor>{id}</Idemisor><CantCFE>1</CantCFE><Fecha>2026-03-10T09:30:00</Fecha></Caratula><CFE_Adenda/></EnvioCFE_entreEmpresas>";

    /// <summary>
    /// An invoice acknowledgement for envelope SOBRE, with invoice 1 marked AE and invoice 2 marked
    /// BE.
    /// </summary>
    private static string AckCfe(long sobre) =>
        "<ACKCFE xmlns=\"http://cfe.dgi.gub.uy\"><Caratula><RUCReceptor>219999999999</RUCReceptor><RUCEmisor>210000000012</RUCEmisor>" +
        $"<IDEmisor>{sobre}</IDEmisor></Caratula><ACKCFE_Det><TipoCFE>111</TipoCFE><Serie>A</Serie><NroCFE>1</NroCFE><Estado>AE</Estado></ACKCFE_Det>" +
        "<ACKCFE_Det><TipoCFE>111</TipoCFE><Serie>A</Serie><NroCFE>2</NroCFE><Estado>BE</Estado></ACKCFE_Det></ACKCFE>";

    /// <summary>
    /// The attachment is stored with MailMensajeBodyAttachmentFileP set to 1.
    /// </summary>
    private void Attach(long mensaje, string name, string type, string text) =>
        db.Exec("INSERT INTO MailMensajeAdjuntos (EmpresaId, MailMensajeId, MailMensajeBodyAttachmentId, MailMensajeBodyAttachmentFileN, MailMensajeBodyAttachmentFileT, MailMensajeBodyAttachmentFileP, MailMensajeBodyAttachmentFile) VALUES (1, @p0, 1, @p1, @p2, 1, @p3)",
            mensaje, name, type, text);

    private static (bool, short, string) Run(long mensaje, long adjunto = 1)
    {
        new prcprocesarcorreosadjuntos().execute(1, mensaje, adjunto, out bool procesado, out short errorBool, out string error);
        return (procesado, errorBool, error);
    }

    [Fact]
    public void StoresAReceivedEnvelopeOnce()
    {
        // Both this test and the background one seed envelope 40, so OR IGNORE keeps a second
        // insert from failing; the seed also makes the next id at least 41.
        db.Exec("INSERT OR IGNORE INTO SobreEE (EmpresaId, SobreEEId, SobreEEExterno) VALUES (1, 40, 0)");
        string siguiente = (long.Parse(db.Value("SELECT max(SobreEEId) FROM SobreEE")) + 1).ToString();
        Attach(10, "Sob_219999999999_20260310_5", "xml", Envio(5));
        Assert.Equal((false, (short)0, ""), Run(10));
        // The stored file name is the attachment name plus "." and its type. The issuer comes from
        // RUCEmisor and the receiver from RutReceptor.
        Assert.Equal("1|219999999999|210000000012|2026-03-10 09:30:00", db.Value("SELECT SobreEEExterno || '|' || SobreEERUTEmisor || '|' || SobreEERUTReceptor || '|' || SobreEEFecha FROM SobreEE WHERE SobreeEENomArch = 'Sob_219999999999_20260310_5.xml'"));
        Assert.Equal(siguiente, db.Value("SELECT SobreEEId FROM SobreEE WHERE SobreEEExterno = 1 AND SobreeEENomArch LIKE '%_5.xml'"));
        // A second run over the same envelope reports it as already processed and stores nothing
        // new.
        Assert.Equal((true, (short)1, "Ya fue procesado"), Run(10));
        Assert.Equal("1", db.Value("SELECT MailMensajeBodyAttachmentFileP FROM MailMensajeAdjuntos WHERE MailMensajeId = 10"));
    }

    [Fact]
    public void RoutesEachKindOfAttachmentByItsName()
    {
        ProcesarAckSobreTests.OwnEnvelope(db, 2);
        // An M_ name routes to the envelope acknowledgement, whose state AS lands on envelope 2.
        Attach(11, "M_1_Sob_210000000012_20260310_2", "xml", ProcesarAckSobreTests.Ack(2, "AS"));
        Assert.Equal((false, (short)0, ""), Run(11));
        Assert.Equal("AS", db.Value("SELECT SobreEEEstado FROM SobreEE WHERE SobreEEId = 2"));

        Attach(12, "foto", "jpg", "jpeg");
        // A name with no known prefix is refused, and the flag column reads 0 afterwards.
        Assert.Equal((false, (short)1, "Formato del XML no reconocido"), Run(12));
        Assert.Equal("0", db.Value("SELECT MailMensajeBodyAttachmentFileP FROM MailMensajeAdjuntos WHERE MailMensajeId = 12"));

        // Attachment 2 of message 12 does not exist.
        Assert.Equal((false, (short)1, "No se encontraron archivos adjuntos"), Run(12, 2));
    }

    [Fact]
    public void SubmitStoresTheEnvelopeInTheBackground()
    {
        db.Exec("INSERT OR IGNORE INTO SobreEE (EmpresaId, SobreEEId, SobreEEExterno) VALUES (1, 40, 0)");
        Attach(13, "Sob_219999999999_20260310_6", "xml", Envio(6));
        new prcprocesarcorreosadjuntos().executeSubmit(1, 13, 1, out _, out _, out _);
        // Polls up to 100 times, 100 ms apart, while the flag column still reads "1", then checks
        // that the envelope row exists.
        for (int i = 0; i < 100 && db.Value("SELECT MailMensajeBodyAttachmentFileP FROM MailMensajeAdjuntos WHERE MailMensajeId = 13") == "1"; i++)
            Thread.Sleep(100);
        Assert.Equal("1", db.Value("SELECT count(*) FROM SobreEE WHERE SobreeEENomArch = 'Sob_219999999999_20260310_6.xml'"));
    }

    [Fact]
    public void AppliesInvoiceAcknowledgementsToTheEnvelopesInvoices()
    {
        ProcesarAckSobreTests.OwnEnvelope(db, 3);
        ProcesarAckSobreTests.OwnEnvelope(db, 4);
        Attach(14, "ME_1_Sob_210000000012_20260310_3", "xml", AckCfe(3));
        Assert.Equal((false, (short)0, ""), Run(14));
        Assert.Equal("1", db.Value("SELECT SobreEEACKCFERecGen FROM SobreEE WHERE SobreEEId = 3"));
        // Rows come in FECabId order (31, 32, 41, 42). Envelope 3's invoices get AE and BE,
        // matched by type, series and number. Envelope 4's invoices have the same numbers but stay
        // empty.
        Assert.Equal("AE,BE,,", db.Value("SELECT group_concat(ifnull(FEEstadoEntreEmpresas, '')) FROM (SELECT * FROM FEFactura WHERE SobreEEId IN (3, 4) ORDER BY FECabId)"));

        Attach(15, "ME_1_Sob_210000000012_20260310_9", "xml", AckCfe(9));
        Assert.Equal((false, (short)1, "No se encontro el sobre"), Run(15));

        Attach(16, "ME_1_Sob_210000000012_20260310_3", "xml", "no es XML");
        var (procesado, errorBool, error) = Run(16);
        Assert.Equal((false, (short)1), (procesado, errorBool));
        // Text that is not XML fails in the deserializer, and the exception text comes back in the
        // error output.
        Assert.StartsWith("System.InvalidOperationException", error);
    }

    [Fact]
    public void MarksTheInvoicesThatDgiRejected()
    {
        ProcesarAckSobreTests.OwnEnvelope(db, 5);
        Attach(17, "RECH_210000000012_2026031001", "xml", "<RECH xmlns=\"http://cfe.dgi.gub.uy\"><CFE><TipoCFE>111</TipoCFE><Serie>A</Serie><NroCFE>2</NroCFE></CFE></RECH>");
        Assert.Equal((false, (short)0, ""), Run(17));
        // DISTINCT lets invoices numbered 2 of other envelopes in the shared database also be
        // marked. The check only requires that no invoice with another number is marked.
        Assert.Equal("2", db.Value("SELECT group_concat(DISTINCT FEIDDocNro) FROM FEFactura WHERE FEFacturaAnuladaDGI = 1"));
        Assert.Equal("1", db.Value("SELECT FEFacturaAnuladaDGI FROM FEFactura WHERE FECabId = 52"));
    }
}
