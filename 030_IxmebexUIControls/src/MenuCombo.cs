/*
 * Acts as a combo box built from a menu strip: its single top-level item shows the current
 * reference frame, and its drop-down holds one entry per frame. Callers fill the list with Clear,
 * AddItem and AddSeparator. Picking an entry assigns SelectedItemUID, which copies that entry's
 * text, image and tag onto the top-level item and raises Click. The arrow label opens the same
 * drop-down through the strip, ComboSize switches between two fixed layouts, and Paint draws a
 * rounded border.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Ixmebex.Colours;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.UIControls {
	public partial class MenuCombo : BaseUserControl {

		#region Events

		/// <summary>
		/// Handlers receive whatever tag the top-level item holds after the selection setter runs.
		/// This can be null, or it can be the previous selection when the new value matched no
		/// entry.
		/// </summary>
		public delegate void FrameOfReferenceChangedDelegate(ReferenceFrameUID uid);
		public event FrameOfReferenceChangedDelegate Click;

		#endregion

		#region Properties

		/// <summary>
		/// Starts as Large to match the designer layout. Because the setter reacts only to a
		/// change, assigning Large at the start never calls MakeLarge.
		/// </summary>
		private ComboSize m_ComboSize = ComboSize.Large;
		public ComboSize ComboSize {
			get { return m_ComboSize; }
			set {
				if (m_ComboSize != value) {
					m_ComboSize = value;
					if (m_ComboSize == ComboSize.Large) {
						MakeLarge();
					}
					else {
						MakeSmall();
					}
				}
			}
		}

		/// <summary>
		/// The colour goes to the description label and the strip, but not to the arrow label.
		/// </summary>
		public override Color ForeColor {
			get { return base.ForeColor; }
			set { 
				base.ForeColor = value;
				m_Description.ForeColor = base.ForeColor;
				m_FrameOfReferenceMenuStrip.ForeColor = base.ForeColor;
			}
		}

		private Color m_ButtonNormalBorderColour = Color.SteelBlue;
		public Color ButtonNormalBorderColour {
			get { return m_ButtonNormalBorderColour; }
			set { 
				m_ButtonNormalBorderColour = value;
				Invalidate();
			}
		}

		private int m_BorderWidth = 2;
		public int BorderWidth {
			get { return m_BorderWidth; }
			set {
				m_BorderWidth = value;
				Invalidate();
			}
		}

		public string SelectedItemName {
			get {
				return m_TopLevelMenuItem.Text;
			}
		}

		/// <summary>
		/// The top-level item shows this text while nothing is selected.
		/// </summary>
		private const string NoReferenceFrame = "";

		/// <summary>
		/// Holds the last value passed to the SelectedItemUID setter, even if that value matched no
		/// entry.
		/// </summary>
		ReferenceFrameUID m_BeforeClickSelectedItemUID;
		public ReferenceFrameUID BeforeClickSelectedItemUID{
		   get{ return m_BeforeClickSelectedItemUID; } 
		}
		public ReferenceFrameUID SelectedItemUID {
			get {
				return m_TopLevelMenuItem.Tag as ReferenceFrameUID;
			}
			// If the value equals the current tag, the top-level item is left alone. Null clears
			// the selection. Any other value is looked up among the drop-down entries, and the
			// first one whose tag equals it is copied across. With no match, the previous
			// selection stays.
			set {
				//test the selected frame is there is one 
				if (m_TopLevelMenuItem.Tag as ReferenceFrameUID != value) {
					//test the new value 
					if (value == null) {
						//no item selected
						m_TopLevelMenuItem.Tag = null;
						m_TopLevelMenuItem.Text = NoReferenceFrame;
						m_TopLevelMenuItem.Image = null;
					}
					else {
						foreach (var item in m_TopLevelMenuItem.DropDownItems) {
							ToolStripMenuItem menu_item = item as ToolStripMenuItem;
							if (menu_item != null) {
								ReferenceFrameUID uid = menu_item.Tag as ReferenceFrameUID;
								if (uid != null && uid == value) {
									m_TopLevelMenuItem.Text = menu_item.Text;
									m_TopLevelMenuItem.Tag = value;
									m_TopLevelMenuItem.Image = menu_item.Image;
									break;
								}
							}
						}
					}
				}

				// Raised on every assignment, including repeats and values that matched nothing.
				if (Click != null) {
					Click(m_TopLevelMenuItem.Tag as ReferenceFrameUID);
				}

				m_BeforeClickSelectedItemUID = value;
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Clear runs after the designer setup so the control starts with no entries and no
		/// selection.
		/// </summary>
		public MenuCombo() {
			InitializeComponent();
			Clear();
		}

		/// <summary>
		/// A null lease keeps a remoted instance alive for as long as the process runs.
		/// </summary>
		public override object InitializeLifetimeService() {
			return null;
		}
		#endregion

		#region Colours 

		/// <summary>
		/// Reapplies the scheme's text and border colours whenever the day/night setting changes,
		/// then repaints.
		/// </summary>
		protected override void SettingDayTimeColorsChanged() {
			base.SettingDayTimeColorsChanged();
			ForeColor = ApplicationColours.Scheme.ForeColor;
			BackColor = Color.Transparent;
			this.ButtonNormalBorderColour = ApplicationColours.Scheme.ButtonBorderNormalColor;
			Invalidate();
		}
		
		#endregion


		#region Public Methods

		public void Clear() {
			m_TopLevelMenuItem.DropDownItems.Clear();
			m_TopLevelMenuItem.Text = NoReferenceFrame;
			m_TopLevelMenuItem.Tag = null;
			m_TopLevelMenuItem.Image = null;
		}

		/// <summary>
		/// The entry's tag carries the uid that the selection setter searches for. Adding the same
		/// uid twice creates two entries, and only the first one can ever be matched.
		/// </summary>
		public void AddItem(ReferenceFrameUID uid, string friendlyName, Image image) {
			ToolStripMenuItem newMenuItem = new ToolStripMenuItem();
			newMenuItem.Name = friendlyName;
			newMenuItem.Size = new System.Drawing.Size(236, 34);
			newMenuItem.Text = friendlyName;
			newMenuItem.AutoSize = true;
			newMenuItem.Image = image;
			newMenuItem.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			newMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			newMenuItem.ImageTransparentColor = System.Drawing.Color.Transparent;
			newMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			newMenuItem.Tag = uid;
			newMenuItem.Click += new EventHandler(MenuComboClick);
			m_TopLevelMenuItem.DropDownItems.Add(newMenuItem);
		}

		/// <summary>
		/// Separators are not ToolStripMenuItems, so the selection search skips them.
		/// </summary>
		public void AddSeparator(){
			ToolStripSeparator newMenuSeparator = new ToolStripSeparator();
			newMenuSeparator.Size = new System.Drawing.Size(236, 6);
			m_TopLevelMenuItem.DropDownItems.Add(newMenuSeparator);
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Any sender that is not a menu item is ignored. An entry whose tag is null clears the
		/// selection.
		/// </summary>
		protected virtual void MenuComboClick(object sender, EventArgs e) {
			ToolStripMenuItem menu_item = sender as ToolStripMenuItem;
			if (menu_item != null) {
				SelectedItemUID = menu_item.Tag as ReferenceFrameUID;
				
			}
		}

		/// <summary>
		/// The arrow is a separate label outside the strip, so its click is forwarded to the strip
		/// to open the menu.
		/// </summary>
		private void m_DropDownArrowLabel_Click(object sender, EventArgs e) {
			m_FrameOfReferenceMenuStrip.InvokeFirstMenu();
		}
		
		private void MenuCombo_Paint(object sender, PaintEventArgs e) {
			// Smoothen lines
			Graphics graph = e.Graphics;
			graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			graph.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

			//first create the rectangle around the control
			Rectangle rectangle = ClientRectangle;
			// Trimming one pixel keeps the stroke's right and bottom edges inside the client area.
			// For a 336x58 control the rectangle becomes 335x57, and after Inflate(-2, -2) it is
			// 331x53 at (2, 2).
			rectangle.Width -= 1;
			rectangle.Height -= 1; ;

			rectangle.Inflate(-2, -2);

			// Draw the button border.													
			System.Drawing.Drawing2D.GraphicsPath outline = null;
			System.Drawing.Pen pen = null;
			try {
				pen = new Pen(this.m_ButtonNormalBorderColour, this.m_BorderWidth);
				outline = GraphicsSupport.CreateRoundedRectanglePath(rectangle, 3);
	  
				graph.DrawPath(pen, outline);
			}
			catch (Exception ex) {
				// A drawing failure is logged rather than thrown out of the paint handler.
				WindowsEvent.Log(ex);
			}
			finally{
				pen.Dispose();
				outline.Dispose();
			}

		}
		
		#endregion

		#region

		/// <summary>
		/// The layout is suspended so all the moves below are applied in a single pass. The
		/// description is hidden, and the strip fills a 127x29 control.
		/// </summary>
		private void MakeSmall() {
			m_MenuArtifactHiderPanel.SuspendLayout();
			this.m_FrameOfReferenceMenuStrip.SuspendLayout();
			this.SuspendLayout();

			this.m_Description.Visible = false;

			m_DropDownArrowLabel.Font = new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			m_DropDownArrowLabel.Location = new System.Drawing.Point(103, 9);
			m_DropDownArrowLabel.Size = new System.Drawing.Size(19, 15);

			m_MenuArtifactHiderPanel.Location = new System.Drawing.Point(4, 4);
			m_MenuArtifactHiderPanel.Size = new System.Drawing.Size(97, 21);

			m_FrameOfReferenceMenuStrip.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			m_FrameOfReferenceMenuStrip.Location = new System.Drawing.Point(0, 0);
			m_FrameOfReferenceMenuStrip.Size = new System.Drawing.Size(97, 23);
			m_FrameOfReferenceMenuStrip.ImageScalingSize = new System.Drawing.Size(16, 16);

			m_TopLevelMenuItem.Size = new System.Drawing.Size(94, 25);
			// This second assignment is the one that stays, so images are scaled to 20x15.
			m_FrameOfReferenceMenuStrip.ImageScalingSize = new System.Drawing.Size(20, 15);
			
			Size = new System.Drawing.Size(127, 29);

			m_MenuArtifactHiderPanel.ResumeLayout(false);
			m_FrameOfReferenceMenuStrip.ResumeLayout(false);
			m_FrameOfReferenceMenuStrip.PerformLayout();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Restores the designer's positions and sizes and shows the description again. The final
		/// ImageScalingSize, however, is 40x30 rather than the designer's 32x32.
		/// </summary>
		private void MakeLarge() {
			m_MenuArtifactHiderPanel.SuspendLayout();
			this.m_FrameOfReferenceMenuStrip.SuspendLayout();
			this.SuspendLayout();

			this.m_Description.Visible = true;
			m_Description.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point);
			m_Description.Location = new System.Drawing.Point(8, 8);
			m_Description.Size = new System.Drawing.Size(58, 42);
			
			m_DropDownArrowLabel.Font = new Font("Arial", 20F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			m_DropDownArrowLabel.Location = new System.Drawing.Point(298, 8);
			m_DropDownArrowLabel.Size = new System.Drawing.Size(35, 42);

			m_MenuArtifactHiderPanel.Location = new System.Drawing.Point(66, 8);
			m_MenuArtifactHiderPanel.Size = new System.Drawing.Size(238, 42);

			m_FrameOfReferenceMenuStrip.Font = new System.Drawing.Font("Tahoma", 16F);
			m_FrameOfReferenceMenuStrip.Location = new System.Drawing.Point(2, 0);
			m_FrameOfReferenceMenuStrip.Size = new System.Drawing.Size(236, 44);
			m_FrameOfReferenceMenuStrip.ImageScalingSize = new System.Drawing.Size(32, 32);

			m_TopLevelMenuItem.Size = new System.Drawing.Size(300, 44);
			m_FrameOfReferenceMenuStrip.ImageScalingSize = new System.Drawing.Size(40, 30);
			
			Size = new System.Drawing.Size(336, 58);

			m_MenuArtifactHiderPanel.ResumeLayout(false);
			m_FrameOfReferenceMenuStrip.ResumeLayout(false);
			m_FrameOfReferenceMenuStrip.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
