/*
 * Formats a long as at least 12 digits with leading zeros, so 345 becomes 000000000345.
 */
using System;
using GeneXus.Application;
using GeneXus.Procedure;
namespace GeneXus.Programs {
   /// <summary>
   /// The number as 12 digits, zero-padded.
   /// </summary>
   public class numerica12string : GXProcedure
   {
      public numerica12string( IGxContext context )
      {
         this.context = context;
         IsMain = false;
      }

      public void execute( long aP0_Numero ,
                           out string aP1_NumeroStr )
      {
         this.AV8Numero = aP0_Numero;
         initialize();
         executePrivate();
         aP1_NumeroStr=this.AV9NumeroStr;
      }

      void executePrivate( )
      {
         // D12 sets a minimum width, not a maximum, so a 13-digit number keeps all 13 digits, and
         // a negative one gets a minus sign before its 12 digits.
         AV9NumeroStr = AV8Numero.ToString("D12");
         cleanup();
      }

      public void cleanup( )
      {
         exitApplication();
      }

      public override void initialize( )
      {
         AV9NumeroStr = "";
      }

      private long AV8Numero ;
      private string AV9NumeroStr ;
   }

}
