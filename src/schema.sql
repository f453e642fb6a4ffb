-- The tables that the procedures read and write. Dates are stored as text, 'yyyy-MM-dd' or
-- 'yyyy-MM-dd HH:mm:ss'.
CREATE TABLE Parametros (
   ParametroCodigo VARCHAR(40) NOT NULL PRIMARY KEY,
   ParametroValor VARCHAR(1000) NOT NULL);
CREATE TABLE Empresa (
   EmpresaId DECIMAL(18) NOT NULL PRIMARY KEY,
   EmpresaRUC DECIMAL(12) NOT NULL);
CREATE TABLE MailMensajeAdjuntos (
   EmpresaId DECIMAL(18) NOT NULL,
   MailMensajeId DECIMAL(12) NOT NULL,
   MailMensajeBodyAttachmentId DECIMAL(12) NOT NULL,
   MailMensajeBodyAttachmentFileN VARCHAR(200) NOT NULL,
   MailMensajeBodyAttachmentFileT VARCHAR(20) NOT NULL,
   MailMensajeBodyAttachmentFileP BIT NOT NULL DEFAULT 0,
   MailMensajeBodyAttachmentFile TEXT NOT NULL DEFAULT '',
   PRIMARY KEY (EmpresaId, MailMensajeId, MailMensajeBodyAttachmentId));
CREATE TABLE SobreEE (
   EmpresaId DECIMAL(18) NOT NULL,
   SobreEEId DECIMAL(10) NOT NULL,
   SobreEEFecha DATETIME NULL,
   SobreEERUTEmisor DECIMAL(12) NULL,
   SobreEERUTReceptor DECIMAL(12) NULL,
   SobreEEEstado CHAR(2) NULL,
   SobreEEACKSobreRecGen SMALLINT NULL,
   SobreEEACKCFERecGen SMALLINT NULL,
   SobreEEACKSobre TEXT NULL,
   SobreeEENomArch VARCHAR(200) NULL,
   SobreEEExterno SMALLINT NOT NULL DEFAULT 0,
   PRIMARY KEY (EmpresaId, SobreEEId));
CREATE TABLE SobreEERechazo (
   EmpresaId DECIMAL(18) NOT NULL,
   SobreEEId DECIMAL(10) NOT NULL,
   SobreEEMotivo VARCHAR(5) NOT NULL,
   SobreEEGlosa VARCHAR(150) NOT NULL,
   PRIMARY KEY (EmpresaId, SobreEEId, SobreEEMotivo));
CREATE TABLE FEFactura (
   EmpresaId DECIMAL(18) NOT NULL,
   FEFechaAlta DATE NOT NULL,
   FECabId DECIMAL(12) NOT NULL,
   SobreEEId DECIMAL(10) NULL,
   FEFacturaEsExterna SMALLINT NULL,
   FEEstadoEntreEmpresas CHAR(2) NULL,
   FEIDDocTipoCFE SMALLINT NULL,
   FEIDDocSerie CHAR(2) NULL,
   FEIDDocNro DECIMAL(7) NULL,
   FEFacturaAnuladaDGI SMALLINT NULL,
   PRIMARY KEY (EmpresaId, FEFechaAlta, FECabId));
CREATE TABLE UnidadesIndexadas (
   UIFechaCotizacion DATE NOT NULL PRIMARY KEY,
   UIMontoCotizacion DECIMAL(10,4) NOT NULL);
