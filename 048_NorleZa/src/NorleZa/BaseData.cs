using System;
using System.Linq;
using System.Runtime.Serialization;

namespace NorleZa
{
    [Serializable]
    public class BaseData : ISerializable
    {
        /// <summary>
        /// Version written by this class; subclasses reading older data can compare it with
        /// VersionNumberRead.
        /// </summary>
        private const int m_nCurrentVersionNumber = 0;
        public int CurrentVersionNumber
        {
            get
            {
                return m_nCurrentVersionNumber;
            }
        }

        private int m_nVersionNumberRead;
        public int VersionNumberRead
        {
            get
            {
                return m_nVersionNumberRead;
            }
            set
            {
                m_nVersionNumberRead = value;
            }
        }

        public BaseData()
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="copyFrom"></param>
        public BaseData(BaseData copyFrom)
        {
            this.CopyFrom(copyFrom);
        }

        /// <summary>
        ///     Get object from the serialized data.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public BaseData(SerializationInfo info, StreamingContext ctxt)
        {
            // The key name must match the one written in GetObjectData exactly, including its
            // spelling, or previously stored data cannot be read.
            this.VersionNumberRead = (int)info.GetValue("CurrntVersionNumber", typeof(int));
        }

        /// <summary>
        ///     Serialize the member variables.
        /// </summary>
        /// <param name="sInfo"></param>
        /// <param name="SC"></param>
        public virtual void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            // Writes the current version, not the version that was read, so re-saved data is
            // always stamped with the current one.
            sInfo.AddValue("CurrntVersionNumber", this.CurrentVersionNumber);
        }

        /// <summary>
        ///     Copy members from another object.
        /// </summary>
        /// <param name="copyFrom"></param>
        public void CopyFrom(BaseData copyFrom)
        {
            // Only the read version is copied; derived classes copy their own members.
            this.VersionNumberRead = copyFrom.VersionNumberRead;
        }

        /// <summary>
        /// Returns a property caption based on the property name, i.e. MyLabel or MyProperty.
        /// The caption is looked up in the resources by the property name; if no entry is found,
        /// the property name itself is returned.
        /// </summary>
        /// <param name="strPropertyName"></param>
        /// <returns></returns>
        public virtual string GetDisplayCaption(string strPropertyName)
        {
            string strResult = GetStringTableItem(strPropertyName);
            // An empty result means the resource lookup failed, so the property name itself is
            // used as the caption.
            if (strResult == String.Empty)
                return strPropertyName.ToString();
            return strResult;
        }

        /// <summary>
        ///     Return item string from the library's resources, or an empty string if not found.
        /// </summary>
        /// <param name="strItemName"></param>
        /// <returns></returns>
        public string GetStringTableItem(string strItemName)
        {
            try
            {
                // Looks up a static non-public property of the generated resources class; a
                // missing name makes GetProperty return null and the call throws, which is caught
                // below.
                return typeof(NorleZa.Properties.Resources).GetProperty(strItemName,
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).
                GetValue(null, null).ToString();
            }
            catch
            {
            }
            return String.Empty;    // not found
        }
    }
}
