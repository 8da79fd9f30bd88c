using Ixmebex.Helpers;
using Ixmebex.UID;
using System;
using System.Xml;

namespace Ixmebex.UIControls
{
    // Class for defining what a UIControl subscribes to
    [Serializable]
    public class ObservationSubscriptionSource
    {
        // UID of reference frame that identifes physical source device. 
        // If null then any source reference frame will be lilsteted to;
        public ReferenceFrameUID ObservationSourceUID { get; set; }

        // Observation type requested. Most common are ROT, LSQ and LBL
        // @SeeAlso EObservationType
        public EObservationType ObservationType { get; set; }

        // Finer seggregation of observation request
        // @SeeAlso EObservationSubType
        public EObservationSubType ObservationSubType { get; set; }

        // Reference frame of interest; Eg return IK/LSQ of beacon wrt ship gives range and bearing of beacon from ship
        // WITH ROTLSQ observation this is exclusively the USBL (the LSQ is based off the USBL as primary)
        public ReferenceFrameUID WithRespectToUID { get; set; }

        public ObservationSubscriptionSource()
        {
            ObservationSourceUID = null;
            ObservationType = 0;
            ObservationSubType = 0;
            WithRespectToUID = null;
        }

        public ObservationSubscriptionSource(ReferenceFrameUID sourceUID, EObservationType observationType, EObservationSubType observationSubType, ReferenceFrameUID withRespectToUID)
        {
            ObservationSourceUID = sourceUID;
            ObservationType = observationType;
            ObservationSubType = observationSubType;
            WithRespectToUID = withRespectToUID;
        }

        // Overridden comparison operator
        public override bool Equals(object obj)
        {
            bool bResult = false;
            // Any non-matching type or null argument gives false rather than throwing.
            if ((obj != null) && (obj is ObservationSubscriptionSource)) {
                var oss = obj as ObservationSubscriptionSource;
                // UIDs are compared with == so the result depends on whether ReferenceFrameUID
                // overloads the operator; a null UID only matches another null UID.
                bResult = (ObservationSourceUID == oss.ObservationSourceUID);
                bResult &= (ObservationType == oss.ObservationType);
                bResult &= (ObservationSubType == oss.ObservationSubType);
                bResult &= (WithRespectToUID == oss.WithRespectToUID);
            }
            return bResult;
        }

        // Overridden hash code
        public override int GetHashCode()
        {
            // Null UIDs contribute nothing, so an all-default source hashes to the XOR of the two
            // zero enum values.
            int iResult = 0;
            if (ObservationSourceUID != null) {
                iResult = ObservationSourceUID.GetHashCode();
            }
            // XOR keeps equal sources on equal hashes, but swapping values between fields can
            // collide, which only costs lookup speed.
            iResult ^= ObservationType.GetHashCode();
            iResult ^= ObservationSubType.GetHashCode();
            if (WithRespectToUID != null) {
                iResult ^= WithRespectToUID.GetHashCode();
            }
            return iResult;
        }

        #region XML

        /// <summary>
        /// Writes attributes onto the element the caller supplies; a null element writes nothing.
        /// </summary>
        public void SaveXML(ref XmlDocument doc, ref XmlElement observationSubscriptionSourceElement)
        {
            if (observationSubscriptionSourceElement == null) {
                return;
            }

            XMLHelper.SaveEnumAttribute<EObservationType>(ref doc, ref observationSubscriptionSourceElement, "ObservationType", ObservationType);
            XMLHelper.SaveEnumAttribute<EObservationSubType>(ref doc, ref observationSubscriptionSourceElement, "ObservationSubType", ObservationSubType);
            // Both UIDs are written even when null, leaving to SaveUIDToXML what a null UID
            // becomes in the XML.
            BaseUID.SaveUIDToXML(ref doc, ref observationSubscriptionSourceElement, "ObservationSourceUID", ObservationSourceUID);
            BaseUID.SaveUIDToXML(ref doc, ref observationSubscriptionSourceElement, "WithRespectToUID", WithRespectToUID);
        }

        /// <summary>
        /// A null element leaves every property unchanged instead of resetting it.
        /// </summary>
        public void LoadXML(XmlElement observationSubscriptionSourceElement)
        {
            if (observationSubscriptionSourceElement == null) {
                return;
            }

            // A missing or unreadable enum attribute falls back to the zero value, matching the
            // parameterless constructor.
            ObservationType = XMLHelper.LoadEnumAttribute<EObservationType>(observationSubscriptionSourceElement, "ObservationType", default(EObservationType));
            ObservationSubType = XMLHelper.LoadEnumAttribute<EObservationSubType>(observationSubscriptionSourceElement, "ObservationSubType", default(EObservationSubType));
            // The as cast yields null when the loaded UID is not a ReferenceFrameUID, which then
            // means any source frame.
            ObservationSourceUID = BaseUID.LoadUIDFromXML(observationSubscriptionSourceElement, "ObservationSourceUID") as ReferenceFrameUID;
            WithRespectToUID = BaseUID.LoadUIDFromXML(observationSubscriptionSourceElement, "WithRespectToUID") as ReferenceFrameUID;
        }

        #endregion XML
    }
}
