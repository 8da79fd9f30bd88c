/*
 * Describes run-line overlays drawn around a centre chart object. RunLineElement subclasses are
 * lines and circles whose coordinates are in metres relative to that centre. RunLineTemplate
 * regenerates its element list from the centre's position, an outer drag point, a line spacing and
 * a line count, laying out one of the Circle, TramLines, LawnMower or Cardinal patterns. Because
 * elements are relative, moving only the centre shifts the overlay. Moving the drag point needs
 * UpdateTemplateParameters to rebuild it. GetExtent adds the centre position to each element's
 * box. SaveXML and LoadXML persist the parameters and the generated elements.
 */
using System.Collections.Generic;
using System.Xml;
using Ixmebex.Helpers;

namespace Ixmebex.UI
{
    /// <summary>
    /// Shared drawing flags for overlay pieces. New elements start active, solid and not hit.
    /// </summary>
    abstract class RunLineElement
    {
        public bool IsActive { get; set; }

        public bool IsDotted { get; set; }

        public bool IsHit { get; set; }

        public RunLineElement()
        {
            IsActive = true;
            IsDotted = false;
        }
        /// <summary>
        /// Returns the axis-aligned box in metres relative to the template centre.
        /// </summary>
        public abstract void GetExtent(out Point2D rleMin, out Point2D rleMax);
    }

    class Runline_LineElement : RunLineElement
    {
        public Point2D FromMetres { get; set; }

        public Point2D ToMetres { get; set; }

        public Runline_LineElement()
        {
        }

        public Runline_LineElement(Point2D from, Point2D to)
        {
            FromMetres = from;
            ToMetres = to;
        }

        /// <summary>
        /// For example, a line from (3, −1) to (1, 2) gives a min of (1, −1) and a max of (3, 2).
        /// </summary>
        public override void GetExtent(out Point2D rleMin, out Point2D rleMax)
        {
            double minX = FromMetres.X < ToMetres.X ? FromMetres.X : ToMetres.X;
            double minY = FromMetres.Y < ToMetres.Y ? FromMetres.Y : ToMetres.Y;
            double maxX = FromMetres.X > ToMetres.X ? FromMetres.X : ToMetres.X;
            double maxY = FromMetres.Y > ToMetres.Y ? FromMetres.Y : ToMetres.Y;

            rleMin = new Point2D(minX, minY);
            rleMax = new Point2D(maxX, maxY);
        }
    }

    class Runline_CircleElement : RunLineElement
    {
        public Point2D OffsetMetres { get; set; }

        public double RadiusMetres { get; set; }

        public bool UseFill { get; set; }

        public Runline_CircleElement()
        {
        }

        public Runline_CircleElement(Point2D ptCentre, double radius)
        {
            OffsetMetres = ptCentre;
            RadiusMetres = radius;
            UseFill = false;
        }

        /// <summary>
        /// For example, an offset of (2, 0) with radius 5 gives a box from (−3, −5) to (7, 5).
        /// </summary>
        public override void GetExtent(out Point2D rleMin, out Point2D rleMax)
        {
            double minX = OffsetMetres.X - RadiusMetres;
            double minY = OffsetMetres.Y - RadiusMetres;

            double maxX = OffsetMetres.X + RadiusMetres;
            double maxY = OffsetMetres.Y + RadiusMetres;

            rleMin = new Point2D(minX, minY);
            rleMax = new Point2D(maxX, maxY);
        }
    }

    class RunLineTemplate
    {
        /// <summary>
        /// A value of −1 means no centre object has been assigned.
        /// </summary>
        public long CentreUID { get; set; }

        public long OuterDragPointUID { get; set; }

        public Point2D OuterDragPointMetres { get; set; }

        public bool IsHit { get; set; }

        public RunLineType Type { get; set; }

        public List<RunLineElement> Elements
        {
            get { return m_Elements; }
        }

        readonly List<RunLineElement> m_Elements = new List<RunLineElement>();

        /// <summary>
        /// Stays 0 when built with the parameterless constructor; LoadXML defaults it to 20.
        /// </summary>
        double LineSpacingMetres;

