/*
 * A serializable settings object that adds no fields to PrintExportBase, so copying, serialization
 * and disposal all pass straight to the base class, where every stored value lives.
 */
using System;
using System.Runtime.Serialization;

namespace TALRARIO.Model
{
    [Serializable]
    public class ExportResultsConfig : PrintExportBase
    {
        public ExportResultsConfig()
        {
        }

        /// <summary>
        /// Passes false to mark the finalizer path, which the override hands to the base unchanged.
        /// </summary>
        ~ExportResultsConfig()
        {
            Dispose(false);
        }

        public ExportResultsConfig(ExportResultsConfig copyFrom)
        {
            // Whatever base.CopyFrom copies is all this instance receives, since it holds nothing
            // else.
            CopyFrom(copyFrom);
        }

        public void CopyFrom(ExportResultsConfig copyFrom)
        {
            base.CopyFrom(copyFrom);
        }

        #region ISerializable Members
        //--------------------------------------------------------------------------- 
        // Constructor for deserialization
        public ExportResultsConfig(SerializationInfo info, StreamingContext ctxt) :
            base(info, ctxt)
        {
        }

        // Method called for serialization
        //---------------------------------------------------------------------------
        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);
        }
        #endregion

        //---------------------------------------------------------------------------
        protected override void Dispose(bool Disposing)
        {
            // The guard is empty because this class owns nothing to release, and the base call
            // below runs whether or not it was already disposed.
            if (!IsDisposed)
            {
            }
            // Call base object dispose method
            base.Dispose(Disposing);

        }

    }
}
