/*
 * Shows one board's firmware row: board name, current firmware and PCA revisions, the package
 * revision, a connection icon, and a progress arrow that starts an upgrade when clicked. Setting
 * PicInfo fills the row. Setting UpgradeStatus recolours the arrow, and SetItemState maps an
 * upgrade direction to the text colour, whether the arrow is enabled, and a starting status. On
 * Loaded the row subscribes to the controller's static events, and on Unloaded it removes them.
 * The event handlers filter on this row's board and re-enter themselves on the UI thread through
 * Dispatcher.Invoke. Brushes and icons are static and shared by every row.
 */
using System;
using System.Globalization;
//===================================
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
//===================================
using SyviRix;
using SyneTra.Model;
using SyneTra.Controller;
using CommonUtils;
namespace SyneTra
{
    /// <summary>
    /// Interaction logic for UserControlRightArrow.xaml
    /// </summary>
    public partial class UserControlRightArrow : StackPanel
    {
        /// <summary>
        /// The same delegate instances are added in Loaded, removed in Unloaded, and handed to
        /// Dispatcher.Invoke so a handler can call itself again on the UI thread.
        /// </summary>
        SyneTra.Controller.FWUpgradeController._OnUpdateData m_OnUpdateData;
        SyneTra.Controller.FWUpgradeController._OnUpgradeStatus m_OnUpgradeStatus;
        SyneTra.Controller.FWUpgradeController._OnActiveUpgradeLoaded m_OnActiveUpgradeLoaded;
        SyneTra.Controller.FWUpgradeController._OnHWConnectionStatusChanged m_OnHWConnectionStatusChanged;
        //----
        static Brush m_brInvalid;
        /// <summary>
        /// Built once in the static constructor and shared by all rows; SetItemState picks one per
        /// upgrade direction for the four text blocks.
        /// </summary>
        static Brush m_brUpgrade;
        static Brush m_brDowngrade;
        static Brush m_brEqgrade;
        //----
        static string m_connOkIconPath;
        /// <summary>
        /// Both icons are loaded once from these paths and reused by every row's
        /// UpdatePICConnStatus.
        /// </summary>
        static string m_connErrIconPath;
        static BitmapImage m_bmpConnOkIcon;
        static BitmapImage m_bmpConnErrIcon;
        //----
        PICInfo m_picInfo = null;
        /// <summary>
        /// Holds the enum's default value until Initialize or SetItemState assigns it through the
        /// property.
        /// </summary>
        UpgradeStatus m_upgradeStatus;
        double m_progressPCT=0.0;

