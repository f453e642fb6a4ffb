/*
 * XML mapping for an acknowledgement of invoices. The root holds one Caratula, with the issuer's
 * RUC as text and a numeric issuer ID, and a repeated ACKCFE_Det list giving type, series, number
 * and state per invoice. procesarackcfeee fills it with FromXml. It then uses Caratula to find the
 * company and the envelope, and writes each detail's Estado to the matching invoice.
 */
using System;
using System.Xml.Serialization;
using GeneXus.Application;
using GeneXus.Utils;
namespace GeneXus.Programs {
   /// <summary>
   /// Acknowledgement of invoices: ACKCFE / Caratula, then one or more ACKCFE_Det, in namespace
   /// http://cfe.dgi.gub.uy.
   /// </summary>
   [XmlRoot("ACKCFE", Namespace = "http://cfe.dgi.gub.uy")]
   public class SdtACKCFE : GxUserType
   {
      public SdtACKCFE( )
      {
      }

      public SdtACKCFE( IGxContext context )
      {
      }

      [XmlElement("Caratula")]
      public SdtACKCFE_Caratula gxTpr_Caratula { get; set; } = new SdtACKCFE_Caratula();

      /// <summary>
      /// Each ACKCFE_Det element adds one item, read from 1 to Count. The list is created empty, so
      /// a document without details yields Count 0.
      /// </summary>
      [XmlElement("ACKCFE_Det")]
      public GXBaseCollection<SdtACKCFE_ACKCFE_Det> gxTpr_Ackcfe_det { get; set; } = new GXBaseCollection<SdtACKCFE_ACKCFE_Det>();
   }

   public class SdtACKCFE_Caratula
   {
      [XmlElement("RUCEmisor")]
      public string gxTpr_Rucemisor { get; set; } = "";

      [XmlElement("IDEmisor")]
      public long gxTpr_Idemisor { get; set; }
   }

   public class SdtACKCFE_ACKCFE_Det
   {
      [XmlElement("TipoCFE")]
      public short gxTpr_Tipocfe { get; set; }

      [XmlElement("Serie")]
      public string gxTpr_Serie { get; set; } = "";

      [XmlElement("NroCFE")]
      public long gxTpr_Nrocfe { get; set; }

      [XmlElement("Estado")]
      public string gxTpr_Estado { get; set; } = "";
   }

}
