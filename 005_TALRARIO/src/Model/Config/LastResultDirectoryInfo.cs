using System;
using System.Runtime.Serialization;
using CommonUtils;
using SyviRix;

namespace TALRARIO.Model.Config
{
    /// <summary>
    /// Last Results Directory Information Data Container.
    /// Save / Load Rst File Paths.
    /// </summary>
    [Serializable]
    public class LastResultDirectoryInfo : OIC3700Data
    {
        private string m_openResultPath;
        private string m_saveResultPath;
        private string m_baseResultPath;

        /// <summary>
        /// Open Result Path Retriever / Modifier
        /// </summary>
        public string OpenResultPath 
        { 
            get
            {
                return m_openResultPath;
            }
            set
            {
                m_openResultPath = value;
            }
        }
        /// <summary>
        /// Save Result Path Retriever / Modifier
        /// </summary>
        public string SaveResultPath
        {
            get
            {
                return m_saveResultPath;
            }
            set
            {
                m_saveResultPath = value;
            }
        }
        /// <summary>
        /// Base result Path Retriever / Modifier
        /// </summary>
        public string BaseResultPath
        {
            get
            {
                return m_baseResultPath;
            }
            set
            {
                m_baseResultPath = value;
            }
        }
        /// <summary>
        /// Last Result Directory Info Constructor
        /// </summary>
        public LastResultDirectoryInfo()
        {
            // Default open and save folder is the instrument database path plus "\\Results".
            // BaseResultPath stays null until it is saved or loaded.
            this.OpenResultPath = ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\Results";
            this.SaveResultPath = this.OpenResultPath;
        }
        #region ISerializable interface implementation
        /// <summary>
        /// Serialization Constructor
        /// </summary>
        /// <param name="info">Serialization Information</param>
        /// <param name="ctxt">Streaming Context</param>
        public LastResultDirectoryInfo(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
            this.OpenResultPath = (string)info.GetValue("OpenResultPath", typeof(string));
            this.SaveResultPath = (string)info.GetValue("SaveResultPath", typeof(string));
            try
            {
                // Data saved without the BaseResultPath entry makes GetValue throw. In that case
                // the catch falls back to the save path.
                this.BaseResultPath = (string)info.GetValue("BaseResultPath", typeof(string));
            }
            catch
            {
                // Always true inside the catch, because the assignment that threw never ran.
                if (string.IsNullOrEmpty(this.BaseResultPath))
                {
                    this.BaseResultPath = this.SaveResultPath;
                }
            }
        }
        /// <summary>
        /// Serialize Object
        /// </summary>
        /// <param name="sInfo">Serialization Information</param>
        /// <param name="SC">Streaming Context</param>
        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);
            sInfo.AddValue("OpenResultPath", this.OpenResultPath);
            sInfo.AddValue("SaveResultPath", this.SaveResultPath);
            // Serializing has a side effect: an empty base path is set on this object to the
            // default Results folder before it is written.
            if (string.IsNullOrEmpty(this.BaseResultPath))
            {
                this.BaseResultPath = ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\Results";
            }
            sInfo.AddValue("BaseResultPath", this.BaseResultPath);
        }
        #endregion ISerializable interface implementation
        /// <summary>
        /// Dispose; Do nothing.
        /// </summary>
        /// <param name="Disposing"></param>
        protected override void Dispose(bool Disposing)
        {
            if (!IsDisposed)
            {
            }
            base.Dispose(Disposing);
        }
    }
}
