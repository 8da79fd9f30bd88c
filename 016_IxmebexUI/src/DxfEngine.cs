/*
 * Parses DXF text into a DxfModel. It reads alternating code and value lines and passes finished
 * entities to the model. DecodeString and DecodeFile wrap their input in a stream for
 * DecodeStream, which calls ReadDxfGroups in a loop and sends each pair to ProcessDXFGroup.
 * Ordinary codes are buffered in m_GroupCodes. Only when the next 0 or 9 marker arrives are the
 * buffered values of the previous entity turned into a DL_* object and sent to the model, after
 * which the buffer is cleared. Dedicated handlers collect the repeating groups of LWPOLYLINE,
 * SPLINE and MTEXT instead.
 */
using System;
using System.IO;
using System.Text;

namespace Ixmebex.UI
{
    /// <summary>
    /// Optimized Dxf source code<br />
    /// Đã cắt các hàm khi doc file header (Chỉ đủ đọc app dxf).
    /// </summary>
    public class DxfEngine
    {
        #region FIELD DATA

        private readonly string[] m_GroupCodes = new string[1100];

        /// <summary>
        /// Flattened LWPOLYLINE vertices, four doubles per vertex in the order x, y, z, bulge.
        /// m_MaxVertices is the count from code 90, and m_VertexIndex is the slot being filled; it
        /// stays at -1 until the first code 10.
        /// </summary>
        private double[] m_Vertices;
        private int m_MaxVertices;
        private int m_VertexIndex;

        /// <summary>
        /// Spline buffers. m_Knots holds one value per knot from code 40, and m_ControlPoints holds
        /// three doubles (x, y, z) per point from codes 10/20/30. The Max fields come from codes 72
        /// and 73, and each Index starts at -1.
        /// </summary>
        private double[] m_Knots;
        private int m_MaxKnots;
        private int m_KnotIndex;
        private double[] m_ControlPoints;
        private int m_MaxControlPoints;
        private int m_ControlPointIndex;

        /// <summary>
        /// The current pair as read: the raw code line, its parsed value and the value line. The
        /// spline, LWPOLYLINE and MTEXT handlers read these fields rather than taking parameters.
        /// </summary>
        private string m_GroupCodeTmp;
        private uint m_GroupCode;
        private string m_GroupValue;

