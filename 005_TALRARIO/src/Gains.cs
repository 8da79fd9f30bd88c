/*
 * Serializable pair of integer detector gains, sample and reference, built on OIC3700Data. A new
 * instance starts both gains at 1 through Initialize, while a copy takes them from another
 * instance. The serialization pair writes and reads both gains under the keys "SampleGain" and
 * "ReferenceGain".
 */
using System;
using RSTReader;
using CommonUtils;
using System.Runtime.Serialization;

[Serializable]
	public class Gains : CommonUtils.OIC3700Data
	{
		#region Member Variables
		 int m_nSampleGain;
		 int m_nReferenceGain;
		#endregion // Member Variables
		#region Properties
        public int SampleGain { set { m_nSampleGain = value; } get { return m_nSampleGain; } }
        public int ReferenceGain { set { m_nReferenceGain = value; } get { return m_nReferenceGain; } }
        #endregion // Properties

		#region Operators
		#endregion // Operators
		#region Public Methods

		public Gains()
		{
			// The call dispatches virtually, so this override runs: it resets the base first, then
			// sets both gains to 1.
			Initialize();
		}
		~Gains()
		{
            // The finalizer path calls Dispose(false), which here only passes through to the base.
            Dispose(false);
		}
        public override void Initialize()
        {
			base.Initialize ();

			 m_nSampleGain = 1;
			 m_nReferenceGain = 1;
		}
        
        public Gains(Gains copyFrom)
        {
            // This constructor does not call Initialize itself; when copyFrom is null, CopyFrom
            // leaves the gains untouched.
            this.CopyFrom(copyFrom);
        }

        public void CopyFrom(Gains copyFrom)
        {
            base.CopyFrom(copyFrom);
            if(null != copyFrom) //check if copyFrom is not NULL
            {
                this.SampleGain = copyFrom.SampleGain;
                this.ReferenceGain = copyFrom.ReferenceGain;
            }
        }

        public Gains(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
            // The keys must match those written in GetObjectData, because GetValue throws when an
            // entry is missing.
            SampleGain = (int)info.GetValue("SampleGain", typeof(int));
            ReferenceGain = (int)info.GetValue("ReferenceGain", typeof(int));
           

        }

        protected override void Dispose(bool Disposing)
        {
            if (!IsDisposed)
            {
            }
            base.Dispose(Disposing);
        }

        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);
            sInfo.AddValue("SampleGain", SampleGain);
            sInfo.AddValue("ReferenceGain", ReferenceGain);
           

        }
      
				#endregion // Public Methods
	}
