using System;
using CommonUtils;

using System.Runtime.Serialization;

namespace RSTReader
{
    [Serializable()]
    public class CupTypesnDepthsConfig : RSTSection
    {
        //  Member variables
        private int m_cupTypeIndex;
        private CupTypesnDepths m_eCupTypesnDepths;
		private int m_nNeedleDepth;

        #region Public Properties
		//  Public Properties
		public int CupTypeIndex
        {
            get { return m_cupTypeIndex; }
            set { m_cupTypeIndex = value; }
        }

		public CupTypesnDepths CupTypesnDepth
		{
			get { return m_eCupTypesnDepths; }
			set { m_eCupTypesnDepths = value; }
		}

		public int NeedleDepth
		{
			get { return m_nNeedleDepth; }
			set { m_nNeedleDepth = value; }
        }
        #endregion

        public CupTypesnDepthsConfig()
        {
            // This constructor does not set NeedleDepth or CupTypeIndex, so both start at zero.
            CupTypesnDepth = CupTypesnDepths.Diameter13mm_Height100mm_Depth150mm;
        }

        public CupTypesnDepthsConfig(CupTypesnDepthsConfig copyFrom)
        {
            // A null argument throws here, since CopyFrom dereferences it.
            CopyFrom(copyFrom);
        }
        #region CopyFrom
        // Generally generated code from RSTWriter.  This copies the property values
        // from one object instance to another.
        public void CopyFrom(CupTypesnDepthsConfig copyFrom)
        {
            // CupTypeIndex is not copied, so the copy keeps its own index.
            base.CopyFrom(copyFrom);

            this.CupTypesnDepth = copyFrom.CupTypesnDepth;
			this.NeedleDepth = copyFrom.NeedleDepth;
		}
        #endregion
        #region CupTypesnDepthsConfig - Constructor (2)
        // Public Constructor that is needed to support serialization.  Generally, this will
        // be executed remotely from the application that is setting the property values
        // in this class (e.g., RSTWriter).  When such properties are set, the .NET WFC client
        // "serializes" the data up to the server (e.g., RSTReader).  The .NET runtime on the 
        // server instantiates a copy of this class on the server and sets its values to the
        // values serialized from the client.
        public CupTypesnDepthsConfig(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
            // GetValue throws SerializationException if an entry is missing, so streams written
            // without these three names cannot load.
            this.CupTypeIndex = (int)info.GetValue("CupTypeIndex", typeof(int));
            this.CupTypesnDepth = (CupTypesnDepths)info.GetValue("CupTypesnDepth",
                                                                    typeof(CupTypesnDepths));
			this.NeedleDepth = (int)info.GetValue("NeedleDepth", typeof(int));
		}
        #endregion

        #region GetObjectData
        // Generally generated code for interfacing with .NET serialization.
        // This is most likely used by the .NET runtime. 
        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);

            {
                sInfo.AddValue("CupTypeIndex", this.CupTypeIndex);
                sInfo.AddValue("CupTypesnDepth", this.CupTypesnDepth);
				sInfo.AddValue("NeedleDepth", this.NeedleDepth);
			}
        }

        #endregion

		public string GetRSTLineValue()
		{
			// The order of the values must match PopulateFromRSTLineValue: cup type first, then
			// needle depth, separated by a comma.
			return $"{Enums.ToString(CupTypesnDepth)},{NeedleDepth}";
        }

        public void PopulateFromRSTLineValue(string rstLineValue)
        {
            // A line with no comma sets only the cup type; extra tokens after the second are
            // ignored. A null line throws.
            string[] tokens = rstLineValue.Split(new[] { ',' });
            if (tokens.Length > 0)
            {
                CupTypesnDepth = Enums.ToCupTypesnDepths(tokens[0]);
            }
            if (tokens.Length > 1)
            {
                NeedleDepth = GenUtil.ToInt(tokens[1]);
            }
        }

        #region Dispose
        protected override void Dispose(bool Disposing)
        {
            if (false == IsDisposed)
            {
            }
            base.Dispose(Disposing);
        }
        #endregion

    }
}
