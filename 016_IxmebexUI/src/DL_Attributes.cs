/*
 * Holds one entity's drawing attributes (layer, colour, width and line type) with a default line
 * type of "BYLAYER", and offers a Clone that returns a separate instance.
 */
namespace Ixmebex.UI
{
    public class DL_Attributes
    {
        private string m_Layer;
        private uint m_Color;
        private int m_Width;
        private string m_LineType;

        public DL_Attributes()
        {

            Layer = "";
            Color = 0;
            Width = 0;
            LineType = "BYLAYER";
        }

        /// <summary>
        /// Stores the given values as they are; a null or empty lineType is still read back as
        /// "BYLAYER" through the getter.
        /// </summary>
        public DL_Attributes(string layer, uint color, int width, string lineType)
        {

            Layer = layer;
            Color = color;
            Width = width;
            LineType = lineType;
        }

        public string Layer
        {
            set { m_Layer = value; }
            get { return m_Layer; }

        }

        public uint Color
        {
            set { m_Color = value; }
            get { return m_Color; }

        }

        public int Width
        {
            set { m_Width = value; }
            get { return m_Width; }
        }

        public string LineType
        {
            set { m_LineType = value; }
            get
            {
                // The fallback is applied on each read, not on write, so the stored field itself
                // may stay null or empty.
                if (string.IsNullOrEmpty(m_LineType))
                {
                    return "BYLAYER";
                }
                else
                {
                    return m_LineType;
                }

            }
        }

        //! Clone (To Provide Clone Semantic not Provided By C# by default).
        public DL_Attributes Clone()
        {
            // Passes the raw fields, so an empty line type stays empty in the copy and still reads
            // as "BYLAYER".
            DL_Attributes other = new DL_Attributes(m_Layer,
                                                                m_Color,
                                                                m_Width,
                                                                m_LineType);
            return other;

        }
    }
}
