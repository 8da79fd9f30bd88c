/*
 * A serializable PrintExportBase subclass with no fields of its own, so Initialize, copying,
 * serialization and disposal each forward to the base, which holds all state.
 */
using System;
using System.Runtime.Serialization;

namespace TALRARIO.Model
{
    [Serializable]
    public class PrintResultConfig : PrintExportBase
    {
        public PrintResultConfig()
        {
        }

        ~PrintResultConfig()
        {
            Dispose(false);
        }

        public PrintResultConfig(PrintResultConfig copyFrom)
        {
            CopyFrom(copyFrom);
        }

        public override void Initialize()
        {
            // Only the base defaults are set, so any print-specific setup belongs after this call.
            base.Initialize();
        }

        public void CopyFrom(PrintResultConfig copyFrom)
        {
            base.CopyFrom(copyFrom);
        }

        #region ISerializable Members
        //--------------------------------------------------------------------------- 
        // Constructor for deserialization
        public PrintResultConfig(SerializationInfo info, StreamingContext ctxt) :
            base(info, ctxt)
        {
        }

        // Method called for serialization
        //---------------------------------------------------------------------------
        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            // Nothing extra is written here, and the deserialization constructor reads nothing
            // extra, so a new field must be added to both.
            base.GetObjectData(sInfo, SC);
        }
        #endregion

        //---------------------------------------------------------------------------
        protected override void Dispose(bool Disposing)
        {
            // Empty because this class owns nothing to release; base.Dispose still runs on every
            // call.
            if (!IsDisposed)
            {
            }
            // Call base object dispose method
            base.Dispose(Disposing);

        }

    }
}
