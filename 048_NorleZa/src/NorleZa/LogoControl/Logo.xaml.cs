/*
 * Shows a logo made of an image, a bold Arial caption and a smaller tag line, plus two shapes, ln1
 * and ln2, whose fills follow the colour properties. Every property setter stores its value and
 * then at once rebuilds the part it affects. Those parts come from the XAML, so the constructor
 * runs InitializeComponent before any setter can touch them. The caption and the tag line are each
 * rebuilt as a single Run, using the current font size and FontColor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using NorleZa.GridControl;     
using System.Windows.Resources;

namespace NorleZa.LogoControl {
    /// <summary>
    /// Interaction logic for Logo.xaml
    /// </summary>
    public partial class Logo : UserControl {

        string m_imagePath;
        string m_strCaption;
        string m_strTag;
        /// <summary>
        /// Starts as default(Color), which is fully transparent, so captions set before FontColor
        /// do not show until FontColor is assigned; that setter redraws both captions.
        /// </summary>
        Color m_color;
        Color m_colorTagLine;

        double m_dCaptionFontSize = 15;
        double m_dTagFontSize = 10;

        #region Prperities
        public Logo() {
            InitializeComponent();
        }

        public string ImagePath {
            get {
                return m_imagePath;
            }
            set {
                m_imagePath = value;
                LoadImage();
            }
        }

        public string Caption {
            get {
                return m_strCaption;
            }
            set {
                m_strCaption = value;
                ShowCaption();
            }
        }

        public string TagLine {
            get {
                return m_strTag;
            }
            set {
                m_strTag = value;
                ShowTagCaption();
            }
        }

        public double CaptionFontSize {
            get {
                return m_dCaptionFontSize;
            }
            set {
                m_dCaptionFontSize = value;
                ShowCaption();
            }
        }

        public double TagFontSize {
            get {
                return m_dTagFontSize;
            }
            set {
                m_dTagFontSize = value;
                ShowTagCaption();
            }
        }

        public Color FontColor {
            get {
                return m_color;
            }
            set {
                m_color = value;
                ln2.Fill = new SolidColorBrush(value);

                // Both texts are rebuilt because the tag line is also drawn in FontColor, not in
                // TagLineColor.
                ShowCaption();
                ShowTagCaption();
            }
        }

        public Color TagLineColor {
            get {
                return m_colorTagLine;
            }
            set {
                m_colorTagLine = value;
                // This recolours only ln1, and the tag text keeps FontColor, so no text is redrawn
                // here.
                ln1.Fill = new SolidColorBrush(value);
            }
        }
        #endregion
        #region Private methods
        /// <summary>
        /// The path goes through GenUtil.ToImageSource; if that throws, the exception is caught,
        /// imgLogo keeps its previous Source, and the method returns true in every case.
        /// </summary>
        bool LoadImage() {
            try {
                imgLogo.Source = GenUtil.ToImageSource(m_imagePath);
            } catch {
            }
            return true;
        }

        void ShowCaption() {
            string strCap = Caption;

            // Clearing first keeps exactly one Run, so repeated setter calls replace the text
            // instead of appending to it.
            tblCaption.Inlines.Clear();
            tblCaption.Inlines.Add(new Run(strCap) {
                FontSize = CaptionFontSize,
                FontFamily = new FontFamily("Arial"),
                FontWeight = FontWeights.Bold,
                FontStyle = FontStyles.Normal,
                Foreground = new SolidColorBrush(FontColor)});
        }

        void ShowTagCaption() {
            tblTag.Inlines.Clear();
            tblTag.Inlines.Add(new Run(m_strTag) {
                FontSize = TagFontSize,
                FontFamily = new FontFamily("Arial"),
                FontWeight = FontWeights.Bold,
                FontStyle = FontStyles.Normal,
                Foreground = new SolidColorBrush(FontColor)});
        }
        #endregion


    }
}
