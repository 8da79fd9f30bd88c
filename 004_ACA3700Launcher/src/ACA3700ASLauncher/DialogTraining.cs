/*
 * Shows a training-video player window with three list views, filled from the "Getting Started",
 * "Operations" and "Maintenance and Troubleshooting" subfolders of the common-data Training
 * folder. Double-clicking a row runs LoadSelectedVideo, then LoadVideo, then PlayVedio.
 * MediaOpened sets the seek slider's range and starts a 100 ms timer that copies the playback
 * position into the slider, except while the user is dragging it. Play, Pause and Stop each set a
 * fixed pattern of enabled buttons. Clicking the video moves the same MediaElement in and out of a
 * shared borderless window. Unloading stops playback and the timer and hides that window.
 */
namespace ACA3700ASLauncher;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using NorleZa;

using System.ServiceModel;

/// <summary>
/// Interaction logic for DialogTraining.xaml
/// </summary>
public partial class DialogTraining : Window
{
    private static readonly SolidColorBrush m_bthBkHighlight = new SolidColorBrush(Colors.Beige);
    private static readonly Thickness m_btnBrdrThknsNormal = new Thickness(0);
    private static readonly SolidColorBrush m_bthBkNormal = new SolidColorBrush(Colors.Transparent);
    private static Brush m_closeBtnHiBrush = new SolidColorBrush(Colors.Chocolate);
    private static Brush m_minimizeBtnHiBrush = new SolidColorBrush(Colors.Chocolate);
    private static Brush m_closeBtnNormalBrush = new SolidColorBrush(Colors.White);
    /// <summary>
    /// Teal colour that the constructor applies to every heading and border.
    /// </summary>
    private static Brush m_fontBrush = new SolidColorBrush(Color.FromRgb(42, 160, 190));
    /// <summary>
    /// Started only in elmntPlayVideo_MediaOpened. Each tick copies the playback position into the
    /// seek slider and the elapsed-time text.
    /// </summary>
    private DispatcherTimer timer;
    /// <summary>
    /// Set from slider DragStarted until DragCompleted. While it is set, timer ticks leave the
    /// slider alone so they do not move the thumb against the user.
    /// </summary>
    private bool m_bIsDragging;
    /// <summary>
    /// True while elmntPlayVideo sits in wndFullVideo. It is flipped at the end of each click on
    /// the video.
    /// </summary>
    private bool m_bIsFullScreen;
    private double m_dCurrPosition;
    /// <summary>
    /// Static, so every instance of this dialog shares one full-screen host window. It is created
    /// once in the static constructor and only hidden in the shown code.
    /// </summary>
    private static Window wndFullVideo = null;
    /// <summary>
    /// Size of the video element as declared in XAML, captured in the constructor so that leaving
    /// full screen can restore it.
    /// </summary>
    private double dWidth;
    private double dHeight;
    /// <summary>
    /// Ends in a backslash, so category subfolder names are appended to it directly.
    /// </summary>
    private string m_trainingFolderPath = SyviRix.GenConfigFile.GetCommonDataPath() + "\\Training\\";

    /// <summary>
    /// Creates the window used to show the video full screen.
    /// Static constructor , called once.
    /// </summary>
    static DialogTraining()
    {
        //Declare new window.
        wndFullVideo = new Window();

        //Removing window from alt+tab.
        wndFullVideo.ShowInTaskbar = false;

        // The click handler casts Content back to Grid, so the content must stay a Grid.
        Grid grdContent = new Grid();
        wndFullVideo.Content = grdContent;
    }

