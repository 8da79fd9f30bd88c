/*
 * Holds a 2D line drawing that is read from and written to an XML shape document, then scaled and
 * painted with GDI+. Loading goes through LoadXmlDoc to the mesh, primitive, vertex, point and
 * colour readers. Each mesh's vertices become SdmChartLine segments, with Y negated, and the
 * bounds and extents are recomputed. Draw and HitTest map those bounds onto a requested size in
 * metres and a pixel offset. SaveXML needs the XmlDocument kept from an earlier load: it rewrites
 * the name, the colour and a single mesh of plain line pairs into that document and writes it out.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// One segment between two points. It derives from MarshalByRefObject, so it can be passed
    /// across application domains by reference.
    /// </summary>
    [Serializable]
    public class SdmChartLine : MarshalByRefObject
    {
        /// <summary>
        /// Returning null gives the remoting lease no expiry, so a remote reference to this object
        /// does not time out.
        /// </summary>
        public override object InitializeLifetimeService() { return null; }

        /// <summary>
        /// PointF is a struct, so P1 and P2 hand out copies. Callers change an endpoint by
        /// assigning a whole new point or by replacing the line.
        /// </summary>
        private PointF m_p1 = new PointF(0, 0);
        private PointF m_p2 = new PointF(0, 0);

        public SdmChartLine()
        {
        }
        public SdmChartLine(PointF p1, PointF p2)
        {
            m_p1 = p1;
            m_p2 = p2;
        }
        public PointF P1 { get => m_p1;
            set { m_p1 = value; } }
        public PointF P2 { get => m_p2;
            set { m_p2 = value; } }
    };
    /// <summary>
    /// A shape made of line segments, with the shape-wide bounds, colour, width and optional label
    /// used when drawing and saving.
    /// </summary>
    [Serializable]
    public class SdmChartShape : MarshalByRefObject
    {
        public override object InitializeLifetimeService() { return null; }

        /// <summary>
        /// Segments in load order. Draw joins consecutive segments into one polyline when one ends
        /// where the next starts.
        /// </summary>
        private List<SdmChartLine> m_shapeArray= new List<SdmChartLine>();
        private Color m_color = Color.Purple;
        /// <summary>
        /// Mesh type codes compared with the Type element in ConvertToLines. Only lines, line loop
        /// and polygon change how points are joined, and every other code is treated as an open
        /// chain.
        /// </summary>
        private const int m_glPoints = 0;
        private const int m_glLines = 1;
        private const int m_glLineLoop = 2;
        private const int m_glLineStrip = 3;
        private const int m_glTriangles = 4;
        private const int m_glTriangleStrip = 5;
        private const int m_glTriangleFan = 6;
        private const int m_glQuads = 7;
        private const int m_glQuadStrip = 8;
        private const int m_glPolygon = 9;
        /// <summary>
        /// Shared closeness bound for the FileVersion check and for treating a line width as zero.
        /// </summary>
        private const double m_tolerance = 0.00001;
        private bool  m_isScalable;
        private float m_lineWidth;
        /// <summary>
        /// Bounds in shape units after the Y flip. ConvertToLines and Rescale recompute them from
        /// every segment.
        /// </summary>
        private float m_minX;
        private float m_minY;
        private float m_maxX;
        private float m_maxY;
        /// <summary>
        /// Width and height of the bounds. Draw and HitTest divide by these to fit the shape to a
        /// size in metres.
        /// </summary>
        private float m_horizontalExtent;
        private float m_verticalExtent;
        /// <summary>
        /// Label drawn by Draw. When it is already set, LoadPrimitive does not replace it with the
        /// file's Text element.
        /// </summary>
        private string m_sSdmText = string.Empty;
        private string m_shapeFileName = "";
        private string m_shapeName = "";
        /// <summary>
        /// Document from the last successful parse. SaveXML edits and writes this same document, so
        /// saving needs a prior load.
        /// </summary>
        private XmlDocument m_xmlDoc;

        public List<SdmChartLine> ShapeArray { get => m_shapeArray;
            set { m_shapeArray = value; } }
        public bool  IsScalable { get => m_isScalable; 
            set { m_isScalable = value; } }
        public float LineWidth { get => m_lineWidth; 
            set { m_lineWidth = value; } }
        public Color Color { get => m_color; 
            set { m_color = value; } }
        public float MinX { get => m_minX; 
            set { m_minX = value; } }
        public float MinY { get => m_minY; 
            set { m_minY = value; } }
        public float MaxX { get => m_maxX; 
            set { m_maxX = value; } }
        public float MaxY { get => m_maxY; 
            set { m_maxY = value; } }
        public float HorizontalExtent { get => m_horizontalExtent; 
            set { m_horizontalExtent = value; } }
        public float VerticalExtent { get => m_verticalExtent; 
            set { m_verticalExtent = value; } }
        public string ShapeFileName { get => m_shapeFileName; 
            set { m_shapeFileName = value; } }
        public string ShapeName { get => m_shapeName; set { m_shapeName = value; } }
        public int LineCount{get {return m_shapeArray.Count;} }
        public string SdmText { get => m_sSdmText;
            set { m_sSdmText = value; } }

        /// <summary>
        /// Text given here takes priority over any Text element in a later load, because
        /// LoadPrimitive only reads it while the label is empty.
        /// </summary>
        public SdmChartShape(string sText = "")
        {
            IsScalable = false;
            LineWidth = 0;
            Color = Color.Red;
            MinX = 0;
            MinY = 0;
            MaxX = 0;
            MaxY = 0;
            HorizontalExtent = 0;
            VerticalExtent = 0;  
            SdmText = sText;
        }
        /// <summary>
        /// Copies every segment into a new SdmChartLine, so later changes to the clone's lines
        /// leave this shape's list alone.
        /// </summary>
        public SdmChartShape Clone()
        {
            SdmChartShape newClone = new SdmChartShape();
            {   newClone.ShapeArray = new List<SdmChartLine>();
                foreach (var sdmLine in m_shapeArray)
                {
                    PointF p1 = new PointF(sdmLine.P1.X,sdmLine.P1.Y);
                    PointF p2= new PointF(sdmLine.P2.X,sdmLine.P2.Y);
                    newClone.ShapeArray.Add(new SdmChartLine(p1,p2 ));
                }
                newClone.IsScalable = this.IsScalable;
                newClone.LineWidth = this.LineWidth;
                newClone.Color = this.Color;
                newClone.MinX = this.MinX;
                newClone.MinY = this.MinY;
                newClone.MaxX = this.MaxX;
                newClone.MaxY = this.MaxY;
                newClone.HorizontalExtent = this.HorizontalExtent;
                newClone.VerticalExtent = this.VerticalExtent;
                newClone.ShapeName = (string)this.ShapeName.Clone();
            }
            return newClone;
        }
        /// <summary>
        /// Multiplies every coordinate by the factors and recomputes bounds and extents from the
        /// scaled points. For example, the line (1,2)-(3,-1) with sx=2 and sy=0.5 becomes
        /// (2,1)-(6,-0.5), giving MinX 2, MaxX 6, extent 4, MinY -0.5, MaxY 1 and extent 1.5.
        /// </summary>
        public void Rescale(float sx, float sy)
        {
            MinX = float.MaxValue;
            MaxX = float.MinValue;
            MinY = float.MaxValue;
            MaxY = float.MinValue;
            int lineCount = m_shapeArray.Count;
            for(int i = 0; i< lineCount; i++)
            {
                SdmChartLine line = m_shapeArray[i];
                PointF p1 = line.P1;
                PointF p2 = line.P2;

                float x0 = p1.X*sx;
                float y0 = p1.Y * sy;
                float x1 = p2.X * sx;
                float y1 = p2.Y * sy;

                // Each line is replaced by a new object rather than changed in place, because the
                // point properties return copies of the structs.
                SdmChartLine lineScaled = new SdmChartLine(new PointF(x0, y0), new PointF(x1, y1));
                m_shapeArray[i] = lineScaled;

                // Bounds are taken after scaling, so a negative factor that mirrors the shape
                // still gives MinX at or below MaxX.
                if (x0 > MaxX)
                    MaxX = x0;
                if (x1 > MaxX)
                    MaxX = x1;
                if (x0 < MinX)
                    MinX = x0;
                if (x1 < MinX)
                    MinX = x1;
                if (y0 > MaxY)
                    MaxY = y0;
                if (y1 > MaxY)
                    MaxY = y1;
                if (y0 < MinY)
                    MinY = y0;
                if (y1 < MinY)
                    MinY = y1;
            }
            HorizontalExtent = MaxX - MinX;
            VerticalExtent = MaxY - MinY;
        }
        /// <summary>
        /// Tests a client point against the pixel rectangle Draw fills for the same size, scale and
        /// offset, and reports where inside it the point fell.
        /// </summary>
        public bool HitTest(PointF ptClient, float fPixelsPerMetre, SizeF sizeMetres, PointF offsetPixels, out PointF hitOffset)
        {
            hitOffset = new PointF(0, 0);
            // The per-axis factor stretches the shape's extent to the requested size in metres.
            // For example, a width of 2 over an extent of 4 gives 0.5. A zero extent gives
            // infinity or NaN here, while Draw uses 1 for that axis.
            SizeF shapeSize = new SizeF(sizeMetres.Width / HorizontalExtent,
                                        sizeMetres.Height / VerticalExtent);
            // The rectangle starts at the offset, because Draw subtracts MinX before scaling,
            // so the drawn shape starts exactly at the offset.
            float pxMinX = offsetPixels.X;
            float pxMinY = offsetPixels.Y;
            // With a nonzero extent this reduces to sizeMetres.Width * fPixelsPerMetre. For
            // example, 2 m at 100 px/m gives 200 px.
            float pxWidth = HorizontalExtent * shapeSize.Width * fPixelsPerMetre;
            float pxHeight = VerticalExtent * shapeSize.Height * fPixelsPerMetre;
            RectangleF rect = new RectangleF(pxMinX, pxMinY, pxWidth, pxHeight);

            // RectangleF.Contains includes the left and top edges but not the right and bottom
            // ones. With offset (10,20) and size 200x100, the point (60,30) hits.
            bool result= rect.Contains(ptClient);
            if (result == true)
            {
                // The offset is taken from the rectangle's top-left corner, so the hit at (60,30)
                // above gives (50,10).
                hitOffset = new PointF(ptClient.X - rect.X, ptClient.Y - rect.Y);
            }
            return result;
        }
        /// <summary>
        /// Maps each point as (x - MinX) * fPixelsPerMetre * sizeMetres.Width / HorizontalExtent +
        /// offsetPixels.X, and the same for Y. With MinX 2, extent 4, width 2 m and 100 px/m, x=6
        /// lands 200 px right of the offset.
        /// </summary>
        public void Draw(Graphics graphics, float  fPixelsPerMetre, SizeF sizeMetres, PointF offsetPixels)
        {
            int nLineCount = LineCount;
            // A zero extent, such as a purely vertical shape, uses a factor of 1 on that axis and
            // leaves the size there unscaled.
            SizeF shapeSize = new SizeF(HorizontalExtent == 0 ? 1 : sizeMetres.Width / HorizontalExtent,
                                        VerticalExtent == 0 ? 1 : sizeMetres.Height / VerticalExtent);
            // With no segments nothing is painted, not even the label.
            if(nLineCount> 0)
            {
                // The container keeps the antialias setting from leaking to the caller, and the
                // finally block ends it.
                GraphicsContainer gc = graphics.BeginContainer();
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                float lineWidth = LineWidth;
                // Widths of zero, including the 0.0 that SaveXML writes, draw as one pixel.
                if (Math.Abs(lineWidth) < m_tolerance)
                {
                    lineWidth = 1;
                }
                Pen pen = new Pen(Color, lineWidth);
                try
                {
                    // The sentinel point is one no real segment is expected to start at, so the
                    // first segment always begins a new polyline.
                    PointF lastPoint = new PointF(float.MaxValue, float.MaxValue);
                    PointF lastPage = new PointF(float.MinValue, float.MinValue);
                    List<PointF> lineList = new List<PointF>();
                    int nAdded = 0;
                    for (int j = 0; j < nLineCount; j++)
                    {
                        SdmChartLine item = Line(j);
                        // Subtracting the minimum before scaling puts the shape's top-left bound
                        // exactly at offsetPixels.
                        PointF point1 = new PointF(item.P1.X - MinX, item.P1.Y - MinY);
                        PointF point2 = new PointF(item.P2.X - MinX, item.P2.Y - MinY);
                        point1.X *= fPixelsPerMetre * shapeSize.Width;
                        point1.Y *= fPixelsPerMetre * shapeSize.Height;
                        point1.X += offsetPixels.X;
                        point1.Y += offsetPixels.Y;
                        point2.X *= fPixelsPerMetre * shapeSize.Width;
                        point2.Y *= fPixelsPerMetre * shapeSize.Height;
                        point2.X += offsetPixels.X;
                        point2.Y += offsetPixels.Y;

                        // Segments chain only when this start equals the previous end exactly. For
                        // example, (0,0)-(1,0) then (1,0)-(1,1) become one polyline of three
                        // points. A gap flushes the pending points and starts a new list.
                        if (point1 != lastPoint)
                        {
                            if (nAdded > 0)
                            {
                                // The pending list holds only start points, so the last segment's
                                // end is added before drawing.
                                lineList.Add(lastPoint);
                                graphics.DrawLines(pen, lineList.ToArray());
                            }
                            lineList = new List<PointF>();
                            nAdded = 0;
                        }
                        lineList.Add(point1);
                        ++nAdded;
                        lastPoint = point2;
                        // Tracks the largest transformed X and Y over all endpoints, offset
                        // included, to place the label.
                        PointF page = new PointF();
                        {
                            page.X = (point1.X >= point2.X) ? point1.X : point2.X;
                            page.Y = (point1.Y >= point2.Y) ? point1.Y : point2.Y;
                        }
                        lastPage.X = (page.X >= lastPage.X) ? page.X : lastPage.X;
                        lastPage.Y = (page.Y >= lastPage.Y) ? page.Y : lastPage.Y;

                    }
                    // Flushes the final polyline, which the loop leaves pending.
                    if (nAdded > 0)
                    {
                        lineList.Add(lastPoint);
                        graphics.DrawLines(pen, lineList.ToArray());
                    }

                    if (!string.IsNullOrEmpty(SdmText))
                    {
                        System.Drawing.Font drawFont = new System.Drawing.Font("Arial", 10);
                        SolidBrush drawBrush = new SolidBrush(m_color);
                        // The label's top-left goes at half the largest X and Y. For example,
                        // offset (10,20) with a far corner at (210,120) puts it at (105,60).
                        lastPage.X = lastPage.X / 2;
                        lastPage.Y = lastPage.Y / 2;
                        graphics.DrawString(SdmText, drawFont, drawBrush, lastPage);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Runs even when drawing throws, so the pen is released and the graphics state
                    // restored.
                    if (pen != null)
                        pen.Dispose();
                    graphics.EndContainer(gc);
                }
            }
        }
        /// <summary>
        /// Direct index into the segment list. An index outside 0..LineCount-1 throws.
        /// </summary>
        public SdmChartLine Line(int nIndex)
        {
            return m_shapeArray[nIndex];
        }

        /// <summary>
        /// Parses XML text and keeps the document for a later SaveXML. Malformed text is caught and
        /// gives false.
        /// </summary>
        public bool LoadXMLString(string sXmlString)
        {
            bool bResult = false;
               
            try
            { 
                m_xmlDoc = new XmlDocument();
                m_xmlDoc.LoadXml(sXmlString);
                m_xmlDoc.PreserveWhitespace = false;
                bResult = LoadXmlDoc();
            }
            catch (Exception)
            {

            }
            
            return bResult;
        }
        /// <summary>
        /// Same as LoadXMLString but reads from a path. A missing file returns false without
        /// touching the current shape.
        /// </summary>
        public bool LoadXML(string sPathName)
        {
            bool bResult = false;
            try
            {
                if (File.Exists(sPathName))
                {
                    m_xmlDoc = new XmlDocument();
                    m_xmlDoc.Load(sPathName);
                    m_xmlDoc.PreserveWhitespace = false;
                    bResult = LoadXmlDoc();
                }
            }
            catch (Exception)
            {

            }            
            return bResult;
        }
        /// <summary>
        /// Resets the shape before parsing, so a failed load leaves defaults rather than old data.
        /// FileVersion must parse to 1.0 within the tolerance, otherwise loading stops. Every
        /// Mesh3D element adds its segments to one shared list. This method returns true when
        /// parsing completes, and both loaders pass that result on.
        /// </summary>
        public bool LoadXmlDoc()
        {
            try
            {
                ShapeFileName = "";
                ShapeName = "New";
                Color = Color.DarkOrange;
                LineWidth = 0;
                IsScalable = false;
                HorizontalExtent = 0;
                VerticalExtent = 0;
                m_shapeArray.Clear();

                // The reset above has already run, so even a missing root leaves an empty shape
                // named "New".
                XmlElement rootNode = m_xmlDoc.DocumentElement;
                if (rootNode == null)
                    return false;

                string sValue;
                if (!GetNodeValue(rootNode, "FileVersion", XmlNodeType.Text, out sValue))
                    return false;

                // The version text is parsed with the invariant culture, so "1.0" and "1" pass
                // while "1.1" fails. Non-numeric text throws and ends in the catch below, which
                // returns false.
                if (Math.Abs((Convert.ToDouble(sValue, CultureInfo.InvariantCulture)-1.0)) > m_tolerance)
                {
                    return false;
                }

                string strVal;
                if (GetNodeValue(rootNode, "Name", XmlNodeType.Text, out strVal))
                {
                    // Name and PathName are optional. When they are missing, the reset values
                    // "New" and "" remain.
                    ShapeName = strVal.Trim();
                }

                string name;
                if (GetNodeValue(rootNode, "PathName", XmlNodeType.Text, out name))
                {
                    ShapeFileName = name.Trim();
                }

                // A document without Primitives still returns true, with no segments.
                XmlElement primitives = (XmlElement)rootNode.SelectSingleNode("Primitives");
                if (primitives != null)
                {
                        XmlNodeList nodeList = primitives.GetElementsByTagName("Mesh3D");
                        if (nodeList.Count == 0)
                        {
                            return false;
                        }
                        for (int i = 0; i < nodeList.Count; i++)
                        {
                            XmlNode meshNode = nodeList[i];
                            // A mesh that fails to load is skipped, and the rest still load.
                            // Width, colour and scalability come from the last mesh that reached
                            // LoadPrimitive.
                            LoadMesh(meshNode);
                        }
                }
                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }
        /// <summary>
        /// Writes the kept document back out with the current name, colour and segments. Elements
        /// it does not touch, such as FileVersion and PathName, keep their loaded text.
        /// </summary>
        public bool SaveXML(string szFileName)
        {
            bool bresult = true;
            try
            {
                // Without a prior successful parse there is no document to edit, so saving fails.
                XmlElement rootNode = m_xmlDoc?.DocumentElement;
                if (rootNode == null)
                    return false;

                // Only an existing Name element is updated. A document without one keeps no name.
                XmlNode nameNode = rootNode.SelectSingleNode("Name");
                if (nameNode != null)
                {
                    nameNode.InnerText = ShapeName;
                }

                XmlElement primitives = (XmlElement)rootNode.SelectSingleNode("Primitives");
                // When Primitives is absent, the document is saved with only the name changed.
                if (primitives != null)
                {
                    XmlNodeList nodeList = primitives.GetElementsByTagName("Mesh3D");
                    int numMeshes = nodeList.Count;
                    if (numMeshes == 0)
                    {
                        return false;
                    }
                    // Stops at 1 so the first mesh survives and can be rewritten below. The list
                    // comes from GetElementsByTagName, which is live, so the nodes are removed from
                    // the last one down, and removing one leaves the indices before it unchanged.
                    for (int i = numMeshes - 1; i >= 1; i--)
                    {
                        XmlNode meshNode = nodeList.Item(i); 
                        primitives.RemoveChild(meshNode);
                    }
                    // All segments are written into this one remaining mesh, whatever mesh types
                    // the file held before.
                    XmlElement meshNode1 = (XmlElement)nodeList.Item(0);
                    bresult  = SaveMesh(meshNode1);                   
                }
                if (!bresult)
                    return false;

                m_xmlDoc.Save(szFileName);
            }
            catch (Exception)
            {
                bresult = false;
            }
            return bresult;
        }
        /// <summary>
        /// Reads one Mesh3D: first its primitive settings, then its Type code, then every Vertex3D
        /// position, and passes the points to ConvertToLines.
        /// </summary>
        private bool LoadMesh(XmlNode ptrMesh)
        {
            bool bResult = false;
            try
            {
                // Primitive settings are applied before the vertices are read, so they stay
                // applied even if a vertex later fails.
                bResult = LoadPrimitive(ptrMesh);
                if (!bResult)
                    return false;

                string strVal ="";
                bResult = GetNodeValue(ptrMesh, "Type", XmlNodeType.Text, out strVal);
                if (!bResult)
                    return false;
                // Unlike the other numbers, Type is parsed with the current culture. Non-numeric
                // text throws and makes the mesh return false.
                int type = Convert.ToInt32(strVal);
                XmlNode verticesNode = ptrMesh.SelectSingleNode("Vertices");
                if (verticesNode == null)
                    return false;
                XmlElement ptrVertices = verticesNode as XmlElement;
                if (ptrVertices != null)
                {
                    XmlNodeList nodeList = ptrVertices.GetElementsByTagName("Vertex3D");
                    // An empty Vertices element counts as success but adds no lines and leaves the
                    // bounds as they were.
                    if (nodeList.Count == 0)
                        return true;
                    // All points are collected before any line is made, so one bad vertex drops
                    // the whole mesh and leaves the list unchanged.
                    List<PointF> pointArray = new List<PointF>();
                    for (int iVertex = 0; iVertex < nodeList.Count; iVertex++)
                    {
                        XmlNode pNode = nodeList[iVertex];
                        PointF p;
                        if (!LoadVertex(pNode, out p))
                            return false;
                        pointArray.Add(p);
                    }

                    bResult = ConvertToLines(type, pointArray);
                }

            }
            catch (Exception)
            {
            }
    
            return bResult;
        }
        /// <summary>
        /// Appends segments for the given points to the shared list, negating Y, and then
        /// recomputes bounds over every segment loaded so far. For example, A,B,C with a loop or
        /// polygon type give AB, BC and CA, while an open-chain type gives AB and BC.
        /// </summary>
        private bool ConvertToLines(int nType, IReadOnlyList<PointF> rPointArray)
        {
            int numLines;
            if (nType == m_glLines)
            {
                // The lines type pairs points without sharing them, so A,B,C,D give AB and CD.
                for (int i = 0; i < rPointArray.Count; i += 2)
                {
                    PointF p0 = rPointArray[i];
                    PointF p1 = rPointArray[i + 1];
                    p0.Y = -p0.Y;
                    p1.Y = -p1.Y;
                    SdmChartLine line = new SdmChartLine(p0, p1);
                    m_shapeArray.Add(line);
                }
            }
            else
            {
                for (int i = 0; i < rPointArray.Count; i++)
                {
                    // Only loop and polygon types close back to the first point. A single point of
                    // those types gives one zero-length line from itself to itself.
                    if (i == rPointArray.Count - 1)
                    {
                        if (nType == m_glLineLoop || nType == m_glPolygon)
                        {
                            PointF p0 = rPointArray[i];
                            PointF p1 = rPointArray[0];
                            p0.Y = -p0.Y;
                            p1.Y = -p1.Y;
                            SdmChartLine line = new SdmChartLine(p0, p1);
                            m_shapeArray.Add(line);
                        }
                    }
                    else
                    {
                        PointF p0 = rPointArray[i];
                        PointF p1 = rPointArray[i + 1];
                        p0.Y = -p0.Y;
                        p1.Y = -p1.Y;
                        SdmChartLine line = new SdmChartLine(p0, p1);
                        m_shapeArray.Add(line);
                    }
                }
            }
            // Bounds start from opposite extremes so the first endpoint sets them. They cover all
            // meshes' lines, not just the ones added by this call.
            MinX = float.MaxValue;
            MaxX = float.MinValue;
            MinY = float.MaxValue;
            MaxY = float.MinValue;
            numLines= m_shapeArray.Count;
            for(int i = 0; i< numLines; i++)
            {
                SdmChartLine line = m_shapeArray[i];
                PointF p1 = line.P1;
                PointF p2 = line.P2;
                float x0 = p1.X;
                float y0 = p1.Y;
                float x1 = p2.X;
                float y1 = p2.Y;

                if (x0 > MaxX)
                    MaxX = x0;
                if (x1 > MaxX)
                    MaxX = x1;
                if (x0 < MinX)
                    MinX = x0;
                if (x1 < MinX)
                    MinX = x1;
                if (y0 > MaxY)
                    MaxY = y0;
                if (y1 > MaxY)
                    MaxY = y1;
                if (y0 < MinY)
                    MinY = y0;
                if (y1 < MinY)
                    MinY = y1;
            }
            HorizontalExtent = MaxX - MinX;
            VerticalExtent = MaxY - MinY;
            return true;
        }
        /// <summary>
        /// Reads IsScalable, LineWidth, the optional Text and the optional LineColour from the
        /// mesh's Primitive3D child. A missing Primitive3D or either required value gives false.
        /// </summary>
        private bool LoadPrimitive(XmlNode ptrParent)
        {
            bool bResult = true;
            try
            {
                string strVal;
                string sWidth = "";
                XmlNode nodeParent = ptrParent.SelectSingleNode("Primitive3D");

                bResult = GetNodeValue(nodeParent, "IsScalable", XmlNodeType.Text, out strVal);
                bResult = bResult && GetNodeValue(nodeParent, "LineWidth", XmlNodeType.Text, out sWidth);

                if(bResult)
                {
                    // Any text other than empty or "0" counts as scalable, so "1" and "true" both
                    // give true.
                    IsScalable = (strVal != "" && strVal != "0");
                    LineWidth = Convert.ToSingle(sWidth, CultureInfo.InvariantCulture);

                    // The Text result is ignored, so a missing Text element leaves the label
                    // empty.
                    if (string.IsNullOrEmpty(m_sSdmText))
                    {
                        GetNodeValue(nodeParent, "Text", XmlNodeType.Text, out m_sSdmText);
                    }

                    // A missing LineColour keeps the current colour. A present but incomplete one
                    // makes the mesh fail.
                    XmlNode lineCol = nodeParent?.SelectSingleNode("LineColour");
                    if (lineCol != null)
                    {
                        bResult = LoadColour(lineCol, out m_color);
                    }
                }
 
            }
            catch(Exception)
            {
            }
            return bResult;
        }
        /// <summary>
        /// Reads X and Y from Position/Point3D. Any Z value is ignored. A missing Position gives
        /// false and the point (0,0).
        /// </summary>
        private bool LoadVertex(XmlNode ptr3DVertex, out PointF rPoint)
        {
            bool bResult = false;
            rPoint = new PointF(0, 0);
            try
            {
                
                XmlNode nodeVert = ptr3DVertex.SelectSingleNode("Position");
                if (nodeVert != null)
                {
                    bResult = LoadPoint(nodeVert, out rPoint);
                }

            }
            catch (Exception)
            {
            }
            return bResult;
        }
        /// <summary>
        /// Reads Red, Green, Blue and Alpha under RGBColour and starts from black. All four must be
        /// present for the colour to be set.
        /// </summary>
        private bool LoadColour(XmlNode ptrParent, out Color rColour)
        {
            bool bResult = true;
            rColour = Color.Black;
            try
            {
                string rStrVal;
                string gStrVal = "";
                string bStrVal = "";
                string aStrVal = "";

                XmlNode nodeRgb = ptrParent.SelectSingleNode("RGBColour");
                bResult = GetNodeValue(nodeRgb, "Red", XmlNodeType.Text, out rStrVal);
                bResult = bResult && GetNodeValue(nodeRgb, "Green", XmlNodeType.Text, out gStrVal);
                bResult = bResult && GetNodeValue(nodeRgb, "Blue", XmlNodeType.Text, out bStrVal);
                bResult = bResult && GetNodeValue(nodeRgb, "Alpha", XmlNodeType.Text, out aStrVal);
                if (bResult)
                {
                    // Channels are stored as fractions of 255. For example, 0.5 gives 127.5, which
                    // Math.Round rounds to the even value 128.
                    rColour = Color.FromArgb((int)Math.Round(255.0 * Convert.ToDouble(aStrVal, CultureInfo.InvariantCulture)),
                                             (int)Math.Round(255.0 * Convert.ToDouble(rStrVal, CultureInfo.InvariantCulture)),
                                             (int)Math.Round(255.0 * Convert.ToDouble(gStrVal, CultureInfo.InvariantCulture)),
                                             (int)Math.Round(255.0 * Convert.ToDouble(bStrVal, CultureInfo.InvariantCulture)));
                }
            }
            catch (Exception)
            {
            }
            return bResult;
        }
        /// <summary>
        /// A missing Point3D makes the first lookup fail, so the result is false and the point
        /// stays (0,0).
        /// </summary>
        private bool LoadPoint(XmlNode ptrParent, out PointF rPoint)
        {
            bool bResult = true;
            rPoint = new PointF(0, 0);
            try
            {
                string val;
                string strVal="";

                XmlNode coord = ptrParent.SelectSingleNode("Point3D");
                bResult = GetNodeValue(coord, "X", XmlNodeType.Text, out val);
                bResult = bResult && GetNodeValue(coord, "Y", XmlNodeType.Text, out strVal);
                if (bResult) 
                {
                    rPoint.X = Convert.ToSingle(val, CultureInfo.InvariantCulture);
                    rPoint.Y = Convert.ToSingle(strVal, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception)
            {

            }
            return bResult;
        }
        /// <summary>
        /// Returns the value of the first child of the given node type under the named child. For
        /// &lt;Name&gt;abc&lt;/Name&gt; it gives "abc". An empty element, a text-free element or a
        /// null parent gives false and "".
        /// </summary>
        private bool GetNodeValue(XmlNode parent, string childNodeName, XmlNodeType childNodeType, out string rVal)
        {
            bool bresult = false;
            rVal = "";
            XmlNode child = parent?.SelectSingleNode(childNodeName);
            if (child == null)
                return false;
            foreach (XmlNode subNode in child.ChildNodes)
            {
                if (subNode.NodeType == childNodeType)
                {
                    rVal = subNode.Value;
                    bresult = true;
                    break;
                }
            }
            return bresult;
        }
        /// <summary>
        /// Counterpart of GetNodeValue that overwrites an existing child of the given type. It
        /// cannot add text to an empty element and then returns false.
        /// </summary>
        private bool SetNodeValue(XmlNode parent, string childNodeName, XmlNodeType childNodeType, string rVal)
        {
            bool bresult = false;
            XmlNode child = parent?.SelectSingleNode(childNodeName);
            if (child == null)
                return false;
            foreach (XmlNode subNode in child.ChildNodes)
            {
                if (subNode.NodeType == childNodeType)
                {
                    subNode.Value = rVal;
                    bresult = true;
                    break;
                }
            }
            return bresult;
        }
        /// <summary>
        /// Rewrites one mesh as type 1, the lines type, and writes every segment as its own two
        /// vertices. A three-line loop becomes six vertices, which a reload pairs back into the
        /// same three lines.
        /// </summary>
        private bool SaveMesh(XmlElement ptrMesh)
        {
            bool bresult;
            try
            {
                bresult = SavePrimitive(ptrMesh);
                if (!bresult)
                    return false;

                XmlNode meshNode = ptrMesh.SelectSingleNode("Type");
                if(meshNode != null)
                {
                    meshNode.InnerText = "1";
                }
                XmlNode verticesNode = ptrMesh.SelectSingleNode("Vertices");
                if (verticesNode == null)
                    return false;
                // The old Vertices element is removed and a fresh one is appended, so it ends up
                // as the mesh's last child.
                ptrMesh.RemoveChild(verticesNode);

                verticesNode = m_xmlDoc.CreateElement("Vertices");
                ptrMesh.AppendChild(verticesNode);

                int nSize = m_shapeArray.Count;
                for (int i = 0; i < nSize; i++)
                {
                    SdmChartLine line = m_shapeArray[i];
                    bresult = CreateVertex(verticesNode as XmlElement, line.P1);

                    if (!bresult)
                        return false;
                    bresult = CreateVertex(verticesNode as XmlElement, line.P2);
                    if (!bresult)
                        return false;
                }
            }
            catch (Exception)
            {
                bresult = false;
            }
            return bresult;
        }
        /// <summary>
        /// Appends one Vertex3D holding a Position point and a ScalingFactor of 1.
        /// </summary>
        private bool CreateVertex(XmlElement ptrParent, PointF point)
        {
            bool bResult = true;
            try
            {

                XmlElement vertexElement = m_xmlDoc.CreateElement("Vertex3D");
                ptrParent.AppendChild(vertexElement);
                XmlElement positionElement = m_xmlDoc.CreateElement("Position");
                vertexElement.AppendChild(positionElement);
                bResult = CreatePoint(positionElement, point);
                if (!bResult)
                    return false;

                XmlElement scaleElement = m_xmlDoc.CreateElement("ScalingFactor");
                vertexElement.AppendChild(scaleElement);
                scaleElement.InnerText = "1.000000";
            }
            catch (Exception)
            {
                bResult = false;
            }
            return bResult;
        }
        /// <summary>
        /// Writes X, Y and a Z of 0.0 under a new Point3D element.
        /// </summary>
        private bool CreatePoint(XmlElement ptrParent, PointF point)
        {
            bool bResult = true;
            try
            {
                XmlElement coord = m_xmlDoc.CreateElement("Point3D");
                ptrParent.AppendChild(coord);

                XmlElement vertElement = m_xmlDoc.CreateElement("X");
                coord.AppendChild(vertElement);
                // G7 keeps the full precision of a float. The invariant culture is used, so the
                // decimal separator is a dot on both load and save.
                vertElement.InnerText = point.X.ToString("G7", CultureInfo.InvariantCulture);

                vertElement = m_xmlDoc.CreateElement("Y");
                coord.AppendChild(vertElement);
                // Y was negated on load, so negating again restores the file's sign and a
                // save-then-load round trip keeps the shape the same way up.
                float yVal = -point.Y;
                vertElement.InnerText = yVal.ToString("G7", CultureInfo.InvariantCulture);

                vertElement = m_xmlDoc.CreateElement("Z");
                coord.AppendChild(vertElement);
                vertElement.InnerText = "0.0";
            }
            catch (Exception)
            {
                bResult = false;
            }
            return bResult;
        }        
        /// <summary>
        /// Writes a width of 0.0, which Draw shows as one pixel after a reload, and the current
        /// colour. A missing Primitive3D gives false.
        /// </summary>
        private bool SavePrimitive(XmlNode ptrParent)
        {
            bool bResult = false;
            try
            {
                XmlNode nodeParent = ptrParent.SelectSingleNode("Primitive3D");
                XmlNode widthNode = nodeParent?.SelectSingleNode("LineWidth");
                if (widthNode != null)
                {
                    widthNode.InnerText = "0.0";
                }
                if (nodeParent != null)
                    bResult = SaveColour(nodeParent.SelectSingleNode("LineColour") as XmlElement, m_color);

                if (!bResult)
                    return false;
            }
            catch (Exception)
            {
                bResult = false;
            }
            return bResult;
        }
        /// <summary>
        /// Converts each channel back to a 0..1 fraction. For example, 128 becomes 0.5019608, and
        /// 0.5019608 * 255 rounds back to 128 on load. A missing LineColour or RGBColour writes
        /// nothing and still returns true.
        /// </summary>
        private static bool SaveColour(XmlNode ptrParent, Color rColour)
        {
            bool bResult = true;
            try
            {
                XmlNode nodeRgb = ptrParent?.SelectSingleNode("RGBColour");

                if (nodeRgb != null)
                {
                    XmlNode rNode = nodeRgb.SelectSingleNode("Red");
                    XmlNode gNode = nodeRgb.SelectSingleNode("Green");
                    XmlNode bNode = nodeRgb.SelectSingleNode("Blue");
                    XmlNode aNode = nodeRgb.SelectSingleNode("Alpha");
                    // A missing channel element throws here, and the catch turns that into false.
                    double r = rColour.R / (double)255.0;
                    rNode.InnerText = r.ToString("G7", CultureInfo.InvariantCulture);
                    double g = rColour.G / (double)255.0;
                    gNode.InnerText = g.ToString("G7", CultureInfo.InvariantCulture);
                    double b = rColour.B / (double)255.0;
                    bNode.InnerText = b.ToString("G7", CultureInfo.InvariantCulture);
                    aNode.InnerText = (rColour.A / (double)255.0).ToString("G7", CultureInfo.InvariantCulture);
                }
            }
            catch (Exception)
            {
                bResult = false;
            }
            return bResult;
        }
    }
}
