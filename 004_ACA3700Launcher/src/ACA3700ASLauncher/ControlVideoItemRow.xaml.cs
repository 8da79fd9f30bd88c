/*
 * A WPF grid row that shows a video's name and a small paused-video thumbnail with its running
 * time. Setting VideoName writes the name into the lbVideoName label. Setting ThumbName builds a
 * bordered two-row grid in code and adds it to column 0 of this row. The top row holds a
 * MediaElement playing the file, and the bottom row holds a duration label. When the media opens,
 * the handler pauses it and fills in that label through the shared tblckDuration field.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace ACA3700ASLauncher
{
    /// <summary>
    /// Interaction logic for ControlVideoItemRow.xaml
    /// </summary>
    public partial class ControlVideoItemRow : Grid
    {
        /// <summary>
        /// Holds the duration label built by the latest UpdateThumbnail call, which is where
        /// elmntThumb_MediaOpened writes its text.
        /// </summary>
        private TextBlock tblckDuration;
        public ControlVideoItemRow()
        {
            InitializeComponent();
        }


        private string m_strVideoName;
        public string VideoName
        {
            get { return m_strVideoName; }
            set 
            {   
                m_strVideoName = value; 
                lbVideoName.Text = m_strVideoName;
            }
        }

        private string m_strThumbName;
        public string ThumbName
        {
            get { return m_strThumbName; }
            set 
            { 
                m_strThumbName = value;
                // Each assignment appends a new thumbnail to Children and leaves any earlier ones
                // in place.
                UpdateThumbnail();
            }
        }

        private void UpdateThumbnail()
        {
            try
            {
               
                Border bImageMedia = new Border();                
                bImageMedia.BorderBrush = new SolidColorBrush(Colors.LightGray);                
                bImageMedia.BorderThickness = new Thickness(1);
                bImageMedia.Height = 55; 
                bImageMedia.Width = 45; 
                bImageMedia.Margin = new Thickness(1);

                Grid gridMedia = new Grid();               
                RowDefinition rwMedia = new RowDefinition();
                RowDefinition rwDuration = new RowDefinition();               
                // The 40 and 13 rows plus the 1-pixel border on each side add up to the border's
                // 55-pixel height.
                rwMedia.Height = new GridLength(40);
                rwDuration.Height = new GridLength(13);               
                gridMedia.RowDefinitions.Add(rwMedia);
                gridMedia.RowDefinitions.Add(rwDuration);


                tblckDuration = new TextBlock();
                tblckDuration.Foreground = new SolidColorBrush(Colors.Black);
                tblckDuration.FontWeight = FontWeights.Normal;
                tblckDuration.FontSize = 11;
                tblckDuration.HorizontalAlignment = HorizontalAlignment.Center;
                tblckDuration.VerticalAlignment = VerticalAlignment.Top;
   
                MediaElement elmntThumb = new MediaElement();
                elmntThumb.MediaOpened += new RoutedEventHandler(elmntThumb_MediaOpened);
                elmntThumb.Height = 40;
                elmntThumb.Width = 50; 
                // With Manual behavior, the Play call below starts the media, which then raises
                // MediaOpened.
                elmntThumb.LoadedBehavior = MediaState.Manual;
                elmntThumb.UnloadedBehavior = MediaState.Manual;
                // A relative or null path throws here, and the empty catch then leaves the row
                // without a thumbnail.
                elmntThumb.Source = new Uri(m_strThumbName);
                elmntThumb.Play();


                gridMedia.Children.Add(elmntThumb);
                gridMedia.Children.Add(tblckDuration);                
                elmntThumb.SetValue(Grid.RowProperty, 0);
                tblckDuration.SetValue(Grid.RowProperty, 1);               
                bImageMedia.Child = gridMedia;
                bImageMedia.SetValue(Grid.ColumnProperty, 0);                
                this.Children.Add(bImageMedia);
            }
            catch
            {

            }
        }

        void elmntThumb_MediaOpened(object sender, RoutedEventArgs e)
        {
            try
            {
                MediaElement emediaElem = sender as MediaElement;
                emediaElem.LoadedBehavior = MediaState.Manual;
                // Pausing straight after opening leaves the first frame showing as a still image.
                emediaElem.Pause();

                // Only the minutes and seconds parts are shown, so a 125-second clip reads
                // "02:05". Media with no known length throws when TimeSpan is read, and the catch
                // leaves the label blank.
                tblckDuration.Text = emediaElem.NaturalDuration.TimeSpan.Minutes.ToString("00") + ":" + emediaElem.NaturalDuration.TimeSpan.Seconds.ToString("00");
            }
            catch
            {

            }
        }
    }
}
