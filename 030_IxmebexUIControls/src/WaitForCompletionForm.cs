/*
 * Shows a borderless, topmost wait form with an animated image and a status label on a thread of
 * its own. ShowWaitForCompletionFormThreaded stores the placement in static fields and starts a
 * thread. That thread creates the form, publishes it in a static field and pumps messages until a
 * static flag turns false. CloseSplashScreenThreaded clears the flag. UpdateStatusStringThreaded
 * finds the form through the static field and, from other threads, routes the change through
 * BeginInvoke. The static fields hold state for one form at a time.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;

namespace Ixmebex.UIControls
{
    public class WaitForCompletionForm : BaseForm
    {
        #region Private Variables

        /// <summary>
        /// True from the moment the form thread publishes its form until the loop ends or
        /// FormClosed clears the field.
        /// </summary>
        public static bool IsSplashScreenThreadedVisible()
        {
            return (s_WaitForCompletionFormThreaded != null);
        }

        /// <summary>
        /// Set by the form thread before Show and cleared after the loop or in FormClosed; callers
        /// on other threads reach the form only through this field.
        /// </summary>
        static WaitForCompletionForm s_WaitForCompletionFormThreaded = null;
        /// <summary>
        /// Loop flag: while true the form thread keeps pumping messages, and when false it closes
        /// the form.
        /// </summary>
        static bool s_bWaitForCompletionForm = true;

        /// <summary>
        /// Placement is passed through static fields because the ThreadStart delegate takes no
        /// arguments.
        /// </summary>
        static Point s_Location = Point.Empty;
        static FormStartPosition s_FormStartPosition = FormStartPosition.CenterParent;
        #endregion

        #region Public Functions

        public static void ShowWaitForCompletionFormThreaded(FormStartPosition formStartPos, Point location)
        {
            s_FormStartPosition = formStartPos;
            s_Location = location;
            Thread SplashThread = new Thread(new ThreadStart(s_WaitForCompletionFormThread));
            SplashThread.Priority = ThreadPriority.AboveNormal;
            // Reset before Start so that an earlier close request cannot end the new thread's loop
            // at once.
            s_bWaitForCompletionForm = true;
            SplashThread.Start();

            // Sleep for a tiny bit to give some time to launch the form thread
            Thread.Sleep(100);
        }

        /// <summary>
        /// Only clears the flag; the form thread sees it on its next loop pass and then closes and
        /// disposes the form, so the form can stay visible briefly after this returns.
        /// </summary>
        public static void CloseSplashScreenThreaded()
        {
            s_bWaitForCompletionForm = false;
        }

        /// <summary>
        /// Builds a separate instance just to read the size set by InitializeComponent and the
        /// constructor; it is not the threaded form.
        /// </summary>
        public static Size GetSizeThreaded()
        {
            WaitForCompletionForm legacySplash = new WaitForCompletionForm();
            return legacySplash.Size;
        }

        //----------------------------------------------------------------------
        private static void s_WaitForCompletionFormThread()
        {
            // The using block disposes the form when the thread leaves it, including after an
            // exception caught below.
            using (WaitForCompletionForm form = new WaitForCompletionForm())
            {
                try
                {
                    // Published before Show so that status updates can reach the form as soon as
                    // it exists.
                    s_WaitForCompletionFormThreaded = form;
                    form.StartPosition = s_FormStartPosition;
                    form.Location = s_Location;
                    form.FormClosed += new FormClosedEventHandler(s_SplashScreenFormThreaded_FormClosed);
                    form.TopMost = true;
                    // Clears the designer's placeholder text, so no status shows until one is
                    // posted.
                    form.StatusText = "";
                    form.AnimationVisible = true;
                    form.Show();

                    // Note: Could be a Sleep(); but Application.DoEvents() allows the splash controlls to be pre-rendered before call to Start()

                    while (s_bWaitForCompletionForm != false)
                    {
                        // Each pass processes pending messages, including queued BeginInvoke
                        // status updates, so the form repaints and the animation keeps running.
                        Application.DoEvents();
                    }

                    // Close raises FormClosed, whose handler clears the flag and the field as
                    // well.
                    form.Close();
                    s_WaitForCompletionFormThreaded = null;
                }
                catch (Exception e)
                {
                }
            }
        }

        //----------------------------------------------------------------------
        private static void s_SplashScreenFormThreaded_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Warning, if this is fired after everything has finished it could break forever!

            s_bWaitForCompletionForm = false;  // Make sure that we complete properly
            s_WaitForCompletionFormThreaded = null;
        }

        public delegate void UpdateStatusDelegate(String status);
        /// <summary>
        /// Off the form thread, InvokeRequired is true and BeginInvoke queues this same method on
        /// the form thread, where the second branch runs. Exceptions are caught and ignored,
        /// leaving the previous text.
        /// </summary>
        public static void UpdateStatusStringThreaded(String status)
        {
            try
            {
                // Null means no form has been published yet or it has already closed; the update
                // is dropped.
                if (s_WaitForCompletionFormThreaded != null)
                {
                    // We're running in another thread so make sure invocation is done correctly
                    if (s_WaitForCompletionFormThreaded.InvokeRequired)
                    {
                        s_WaitForCompletionFormThreaded.BeginInvoke(new UpdateStatusDelegate(UpdateStatusStringThreaded), status);
                    }
                    else
                    {
                        s_WaitForCompletionFormThreaded.StatusText = status;
                        s_WaitForCompletionFormThreaded.BringToFront();
                    }
                }
            }
            catch (Exception e)
            {
            }
        }

        //----------------------------------------------------------------------
        public string StatusText
        {
            get { return m_Status.Text; }
            set { m_Status.Text = value; }
        }

        public bool AnimationVisible
        {
            get
            {
                return m_AnimatedWaitImage.Visible;
            }
            set
            {
                m_AnimatedWaitImage.Visible = value;
            }
        }
        #endregion

        #region Constructor/Destructors

        public WaitForCompletionForm()
        {
            InitializeComponent();
            AnimationVisible = true;

            // TimerInterval 60 replaces the designer's 100.
            m_AnimatedWaitImage.ImageList = ImageProvider.GetWaitImageList();
            m_AnimatedWaitImage.TimerInterval = 60;
            m_AnimatedWaitImage.Start();

            // Replaces the designer's SteelBlue border with the scheme colour.
            m_RoundPanel.BorderColour = Colours.ApplicationColours.Scheme.ButtonBorderSelectedColor;
            this.SettingDayTimeColorsChanged();
        }

        //----------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Event Windows Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        private RoundPanelControl m_RoundPanel;
        private AnimatedImage m_AnimatedWaitImage;
        private System.Windows.Forms.Label m_Status;

        //----------------------------------------------------------------------
        private void InitializeComponent()
        {
            this.m_RoundPanel = new Ixmebex.UIControls.RoundPanelControl();
            this.m_AnimatedWaitImage = new Ixmebex.UIControls.AnimatedImage();
            this.m_Status = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_RoundPanel
            // 
            this.m_RoundPanel.BorderColour = System.Drawing.Color.SteelBlue;
            this.m_RoundPanel.BorderWidth = 2;
            this.m_RoundPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_RoundPanel.Location = new System.Drawing.Point(0, 0);
            this.m_RoundPanel.Name = "m_RoundPanel";
            this.m_RoundPanel.PanelColour = System.Drawing.Color.Transparent;
            this.m_RoundPanel.Radius = 8;
            this.m_RoundPanel.Size = new System.Drawing.Size(300, 100);
            this.m_RoundPanel.TabIndex = 81;
            this.m_RoundPanel.Controls.Add(this.m_Status);
            this.m_RoundPanel.Controls.Add(this.m_AnimatedWaitImage);
            // 
            // m_AnimatedWaitImage
            // 
            this.m_AnimatedWaitImage.BackColor = System.Drawing.Color.Transparent;
            this.m_AnimatedWaitImage.ImageList = null;
            this.m_AnimatedWaitImage.Location = new System.Drawing.Point(24, 18);
            this.m_AnimatedWaitImage.Looping = true;
            this.m_AnimatedWaitImage.Name = "m_AnimatedWaitImage";
            this.m_AnimatedWaitImage.Size = new System.Drawing.Size(64, 64);
            this.m_AnimatedWaitImage.TabIndex = 78;
            this.m_AnimatedWaitImage.TimerInterval = 100;
            // 
            // m_Status
            // 
            this.m_Status.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.m_Status.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.m_Status.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_Status.Location = new System.Drawing.Point(101, 18);
            this.m_Status.Name = "m_Status";
            this.m_Status.Size = new System.Drawing.Size(187, 64);
            this.m_Status.TabIndex = 82;
            this.m_Status.Text = "Loading Job ...";
            this.m_Status.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // WaitForCompletionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(300, 100);
            this.Controls.Add(this.m_RoundPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WaitForCompletionForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Waiting";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.WaitForCompletionForm_Load);
            this.ResumeLayout(false);

        }

        //----------------------------------------------------------------------
        private void WaitForCompletionForm_Load(object sender, EventArgs e)
        {
            // Need to do a little re-positioning as the label controls have autosize=false.
            // This resolves problems that can occur when computing text sizes on non OS 
            // standard displays.
            if (AnimationVisible == true)
            {
                // Example: the image sits at x 24 with width 64, so Right is 88; with the default
                // label margin of 3 the label starts at 91.
                m_Status.Left = m_AnimatedWaitImage.Right + m_Status.Margin.Left;
            }
            else
            {
                m_Status.Left = this.m_RoundPanel.Left + m_Status.Margin.Left;
            }
            // Continuing the example: a panel Right of 300 gives a width of 300 - 3 - 91 = 206.
            m_Status.Width = this.m_RoundPanel.Right - m_Status.Margin.Right - m_Status.Left;

            if (this.Owner != null)
            {
                // Always place ourselves in the centre of our owning form
                Rectangle rectOwner = this.Owner.Bounds;
                // Integer centring, e.g. owner X 100, width 800, form width 300 gives X = 100 +
                // 250 = 350.
                Point p = new Point(rectOwner.X + (rectOwner.Width - this.Size.Width) / 2, (rectOwner.Y + (rectOwner.Height - this.Size.Height) / 2));
                Rectangle rect = new Rectangle(p, this.Size);
                this.Bounds = rect;
            }
        }
        #endregion

    }
}
