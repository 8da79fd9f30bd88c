/*
 * Shows a borderless, topmost alarm light that reads "Show Alarms" and raises its own Click event
 * when pressed. On Load it renders two bitmaps, one lit and one dim, and Paint picks one of them
 * from the On and Flashing state and the current flash phase. A 500 ms flash timer flips that
 * phase, while Pulse lights the button until a one-shot pulse timer switches it off. The mouse
 * handlers track a left-button press so a click only fires when released inside the form. When the
 * audio setting is on and the sound file exists, the sound loops while the form is visible.
 */
using Ixmebex.Helpers;
using Ixmebex.UISettings.Properties;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Media;
using System.Runtime.CompilerServices;

namespace Ixmebex.AlarmPage
{
    public class AlarmButtonForm : Form
    {
        /// <summary>
        /// Light state: m_bOn means lit, m_bFlashing selects blinking, m_bPulse marks a timed Pulse
        /// in progress, and m_bActive is the flash phase toggled by the flash timer.
        /// </summary>
        private bool m_bOn;
        private bool m_bFlashing;
        private bool m_bPulse;
        private bool m_bActive;
        /// <summary>
        /// Set when the left button is pressed inside the form; MouseUp needs it before raising
        /// Click.
        /// </summary>
        private bool m_leftButtonDown;
        /// <summary>
        /// Stays null while audio is disabled or the sound file is missing, and each sound call
        /// checks for that.
        /// </summary>
        private SoundPlayer m_soundPlayer;

        private Color m_alarmLightActiveColour = Color.FromArgb(255, 255, 0, 0);
        private Color m_alarmLightInActiveColour = Color.FromArgb(255, 40, 0, 0);
        /// <summary>
        /// Colour at the edge of the light's gradient, where it fades out from the active or
        /// inactive centre colour.
        /// </summary>
        private Color m_alarmLightSurroundColour = Color.FromArgb(255, 10, 0, 0);

        private Image m_bigButtonImageOn;
        private Image m_bigButtonImageOff;
        private const float m_buttonRadius = 20;
        private const float m_indentAmount = 2;
        private readonly Timer m_flashTimer = new Timer();
        private readonly Timer m_pulseTimer = new Timer();

        /// <summary>
        /// Painted in the form's TransparencyKey colour, so those pixels become see-through and
        /// only the rounded light shows.
        /// </summary>
        private SolidBrush m_transparencyKeyBrush;
        /// <summary>
        /// The lit text uses the dark colour and the unlit text uses the bright one, so the caption
        /// contrasts with the light behind it.
        /// </summary>
        private SolidBrush m_alarmTextBrushOn;
        private SolidBrush m_alarmTextBrushOff;
        private readonly Font m_alarmFont = new Font("Microsoft Sans Serif", 9.0F, FontStyle.Bold, GraphicsUnit.Point);

        private IContainer components;

        public delegate void AlarmButtonDelegate(object sender, AlarmButtonPressedEventArgs e);
        public event AlarmButtonDelegate Click;

        public AlarmButtonForm()
        {
            InitializeComponent();
            DoubleBuffered = true;
            Settings.Default.PropertyChanged += UiPropertyChanged;
            m_flashTimer.Tick += m_FlashTimer_Tick;
            m_pulseTimer.Tick += m_PulseTimer_Tick;
            VisibleChanged += AlarmButtonForm_VisibleChanged;

            // Only loads the player here; looping starts later from the VisibleChanged handler.
            CheckSoundChanges();
        }

        /// <summary>
        /// Replaces the player with a freshly loaded one when audio is enabled, or stops and drops
        /// it when audio is disabled. If the file is missing it returns early and leaves any
        /// existing player as it is; exceptions are only traced.
        /// </summary>
        private void CheckSoundChanges()
        {
            try
            {
                if (Settings.Default.AlarmAudioEnabled)
                {
                    var appDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    appDir += "\\136.ALM";
                    // With a single argument Path.Combine returns the path unchanged.
                    var soundFilePath = Path.Combine(appDir);
                    if (!File.Exists(soundFilePath)) return;

                    // Stops the old player first so two sounds never loop at once.
                    m_soundPlayer?.Stop();
                    m_soundPlayer = new SoundPlayer(soundFilePath);
                    m_soundPlayer.Load();
                }
                else if (m_soundPlayer != null)
                {
                    m_soundPlayer.Stop();
                    m_soundPlayer = null;
                }
            }
            catch(Exception ex) { Trace.WriteLine(ex.ToString()); }
        }

        private void UiPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other settings are ignored.
            if (e.PropertyName != "AlarmAudioEnabled") return;
            CheckSoundChanges();
            // Re-applies play or stop from the current Visible value, so toggling the setting
            // takes effect at once.
            AlarmButtonForm_VisibleChanged(null, null);
        }

