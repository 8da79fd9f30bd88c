/*
 * Hosts three result pages (sequence, sample, channel/replicate) in a tab control whose tab
 * headers are hidden, so the pages are switched only through three block buttons that act like
 * radio buttons. On construction it subscribes to the online results handler; each result-change
 * notification is marshalled to the UI thread and replaces SequenceResult. Assigning
 * SequenceResult calls RefreshView, which passes the whole sequence to the sequence page and its
 * most recent sample to the sample and channel pages.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TALRARIO.Model.Results;
using CommonUtils;

using TALRARIO.Controller.Results;
using SyviRix;
using NorleZa.ButtonControls;

namespace TALRARIO.View.Controls.ViewResults
{
    /// <summary>
    /// Interaction logic for ControlViewSampleResults.xaml
    /// </summary>
    public partial class ControlViewSampleResult : UserControl
    {
       
        #region Member Variables

        /// <summary>
        /// Current sequence being shown; it can be null, in which case RefreshView leaves the child
        /// views as they were.
        /// </summary>
        private SequenceResult m_sequenceResult;
        /// <summary>
        /// Kept as a field so the same delegate instance can be re-invoked through the Dispatcher
        /// when a notification arrives off the UI thread.
        /// </summary>
        _OnResultChanged OnResultChanged;
        #endregion

        #region Constructor

        public ControlViewSampleResult()
        {
            InitializeComponent();

            Initialize();
        }
       
        #endregion
        #region Public Properties

        public SequenceResult SequenceResult
        {
            get { return m_sequenceResult; }
            set { m_sequenceResult = value; RefreshView(); }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Collapsing every tab item container hides the tab headers, leaving SetActivePage as the
        /// only way to change pages. Assigning an empty SequenceResult runs RefreshView once before
        /// any notification arrives.
        /// </summary>
        private void Initialize()
        {
            Style style = new Style();            
            style.Setters.Add(new Setter(Control.VisibilityProperty, System.Windows.Visibility.Collapsed));
            tabCtrlViewResults.ItemContainerStyle = style;

            LoadBitmaps();
            SetButtonEvents();
            this.SequenceResult = new SequenceResult();

            OnResultChanged = ResultsHandler_OnResultChanged;
            OnlineResultsHandler.Instance.OnResultChanged += OnResultChanged;
            SetActivePage(0);
        }

        private void ResultsHandler_OnResultChanged(object sender, ResultChangeType changeType, ResultChangeParam changeParam)
        {
            // When called from a worker thread, the handler re-invokes itself synchronously on the
            // control's dispatcher and returns. The second pass then runs on the UI thread and
            // skips this branch.
            if (GenUtil.IsInvokeRequired())
            {
                this.Dispatcher.Invoke(OnResultChanged, this, changeType, changeParam);
                return;
            }
            this.SequenceResult = OnlineResultsHandler.Instance.CurrentSequenceResult;
        }

        private void LoadBitmaps()
        {
            SetButtonImage(btnSequenceResult, "NewSequence.png");
            SetButtonImage(btnSampleResults, "OpenSequence.png");
            SetButtonImage(btnReplicateResults, "OpenSequence.png");
        }

        /// <summary>
        /// Any exception from building the bitmap path is swallowed, so that button simply has no
        /// image.
        /// </summary>
        private void SetButtonImage(BlockButton btnControl, string imageFileName)
        {
            try
            {
                btnControl.ImagePath = GenConfigFile.GetBitmapsPath() + @"\" + imageFileName;
            }
            catch { }
        }

        private void SetButtonEvents()
        {
            SetClickEvent(btnSequenceResult);
            SetClickEvent(btnSampleResults);
            SetClickEvent(btnReplicateResults);
        }

        private void SetClickEvent(BlockButton btnControl)
        {
            btnControl.OnMouseLUp += btnControl_OnMouseLUp;
        }

        /// <summary>
        /// The sender's exact runtime type is compared, so a subclass of either button type yields
        /// an empty name and falls to default. Button names map to tab indices 0, 1 and 2, which
        /// must match the tab order in the XAML.
        /// </summary>
        private void btnControl_OnMouseLUp(object sender, string caption)
        {
            string btnName = "";
            if (sender.GetType() == typeof(BlockButton))
            {
                btnName = ((BlockButton)sender).Name;
            }
            else if (sender.GetType() == typeof(ButtonControl))
            {
                btnName = ((ButtonControl)sender).Name;
            }

            switch (btnName)
            {
                case "btnSequenceResult":
                    SetActivePage(0);
                    break;
                case "btnSampleResults":
                    SetActivePage(1);
                    break;
                case "btnReplicateResults":
                    SetActivePage(2);
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// All three buttons are reset to Normal before one is pressed, so exactly one shows as
        /// pressed for indices 0–2. For example, index 1 selects the sample tab and presses
        /// btnSampleResults. Any other index still sets SelectedIndex but leaves every button
        /// Normal.
        /// </summary>
        private void SetActivePage(int pageIndex)
        {
            tabCtrlViewResults.SelectedIndex = pageIndex;
            btnSequenceResult.BtnState = BlockButton.State.Normal;
            btnSampleResults.BtnState = BlockButton.State.Normal;
            btnReplicateResults.BtnState = BlockButton.State.Normal;

            switch (pageIndex)
            {
                case 0:
                    btnSequenceResult.BtnState = BlockButton.State.Pressed;
                    break;
                case 1:
                    btnSampleResults.BtnState = BlockButton.State.Pressed;
                    break;
                case 2:
                    btnReplicateResults.BtnState = BlockButton.State.Pressed;
                    break;
                default :
                    return;
            }
        }

        #endregion

        #region Events

        private void RefreshView()
        {
            if (m_sequenceResult == null)
            {
                return;
            }

            ucSequenceResults.SequenceResult = m_sequenceResult;

            // Only the last sample is shown: with three samples, index 2 goes to both the sample
            // and channel views. An empty list leaves those two views unchanged.
            if (m_sequenceResult.SampleResults.Count > 0)    
            {
                ucSampleResults.SampleResult = m_sequenceResult.SampleResults[m_sequenceResult.SampleResults.Count - 1];
                ucChannelResults.SampleResult = m_sequenceResult.SampleResults[m_sequenceResult.SampleResults.Count - 1];
            }
        }
        #endregion

        
    }
}
