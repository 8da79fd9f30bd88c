/*
 * Stores offset points for sample trays as a list of TrayOffset objects, each holding two points
 * chosen by TrayOffsetIndex. The outer config and its nested offsets both support deep copies
 * through CopyFrom and binary serialization through a SerializationInfo constructor paired with
 * GetObjectData. Disposing the config disposes every inner offset before the base class is
 * disposed.
 */
using CommonUtils;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows;
using System.Xml.Serialization;

namespace TALRARIO.Model
{
    [Serializable()]
    public class TrayOffsetConfig : OIC3700Data
    {
        /// <summary>
        /// Index of the two offset points of a tray (TrayOffset.Offset): the 60 and the 90 position tray.
        /// </summary>
        public enum TrayOffsetIndex
        {
            /// <summary>
            /// The values 0 and 1 are used as indices into each TrayOffset's Offset array, which is
            /// created with length two, so these two members cover every slot.
            /// </summary>
            OI90427_60_60 = 0,
            OI90419_01_90 = 1
        }


        private List<TrayOffset> m_lstTrayOffsets;
        public List<TrayOffset> TrayOffsets
        {
            get { return m_lstTrayOffsets; }
            set
            {
                m_lstTrayOffsets = value;

            }
        }
        /// <summary>
        /// Only this constructor creates four zeroed entries; the copy and serialization
        /// constructors take the count from their source.
        /// </summary>
        public TrayOffsetConfig()
        {
            TrayOffsets = new List<TrayOffset>();
            for (int i = 0; i < 4; i++)
            {
                TrayOffsets.Add(new TrayOffset());
            }
        }

        ~TrayOffsetConfig()
        {
            Dispose(false);
        }

        /// <summary>
        /// This does not run the default constructor, so the list holds one new TrayOffset per
        /// source entry, or none when copyFrom is null.
        /// </summary>
        public TrayOffsetConfig(TrayOffsetConfig copyFrom)
        {
            CopyFrom(copyFrom);
        }

        public void CopyFrom(TrayOffsetConfig copyFrom)
        {
            base.CopyFrom(copyFrom);
            TrayOffsets = new List<TrayOffset>();
            if (copyFrom != null)
            {
                // Each entry goes through the TrayOffset copy constructor, so the two configs
                // share no TrayOffset objects.
                foreach (TrayOffset trayOffset in copyFrom.TrayOffsets)
                {
                    TrayOffsets.Add(new TrayOffset(trayOffset));
                }

            }

        }

        public TrayOffsetConfig(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
            // The key must match the one written in GetObjectData.
            TrayOffsets = (List<TrayOffset>)info.GetValue("TrayOffsets", typeof(List<TrayOffset>));
        }

        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);
            sInfo.AddValue("TrayOffsets", TrayOffsets);
        }

        protected override void Dispose(bool Disposing)
        {
            if (!base.IsDisposed)
            {
                // Inner offsets are disposed only on an explicit Dispose; from the finalizer only
                // the base is called, since the inner objects may already have been finalized.
                if (Disposing)
                {
                    if (m_lstTrayOffsets != null)
                    {
                        for (int i = 0; i < m_lstTrayOffsets.Count; i++)
                        {
                            if (m_lstTrayOffsets[i] != null)
                            {
                                m_lstTrayOffsets[i].Dispose();
                            }
                        }
                        m_lstTrayOffsets.Clear();
                    }

                }
            }
            base.Dispose(Disposing);
        }

        [Serializable()]
        public class TrayOffset : OIC3700Data
        {


            public Point[] Offset
            {
                get { return m_ptOffset; }
                set 
                { 
                    m_ptOffset = value; 
                }
            }


            /// <summary>
            /// The initializer runs before every constructor body, so Initialize always finds a
            /// two-element array.
            /// </summary>
            private Point[] m_ptOffset = new Point[2];

            public TrayOffset()
            {
                Initialize();
            }

            public override void Initialize()
            {
                base.Initialize();
                // Point is a struct, but indexing an array refers to the stored element itself, so
                // these assignments zero the points held in the array.
                Offset[0].X = 0;
                Offset[0].Y = 0;
                Offset[1].X = 0;
                Offset[1].Y = 0;   
            }

            ~TrayOffset()
            {
                Dispose(false);
            
            }


            public TrayOffset(TrayOffset copyFrom)
            {
                CopyFrom(copyFrom);
            }

            public void CopyFrom(TrayOffset copyFrom)
            {
                base.CopyFrom(copyFrom);
                if (copyFrom != null)
                {
                    // Clone copies the array, and because Point is a value type the new array
                    // shares no data with the source; a null array stays null.
                    Offset = copyFrom.Offset == null ? null : (Point[])copyFrom.Offset.Clone();
                }
            }

            public TrayOffset(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
            {
                Offset = (Point[])info.GetValue("Offset", typeof(Point[]));

            }

            protected override void Dispose(bool Disposing)
            {
                if (!base.IsDisposed)
                {
                    if (Disposing)
                    {
                        if (m_ptOffset != null)
                        {
                            // Both points are reset to (0,0), but the array itself is kept, so
                            // Offset is not null after disposal.
                            Array.Clear(m_ptOffset, 0, m_ptOffset.Length);
                        }
                    }
                }
                base.Dispose(Disposing);
            }
            public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
            {
                base.GetObjectData(sInfo, SC);
                sInfo.AddValue("Offset", Offset);
            }
        }

    }
}
