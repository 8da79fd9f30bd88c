/*
 * Holds the single shared offline results handler and the flags that the RST-loading partial reads
 * and writes. The static constructor creates the instance and caches OfflineActiveResult.Instance
 * in m_activeResult, which the loading and saving code uses.
 */
using System.Windows;
using PeakInfo = PeakIntegrater.PeakInfo;
using Marking = PeakIntegrater.Marking;
using CommonUtils;
using TALRARIO;
using TALRARIO.Model;
using TALRARIO.Model.Results;
using TALRARIO.Model.Calibration;
using TALRARIO.Model.Sequence;
using TALRARIO.Controller.StateMachine;
using PeakIntegrater;

using SyviRix;
using FileDbHandler;
using RSTReader;

namespace TALRARIO.Controller.Results
{
	public partial class OfflineResultsHandler : ResultsHandlerBase
	{
		#region Members
		private bool m_bActivateRecalculate=false;
		private bool m_bCheckModifiedData = false;
		/// <summary>
		/// Set to true by SetPeakPositionManually; it is reset only through ManuallyPeakMarked.
		/// </summary>
		private bool m_peakMarkedManually = false;
        /// <summary>
        /// Static, so it is shared even if the Instance setter replaces the handler.
        /// </summary>
        private static OfflineActiveResult m_activeResult;
		#endregion

		#region Constructors and Initialize
        public OfflineResultsHandler()
            : base(HandlerMode.Offline)
        {
        }
        private static OfflineResultsHandler m_instance;
        /// <summary>
        /// Runs once, before the type is first used.
        /// </summary>
        static OfflineResultsHandler()
        {
            m_instance = new OfflineResultsHandler();
            m_activeResult = OfflineActiveResult.Instance;
        }
        public static OfflineResultsHandler Instance
        {
            get { return m_instance; }
            set { m_instance = value; }
        }
		#endregion

		#region Methods and Properties

        public bool CheckDataModified
        {
            get { return m_bCheckModifiedData; }
            set { m_bCheckModifiedData = value; }
        }
        public bool ActivateRecalulate
        {
            get { return m_bActivateRecalculate; }
            set { m_bActivateRecalculate = value; }
        }

        public bool ManuallyPeakMarked
        {
            get { return m_peakMarkedManually; }
            set { m_peakMarkedManually = value; }
        }
		#endregion
	}
}
