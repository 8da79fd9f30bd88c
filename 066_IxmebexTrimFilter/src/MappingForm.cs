/*
 * Edits one message map in a modal dialog. On Load it copies the map's trim direction, message
 * type, offset and byte count into the radio buttons and numeric fields. The OK button's Click
 * handler copies those values back into the same map object before ShowDialog returns OK to the
 * caller. Cancel writes nothing, so the map keeps its earlier values.
 */
using System;
using System.Windows.Forms;

namespace Ixmebex.TrimFilter
{
	class MappingForm : Form
	{
		//Instance variables
		private readonly IMessageMap m_messageMap;

		private System.ComponentModel.IContainer components;

		// Hints to the windows designer on layout. Use the windows designer to
		// manipulate this.
		#region Designer Ctl Vars
		private System.Windows.Forms.NumericUpDown m_nudMessageId;
		private System.Windows.Forms.Label m_lblMessageId;
		private System.Windows.Forms.Label m_lblOffset;
		private System.Windows.Forms.NumericUpDown m_nudOffset;
		private System.Windows.Forms.Label m_lblBytesToRemove;
		private System.Windows.Forms.NumericUpDown m_nudRemoveCount;
		private System.Windows.Forms.Button m_btnOK;
		private System.Windows.Forms.Button m_btnCancel;
		private System.Windows.Forms.RadioButton m_rbEnd;
		private System.Windows.Forms.RadioButton m_rbStart;
		#endregion

		//Constructors and Destructors		

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="map">
		/// The map element to edit.
		/// </param>
		public MappingForm(IMessageMap map)
		{
			m_messageMap = map;

			InitializeComponent();
		}

		//Event callbacks
		#region Event Callbacks
		private void MappingForm_Load(object sender, EventArgs e)
		{
			// Both radio buttons sit in the same container, so checking one clears the other.
			// Start is the designer's default.
			if (m_messageMap.TrimFromStart)
			{
				m_rbStart.Checked = true;
			}
			else
			{
				m_rbEnd.Checked = true;
			}

			// NumericUpDown throws if Value is set outside its range, so the map's message type
			// must be 0 to 1023, and its offset and byte count 0 to 512.
			m_nudMessageId.Value = m_messageMap.MessageToTrim;
			m_nudOffset.Value = m_messageMap.Offset;
			m_nudRemoveCount.Value = m_messageMap.BytesToRemove;
		}