        /// <summary>
        /// Number of parallel lines requested for the LawnMower pattern.
        /// </summary>
        int MowLineCount = 1;

        public RunLineTemplate()
        {
            CentreUID = -1;
            OuterDragPointUID = -1;
            OuterDragPointMetres = new Point2D(1, 1);
            IsHit = false;
            Type = RunLineType.None;
        }

        public RunLineTemplate(long centreUID, long outerDragUID, Point2D outerDragMetres, RunLineType type, double lineSpacingMetres, int mowlineCount)
        {
            CentreUID = centreUID;
            OuterDragPointUID = outerDragUID;
            OuterDragPointMetres = outerDragMetres;
            Type = type;
            IsHit = false;
            LineSpacingMetres = lineSpacingMetres;
            MowLineCount = mowlineCount;
        }

        /// <summary>
        /// The box starts inverted, so a missing centre or an empty element list returns min
        /// greater than max.
        /// </summary>
        public void GetExtent(D2DChartCore chartCore, out Point2D ptMin, out Point2D ptMax)
        {
            ptMin = new Point2D(double.MaxValue, double.MaxValue);
            ptMax = new Point2D(double.MinValue, double.MinValue);

            try
            {
                ChartObject ptCentre = chartCore.GetChartObject(CentreUID);
                if (null != ptCentre)
                {
                    //Assume our array of runline elements is in rleMin and rleMax relative units.
                    //So get this element's origin and add to rleMin and rleMax to get those values in real coordinates....
                    Point2D vElementCentreMetres = ptCentre.PrimaryPositionMetres;
                    foreach (RunLineElement rle in m_Elements)
                    {
                        Point2D rleMin, rleMax;
                        rle.GetExtent(out rleMin, out rleMax);

                        // Adding the centre converts the relative box to chart metres. For
                        // example, an element box of (−5, −5) to (5, 5) with its centre at (100,
                        // 200) becomes (95, 195) to (105, 205).
                        rleMin = vElementCentreMetres + rleMin;
                        rleMax = vElementCentreMetres + rleMax;

                        if (rleMin.X < ptMin.X)
                            ptMin.X = rleMin.X;
                        if (rleMin.Y < ptMin.Y)
                            ptMin.Y = rleMin.Y;
                        if (rleMax.X > ptMax.X)
                            ptMax.X = rleMax.X;
                        if (rleMax.Y > ptMax.Y)
                            ptMax.Y = rleMax.Y;
                    }
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Rebuilds every element from scratch. The vector from the centre to the drag point gives
        /// the pattern size through its length d and the pattern orientation through its direction.
        /// </summary>
        public void UpdateTemplateParameters(Ixmebex.UI.D2DChartCore chartCore)
        {
            try
            {
                // Clearing happens first, so any exception below leaves the list empty or partly
                // built.
                m_Elements.Clear();

                // If no object has CentreUID, this dereference throws; the exception is logged and
                // the list stays empty.
                Point2D ptCentre = chartCore.GetChartObject(CentreUID).PrimaryPositionMetres;

                Point2D v2DMetres = OuterDragPointMetres - ptCentre;
                double dMagnitudeMetres = v2DMetres.Length;

                switch (Type)
                {
                    case RunLineType.Circle:
                    {
                        // The two radii are d and d − spacing/2, with floors of 4 and 1. For
                        // example, d = 10 with spacing 20 gives radii of 10 and 1.
                        double inner = dMagnitudeMetres;
                        double outer = dMagnitudeMetres - LineSpacingMetres / 2;

                        if (inner < 4)
                            inner = 4;
                        if (outer < 1)
                            outer = 1;

                        Runline_CircleElement circle = new Runline_CircleElement(new Point2D(0, 0), inner);
                        Runline_CircleElement circle2 = new Runline_CircleElement(new Point2D(0, 0), outer);

                        m_Elements.Add(circle);
                        m_Elements.Add(circle2);
                        break;
                    }
                    case RunLineType.TramLines:
                    {
                        Point2D nv = v2DMetres / dMagnitudeMetres;
                        Point2D nv_orth = new Point2D(-nv.Y, nv.X);

                        // Makes a cross of two tram-line pairs. One pair runs along nv from −d to
                        // +d, offset ±spacing/2 sideways. The other runs along nv_orth, offset
                        // ±spacing/2 along nv. For example, with d = 50, spacing 20 and nv = (1,
                        // 0), the first pair lies at y = ±10 and the second at x = ±10.
                        double windowMetres = 0.5 * LineSpacingMetres;

                        Point2D ptN = new Point2D(0, 0) + nv * dMagnitudeMetres;
                        Point2D ptS = new Point2D(0, 0) - nv * dMagnitudeMetres;

                        Point2D ptN1 = ptN + nv_orth * windowMetres;
                        Point2D ptN2 = ptN - nv_orth * windowMetres;
                        Point2D ptS1 = ptS + nv_orth * windowMetres;
                        Point2D ptS2 = ptS - nv_orth * windowMetres;

                        Runline_LineElement line1 = new Runline_LineElement(ptS1, ptN1);
                        Runline_LineElement line2 = new Runline_LineElement(ptS2, ptN2);

                        m_Elements.Add(line1);
                        m_Elements.Add(line2);

                        //Other two lines........
                        Point2D ptE = new Point2D(0, 0) + nv_orth * dMagnitudeMetres;
                        Point2D ptW = new Point2D(0, 0) - nv_orth * dMagnitudeMetres;

                        Point2D ptE1 = ptE + nv * windowMetres;
                        Point2D ptE2 = ptE - nv * windowMetres;
                        Point2D ptW1 = ptW + nv * windowMetres;
                        Point2D ptW2 = ptW - nv * windowMetres;

                        Runline_LineElement line3 = new Runline_LineElement(ptW1, ptE1);
                        Runline_LineElement line4 = new Runline_LineElement(ptW2, ptE2);
                        m_Elements.Add(line3);
                        m_Elements.Add(line4);

                        break;
                    }
                    case RunLineType.LawnMower:
                    {
                        Point2D nv = v2DMetres / dMagnitudeMetres;
                        Point2D nv_orth = new Point2D(-nv.Y, nv.X);

                        // Parallel lines of length 2d run along nv and are spaced by
                        // LineSpacingMetres across nv_orth.
                        double windowMetres = LineSpacingMetres;
                        double partialWindowSpacings = 0.5 * windowMetres;

                        int windowsInHalfMax = MowLineCount / 2;

                        // The flag is true when MowLineCount is odd, because bit 0 is set.
                        bool IsEvenNumberedLine = (MowLineCount & 0x0001) != 0;

                        Point2D ptNN = new Point2D(0, 0) + nv * dMagnitudeMetres;
                        Point2D ptSS = new Point2D(0, 0) - nv * dMagnitudeMetres;

                        if (IsEvenNumberedLine)
                        {
                            // With an odd count, the offsets are 0, ±s, up to ±(count/2)·s, and i
                            // = 0 places both lines on the centre line. For example, a count of 5
                            // covers the offsets 0, ±s and ±2s.
                            for (int i = 0; i <= windowsInHalfMax; i++)
                            {
                                Point2D ptN1 = ptNN + nv_orth * (i * windowMetres);
                                Point2D ptN2 = ptNN - nv_orth * (i * windowMetres);
                                Point2D ptS1 = ptSS + nv_orth * (i * windowMetres);
                                Point2D ptS2 = ptSS - nv_orth * (i * windowMetres);

                                Runline_LineElement line1 = new Runline_LineElement(ptS1, ptN1);
                                Runline_LineElement line2 = new Runline_LineElement(ptS2, ptN2);

                                m_Elements.Add(line1);
                                m_Elements.Add(line2);
                            }

                            Runline_LineElement line3 = new Runline_LineElement(ptNN, ptSS);
                            m_Elements.Add(line3);
                        }
                        else
                        {
                            // With an even count, the offsets are ±(s/2 + i·s). For example, a
                            // count of 4 gives ±s/2 and ±3s/2, and a count of 0 adds no lines.
                            for (int i = 0; i < windowsInHalfMax; i++)
                            {
                                Point2D ptN1 = ptNN + nv_orth * (partialWindowSpacings + i * windowMetres);
                                Point2D ptN2 = ptNN - nv_orth * (partialWindowSpacings + i * windowMetres);
                                Point2D ptS1 = ptSS + nv_orth * (partialWindowSpacings + i * windowMetres);
                                Point2D ptS2 = ptSS - nv_orth * (partialWindowSpacings + i * windowMetres);

                                Runline_LineElement line1 = new Runline_LineElement(ptS1, ptN1);
                                Runline_LineElement line2 = new Runline_LineElement(ptS2, ptN2);

                                m_Elements.Add(line1);
                                m_Elements.Add(line2);
                            }
                        }

                        break;
                    }
                    case RunLineType.Cardinal:
                    {
                        {
                            // Draws dotted diameters along nv and nv_orth, each of length 2d, and
                            // a dotted circle of radius d. Solid circles of radius spacing/2 mark
                            // the four diameter ends.
                            Point2D nv = v2DMetres / dMagnitudeMetres;
                            Point2D nv_orth = new Point2D(-nv.Y, nv.X);

                            Point2D ptN = new Point2D(0, 0) + nv * dMagnitudeMetres;
                            Point2D ptS = new Point2D(0, 0) - nv * dMagnitudeMetres;

                            Runline_LineElement line = new Runline_LineElement(ptN, ptS);
                            line.IsDotted = true;

                            m_Elements.Add(line);

                            Point2D ptE = new Point2D(0, 0) + nv_orth * dMagnitudeMetres;
                            Point2D ptW = new Point2D(0, 0) - nv_orth * dMagnitudeMetres;

                            Runline_LineElement line2 = new Runline_LineElement(ptE, ptW);
                            line2.IsDotted = true;

                            m_Elements.Add(line2);

                            //Start adding in the circle segments....
                            Runline_CircleElement circle = new Runline_CircleElement(new Point2D(0, 0), dMagnitudeMetres);
                            circle.IsDotted = true;
                            circle.UseFill = false;

                            m_Elements.Add(circle);

                            //Windows markers.
                            Runline_CircleElement circlew = new Runline_CircleElement(ptN, LineSpacingMetres / 2); //Window spacing
                            circlew.IsDotted = false;
                            circlew.UseFill = false;

                            m_Elements.Add(circlew);


                            Runline_CircleElement circlex = new Runline_CircleElement(ptS, LineSpacingMetres / 2); //Window spacing
                            circlex.IsDotted = false;
                            circlex.UseFill = false;

                            m_Elements.Add(circlex);

                            Runline_CircleElement circley = new Runline_CircleElement(ptE, LineSpacingMetres / 2); //Window spacing
                            circley.IsDotted = false;
                            circley.UseFill = false;

                            m_Elements.Add(circley);


                            Runline_CircleElement circlez = new Runline_CircleElement(ptW, LineSpacingMetres / 2); //Window spacing
                            circlez.IsDotted = false;
                            circlez.UseFill = false;

                            m_Elements.Add(circlez);
                        }

                        break;
                    }
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Saves Type, CentreUID, spacing and count as attributes, with each element as a Circle or
        /// Line child. The drag point, its UID and hit state are not saved. Elements of any other
        /// subclass are skipped.
        /// </summary>
        public void SaveXML(ref XmlDocument doc, ref XmlElement e, string sName)
        {
            XmlElement child = doc.CreateElement(sName);
            try
            {
                //Primary attributes
                //---------------------------------------------------
                XMLHelper.SaveEnumAttribute<RunLineType>(ref doc, ref child, "Type", Type);
                XMLHelper.SaveAttribute(ref doc, ref child, "CentreUID", CentreUID);
                XMLHelper.SaveAttribute(ref doc, ref child, "LineSpacingMetres", LineSpacingMetres);
                XMLHelper.SaveAttribute(ref doc, ref child, "MowLineCount", MowLineCount);

                foreach (RunLineElement rle in m_Elements)
                {
                    Runline_CircleElement circle = rle as Runline_CircleElement;
                    Runline_LineElement line = rle as Runline_LineElement;

                    if (circle != null)
                    {
                        XmlElement xmlCircle = doc.CreateElement("Circle");

                        child.AppendChild(xmlCircle);

                        XMLHelper.SaveAttribute(ref doc, ref xmlCircle, "IsActive", circle.IsActive);
                        XMLHelper.SaveAttribute(ref doc, ref xmlCircle, "IsDotted", circle.IsDotted);
                        XMLHelper.SavePoint2D(ref doc, ref xmlCircle, "OffsetMetres", circle.OffsetMetres);
                        XMLHelper.SaveAttribute(ref doc, ref xmlCircle, "RadiusMetres", circle.RadiusMetres);
                        XMLHelper.SaveAttribute(ref doc, ref xmlCircle, "UseFill", circle.UseFill);
                    }
                    if (line != null)
                    {
                        XmlElement xmlLine = doc.CreateElement("Line");

                        child.AppendChild(xmlLine);

                        XMLHelper.SaveAttribute(ref doc, ref xmlLine, "IsActive", line.IsActive);
                        XMLHelper.SaveAttribute(ref doc, ref xmlLine, "IsDotted", line.IsDotted);
                        XMLHelper.SavePoint2D(ref doc, ref xmlLine, "FromMetres", line.FromMetres);
                        XMLHelper.SavePoint2D(ref doc, ref xmlLine, "ToMetres", line.ToMetres);
                    }
                }

                e.AppendChild(child);
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Missing attributes default to None, −1, 20 and 12. Elements are restored from the XML,
        /// not regenerated, so they match the saved layout until UpdateTemplateParameters runs.
        /// Child elements with other names are ignored.
        /// </summary>
        public void LoadXML(XmlElement child, bool logEventIfNotPresent)
        {
            try
            {
                if (null != child)
                {
                    Type = XMLHelper.LoadEnumAttribute<RunLineType>(child, "Type", RunLineType.None, logEventIfNotPresent);
                    CentreUID = XMLHelper.LoadAttribute(child, "CentreUID", -1L, logEventIfNotPresent);
                    LineSpacingMetres = XMLHelper.LoadAttribute(child, "LineSpacingMetres", 20.0, logEventIfNotPresent);
                    MowLineCount = XMLHelper.LoadAttribute(child, "MowLineCount", 12, logEventIfNotPresent);

                    m_Elements.Clear();
                    foreach (XmlElement element in child.ChildNodes)
                    {
                        if (element.Name == "Circle")
                        {
                            Runline_CircleElement circle = new Runline_CircleElement();

                            circle.IsActive = XMLHelper.LoadAttribute(element, "IsActive", false, logEventIfNotPresent);
                            circle.IsDotted = XMLHelper.LoadAttribute(element, "IsDotted", false, logEventIfNotPresent);
                            circle.OffsetMetres = XMLHelper.LoadPoint2D(element, "OffsetMetres", new Point2D(0, 0), logEventIfNotPresent);
                            circle.RadiusMetres = XMLHelper.LoadAttribute(element, "RadiusMetres", 1.0, logEventIfNotPresent);
                            circle.UseFill = XMLHelper.LoadAttribute(element, "UseFill", false, logEventIfNotPresent);

                            m_Elements.Add(circle);
                        }
                        else if (element.Name == "Line")
                        {
                            Runline_LineElement line = new Runline_LineElement();

                            // A missing IsActive loads as false here, unlike the constructor
                            // default of true.
                            line.IsActive = XMLHelper.LoadAttribute(element, "IsActive", false, logEventIfNotPresent);
                            line.IsDotted = XMLHelper.LoadAttribute(element, "IsDotted", false, logEventIfNotPresent);
                            line.FromMetres = XMLHelper.LoadPoint2D(element, "FromMetres", new Point2D(0, 0), logEventIfNotPresent);
                            line.ToMetres = XMLHelper.LoadPoint2D(element, "ToMetres", new Point2D(1, 1), logEventIfNotPresent);

                            m_Elements.Add(line);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
    }
}
