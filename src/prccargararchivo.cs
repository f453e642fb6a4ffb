/*
 * Reads a whole file as text and reports absence through outputs instead of an exception. execute
 * resets text, message and flag, runs the check and copies all three back. A found file gives its
 * text, an empty message and false. A missing one gives empty text, a message naming the path, and
 * true.
 */
using System;
using System.IO;
using GeneXus.Application;
using GeneXus.Procedure;
namespace GeneXus.Programs {
   /// <summary>
   /// The text of a file; a missing file gives error true and a message that names it.
   /// </summary>
   public class prccargararchivo : GXProcedure
   {
      public prccargararchivo( IGxContext context )
      {
         this.context = context;
         IsMain = false;
      }

      public void execute( string aP0_Archivo ,
                           out string aP1_Texto ,
                           out string aP2_errorMsg ,
                           out bool aP3_error )
      {
         this.AV8Archivo = aP0_Archivo;
         this.AV9Texto = "" ;
         this.AV10errorMsg = "" ;
         this.AV11error = false ;
         initialize();
         executePrivate();
         aP1_Texto=this.AV9Texto;
         aP2_errorMsg=this.AV10errorMsg;
         aP3_error=this.AV11error;
      }

      void executePrivate( )
      {
         if ( File.Exists(AV8Archivo) )
         {
            // A file that disappears or cannot be read after the existence check makes ReadAllText
            // throw instead of setting the error flag.
            AV9Texto = File.ReadAllText(AV8Archivo);
         }
         else
         {
            AV10errorMsg = "No se encontro el archivo " + AV8Archivo;
            AV11error = true;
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

      private string AV8Archivo ;
      private string AV9Texto ;
      private string AV10errorMsg ;
      private bool AV11error ;
   }

}
