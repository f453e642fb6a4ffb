using System;
using System.IO;
using GeneXus.Application;
using GeneXus.Procedure;
namespace GeneXus.Programs {
   /// <summary>
   /// Appends a line with the time, the program name and the text to the file named by parameter
   /// ARCHIVODEBUG; nothing when that parameter is empty.
   /// </summary>
   public class prcdebugfile : GXProcedure
   {
      public prcdebugfile( IGxContext context )
      {
         this.context = context;
         IsMain = false;
      }

      public void execute( string aP0_Pgmname ,
                           string aP1_Texto )
      {
         this.AV8Pgmname = aP0_Pgmname;
         this.AV9Texto = aP1_Texto;
         initialize();
         executePrivate();
      }

      void executePrivate( )
      {
         new prcgetparm(context ).execute(  "ARCHIVODEBUG", out  AV10ArchivoDebug) ;
         if ( ! String.IsNullOrEmpty(AV10ArchivoDebug.Trim()) )
         {
            File.AppendAllText(AV10ArchivoDebug.Trim(), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + AV8Pgmname + " " + AV9Texto + Environment.NewLine);
         }
         cleanup();
      }

      public void cleanup( )
      {
         exitApplication();
      }

      public override void initialize( )
      {
         AV10ArchivoDebug = "";
      }

      private string AV8Pgmname ;
      private string AV9Texto ;
      private string AV10ArchivoDebug ;
   }

}
