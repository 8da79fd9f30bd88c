/*
 * Keeps a list of arbitrary objects together with a file path, and writes that list to the file or
 * reads it back with BinaryFormatter. The Save and Load overloads that take a path store it in
 * FileName first and then delegate to the overload that uses FileName, so the path stays set for
 * later calls. Failures never throw out of Save or Load: they return false and put the exception
 * message into the ref string. Save writes only DataList, so FileName is not kept in the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FileDbHandler
{
    [Serializable]
    public class BinaryData
    {
        string m_strFileName;
        public List<Object> DataList { get { return m_lstDataList; } set { m_lstDataList = value; } }

        List<Object> m_lstDataList;
        public string FileName { get { return m_strFileName; } set { m_strFileName = value; } }

        // Constructor
        public BinaryData()
        {
            DataList = new List<Object>();
        }

        // Constructor
        public BinaryData(string strFileName)
        {
            FileName = strFileName;
            DataList = new List<Object>();
        }

        // Constructor
        public BinaryData(string strFileName, params Object[] lstData)
        {
            FileName = strFileName;
            DataList = new List<Object>();
            // Copies the arguments in order, so BinaryData("f", a, b) starts with DataList [a, b].
            foreach (Object obj in lstData)
                DataList.Add(obj);
        }

        // Constructor
        public BinaryData(System.Runtime.Serialization.SerializationInfo info,
                         System.Runtime.Serialization.StreamingContext ctxt)
        {
            // Reads back the list under the same "DataList" key that GetObjectData writes;
            // FileName is left unset on this path.
            DataList = (List<Object>)info.GetValue("DataList", typeof(List<Object>));
        }

        // Saves the data of this object.
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo sInfo,
                                System.Runtime.Serialization.StreamingContext SC)
        {
            sInfo.AddValue("DataList", DataList);
        }

        public bool Save(string strFilePath, ref string strErrMessage)
        {
            FileName = strFilePath;
            return Save(ref strErrMessage);
        }

        /// <summary>
        /// Returns true when DataList was written to FileName; on false, strErrMessage holds the
        /// reason.
        /// </summary>
        public bool Save(ref string strErrMessage)
        {
            bool blnSuccess = true;

            string strFileName = FileName;
            // Only the empty string is rejected here; a null path fails in the FileStream
            // constructor, and the outer catch turns that into false with its message.
            if (strFileName == "")
            {
                strErrMessage = "Invalid file path";
                return false;
            }

            try
            {
                // FileMode.Create replaces the contents of an existing file.
                FileStream fileStream = new FileStream(strFileName, FileMode.Create);

                if (fileStream != null)
                {
                    try
                    {
                        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter b = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        if (b != null)
                            b.Serialize(fileStream, DataList);

                    }
                    catch (System.Exception ex)
                    {
                        // Serialization errors are caught here so that the finally block still
                        // closes the stream.
                        strErrMessage = ex.Message;
                        blnSuccess = false;
                    }
                    finally
                    {
                        fileStream.Close();
                    }
                }
            }
            catch (System.Exception ex)
            {
                strErrMessage = ex.Message;
                blnSuccess = false;
            }

            return blnSuccess;
        }

        public bool Load(string strFilePath, ref string strErrMessage)
        {
            FileName = strFilePath;
            return Load(ref strErrMessage);
        }

        /// <summary>
        /// Replaces DataList with the list stored in FileName and returns true; on false,
        /// strErrMessage holds the reason.
        /// </summary>
        public bool Load(ref string strErrMessage)
        {
            bool blnSuccess = true;

            string path = FileName;
            if (path == "")
            {
                strErrMessage = "Invalid file path";
                return false;
            }

            try
            {
                //Open the file written above and read values from it.
                System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open);

                if (fs != null)
                {
                    try
                    {
                        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter b = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        if (b != null)
                        {
                            // The binder must be set before Deserialize so that type names read
                            // from the file are resolved through DataFileBinder.
                            b.Binder = new DataFileBinder();
                            fs.Position = 0;
                            // If the file's root object is not a List<Object>, the cast throws,
                            // the catch below returns false, and DataList keeps its old value.
                            DataList = (List<Object>)b.Deserialize(fs);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        strErrMessage = ex.Message;
                        blnSuccess = false;
                    }

                    // This is reached after the inner catch as well, because that catch handles
                    // every exception.
                    fs.Close();
                }

            }
            catch (System.Exception ex)
            {
                strErrMessage = ex.Message;
                blnSuccess = false;
            }

            return blnSuccess;
        }
    }
}
