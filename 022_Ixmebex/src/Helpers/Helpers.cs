/*
 * Gathers static helpers for a Windows Forms program: timing between named events on the console,
 * mapping enum values to and from their DescriptionAttribute text, reading text files as lists of
 * non-comment lines and splitting delimited values, checking and marshalling to the UI thread,
 * color conversion and rounded-rectangle paths, an XML-serializable dictionary, thread starters,
 * and two queues drained by worker threads. The description lookups go through GetEnumCacheByType,
 * which builds one shared static map per enum type on first use and reuses it afterwards. ReadFile
 * hands its open stream to ReadStream, which passes every line through NormalizeLine before
 * keeping it. TimedQueue and ThreadQueue each start their worker through SimpleThread, log handler
 * exceptions through WindowsEvent.Log and keep going.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Media;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml;
using System.Drawing;
using System.Threading;
using System.Reflection.Emit;
using System.Linq;
using System.Collections.Concurrent;

namespace Ixmebex.Helpers
{
    /// <summary>
    /// Measures wall-clock time between consecutive named events and prints it to the console; all
    /// state is static, so every caller in the process shares one interval.
    /// </summary>
    public class DebugTimer
    {
        private static Stopwatch							sw;
        private static string      							lastEvent;

        /// <summary>
        /// The stopwatch starts when the type is first used, but nothing is printed until a second
        /// Mark follows a first one, because lastEvent begins as null.
        /// </summary>
        static DebugTimer()
        {
            sw											= new Stopwatch();
            lastEvent									= null;
            
            sw.Start();
        }
        
        /// <summary>
        /// Prints the milliseconds since the previous Mark with both event names, then restarts
        /// timing. Example: Mark("load") then Mark("draw") 40 ms later prints "Elapsed : 40 [load]
        /// - [draw]"; a Mark right after UnMark only records its name.
        /// </summary>
        public static void									Mark( string eventName )
        {
            if( lastEvent!=null )
            {
                long nElapsed							= sw.ElapsedMilliseconds;
                System.Console.WriteLine( "Elapsed : " + nElapsed.ToString() + " [" + lastEvent + "] - [" + eventName + "]" );
            }

            lastEvent									= eventName;
            // Restarting here means each printed figure covers one interval, not the time since
            // startup.
            sw.Restart();
        }

        /// <summary>
        /// Clears the previous event name without stopping the stopwatch, so the next Mark starts a
        /// fresh interval instead of reporting time across the gap.
        /// </summary>
        public static void UnMark()
        {
            lastEvent									= null;
        }
    }
    /// <summary>
    /// Pairs an enum value with its description text so a list control can show the text while
    /// callers read the enum back from Value.
    /// </summary>
    public class ComboEnumItem
    {
        public string Text		{ get; set; }
        public object Value		{ get; set; }

        public ComboEnumItem(System.Enum originalEnum)
        {
            Value										= originalEnum;
            // Text becomes an empty string when the value has no DescriptionAttribute, since the
            // lookup returns "" when nothing matches.
            Text										= EnumSupport.GetDescriptionAttributeFromEnumValue(originalEnum);
           
        }

        /// <summary>
        /// Returning Text makes controls that display items by ToString show the description rather
        /// than the enum name.
        /// </summary>
        public override string ToString()
        {
            return Text.ToString ();
        }
    }
    public class EnumSupport
    {
        /// <summary>
        /// Maps each enum type to a dictionary from description text to enum value; filled lazily
        /// by GetEnumCacheByType and never cleared.
        /// </summary>
        private static Dictionary<Type, Dictionary<String, Enum>>	enumCache = new Dictionary<Type, Dictionary<String, Enum>>();

        /// <summary>
        /// Returns the description of a value, or the comma-joined descriptions of a combined flags
        /// value. ToString yields names such as "Read, Write"; each trimmed name is matched against
        /// the cached values' names and the matching descriptions are joined with ", ", while names
        /// with no description are left out. Example: Read described "R" and Write described "W"
        /// give "R, W". A value with no match gives "".
        /// </summary>
        public static string GetDescriptionAttributeFromEnumValue( Enum enumValue )
        {
            string sDescription									= "";
            
            try
            {
				string[] enumConcatenated						= enumValue.ToString().Split(new string[] { "," }, StringSplitOptions.None);

                Dictionary<string, Enum> cachedEnum				= GetEnumCacheByType(enumValue.GetType());

				
				foreach (string s in enumConcatenated)
				{
					string t									= s.Trim();
					foreach (KeyValuePair<string, Enum> kvp in cachedEnum)
                    {
                        // Matching is a linear scan of the cache for each name, and the first
                        // cached entry whose name equals it wins.
                        if (kvp.Value.ToString() == t)
                        { 
							// Both branches break after the first hit, so each flag name
							// contributes at most one description.
							if (sDescription.Length>0)
							{
								sDescription					+= ", " + kvp.Key;
								break;
							}
							sDescription						= kvp.Key;
							break;
						}
					}
				}
			}
			catch (Exception )
            {
            }
            
            return				sDescription;
        }

        /// <summary>
        /// Lists every description known for the type, in the cache's enumeration order. If
        /// building the cache throws, the exception is swallowed and an empty array is returned.
        /// </summary>
        public static string[]									GetDescriptionAttributesFromEnumType( Type enumType )
        {
            List<string>										listDescriptions	= new List<string>();
            
			try
			{
				Dictionary<string, Enum> cachedEnum				= GetEnumCacheByType( enumType );
				foreach( string sKey in cachedEnum.Keys )
					listDescriptions.Add( sKey );
			}
			catch (Exception )
            {
            }

            return				listDescriptions.ToArray();
        }
        
        /// <summary>
        /// Like GetDescriptionAttributesFromEnumType but skips descriptions found in sUnwantedItems
        /// using ordinal string equality; a null list throws on the first key and the method
        /// returns an empty array.
        /// </summary>
        public static string[]									GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted( Type enumType, List<string> sUnwantedItems )
        {
            List<string>										listDescriptions	= new List<string>();

			try
			{
				Dictionary<string, Enum> cachedEnum				= GetEnumCacheByType( enumType );
				foreach( string sKey in cachedEnum.Keys )
				{
					if( !sUnwantedItems.Contains(sKey) )
						listDescriptions.Add( sKey );
				}
			}
			catch (Exception )
            {
            }
            
            return				listDescriptions.ToArray();
        }
        
        /// <summary>
        /// Single-exclusion variant; the comparison is an exact, case-sensitive string match.
        /// </summary>
        public static string[]									GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted( Type enumType, string sUnwanted )
        {
            List<string>										listDescriptions	= new List<string>();

			try
			{
				Dictionary<string, Enum> cachedEnum				= GetEnumCacheByType( enumType );
				foreach( string sKey in cachedEnum.Keys )
				{
					if( sKey!=sUnwanted )
						listDescriptions.Add( sKey );
				}
			}
			catch (Exception )
            {
            }
            
            return				listDescriptions.ToArray();
        }
                
        /// <summary>
        /// Builds one ComboEnumItem per value from Enum.GetValues, so values without a description
        /// are included with empty Text. A non-enum type makes GetValues throw, giving an empty
        /// array.
        /// </summary>
        public static ComboEnumItem[]							GetComboEnumItemsFromEnumType( Type enumType )
        {
            List<ComboEnumItem>									listComboEnums		= new List<ComboEnumItem>();

			try
			{
				Array enumItems									= Enum.GetValues(enumType);
				for( int nItem=0; nItem<enumItems.Length; nItem++ )
					listComboEnums.Add( new ComboEnumItem( (Enum)enumItems.GetValue(nItem) ) );
			}
			catch (Exception )
            {
            }
            
            return				listComboEnums.ToArray();
        }
        
        /// <summary>
        /// Excludes values by List.Contains, which compares boxed enums with Equals, so an entry
        /// only matches a value of the same enum type and the same underlying number.
        /// </summary>
        public static ComboEnumItem[]							GetComboEnumItemsFromEnumTypeAndRemoveUnwanted( Type enumType, List<System.Enum> sUnwantedItems )
        {
            List<ComboEnumItem>									listComboEnums		= new List<ComboEnumItem>();

			try
			{
				Array enumItems									= Enum.GetValues(enumType);
				for( int nItem=0; nItem<enumItems.Length; nItem++ )
				{
					System.Enum e								= (System.Enum)enumItems.GetValue(nItem);
					if (!sUnwantedItems.Contains(e))
						listComboEnums.Add( new ComboEnumItem(e) );
				}
			}
			catch (Exception )
            {
            }
            
            return				listComboEnums.ToArray();
        }

        /// <summary>
        /// Reverse lookup from description text to enum value, or null when no field carries that
        /// description. A null or empty description is looked up as "Unknown", so it resolves only
        /// if some field is described exactly "Unknown". Failures are logged under this method's
        /// name and also yield null.
        /// </summary>
        public static Enum										GetEnumFromDescriptionAttribute( Type enumType, string sDescription )
        {
            Enum												eType				= null;
            
			try
			{
				Dictionary<String, Enum>						cachedEnum			= GetEnumCacheByType( enumType );

				if( string.IsNullOrEmpty(sDescription) )
					sDescription								= "Unknown";

				cachedEnum.TryGetValue( sDescription, out eType );
			}
			catch( Exception ex )
			{
				WindowsEvent.Log( ex, "EnumSupport.GetEnumFromDescriptionAttribute" );
				eType										= null;
			}

			return				eType;
        }
        
        /// <summary>
        /// Builds the description map on the first request for a type by reflecting over its public
        /// fields. Only fields with a DescriptionAttribute that pass the Literal check are added,
        /// each turned into a value by parsing its field name. When two fields share a description,
        /// the later field in GetFields order overwrites the earlier.
        /// </summary>
        static Dictionary<String, Enum>						GetEnumCacheByType( Type enumType )
        {
            Dictionary<String, Enum>							dictFound;
            
            if( !enumCache.TryGetValue( enumType, out dictFound ) )
            {
				dictFound										= new Dictionary<String, Enum>();
											
				FieldInfo[] fieldInfo							= enumType.GetFields();
	            
				foreach( FieldInfo field in fieldInfo )
				{
					DescriptionAttribute[] attributes			= (DescriptionAttribute[])field.GetCustomAttributes( typeof(DescriptionAttribute), false );

					if( attributes.Length>0 )
					{
						// The Literal check keeps out fields that are not constants.
						if ( (field.Attributes & FieldAttributes.Literal) == FieldAttributes.Literal )
							dictFound[ attributes[0].Description ]	= (Enum)Enum.Parse( enumType, field.Name );
					}
				}

                // The map is stored only after it is fully built, so a type whose build throws is
                // tried again on the next call.
                enumCache.Add(enumType, dictFound);
            }
            
            return				dictFound;
        }

        /// <summary>
        /// Parses a constant name into T and reports whether it succeeded. Enum.IsDefined with a
        /// string checks names case-sensitively, so "1" or a wrong-cased name returns false rather
        /// than parsing. A null value or a non-enum T throws inside the try, which is traced and
        /// also returns false; on any failure result stays default(T).
        /// </summary>
        public static bool									TryParse<T>( string value, out T result ) where T : struct
        {
            bool											bReturn				= false;
            result										= new T( );

			try
			{
				if( Enum.IsDefined(typeof(T), value) )
				{
					result									= (T)Enum.Parse(typeof(T), value, false);
					bReturn									= true;
				}
			}
			catch (Exception ex)
            {
				System.Diagnostics.Trace.WriteLine ("EnumSupport.TryParse<T>() exception.  Details: " + ex.ToString()) ;

                bReturn = false;
            }            

            return bReturn;
        }    
    }
    /// <summary>
    /// Reads line-oriented text and splits delimited lines into numbers or tokens.
    /// </summary>
    public class CSVSupport
    {

        /// <summary>
        /// Opens the file read-only while letting others read it, and returns whatever ReadStream
        /// collected; a file that cannot be opened is logged and yields an empty list.
        /// </summary>
        public static List< string >						ReadFile( string sFileName, bool bRemoveWhiteSpace )
        {
            List< string >									csvResults				= new List<string>();

			try
			{
				using( FileStream m_CSVFileStream				= new FileStream( sFileName, FileMode.Open, FileAccess.Read, FileShare.Read ) )
				{
					if( m_CSVFileStream!=null )
					{
						csvResults								= ReadStream( m_CSVFileStream, bRemoveWhiteSpace );
						m_CSVFileStream.Close();
					}
				}
			}
			catch (Exception ex)
            {
                WindowsEvent.Log( ex );
            }
           
            return csvResults;
        }
        
        /// <summary>
        /// Reads every line, normalizes it and keeps it only if anything is left, so comment lines
        /// and blank lines are dropped. Closing the reader in finally also closes the stream passed
        /// in, so the caller cannot reuse it. An exception midway is logged and the lines read so
        /// far are returned.
        /// </summary>
        public static List< string >						ReadStream( System.IO.Stream stream, bool bRemoveWhiteSpace )
        {
			List<string>									Results				= new List<string>();

			StreamReader									sr					= new StreamReader( stream );
			if( sr!=null )
			{
				try
				{
					string										sLine;
					while( ( sLine = sr.ReadLine() )!=null )
					{
						NormalizeLine( ref sLine );

						if( sLine.Length>0 )
						{
							// NormalizeLine has already turned tabs into spaces, so removing
							// spaces here removes tabs too. Example: "  a\tb c " becomes "a   b
							// c" and then "abc".
							if( bRemoveWhiteSpace )
								sLine								= sLine.Replace( " ", "" );

							Results.Add( sLine );
						}
					}
				}
				catch( Exception ex )
				{
					WindowsEvent.Log( ex );
				}
				finally
				{
					sr.Close();
				}
			}

            return Results ;
        }
        
        /// <summary>
        /// Parses numbers separated by sDelim with a single regex match. The leading space and the
        /// appended delimiter make the last value end with a delimiter like the others, so the
        /// repeated group covers every value, and Group 1's Captures hold one entry per repetition.
        /// Example: "1.5, 2,3" with "," becomes " 1.5, 2,3," and yields 1.5, 2 and 3.
        /// </summary>
        public static List<double> DelimitedDoublesToList(string sLine, string sDelim)
        {

            List<double> list = new List<double>();

			try
			{
				sLine = " " + sLine + sDelim;
				// Only unsigned digits with an optional fractional part match, and sDelim goes
				// into the pattern unescaped, so a delimiter that is a regex metacharacter acts as
				// pattern syntax. The match ends at the first token that is not a number: "1,x,2"
				// yields only 1.
				String regexString = "(?:\\s*([0-9]+(?:\\.[0-9]*)?)\\s*" + sDelim + "\\s*)+";
				Regex regex = new Regex(regexString, RegexOptions.Singleline);

				Match m = regex.Match(sLine);

				if (m.Success)
				{
					CaptureCollection cc = m.Groups[1].Captures;
					foreach (Capture c in cc)
					{
						// Invariant culture makes '.' the decimal separator regardless of the
						// machine's locale.
						double d = Convert.ToDouble(c.ToString(), System.Globalization.CultureInfo.InvariantCulture);
						list.Add(d);
					}
					// No match returns null, as does any exception, whereas DelimitedStringsToList
					// returns an empty list in those cases.
					return list;
				}
				else
				{
					return null;
				}
			}
			catch (Exception ex)
            {
                WindowsEvent.Log( ex );
				return null;
            }
        }

        /// <summary>
        /// Splits a delimited line into tokens with the same appended-delimiter technique as
        /// DelimitedDoublesToList. Tokens may contain letters, digits and the punctuation in the
        /// character class; a space inside a token or any character outside the class ends the
        /// match, so later tokens are lost. Example: "a, b;c" with "," yields "a" and "b;c". No
        /// match or an exception gives an empty list.
        /// </summary>
        public static List<string> DelimitedStringsToList(string sLine, string sDelim)
        {
            List<string> items = new List<string>();

			try
			{
				sLine = " " + sLine + sDelim;
				Regex regex = new Regex("(?:\\s*([A-Za-z0-9_\\.\"'$%^*\\(\\)\\-+=\\[\\]\\{\\};:@#<>?\\\\/]+)\\s*" + sDelim + "\\s*)+", RegexOptions.Singleline);
				Match m = regex.Match(sLine);

				if (m.Success)
				{
					CaptureCollection cc = m.Groups[1].Captures;
					foreach (Capture c in cc)
					{
						items.Add(c.ToString());
					}
				}
			}
			catch (Exception ex)
            {
                WindowsEvent.Log( ex );
				items.Clear( );
            }

            return items;

        }

        /// <summary>
        /// Treats a line starting with ';' or "//" in its very first column as a comment and
        /// empties it; a marker after leading whitespace is not caught, because the check runs
        /// before trimming. Other lines are trimmed, then each space and each tab becomes three
        /// spaces. Example: " x\ty " becomes "x   y".
        /// </summary>
        public static void									NormalizeLine( ref string sLine )
        {
            if( sLine.Length>=1 )
            {
                if( sLine[0].Equals(';') )
                {
                    sLine										= "";
                    return;
                }
            }
            if( sLine.Length>=2 )
            {
                if( sLine[0].Equals('/') )
                { 
                    if( sLine[1].Equals('/') )
                    {
                        sLine								= "";
                        return;
                    }
                }
            }
            
            {
                string									s				= sLine.Trim();
                // Spaces are expanded before tabs, so the three spaces that replace a tab are not
                // expanded again.
                string                                  s2 = s.Replace(" ", "   ");
                
                sLine										= s2.Replace( "\t", "   " );
			}
        }
    }
	
    
    /// <summary>
    /// Answers whether a caller must marshal to the UI thread, preferring a registered main window
    /// over the control passed in.
    /// </summary>
    public class FormHelper
    {
        private static Form		g_MainUIWindow;
        
        /// <summary>
        /// Once set, InvokeRequired checks this form on every call and ignores the control
        /// argument.
        /// </summary>
        public static void SetMainUIWindow( Form fm )
        {
			g_MainUIWindow							= fm;
        }

        /// <summary>
        /// Queues the delegate on the control's thread without waiting; if BeginInvoke throws, for
        /// example because the control has no window handle yet, null is returned and the exception
        /// is discarded.
        /// </summary>
        public static IAsyncResult			BeginInvoke(Control ctrl, Delegate del, params object[] args)
        {
			try
			{
				return ctrl.BeginInvoke(del, args);
			}
			catch (Exception)
			{
			}
			
			return null;
        }

        /// <summary>
        /// Without a registered main window, climbs Parent links to the top-level control and
        /// returns its InvokeRequired. A null control is logged and returns false.
        /// </summary>
        public static bool InvokeRequired(Control ctl)
        {
            if (g_MainUIWindow != null)
            {
				return g_MainUIWindow.InvokeRequired;
            }
            else
            {
                if (ctl != null)
                {
                    Control rootCtrl						= ctl;

                    if (rootCtrl != null)
                    {
                        int nLevel = 0;
                        while (rootCtrl.Parent != null)
                        {
                            rootCtrl						= rootCtrl.Parent;
                            nLevel++;
                        }

                        bool bIsHandleCreated				= rootCtrl.IsHandleCreated;
                        bool bNeedsInvoke					= rootCtrl.InvokeRequired;

						string sDBG							= FormHelper.GetStackTrace( 15 );

                        return bNeedsInvoke;
                    }
                    else
                    {
                        WindowsEvent.Log("FormHelper.InvokeRequired : Control has no containing form : " + ctl.ToString(), EventLogEntryType.Warning);
                        return false;
                    }
                }
                else
                {
                    WindowsEvent.Log("FormHelper.InvokeRequired : Control is null : ");
					return false;
                }
            }
        }
		
		/// <summary>
		/// Formats up to nMaxDepth-1 frames of the current stack, one tagged line each with file
		/// name, line number and method. Frame 0 is this method, so the loop starts at 1. The loop
		/// stops after the first frame without source file information, which is still written out.
		/// </summary>
		private static string GetStackTrace(int nMaxDepth)
		{
			string						s						= string.Empty;
			StackTrace					stackTrace				= new StackTrace (true);

			s	+= "\nGGG:----- Begin Stack --------\n";

			for (int i = 1; i < stackTrace.FrameCount && i < nMaxDepth; i++)
			{
				StackFrame				stackFrame				= stackTrace.GetFrame (i);					// Have to use actual frame - stackTrace.GetFrames() actually results in new set of frames being found and discards built up stack

				string					fileName				= stackFrame.GetFileName();

				s	+= string.Format ("GGG:{0}, {1}, {2}\n", Path.GetFileName (fileName), stackFrame.GetFileLineNumber(), stackFrame.GetMethod());

				if (fileName == null || fileName == "")
				{
					break;
				}
			}

			s	+= "GGG:-----   End Stack --------\n";
			return s;
		}
	}
	
    
    /// <summary>
    /// Converts colors between System.Drawing and WPF and builds rounded-rectangle outlines for
    /// GDI+ drawing.
    /// </summary>
    public class GraphicsSupport
    {
		/// <summary>
		/// Copies the four 8-bit channels directly, so the conversion is exact in both directions.
		/// </summary>
		public static System.Windows.Media.Color Convert(System.Drawing.Color c)
		{
			return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
		}

		public static System.Drawing.Color Convert(System.Windows.Media.Color c)
		{
			return System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B);
		}
        
        /// <summary>
        /// Traces the outline clockwise from the top-left corner: each corner is a 90-degree arc in
        /// a square of side 2*cornerRadius, with lines along the edges between arcs. Within one
        /// figure GDI+ connects each segment's end to the next segment's start, and CloseFigure
        /// joins the last point back to the first. Example: rect (0,0,100,50) with radius 10 puts
        /// the arc squares at (0,0), (80,0), (80,30) and (0,30). The caller owns the returned path
        /// and should dispose it.
        /// </summary>
        public static System.Drawing.Drawing2D.GraphicsPath CreateRoundedRectanglePath(RectangleF rect, float cornerRadius)
        {
            System.Drawing.Drawing2D.GraphicsPath		roundedRect		= new System.Drawing.Drawing2D.GraphicsPath();

                            roundedRect.AddArc(rect.X, rect.Y, cornerRadius * 2, cornerRadius * 2, 180, 90);
							roundedRect.AddLine(rect.X + cornerRadius, rect.Y, rect.Right - cornerRadius * 2, rect.Y);
                            roundedRect.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y, cornerRadius * 2, cornerRadius * 2, 270, 90);
							roundedRect.AddLine(rect.Right, rect.Y + cornerRadius * 2, rect.Right, rect.Y + rect.Height - cornerRadius * 2);
                            roundedRect.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y + rect.Height - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 0, 90);
							roundedRect.AddLine(rect.Right - cornerRadius * 2, rect.Bottom, rect.X + cornerRadius * 2, rect.Bottom);
                            roundedRect.AddArc(rect.X, rect.Bottom - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 90, 90);
							roundedRect.AddLine(rect.X, rect.Bottom - cornerRadius * 2, rect.X, rect.Y + cornerRadius * 2);

                            roundedRect.CloseFigure();
            return				roundedRect;
        }

        /// <summary>
        /// Integer overload with the same outline, using whole-pixel coordinates.
        /// </summary>
        public static System.Drawing.Drawing2D.GraphicsPath CreateRoundedRectanglePath(Rectangle rect, int cornerRadius)
        {
            System.Drawing.Drawing2D.GraphicsPath		roundedRect	= new System.Drawing.Drawing2D.GraphicsPath();

                            roundedRect.AddArc(rect.X, rect.Y, cornerRadius * 2, cornerRadius * 2, 180, 90);
							roundedRect.AddLine(rect.X + cornerRadius, rect.Y, rect.Right - cornerRadius * 2, rect.Y);
                            roundedRect.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y, cornerRadius * 2, cornerRadius * 2, 270, 90);
							roundedRect.AddLine(rect.Right, rect.Y + cornerRadius * 2, rect.Right, rect.Y + rect.Height - cornerRadius * 2);
                            roundedRect.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y + rect.Height - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 0, 90);
							roundedRect.AddLine(rect.Right - cornerRadius * 2, rect.Bottom, rect.X + cornerRadius * 2, rect.Bottom);
                            roundedRect.AddArc(rect.X, rect.Bottom - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 90, 90);
							roundedRect.AddLine(rect.X, rect.Bottom - cornerRadius * 2, rect.X, rect.Y + cornerRadius * 2);

                            roundedRect.CloseFigure();
            return				roundedRect;
        }
    }
    
    
	
	internal class Maths
	{
        /// <summary>
        /// Remainder of x divided by y with the quotient truncated toward zero, so the result takes
        /// the sign of x. Example: fmod(-7, 3) is -7 - 3*(-2) = -1, and fmod(7.5, 2) is 1.5. A zero
        /// divisor returns NaN explicitly.
        /// </summary>
        public static double fmod(double x, double y)
        {
			if( y==0 )
				return double.NaN;
            return x - (y * System.Math.Truncate(x / y));
        } 
	}
    
	/// <summary>
	/// Adds XML serialization to a Dictionary by writing each pair as an item element holding a key
	/// element and a value element, each containing the output of an XmlSerializer for its type.
	/// </summary>
	[XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue>
        : Dictionary<TKey, TValue>, IXmlSerializable
    {
        #region IXmlSerializable Members
        /// <summary>
        /// Returning null follows the IXmlSerializable convention that the schema is not supplied
        /// this way.
        /// </summary>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the pairs written by WriteXml into this dictionary, adding to any entries already
        /// present; a duplicate key makes Add throw. The reader must be positioned on the wrapper
        /// element, which is consumed through its end tag so the caller continues after it.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            XmlSerializer keySerializer							= new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer						= new XmlSerializer(typeof(TValue));

            bool wasEmpty										= reader.IsEmptyElement;
            reader.Read();

            // A self-closing wrapper such as <dictionary/> has no end tag, so returning right
            // after the first Read avoids the final ReadEndElement.
            if (wasEmpty)
                return;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");

                reader.ReadStartElement("key");
                TKey key										= (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("value");
                TValue value									= (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                this.Add(key, value);

                reader.ReadEndElement();
                // Skips whitespace between items so the loop condition sees the next item or the
                // wrapper's end tag.
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the item elements; the wrapper element is written by whoever calls WriteXml,
        /// such as an XmlSerializer handling this type.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer							= new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer						= new XmlSerializer(typeof(TValue));

            foreach (TKey key in this.Keys)
            {
                writer.WriteStartElement("item");

                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement("value");
                TValue value									= this[key];
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
        #endregion
    }

    /// <summary>
    /// Creates, configures, starts and returns a thread in one call; by default these are
    /// background threads, so they do not keep the process alive once foreground threads end.
    /// </summary>
    public static class SimpleThread
    {
        public static Thread Start(ThreadStart tp, bool bRunInBackground = true, string sName = "")
        {
            Thread						thread					= new Thread(tp) { IsBackground = bRunInBackground, Name = sName};
            thread.Start();

            return thread;
        }

        public static Thread Start(ThreadStart tp, ThreadPriority priority, bool bRunInBackground = true, string sName = "")
        {
            Thread						thread					= new Thread(tp) { Priority = priority, IsBackground = bRunInBackground, Name = sName };
            thread.Start();

            return thread;
        }

        /// <summary>
        /// The object o is handed to the thread's start method as its argument.
        /// </summary>
        public static Thread Start(ParameterizedThreadStart tp, object o, bool bRunInBackground = true, string sName = "")
        {
            Thread						thread					= new Thread(tp) { IsBackground = bRunInBackground, Name = sName };
            thread.Start(o);

            return thread;
        }

        public static Thread Start(ParameterizedThreadStart tp, object o, ThreadPriority priority, bool bRunInBackground = true, string sName = "")
        {
            Thread						thread					= new Thread(tp) { Priority = priority, IsBackground = bRunInBackground, Name = sName };
            thread.Start(o);

            return thread;
        }

        /// <summary>
        /// A string second argument selects this overload, since the earlier overloads expect a
        /// bool in that position.
        /// </summary>
        public static Thread Start(ThreadStart tp, string sName, ThreadPriority priority = ThreadPriority.Normal, bool bRunInBackground = true)
        {
            Thread						thread					= new Thread(tp) { Name = sName, IsBackground = bRunInBackground};
            thread.Start();

            return thread;
        }
    }
	
	/// <summary>
	/// Collects items from any thread and hands them to a handler on one worker thread in batches,
	/// one batch per Timeout interval, then reports how many were in the batch.
	/// </summary>
	public class TimedQueue<T>
    {
	    private readonly ConcurrentQueue<T>							m_serviceQueue		= new ConcurrentQueue<T>();
	    /// <summary>
	    /// Only waited on in this class and never set here, so each WaitOne lasts the full Timeout.
	    /// </summary>
	    private readonly AutoResetEvent								m_autoResetEvent	= new AutoResetEvent(false);
        private bool												m_bServiceQueue;
        private readonly Func<T, bool>								m_eventHandler;
		private readonly Func<int, bool>							m_eventComplete;
        private TimeSpan											Timeout { get; set; }

        /// <summary>
        /// A null handler is logged and no worker starts, so queued items are never processed. The
        /// worker thread is named after the handler's method.
        /// </summary>
        public TimedQueue( Func<T, bool> eventHandler, Func<int, bool> completeEvent, TimeSpan timeout)
        {
            Timeout												= timeout;

            if (eventHandler != null)
            {
				m_bServiceQueue									= true;
                m_eventHandler									= eventHandler;
				m_eventComplete									= completeEvent;
                SimpleThread.Start( ServiceTimeQueue, eventHandler.Method.Name, ThreadPriority.Normal, true);
            }
            else
            {
                WindowsEvent.Log("ThreadQueue created with 'null' EventHandler");
            }
        }
        
        /// <summary>
        /// Only clears the flag; the worker exits once its current wait and drain finish, up to one
        /// Timeout later, and items still queued are not processed.
        /// </summary>
        public void											Shutdown()
        {
            m_bServiceQueue										= false;
        }

        public void											QueueItem(T item)
        {
            m_serviceQueue.Enqueue(item);
        }
        
        /// <summary>
        /// Each pass waits one Timeout, drains everything now in the queue through the handler, and
        /// calls the completion callback with the count. Handler return values are ignored and
        /// exceptions are logged per item, so one failing item does not stop the rest.
        /// </summary>
        private void ServiceTimeQueue()
        {
			while( m_bServiceQueue )
			{
				m_autoResetEvent.WaitOne( Timeout );

				T										item;
				// The count is taken before draining, so items added during the drain are handled
				// but not counted. Example: with 3 queued and 1 added mid-drain, the handler runs
				// 4 times and the callback receives 3.
				int										nCount		= m_serviceQueue.Count;
                while ( m_serviceQueue.TryDequeue(out item) )
				{
					try
					{
						m_eventHandler.Invoke( item );
					}
					catch ( Exception ex )
					{
						WindowsEvent.Log(ex);
					}
				}

				if( nCount>0 )
					if( m_eventComplete!=null )
						m_eventComplete.Invoke( nCount );
			}
		}
    }	
	
    /// <summary>
    /// Bounded producer/consumer queue whose single worker thread passes each item to a handler as
    /// it arrives.
    /// </summary>
    public class ThreadQueue<T>
    {
        /// <summary>
        /// Last reported full state, kept so that a full queue is logged once per run of rejections
        /// rather than for each one.
        /// </summary>
        private bool												m_bQueueFull;
        private Func<T, bool>										m_EventHandler;
        private BlockingCollection<T>								m_ServiceQueue;
        private string												sMethodName						= string.Empty;
		private volatile bool										m_bServiceQueue;

        /// <summary>
        /// The queue holds at most nMaxQueueDepth items; BlockingCollection rejects a capacity
        /// below 1 with an exception from this constructor.
        /// </summary>
        public ThreadQueue( Func<T, bool> EventHandler, int nMaxQueueDepth=100 )
        {

            m_ServiceQueue										= new BlockingCollection<T>( nMaxQueueDepth );

            if (EventHandler != null)
            {
                m_EventHandler									= EventHandler;
                m_bServiceQueue									= true;
                SimpleThread.Start(ServiceThreadQueue, EventHandler.Method.Name, ThreadPriority.Normal, true);
                WindowsEvent.Log("ThreadQueue ServiceThreadQueue thread started", EventLogEntryType.Information);
            }
            else
            {
                WindowsEvent.Log("ThreadQueue created with 'null' EventHandler");
            }
        }
        
        public void											Shutdown()
        {
            // Shutdown works by enqueuing default(T) as a sentinel, or for a value type T by
            // completing adding. Add blocks while the queue is at nMaxQueueDepth, so Shutdown can
            // wait until the handler frees a slot.
            if( default(T) == null )
                m_ServiceQueue.Add( default(T) );
            else
                m_ServiceQueue.CompleteAdding();
            WindowsEvent.Log("ThreadQueue Shutdown called", EventLogEntryType.Information);
        }

        /// <summary>
        /// TryAdd without a timeout returns at once, so when the queue is full the item is dropped
        /// and false is returned instead of waiting. When no handler was given, or after the worker
        /// has taken the stop item, nothing is queued.
        /// </summary>
        public bool											QueueItem( T item )
        {
            bool												bQueued				= false;

            if( m_bServiceQueue )
            {
				bQueued											= m_ServiceQueue.TryAdd( item );
				MonitorQueueFullError( !bQueued );
            }

            return												bQueued;
        }
        
        /// <summary>
        /// Logs only on the change from accepting to rejecting; a later successful add resets the
        /// state, so the next full spell is logged again.
        /// </summary>
        private void										MonitorQueueFullError( bool bQueueFull )
        {
            if( bQueueFull != m_bQueueFull )
            {
                m_bQueueFull									= bQueueFull;

                if( bQueueFull )
                    WindowsEvent.Log( "QueueItem : Queue FULL!" );
            }
        }
        
        /// <summary>
        /// Runs on its own thread until it takes a null item or, for a value type T, until the
        /// completed queue is empty. QueueItem accepts items once the constructor has set
        /// m_bServiceQueue.
        /// </summary>
        private void ServiceThreadQueue()
        {
			m_bServiceQueue										= true;

			while( m_bServiceQueue )
			{
                T												item;
                // With a -1 timeout TryTake waits indefinitely and returns false only once adding
                // has been completed and the queue is empty.
                if( !m_ServiceQueue.TryTake( out item, -1 ) )
                {
                    m_bServiceQueue								= false;
                    continue;
                }

                // For a value type T this test is always true, so such queues stop only through
                // CompleteAdding.
                if( item != null )
				{
                    try
					{
						m_EventHandler.Invoke( item );
					}
					catch ( Exception ex )
					{
						WindowsEvent.Log(ex);
					}
				}
				else
				{
					// Items added after the null sentinel stay in the queue unprocessed.
					m_bServiceQueue								= false;
				}
			}
		}
    }	
}
