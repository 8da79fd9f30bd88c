/*
 * Static helpers for the grid controls: fixed background and warning colours, time formatting,
 * finding the running assembly's folder, listing and deleting files, reading and writing public
 * properties by name through reflection, bit tests on 16-bit masks, a UI-thread check and image
 * loading. The file and image helpers catch exceptions and report failure through null or false.
 * Message display is passed on to CommonUtils.GenUtil.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Reflection;
using CommonUtils;

namespace NorleZa.GridControl
{
    class GenUtil
    {
        public delegate void _OnFieldValueChanged(string strClassName, string strFieldName, object objOldValue, object objNewValue, params object[] objCallBackParams);

        public static Color ChildBGColor
        {
            get
            {
                return GetChildBGColor();
            }
        }
        public static Color ParentBGColor
        {
            get
            {
                return GetParentBGColor();
            }
        }
        public static Color WarningColor
        {
            get
            {
                return GetWarningColor();
            }
        }

        public static Color GetChildBGColor()
        {
            return Color.FromArgb(255, 217, 217, 217);
        }

        public static Color GetParentBGColor()
        {
            return Color.FromArgb(255, 242, 242, 242);
        }

        public static Color GetWarningColor()
        {
            return Color.FromArgb(255, 254, 250, 103);
        }

        public static string GetTime(DateTime dtTimeStamp)
        {
            return dtTimeStamp.ToShortTimeString();
        }

        public static string GetAppPath()
        {
            return Assembly.GetExecutingAssembly().Location;
        }

        /// <summary>
        /// Cuts the assembly path at its last backslash, giving the folder without a trailing
        /// separator; a path with no backslash yields an empty string.
        /// </summary>
        public static string GetAppDirectory()
        {
            string strPath = GetAppPath();

            int iIndex = strPath.LastIndexOf("\\");

            if (iIndex >= 0)
            {
                return strPath.Substring(0, iIndex);
            }

            return string.Empty;
        }

        /// <summary>
        /// strFileExtension is used as the search pattern, so it needs a wildcard form such as
        /// *.txt. Any failure, such as a missing folder, returns null rather than an empty array.
        /// </summary>
        public static string[] GetFileNames(string strFolderPath, string strFileExtension)
        {
            string[] files = null;
            
            try
            {
                files = System.IO.Directory.GetFiles(strFolderPath, strFileExtension, System.IO.SearchOption.TopDirectoryOnly);
            }
            catch
            {
            }

            return files;
     
        }

        /// <summary>
        /// Returns false if File.Delete throws, and true otherwise.
        /// </summary>
        public static bool DeleteFile(string strFileName)
        {
            try
            {
                System.IO.File.Delete(strFileName);
            }
                
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null for a null source, an empty name, or a name that matches no public
        /// property.
        /// </summary>
        public static object GetData(object objSource, string strFieldName)
        {
            if (objSource == null || strFieldName == string.Empty)
            {
                return null;
            }

            object objValue = null;

            PropertyInfo info = objSource.GetType().GetProperty(strFieldName);

            if (info != null)
            {
                objValue = info.GetValue(objSource, null);
            }

            return objValue;
        }

        /// <summary>
        /// Same lookup as GetData, but returns the property's declared type instead of its value.
        /// </summary>
        public static Type GetDataType(object objSource, string strFieldName)
        {
            if (objSource == null || strFieldName == string.Empty)
            {
                return null;
            }

            System.Type objType = null;

            PropertyInfo info = objSource.GetType().GetProperty(strFieldName);

            if (info != null)
            {
                objType = info.PropertyType;
            }

            return objType;
        }

        /// <summary>
        /// Nothing is checked here: the object must be non-null and have a writable public property
        /// of that name, or the reflection call throws.
        /// </summary>
        public static void SetData(object objSource, string strFieldName, object objData)
        {
            objSource.GetType().GetProperty(strFieldName).SetValue(objSource, objData, null);
        }

        /// <summary>
        /// Creates the folder, with any missing parents, if needed. Exceptions are caught and
        /// dropped, so callers cannot tell whether the folder exists afterwards.
        /// </summary>
        public static void ValidateDirectory(string strDirPath)
        {
            try
            {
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

        /// <summary>
        /// Tests bit nBitPos, counted from 0 at the least significant bit: mask 5 (binary 101)
        /// gives true for bits 0 and 2.
        /// </summary>
        public static bool GetMaskBit(ushort usMask, int nBitPos)
        {
            return ((usMask & (1 << nBitPos)) != 0);
        }

        /// <summary>
        /// Sets or clears one bit in place: clearing bit 0 of 5 gives 4, and setting bit 1 of 5
        /// gives 7.
        /// </summary>
        public static void SetMaskBit(ref ushort usMask, int nBitPos, bool bBitVal)
        {
            if (bBitVal)
            {
                usMask = (ushort)(usMask | (1 << nBitPos));
            }
            else
            {
                usMask = (ushort)(usMask & ~(1 << nBitPos));
            }

        }

        /// <summary>
        /// True when called from a thread other than the one that owns Application.Current's
        /// dispatcher; requires a running WPF Application.
        /// </summary>
        public static bool IsInvokeRequired()
        {

            return !(System.Threading.Thread.CurrentThread.ManagedThreadId == 
                Application.Current.Dispatcher.Thread.ManagedThreadId);

        }

        public static void ShowErrorMessage(string message)
        {
            CommonUtils.GenUtil.ShowErrorMessage(message);
        }

        public static void ShowInformation(string message)
        {
            CommonUtils.GenUtil.ShowInformation(message);
        }

        /// <summary>
        /// The Uri is built outside the try, so a malformed path throws to the caller, while a
        /// failure creating the bitmap returns null.
        /// </summary>
        public static ImageSource ToImageSource(string strImagePath)
        {
            ImageSource imgSource = null;
            Uri uri = new Uri(strImagePath);
            try
            {
                imgSource = new System.Windows.Media.Imaging.BitmapImage(uri);

            }
            catch
            {
            }

            return imgSource;
        }
    }
}
