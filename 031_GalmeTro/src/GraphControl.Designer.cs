namespace GalmeTro
{
    partial class GraphControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Iocomp.Classes.PlotDataCursorXY plotDataCursorXY1 = new Iocomp.Classes.PlotDataCursorXY();
            Iocomp.Classes.PlotDataView plotDataView1 = new Iocomp.Classes.PlotDataView();
            Iocomp.Classes.PlotXAxis plotXAxis1 = new Iocomp.Classes.PlotXAxis();
            Iocomp.Classes.PlotYAxis plotYAxis1 = new Iocomp.Classes.PlotYAxis();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GraphControl));
            this.plotGraphControl = new Iocomp.Instrumentation.Plotting.Plot();
            this.plotToolBarStandardGraphToolBar = new Iocomp.Instrumentation.Plotting.PlotToolBarStandard();
            this.btnTrackingResume = new Iocomp.Classes.PlotToolBarButton();
            this.btnTrackingPause = new Iocomp.Classes.PlotToolBarButton();
            this.plotToolBarButton3 = new Iocomp.Classes.PlotToolBarButton();
            this.btnAxesScroll = new Iocomp.Classes.PlotToolBarButton();
            this.btnAxesZoom = new Iocomp.Classes.PlotToolBarButton();
            this.plotToolBarButton6 = new Iocomp.Classes.PlotToolBarButton();
            this.btnZoomOut = new Iocomp.Classes.PlotToolBarButton();
            this.btnZoomIn = new Iocomp.Classes.PlotToolBarButton();
            this.btnZoomToFit = new System.Windows.Forms.ToolBarButton();
            this.plotToolBarButton9 = new Iocomp.Classes.PlotToolBarButton();
            this.btnSelect = new Iocomp.Classes.PlotToolBarButton();
            this.btnZoomBox = new Iocomp.Classes.PlotToolBarButton();
            this.btnDataCursor = new Iocomp.Classes.PlotToolBarButton();
            this.plotToolBarButton13 = new Iocomp.Classes.PlotToolBarButton();
            this.btnEdit = new Iocomp.Classes.PlotToolBarButton();
            this.plotToolBarButton15 = new Iocomp.Classes.PlotToolBarButton();
            this.btnCopy = new Iocomp.Classes.PlotToolBarButton();
            this.btnSave = new Iocomp.Classes.PlotToolBarButton();
            this.plotToolBarButton18 = new Iocomp.Classes.PlotToolBarButton();
            this.btnPrint = new Iocomp.Classes.PlotToolBarButton();
            this.btnPreview = new Iocomp.Classes.PlotToolBarButton();
            this.btnPageSetup = new Iocomp.Classes.PlotToolBarButton();
            this.toolBarButtonSeperator1 = new System.Windows.Forms.ToolBarButton();
            this.btnInsertMRB = new System.Windows.Forms.ToolBarButton();
            this.btnRemoveMRB = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSeperator2 = new System.Windows.Forms.ToolBarButton();
            this.btnUnlockAll = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSeperator3 = new System.Windows.Forms.ToolBarButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.buttonSelect = new System.Windows.Forms.Button();
            this.buttonIdentify = new System.Windows.Forms.Button();
            this.toolTipButtonControl = new System.Windows.Forms.ToolTip(this.components);
            this.panelGraphContainer = new System.Windows.Forms.Panel();
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.panelGraphContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // plotGraphControl
            // 
            this.plotGraphControl.LoadingBegin();
            this.plotGraphControl.BackColor = System.Drawing.Color.White;
            this.plotGraphControl.Background.SolidColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.plotGraphControl.Background.Style = Iocomp.Types.PlotBrushStyle.Solid;
            this.plotGraphControl.Background.Visible = true;
            this.plotGraphControl.Border.Margin = 0;
            this.plotGraphControl.Border.Style = Iocomp.Types.BorderStyleControl.None;
            plotDataCursorXY1.Hint.Fill.Pen.Color = System.Drawing.SystemColors.InfoText;
            plotDataCursorXY1.Name = "Data-Cursor 1";
            plotDataCursorXY1.TitleText = "Data-Cursor 1";
            this.plotGraphControl.DataCursors.Add(plotDataCursorXY1);
            plotDataView1.AxesControlKeyboardStyle = Iocomp.Types.PlotDataViewAxesControlStyle.None;
            plotDataView1.AxesControlMouseStyle = Iocomp.Types.PlotDataViewAxesControlStyle.None;
            plotDataView1.AxesControlWheelStyle = Iocomp.Types.PlotDataViewAxesControlStyle.None;
            plotDataView1.DockMargin = 0;
            plotDataView1.FillInside.Brush.SolidColor = System.Drawing.Color.Black;
            plotDataView1.FillInside.Brush.Visible = true;
            plotDataView1.FillInside.Visible = false;
            plotDataView1.Name = "Data-View 1";
            plotDataView1.TitleText = "Data-View 1";
            this.plotGraphControl.DataViews.Add(plotDataView1);
            this.plotGraphControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plotGraphControl.ForeColor = System.Drawing.Color.Black;
            this.plotGraphControl.Location = new System.Drawing.Point(0, 28);
            this.plotGraphControl.Name = "plotGraphControl";
            this.plotGraphControl.Size = new System.Drawing.Size(839, 378);
            this.plotGraphControl.TabIndex = 5;
            plotXAxis1.DockOrder = 0;
            plotXAxis1.Name = "X-Axis 1";
            plotXAxis1.ScaleDisplay.TickMajor.Length = 6;
            plotXAxis1.Title.Color = System.Drawing.Color.Transparent;
            plotXAxis1.Title.Text = "X-Axis 1";
            plotXAxis1.Title.Visible = true;
            ((Iocomp.Classes.TextFormatDouble)(plotXAxis1.ScaleDisplay.TextFormatting)).PrecisionStyle = Iocomp.Types.PrecisionStyle.SignificantDigits;
            this.plotGraphControl.XAxes.Add(plotXAxis1);
            plotYAxis1.DockOrder = 0;
            plotYAxis1.Name = "Y-Axis 1";
            ((Iocomp.Classes.TextFormatDouble)(plotYAxis1.ScaleDisplay.TextFormatting)).PrecisionStyle = Iocomp.Types.PrecisionStyle.SignificantDigits;
            plotYAxis1.ScaleDisplay.TickMajor.Length = 6;
            plotYAxis1.ScaleDisplay.TickMajor.TextMargin = 1;
            plotYAxis1.Title.Color = System.Drawing.Color.Transparent;
            plotYAxis1.Title.Text = "Y-Axis 1";
            plotYAxis1.Title.Visible = true;
            this.plotGraphControl.YAxes.Add(plotYAxis1);
            this.plotGraphControl.BackColorChanged += new System.EventHandler(this.plotGraphControl_BackColorChanged);
            this.plotGraphControl.CursorChanged += new System.EventHandler(this.plotGraphControl_CursorChanged);
            this.plotGraphControl.SizeChanged += new System.EventHandler(this.plotGraphControl_SizeChanged);
            this.plotGraphControl.Click += new System.EventHandler(this.plotGraphControl_Click);
            this.plotGraphControl.MouseClick += new System.Windows.Forms.MouseEventHandler(this.plotGraphControl_MouseClick);
            this.plotGraphControl.MouseCaptureChanged += new System.EventHandler(this.plotGraphControl_MouseCaptureChanged);
            this.plotGraphControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.plotGraphControl_MouseDown);
            this.plotGraphControl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.plotGraphControl_MouseMove);
            this.plotGraphControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.plotGraphControl_MouseUp);
            this.plotGraphControl.LoadingEnd();
            // 
            // plotToolBarStandardGraphToolBar
            // 
            this.plotToolBarStandardGraphToolBar.LoadingBegin();
            this.plotToolBarStandardGraphToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.plotToolBarStandardGraphToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.btnTrackingResume,
            this.btnTrackingPause,
            this.plotToolBarButton3,
            this.btnAxesScroll,
            this.btnAxesZoom,
            this.plotToolBarButton6,
            this.btnZoomOut,
            this.btnZoomIn,
            this.btnZoomToFit,
            this.plotToolBarButton9,
            this.btnSelect,
            this.btnZoomBox,
            this.btnDataCursor,
            this.plotToolBarButton13,
            this.btnEdit,
            this.plotToolBarButton15,
            this.btnCopy,
            this.btnSave,
            this.plotToolBarButton18,
            this.btnPrint,
            this.btnPreview,
            this.btnPageSetup,
            this.toolBarButtonSeperator1,
            this.btnInsertMRB,
            this.btnRemoveMRB,
            this.toolBarButtonSeperator2,
            this.btnUnlockAll,
            this.toolBarButtonSeperator3});
            this.plotToolBarStandardGraphToolBar.DropDownArrows = true;
            this.plotToolBarStandardGraphToolBar.ImageList = this.imageList1;
            this.plotToolBarStandardGraphToolBar.Location = new System.Drawing.Point(0, 0);
            this.plotToolBarStandardGraphToolBar.Name = "plotToolBarStandardGraphToolBar";
            this.plotToolBarStandardGraphToolBar.Plot = this.plotGraphControl;
            this.plotToolBarStandardGraphToolBar.ShowToolTips = true;
            this.plotToolBarStandardGraphToolBar.Size = new System.Drawing.Size(839, 28);
            this.plotToolBarStandardGraphToolBar.TabIndex = 1;
            this.plotToolBarStandardGraphToolBar.Visible = false;
            this.plotToolBarStandardGraphToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.plotToolBarStandardGraphToolBar_ButtonClick);
            this.plotToolBarStandardGraphToolBar.LoadingEnd();
            // 
            // btnTrackingResume
            // 
            this.btnTrackingResume.LoadingBegin();
            this.btnTrackingResume.Enabled = false;
            this.btnTrackingResume.ImageIndex = 0;
            this.btnTrackingResume.Name = "btnTrackingResume";
            this.btnTrackingResume.ToolTipText = SyviRix.LocalizedStrings.GetLocalizedString("IDS_TRACK_RESUME");
            this.btnTrackingResume.LoadingEnd();
            // 
            // btnTrackingPause
            // 
            this.btnTrackingPause.LoadingBegin();
            this.btnTrackingPause.Command = Iocomp.Types.PlotToolBarCommandStyle.TrackingPause;
            this.btnTrackingPause.ImageIndex = 1;
            this.btnTrackingPause.Name = "btnTrackingPause";
            this.btnTrackingPause.ToolTipText = SyviRix.LocalizedStrings.GetLocalizedString("IDS_TRACK_PAUSE");
            this.btnTrackingPause.LoadingEnd();
            // 
            // plotToolBarButton3
            // 
            this.plotToolBarButton3.LoadingBegin();
            this.plotToolBarButton3.Command = Iocomp.Types.PlotToolBarCommandStyle.Separator;
            this.plotToolBarButton3.Enabled = false;
            this.plotToolBarButton3.Name = "plotToolBarButton3";
            this.plotToolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.plotToolBarButton3.LoadingEnd();
            // 
            // btnAxesScroll
            // 
            this.btnAxesScroll.LoadingBegin();
            this.btnAxesScroll.Command = Iocomp.Types.PlotToolBarCommandStyle.AxesScroll;
            this.btnAxesScroll.ImageIndex = 2;
            this.btnAxesScroll.Name = "btnAxesScroll";
            this.btnAxesScroll.Pushed = true;
            this.btnAxesScroll.ToolTipText = SyviRix.LocalizedStrings.GetLocalizedString("IDS_AXES_SCROLL");
            this.btnAxesScroll.LoadingEnd();
            // 
            // btnAxesZoom
            // 
            this.btnAxesZoom.LoadingBegin();
            this.btnAxesZoom.Command = Iocomp.Types.PlotToolBarCommandStyle.AxesZoom;
            this.btnAxesZoom.ImageIndex = 3;
            this.btnAxesZoom.Name = "btnAxesZoom";
            this.btnAxesZoom.ToolTipText = SyviRix.LocalizedStrings.GetLocalizedString("IDS_AXES_ZOOM");
            this.btnAxesZoom.LoadingEnd();
            // 
            // plotToolBarButton6
            // 
            this.plotToolBarButton6.LoadingBegin();
            this.plotToolBarButton6.Command = Iocomp.Types.PlotToolBarCommandStyle.Separator;
            this.plotToolBarButton6.Enabled = false;
            this.plotToolBarButton6.Name = "plotToolBarButton6";
            this.plotToolBarButton6.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.plotToolBarButton6.LoadingEnd();
            // 
            // btnZoomOut
            // 
            this.btnZoomOut.LoadingBegin();
            this.btnZoomOut.Command = Iocomp.Types.PlotToolBarCommandStyle.ZoomOut;
            this.btnZoomOut.ImageIndex = 4;
            this.btnZoomOut.Name = "btnZoomOut";
            this.btnZoomOut.ToolTipText = SyviRix.LocalizedStrings.GetLocalizedString("IDS_AXES_ZOOM_OUT");
            this.btnZoomOut.LoadingEnd();
            // 
            // btnZoomIn
            // 
            this.btnZoomIn.LoadingBegin();
            this.btnZoomIn.Command = Iocomp.Types.PlotToolBarCommandStyle.ZoomIn;
            this.btnZoomIn.ImageIndex = 5;
            this.btnZoomIn.Name = "btnZoomIn";
            this.btnZoomIn.ToolTipText = SyviRix.LocalizedStrings.GetLocalizedString("IDS_AXES_ZOOM_IN");
            this.btnZoomIn.LoadingEnd();
            // 
            // btnZoomToFit
            // 
            this.btnZoomToFit.ImageIndex = 6;
            this.btnZoomToFit.Name = "btnZoomToFit";
            this.btnZoomToFit.ToolTipText = SyviRix.LocalizedStrings.GetLocalizedString("IDS_AXES_ZOOM_TO_FIT");
            // 
            // plotToolBarButton9
            // 
            this.plotToolBarButton9.LoadingBegin();
            this.plotToolBarButton9.Command = Iocomp.Types.PlotToolBarCommandStyle.Separator;
            this.plotToolBarButton9.Enabled = false;
            this.plotToolBarButton9.Name = "plotToolBarButton9";
            this.plotToolBarButton9.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.plotToolBarButton9.LoadingEnd();
            // 
            // btnSelect
            // 
            this.btnSelect.LoadingBegin();
            this.btnSelect.Command = Iocomp.Types.PlotToolBarCommandStyle.Select;
            this.btnSelect.ImageIndex = 7;
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Pushed = true;
            this.btnSelect.ToolTipText = SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELECT");
            this.btnSelect.LoadingEnd();
            // 
            // btnZoomBox
            // 
            this.btnZoomBox.LoadingBegin();
            this.btnZoomBox.Command = Iocomp.Types.PlotToolBarCommandStyle.ZoomBox;
            this.btnZoomBox.ImageIndex = 8;
            this.btnZoomBox.Name = "btnZoomBox";
            this.btnZoomBox.ToolTipText = SyviRix.LocalizedStrings.GetLocalizedString("IDS_ZOOM_BOX");
            this.btnZoomBox.LoadingEnd();
            // 
            // btnDataCursor
            // 
            this.btnDataCursor.LoadingBegin();
            this.btnDataCursor.Command = Iocomp.Types.PlotToolBarCommandStyle.DataCursor;
            this.btnDataCursor.ImageIndex = 9;
            this.btnDataCursor.Name = "btnDataCursor";
            this.btnDataCursor.ToolTipText = SyviRix.LocalizedStrings.GetLocalizedString("IDS_DATA_CURSOR");
            this.btnDataCursor.LoadingEnd();
            // 
            // plotToolBarButton13
            // 
            this.plotToolBarButton13.LoadingBegin();
            this.plotToolBarButton13.Command = Iocomp.Types.PlotToolBarCommandStyle.Separator;
            this.plotToolBarButton13.Enabled = false;
            this.plotToolBarButton13.Name = "plotToolBarButton13";
            this.plotToolBarButton13.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.plotToolBarButton13.LoadingEnd();
            // 
            // btnEdit
            // 
            this.btnEdit.LoadingBegin();
            this.btnEdit.Command = Iocomp.Types.PlotToolBarCommandStyle.Edit;
            this.btnEdit.ImageIndex = 10;
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.ToolTipText = SyviRix.LocalizedStrings.GetLocalizedString("IDS_EDIT");
            this.btnEdit.LoadingEnd();
            // 
            // plotToolBarButton15
            // 
            this.plotToolBarButton15.LoadingBegin();
            this.plotToolBarButton15.Command = Iocomp.Types.PlotToolBarCommandStyle.Separator;
            this.plotToolBarButton15.Enabled = false;
            this.plotToolBarButton15.Name = "plotToolBarButton15";
            this.plotToolBarButton15.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.plotToolBarButton15.LoadingEnd();
            // 
            // btnCopy
            // 
            this.btnCopy.LoadingBegin();
            this.btnCopy.Command = Iocomp.Types.PlotToolBarCommandStyle.Copy;
            this.btnCopy.ImageIndex = 11;
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.ToolTipText = SyviRix.LocalizedStrings.GetLocalizedString("IDS_COPY_TO_CLIP_BOARD");
            this.btnCopy.LoadingEnd();
            // 
            // btnSave
            // 
            this.btnSave.LoadingBegin();
            this.btnSave.Command = Iocomp.Types.PlotToolBarCommandStyle.Save;
            this.btnSave.ImageIndex = 12;
            this.btnSave.Name = "btnSave";
            this.btnSave.ToolTipText = SyviRix.LocalizedStrings.GetLocalizedString("IDS_GRAPG_SAVE");
            this.btnSave.LoadingEnd();
            // 
            // plotToolBarButton18
            // 
            this.plotToolBarButton18.LoadingBegin();
            this.plotToolBarButton18.Command = Iocomp.Types.PlotToolBarCommandStyle.Separator;
            this.plotToolBarButton18.Enabled = false;
            this.plotToolBarButton18.Name = "plotToolBarButton18";
            this.plotToolBarButton18.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.plotToolBarButton18.LoadingEnd();
            // 
            // btnPrint
            // 
            this.btnPrint.LoadingBegin();
            this.btnPrint.Command = Iocomp.Types.PlotToolBarCommandStyle.Print;
            this.btnPrint.ImageIndex = 13;
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.ToolTipText = SyviRix.LocalizedStrings.GetLocalizedString("IDS_GRAPG_PRINT");
            this.btnPrint.LoadingEnd();
            // 
            // btnPreview
            // 
            this.btnPreview.LoadingBegin();
            this.btnPreview.Command = Iocomp.Types.PlotToolBarCommandStyle.PrintPreview;
            this.btnPreview.ImageIndex = 14;
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.ToolTipText = SyviRix.LocalizedStrings.GetLocalizedString("IDS_GRAPG_PRIVIEW");
            this.btnPreview.LoadingEnd();
            // 
            // btnPageSetup
            // 
            this.btnPageSetup.LoadingBegin();
            this.btnPageSetup.Command = Iocomp.Types.PlotToolBarCommandStyle.PrinterSetup;
            this.btnPageSetup.ImageIndex = 14;
            this.btnPageSetup.Name = "btnPageSetup";
            this.btnPageSetup.ToolTipText = SyviRix.LocalizedStrings.GetLocalizedString("IDS_GRAPG_PAGE_SETUP");
            this.btnPageSetup.Visible = false;
            this.btnPageSetup.LoadingEnd();
            // 
            // toolBarButtonSeperator1
            // 
            this.toolBarButtonSeperator1.Name = "toolBarButtonSeperator1";
            this.toolBarButtonSeperator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // btnInsertMRB
            // 
            this.btnInsertMRB.ImageIndex = 15;
            this.btnInsertMRB.Name = "btnInsertMRB";
            this.btnInsertMRB.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.btnInsertMRB.ToolTipText = SyviRix.LocalizedStrings.GetLocalizedString("IDS_GRAPG_INSERT_MANUALRB");
            this.btnInsertMRB.Visible = false;
            // 
            // btnRemoveMRB
            // 
            this.btnRemoveMRB.ImageIndex = 17;
            this.btnRemoveMRB.Name = "btnRemoveMRB";
            this.btnRemoveMRB.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.btnRemoveMRB.ToolTipText = SyviRix.LocalizedStrings.GetLocalizedString("IDS_GRAPG_REMOVE_MANUALRB");
            this.btnRemoveMRB.Visible = false;
            // 
            // toolBarButtonSeperator2
            // 
            this.toolBarButtonSeperator2.Name = "toolBarButtonSeperator2";
            this.toolBarButtonSeperator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.toolBarButtonSeperator2.Visible = false;
            // 
            // btnUnlockAll
            // 
            this.btnUnlockAll.ImageIndex = 19;
            this.btnUnlockAll.Name = "btnUnlockAll";
            this.btnUnlockAll.ToolTipText = SyviRix.LocalizedStrings.GetLocalizedString("IDS_GRAPG_UNLOCK_ALL");
            // 
            // toolBarButtonSeperator3
            // 
            this.toolBarButtonSeperator3.Name = "toolBarButtonSeperator3";
            this.toolBarButtonSeperator3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.White;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "");
            this.imageList1.Images.SetKeyName(5, "");
            this.imageList1.Images.SetKeyName(6, "Zoom to Fit.png");
            this.imageList1.Images.SetKeyName(7, "");
            this.imageList1.Images.SetKeyName(8, "");
            this.imageList1.Images.SetKeyName(9, "");
            this.imageList1.Images.SetKeyName(10, "");
            this.imageList1.Images.SetKeyName(11, "");
            this.imageList1.Images.SetKeyName(12, "");
            this.imageList1.Images.SetKeyName(13, "");
            this.imageList1.Images.SetKeyName(14, "");
            this.imageList1.Images.SetKeyName(15, "InsertMRB.png");
            this.imageList1.Images.SetKeyName(16, "InsertMRB_Selected.png");
            this.imageList1.Images.SetKeyName(17, "RemoveMRB.png");
            this.imageList1.Images.SetKeyName(18, "RemoveMRB_Selected.png");
            this.imageList1.Images.SetKeyName(19, "UnlockAll.png");
            // 
            // buttonSelect
            // 
            this.buttonSelect.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonSelect.Location = new System.Drawing.Point(814, 2);
            this.buttonSelect.Name = "buttonSelect";
            this.buttonSelect.Size = new System.Drawing.Size(22, 21);
            this.buttonSelect.TabIndex = 2;
            this.buttonSelect.Text = "S";
            this.buttonSelect.UseVisualStyleBackColor = true;
            this.buttonSelect.Visible = false;
            this.buttonSelect.Click += new System.EventHandler(this.buttonSelect_Click);
            // 
            // buttonIdentify
            // 
            this.buttonIdentify.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonIdentify.Location = new System.Drawing.Point(786, 2);
            this.buttonIdentify.Name = "buttonIdentify";
            this.buttonIdentify.Size = new System.Drawing.Size(22, 21);
            this.buttonIdentify.TabIndex = 3;
            this.buttonIdentify.Text = "I";
            this.buttonIdentify.UseVisualStyleBackColor = true;
            this.buttonIdentify.Visible = false;
            this.buttonIdentify.Click += new System.EventHandler(this.buttonIdentify_Click);
            // 
            // panelGraphContainer
            // 
            this.panelGraphContainer.Controls.Add(this.buttonSelect);
            this.panelGraphContainer.Controls.Add(this.buttonIdentify);
            this.panelGraphContainer.Controls.Add(this.plotGraphControl);
            this.panelGraphContainer.Controls.Add(this.plotToolBarStandardGraphToolBar);
            this.panelGraphContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelGraphContainer.Location = new System.Drawing.Point(0, 0);
            this.panelGraphContainer.Name = "panelGraphContainer";
            this.panelGraphContainer.Size = new System.Drawing.Size(839, 406);
            this.panelGraphContainer.TabIndex = 4;
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "");
            this.imageList2.Images.SetKeyName(1, "");
            this.imageList2.Images.SetKeyName(2, "");
            this.imageList2.Images.SetKeyName(3, "");
            this.imageList2.Images.SetKeyName(4, "");
            this.imageList2.Images.SetKeyName(5, "");
            this.imageList2.Images.SetKeyName(6, "");
            this.imageList2.Images.SetKeyName(7, "");
            this.imageList2.Images.SetKeyName(8, "");
            this.imageList2.Images.SetKeyName(9, "");
            this.imageList2.Images.SetKeyName(10, "");
            this.imageList2.Images.SetKeyName(11, "");
            this.imageList2.Images.SetKeyName(12, "");
            this.imageList2.Images.SetKeyName(13, "");
            // 
            // GraphControl
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.panelGraphContainer);
            this.Name = "GraphControl";
            this.Size = new System.Drawing.Size(839, 406);
            this.Load += new System.EventHandler(this.GraphControl_Load);
            this.SizeChanged += new System.EventHandler(this.GraphControl_SizeChanged);
            this.panelGraphContainer.ResumeLayout(false);
            this.panelGraphContainer.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Iocomp.Instrumentation.Plotting.Plot plotGraphControl;
        private Iocomp.Instrumentation.Plotting.PlotToolBarStandard plotToolBarStandardGraphToolBar;
        private Iocomp.Classes.PlotToolBarButton btnTrackingResume;
        private Iocomp.Classes.PlotToolBarButton btnTrackingPause;
        private Iocomp.Classes.PlotToolBarButton plotToolBarButton3;
        private Iocomp.Classes.PlotToolBarButton btnAxesScroll;
        private Iocomp.Classes.PlotToolBarButton btnAxesZoom;
        private Iocomp.Classes.PlotToolBarButton plotToolBarButton6;
        private Iocomp.Classes.PlotToolBarButton btnZoomOut;
        private Iocomp.Classes.PlotToolBarButton btnZoomIn;
        private Iocomp.Classes.PlotToolBarButton plotToolBarButton9;
        private Iocomp.Classes.PlotToolBarButton btnSelect;
        private Iocomp.Classes.PlotToolBarButton btnZoomBox;
        private Iocomp.Classes.PlotToolBarButton btnDataCursor;
        private Iocomp.Classes.PlotToolBarButton plotToolBarButton13;
        private Iocomp.Classes.PlotToolBarButton btnEdit;
        private Iocomp.Classes.PlotToolBarButton plotToolBarButton15;
        private Iocomp.Classes.PlotToolBarButton btnCopy;
        private Iocomp.Classes.PlotToolBarButton btnSave;
        private Iocomp.Classes.PlotToolBarButton plotToolBarButton18;
        private Iocomp.Classes.PlotToolBarButton btnPrint;
        private Iocomp.Classes.PlotToolBarButton btnPreview;
        private Iocomp.Classes.PlotToolBarButton btnPageSetup;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Button buttonSelect;
        private System.Windows.Forms.Button buttonIdentify;
        private System.Windows.Forms.ToolTip toolTipButtonControl;
        private System.Windows.Forms.Panel panelGraphContainer;
        private System.Windows.Forms.ToolBarButton btnZoomToFit;
        private System.Windows.Forms.ImageList imageList2;
        private System.Windows.Forms.ToolBarButton btnInsertMRB;
        private System.Windows.Forms.ToolBarButton toolBarButtonSeperator1;
        private System.Windows.Forms.ToolBarButton btnRemoveMRB;
        private System.Windows.Forms.ToolBarButton toolBarButtonSeperator2;
        private System.Windows.Forms.ToolBarButton btnUnlockAll;
        private System.Windows.Forms.ToolBarButton toolBarButtonSeperator3;
    }
}
