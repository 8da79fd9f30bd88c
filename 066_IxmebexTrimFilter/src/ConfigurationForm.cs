/*
 * Shows the trim filter's message maps in a modal list and lets the user add, edit or remove them.
 * ShowModal fills the list view from the filter's GetMapping and tags each row with its map
 * object, then blocks in ShowDialog. Add and Edit pass a map to a MappingForm, which writes the
 * dialog's values into that same object, and they call the filter's UpdateMap only when that
 * dialog returns OK. Remove calls RemoveMap with the selected row's map. Each action ends by
 * rebuilding the list from the filter, so the rows match the filter's maps after every change.
 */
using System;
using System.Windows.Forms;
using Ixmebex.HubHelper;

namespace Ixmebex.TrimFilter
{
	internal class ConfigurationForm : Form, IFilterConfiguration
	{
		//
		// Instance variables
		//

		private readonly TrimFilter m_trimFilter;

		private System.ComponentModel.IContainer components;

		// Hints to the windows designer on layout. Use the windows designer to
		// manipulate this.
		#region Designer Ctl Vars
		private System.Windows.Forms.Button m_btnOK;
		private System.Windows.Forms.Button m_btnCancel;
		private System.Windows.Forms.ListView m_lvMapping;
		private System.Windows.Forms.ColumnHeader m_colId;
		private System.Windows.Forms.ColumnHeader m_colOffset;
		private System.Windows.Forms.Button m_btnEdit;
		private System.Windows.Forms.Button m_btnRemove;
		private System.Windows.Forms.Button m_btnAdd;
		private System.Windows.Forms.ColumnHeader m_colBytes;
		private System.Windows.Forms.ColumnHeader m_colStartOrEnd;
		#endregion

		//
		// Constructors and Destructors
		//

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="filter">A reference to the actual filter object</param>
		public ConfigurationForm(TrimFilter filter)
		{
			m_trimFilter = filter;

			//
			// This call is required by the Windows Form Designer.
			//
			InitializeComponent();
		}

		//
		// Member Functions
		//

		/// <summary>
		/// Shows the hub filter configuration as a modal dialog
		/// </summary>
		/// <returns>Indication of how the user exited</returns>
		public DialogResult ShowModal()
		{
			RefreshMaps();

			return ShowDialog();
		}

		/// <summary>
		/// Clears the list and rebuilds every row from the filter. Each row's Tag holds its map, so
		/// Edit and Remove work on the map object itself rather than on the row text.
		/// </summary>
		private void RefreshMaps()
		{
			m_lvMapping.Items.Clear();

			foreach (IMessageMap map in m_trimFilter.GetMapping())
			{
				ListViewItem item = new ListViewItem(map.Tolist());
				item.Tag = map;

				m_lvMapping.Items.Add(item);
			}

			// The rebuilt list has no selection, so Edit and Remove start disabled until the user
			// picks a row.
			m_btnRemove.Enabled = false;
			m_btnEdit.Enabled = false;
		}

		#region Event Callbacks
		private void m_btnOK_Click(object sender, EventArgs e)
		{

		}


		private void m_lvMapping_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Edit and Remove read SelectedItems[0], so they are enabled only while at least one
			// row is selected.
			if (m_lvMapping.SelectedItems.Count > 0)
			{
				m_btnEdit.Enabled = true;
				m_btnRemove.Enabled = true;
			}
			else
			{
				m_btnEdit.Enabled = false;
				m_btnRemove.Enabled = false;
			}
		}

		private void m_btnAdd_Click(object sender, EventArgs e)
		{
			// The dialog fills in the map returned by GetMap(0), but that map reaches the filter
			// only through UpdateMap, and only when the user presses OK.
			IMessageMap newMap = m_trimFilter.GetMap(0);

			MappingForm dlg = new MappingForm(newMap);
			//This is not an update, so we need to add
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				m_trimFilter.UpdateMap(newMap);
			}

