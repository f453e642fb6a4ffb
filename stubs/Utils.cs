// Stand-in for the code generator's .NET utility library (not served by any registry here):
// string and number functions, regular expressions, the event log, and the bases of the
// structured data types (SDTs). Only the members that the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace GeneXus.Utils
{
   public static class StringUtil
   {
      // Right-aligned to the width, rounded to the given decimals: 42 at width 12 is ten spaces
      // and "42".
      public static string Str( decimal value, int length, int decimals ) =>
         Math.Round(value, decimals, MidpointRounding.AwayFromZero).ToString("F" + decimals, CultureInfo.InvariantCulture).PadLeft(length);

      public static string Trim( string s ) => s.Trim();
      public static string RTrim( string s ) => s.TrimEnd();
      public static string Upper( string s ) => s.ToUpperInvariant();
      public static int Len( string s ) => s.Length;
      public static int StrCmp( string a, string b ) => string.CompareOrdinal(a, b);

      // Positions count from 1; 0 when absent.
      public static int StringSearch( string s, string search, int from ) => s.IndexOf(search, from - 1, StringComparison.Ordinal) + 1;

      public static string Substring( string s, int from, int length )
      {
         int start = Math.Min(Math.Max(from - 1, 0), s.Length);
         return s.Substring(start, Math.Min(Math.Max(length, 0), s.Length - start));
      }
   }

   public static class NumberUtil
   {
      // Reads the number with the given decimal separator; text that is not a number reads as 0.
      public static decimal Val( string s, string decimalSeparator ) =>
         decimal.TryParse(s.Trim(), NumberStyles.Number, new NumberFormatInfo { NumberDecimalSeparator = decimalSeparator, NumberGroupSeparator = "" }, out decimal value) ? value : 0;
   }

   public static class GxRegex
   {
      public static bool IsMatch( string s, string pattern ) => Regex.IsMatch(s, pattern);
   }

   public static class GXUtil
   {
      public static void SaveToEventLog( string source, Exception e ) => Console.Error.WriteLine(source + ": " + e);
   }

   // Base of the SDTs: FromXml reads the XML with XmlSerializer, by the XML names of the
   // SDT's gxTpr_ members, and lets XML that it cannot read throw.
   public class GxUserType
   {
      public bool FromXml( string xml, string name )
      {
         object read = new XmlSerializer(GetType()).Deserialize(new StringReader(xml));
         foreach ( PropertyInfo p in GetType().GetProperties() )
            p.SetValue(this, p.GetValue(read));
         return true;
      }
   }

   public class GXBaseCollection<T> : IEnumerable<T>
   {
      private readonly List<T> items = new List<T>();

      public int Count => items.Count;

      // Counts from 1.
      public T Item( int i ) => items[i - 1];

      public void Add( T item ) => items.Add(item);

      public IEnumerator<T> GetEnumerator( ) => items.GetEnumerator();
      IEnumerator IEnumerable.GetEnumerator( ) => items.GetEnumerator();
   }
}
