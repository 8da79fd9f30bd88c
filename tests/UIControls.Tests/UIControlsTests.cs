/*
 * Exercises WinForms controls by hosting each one in a shown form, driving it as a user would, and
 * checking its state. Private fields are reached through Reflect.Field, and protected handlers are
 * invoked through Reflect.Call. Modal dialogs are answered by one-shot Application.Idle handlers:
 * each waits until its dialog is visible, fills it in, presses OK and removes itself. Pump runs
 * the message loop for up to 5 s so that timers and posted work can finish. WindowsEvent is
 * initialised once, before the first test.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using GalmeTro;
using Iocomp.Classes;
using Ixmebex.UID;
using Ixmebex.UIControls;
using XPTable.Models;
using Xunit;

namespace UIControls.Tests
{
    public class UIControlsTests
    {
        private static Form Host(Control control, Size size)
        {
            // The form is placed at the screen origin with the requested client size, so pixel
            // positions used by the tests depend only on that size.
            Form form = new Form { ClientSize = size, StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) };
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Show();
            // DoEvents lets the shown form create handles and lay out before the test reads sizes
            // or sends clicks. The caller disposes the form, which disposes the hosted control
            // with it.
            Application.DoEvents();
            return form;
        }

        static UIControlsTests()
        {
            // as a host program does at start; the controls log failures through it
            Ixmebex.Helpers.WindowsEvent.Initialise("UIControls.Tests");
        }

        /// <summary>Runs the message loop (timers included) until the condition holds or 5 s pass.</summary>
        private static void Pump(Func<bool> until)
        {
            // The limit is wall-clock time, so a condition that never holds costs 5 s and leaves
            // the caller's assertion to report the failure.
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!until() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        private static void Mouse(Control control, string what, int x, int y)
        {
            // Passes a left-button, single-click MouseEventArgs at (x, y) to the member named by
            // what, as used below for OnMouseDown and OnMouseClick, so no real mouse event is
            // needed.
            Reflect.Call(control, what, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        [Fact]
        public void GraphTool_AddsAChannelFromTheJobTree_PlotsIt_RemovesIt_AndRestoresItsLayoutFromXml()
        {
            // East of UTC the graph's local clock is ahead of the UTC stamps it plots.
            string zone = Environment.GetEnvironmentVariable("TZ");
            // The runtime reads TZ for the local zone, and ClearCachedData drops the cached zone
            // so the new one takes effect. The same pair runs in finally, so later tests see the
            // original zone.
            Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
            TimeZoneInfo.ClearCachedData();
            try
            {
                PlotsInTheTimeZone();
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        private static void PlotsInTheTimeZone()
        {
            TestProxy proxy = new TestProxy();
            BaseUID root = new ReferenceFrameUID(1), mobiles = new ReferenceFrameUID(2), ship = new ShipReferenceFrameUID { Value = 10 };
            HeadingDeviceUID gyro = new HeadingDeviceUID { Value = 20 };
            // The job tree is Root, then Mobiles, then Vessel A, then Gyro. A Heading observation
            // sits under the gyro and is later picked by ObservationUID(1).
            proxy.Tree.AddNode(typeof(RootUIDNode), root, null, "Root");
            proxy.Tree.AddNode(typeof(MobilesRootUIDNode), mobiles, root, "Mobiles");
            proxy.Tree.AddNode(typeof(ReferenceFrameUIDNode), ship, mobiles, "Vessel A");
            proxy.Tree.AddNode(typeof(ReferenceFrameUIDNode), gyro, ship, "Gyro");
            // The observation node is attached directly. It carries the source UID, type and
            // subtype that the subscription is compared with below.
            proxy.Tree.AttachChildToParent(new ObservationUIDNode { Name = "Heading", TreeNodeUID = new ObservationUID(1), SourceUID = gyro, ObservationType = EObservationType.ROTObservation, ObservationSubType = EObservationSubType.Heading }, proxy.Tree.FindNodeByTreeUID(gyro));

            GraphTool tool = new GraphTool();
            using (Form form = Host(tool, new Size(1150, 800)))
            {
                // Subscribe comes before any click, because the job tree contents and the
                // observation subscriptions below both go through this proxy.
                tool.Subscribe(proxy);
                GraphControlPanel panel = Reflect.Field<GraphControlPanel>(tool, "m_GraphControlPanel");
                // the user presses "create graph" and names the graph in the modal details form
                EventHandler fillIn = null;
                // fillIn refers to itself in order to unhook, so it is declared as null first. It
                // returns early until the details form is visible, because Idle can fire before
                // the modal dialog is up.
                fillIn = (s, e) =>
                {
                    AskForNewGraphDetailsForm details = Application.OpenForms.OfType<AskForNewGraphDetailsForm>().FirstOrDefault();
                    if (details == null || !details.Visible) return;
                    Application.Idle -= fillIn;
                    details.GraphName = "Heading";
                    Reflect.Field<SimpleButton>(details, "m_OKButton").PerformClick();
                };
                Application.Idle += fillIn;
                // PerformClick returns only after fillIn has pressed OK and the modal form has
                // closed, so ActiveGraph is set by the next line.
                Reflect.Field<SimpleButton>(panel, "m_CreateGraphButton").PerformClick();
                Graph graph = panel.GraphContainerWithSlider.ActiveGraph;
                Assert.Equal("Heading", graph.GraphName);

                // the user picks the observation in the job tree and presses "Add New Y Axis"
                TimeSeriesChannelPanel channels = panel.ChannelControlPanel.TimeSeriesChannelPanel;
                // The observation is selected through the job tree, as a user click would do,
                // before the add button's Enabled state is checked.
                Reflect.Field<JobTreeView>(channels, "m_JobTree").SetSelectedNode(new ObservationUID(1));
                TimeSeriesButtonPanel buttons = Reflect.Field<TimeSeriesButtonPanel>(channels, "m_TimeSeriesButtonPanel");
                SimpleButton addToNewYAxis = Reflect.Field<SimpleButton>(buttons, "m_AddToNewYAxisButton");
                Assert.True(addToNewYAxis.Enabled);
                addToNewYAxis.PerformClick();
                // Adding the channel leaves exactly one subscription on the proxy. Its key is the
                // gyro, ROT type and Heading subtype, with a null last part.
                ObservationSubscriptionSource source = Assert.Single(proxy.Observations).Key;
                Assert.Equal(new ObservationSubscriptionSource(gyro, EObservationType.ROTObservation, EObservationSubType.Heading, null), source);

                DateTime t0 = DateTime.UtcNow;
                proxy.Fire(source, t0, 12.5);
                proxy.Fire(source, t0.AddSeconds(1), 13.5);
                Application.DoEvents();
                PlotChannelBase channel = graph.Plot.Channels.Single();
                Assert.Equal(2, channel.Count);
                // X is the OLE automation date of the UTC stamp, so the plot stores it
                // unconverted. Six decimals of a day allow about 0.09 s of error, while a
                // nine-hour shift is 0.375 days.
                Assert.Equal(t0.AddSeconds(1).ToOADate(), channel.GetX(1), 6);
                Assert.Equal(13.5, channel.GetY(1));
                // both points lie inside the drawn time and value spans
                PlotXAxis time = graph.Plot.XAxes[0];
                PlotYAxis values = graph.Plot.YAxes[channel.YAxisName];
                for (int i = 0; i < channel.Count; i++)
                {
                    // Both points must lie inside the drawn time span and the drawn value span of
                    // the channel's own Y axis.
                    Assert.InRange(channel.GetX(i), time.Min, time.Max);
                    Assert.InRange(channel.GetY(i), values.Min, values.Max);
                }

                XmlDocument doc = new XmlDocument();
                XmlElement root2 = doc.CreateElement("GraphToolForm");
                doc.AppendChild(root2);
                // SaveXML writes the tool's layout under root2, which a second tool and proxy load
                // next.
                tool.SaveXML(ref doc, ref root2);

                TestProxy proxy2 = new TestProxy();
                GraphTool tool2 = new GraphTool();
                using (Form form2 = Host(tool2, new Size(1150, 800)))
                {
                    tool2.Subscribe(proxy2);
                    // The loaded graph must keep the name and UID and re-subscribe its channel on
                    // the new proxy, not on the first one.
                    tool2.LoadXML(root2);
                    Graph loaded = Reflect.Field<GraphControlPanel>(tool2, "m_GraphControlPanel").GraphContainerWithSlider.ActiveGraph;
                    Assert.Equal("Heading", loaded.GraphName);
                    Assert.Equal(graph.UID, loaded.UID);
                    Assert.Equal(1, loaded.Plot.Channels.Count);
                    Assert.Equal(source, Assert.Single(proxy2.Observations).Key);
                }

                // the user presses the axis' remove button and picks the channel in the pop-up
                TimeSeriesButtonGroup group = Reflect.Field<Control>(buttons, "m_DistributePanel").Controls.OfType<TimeSeriesButtonGroup>().Single();
                group.RemoveChannelButton.PerformClick();
                Application.DoEvents();
                RemoveChannelForm popup = Application.OpenForms.OfType<RemoveChannelForm>().Single();
                // The entry at index 2 of the pop-up's list is the one selected before OK is
                // pressed.
                Reflect.Field<ListView>(popup, "m_ChannelList").Items[2].Selected = true;
                Reflect.Field<SimpleButton>(popup, "m_OKButton").PerformClick();
                Application.DoEvents();
                // Removing the channel ends its subscription on the first proxy and leaves the
                // plot with no channels.
                Assert.Empty(proxy.Observations);
                Assert.Equal(0, graph.Plot.Channels.Count);
            }
        }

        [Fact]
        public void JobTreeView_ShowsTheJobUidTree_AndFollowsItsChanges()
        {
            TestProxy proxy = new TestProxy();
            BaseUIDTree tree = proxy.Tree;
            // The tree is Root, then Mobiles, then Vessel A, then Beacon 1.
            BaseUID root = new ReferenceFrameUID(1), mobiles = new ReferenceFrameUID(2), ship = new ShipReferenceFrameUID { Value = 10 }, beacon = new BeaconDeviceUID { Value = 11 };
            tree.AddNode(typeof(RootUIDNode), root, null, "Root");
            tree.AddNode(typeof(MobilesRootUIDNode), mobiles, root, "Mobiles");
            tree.AddNode(typeof(ReferenceFrameUIDNode), ship, mobiles, "Vessel A");
            tree.AddNode(typeof(ReferenceFrameUIDNode), beacon, ship, "Beacon 1");

            JobTreeView view = new JobTreeView();
            using (Form form = Host(view, new Size(300, 400)))
            {
                JobTreeNode selected = null;
                view.NodeSelectedEvent += node => selected = node;
                view.Subscribe(proxy);
                TreeView treeView = Reflect.Field<TreeView>(view, "m_TreeView");
                // The view shows Mobiles as its single top node, already expanded, so Root itself
                // is not displayed.
                TreeNode mobilesNode = treeView.Nodes.Cast<TreeNode>().Single();
                Assert.Equal("Mobiles", mobilesNode.Text);
                Assert.True(mobilesNode.IsExpanded);
                Assert.Equal("Beacon 1", mobilesNode.Nodes[0].Nodes[0].Text);

                // A new UID instance with the same Value finds the node, yet Assert.Same shows
                // that GetSelectedNode returns the instance stored in the tree.
                view.SetSelectedNode(new BeaconDeviceUID { Value = 11 });
                Assert.Equal("Beacon 1", selected?.Label);
                Assert.Same(beacon, view.GetSelectedNode());

                BaseUIDTree changed = tree.DeepCopy();
                changed.AddNode(typeof(ReferenceFrameUIDNode), new BeaconDeviceUID { Value = 12 }, ship, "Beacon 0");
                // The change arrives as a deep copy with one extra beacon. Beacon 0, although
                // added after Beacon 1, must be listed before it, and the selection must survive
                // the rebuild.
                proxy.FireTreeChanged(changed);
                Application.DoEvents();
                TreeNode vessel = treeView.Nodes[0].Nodes[0];
                Assert.Equal(new[] { "Beacon 0", "Beacon 1" }, vessel.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
                Assert.Equal("Beacon 1", view.SelectedJobTreeNode?.Label);
            }
        }

        [Fact]
        public void FileOpenBrowseForm_ListsTheFolderNewestFirst_AndReturnsTheChosenFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), "uictl-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string[] names = { "alpha", "beta", "gamma" };
                // Three files one day apart, with alpha the oldest and gamma the newest.
                for (int i = 0; i < names.Length; i++)
                {
                    string path = Path.Combine(folder, names[i] + ".jef");
                    File.WriteAllText(path, names[i]);
                    File.SetLastWriteTime(path, new DateTime(2024, 1, 1).AddDays(i));
                }
                FileOpenBrowseForm dialog = new FileOpenBrowseForm();
                // The dialog gets only names and write times, not the folder itself, and must list
                // them newest first.
                dialog.FileDetailsList = new DirectoryInfo(folder).GetFiles("*.jef")
                    .Select(f => new FileOpenSaveDetails(Path.GetFileNameWithoutExtension(f.Name), f.LastWriteTime, string.Empty)).ToList();
                dialog.Show();
                Application.DoEvents();

                Table table = Reflect.Field<Table>(dialog, "m_FileTable");
                Assert.Equal(new[] { "gamma", "beta", "alpha" }, table.TableModel.Rows.Select(r => r.Cells[0].Text).ToArray());

                StandardButton open = Reflect.Field<StandardButton>(dialog, "m_OpenButton");
                // Open stays disabled until a row is chosen.
                Assert.False(open.Enabled);
                // The header height plus two row heights reaches the third listed row, which is
                // alpha. The extra 5 pixels put the point inside that row rather than on its top
                // edge.
                int rowY = table.ColumnModel.HeaderHeight + table.TableModel.RowHeight * 2 + 5;
                Mouse(table, "OnMouseDown", 10, rowY);
                Assert.True(open.Enabled);

                open.PerformClick();
                // The dialog is shown non-modally, yet the click still sets DialogResult to OK,
                // and NameText gives the chosen name without its extension.
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
                Assert.Equal("alpha", dialog.NameText);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Records each SendFile call as source&gt;destination instead of sending, so the test can
        /// check what the dialog hands over.
        /// </summary>
        private class RecordingTransfer : IFileTransfer
        {
            public readonly System.Collections.Generic.List<string> Sent = new System.Collections.Generic.List<string>();
            public void SendFile(string sourceFile, string destinationName) => Sent.Add(sourceFile + ">" + destinationName);
        }

        [Fact]
        public void ShapeFileOpenBrowseForm_ImportsTheBrowsedFileThroughTheTransfer_AndListsItWithItsUnits()
        {
            string folder = Path.Combine(Path.GetTempPath(), "uictl-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // One .dxf file and one .txt file. With .dxf as the only extension of interest,
                // only the first may be listed.
                File.WriteAllText(Path.Combine(folder, "pipeline.dxf"), "0\nEOF\n");
                File.WriteAllText(Path.Combine(folder, "notes.txt"), "x");
                RecordingTransfer transfer = new RecordingTransfer();
                ShapeFileOpenBrowseForm dialog = new ShapeFileOpenBrowseForm
                {
                    FileTransferInterface = transfer,
                    ExtensionsOfInterest = new System.Collections.Generic.List<string> { ".dxf" },
                    FileDetailsList = new System.Collections.Generic.List<FileOpenSaveDetails>(),
                };
                dialog.Show();
                Application.DoEvents();

                // the browse dialog opens modally; the user goes to the folder, picks the file in feet and accepts
                System.Collections.Generic.List<string> listed = null;
                EventHandler pick = null;
                // Same self-removing Idle pattern as in the graph test. List entries that start
                // with [ are left out of listed before the comparison.
                pick = (s, e) =>
                {
                    ShapeFileBrowseForm browse = Application.OpenForms.OfType<ShapeFileBrowseForm>().FirstOrDefault();
                    if (browse == null || !browse.Visible) return;
                    Application.Idle -= pick;
                    browse.CurrentFolder = folder;
                    ListBox files = browse.Controls.OfType<ListBox>().Single();
                    listed = files.Items.Cast<object>().Select(i => i.ToString()).Where(t => !t.StartsWith("[")).ToList();
                    // Feet units give the destination name pipeline_ft.dxf and the listed name
                    // pipeline_ft.
                    browse.ShapeFileUnits = UnitValue.Feet;
                    files.SelectedIndex = files.FindStringExact("pipeline.dxf");
                    browse.Accept();
                };
                Application.Idle += pick;
                // Returns after pick has accepted the browse dialog, so the transfer, table and
                // text box can be checked straight away.
                Reflect.Field<StandardButton>(dialog, "m_BrowseButton").PerformClick();

                Assert.Equal(new[] { "pipeline.dxf" }, listed);
                Assert.Equal(Path.Combine(folder, "pipeline.dxf") + ">pipeline_ft.dxf", Assert.Single(transfer.Sent));
                Table table = Reflect.Field<Table>(dialog, "m_FileTable");
                Assert.Equal("pipeline_ft", Assert.Single(table.TableModel.Rows).Cells[0].Text);
                Assert.Equal("pipeline_ft", dialog.Controls.Find("m_FileTextBox", true).Single().Text);
                // The dialog was shown without a using block, so it is closed explicitly.
                dialog.Close();
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void UIControls030_DrawAndBehaveAsTheirCodeSays()
        {
            HemispherePlotCtrl hemisphere = new HemispherePlotCtrl { Size = new Size(200, 200) };
            using (Form form = Host(hemisphere, new Size(200, 200)))
            {
                // The control is drawn before and after one sample and its mean are put, and
                // Differs compares the two images.
                Bitmap empty = new Bitmap(200, 200);
                hemisphere.DrawToBitmap(empty, new Rectangle(0, 0, 200, 200));
                hemisphere.PutSample(0, 0.3, -0.2, true);
                hemisphere.PutMeanSample(0.3, -0.2, true);
                Bitmap plotted = new Bitmap(200, 200);
                hemisphere.DrawToBitmap(plotted, new Rectangle(0, 0, 200, 200));
                Assert.True(Differs(empty, plotted));
            }

            MenuCombo combo = new MenuCombo();
            using (Form form = Host(combo, new Size(200, 40)))
            {
                ReferenceFrameUID chosen = null;
                combo.Click += uid => chosen = uid;
                combo.AddItem(new ShipReferenceFrameUID { Value = 5 }, "Ship", null);
                combo.AddItem(new ROVReferenceFrameUID { Value = 6 }, "ROV", null);
                // A plain ReferenceFrameUID(6) selects the ROV item, so items are matched by value
                // and not by UID type. The Click event fires just as it does for a user's choice.
                combo.SelectedItemUID = new ReferenceFrameUID(6);
                Assert.Equal(new ReferenceFrameUID(6), chosen);
                Assert.Equal("ROV", Reflect.Field<ToolStripMenuItem>(combo, "m_TopLevelMenuItem").Text);
            }

            ExpandCollapsePanelEx panel = new ExpandCollapsePanelEx { Width = 300 };
            using (Form form = Host(panel, new Size(300, 300)))
            {
                int requestedWidth = -1;
                // The event reports the width the panel asks its host for: the bar's width when
                // collapsed and the full 300 when expanded.
                panel.ExpandCollapsePanelEvent += (offset, width) => requestedWidth = width;
                Control bar = Reflect.Field<Control>(panel, "m_ExpandCollapseBarEx");
                panel.CollapsePanel();
                Assert.False(panel.IsExpanded());
                // The collapse completes on the message loop, so the test pumps until the
                // requested width equals the bar's width and the bar is enabled again.
                Pump(() => requestedWidth == bar.Width && bar.Enabled);
                Assert.Equal(bar.Width, requestedWidth);
                panel.ExpandPanel();
                Assert.True(panel.IsExpanded());
                Pump(() => requestedWidth == 300);
                Assert.Equal(300, requestedWidth);
            }
        }

        [Fact]
        public void GraphControl_RelabelsPeaksWithOneLabelEach_IgnoresClicksBesideEveryPeak_AndRemovesDataViews()
        {
            GalmeTro.GraphControl graph = new GalmeTro.GraphControl();
            using (Form form = Host(graph, new Size(840, 420)))
            {
                Iocomp.Instrumentation.Plotting.Plot plot = graph.PlotControl;
                graph.SetYAxisSpan(0.0, 120.0);
                // the peaks are labelled, then labelled again after a new result
                graph.AddAnnotation(new[] { "P1" }, new[] { "P1" }, new[] { 5.0 }, 110.0, new[] { Color.Red });
                // A second label with the same name replaces the first, leaving a single text
                // annotation at the new x of 5.5.
                graph.AddAnnotation(new[] { "P1" }, new[] { "P1" }, new[] { 5.5 }, 110.0, new[] { Color.Red });
                Assert.Equal(5.5, Assert.Single(plot.Annotations.OfType<PlotAnnotationText>()).X);

                // a click where no peak lies selects none
                int selected = -1;
                graph.OnSelectPeak += index => { selected = index; return true; };
                // 9.0 is away from the only peak at 5.5, so the handler is never called and
                // selected stays -1.
                graph.HighlightPeaks(9.0);
                Assert.Equal(-1, selected);

                int views = graph.GetDataViewCount();
                int second = graph.AddDataView("Second");
                graph.AddDataView("Third");
                graph.AddDataView("Fourth");
                // Three views are added and one is deleted, leaving two more than at the start.
                // The count returns to the start only after ClearAnnotations, so that call also
                // removes the remaining two.
                Assert.True(graph.DeleteDataView(second));
                graph.ClearAnnotations();
                Assert.Equal(views, graph.GetDataViewCount());
            }
        }

        private static bool Differs(Bitmap a, Bitmap b)
        {
            // Samples every second pixel in both directions, a quarter of all pixels, and returns
            // true at the first difference. Both bitmaps are indexed by a's size.
            for (int x = 0; x < a.Width; x += 2)
                for (int y = 0; y < a.Height; y += 2)
                    if (a.GetPixel(x, y) != b.GetPixel(x, y)) return true;
            return false;
        }

        [Fact]
        public void GraphControl_HoldsChannelsPeaksAndAxes_ReportsPeakEdits_AndSavesItsImage()
        {
            GalmeTro.GraphControl graph = new GalmeTro.GraphControl();
            using (Form form = Host(graph, new Size(840, 420)))
            {
                int channel = graph.AddChannel("Signal", "Signal", Color.Blue);
                // 101 points from 0 to 10 in steps of 0.1 form a Gaussian of height 100 centred on
                // 5, which keeps the top under the 120 axis limit.
                double[] x = Enumerable.Range(0, 101).Select(i => i * 0.1).ToArray();
                double[] y = x.Select(v => 100 * Math.Exp(-(v - 5) * (v - 5))).ToArray();
                graph.AddDataArray(channel, x, y);
                Assert.Equal(101, graph.GetChannel(channel).Count);

                graph.SetXAxisSpan(0.0, 10.0);
                graph.SetYAxisSpan(0.0, 120.0);
                double xMin, xMax;
                graph.GetXAxisSpan(out xMin, out xMax);
                Assert.Equal(new[] { 0.0, 10.0 }, new[] { xMin, xMax });

                graph.AddAnnotation("P1", "P1", 5.0, 110.0, 0.0, Color.Red);
                // Peak edit together with Select mode is what lets the peak's rectangle marker be
                // dragged.
                graph.EnablePeakEdit = true;
                graph.DisplayMode = GalmeTro.GraphControl.GraphControlDisplayMode.Select;
                string movedPeak = null;
                double movedTo = double.NaN;
                graph.OnPeakPositionChanged += (sender, peakId, position) => { movedPeak = peakId; movedTo = position; return true; };

                Iocomp.Instrumentation.Plotting.Plot plot = graph.PlotControl;
                PlotAnnotationRectangle marker = plot.Annotations.OfType<PlotAnnotationRectangle>().Single();
                // The drag starts on the marker's own pixel and moves only horizontally, to the
                // pixel of x 6.0.
                Point start = Point.Round(plot.ToPixel(marker, marker.X, marker.Y));
                int newX = (int)plot.XAxes[0].PixelOf(6.0);
                Mouse(plot, "OnMouseDown", start.X, start.Y);
                plot.DragAnnotationTo(marker, new Point(newX, start.Y));
                Assert.Equal("P1", movedPeak);
                // Pixel rounding is allowed one decimal of error, but the peak line's X must then
                // equal the reported position exactly.
                Assert.Equal(6.0, movedTo, 1);
                Assert.Equal(movedTo, plot.Annotations.OfType<PlotAnnotationLine>().Single().Point1X);

                double addedAt = double.NaN;
                graph.OnAddManualRB += (sender, xValue) => addedAt = xValue;
                graph.DisplayMode = GalmeTro.GraphControl.GraphControlDisplayMode.AddMRB;
                plot.Refresh();
                // Refresh lays out the data area first. In AddMRB mode, a click 20 pixels below
                // its top at x 3.0 reports that x through OnAddManualRB.
                Mouse(plot, "OnMouseClick", (int)plot.XAxes[0].PixelOf(3.0), plot.DataArea.Top + 20);
                Assert.Equal(3.0, addedAt, 1);

                string file = Path.Combine(Path.GetTempPath(), "graph-" + Guid.NewGuid().ToString("N") + ".png");
                try
                {
                    graph.SaveImageToFile(file);
                    using (Image image = Image.FromFile(file))
                    {
                        // The saved PNG must have the plot's pixel size.
                        Assert.Equal(plot.Size, image.Size);
                    }
                }
                finally
                {
                    File.Delete(file);
                }
            }
        }

        [Fact]
        public void WaitForCompletionForm_ClosedBeforeItsThreadIsUp_Closes_AndOneShownAgainStaysUntilClosed()
        {
            // The caller closes the wait form before the form's thread has got to its loop.
            WaitForCompletionForm.CloseSplashScreenThreaded();
            // The form's private thread method runs on a new thread after Close was already
            // called, and it must end within 5 s.
            var formThread = new System.Threading.Thread(() => typeof(WaitForCompletionForm).GetMethod("s_WaitForCompletionFormThread", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
            formThread.Start();
            bool ended = formThread.Join(5000);
            // Close is sent again and the thread joined without a limit, so a thread that is still
            // running cannot outlive the test. The assertion comes after this cleanup.
            WaitForCompletionForm.CloseSplashScreenThreaded();
            formThread.Join();
            Assert.True(ended, "wait form left open");

            WaitForCompletionForm.ShowWaitForCompletionFormThreaded(FormStartPosition.Manual, Point.Empty);
            // Pump waits up to 5 s for the form to appear, and the 300 ms sleep then checks that
            // it stays up while no close is pending.
            Pump(WaitForCompletionForm.IsSplashScreenThreadedVisible);
            System.Threading.Thread.Sleep(300);
            Assert.True(WaitForCompletionForm.IsSplashScreenThreadedVisible());
            WaitForCompletionForm.CloseSplashScreenThreaded();
            // Closing is done on the form's own thread, so the test pumps until the form reports
            // that it is no longer visible.
            Pump(() => !WaitForCompletionForm.IsSplashScreenThreadedVisible());
            Assert.False(WaitForCompletionForm.IsSplashScreenThreadedVisible());
        }
    }
}