        private void AlarmButtonForm_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                if (m_soundPlayer != null)
                {
                    if (Visible)
                        m_soundPlayer.PlayLooping();
                    else
                        m_soundPlayer.Stop();
                }
            }
            catch (Exception ) { MessageBox.Show("That sound is not supported"); }
        }

        /// <summary>
        /// The center colour fills the middle and fades to the surround colour at the path edge;
        /// with FocusScales of 0.6 the solid centre covers roughly the inner 60 percent.
        /// </summary>
        private void FillPathGradientBrush(Graphics g, GraphicsPath path, bool bActive)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            var pathGradientBrush = new PathGradientBrush(path);
            pathGradientBrush.SurroundColors = new Color[] { m_alarmLightSurroundColour };
            pathGradientBrush.CenterColor = bActive == true ? m_alarmLightActiveColour : m_alarmLightInActiveColour;
            pathGradientBrush.FocusScales = new PointF(0.6f, 0.6f);
            g.FillPath(pathGradientBrush, path);
        }

        /// <summary>
        /// Renders both light images once at the client size. For the default 150x150 client, the
        /// outline rectangle is inset to (2,2,146,146) and the gradient one to (3,3,144,144).
        /// </summary>
        private void AlarmButtonForm_Load(object sender, EventArgs e)
        {
            Rectangle rc = ClientRectangle;
            m_bigButtonImageOn = new Bitmap(rc.Width, rc.Height);
            m_bigButtonImageOff = new Bitmap(rc.Width, rc.Height);

            m_alarmTextBrushOn = new SolidBrush(m_alarmLightInActiveColour);
            m_alarmTextBrushOff = new SolidBrush(m_alarmLightActiveColour);

            m_transparencyKeyBrush = new SolidBrush(TransparencyKey);
            // The 6 px pen is centred on the path, so it partly covers the gradient's outer edge.
            var outline = new Pen(Color.Black, 6);
            var rect = (RectangleF)rc;
            rect.Inflate(-m_indentAmount, -m_indentAmount);
            var path = GraphicsSupport.CreateRoundedRectanglePath(rect, m_buttonRadius);
            rect.Inflate(-m_indentAmount / 2, -m_indentAmount / 2);
            var gradientPath = GraphicsSupport.CreateRoundedRectanglePath(rect, m_buttonRadius);
            try
            {

                Graphics g = Graphics.FromImage(m_bigButtonImageOn);
                g.SmoothingMode = SmoothingMode.Default;
                // Fills the whole image with the key colour first, so everything outside the
                // rounded shape is transparent.
                g.FillRectangle(m_transparencyKeyBrush, rc);

                FillPathGradientBrush(g, gradientPath, true);
                // FillPathGradientBrush turned anti-aliasing on; switching it back keeps the
                // outline pixels from blending with the key colour.
                g.SmoothingMode = SmoothingMode.Default;
                g.DrawPath(outline, path);
                g.Dispose();

                Graphics gg = Graphics.FromImage(m_bigButtonImageOff);
                gg.SmoothingMode = SmoothingMode.Default;
                gg.FillRectangle(m_transparencyKeyBrush, rc);

                FillPathGradientBrush(gg, gradientPath, false);
                gg.SmoothingMode = SmoothingMode.Default;
                gg.DrawPath(outline, path);
                gg.Dispose();

            }
            catch (Exception ex)
            {
                // The finally block disposes the pen and paths whether or not drawing failed.
                MessageBox.Show(ex.ToString());
            }
            finally
            {
                outline.Dispose();
                path.Dispose();
                gradientPath.Dispose();
            }
        }

        /// <summary>
        /// Off shows the dim image; on and steady shows the lit image; on and flashing shows lit or
        /// dim according to m_bActive. bInPulse records when the lit image was drawn, so the text
        /// brush can be chosen to match.
        /// </summary>
        private void AlarmButtonForm_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle bounds = ClientRectangle;

            g.SmoothingMode = SmoothingMode.Default;
            g.FillRectangle(m_transparencyKeyBrush, ClientRectangle);
            bool bInPulse = false;
            if (m_bOn)
            {
                if (m_bFlashing)
                {
                    if (m_bActive)
                    {
                        g.DrawImage(m_bigButtonImageOn, bounds);
                        bInPulse = true;
                    }
                    else
                    {
                        g.DrawImage(m_bigButtonImageOff, bounds);
                    }
                }
                else
                {
                    g.DrawImage(m_bigButtonImageOn, bounds);
                    bInPulse = true;
                }
            }
            else
            {
                g.DrawImage(m_bigButtonImageOff, bounds);
            }

            var sf = new StringFormat
            {
                LineAlignment = StringAlignment.Center,
                Alignment = StringAlignment.Center
            };
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            // The caption is centred 10 px below the form's middle: (75, 85) for a 150x150 form.
            Point pt = new Point(Size.Width / 2, Size.Height / 2 + 10);
            g.DrawString("Show Alarms", m_alarmFont, bInPulse ? m_alarmTextBrushOn : m_alarmTextBrushOff, pt, sf);
         }

        private void AlarmButtonForm_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            // Bounds is in screen coordinates for a top-level form, so the client point is
            // converted before the test.
            Point screenPoint = PointToScreen(e.Location);

            if (!Bounds.Contains(screenPoint))
                return;

            m_leftButtonDown = true;
            Invalidate();
        }

        /// <summary>
        /// While the left button is held, entering the form marks it pressed and leaving clears the
        /// flag, so a press that is dragged out is cancelled.
        /// </summary>
        private void AlarmButtonForm_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            Point screenPoint = PointToScreen(e.Location);

            if (Bounds.Contains(screenPoint))
            {
                if (!m_leftButtonDown)
                {
                    m_leftButtonDown = true;
                    Invalidate();
                }
            }
            else
            {
                if (!m_leftButtonDown)
                    return;
                m_leftButtonDown = false;
                Invalidate();
            }
        }

        private void AlarmButtonForm_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            Point screenPoint = PointToScreen(e.Location);

            if (!Bounds.Contains(screenPoint))
                return;

            // A press that was dragged outside has cleared the flag, so releasing after it raises
            // no Click.
            if (!m_leftButtonDown)
                return;

            if (Click != null)
            {
                Click(this, new AlarmButtonPressedEventArgs());
            }
            // The flag is reset only after the handlers return.
            m_leftButtonDown = false;
            Invalidate();
        }

        #region Properties
        public Color AlarmLightActiveColour
        {
            get { return m_alarmLightActiveColour; }
            set
            {
                m_alarmLightActiveColour = value;
                Invalidate();
            }
        }

        public Color AlarmLightInActiveColour
        {
            get { return m_alarmLightInActiveColour; }
            set
            {
                m_alarmLightInActiveColour = value;
                Invalidate();
            }
        }

        public Color AlarmLightSurroundColour
        {
            get
            {
                return m_alarmLightSurroundColour;
            }
            set
            {
                m_alarmLightSurroundColour = value;
                Invalidate();
            }
        }

        public bool On
        {
            set
            {
                m_bOn = value;
                Invalidate();
            }
            get { return m_bOn; }
        }

        /// <summary>
        /// Setting either value cancels a running pulse. True starts a 500 ms phase toggle and
        /// false stops it.
        /// </summary>
        public bool Flashing
        {
            set
            {
                m_pulseTimer.Stop();
                m_bPulse = false;
                m_bFlashing = value;
                if (m_bFlashing)
                {
                    m_flashTimer.Interval = 500;
                    m_flashTimer.Enabled = true;
                    m_flashTimer.Start();
                }
                else
                {
                    m_flashTimer.Stop();
                    m_flashTimer.Enabled = false;
                }
                Invalidate();
            }

            get { return m_bFlashing; }
        }

        /// <summary>
        /// Lights the button steadily and schedules it to switch off after nMilliseconds; a Windows
        /// Forms Timer throws if the interval is less than 1.
        /// </summary>
        public void Pulse(int nMilliseconds)
        {
            m_flashTimer.Stop();
            Flashing = false;
            m_bPulse = true;
            On = true;
            m_pulseTimer.Interval = nMilliseconds;
            m_pulseTimer.Enabled = true;
            m_pulseTimer.Start();
            Invalidate();
        }
        #endregion

        private void m_PulseTimer_Tick(object sender, EventArgs e)
        {
            // Ignores a tick if the pulse was already cancelled by Flashing.
            if (!m_bPulse)
                return;

            m_pulseTimer.Stop();
            m_pulseTimer.Enabled = false;
            m_bPulse = false;
            On = false;
            Invalidate();
        }

        private void m_FlashTimer_Tick(object sender, EventArgs e)
        {
            // Flips the phase every 500 ms, giving one full on-off cycle per second.
            m_bActive = !m_bActive;
            Invalidate(true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// TransparencyKey is Cyan, and the brush made in Load paints that colour to make corners
        /// see-through.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Black;
            ClientSize = new Size(150, 150);
            FormBorderStyle = FormBorderStyle.None;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AlarmButtonForm";
            ShowInTaskbar = false;
            Text = "AlarmButtonForm";
            TopMost = true;
            TransparencyKey = Color.Cyan;
            Load += AlarmButtonForm_Load;
            MouseUp += AlarmButtonForm_MouseUp;
            Paint += AlarmButtonForm_Paint;
            MouseDown += AlarmButtonForm_MouseDown;
            MouseMove += AlarmButtonForm_MouseMove;
            ResumeLayout(false);
        }
    }
}