    public DialogTraining()
    {
        // Must run first, because every following line uses named XAML elements.
        InitializeComponent();

        SetLocalizedStrings();

        // Read after InitializeComponent so the XAML size is captured. If XAML leaves Width unset,
        // this is NaN and NaN is what gets restored.
        dWidth = elmntPlayVideo.Width;
        dHeight = elmntPlayVideo.Height;

        timer = new DispatcherTimer();
        timer.Interval = TimeSpan.FromMilliseconds(100);
        timer.Tick += new EventHandler(timer_Tick);

        // With angle 90 the stops run top to bottom, so the title bar is silver at its edges and
        // plain white in the 0.4–0.6 band.
        GradientStopCollection gsc = new GradientStopCollection(new GradientStop[] {
            new GradientStop(Colors.Silver, 0),
            new GradientStop(Colors.LightGray, 0.01),
            new GradientStop(Colors.White, 0.4),
            new GradientStop(Colors.White, 0.6),
            new GradientStop(Colors.LightGray, 0.95),
            new GradientStop(Colors.Silver, 1)});
        TitleBar.Background = new LinearGradientBrush(gsc, 90);

        txtHeading.Foreground = m_fontBrush;
        txtHeading.FontSize = 22;
        txtHeading.FontFamily = new FontFamily("Times New Roman");
        txtHeading.Text = SyviRix.LocalizedStrings.GetLocalizedString("IDS_Training");

        txblckHdr.Foreground = m_fontBrush;
        txblckHdr.FontSize = 17;
        txblckHdr.FontFamily = new FontFamily("Times New Roman");
        txblckHdr.Text = SyviRix.LocalizedStrings.GetLocalizedString("IDS_Nowplaying");

        brdrVideo.BorderBrush = m_fontBrush;
        brdrPlayVideo.BorderBrush = m_fontBrush;

        hdrGtngStrtd.Foreground = m_fontBrush;
        hdrGtngStrtd.FontSize = 17;
        hdrGtngStrtd.FontFamily = new FontFamily("Times New Roman");
        hdrGtngStrtd.Text = SyviRix.LocalizedStrings.GetLocalizedString("IDS_GettingStarted");
        brdrStarted.BorderBrush = m_fontBrush;

        hdrOperation.Foreground = m_fontBrush;
        hdrOperation.FontSize = 17;
        hdrOperation.FontFamily = new FontFamily("Times New Roman");
        hdrOperation.Text = SyviRix.LocalizedStrings.GetLocalizedString("IDS_Operations");
        brdrOp.BorderBrush = m_fontBrush;

        hdrMaint.Foreground = m_fontBrush;
        hdrMaint.FontSize = 17;
        hdrMaint.FontFamily = new FontFamily("Times New Roman");
        hdrMaint.Text = SyviRix.LocalizedStrings.GetLocalizedString("IDS_Maintenance");
        brdrMaint.BorderBrush = m_fontBrush;

        // The slider works in 0–100 while MediaElement.Volume takes 0–1, hence the division by
        // 100. The start value 30 gives volume 0.3.
        sldrVolume.Minimum = 0;
        sldrVolume.Maximum = 100;
        sldrVolume.Value = 30;
        elmntPlayVideo.Volume = sldrVolume.Value / 100;
    }

    /// <summary>
    /// Set String from local language.
    /// </summary>
    private void SetLocalizedStrings()
    {
        btnPlay.Caption = SyviRix.LocalizedStrings.GetLocalizedString("IDS_Play");
        btnPause.Caption = SyviRix.LocalizedStrings.GetLocalizedString("IDS_Pause");
        btnStop.Caption = SyviRix.LocalizedStrings.GetLocalizedString("IDS_Stop");
    }

    /// <summary>
    /// Example: a position of 1 h 2 min 5 s shows as 01:02:05. The empty catch swallows any
    /// exception raised during a tick.
    /// </summary>
    void timer_Tick(object sender, EventArgs e)
    {
        try
        {
            if (!m_bIsDragging)
            {
                sldrVideo.Value = elmntPlayVideo.Position.TotalSeconds;
                tblckCurVideoDur.Text = elmntPlayVideo.Position.Hours.ToString("00") + ":" + elmntPlayVideo.Position.Minutes.ToString("00") + ":" + elmntPlayVideo.Position.Seconds.ToString("00");
            }
        }
        catch
        { }
    }

    private void btnClose_OnClick(object sender)
    {
        Close();
    }

    private void btnMinimize_OnClick(object sender)
    {
        WindowState = WindowState.Minimized;
    }

