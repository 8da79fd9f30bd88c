using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using TALRARIO.View.Controls.Maintenance.Common.SelfTest;


namespace TALRARIO.Controller.SelfTest
{
    /// <summary>
    /// This Class Handles the Sections of the Self Test. Each Section contains a list of SelfTestSecItemInfo items and handles the instantiation of the Sections
    /// orginized by type.
    /// </summary>
    public class SelfTestSectionInfo
    {
        private string m_sectionCaption;
        /// <summary>
        /// Text Getter and Setter used to identify the Name/Text of the Section.
        /// </summary>
        public string SectionCaption
        {
            get { return m_sectionCaption; }
            set { m_sectionCaption = value; }
        }

        private SelfTestController.SanityCheckSection m_sectionName;
        /// <summary>
        /// Section Name i.e. Enumeration of the Sections.
        /// </summary>
        internal SelfTestController.SanityCheckSection SectionName
        {
            get { return m_sectionName; }
            set { m_sectionName = value; }
        }

        private ControlSelfTestSection m_secControl;
        /// <summary>
        /// The Control to be used for UI update or storage purpose.
        /// </summary>
        public ControlSelfTestSection SecControl
        {
            get { return m_secControl; }
            // Assigning the control redraws it straight away, so the section's current status
            // appears as soon as the control is attached.
            set 
            { 
                m_secControl = value;
                UpdateStatus();
            }
        }

        /// <summary>
        /// The Item List for the Current Section that act globally for the Section.
        /// </summary>
        private List<SelfTestSecItemInfo> m_itemList = new List<SelfTestSecItemInfo>();
        internal List<SelfTestSecItemInfo> ItemList
        {
            get { return m_itemList; }
            set { m_itemList = value; }
        }


        private SelfTestController.SanityCheckStatus m_status = SelfTestController.SanityCheckStatus.Pending;
        /// <summary>
        /// The State of the Current Section.
        /// </summary>
        internal SelfTestController.SanityCheckStatus Status
        {
            get { return m_status; }
            // Every status change redraws the image, which touches a WPF control; SecControl has
            // to be set before this is called, and the call has to happen on the thread that owns
            // that control.
            set 
            { 
                m_status = value;
                UpdateStatus();
            }
        }


        /// <summary>
        /// Default Section Constructor which assigns caption,name and the the relevant item list.
        /// </summary>
        /// <param name="caption">Text of the Section</param>
        /// <param name="secName">Enumeration of the Section.</param>
        /// <param name="secItems"></param>
        public SelfTestSectionInfo(string caption, SelfTestController.SanityCheckSection secName, params SelfTestSecItemInfo[] secItems)
        {
            SectionCaption = caption;
            SectionName = secName;
            foreach (SelfTestSecItemInfo item in secItems)
            {
                m_itemList.Add(item);
            }
        }


        /// <summary>
        /// This method handles the UI update for the section on the basis of the Sections which has been covered uptill that point. This enables the continuous
        /// update over UI.
        /// </summary>
        private void UpdateStatus()
        {
            // Only Pending, Processing, Pass and Fail change the image; any other status keeps the
            // image that was there before.
            switch (m_status)
            {
                case SelfTestController.SanityCheckStatus.Pending:      SecControl.imgStatus.Source = GetBitmap(ControlSelfTestSecItem.strDotBullet);   break;
                case SelfTestController.SanityCheckStatus.Processing:   SecControl.imgStatus.Source = GetBitmap(ControlSelfTestSecItem.strDotBullet);   break;
                case SelfTestController.SanityCheckStatus.Pass:         SecControl.imgStatus.Source = GetBitmap(ControlSelfTestSecItem.strPass);        break;
                case SelfTestController.SanityCheckStatus.Fail:         SecControl.imgStatus.Source = GetBitmap(ControlSelfTestSecItem.strFailed);      break;
            }
        }

        /// <summary>
        /// This method is a utility method which provide the functionality to get the uri of the bitmap and create an object out of it.
        /// </summary>
        /// <param name="strUri">The uri of the Bitmap which is loaded for Bitmap actions such as imagesource.</param>
        /// <returns>The Bitmap Value if the Bitmap Image has been loaded, null otherwise.</returns>
        private BitmapImage GetBitmap(string strUri)
        {
            try
            {
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.UriSource = new Uri(strUri);
                image.EndInit();
                return image;
            }
            catch
            {
                // Returning null on a bad URI or load failure clears the image instead of throwing
                // into the status setter.
                return null; // Suppress all exceptions
            }
        }


        /// <summary>
        /// This method takes a parameter as the item value and finds an equivalent one in the Item list.
        /// Item Collection will be given a search space in the itemlist and the found item will be returned.
        /// </summary>
        /// <param name="item">Input value of the item to be explored</param>
        /// <returns>The found item of the section being explored in the current section.</returns>
        public SelfTestSecItemInfo FindItem(SelfTestController.SanityCheckItems item)
        {
            foreach (SelfTestSecItemInfo sectionItem in m_itemList)
            {
                if (sectionItem.ItemName == item)
                {
                    return sectionItem;
                }
            }
            return null;
        }


        /// <summary>
        /// This method sets the message to be displayed in the View for the given item of the current section.
        /// </summary>
        /// <param name="item">Enumeration of the Item</param>
        /// <param name="strMessage">The message to be displayed.</param>
        public void SetStatus(SelfTestController.SanityCheckItems item, String strMessage)
        {
            // None is rejected before the search, and an item that is not in this section is
            // ignored without any error.
            if (item == SelfTestController.SanityCheckItems.None)
            {
                return;
            }

            SelfTestSecItemInfo sectionItem = FindItem(item);
            if (sectionItem == null)
            {
                return;
            }
            sectionItem.Message = strMessage;
        }
    }
}