        /// <summary>
        /// Every assignment re-runs Initialize; a null value is stored, but Initialize then returns
        /// early and the texts already shown stay.
        /// </summary>
        public PICInfo PicInfo
        {
            set {
                m_picInfo = value;
                Initialize();
            }
            get {
                return m_picInfo;
            }
        }
        /// <summary>
        /// The setter always recolours the arrow, even when the value is unchanged.
        /// </summary>
        public UpgradeStatus UpgradeStatus
        {
            set {
                m_upgradeStatus = value;
                UpdateStatus();
            }
            get {
                return m_upgradeStatus ;
            }
        }
        public double ProgressPCT
        {
            get { return m_progressPCT; }
            // The handlers below write progressiveArrow.ProgressPCT directly, so they do not
            // change m_progressPCT.
            set { this.m_progressPCT = value;this.progressiveArrow.ProgressPCT = value; }
        }
       /// <summary>
       /// Runs once, before the first row is created. new Uri(string) throws on a relative path, so
       /// the bitmaps path must be absolute or the type cannot be initialised.
       /// </summary>
       static UserControlRightArrow()
        {
            //===========================================
            m_brInvalid = new SolidColorBrush(System.Windows.Media.Colors.Gray);
            m_brUpgrade = new SolidColorBrush(System.Windows.Media.Colors.Green);
            m_brDowngrade = new SolidColorBrush(System.Windows.Media.Colors.Orange);
            m_brEqgrade = new SolidColorBrush(System.Windows.Media.Colors.Black);
            //----
            string bitmapsPath = GenConfigFile.GetBitmapsPath();
            UserControlRightArrow.m_connOkIconPath = bitmapsPath + @"\HW_CONN_OK.png";
            UserControlRightArrow.m_connErrIconPath = bitmapsPath + @"\HW_CONN_ERROR.png";
            //----
            UserControlRightArrow.m_bmpConnOkIcon = new BitmapImage(new Uri(UserControlRightArrow.m_connOkIconPath));
            UserControlRightArrow.m_bmpConnErrIcon = new BitmapImage(new Uri(UserControlRightArrow.m_connErrIconPath));
        }
        /// <summary>
        /// Only builds delegates here; subscribing waits for Loaded so that rows not in the visual
        /// tree get no controller events.
        /// </summary>
        public UserControlRightArrow()
        {
            InitializeComponent();
            //===================================
            this.m_OnUpdateData = new SyneTra.Controller.FWUpgradeController._OnUpdateData(FWUpgradeController_OnUpdateData);
            this.m_OnUpgradeStatus = new SyneTra.Controller.FWUpgradeController._OnUpgradeStatus(FWUpgradeController_OnUpgradeStatus);
            this.m_OnActiveUpgradeLoaded = new FWUpgradeController._OnActiveUpgradeLoaded(FWUpgradeController_OnActiveUpgradeLoaded);
            this.m_OnHWConnectionStatusChanged = new FWUpgradeController._OnHWConnectionStatusChanged(FWUpgradeController_OnHWConnectionStatusChanged);
            this.m__UpdateDisplay = new _UpdateDisplay(UpdateDisplay);
            this.Loaded += UserControlRightArrow_Loaded;
        }
        private void UserControlRightArrow_Loaded(object sender, RoutedEventArgs e)
        {
            // Starts grey with the arrow disabled and status None until an upgrade package reports
            // a direction for this board; an upgrade already active is applied here as its event
            // would have been.
            SetItemState(UpgradeType.NA);
            if (FWUpgradeController.ActiveUpgradeInfo != null){
                // The handler ignores the status and data arguments, so Success and null only fill
                // the signature.
                FWUpgradeController_OnActiveUpgradeLoaded(this, FWUpgradeController.ActiveUpgradeInfo, UpgradeStatus.Success, null);
            }

            // Subscribed after the catch-up call above, so that call runs before any controller
            // event reaches this row.
            SyneTra.Controller.FWUpgradeController.OnUpdateData += m_OnUpdateData;
            SyneTra.Controller.FWUpgradeController.OnUpgradeStatus += m_OnUpgradeStatus;
            SyneTra.Controller.FWUpgradeController.OnActiveUpgradeLoaded += m_OnActiveUpgradeLoaded;
            SyneTra.Controller.FWUpgradeController.OnHWConnectionStatusChanged += m_OnHWConnectionStatusChanged;

            this.Unloaded += UserControlRightArrow_Unloaded;
            // Removed before adding, so a row that is loaded again keeps a single click handler.
            this.progressiveArrow.OnClick -= progressiveArrow_OnClick;
            this.progressiveArrow.OnClick += progressiveArrow_OnClick;
        }
        /// <summary>
        /// The controller's events are static, so without this removal they would keep calling the
        /// row, and keep it referenced, after it leaves the tree.
        /// </summary>
        private void UserControlRightArrow_Unloaded(object sender, RoutedEventArgs e)
        {
            SyneTra.Controller.FWUpgradeController.OnUpdateData -= m_OnUpdateData;
            SyneTra.Controller.FWUpgradeController.OnUpgradeStatus -= m_OnUpgradeStatus;
            SyneTra.Controller.FWUpgradeController.OnActiveUpgradeLoaded -= m_OnActiveUpgradeLoaded;
            SyneTra.Controller.FWUpgradeController.OnHWConnectionStatusChanged -= m_OnHWConnectionStatusChanged;
        }
        /// <summary>
        /// Looks up this board by BoardName in the loaded package, then shows the new revision and
        /// applies its direction. SetItemState also resets the status to Pending, or to None for
        /// NA. This handler is not marshalled to the UI thread.
        /// </summary>
        void FWUpgradeController_OnActiveUpgradeLoaded(object sender, UpgradeInfo upgradeInfo, UpgradeStatus status, object data)
        {
            if (this.PicInfo == null){
                return;
            }
            PICUpgradeInfo picUpgradeInfo = upgradeInfo.FindPICUpgradeInfo(this.PicInfo.BoardName);
            if (picUpgradeInfo == null){
                return;
            }
            this.txtblckPackage.Text = picUpgradeInfo.FwRevNew;
            SetItemState(picUpgradeInfo.UpgradeType);
        }
        void FWUpgradeController_OnHWConnectionStatusChanged(object sender, PICInfo picInfo, bool connected)
        {
            // The connected flag is not read here; UpdateDisplay takes the state from
            // m_picInfo.PICConnected and marshals itself if needed.
            if (this.PicInfo != null && picInfo.BoardName == this.PicInfo.BoardName){
                UpdateDisplay(null);
            }
        }
        /// <summary>
        /// Example: Upgrade gives green text, an enabled arrow and status Pending, which
        /// UpdateStatus draws as an orange arrow with a white middle. NA or any unlisted value
        /// gives grey text, a disabled arrow and status None.
        /// </summary>
        void SetItemState(UpgradeType upgradeType)
        {
            Brush brDecoration = null;
            bool enableArrow = true;
            UpgradeStatus upgradeStatus = UpgradeStatus.Pending;
            switch (upgradeType){
                case UpgradeType.Downgrade:
                    brDecoration = m_brDowngrade;
                    break;
                case UpgradeType.Same:
                    brDecoration = m_brEqgrade;
                    break;
                case UpgradeType.Upgrade:
                    brDecoration = m_brUpgrade;
                    break;
                case UpgradeType.NA:
                default:
                    brDecoration = m_brInvalid;
                    enableArrow = false;
                    upgradeStatus = UpgradeStatus.None;
                    break;
            }
            this.txtblckFWRev.Foreground = brDecoration;
            this.txtblckPackage.Foreground = brDecoration;
            this.txtblckFWCurr.Foreground = brDecoration;
            this.txtblckPCA.Foreground = brDecoration;
            this.progressiveArrow.Enabled = enableArrow;

            // Assigned through the property so that UpdateStatus recolours the arrow to match.
            this.UpgradeStatus = upgradeStatus;
        }
        private void Initialize()
        {
            if (m_picInfo == null){
                return;
            }
            this.txtblckFWRev.Text = m_picInfo.BoardName + ":";
            // No package loaded means nothing to upgrade to, so the arrow starts grey; otherwise
            // it starts as Pending.
            this.UpgradeStatus = (FWUpgradeController.PackageInfo == null ? UpgradeStatus.None : UpgradeStatus.Pending);
            this.progressiveArrow.Data = m_picInfo;

            UpdateDisplay(null);
        }
        /// <summary>
        /// Used so that Dispatcher.Invoke can call UpdateDisplay on the UI thread; the sender
        /// argument is ignored.
        /// </summary>
        delegate void _UpdateDisplay(object sender);
        _UpdateDisplay m__UpdateDisplay = null;
        private void UpdateDisplay(object sender)
        {
            if (FWUpgradeController.IsInvokeRequired()){
                // Dispatcher.Invoke is synchronous, so the calling thread waits until the UI
                // thread has refreshed the row.
                this.Dispatcher.Invoke(m__UpdateDisplay, this);
                return;
            }
            if (m_picInfo == null){
                return;
            }

            this.txtblckFWCurr.Text = m_picInfo.FwRevCurrent;
            this.txtblckPCA.Text = m_picInfo.PCARev;

            UpdatePICConnStatus();
        }
        /// <summary>
        /// On success nothing happens here; progress and the result come back through
        /// OnUpgradeStatus. On failure the message is a localised prefix, the board name, a
        /// localised reason label and the controller's error text.
        /// </summary>
        private void progressiveArrow_OnClick(object sender, object data)
        {
            string errorMessage = "";
            if (FWUpgradeController.StartUpgrade(this.m_picInfo, ref errorMessage) == false){
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_UPGRADE") + m_picInfo.BoardName + LocalizedStrings.GetLocalizedString("MSG_FAIL_REASON") + errorMessage);
                return;
            }
        }
        /// <summary>
        /// OnProgress changes only the progress colours and leaves the text to the status handler.
        /// Success and Failure show a white word and reset the progress to 0. RestartingFW and
        /// FWRestarted leave the arrow unchanged.
        /// </summary>
        private void UpdateStatus()
        {
            switch (m_upgradeStatus){
                case UpgradeStatus.None:
                    this.progressiveArrow.ArrowColor = System.Windows.Media.Colors.Gray;
                    this.progressiveArrow.ArrowMidColor = System.Windows.Media.Colors.Gray;
                    this.progressiveArrow.Text = "";
                    break;
                case UpgradeStatus.Pending:
                    this.progressiveArrow.ArrowColor = System.Windows.Media.Colors.Orange;
                    this.progressiveArrow.ArrowMidColor = System.Windows.Media.Colors.White;
                    this.progressiveArrow.Text = "";
                    break;
                case UpgradeStatus.OnProgress:
                    this.progressiveArrow.ProgressColor = System.Windows.Media.Colors.Orange;
                    this.progressiveArrow.ProgressMidColor = System.Windows.Media.Colors.Green;
                    break;
                case UpgradeStatus.Success:
                    this.progressiveArrow.ArrowColor = System.Windows.Media.Colors.Orange;
                    this.progressiveArrow.ArrowMidColor = System.Windows.Media.Colors.White;
                    this.progressiveArrow.ArrowColor = System.Windows.Media.Colors.Green;
                    this.progressiveArrow.ArrowMidColor = System.Windows.Media.Colors.LightGreen;
                    this.progressiveArrow.Text = "Success";
                    this.progressiveArrow.TextColor = System.Windows.Media.Colors.White;
                    this.progressiveArrow.ProgressPCT = 0;
                    break;
                case UpgradeStatus.Failure:
                    this.progressiveArrow.ArrowColor = System.Windows.Media.Colors.Red;
                    this.progressiveArrow.ArrowMidColor = System.Windows.Media.Colors.Orange;
                    this.progressiveArrow.Text = "Failure";
                    this.progressiveArrow.TextColor = System.Windows.Media.Colors.White;
                    this.progressiveArrow.ProgressPCT = 0;
                    break;
                case UpgradeStatus.RestartingFW:
                case UpgradeStatus.FWRestarted:
                    break;
            }
        }
        private void UpdatePICConnStatus()
        {
            if (m_picInfo == null){
                return;
            }
            // PICConnected picks between the two shared icons.
            if (m_picInfo.PICConnected == true){
                this.imgConn.Source = m_bmpConnOkIcon;
            }
            else{
                this.imgConn.Source = m_bmpConnErrIcon;
            }
        }
        ///////////////////////////////////////////////////////////////////////
        void FWUpgradeController_OnUpgradeStatus(object sender, PICInfo picInfo, UpgradeStatus status, object data)
        {
            // Controller events can arrive off the UI thread, so the same delegate is invoked on
            // the dispatcher with identical arguments.
            if (FWUpgradeController.IsInvokeRequired()){
                this.Dispatcher.Invoke(m_OnUpgradeStatus, this, picInfo, status, data);
                return;
            }
            // Every row receives every status event, so only the row whose BoardName matches goes
            // on.
            if (this.PicInfo == null || picInfo.BoardName != this.PicInfo.BoardName){
                return;
            }

            // Set first so UpdateStatus applies the colours before the progress value and text are
            // written.
            this.UpgradeStatus = status;

            switch(status){
                case UpgradeStatus.OnProgress:
                    // data carries the percentage. Example: 42.7, or the string "42.7" parsed with
                    // the invariant culture, sets progress to 42.7 and the text to "42 %", because
                    // the int cast truncates.
                    double progressUpgrade = Convert.ToDouble(data, System.Globalization.CultureInfo.InvariantCulture);
                    this.progressiveArrow.ProgressPCT = progressUpgrade;

                    int progressUpgradeNum = (int)progressUpgrade;
                    this.progressiveArrow.Text = progressUpgradeNum.ToString() + " %";
                    break;
                case UpgradeStatus.None:
                case UpgradeStatus.Pending:
                case UpgradeStatus.RestartingFW:
                case UpgradeStatus.FWRestarted:
                case UpgradeStatus.Success:
                case UpgradeStatus.Failure:
                    break;
            }
        }
        private void FWUpgradeController_OnUpdateData(object sender, PICInfo picInfo, UpgradeStatus status, object data)
        {
            if (SyneTra.Controller.FWUpgradeController.IsInvokeRequired()) {
                this.Dispatcher.Invoke(m_OnUpdateData, this, picInfo, status, data);
                return;
            }
            // This handler matches on BoardAddress, while the others match on BoardName.
            if (this.PicInfo == null || picInfo.BoardAddress != this.PicInfo.BoardAddress) {
                return;
            }
            // Shows the package revision carried by the incoming PICInfo, not by this row's own
            // object.
            this.txtblckPackage.Text = picInfo.FwRevNew;
        }
        ///////////////////////////////////////////////////////////////////////
        private void brdrConn_MouseEnter(object sender, MouseEventArgs e)
        {

        }
        private void brdrConn_MouseLeave(object sender, MouseEventArgs e)
        {

        }
        private void brdrConn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }
        private void RecheckFWConnection()
        {
            // m_picInfo is passed by ref, so the controller may replace the stored object; the
            // message names the board and its connection result.
            if (SyneTra.Controller.FWUpgradeController.CheckFWConnection(ref m_picInfo) == true){
                GenUtil.ShowInformation(m_picInfo.BoardName + LocalizedStrings.GetLocalizedString("MSG_CONNECTED"));
            }
            else{
                GenUtil.ShowInformation(m_picInfo.BoardName + LocalizedStrings.GetLocalizedString("MSG_NOT_CONNECTED"));
            }
        }
    }
}