    private void wndTraining_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Drags only when the press is over the title bar, so clicks elsewhere in the window do
        // not move it.
        if (e.LeftButton == MouseButtonState.Pressed && TitleBar.IsMouseOver == true)
        {
            DragMove();
        }
    }

    private void wndTraining_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        ReleaseMouseCapture();
    }

    private void btnPlay_Click(object sender, string caption)
    {
        PlayVedio();
    }

    private void btnPause_Click(object sender, string caption)
    {
        PauseVedio();
    }

    private void btnStop_Click(object sender, string caption)
    {
        StopVedio();
    }

    private void sldrVideo_DragStarted(object sender, DragStartedEventArgs e)
    {
        m_bIsDragging = true;
    }

    /// <summary>
    /// Seeks while the thumb moves. The Play-then-Pause pair leaves the media paused at the new
    /// position, with Play and Stop enabled.
    /// </summary>
    private void sldrVideo_DragDelta(object sender, DragDeltaEventArgs e)
    {
        elmntPlayVideo.Position = TimeSpan.FromSeconds(sldrVideo.Value);
        PlayVedio();
        PauseVedio();
    }

    /// <summary>
    /// The drag flag is cleared first so timer ticks resume updating the slider. Playback then ends
    /// up paused at the final thumb value, even if it was playing before the drag.
    /// </summary>
    private void sldrVideo_DragCompleted(object sender, DragCompletedEventArgs e)
    {
        m_bIsDragging = false;

        elmntPlayVideo.Position = TimeSpan.FromSeconds(sldrVideo.Value);
        PlayVedio();
        PauseVedio();
    }

    private void elmntPlayVideo_MediaOpened(object sender, RoutedEventArgs e)
    {
        // NaturalDuration.TimeSpan throws when the duration is unknown, so it is read only after
        // the HasTimeSpan check below.
        if (elmntPlayVideo.NaturalDuration.HasTimeSpan)
        {
            var timeStamp = elmntPlayVideo.NaturalDuration.TimeSpan;
            tblckTotalVideoDur.Text = GetTimeStamp(timeStamp.Hours, timeStamp.Minutes, timeStamp.Seconds);
            // The slider maximum is in seconds, so the drag handlers can turn Value straight into
            // TimeSpan.FromSeconds. Example: a 3 min 20 s clip gives maximum 200 and text
            // 00:03:20.
            sldrVideo.Maximum = elmntPlayVideo.NaturalDuration.TimeSpan.TotalSeconds;
            sldrVideo.SmallChange = 1;
            sldrVideo.LargeChange = 5;
            sldrVolume.SmallChange = 1;
            sldrVolume.LargeChange = 5;
        }
        // Started even when the duration is unknown, so the elapsed time still updates.
        timer.Start();
    }

    /// <summary>
    /// Pads each part to two digits. Hours above 99 print all their digits, for example 123.
    /// </summary>
    private string GetTimeStamp(int hour, int minute, int second)
    {
        string strTestStamp = hour.ToString("00") + ":" + minute.ToString("00") + ":" + second.ToString("00");

        return strTestStamp;
    }

    private void wndTraining_Loaded(object sender, RoutedEventArgs e)
    {
        string strBitmapPath = SyviRix.GenConfigFile.GetBitmapsPath();

        // Button images and speaker icons are loaded from the configured bitmaps folder.
        // BitmapImage needs an absolute path there.
        btnMinimize.ImagePath = strBitmapPath + "\\Minimize.png";
        btnClose.ImagePath = strBitmapPath + "\\close.png";

        btnPlay.ImagePath = strBitmapPath + "\\Video_Play.PNG";
        btnPause.ImagePath = strBitmapPath + "\\Video_Pause.PNG";
        btnStop.ImagePath = strBitmapPath + "\\Video_Stop.PNG";

        btnPlay.CaptionFontSize = 13;
        btnPause.CaptionFontSize = 13;
        btnStop.CaptionFontSize = 13;

        imgLargeSpeaker.Source = new BitmapImage(new Uri(strBitmapPath + "\\Larger_Speaker.png"));
        imgSmallSpeaker.Source = new BitmapImage(new Uri(strBitmapPath + "\\Smaller_Speaker.png"));

        // Each category folder is read on its own. A null result leaves that list empty and does
        // not affect the other two.
        string[] fileName = GetFileNames(m_trainingFolderPath + "Getting Started");
        if (fileName != null)
        {
            foreach (string file in fileName)
            {
                lstGtngStrtd.Items.Add(GetRow(file));
            }
        }

        fileName = GetFileNames(m_trainingFolderPath + "Operations");
        if (fileName != null)
        {
            foreach (string file in fileName)
            {
                lstOperations.Items.Add(GetRow(file));
            }
        }

        fileName = GetFileNames(m_trainingFolderPath + "Maintenance and Troubleshooting");
        if (fileName != null)
        {
            foreach (string file in fileName)
            {
                lstMaint.Items.Add(GetRow(file));
            }
        }
        // Nothing is loaded yet, so all three buttons and the seek slider start disabled.
        // LoadVideo enables them.
        EnableControlButtons(false, false, false);
        sldrVideo.IsEnabled = false;
    }

    public static string GetAppPath()
    {
        return System.Reflection.Assembly.GetExecutingAssembly().Location;
    }

    /// <summary>
    /// Get Application Directory.
    /// </summary>
    public static string GetAppDirectory()
    {
        // Cuts at the last backslash of the assembly location: dir\app.exe gives dir. A location
        // with no backslash gives an empty string.
        string appPath = GetAppPath();
        int nLastIndex = appPath.LastIndexOf("\\");
        if (nLastIndex >= 0)
        {
            return appPath.Substring(0, nLastIndex);
        }
        return string.Empty;
    }

    private string[] GetFileNames(string strFolderPath)
    {
        // Only .avi files are requested. Any exception from the helper is swallowed and turned
        // into null, which wndTraining_Loaded checks.
        string strFileExtension = "*.avi";

        try
        {
            return CommonUtils.GenUtil.GetFileNames(strFolderPath, strFileExtension);
        }
        catch { }

        return null;
    }

    private ControlVideoItemRow GetRow(string strFileName)
    {
        // Gets the display name by dropping the folder and extension: ...\Operations\Start Up.avi
        // gives VideoName "Start Up". ThumbName keeps the full path.
        int index = strFileName.LastIndexOf("\\");
        string strShortName = strFileName.Substring(index + 1);
        ControlVideoItemRow row = new ControlVideoItemRow();
        // ToUpper makes the match case-insensitive. IndexOf finds the first occurrence, so
        // "A.avi.avi" becomes "A". If there is no match, VideoName stays null.
        index = strShortName.ToUpper().IndexOf(".AVI");
        if (index >= 0)
        {
            row.VideoName = strShortName.Remove(index);
        }
        row.ThumbName = strFileName;
        return row;
    }

    private void lstGtngStrtd_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
    }

    /// <summary>
    /// One handler for all three lists, told apart by sender. PlayVedio still runs when
    /// LoadSelectedVideo returns early on an empty selection, calling Play on whatever source the
    /// element already has.
    /// </summary>
    private void lstGtngStrtd_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        LoadSelectedVideo(sender);
        PlayVedio();
    }

    private void LoadSelectedVideo(object sender)
    {
        ListView videoList = sender as ListView;
        ControlVideoItemRow selectedRow = videoList.SelectedItem as ControlVideoItemRow;
        if (selectedRow == null) return;
        string strVideoFolder = "";
        // The list names here must match the XAML names, and the folder names must match those
        // read in wndTraining_Loaded. An unmatched list leaves the folder empty in the built path.
        switch (videoList.Name)
        {
            case "lstGtngStrtd":
                strVideoFolder = "Getting Started";
                break;
            case "lstOperations":
                strVideoFolder = "Operations";
                break;
            case "lstMaint":
                strVideoFolder = "Maintenance and Troubleshooting";
                break;
        }

        LoadVideo(strVideoFolder, selectedRow.VideoName);
    }

    private void LoadVideo(string strFolderPath, string strVideoName)
    {
        // Rebuilds the path from the folder and display name, adding back a lowercase .avi.
        string strVideoFile = m_trainingFolderPath + strFolderPath + "\\" + strVideoName + ".avi";
        elmntPlayVideo.Source = new Uri(strVideoFile);
        // Manual load and unload behaviour lets the Play, Pause and Stop calls control playback.
        // Only Play is enabled until playback starts.
        elmntPlayVideo.LoadedBehavior = System.Windows.Controls.MediaState.Manual;
        elmntPlayVideo.UnloadedBehavior = System.Windows.Controls.MediaState.Manual;
        elmntPlayVideo.Visibility = Visibility.Visible;
        tblckCurVideoName.Text = strVideoName;
        EnableControlButtons(true, false, false);
        sldrVideo.IsEnabled = true;
    }

    private void PlayVedio()
    {
        elmntPlayVideo.Play();

        // Button pattern: playing enables Pause and Stop, paused enables Play and Stop, stopped
        // enables Play only.
        EnableControlButtons(false, true, true);
    }

    private void PauseVedio()
    {
        elmntPlayVideo.Pause();

        EnableControlButtons(true, false, true);
    }

    private void StopVedio()
    {
        elmntPlayVideo.Stop();

        EnableControlButtons(true, false, false);
    }

    private void EnableControlButtons(bool enableStart, bool enablePause, bool enableStop)
    {
        btnPlay.IsEnabled = enableStart;
        btnPause.IsEnabled = enablePause;
        btnStop.IsEnabled = enableStop;
    }

    /// <summary>
    /// Moves the same MediaElement between brdrPlayVideo and the shared full-screen Grid. A WPF
    /// element can have only one parent, so it is detached from the old parent before it is added
    /// to the new one.
    /// </summary>
    private void elmntPlayVideo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        m_dCurrPosition = elmntPlayVideo.Position.Seconds;
        Grid wndGrd = (Grid)wndFullVideo.Content;
        if (!m_bIsFullScreen)
        {
            // On entry, sizes the video to the primary screen and minimizes this dialog behind the
            // topmost borderless host.
            elmntPlayVideo.Width = SystemParameters.PrimaryScreenWidth;
            elmntPlayVideo.Height = SystemParameters.PrimaryScreenHeight;
            this.WindowState = WindowState.Minimized;
            brdrPlayVideo.Child = null;
            wndGrd.Children.Add(elmntPlayVideo);
            wndFullVideo.WindowStyle = WindowStyle.None;
            wndFullVideo.WindowState = WindowState.Maximized;
            wndFullVideo.Topmost = true;
            wndFullVideo.Visibility = Visibility.Visible;
        }
        else
        {
            wndGrd.Children.Remove(elmntPlayVideo);
            // On exit, restores the size captured in the constructor and reopens this dialog
            // normally.
            elmntPlayVideo.Width = dWidth;
            elmntPlayVideo.Height = dHeight;
            brdrPlayVideo.Child = elmntPlayVideo;
            wndFullVideo.Topmost = false;
            wndFullVideo.Visibility = Visibility.Hidden;
            this.WindowState = WindowState.Normal;
        }
        // Flipped after either branch, so the next click reverses this one.
        m_bIsFullScreen = !m_bIsFullScreen;
    }

    private void sldrVolume_DragCompleted(object sender, DragCompletedEventArgs e)
    {
        // Volume is applied only when a drag finishes. Example: a slider value of 75 gives 0.75.
        elmntPlayVideo.Volume = sldrVolume.Value / 100;
    }

    private void wndTraining_Unloaded(object sender, RoutedEventArgs e)
    {
        try
        {
            // Any exception from Stop is swallowed so the timer is still stopped.
            elmntPlayVideo.Stop();
        }
        catch { }
        timer.Stop();
        // Hiding rather than closing keeps the shared static window usable by a later instance of
        // this dialog.
        wndFullVideo.Hide();
    }

    private void elmntPlayVideo_MediaEnded(object sender, RoutedEventArgs e)
    {
        // Calls Stop on the element directly instead of StopVedio, so the button states stay as
        // they were.
        elmntPlayVideo.Stop();
    }
}
