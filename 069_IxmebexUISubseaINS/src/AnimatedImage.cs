/*
 * A user control that plays the images of an ImageList as a frame animation driven by a WinForms
 * timer. Start restarts the timer with TimerInterval. Each tick moves a shared frame index forward
 * and invalidates the control, and the Paint handler draws the image at that index. When there is
 * no list or no images, Paint fills the client area white. Assigning ImageList sends playback back
 * to the first frame.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
  public class AnimatedImage : UserControl
  {
    private IContainer components;
    private Timer m_AnimationTimer;
    private Bitmap m_oldBitmap;
    private Bitmap m_newBitmap;
    private System.Windows.Forms.ImageList m_imageList;
    /// <summary>
    /// Frame that Paint draws next. The tick handler advances it and the ImageList setter resets it
    /// to 0.
    /// </summary>
    private int m_nIndex;
    public bool m_bRunning;

    public bool Running
    {
      get
      {
        return this.m_bRunning;
      }
    }

    /// <summary>
    /// When false, the tick handler holds the animation on the last frame instead of wrapping back
    /// to frame 0.
    /// </summary>
    public bool Looping { get; set; } = true;

    public System.Windows.Forms.ImageList ImageList
    {
      get
      {
        return this.m_imageList;
      }
      set
      {
        this.m_imageList = value;
        this.Invalidate();
        this.m_nIndex = 0;
      }
    }

    public int TimerInterval { get; set; } = 200;

    /// <summary>
    /// Returning null gives this object an unlimited remoting lifetime.
    /// </summary>
    public override object InitializeLifetimeService()
    {
      return null;
    }

    public AnimatedImage()
    {
      this.InitializeComponent();
      this.DoubleBuffered = true;
      this.m_AnimationTimer.Tick += new EventHandler(this.m_AnimationTimer_Tick);
    }

    public void Start()
    {
      // The timer is stopped before Interval is set, so a changed TimerInterval takes effect even
      // while the animation is running.
      this.m_AnimationTimer.Stop();
      this.m_AnimationTimer.Interval = this.TimerInterval;
      this.m_AnimationTimer.Start();
      this.m_bRunning = true;
    }

    public void Stop()
    {
      this.m_AnimationTimer.Stop();
      this.m_bRunning = false;
    }

    private void m_AnimationTimer_Tick(object sender, EventArgs e)
    {
      if (this.m_imageList == null || this.m_imageList.Images.Count == 0)
        return;
      ++this.m_nIndex;
      // With 3 images, index 2 becomes 3. Looping wraps it to 0; otherwise it is clamped to 2 and
      // the timer stops.
      if (this.m_nIndex >= this.m_imageList.Images.Count)
      {
        if (this.Looping)
        {
          this.m_nIndex = 0;
        }
        else
        {
          this.m_nIndex = this.m_imageList.Images.Count - 1;
          this.m_AnimationTimer.Stop();
        }
      }
      this.Invalidate();
    }

    private void AnimatedImage_Paint(object sender, PaintEventArgs e)
    {
      Graphics graphics = e.Graphics;
      Rectangle clientRectangle = this.ClientRectangle;
      try
      {
        if (this.m_imageList == null)
        {
          graphics.FillRectangle(Brushes.White, clientRectangle);
        }
        else
        {
          if (this.m_imageList.Images.Count > 0)
          {
            this.m_newBitmap = this.m_imageList.Images[this.m_nIndex] as Bitmap;
            // A bitmap that already matches the client size is drawn at ImageSize. Any other
            // bitmap is stretched to the control's Size.
            if (this.m_newBitmap != null && this.ClientRectangle.Size == this.m_newBitmap.Size)
              graphics.DrawImage((Image) this.m_newBitmap, 0, 0, this.m_imageList.ImageSize.Width, this.m_imageList.ImageSize.Height);
            else if (this.m_newBitmap != null)
              graphics.DrawImage((Image) this.m_newBitmap, 0, 0, this.Size.Width, this.Size.Height);
            if (this.m_oldBitmap != null)
              this.m_oldBitmap.Dispose();
            this.m_oldBitmap = this.m_newBitmap;
          }
          else
            graphics.FillRectangle(Brushes.White, clientRectangle);
        }
      }
      catch (Exception ex)
      {
      }
    }

    protected override void Dispose(bool disposing)
    {
      // components owns the animation timer, so disposing it also disposes the timer.
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = (IContainer) new Container();
      this.m_AnimationTimer = new Timer(this.components);
      this.SuspendLayout();
      this.AutoScaleDimensions = new SizeF(6f, 13f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.BackColor = Color.Transparent;
      this.DoubleBuffered = true;
      this.Name = nameof (AnimatedImage);
      this.Size = new Size(64, 64);
      this.Paint += new PaintEventHandler(this.AnimatedImage_Paint);
      this.ResumeLayout(false);
    }
  }
}
