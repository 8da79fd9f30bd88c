using System;
using System.Collections.Generic;
using CommonUtils;

namespace TALRARIO.Model
{
    /// <summary>
    /// Holds one Gains entry per detector; the default constructor fills six, while a copy or a
    /// deserialized instance takes whatever count its source had.
    /// </summary>
    [Serializable]
    public class DetectorGainConfig : OIC3700Data
    {
        #region variables
        /// <summary>
        /// 검출기 해당 정보
        /// </summary>
        private List<Gains> lstGainDetector;
        #endregion

        #region Properties
        public List<Gains> GainDetectors { get => lstGainDetector; set => lstGainDetector = value; }
        #endregion

        #region Constructors/Destructors..etc
        //소멸자
        ~DetectorGainConfig()
        {
            Dispose(false);
        }

        #region 생성자
        /// <summary>
        /// 기본 생성자
        /// </summary>
        public DetectorGainConfig()
        {
            this.GainDetectors = new List<Gains>();
            // Six entries are created up front, so index 0 through 5 can be used without a null or
            // range check on a new instance.
            for (int i = 0; i < 6; i++)
                this.GainDetectors.Add(new Gains());
        }

        /// <summary>
        /// 주어진 DetectorGainConfig 에서 내용을 복사한 DetectorGainConfig 의 새로운 인스턴스를 초기화 하는 생성자
        /// </summary>
        /// <param name="copyFrom">값을 복사해 올 DetectorGainConfig</param> 
        public DetectorGainConfig(DetectorGainConfig copyFrom)
        {
            // The list is built inside CopyFrom, so this constructor needs no separate
            // initialization.
            CopyFrom(copyFrom);
        }
        #endregion

        #region CopyFrom
        public void CopyFrom(DetectorGainConfig copyFrom)
        {
            base.CopyFrom(copyFrom);

            // A fresh list replaces the old reference, so the copy never shares a list with its
            // source; a null source leaves an empty list, not six defaults.
            this.GainDetectors = new List<Gains>();            

            if (copyFrom != null)
            {
                foreach (var detector in copyFrom.GainDetectors)
                {
                    // Each entry is copied through the Gains copy constructor, so later edits to
                    // one config do not reach the other.
                    this.GainDetectors.Add(new Gains(detector));
                }
            }
            
        }
        #endregion

        #region Serialize
        /// <summary>
        /// 역직렬화 생성자
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public DetectorGainConfig(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
        {
            // The stored key name must match the one written in GetObjectData, or deserialization
            // throws.
            this.GainDetectors = (List<Gains>)info.GetValue("GainDetectors", typeof(List<Gains>));
        }

        /// <summary>
        /// 직렬화
        /// </summary>
        /// <param name="sInfo"></param>
        /// <param name="SC"></param>
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo sInfo, System.Runtime.Serialization.StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);           

            sInfo.AddValue("GainDetectors", this.GainDetectors);                        
        }

        #endregion

        /// <summary>
        /// Free managed resources
        /// </summary> 
        /// <param name="Disposing">해당 클래스가 생성한 Managed 객체와 Unmanged 객체를 정리하기 위해 true, Unmanaged 객체만 정리하기 위해 false</param>
        /// <remarks>Disposing 파라미터가 false 일 경우 Finalizer(또는 Destructor 또는 GC)에 의해 호출된 것이므로, 호출된 객체에서 다른 객체를 참조할 경우 이미 GC 대기 중인 쓰레기 객체를 참조할 수 있다.</remarks>
        protected override void Dispose(bool Disposing)
        {
            if (base.IsDisposed == false)
            {
                // Other objects are touched only on an explicit Dispose; from the finalizer the
                // Gains entries may already be collected.
                if (Disposing == true)
                {
                    if (this.lstGainDetector != null)
                    {
                        for (int i = 0; i < this.lstGainDetector.Count; i++)
                        {
                            if (this.lstGainDetector[i] != null)
                            {
                                // Null slots are skipped because the list is public and may hold
                                // nulls assigned from outside.
                                this.lstGainDetector[i].Dispose();
                            }
                        }

                        this.lstGainDetector.Clear();
                    }
                }
            }

            // The base call runs even when already disposed, leaving the repeat check to the base
            // class.
            base.Dispose(Disposing);
        }

        #endregion
    }

}
