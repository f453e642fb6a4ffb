/*
 * Validates an XML string against one schema file registered for a namespace and reports the
 * outcome through an error flag and message, without touching any data store.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using GeneXus.Application;
using GeneXus.Procedure;
namespace GeneXus.Programs {
   /// <summary>
   /// Validates the XML against the schema file for the namespace; the first validation error, or
   /// XML that cannot be read, gives error true and its text.
   /// </summary>
   public class verificarelesquema : GXProcedure
   {
      public verificarelesquema( IGxContext context )
      {
         this.context = context;
         IsMain = false;
      }

      public void execute( string aP0_archivoDelEsquema ,
                           string aP1_nameSpace ,
                           string aP2_XML ,
                           out string aP3_errorMsg ,
                           out bool aP4_error )
      {
         this.AV8archivoDelEsquema = aP0_archivoDelEsquema;
         this.AV9nameSpace = aP1_nameSpace;
         this.AV10XML = aP2_XML;
         this.AV11errorMsg = "" ;
         this.AV12error = false ;
         initialize();
         executePrivate();
         aP3_errorMsg=this.AV11errorMsg;
         aP4_error=this.AV12error;
      }

      void executePrivate( )
      {
         XmlReaderSettings settings = new XmlReaderSettings { ValidationType = ValidationType.Schema };
         settings.Schemas.Add(AV9nameSpace, AV8archivoDelEsquema);
         // Only the first validation error is kept: once the flag is set the handler does nothing,
         // so later errors leave the message unchanged.
         settings.ValidationEventHandler += (sender, e) => {
            if ( ! AV12error )
            {
               AV11errorMsg = e.Message;
               AV12error = true;
            }
         };
         try
         {
            using ( XmlReader reader = XmlReader.Create(new StringReader(AV10XML), settings) )
            {
               // Reading every node to the end is what drives validation, since the handler is
               // raised during Read.
               while ( reader.Read() ) { }
            }
         }
         catch ( XmlException e )
         {
            // Malformed XML stops reading with XmlException, and its message replaces any
            // validation message already kept.
            AV11errorMsg = e.Message;
            AV12error = true;
         }
         cleanup();
      }

      public void cleanup( )
      {
         exitApplication();
      }

      public override void initialize( )
      {
      }

      private string AV8archivoDelEsquema ;
      private string AV9nameSpace ;
      private string AV10XML ;
      private string AV11errorMsg ;
      private bool AV12error ;
   }

}
