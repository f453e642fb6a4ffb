/*
 * Maps the Caratula of an incoming EnvioCFE_entreEmpresas document to properties, which
 * GxUserType.FromXml fills by XML name.
 */
using System;
using System.Xml.Serialization;
using GeneXus.Application;
using GeneXus.Utils;
namespace GeneXus.Programs {
   /// <summary>
   /// Envelope received from another company: EnvioCFE_entreEmpresas / Caratula in namespace
   /// http://cfe.dgi.gub.uy; what follows the Caratula is not read.
   /// </summary>
   [XmlRoot("EnvioCFE_entreEmpresas", Namespace = "http://cfe.dgi.gub.uy")]
   public class SdtEnvioCFE_entreEmpresas : GxUserType
   {
      /// <summary>
      /// XmlSerializer builds the instance through this parameterless constructor.
      /// </summary>
      public SdtEnvioCFE_entreEmpresas( )
      {
      }

      /// <summary>
      /// The context is not kept.
      /// </summary>
      public SdtEnvioCFE_entreEmpresas( IGxContext context )
      {
      }

      /// <summary>
      /// Without a Caratula element, the empty instance from this initializer stays.
      /// </summary>
      [XmlElement("Caratula")]
      public SdtEnvioCFE_entreEmpresas_Caratula gxTpr_Caratula { get; set; } = new SdtEnvioCFE_entreEmpresas_Caratula();
   }

   public class SdtEnvioCFE_entreEmpresas_Caratula
   {
      /// <summary>
      /// A missing element leaves "" here.
      /// </summary>
      [XmlElement("RutReceptor")]
      public string gxTpr_Rutreceptor { get; set; } = "";

      [XmlElement("RUCEmisor")]
      public string gxTpr_Rucemisor { get; set; } = "";

      /// <summary>
      /// A missing Fecha leaves DateTime.MinValue.
      /// </summary>
      [XmlElement("Fecha")]
      public DateTime gxTpr_Fecha { get; set; }
   }

}
