/*
 * Displays one self-test item as a row with a caption, a status bullet image and a status message.
 * Assigning ItemInfo fills in the caption and stores this control in the item's SecControl, so
 * code holding the item can reach its row. UpdateDisplay then maps the item's Status to a bullet
 * image loaded through GetBitmap and copies the item's Message into the status text.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TALRARIO.Controller.SelfTest;
using System.Windows.Controls;
using SyviRix;
using CommonUtils;
using static TALRARIO.Controller.SelfTest.SelfTestController;
using TALRARIO.Controller;

namespace TALRARIO.View.Controls.Maintenance.Common.SelfTest
{
    /// <summary>
    /// Interaction logic for ControlSelfTestSecItem.xaml
    /// </summary>
    public partial class ControlSelfTestSecItem : UserControl
    {
        /// <summary>
        /// These image paths are built once, when the type is first used, from the configured
        /// bitmaps folder, so a later change to that folder is not picked up.
        /// </summary>
        public static string strPass = GenConfigFile.GetBitmapsPath() + @"\Passed.png";
        public static string strWarning = GenConfigFile.GetBitmapsPath() + @"\Warning.png";
        public static string strFailed = GenConfigFile.GetBitmapsPath() + @"\Failed.png";
        public static string strDotBullet = GenConfigFile.GetBitmapsPath() + @"\DotBullet.png";
        public static string strDotBulletSmall = GenConfigFile.GetBitmapsPath() + @"\DotBulletSmall.png";
        public static string strArrowBullet = GenConfigFile.GetBitmapsPath() + @"\ArrowBullet.png";

        public static Brush RedBrush = new SolidColorBrush(Colors.Red);
        public static Brush OrangeBrush = new SolidColorBrush(Colors.Orange);

        /// <summary>
        /// Backing field for ItemInfo. UpdateItem and UpdateDisplay dereference it, so calling
        /// either before the item is set throws a NullReferenceException.
        /// </summary>
        private SelfTestSecItemInfo m_itemInfo;
        internal SelfTestSecItemInfo ItemInfo
        {
            get
            {
                return m_itemInfo;
            }
            set
            {
                // The field is stored before UpdateItem runs because UpdateItem reads the caption
                // from it and writes the back-reference into it.
                m_itemInfo = value;
                UpdateItem();
            }
        }

        public ControlSelfTestSecItem()
        {
            InitializeComponent();
        }

        public void UpdateItem()
        {
            ctlItemName.Text = m_itemInfo.ItemCaption;
            // Back-reference from the item info to this row, so anything holding the item can
            // reach its control.
            ItemInfo.SecControl = this;
        }

        private void ctlBullet_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The message is the same fixed localized text whichever item is clicked.
            GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("MSG_WIP_MSG_FROM_ITEM"));
        }

        public void UpdateDisplay()
        {
            // Statuses other than these four leave the previous bullet image in place, but the
            // message below is updated in every case.
            switch (m_itemInfo.Status)
            {
                case SanityCheckStatus.Processing:
                    imgBullet.Source = GetBitmap(strArrowBullet);
                    break;
                case SanityCheckStatus.Complete:
                    imgBullet.Source = GetBitmap(strPass);
                    break;
                case SanityCheckStatus.Initialized:
                    imgBullet.Source = GetBitmap(strDotBulletSmall);
                    break;
                case SanityCheckStatus.Fail:
                    imgBullet.Source = GetBitmap(strFailed);
                    break;
            }
            ctlStatus.Text = m_itemInfo.Message;
        }


        /// <summary>
        /// Builds an image from an absolute file path. Any exception thrown while building it, such
        /// as one from a path string that can't form a Uri, is swallowed and null is returned,
        /// which leaves the bullet without an image.
        /// </summary>
        public static BitmapImage GetBitmap(string strUri)
        {
            try
            {
                BitmapImage imgBitmap = new BitmapImage();
                imgBitmap.BeginInit();
                imgBitmap.UriSource = new Uri(strUri);
                imgBitmap.EndInit();
                return imgBitmap;
            }
            catch (Exception )
            {
                return null;
            }
        }
    }
}
