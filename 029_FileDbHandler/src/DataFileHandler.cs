/*
 * Static helpers that turn any serializable object into BinaryFormatter bytes and back, and move
 * those bytes to and from files, reporting outcomes as a Result. Read and Write wrap file I/O
 * around ByteArrayToObject and ObjectToByteArray. Deserialization resolves types through
 * DataFileBinder and yields null on any failure, which Read reports as ERROR. Two further helpers
 * convert between strings and one-byte-per-character arrays.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace FileDbHandler
{
    public enum Result
    {
        SUCCESS = 0,
        ERROR,
        FILE_NOT_FOUND,
    }
    public class DataFileHandler
    {
        public static Result Read(string strFilePath, out object objData)
        {
            objData = null;

            if (File.Exists(strFilePath) == false)
                return Result.FILE_NOT_FOUND;

            byte[] byte_array = File.ReadAllBytes(strFilePath);
            if (byte_array == null)
                return Result.ERROR;

            objData = ByteArrayToObject(byte_array, 0, byte_array.Length);
            // A file that holds a serialized null also ends up here as ERROR.
            if (objData == null)
                return Result.ERROR;

            return Result.SUCCESS;
        }

        public static Result Write(string strFilePath, object objData)
        {
            byte[] byte_array = ObjectToByteArray(objData);
            if (byte_array == null)
                return Result.ERROR;

            // I/O exceptions from here propagate to the caller rather than becoming a Result.
            File.WriteAllBytes(strFilePath, byte_array);

            return Result.SUCCESS;
        }

        public static Byte[] StringToByteStream(string strData)
        {
            // Characters outside ASCII are replaced by '?' in the output.
            ASCIIEncoding ae = new ASCIIEncoding();
            return ae.GetBytes(strData);
        }

        public static string ByteStreamToString(Byte[] ByteStream)
        {
            String strData = "";

            for (int i = 0; i < ByteStream.Length; i++)
            {
                // Stops at the first zero byte, so {72, 105, 0, 88} yields "Hi"; each byte becomes
                // the char with the same code.
                if (ByteStream[i] == 0)
                    break;
                strData += ((char)ByteStream[i]).ToString();
            }

            return strData;
        }

        public static byte[] ObjectToByteArray(Object obj)
        {
            MemoryStream memStream = new MemoryStream();
            BinaryFormatter binaryForm = new BinaryFormatter();
            binaryForm.Serialize(memStream, obj);

            return memStream.ToArray();
        }

        public static Object ByteArrayToObject(byte[] bArray, int offset, int length)
        {
            byte[] m = new byte[length];

            // Copies bytes offset through offset+length-1 into m; a range past the end of bArray
            // throws here, outside the try.
            for (int i = offset; i < offset + length; i++)
            {
                m[i - offset] = bArray[i];
            }

            MemoryStream memStream = new MemoryStream(m);
            BinaryFormatter binaryForm = new BinaryFormatter();
            binaryForm.Binder = new DataFileBinder();

            memStream.Position = 0;
            Object obj = null;
            try
            {
                obj = binaryForm.Deserialize(memStream);
            }
            catch { obj = null; }

            return obj;
        }
    }
}