		private void m_btnOK_Click(object sender, EventArgs e)
		{
			// The casts to ushort cannot overflow, because each field's minimum is zero and its
			// maximum is 1023 or 512.
			m_messageMap.MessageToTrim = (ushort)m_nudMessageId.Value;
			m_messageMap.Offset = (ushort)m_nudOffset.Value;
			m_messageMap.BytesToRemove = (ushort)m_nudRemoveCount.Value;
			// Only two radio buttons exist, so an unchecked Start button means trim from the end.
			m_messageMap.TrimFromStart = m_rbStart.Checked;
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// This method just serves as a place holder for where designer generated
		/// code is placed. All the windows forms tools for visual studio 2015 store
		/// their content in here, but moving things around to your hearts content. 
		/// </summary>
		private void InitializeComponent()
		{
			this.m_nudMessageId = new System.Windows.Forms.NumericUpDown();
			this.m_lblMessageId = new System.Windows.Forms.Label();
			this.m_lblOffset = new System.Windows.Forms.Label();
			this.m_nudOffset = new System.Windows.Forms.NumericUpDown();
			this.m_lblBytesToRemove = new System.Windows.Forms.Label();
			this.m_nudRemoveCount = new System.Windows.Forms.NumericUpDown();
			this.m_btnOK = new System.Windows.Forms.Button();
			this.m_btnCancel = new System.Windows.Forms.Button();
			this.m_rbEnd = new System.Windows.Forms.RadioButton();
			this.m_rbStart = new System.Windows.Forms.RadioButton();
			((System.ComponentModel.ISupportInitialize)(this.m_nudMessageId)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudOffset)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudRemoveCount)).BeginInit();
			this.SuspendLayout();
			// 
			// m_nudMessageId
			// 
			this.m_nudMessageId.Location = new System.Drawing.Point(111, 43);
			this.m_nudMessageId.Maximum = new decimal(new int[] {
            1023,
            0,
            0,
            0});
			this.m_nudMessageId.Name = "m_nudMessageId";
			this.m_nudMessageId.Size = new System.Drawing.Size(65, 20);
			this.m_nudMessageId.TabIndex = 16;
			// 
			// m_lblMessageId
			// 
			this.m_lblMessageId.AutoSize = true;
			this.m_lblMessageId.Location = new System.Drawing.Point(4, 45);
			this.m_lblMessageId.Name = "m_lblMessageId";
			this.m_lblMessageId.Size = new System.Drawing.Size(77, 13);
			this.m_lblMessageId.TabIndex = 15;
			this.m_lblMessageId.Text = "Message Type";
			// 
			// m_lblOffset
			// 
			this.m_lblOffset.AutoSize = true;
			this.m_lblOffset.Location = new System.Drawing.Point(4, 71);
			this.m_lblOffset.Name = "m_lblOffset";
			this.m_lblOffset.Size = new System.Drawing.Size(101, 13);
			this.m_lblOffset.TabIndex = 25;
			this.m_lblOffset.Text = "Offset into Message";
			// 
			// m_nudOffset
			// 
			this.m_nudOffset.Location = new System.Drawing.Point(111, 69);
			this.m_nudOffset.Maximum = new decimal(new int[] {
            512,
            0,
            0,
            0});
			this.m_nudOffset.Name = "m_nudOffset";
			this.m_nudOffset.Size = new System.Drawing.Size(65, 20);
			this.m_nudOffset.TabIndex = 24;
			// 
			// m_lblBytesToRemove
			// 
			this.m_lblBytesToRemove.AutoSize = true;
			this.m_lblBytesToRemove.Location = new System.Drawing.Point(4, 97);
			this.m_lblBytesToRemove.Name = "m_lblBytesToRemove";
			this.m_lblBytesToRemove.Size = new System.Drawing.Size(88, 13);
			this.m_lblBytesToRemove.TabIndex = 23;
			this.m_lblBytesToRemove.Text = "Bytes to Remove";
			// 
			// m_nudRemoveCount
			// 
			this.m_nudRemoveCount.Location = new System.Drawing.Point(111, 95);
			this.m_nudRemoveCount.Maximum = new decimal(new int[] {
            512,
            0,
            0,
            0});
			this.m_nudRemoveCount.Name = "m_nudRemoveCount";
			this.m_nudRemoveCount.Size = new System.Drawing.Size(65, 20);
			this.m_nudRemoveCount.TabIndex = 22;
			// 
			// m_btnOK
			// 
			this.m_btnOK.Anchor = (AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.m_btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_btnOK.Location = new System.Drawing.Point(62, 129);
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.Size = new System.Drawing.Size(69, 25);
			this.m_btnOK.TabIndex = 21;
			this.m_btnOK.Text = "OK";
			this.m_btnOK.UseVisualStyleBackColor = true;
			this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
			// 
			// m_btnCancel
			// 
			this.m_btnCancel.Anchor = (AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btnCancel.Location = new System.Drawing.Point(137, 129);
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.Size = new System.Drawing.Size(72, 25);
			this.m_btnCancel.TabIndex = 20;
			this.m_btnCancel.Text = "Cancel";
			this.m_btnCancel.UseVisualStyleBackColor = true;
			// 
			// m_rbEnd
			// 
			this.m_rbEnd.AutoSize = true;
			this.m_rbEnd.Location = new System.Drawing.Point(111, 12);
			this.m_rbEnd.Name = "m_rbEnd";
			this.m_rbEnd.Size = new System.Drawing.Size(90, 17);
			this.m_rbEnd.TabIndex = 19;
			this.m_rbEnd.Text = "Trim from End";
			this.m_rbEnd.UseVisualStyleBackColor = true;
			// 
			// m_rbStart
			// 
			this.m_rbStart.AutoSize = true;
			this.m_rbStart.Checked = true;
			this.m_rbStart.Location = new System.Drawing.Point(12, 12);
			this.m_rbStart.Name = "m_rbStart";
			this.m_rbStart.Size = new System.Drawing.Size(93, 17);
			this.m_rbStart.TabIndex = 18;
			this.m_rbStart.TabStop = true;
			this.m_rbStart.Text = "Trim from Start";
			this.m_rbStart.UseVisualStyleBackColor = true;
			// 
			// MappingForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(221, 166);
			this.Controls.Add(this.m_nudMessageId);
			this.Controls.Add(this.m_lblMessageId);
			this.Controls.Add(this.m_lblOffset);
			this.Controls.Add(this.m_nudOffset);
			this.Controls.Add(this.m_lblBytesToRemove);
			this.Controls.Add(this.m_nudRemoveCount);
			this.Controls.Add(this.m_btnOK);
			this.Controls.Add(this.m_btnCancel);
			this.Controls.Add(this.m_rbEnd);
			this.Controls.Add(this.m_rbStart);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MappingForm";
			this.ShowIcon = false;
			this.Text = "Trim Filter Message";
			this.Load += new System.EventHandler(this.MappingForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.m_nudMessageId)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudOffset)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudRemoveCount)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
