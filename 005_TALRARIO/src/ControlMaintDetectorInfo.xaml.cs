/*
 * Shows one detector channel's firmware revision, PCA revision and status in labels. Setting
 * ChannelIndex updates the caption and refreshes both the revision and status labels. The
 * active-config change event, subscribed in the constructor, refreshes only the revision labels
 * and moves onto the UI thread through the Dispatcher when needed. Each label setter checks that
 * the index lies inside OnlineActiveConfig.DetectorSettings and that the channel is enabled.
 * Otherwise, the revision labels show a cached value and the status label shows "-". Each revision
 * cache is a single string per instance, not per channel, so it holds whatever was last shown for
 * any enabled index.
 */
using SyviRix;
using TALRARIO.Model;
using CommonUtils;
using RSTReader;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlMaintDetectorInfo.xaml
    /// </summary>
    public partial class ControlMaintDetectorInfo : Grid
    {
        /// <summary>
        /// Listeners for elements events
        /// </summary>
        _OnActiveConfigChanged OnActiveConfigChanged;
        /// <summary>
        /// Starts at the first channel; until ChannelIndex is assigned, the caption keeps the
        /// IDS_Detector1 text.
        /// </summary>
        int m_channelIndex = 0;
        /// <summary>
        /// Last PCA revision shown for an enabled channel, displayed while the channel is disabled
        /// or out of range.
        /// </summary>
        string m_LastLoadedPCAInfo = string.Empty;
        public string LastLoadedFWInfo { get => m_LastLoadedFWInfo; set => m_LastLoadedFWInfo = value; }
        string m_LastLoadedFWInfo = string.Empty;

        private string LastLoadedPCAInfo { get => m_LastLoadedPCAInfo; set => m_LastLoadedPCAInfo = value; }
        /// <summary>
        /// The setter refreshes the display even when the assigned value equals the current one.
        /// </summary>
        public int ChannelIndex { get => m_channelIndex; set { m_channelIndex = value; OnChannelIndexChanged(); } }
        /// <summary>
        /// default constructor
        /// </summary>
        public ControlMaintDetectorInfo()
        {
            InitializeComponent();
            SetLocalizedStrings();
            // The delegate is kept in a field so the same instance can be subscribed and passed to
            // Dispatcher.Invoke for re-entry.
            OnActiveConfigChanged = new _OnActiveConfigChanged(Instance_OnActiveConfigChanged);
            OnlineActiveConfig.Instance.OnActiveConfigChanged += OnActiveConfigChanged;
        }
        /// <summary>
        /// Set all localized strings
        /// </summary>
        private void SetLocalizedStrings()
        {
            caption.Content = LocalizedStrings.GetLocalizedString("IDS_Detector1");
        }

        /// <summary>
        /// On Active Config Changed
        /// </summary>
        private void Instance_OnActiveConfigChanged(object sender, ACA3700Config configData)
        {
            if (GenUtil.IsInvokeRequired() == true)
            {
                // Calls this same handler through the control's Dispatcher, so the label updates
                // run on the thread that owns the labels.
                Dispatcher.Invoke(OnActiveConfigChanged, sender, configData);
            }
            else
            {
                UpdateRevisionInfo();
            }
        }

        /// <summary>
        /// Update revision info.
        /// </summary>
        private void UpdateRevisionInfo()
        {
            // Shows this control's channel. When it is disabled, the value cached from the last
            // time it was enabled stays on screen.
            this.SetFWInfo(this.ChannelIndex, FWRevDetector1, LORROLIO3700Detector.GetFWRev(this.ChannelIndex));
            this.SetPCAInfo(this.ChannelIndex, PCARevDetector1, LORROLIO3700Detector.GetPCARev(this.ChannelIndex));
        }
        public void UpdateDisplay()
        {
            // Status is not cached, unlike the revisions; a disabled or out-of-range channel shows
            // "-".
            this.SetStatusInfo(this.ChannelIndex, StatusDetector1, LORROLIO3700Detector.GetStatus(ChannelIndex).ToString());
        }

        /// <summary>
        /// Set FW Info.
        /// </summary>
        private void SetFWInfo(int channelIndex, Label label, string value)
        {
            List<RSTMethodChannel> channels = OnlineActiveConfig.DetectorSettings;
            // Example: with two entries in DetectorSettings, index 2 fails the bounds check, so
            // the label shows the cached firmware value, and the new value is neither shown nor
            // cached.
            if ((channelIndex >= 0) && (channelIndex < channels.Count) &&
                (channels[channelIndex].Enabled == true))
            {
                label.Content = value;
                this.LastLoadedFWInfo = value;
            }
            else
            {
                label.Content = this.LastLoadedFWInfo;
            }
        }

        /// <summary>
        /// Set PCA Info.
        /// </summary>
        private void SetPCAInfo(int channelIndex, Label label, string value)
        {
            List<RSTMethodChannel> channels = OnlineActiveConfig.DetectorSettings;
            if ((channelIndex >= 0) && (channelIndex < channels.Count) &&
                (channels[channelIndex].Enabled == true))
            {
                label.Content = value;
                this.LastLoadedPCAInfo = value;
            }
            else
            {
                label.Content = this.LastLoadedPCAInfo;
            }
        }

        private void SetStatusInfo(int channelIndex, Label label, string value)
        {
            List<RSTMethodChannel> channels = OnlineActiveConfig.DetectorSettings;
            if ((channelIndex >= 0) && (channelIndex < channels.Count) &&
                (channels[channelIndex].Enabled == true))
            {
                label.Content = value;
            }
            else
            {
                // A placeholder used for both a disabled channel and an index outside the channel
                // list.
                label.Content = "-";
            }
        }

        private void OnChannelIndexChanged()
        {
            // The caption numbers channels from one, so ChannelIndex 0 displays the IDS_CH text
            // followed by "1".
            caption.Content = LocalizedStrings.GetLocalizedString("IDS_CH") + (ChannelIndex + 1).ToString();
            UpdateRevisionInfo();
            UpdateDisplay();
        }
    }
}
