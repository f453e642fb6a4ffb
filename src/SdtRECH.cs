/*
 * XML mapping for a list of rejected invoices: a RECH root holding repeated CFE elements, each
 * identified by type, series and number. The list starts empty, so a root without CFE elements
 * gives Count 0.
 */
using System;
using System.Xml.Serialization;
using GeneXus.Application;
using GeneXus.Utils;
namespace GeneXus.Programs {
   /// <summary>
   /// Invoices rejected by DGI: RECH / one or more CFE, in namespace http://cfe.dgi.gub.uy.
   /// </summary>
   [XmlRoot("RECH", Namespace = "http://cfe.dgi.gub.uy")]
   public class SdtRECH : GxUserType
   {
      public SdtRECH( )
      {
      }

      public SdtRECH( IGxContext context )
      {
      }

      [XmlElement("CFE")]
      public GXBaseCollection<SdtRECH_CFE> gxTpr_Cfe { get; set; } = new GXBaseCollection<SdtRECH_CFE>();
   }

   public class SdtRECH_CFE
   {
      [XmlElement("TipoCFE")]
      public short gxTpr_Tipocfe { get; set; }

      [XmlElement("Serie")]
      public string gxTpr_Serie { get; set; } = "";

      [XmlElement("NroCFE")]
      public long gxTpr_Nrocfe { get; set; }
   }

}
