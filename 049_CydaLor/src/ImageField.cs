using System.Drawing;
using System.Drawing.Printing;

namespace CydaLor
{
    public enum ImageOrientation
    {
        Normal,
        AutoFit,
        Landscape,
        Portrait
    }
    /// <summary>
    /// This class is addded to support images in the SectionHeader.
    /// It can be used to set images in the Printerexporter class . 
    /// It can also set the sub note for the image. 
    /// </summary>
    public class ImageField
    {
        private Bitmap m_bitmap;
        private string m_subNote;
        private bool m_processed;
        private ImageOrientation m_orientation;

        /// <summary>
        /// Bitmap for the image field.
        /// </summary>
        public Bitmap Bitmap
        {
            get
            {
                return m_bitmap;
            }
        }
        /// <summary>
        /// Sub note for the image field.
        /// </summary>
        public string SubNote
        {
            get
            {
                return m_subNote;
            }
        }

        /// <summary>
        /// Set by the printer once the image is drawn, so it is not drawn again when a section
        /// spans pages; cleared at the start of each print job.
        /// </summary>
        public bool Processed
        {
            get { return m_processed; }
            set { m_processed = value; }
        }

        public ImageOrientation Orientation
        {
          get { return m_orientation; }
          set { m_orientation = value; }
        }

        /// <summary>
        /// Constructor.
        /// Initializes the instance of the object based on the parameters values
        /// that were passed.
        /// </summary>
        /// <param name="bitmap">Bitmap which will be printed</param>
        /// <param name="subNote">Subnote string that will appear under the bitmap</param>
        public ImageField(Bitmap bitmap, string subNote)
        {
            // The bitmap is stored, not copied; the printer clones it before any rotation.
            m_bitmap = bitmap;
            m_subNote = subNote;
        }

        public ImageField(Bitmap bitmap, string subNote, ImageOrientation orientation)
        {
            m_bitmap = bitmap;
            m_subNote = subNote;

            Orientation = orientation;
        }

    }
}
