/*
 * XML mapping for an envelope acknowledgement. A Caratula carries receiver and issuer RUC as text,
 * a file name and a numeric issuer ID. A Detalle carries a state and a list of rejection reasons,
 * each a Motivo and a Glosa. Every string starts as "" and every nested object and collection is
 * created up front, so code reading an instance sees these defaults rather than null where nothing
 * was set.
 */
using System;
using System.Xml.Serialization;
using GeneXus.Application;
using GeneXus.Utils;
namespace GeneXus.Programs {
   /// <summary>
   /// Acknowledgement of an envelope: ACKSobre / Caratula, Detalle in namespace
   /// http://cfe.dgi.gub.uy.
   /// </summary>
   [XmlRoot("ACKSobre", Namespace = "http://cfe.dgi.gub.uy")]
   public class SdtACKSobre : GxUserType
   {
      public SdtACKSobre( )
      {
      }

      public SdtACKSobre( IGxContext context )
      {
      }

      [XmlElement("Caratula")]
      public SdtACKSobre_Caratula gxTpr_Caratula { get; set; } = new SdtACKSobre_Caratula();

      [XmlElement("Detalle")]
      public SdtACKSobre_Detalle gxTpr_Detalle { get; set; } = new SdtACKSobre_Detalle();
   }

   public class SdtACKSobre_Caratula
   {
      [XmlElement("RUCReceptor")]
      public string gxTpr_Rucreceptor { get; set; } = "";

      [XmlElement("RUCEmisor")]
      public string gxTpr_Rucemisor { get; set; } = "";

      [XmlElement("NomArch")]
      public string gxTpr_Nomarch { get; set; } = "";

      /// <summary>
      /// IDEmisor is the only numeric field of the Caratula; both RUC values stay as text and need
      /// converting before numeric use.
      /// </summary>
      [XmlElement("IDEmisor")]
      public long gxTpr_Idemisor { get; set; }
   }

   public class SdtACKSobre_Detalle
   {
      [XmlElement("Estado")]
      public string gxTpr_Estado { get; set; } = "";

      /// <summary>
      /// Each MotivosRechazo element adds one item; with none the list stays empty.
      /// </summary>
      [XmlElement("MotivosRechazo")]
      public GXBaseCollection<SdtACKMotivosRechazoCF> gxTpr_Motivosrechazo { get; set; } = new GXBaseCollection<SdtACKMotivosRechazoCF>();
   }

   public class SdtACKMotivosRechazoCF : GxUserType
   {
      public SdtACKMotivosRechazoCF( )
      {
      }

      public SdtACKMotivosRechazoCF( IGxContext context )
      {
      }

      [XmlElement("Motivo")]
      public string gxTpr_Motivo { get; set; } = "";

      [XmlElement("Glosa")]
      public string gxTpr_Glosa { get; set; } = "";
   }

}