        /// <summary>
        /// Kind of the entity whose codes are being buffered, such as 101 for LINE. It is set when
        /// a 0 or 9 marker is seen and is used at the next marker to pick the Add method; 0 means
        /// nothing is emitted.
        /// </summary>
        private int m_CurrentEntity;
        /// <summary>
        /// Byte length of the input when the stream can seek, otherwise -1. LimitCount uses it as a
        /// ceiling for counts read from the data.
        /// </summary>
        private long m_StreamLength = -1;
        /// <summary>
        /// Version taken from a 999 comment that starts with dxflib, packed one byte per part by
        /// GetLibVersion; only AddMText reads it. It stays 0 if no such comment appears, and
        /// DecodeStream does not reset it between decodes.
        /// </summary>
        private uint m_LibVersion;
        /// <summary>
        /// DecodeStream sets this so that the first group processed clears m_GroupCodes. Otherwise
        /// the buffer would still hold values left over from an earlier decode on the same
        /// instance.
        /// </summary>
        private bool m_FirstCall;
        private DL_Attributes m_Attrib;
        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// The instance starts with no vertex, knot or control-point buffers; each is allocated
        /// only when its count code arrives. An exception here is logged rather than thrown.
        /// </summary>
        public DxfEngine()
        {
            try
            {
                this.m_Vertices = null;
                this.m_MaxVertices = 0;
                this.m_VertexIndex = 0;

                this.m_Knots = null;
                this.m_MaxKnots = 0;
                this.m_KnotIndex = 0;
                this.m_ControlPoints = null;
                this.m_MaxControlPoints = 0;
                this.m_ControlPointIndex = 0;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        #endregion

        #region File Handler

        /// <summary>
        /// Decodes DXF content.
        /// </summary>
        /// <param name="fileContent"></param>
        public DxfModel DecodeString(string fileContent)
        {
            // Returns null when the content cannot be decoded, including a null string, because
            // GetBytes then throws and the catch below logs it.
            DxfModel model = null;
            try
            {
                // UTF-8 keeps every character of the string, and the reader decodes it as UTF-8
                // by default.
                var memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(fileContent));
                model = this.DecodeStream(memoryStream);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                model = null;
            }

            return model;
        }

        /// <summary>
        /// Decodes DXF file.
        /// </summary>
        /// <param name="file"></param>
        public DxfModel DecodeFile(string file)
        {
            DxfModel model = null;
            try
            {
                // FileShare.ReadWrite lets the file be opened while another process holds it open
                // for writing. A missing or locked file throws here, and the method returns null.
                var fileStream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                model = this.DecodeStream(fileStream);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                model = null;
            }
            return model;
        }

        /// <summary>
        /// Decodes DXF file.
        /// </summary>
        /// <param name="file"></param>
        private DxfModel DecodeStream(Stream stream)
        {
            // Each call builds a new model and resets the first-call flag and the current entity.
            // The polyline and spline buffers are not reset here; they are reallocated only when
            // their count codes arrive.
            DxfModel model = new DxfModel();
            this.m_FirstCall = true;
            this.m_CurrentEntity = 0;
            int errorCounter = 0;

            try
            {
                // The length is known only for seekable streams, such as the MemoryStream and
                // FileStream passed in by the two public methods.
                this.m_StreamLength = stream.CanSeek ? stream.Length : -1;
                // StreamReader defaults to UTF-8 and switches encoding if the data starts with a
                // byte order mark.
                StreamReader sr = new StreamReader(stream);

                // Each iteration consumes one code/value pair, and the loop stops once the reader
                // reports end of stream. An entity is emitted only when a later 0 or 9 marker is
                // read.
                do { } while (ReadDxfGroups(sr, model, ref errorCounter));

                // Closing the reader also closes the underlying stream.
                sr.Close();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                // Any failure discards the partly filled model.
                model = null;
            }
            return model;
        }

        /// <summary>
        /// Thu doc diec group code, neu ro rang thi xu ly diec data
        /// </summary>
        /// <param name="sr"></param>
        /// <param name="externalModel"></param>
        /// <param name="errorCounter"></param>
        /// <returns></returns>
        private bool ReadDxfGroups(StreamReader sr, DxfModel externalModel, ref int errorCounter)
        {
            // Reads one code line and one value line. A numeric code sends the pair to
            // ProcessDXFGroup. A non-numeric code drops the pair plus one more line, so three
            // lines are used up and reading resumes on the line after them. If either of the first
            // two lines cannot be read, nothing is processed.
            try
            {
                // Read Code: 
                if (GetChoppedLine(sr, out this.m_GroupCodeTmp))
                {
                    // Read Value:
                    if (GetChoppedLine(sr, out this.m_GroupValue))
                    {
                        // Handle Group:
                        if (uint.TryParse(this.m_GroupCodeTmp, out this.m_GroupCode))
                        {
                            ProcessDXFGroup(externalModel, (int)this.m_GroupCode, m_GroupValue);
                        }
                        // Not a valid group code (int), group value (string) pair.
                        // There are only very few cases where a value is not recognized.
                        else
                        {
                            if (errorCounter > 0)
                            {
                                errorCounter++;
                            }

                            // Discards one line in addition to the unparsable code and its value.
                            GetChoppedLine(sr, out this.m_GroupCodeTmp);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            // EndOfStream decides whether DecodeStream continues, not the success of the reads
            // above.
            return !sr.EndOfStream;
        }// readNextDxfGroup

        /// <summary>
        /// Doc mot dong, nguoi lam da thuc hien viec cat dong
        /// </summary>
        /// <param name="sr"></param>
        /// <param name="sOut"></param>
        /// <returns></returns>
        private bool GetChoppedLine(StreamReader sr, out string sOut)
        {
            // Returns false with an empty string when the reader is at its end or ReadLine throws.
            // Otherwise it returns the line trimmed of leading and trailing whitespace, so a
            // padded code such as "  0" parses as 0.
            bool bOK = true;
            sOut = string.Empty;
            if (sr.Peek() >= 0)
            {
                try
                {
                    var line = sr.ReadLine();
                    if (line != null)
                    {
                        sOut = line.Trim();
                    }
                    else
                    {
                        bOK = false;
                    }
                }
                catch (Exception)
                {
                    bOK = false;
                }
            }
            else
            {
                bOK = false;
            }
            return bOK;
        }

        #region GROUP CODE

        private void ProcessDXFGroup(DxfModel externalModel, int groupCode, string groupValue)
        {
            try
            {
                // Clears the buffer once per decode, before the first pair is handled.
                if (this.m_FirstCall)
                {
                    for (int i = 0; i < 1100; ++i)
                    {
                        this.m_GroupCodes[i] = string.Empty;
                    }
                    this.m_FirstCall = false;
                }

                if (groupCode == 999)
                {
                    if ((!string.IsNullOrEmpty(groupValue)) && (string.Compare(groupValue, 0, "dxflib", 0, 6, true) == 0))
                    {
                        this.m_LibVersion = GetLibVersion(groupValue.Substring(7));
                    }
                }
                else if (groupCode == 0 || groupCode == 9)
                {
                    int lineLength = m_GroupCodes[8].Length;

                    // Attributes:
                    int wThickness;
                    // Width comes from code 370 when present, else from 39, else -1, and
                    // non-numeric text also yields -1. For example, 39="5" with 370 empty gives 5,
                    // while 39="5" with 370="25" gives 25.
                    if (this.m_GroupCodes[39].Length > 0 && this.m_GroupCodes[370].Length == 0)
                    {
                        wThickness = ToInt32(m_GroupCodes[39], -1);
                    }
                    else if (this.m_GroupCodes[370].Length > 0)
                    {
                        wThickness = ToInt32(m_GroupCodes[370], -1);
                    }
                    else
                    {
                        wThickness = -1;
                    }

                    uint wColor = (uint)ToInt32(m_GroupCodes[62], 256); // 256 = unknown/default
                    // The linetype falls back to BYLAYER when code 6 is absent. The layer name
                    // passed below is code 8, empty when absent.
                    string wLineType = ToString(m_GroupCodes[6], "BYLAYER");


                    // Handle entities / dxf links:
                    externalModel.Attributes = new DL_Attributes(this.m_GroupCodes[8], wColor, wThickness, wLineType);
                    // Dispatches on the kind recorded at the previous marker, not the one just
                    // read. Kind 0 and kinds 114 to 116 and 118 to 122 (DIMENSION, LEADER, HATCH,
                    // IMAGE, IMAGEDEF, TRACE, SOLID, 3DFACE) have no case, so their buffered codes
                    // are cleared without producing anything.
                    switch (this.m_CurrentEntity)
                    {
                        case 50:
                            AddSetting();
                            break;

                        case 10:
                            AddLayer(externalModel);
                            break;

                        case 11:
                            // Block:
                            AddBlock(externalModel);
                            break;

                        case 12:
                            // Block End:
                            EndBlock(externalModel);
                            break;

                        // Handle entities:
                        case 100:
                            AddPoint(externalModel);
                            break;

                        case 101:
                            AddLine(externalModel);
                            break;

                        // LWPOLYLINE shares AddPolyline, which checks m_CurrentEntity so that it
                        // also emits the buffered vertices.
                        case 102:
                        case 103:
                            AddPolyline(externalModel);
                            break;

                        case 104:
                            AddVertex(externalModel);
                            break;

                        case 105:
                            AddSpline(externalModel);
                            break;

                        case 108:
                            AddArc(externalModel);
                            break;

                        case 109:
                            AddCircle(externalModel);
                            break;

                        case 110:
                            AddEllipse(externalModel);
                            break;

                        case 111:
                            AddInsert(externalModel);
                            break;

                        case 113:
                            AddMText(externalModel);
                            break;

                        case 112:
                            AddText(externalModel);
                            break;

                        case 117:
                            AddAttrib(externalModel);
                            break;

                        // The marker after SEQEND ends the open sequence in the model.
                        case 123:
                            EndSequence(externalModel);
                            break;
                    }

                    // reset all group values to be on the safe side for next entity:
                    for (int i = 0; i < 1100; i++)
                    {
                        this.m_GroupCodes[i] = string.Empty;
                    }

                    // Remembered so that a run of VERTEX entities can be closed once a different
                    // marker follows.
                    int oldEntity = this.m_CurrentEntity;

                    // An empty value keeps the previous kind. The codes that follow are then
                    // buffered and emitted under that kind again at the next marker.
                    if (!string.IsNullOrEmpty(groupValue))
                    {
                        // Any value starting with $ is a header variable name following code 9.
                        // All of these map to 50, whose AddSetting has an empty body, so header
                        // values are read and discarded.
                        if (groupValue[0] == '$')
                        {
                            this.m_CurrentEntity = 50;
                        }
                        else if (groupValue == "LAYER")
                        {
                            this.m_CurrentEntity = 10;
                        }
                        // Block:
                        else if (groupValue == "BLOCK")
                        {
                            this.m_CurrentEntity = 11;
                        }
                        // EndBlock:
                        else if (groupValue == "ENDBLK")
                        {
                            this.m_CurrentEntity = 12;
                        }
                        else if (groupValue == "POINT")
                        {
                            this.m_CurrentEntity = 100;
                        }
                        else if (groupValue == "LINE")
                        {
                            this.m_CurrentEntity = 101;
                        }
                        else if (groupValue == "POLYLINE")
                        {
                            this.m_CurrentEntity = 102;
                        }
                        else if (groupValue == "LWPOLYLINE")
                        {
                            this.m_CurrentEntity = 103;
                        }
                        else if (groupValue == "VERTEX")
                        {
                            this.m_CurrentEntity = 104;
                        }
                        else if (groupValue == "SPLINE")
                        {
                            this.m_CurrentEntity = 105;
                        }
                        else if (groupValue == "ARC")
                        {
                            this.m_CurrentEntity = 108;
                        }
                        else if (groupValue == "ELLIPSE")
                        {
                            this.m_CurrentEntity = 110;
                        }
                        else if (groupValue == "CIRCLE")
                        {
                            this.m_CurrentEntity = 109;
                        }
                        else if (groupValue == "INSERT")
                        { // Block Reference
                            this.m_CurrentEntity = 111;
                        }
                        else if (groupValue == "TEXT")
                        {
                            this.m_CurrentEntity = 112;
                        }
                        else if (groupValue == "MTEXT")
                        {
                            this.m_CurrentEntity = 113;
                        }
                        else if (groupValue == "ATTRIB")
                        {
                            this.m_CurrentEntity = 117;
                        }
                        else if (groupValue == "DIMENSION")
                        {
                            this.m_CurrentEntity = 114;
                        }
                        else if (groupValue == "LEADER")
                        {
                            this.m_CurrentEntity = 115;
                        }
                        else if (groupValue == "HATCH")
                        {
                            this.m_CurrentEntity = 116;
                        }
                        else if (groupValue == "IMAGE")
                        {
                            this.m_CurrentEntity = 118;
                        }
                        else if (groupValue == "IMAGEDEF")
                        {
                            this.m_CurrentEntity = 119;
                        }
                        else if (groupValue == "TRACE")
                        {
                            this.m_CurrentEntity = 120;
                        }
                        else if (groupValue == "SOLID")
                        {
                            this.m_CurrentEntity = 121;
                        }
                        else if (groupValue == "3DFACE")
                        {
                            this.m_CurrentEntity = 122;
                        }
                        else if (groupValue == "SEQEND")
                        {
                            this.m_CurrentEntity = 123;
                        }
                        else
                        {
                            // Unlisted names, such as section markers, map to 0 and produce
                            // nothing at the next marker.
                            this.m_CurrentEntity = 0;
                        }
                    }

                    // PolylineData:
                    if (oldEntity == 104 && m_CurrentEntity != 104)
                    {
                        // A POLYLINE's vertices arrive as separate VERTEX entities. At the first
                        // marker that is not VERTEX, usually SEQEND, the last vertex is added by
                        // the switch above and then the polyline is closed here; EndSequence
                        // follows one marker later.
                        EndEntity(externalModel);
                    }
                }

                // Handle all other group codes:
                else if (groupCode < 1100)
                {
                    // Every code below 1100 other than 0, 9 and 999 lands here. Codes of 1100 and
                    // above are ignored, since the buffer has 1100 slots.
                    bool handled = false;

                    // The three handlers take codes that repeat inside one entity: vertex
                    // coordinates, knots, control points and MTEXT chunks. A code they report as
                    // handled is not buffered.
                    switch (this.m_CurrentEntity)
                    {
                        case 103:
                            handled = HandleLWPolylineData();
                            break;

                        case 113:
                            handled = HandleMTextData(externalModel);
                            break;

                        case 105:
                            handled = HandleSplineData();
                            break;
                    }

                    // Store code/value pair:
                    if (!handled)
                    {
                        // A later occurrence of a code overwrites the earlier one.
                        this.m_GroupCodes[groupCode] = groupValue;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }// processDXFGroup

        #region FOR HEADER SECTION =================================================
        private void AddSetting()
        {
        }
        #endregion
        #region FOR TABLES SECTION ========================================

        private void AddLayer(DxfModel externalModel)
        {
            try
            {
                // Takes the attributes that ProcessDXFGroup just built from this layer's codes and
                // adjusts the ones held in m_Attrib. Colour 0 or 256 becomes 7, a negative width
                // becomes 1, and a BYLAYER or BYBLOCK linetype, compared ignoring case, becomes
                // CONTINUOUS.
                m_Attrib = externalModel.Attributes;

                if ((m_Attrib.Color == 256u) ||
                    (m_Attrib.Color == 0u))
                {
                    m_Attrib.Color = 7u;
                }
                if (m_Attrib.Width < 0)
                {
                    m_Attrib.Width = 1;
                }
                if ((string.Compare(m_Attrib.LineType, "BYLAYER", StringComparison.OrdinalIgnoreCase) == 0) ||
                    (string.Compare(m_Attrib.LineType, "BYBLOCK", StringComparison.OrdinalIgnoreCase) == 0))
                {
                    m_Attrib.LineType = "CONTINUOUS";
                }

                // The layer is sent with its name from code 2 and its flags from code 70, which
                // default to 0.
                externalModel.AddLayer(new DL_LayerData(this.m_GroupCodes[2], ToInt32(m_GroupCodes[70], 0)));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


        private void AddBlock(DxfModel externalModel)
        {
            try
            {
                // Name from code 2, flags from 70 (default 0) and base point from 10/20/30, each 0
                // when absent.
                var data = new DL_BlockData(
                    this.m_GroupCodes[2],
                    ToInt32(m_GroupCodes[70], 0),
                    ToDouble(m_GroupCodes[10]),
                    ToDouble(m_GroupCodes[20]),
                    ToDouble(m_GroupCodes[30])
                    );
                externalModel.AddBlock(data);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        #endregion
        #region FOR BLOCK SECTION ========================================

        private void EndBlock(DxfModel externalModel)
        {
            try
            {
                // Called at the marker that follows ENDBLK, so the block closes only once that
                // marker is read.
                externalModel.EndBlock();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        #endregion
        // ENTITIES SECTION
        private void AddPoint(DxfModel externalModel)
        {
            try
            {
                // Codes 10/20/30 give x, y and z; missing or unparsable coordinates become 0.
                DL_PointData data = new DL_PointData(
                                        ToDouble(m_GroupCodes[10]),
                                        ToDouble(m_GroupCodes[20]),
                                        ToDouble(m_GroupCodes[30])
                                        );
                externalModel.AddPoint(data);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void AddLine(DxfModel externalModel)
        {
            try
            {
                // Start point from codes 10/20/30, end point from 11/21/31.
                var data = new DL_LineData(
                                    ToDouble(m_GroupCodes[10]),
                                    ToDouble(m_GroupCodes[20]),
                                    ToDouble(m_GroupCodes[30]),
                                    ToDouble(m_GroupCodes[11]),
                                    ToDouble(m_GroupCodes[21]),
                                    ToDouble(m_GroupCodes[31])
                                    );
                externalModel.AddLine(data);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void AddPolyline(DxfModel externalModel)
        {
            try
            {
                // The first argument is m_MaxVertices, the count from code 90 of an LWPOLYLINE.
                // Codes 71 and 72 and the flags in 70 default to 0.
                DL_PolylineData data = new DL_PolylineData(
                                                (uint)m_MaxVertices,
                                                (uint)ToInt32(m_GroupCodes[71], 0),
                                                (uint)ToInt32(m_GroupCodes[72], 0),
                                                ToInt32(m_GroupCodes[70], 0)
                                                );
                externalModel.AddPolyline(data);
                // m_CurrentEntity still holds the kind of the entity being finished, because
                // ProcessDXFGroup updates it only after the dispatch.
                if (this.m_CurrentEntity == 103)
                {
                    // Read vertices: There are no vertex entities in a lw polyline!
                    for (int i = 0; i < this.m_MaxVertices; i++)
                    {
                        // Vertex i occupies slots 4i to 4i+3, so vertex 2 reads slots 8 to 11.
                        DL_VertexData vertex = new DL_VertexData(
                            this.m_Vertices[i * 4 + 0],
                            this.m_Vertices[i * 4 + 1],
                            this.m_Vertices[i * 4 + 2],
                            this.m_Vertices[i * 4 + 3]
                            );
                        externalModel.AddVertex(vertex);
                    }

                    // An LWPOLYLINE is complete once its buffered vertices are sent, so it is
                    // closed here rather than by a following marker.
                    externalModel.EndEntity();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void AddVertex(DxfModel externalModel)
        {
            try
            {
                // Position from codes 10/20/30 and bulge from 42, each 0 when absent. Used for the
                // VERTEX entities that follow a POLYLINE.
                DL_VertexData data = new DL_VertexData(
                                        ToDouble(m_GroupCodes[10]),
                                        ToDouble(m_GroupCodes[20]),
                                        ToDouble(m_GroupCodes[30]),
                                        ToDouble(m_GroupCodes[42])
                                        );
                externalModel.AddVertex(data);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void AddSpline(DxfModel externalModel)
        {
            try
            {
                // Degree from code 71 defaults to 3 and flags from 70 default to 4. The knot and
                // control-point counts are the values read from codes 72 and 73.
                DL_SplineData data = new DL_SplineData(
                                        ToInt32(m_GroupCodes[71], 3),
                                        this.m_MaxKnots,
                                        this.m_MaxControlPoints,
                                        ToInt32(m_GroupCodes[70], 4)
                                        );
                externalModel.AddSpline(data);

                // Control points are sent before knots. Point i is read from slots 3i to 3i+2.
                for (int i = 0; i < m_MaxControlPoints; ++i)
                {
                    var point = new DL_ControlPointData(
                        m_ControlPoints[i * 3 + 0],
                        m_ControlPoints[i * 3 + 1],
                        m_ControlPoints[i * 3 + 2]
                        );
                    externalModel.AddControlPoint(point);
                }

                for (int i = 0; i < m_MaxKnots; ++i)
                {
                    var item = new DL_KnotData(m_Knots[i]);
                    externalModel.AddKnot(item);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void AddArc(DxfModel externalModel)
        {
            try
            {
                // Codes 50 and 51 are passed through unconverted, so the arc keeps its angles as
                // written in the file, unlike AddText, which converts code 50 to radians.
                DL_ArcData data = new DL_ArcData(
                    ToDouble(m_GroupCodes[10]),
                    ToDouble(m_GroupCodes[20]),
                    ToDouble(m_GroupCodes[30]),
                    ToDouble(m_GroupCodes[40]),
                    ToDouble(m_GroupCodes[50]),
                    ToDouble(m_GroupCodes[51])
                    );
                externalModel.AddArc(data);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void AddCircle(DxfModel externalModel)
        {
            try
            {
                // Centre from codes 10/20/30 and radius from 40; a missing radius gives 0.
                var data = new DL_CircleData(
                    ToDouble(m_GroupCodes[10]),
                    ToDouble(m_GroupCodes[20]),
                    ToDouble(m_GroupCodes[30]),
                    ToDouble(m_GroupCodes[40])
                    );
                externalModel.AddCircle(data);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void AddEllipse(DxfModel externalModel)
        {
            try
            {
                // Centre from codes 10/20/30 and a second point from 11/21/31. Ratio 40 defaults
                // to 1, start parameter 41 to 0 and end parameter 42 to 2π, so an ellipse without
                // 41 and 42 spans the full curve.
                var data = new DL_EllipseData(
                    ToDouble(m_GroupCodes[10]),
                    ToDouble(m_GroupCodes[20]),
                    ToDouble(m_GroupCodes[30]),
                    ToDouble(m_GroupCodes[11]),
                    ToDouble(m_GroupCodes[21]),
                    ToDouble(m_GroupCodes[31]),
                    ToDouble(m_GroupCodes[40], 1.0),
                    ToDouble(m_GroupCodes[41]),
                    ToDouble(m_GroupCodes[42], 2 * Math.PI)
                    );
                externalModel.AddEllipse(data);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void AddInsert(DxfModel externalModel)
        {
            try
            {
                // Block name from code 2 and insertion point from 10/20/30. The scale factors 41
                // to 43 default to 1, rotation 50 defaults to 0 and is passed unconverted, column
                // and row counts 70 and 71 default to 1, and spacings 44 and 45 default to 0.
                var data = new DL_InsertData(
                    this.m_GroupCodes[2],
                    ToDouble(m_GroupCodes[10]),
                    ToDouble(m_GroupCodes[20]),
                    ToDouble(m_GroupCodes[30]),
                    ToDouble(m_GroupCodes[41], 1.0),
                    ToDouble(m_GroupCodes[42], 1.0),
                    ToDouble(m_GroupCodes[43], 1.0),
                    ToDouble(m_GroupCodes[50]),
                    ToInt32(m_GroupCodes[70], 1),
                    ToInt32(m_GroupCodes[71], 1),
                    ToDouble(m_GroupCodes[44]),
                    ToDouble(m_GroupCodes[45])
                    );
                externalModel.AddInsert(data);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void AddMText(DxfModel externalModel)
        {
            try
            {
                double angle;
                // Code 50 is used when present. If the dxflib version is at most 33554944, the
                // value is passed unchanged; otherwise it is converted from degrees, so 90 becomes
                // 90 × 2π / 360 ≈ 1.5708. With no version comment, m_LibVersion is 0 and the value
                // is passed unchanged.
                if (m_GroupCodes[50].Length > 0)
                {
                    if (m_LibVersion <= 33554944)    // 2.0.0.0
                    {
                        angle = ToDouble(m_GroupCodes[50]);
                    }
                    else
                    {
                        angle = ToDouble(m_GroupCodes[50]) * 2 * Math.PI / 360.0;
                    }
                }
                else if (m_GroupCodes[11].Length > 0 && m_GroupCodes[21].Length > 0)
                {
                    // Without code 50, the angle comes from the direction vector in codes 11/21. A
                    // near-vertical vector (|x| below 1e-6) gives π/2 when y is positive and 3π/2
                    // otherwise. Any other vector gives atan(y/x); for example, (2, 2) gives π/4.
                    double dirx = ToDouble(m_GroupCodes[11]);
                    double diry = ToDouble(m_GroupCodes[21]);

                    if (Math.Abs(dirx) < 1.0e-6)
                    {
                        if (diry > 0.0)
                        {
                            angle = Math.PI / 2;
                        }
                        else
                        {
                            angle = 3 * Math.PI / 2;
                        }
                    }
                    else
                    {
                        angle = Math.Atan(diry / dirx);
                    }
                }
                else
                {
                    // With neither source present, the text is unrotated.
                    angle = 0.0;
                }

                // Height 40 defaults to 2.5, width 41 to 100, codes 71 to 73 to 1 and factor 44 to
                // 1. Code 1 is the final text piece and code 7 the style name, and both are empty
                // when absent.
                var data = new DL_MTextData(
                                    ToDouble(m_GroupCodes[10]),
                                    ToDouble(m_GroupCodes[20]),
                                    ToDouble(m_GroupCodes[30]),
                                    ToDouble(m_GroupCodes[40], 2.5),
                                    ToDouble(m_GroupCodes[41], 100.0),
                                    ToInt32(m_GroupCodes[71], 1),
                                    ToInt32(m_GroupCodes[72], 1),
                                    ToInt32(m_GroupCodes[73], 1),
                                    ToDouble(m_GroupCodes[44], 1.0),
                                    this.m_GroupCodes[1],
                                    this.m_GroupCodes[7],
                                    angle
                                    );

                externalModel.AddMText(data);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private bool HandleMTextData(DxfModel externalModel)
        {
            bool handled = false;

            // Code 3 carries an extra text piece of a long MTEXT. Each piece goes to the model at
            // once, while AddMText runs only at the next marker, so the model receives the chunks
            // before the entity data. Any other code returns false and is buffered.
            if (m_GroupCode == 3)
            {
                try
                {
                    externalModel.AddMTextChunk(this.m_GroupValue);
                    handled = true;
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }

            return handled;
        }//handleMTextData()

        private bool HandleLWPolylineData()
        {
            bool handled = false;
            try
            {
                // number of vertices
                if (m_GroupCode == 90)
                {
                    // Code 90 is the vertex count, capped by LimitCount. A count of 0 or less
                    // allocates nothing, so no coordinate is stored for this polyline.
                    this.m_MaxVertices = LimitCount(ToInt32(m_GroupValue, 0));
                    if (this.m_MaxVertices > 0)
                    {
                        // Allocates four doubles per vertex, so 3 vertices need 12 slots. The loop
                        // zeroes them, so a vertex with no code 42 keeps a bulge of 0.
                        this.m_Vertices = new double[1 * 4 * this.m_MaxVertices];
                        for (int i = 0; i < this.m_MaxVertices; ++i)
                        {
                            this.m_Vertices[i * 4 + 0] = 0;
                            this.m_Vertices[i * 4 + 1] = 0;
                            this.m_Vertices[i * 4 + 2] = 0;
                            this.m_Vertices[i * 4 + 3] = 0;
                        }
                    }

                    // -1 marks that no vertex has started yet; the next code 10 moves to slot 0.
                    this.m_VertexIndex = -1;
                    handled = true;
                }
                // vertex coordinates
                else if (m_GroupCode == 10 ||
                         m_GroupCode == 20 ||
                         m_GroupCode == 30 ||
                         m_GroupCode == 42
                    )
                {
                    // New Vertex?
                    if (this.m_VertexIndex < this.m_MaxVertices - 1 &&
                        this.m_GroupCode == 10)
                    {
                        // Only code 10 starts a vertex, and only while slots remain. Once the last
                        // vertex is reached, further coordinates overwrite it.
                        ++this.m_VertexIndex;
                    }

                    // X_10
                    if (this.m_GroupCode <= 30)
                    {
                        // groupCode / 10 - 1 picks the axis: 10 gives 0, 20 gives 1 and 30 gives
                        // 2. For vertex 2 and code 20, the slot is 4 × 2 + 1 = 9.
                        if (this.m_VertexIndex >= 0 && this.m_VertexIndex < this.m_MaxVertices)
                            this.m_Vertices[4 * this.m_VertexIndex + (this.m_GroupCode / 10 - 1)]
                                = ToDouble(m_GroupValue);
                    }

                    // Bulge_42
                    else if (this.m_GroupCode == 42 &&
                             this.m_VertexIndex < this.m_MaxVertices)
                    {
                        this.m_Vertices[4 * this.m_VertexIndex + 3] = ToDouble(m_GroupValue);
                    }

                    // Coordinates that fall outside the buffer are still reported as handled, so
                    // they are dropped rather than buffered.
                    handled = true;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return handled;
        }


        private bool HandleSplineData()
        {
            bool handled = false;
            try
            {
                if (m_GroupCode == 72)
                {
                    // Code 72 is the knot count, capped by LimitCount. ToInt32 turns non-numeric
                    // text into 0, which allocates nothing.
                    this.m_MaxKnots = LimitCount(ToInt32(m_GroupValue));
                    if (this.m_MaxKnots > 0)
                    {
                        this.m_Knots = new double[this.m_MaxKnots];
                        for (int i = 0; i < this.m_MaxKnots; ++i)
                        {
                            this.m_Knots[i] = 0;
                        }
                    }

                    // -1 so that the first code 40 writes slot 0.
                    this.m_KnotIndex = -1;
                    handled = true;
                }
                else if (m_GroupCode == 73)
                {
                    // Code 73 is the control-point count, with three doubles per point, so 4
                    // points need 12 slots.
                    this.m_MaxControlPoints = LimitCount(ToInt32(m_GroupValue));
                    if (this.m_MaxControlPoints > 0)
                    {
                        this.m_ControlPoints = new double[3 * this.m_MaxControlPoints];
                        for (int i = 0; i < this.m_MaxControlPoints; ++i)
                        {
                            this.m_ControlPoints[i * 3 + 0] = 0;
                            this.m_ControlPoints[i * 3 + 1] = 0;
                            this.m_ControlPoints[i * 3 + 2] = 0;
                        }
                    }

                    this.m_ControlPointIndex = -1;
                    handled = true;
                }
                else if (m_GroupCode == 40)
                {
                    // Knots beyond the announced count are consumed and dropped. With 2 knots, a
                    // third code 40 leaves slots 0 and 1 unchanged.
                    if (this.m_KnotIndex < this.m_MaxKnots - 1)
                    {
                        ++this.m_KnotIndex;
                        this.m_Knots[this.m_KnotIndex] = ToDouble(m_GroupValue);
                    }
                    handled = true;
                }
                else if (m_GroupCode == 10 ||
                         m_GroupCode == 20 ||
                         m_GroupCode == 30)
                {
                    // As with LWPOLYLINE vertices, only code 10 advances to a new control point.
                    // Once the last point is reached, further coordinates overwrite it.
                    if (this.m_ControlPointIndex < this.m_MaxControlPoints - 1 &&
                        this.m_GroupCode == 10)
                    {
                        ++this.m_ControlPointIndex;
                    }
                    if (this.m_ControlPointIndex >= 0 && this.m_ControlPointIndex < this.m_MaxControlPoints)
                    {
                        // The axis slot is groupCode / 10 - 1, so point 1 with code 30 writes slot
                        // 3 × 1 + 2 = 5.
                        this.m_ControlPoints[3 * this.m_ControlPointIndex + (this.m_GroupCode / 10 - 1)] = ToDouble(m_GroupValue);
                    }
                    handled = true;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return handled;
        }

        private void AddText(DxfModel externalModel)
        {
            try
            {
                // Alignment point from codes 11/21/31. Height 40 defaults to 2.5, code 41 to 1 and
                // codes 71 to 73 to 0. Rotation 50 is always converted from degrees whatever
                // m_LibVersion holds, so 180 becomes π.
                var data = new DL_TextData(
                                ToDouble(m_GroupCodes[10]),
                                ToDouble(m_GroupCodes[20]),
                                ToDouble(m_GroupCodes[30]),
                                ToDouble(m_GroupCodes[11]),
                                ToDouble(m_GroupCodes[21]),
                                ToDouble(m_GroupCodes[31]),
                                ToDouble(m_GroupCodes[40], 2.5),
                                ToDouble(m_GroupCodes[41], 1.0),
                                ToInt32(m_GroupCodes[71], 0),
                                ToInt32(m_GroupCodes[72], 0),
                                ToInt32(m_GroupCodes[73], 0),
                                this.m_GroupCodes[1],
                                this.m_GroupCodes[7],
                                ToDouble(m_GroupCodes[50]) * 2 * Math.PI / 360.0
                                );
                externalModel.AddText(data);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void AddAttrib(DxfModel externalModel)
        {
            try
            {
                // Built like AddText, but it reads code 74 instead of 73 for the third integer and
                // goes to the model through the same AddText call.
                var data = new DL_TextData(
                                ToDouble(m_GroupCodes[10]),
                                ToDouble(m_GroupCodes[20]),
                                ToDouble(m_GroupCodes[30]),
                                ToDouble(m_GroupCodes[11]),
                                ToDouble(m_GroupCodes[21]),
                                ToDouble(m_GroupCodes[31]),
                                ToDouble(m_GroupCodes[40], 2.5),
                                ToDouble(m_GroupCodes[41], 1.0),
                                ToInt32(m_GroupCodes[71], 0),
                                ToInt32(m_GroupCodes[72], 0),
                                ToInt32(m_GroupCodes[74], 0),
                                this.m_GroupCodes[1],
                                this.m_GroupCodes[7],
                                ToDouble(m_GroupCodes[50]) * 2 * Math.PI / 360.0
                                );
                externalModel.AddText(data);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void EndEntity(DxfModel externalModel)
        {
            // Closes the entity currently open in the model; ProcessDXFGroup calls this for a
            // POLYLINE once its run of VERTEX entities ends.
            try
            {
                externalModel.EndEntity();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Vertices, insert...with followed...
        /// </summary>
        /// <param name="externalModel"></param>
        private void EndSequence(DxfModel externalModel)
        {
            try
            {
                // Reached at the marker after SEQEND, one marker later than EndEntity for the same
                // polyline.
                externalModel.EndSequence();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


        /// <summary>
        /// Converts a version string to an unsigned integer to be able to compare versions.
        /// eg: The string "2.0.0.0" is converted to: 33554944 (2 * 2^24)
        /// </summary>
        /// <param name="str">The string format like 2.0.0.0</param>
        /// <returns></returns>
        private uint GetLibVersion(string str)
        {
            string[] lstResult = str.Split(new char[] { '.' });
            if (lstResult.Length == 4)
            {
                uint version;
                version = (uint.Parse(lstResult[0]) << 24) +
                          (uint.Parse(lstResult[1]) << 16) +
                          (uint.Parse(lstResult[2]) << 8) +
                          (uint.Parse(lstResult[3]));
                return version;
            }
            throw new Exception("Invalid dxlib version format");
        }

        private static double ToDouble(string value, double def = 0)
        {
            // Null or empty input returns the default without parsing. TryParse writes 0 into rs
            // when it fails, so the default is restored. Parsing uses the current culture's number
            // format.
            double rs = def;
            if (!string.IsNullOrEmpty(value) && !double.TryParse(value, out rs))
            {
                rs = def;
            }

            return rs;
        }

        /// <summary>
        /// An item count read from the data cannot exceed the number of bytes in the data.
        /// </summary>
        private int LimitCount(int count)
        {
            // For example, a count of 1,000,000 read from a 500-byte stream becomes 500. When the
            // length is unknown (-1), the count passes through unchanged.
            if (this.m_StreamLength >= 0 && count > this.m_StreamLength)
            {
                return (int)this.m_StreamLength;
            }

            return count;
        }

        private static int ToInt32(string value, int def = 0)
        {
            int rs = def;
            if (!string.IsNullOrEmpty(value) && !int.TryParse(value, out rs))
            {
                rs = def;
            }

            return rs;
        }

        private static string ToString(string value, string def = "")
        {
            // Only null or empty is replaced. Values are already trimmed by GetChoppedLine, so a
            // blank line arrives as empty and takes the default.
            string rs = def;
            if (!string.IsNullOrEmpty(value))
            {
                rs = value;
            }

            return rs;
        }
        #endregion
        #endregion
    }
}
