/*
 * Keeps one shared OfflineActiveResult. The static constructor creates it, passes
 * OfflineCalibrationHandler.Instance to the base constructor and names the result file
 * "UnnamedResultFile_New"; Instance reads or replaces it. Dispose clears that static reference
 * before any further disposal.
 */
using TALRARIO.Controller;

namespace TALRARIO.Model.Results
{
    public class OfflineActiveResult : ActiveResultBase
    {
        // Singleton CTOR.
        #region Constructors/Destructors
        private OfflineActiveResult() : base(OfflineCalibrationHandler.Instance)
        {

        }

        static OfflineActiveResult()
        {
            m_instance = new OfflineActiveResult();
            m_instance.ResultFileName = "UnnamedResultFile_New";
        }
        #endregion

        #region Properties
        private static OfflineActiveResult m_instance;
        public static OfflineActiveResult Instance
        {
            get { return m_instance; }
            set { m_instance = value; }
        }
        #endregion

        protected override void Dispose(bool Disposing)
        {
            if (!IsDisposed)
            {
                if (Disposing)
                {
                    if (m_instance != null)
                    {
                        OfflineActiveResult instance = m_instance;
                        m_instance = null;
                        // m_instance is nulled first, so a different stored instance finds it null
                        // when disposed and doesn't recurse back here; the check also keeps this
                        // object from disposing itself a second time.
                        if (instance != this)
                            instance.Dispose();
                    }
                }
            }
            base.Dispose(Disposing);
        }
    }
}