			// The list is rebuilt even after Cancel, which also disables Edit and Remove again.
			RefreshMaps();
		}

		private void m_btnEdit_Click(object sender, EventArgs e)
		{
			// The map is edited in place: MappingForm writes into it only on OK, so Cancel leaves
			// it unchanged.
			IMessageMap editMap = m_lvMapping.SelectedItems[0].Tag as IMessageMap;

			MappingForm dlg = new MappingForm(editMap);
			//This is an update so no need to add
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				m_trimFilter.UpdateMap(editMap);
			}

			RefreshMaps();
		}

		private void m_btnRemove_Click(object sender, EventArgs e)
		{
			IMessageMap removeMap = m_lvMapping.SelectedItems[0].Tag as IMessageMap;
			m_trimFilter.RemoveMap(removeMap);

			RefreshMaps();
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null) )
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
			this.m_btnOK = new System.Windows.Forms.Button();
			this.m_btnCancel = new System.Windows.Forms.Button();
			this.m_lvMapping = new System.Windows.Forms.ListView();
			this.m_colId = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.m_colOffset = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.m_colBytes = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.m_colStartOrEnd = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.m_btnEdit = new System.Windows.Forms.Button();
			this.m_btnRemove = new System.Windows.Forms.Button();
			this.m_btnAdd = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_btnOK
			// 
			this.m_btnOK.Anchor = (AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.m_btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_btnOK.Location = new System.Drawing.Point(115, 146);
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.Size = new System.Drawing.Size(69, 25);
			this.m_btnOK.TabIndex = 23;
			this.m_btnOK.Text = "OK";
			this.m_btnOK.UseVisualStyleBackColor = true;
			// 
			// m_btnCancel
			// 
			this.m_btnCancel.Anchor = (AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btnCancel.Location = new System.Drawing.Point(190, 146);
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.Size = new System.Drawing.Size(72, 25);
			this.m_btnCancel.TabIndex = 22;
			this.m_btnCancel.Text = "Cancel";
			this.m_btnCancel.UseVisualStyleBackColor = true;
			// 
			// m_lvMapping
			// 
			this.m_lvMapping.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.m_colId,
			this.m_colOffset,
			this.m_colBytes,
			this.m_colStartOrEnd});
			this.m_lvMapping.FullRowSelect = true;
			this.m_lvMapping.Location = new System.Drawing.Point(1, 1);
			this.m_lvMapping.Name = "m_lvMapping";
			this.m_lvMapping.Size = new System.Drawing.Size(268, 99);
			this.m_lvMapping.TabIndex = 27;
			this.m_lvMapping.UseCompatibleStateImageBehavior = false;
			this.m_lvMapping.View = System.Windows.Forms.View.Details;
			this.m_lvMapping.SelectedIndexChanged += new System.EventHandler(this.m_lvMapping_SelectedIndexChanged);
			// 
			// m_colId
			// 
			this.m_colId.Text = "Msg Type";
			this.m_colId.Width = 71;
			// 
			// m_colOffset
			// 
			this.m_colOffset.Text = "Offset";
			this.m_colOffset.Width = 50;
			// 
			// m_colBytes
			// 
			this.m_colBytes.Text = "To remove";
			this.m_colBytes.Width = 80;
			// 
			// m_colStartOrEnd
			// 
			this.m_colStartOrEnd.Text = "Trim From";
			// 
			// m_btnEdit
			// 
			this.m_btnEdit.Location = new System.Drawing.Point(76, 106);
			this.m_btnEdit.Name = "m_btnEdit";
			this.m_btnEdit.Size = new System.Drawing.Size(69, 29);
			this.m_btnEdit.TabIndex = 26;
			this.m_btnEdit.Text = "Edit..";
			this.m_btnEdit.UseVisualStyleBackColor = true;
			this.m_btnEdit.Click += new System.EventHandler(this.m_btnEdit_Click);
			// 
			// m_btnRemove
			// 
			this.m_btnRemove.Location = new System.Drawing.Point(151, 106);
			this.m_btnRemove.Name = "m_btnRemove";
			this.m_btnRemove.Size = new System.Drawing.Size(63, 29);
			this.m_btnRemove.TabIndex = 25;
			this.m_btnRemove.Text = "Remove";
			this.m_btnRemove.UseVisualStyleBackColor = true;
			this.m_btnRemove.Click += new System.EventHandler(this.m_btnRemove_Click);
			// 
			// m_btnAdd
			// 
			this.m_btnAdd.Location = new System.Drawing.Point(1, 106);
			this.m_btnAdd.Name = "m_btnAdd";
			this.m_btnAdd.Size = new System.Drawing.Size(69, 29);
			this.m_btnAdd.TabIndex = 24;
			this.m_btnAdd.Text = "Add..";
			this.m_btnAdd.UseVisualStyleBackColor = true;
			this.m_btnAdd.Click += new System.EventHandler(this.m_btnAdd_Click);
			// 
			// ConfigurationForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(274, 183);
			this.Controls.Add(this.m_lvMapping);
			this.Controls.Add(this.m_btnEdit);
			this.Controls.Add(this.m_btnRemove);
			this.Controls.Add(this.m_btnAdd);
			this.Controls.Add(this.m_btnOK);
			this.Controls.Add(this.m_btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConfigurationForm";
			this.ShowIcon = false;
			this.Text = "Trim Filter";
			this.ResumeLayout(false);

		}
		#endregion


	}
}
