/*
 * Defines the serializable records that the DXF reader fills from group codes and hands to the
 * model, one class per table entry or entity plus small helper records. The entity classes derive
 * from DL_Entity, so each starts with no owning block and its own new DL_Attributes. Vertices,
 * knots and line types are plain records without that base. Values are set in the constructors and
 * exposed as public settable properties or fields.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.UI
{
    #region CLASS XDL ENTITY DATA =============================================================

    /// <summary>
    /// Base of the entity records. Block is null until something assigns the owning block, and each
    /// instance creates its own DL_Attributes rather than sharing one.
    /// </summary>
    [Serializable]
    public class DL_Entity
    {
        public DL_Entity()
        {
            this.Block = null;
            this.Attributes = new DL_Attributes();
        }
        public DL_BlockData Block { get; set; }
        public DL_Attributes Attributes { get; set; }
    }
    #endregion

    #region TABLE SECTION

    [Serializable]
    public class DL_LayerData : DL_Entity
    {
        public string Name { get; set; }
        public int Flags { get; set; }

        /// <summary>
        /// Name and flags as read from codes 2 and 70 of a LAYER entry.
        /// </summary>
        public DL_LayerData(string lName, int lFlags)
            : base()
        {
            this.Name = lName;
            this.Flags = lFlags;
        }
    }
    #endregion

    #region BLOCK SECTION =============================================================
    [Serializable]
    public class DL_BlockData : DL_Entity
    {
        #region FIELD DATA
        public DL_EntityContainer EntityContainer { get; set; }
        public string Name { get; set; }
        public int Flags { get; set; }
        public double Bpx { get; set; }
        public double Bpy { get; set; }
        public double Bpz { get; set; }
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Stores the base point in Bpx/Bpy/Bpz. Each block starts with its own empty
        /// EntityContainer.
        /// </summary>
        public DL_BlockData(string bName, int bFlags, double bbpx, double bbpy, double bbpz)
            : base()
        {
            Name = bName;
            Flags = bFlags;
            Bpx = bbpx;
            Bpy = bbpy;
            Bpz = bbpz;

            this.EntityContainer = new DL_EntityContainer();
        }
        #endregion
    }
    #endregion
    #region CLASS LINE TYPE DATA ==============================
    /// <summary>
    /// Unlike the entity records, this class does not derive from DL_Entity, so it has no Block or
    /// Attributes.
    /// </summary>
    [Serializable]
    public class DL_LineTypeData
    {
        public DL_LineTypeData(string lName, int lFlags)
        {
            Name = lName;
            Flags = lFlags;
        }

        // These are accessed directly.
        public string Name { get; set; }
        public int Flags { get; set; }
    }
    #endregion

    #region CLASS POINT DATA ==========================
    [Serializable]
    public class DL_PointData : DL_Entity
    {
        public double X;
        public double Y;
        public double Z;

        /// <summary>
        /// All coordinates default to 0, so new DL_PointData() is the origin.
        /// </summary>
        public DL_PointData(double px = 0, double py = 0, double pz = 0)
        {
            this.X = px;
            this.Y = py;
            this.Z = pz;
        }
    }
    #endregion
    #region CLASS LINE DATA  =======================

    [Serializable]
    public class DL_LineData : DL_Entity
    {
        public DL_LineData(double lx1, double ly1, double lz1, double lx2, double ly2, double lz2)
        {
            X1 = (lx1);
            Y1 = (ly1);
            Z1 = (lz1);
            X2 = (lx2);
            Y2 = (ly2);
            Z2 = (lz2);
        }

        // These are accessed directly.
        public double X1 { get; set; }
        public double Y1 { get; set; }
        public double Z1 { get; set; }
        public double X2 { get; set; }
        public double Y2 { get; set; }
        public double Z2 { get; set; }
    }
    #endregion

    #region CLASS ARC DATA  =================================
    [Serializable]
    public class DL_ArcData : DL_Entity
    {
        /// <summary>
        /// Angles are stored exactly as given; the reader passes codes 50 and 51 without
        /// conversion.
        /// </summary>
        public DL_ArcData(double acx, double acy, double acz, double aRadius, double aAngle1, double aAngle2)
        {
            CentreX = (acx);
            CentreY = (acy);
            CentreZ = (acz);
            Radius = (aRadius);
            StartAngleDegrees = (aAngle1);
            EndAngleDegrees = (aAngle2);
        }

        // Center point acx,acy,acz, radius, start angle in degrees, end angle in degrees.
        public double CentreX { get; set; }
        public double CentreY { get; set; }
        public double CentreZ { get; set; }
        public double Radius { get; set; }
        public double StartAngleDegrees { get; set; }
        public double EndAngleDegrees { get; set; }
    }
    #endregion

    #region CLASS CIRCLE DATA  ==================================
    [Serializable]
    public class DL_CircleData : DL_Entity
    {
        // Circle data. Center point acx,acy,acz, Radius.
        public DL_CircleData(double acx, double acy, double acz, double aRadius)
        {
            CentreX = (acx);
            CentreY = (acy);
            CentreZ = (acz);
            Radius = (aRadius);
        }

        // These variables are accessed directly.
        public double CentreX { get; set; }
        public double CentreY { get; set; }
        public double CentreZ { get; set; }
        public double Radius { get; set; }
    }
    #endregion
    #region CLASS POLYLINE DATA  ======================
    [Serializable]
    public class DL_PolylineData : DL_Entity
    {
        /// <summary>
        /// Number receives the reader's LWPOLYLINE vertex count, and MVertices and NVertices
        /// receive codes 71 and 72. Vertices starts as an empty list.
        /// </summary>
        public DL_PolylineData(uint pNumber, uint pMVerteces, uint pNVerteces, int pFlags)
        {
            Number = pNumber;
            MVertices = pMVerteces;
            NVertices = pNVerteces;
            Flags = pFlags;

            Vertices = new List<DL_VertexData>();
        }

        // These vars are read directly.
        public uint Number { get; set; }
        public uint MVertices { get; set; }
        public uint NVertices { get; set; }
        public int Flags { get; set; }
        public List<DL_VertexData> Vertices { get; set; }
    }
    #endregion
    #region CLASS ENDSET DATA  =============================
    /// <summary>
    /// Not a DL_Entity; bulge defaults to 0. The reader fills X, Y, Z and Bulge from codes 10, 20,
    /// 30 and 42, or from slots 4i to 4i+3 of its LWPOLYLINE buffer.
    /// </summary>
    [Serializable]
    public class DL_VertexData
    {
        public DL_VertexData(double px = 0, double py = 0, double pz = 0, double pBulge = 0)
        {
            X = px;
            Y = py;
            Z = pz;
            Bulge = pBulge;
        }

        // These vars are read directly.
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double Bulge { get; set; }
    }

    #endregion

    #region CLASS TRACE DATA  ========================
    /// <summary>
    /// Keeps four corners in three parallel arrays, with corner k at X[k], Y[k] and Z[k].
    /// </summary>
    [Serializable]
    public class DL_TraceData : DL_Entity
    {
        public DL_TraceData()
        {
            X = new double[4];
            Y = new double[4];
            Z = new double[4];
            Thickness = 0;

            for (int i = 0; i < 4; ++i)
            {
                X[i] = 0;
                Y[i] = 0;
                Z[i] = 0;
            }
        }

        /// <summary>
        /// Argument corner n goes to index n - 1, so sx1 lands in X[0]; thickness defaults to 0.
        /// </summary>
        public DL_TraceData(double sx1, double sy1, double sz1, double sx2, double sy2, double sz2, double sx3,
            double sy3, double sz3, double sx4, double sy4, double sz4, double sthickness = 0)
        {
            X = new double[4];
            Y = new double[4];
            Z = new double[4];
            Thickness = sthickness;

            X[0] = sx1;
            Y[0] = sy1;
            Z[0] = sz1;
            X[1] = sx2;
            Y[1] = sy2;
            Z[1] = sz2;
            X[2] = sx3;
            Y[2] = sy3;
            Z[2] = sz3;
            X[3] = sx4;
            Y[3] = sy4;
            Z[3] = sz4;
        }

        public double Thickness { get; set; }
        public double[] X { get; set; }
        public double[] Y { get; set; }
        public double[] Z { get; set; }
    }
    #endregion

    #region CLASS SPLINE DATA  =====================
    [Serializable]
    public class DL_SplineData : DL_Entity
    {
        /// <summary>
        /// Holds degree, knot count, control-point count and flags. The reader defaults degree to 3
        /// and flags to 4 when codes 71 and 70 are absent.
        /// </summary>
        public DL_SplineData(int pDegree, int pNKnots, int pNControl, int pFlags)
        {
            Degree = pDegree;
            NKnots = pNKnots;
            NControl = pNControl;
            Flags = pFlags;
        }

        public int Degree { get; set; }
        public int NKnots { get; set; }
        public int NControl { get; set; }
        public int Flags { get; set; }
    }

    [Serializable]
    public class DL_KnotData
    {
        public DL_KnotData()
        {
        }

        /// <summary>
        /// Holds one knot value taken from a code 40 line.
        /// </summary>
        public DL_KnotData(double pk)
        {
            K = pk;
        }
        public double K { get; set; }
    }
    #endregion
}
