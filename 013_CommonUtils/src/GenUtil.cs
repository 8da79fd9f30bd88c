/*
 * Shared helpers for the analyser programs. Messages go to a program's own OnMessageShow handler
 * when one is subscribed; otherwise they go to the WPF MessageBox, whose caption is the
 * MessageType name. The file helpers catch their own exceptions and report failure as null or
 * false, except CopyFolder. Text conversions use the invariant culture and fall back to 0. GetData
 * and SetData read and write public properties by name through reflection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

namespace CommonUtils
{
	/// <summary>
	/// General helpers shared by the analyser programs: messages, paths, files, conversions and
	/// property access by name.
	/// </summary>
	public static class GenUtil
	{
		/// <summary>
		/// The kind of message; it chooses the header, the icon and the buttons of the box.
		/// </summary>
		public enum MessageType
		{
			/// <summary>
			/// These member names become the caption of the standard box through
			/// eMsgType.ToString(), so renaming a member changes the header users see.
			/// </summary>
			error,
			information,
			warning,
			warningYesNo,
			warningOkCancel,
			warningYesNoCancel
		}

		/// <summary>
		/// Whatever the handler returns becomes the result of every Show method. ShowMessage always
		/// passes null as the sender.
		/// </summary>
		public delegate MessageBoxResult _OnMessageShow(object sender, Window wnd, MessageType eMsgType, string strMsg);

		/// <summary>
		/// A program that shows its own message box subscribes here; without a subscriber the
		/// standard MessageBox is shown.
		/// </summary>
		public static event _OnMessageShow OnMessageShow;

		#region Messages

		private static MessageBoxResult ShowMessage(Window wnd, MessageType eMsgType, string strMsg)
		{
			// The event is copied to a local first, so an unsubscribe between the null check and
			// the call cannot leave a null delegate to invoke.
			_OnMessageShow handler = OnMessageShow;
			if (handler != null)
			{
				return handler(null, wnd, eMsgType, strMsg);
			}

			MessageBoxButton buttons = MessageBoxButton.OK;
			MessageBoxImage image = MessageBoxImage.Information;
			// Any type without a case here, which is only information, keeps OK with the
			// Information icon. The plain warning type is the Yes/No question that
			// ShowConfirmationMessage relies on.
			switch (eMsgType)
			{
				case MessageType.error:
					image = MessageBoxImage.Error;
					break;
				case MessageType.warning:
					buttons = MessageBoxButton.YesNo;
					image = MessageBoxImage.Question;
					break;
				case MessageType.warningYesNo:
					buttons = MessageBoxButton.YesNo;
					image = MessageBoxImage.Warning;
					break;
				case MessageType.warningOkCancel:
					buttons = MessageBoxButton.OKCancel;
					image = MessageBoxImage.Question;
					break;
				case MessageType.warningYesNoCancel:
					buttons = MessageBoxButton.YesNoCancel;
					image = MessageBoxImage.Question;
					break;
			}
			if (wnd != null)
			{
				// With an owner window the box is modal to that window; without one it belongs to
				// no window.
				return MessageBox.Show(wnd, strMsg, eMsgType.ToString(), buttons, image);
			}
			return MessageBox.Show(strMsg, eMsgType.ToString(), buttons, image);
		}

		public static void ShowErrorMessage(string message)
		{
			ShowMessage(null, MessageType.error, message);
		}

		public static void ShowErrorMessage(Window wnd, string message)
		{
			ShowMessage(wnd, MessageType.error, message);
		}

		public static void ShowInformation(string message)
		{
			ShowMessage(null, MessageType.information, message);
		}

		// Yes/No question; returns the button pressed.
		public static MessageBoxResult ShowConfirmationMessage(string message)
		{
			return ShowMessage(null, MessageType.warning, message);
		}

		public static bool IsInvokeRequired()
		{
			// True when the caller is not on the WPF dispatcher thread and must marshal UI work
			// through Application.Current.Dispatcher.
			return !(System.Threading.Thread.CurrentThread.ManagedThreadId ==
				Application.Current.Dispatcher.Thread.ManagedThreadId);
		}

		#endregion

		#region Colours

		public static Color GetChildBGColor()
		{
			return Color.FromArgb(255, 217, 217, 217);
		}

		#endregion

		#region Paths and files

		// Folder of the program, without a trailing separator.
		public static string GetAppDirectory()
		{
			// BaseDirectory normally ends with a separator, so it is trimmed to let callers append
			// one themselves.
			return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
		}

		// The machine-wide data folder (%ProgramData%).
		public static string GetCommonDatabasePath()
		{
			// When the variable is unset or empty, the path comes from CommonApplicationData
			// instead.
			string strPath = Environment.GetEnvironmentVariable("ProgramData");
			if (string.IsNullOrEmpty(strPath))
			{
				strPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			}
			return strPath;
		}

		// The machine-wide documents folder.
		public static string GetCommonDataFilesPath()
		{
			return Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
		}

		// File name without folder and extension; both '\' and '/' separate folders.
		public static string GetFileName(string strFilePath)
		{
			if (string.IsNullOrEmpty(strFilePath))
			{
				return string.Empty;
			}
			// If there is no separator, LastIndexOfAny gives -1, so +1 starts at 0 and keeps the
			// whole string. For example, "C:\data\run.rst" becomes "run".
			string strName = strFilePath.Substring(strFilePath.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
			int nDot = strName.LastIndexOf('.');
			// A dot at index 0 is not treated as an extension, so ".cfg" stays ".cfg".
			return (nDot > 0) ? strName.Substring(0, nDot) : strName;
		}

		public static string[] GetFileNames(string strFolderPath, string strFileExtension)
		{
			// The extension argument is used as the search pattern, for example "*.rst". A missing
			// folder or a bad pattern returns null rather than an empty array, so callers must
			// check for null.
			string[] files = null;
			try
			{
				files = Directory.GetFiles(strFolderPath, strFileExtension, SearchOption.TopDirectoryOnly);
			}
			catch
			{
			}
			return files;
		}

		public static bool DeleteFile(string strFileName)
		{
			try
			{
				File.Delete(strFileName);
			}
			catch
			{
				return false;
			}
			return true;
		}

		// True when the file exists and can be opened for reading and writing.
		public static bool CheckFileAccess(string strFileName)
		{
			try
			{
				// FileShare.None makes the open fail while any other process holds the file, so
				// false covers both a missing file and a file in use.
				using (FileStream stream = File.Open(strFileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
				{
				}
			}
			catch
			{
				return false;
			}
			return true;
		}

		public static void ValidateDirectory(string strDirPath)
		{
			try
			{
				// Failures to create the folder are swallowed, so a caller that needs the folder
				// must check for it afterwards.
				if (!Directory.Exists(strDirPath))
				{
					Directory.CreateDirectory(strDirPath);
				}
			}
			catch (Exception e)
			{
				string strMessage = e.Message;
			}
		}

		// Copies the folder with its files and sub folders; existing files are overwritten.
		public static void CopyFolder(string strSourceFolder, string strDestFolder)
		{
			// Unlike the helpers above, this method does not catch anything, so an IO error aborts
			// the copy part way through and reaches the caller.
			Directory.CreateDirectory(strDestFolder);
			foreach (string strFile in Directory.GetFiles(strSourceFolder))
			{
				File.Copy(strFile, Path.Combine(strDestFolder, Path.GetFileName(strFile)), true);
			}
			foreach (string strFolder in Directory.GetDirectories(strSourceFolder))
			{
				CopyFolder(strFolder, Path.Combine(strDestFolder, Path.GetFileName(strFolder)));
			}
		}

		#endregion

		#region Conversions

		public static void ClearList<T>(List<T> list)
		{
			if (list != null)
			{
				list.Clear();
			}
		}

		// Text to number; text that is not a number gives 0.
		public static int ToInt(this string strText)
		{
			int nValue;
			if (!int.TryParse(strText, NumberStyles.Integer, CultureInfo.InvariantCulture, out nValue))
			{
				// The fallback parses the text as a double and truncates it toward zero: "12.7"
				// gives 12 and "abc" gives 0.
				nValue = (int)ToDouble(strText);
			}
			return nValue;
		}

		public static double ToDouble(string strText)
		{
			double dValue;
			// Null or unparsable text returns 0, which cannot be told apart from a real "0". With
			// the invariant culture, "1,5" does not parse.
			if (strText == null || !double.TryParse(strText.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
			{
				return 0;
			}
			return dValue;
		}

		public static string ToText(object objValue)
		{
			if (objValue == null)
			{
				return string.Empty;
			}
			return Convert.ToString(objValue, CultureInfo.InvariantCulture);
		}

		public static string ToText(double dValue, int nDecimals)
		{
			// For example, ToText(3.14159, 2) gives "3.14" with a point as the separator, whatever
			// the machine locale.
			return dValue.ToString("F" + nDecimals, CultureInfo.InvariantCulture);
		}

		public static bool GetMaskBit(ushort usMask, int nBitPos)
		{
			// For example, mask 0x0005 gives true for bit 2 and false for bit 1.
			return ((usMask & (1 << nBitPos)) != 0);
		}

		public static void SetMaskBit(ref ushort usMask, int nBitPos, bool bBitVal)
		{
			if (bBitVal)
			{
				// The cast to ushort drops any bit above 15, so setting such a position leaves the
				// mask unchanged.
				usMask = (ushort)(usMask | (1 << nBitPos));
			}
			else
			{
				usMask = (ushort)(usMask & ~(1 << nBitPos));
			}
		}

		#endregion

		#region Property access by name

		public static object GetData(object objSource, string strFieldName)
		{
			if (objSource == null || string.IsNullOrEmpty(strFieldName))
			{
				return null;
			}
			// A property that is missing and a property that holds null both return null.
			PropertyInfo info = objSource.GetType().GetProperty(strFieldName);
			return (info != null) ? info.GetValue(objSource, null) : null;
		}

		public static void SetData(object objSource, string strFieldName, object objData)
		{
			// Nothing is checked here: a null source or an unknown name throws
			// NullReferenceException, and a value of the wrong type makes SetValue throw.
			objSource.GetType().GetProperty(strFieldName).SetValue(objSource, objData, null);
		}

		#endregion
	}
}
