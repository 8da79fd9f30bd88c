/*
 * Wraps a native DDS library object to decide whether one licensed product, chosen by root product
 * type and application number, is enabled on a dongle. Construction creates the native object and
 * a timer. The timer re-runs the check every 10 seconds while the product is invalid and every 10
 * minutes once it is valid, and raises the subscribed event after each run. Every check goes
 * through DongleValid. It enumerates the native products of the root type, matches the application
 * number, and fills a ProductInfo through GetExpiryDetails and CheckINSProducts. The Janus queries
 * run the check against INSApps/1 and then restore the caller's selection. Close or the finalizer
 * detaches the timer handler and disposes the native object.
 */
using Microsoft.Win32.SafeHandles;
using Ixmebex.Security.DDS;
using System;
using System.Linq;
using System.Timers;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Ixmebex.WeltaVio
{
    public class SMS
    {
        /// <summary>
        /// Selects the root type and application number that DongleValid matches.
        /// IsJanusDongleValid and GetJanusFunctionality overwrite it for one check and then put it
        /// back.
        /// </summary>
        readonly private ApplicationInfo m_productOfInterest = new ApplicationInfo();

        //Access to the DDS Library Dll
        private IntPtr m_dds = new IntPtr();
        /// <summary>
        /// Elapsed fires on a thread-pool thread, not on the thread that created this object.
        /// </summary>
        private System.Timers.Timer m_dTimer;
        /// <summary>
        /// Result of the most recent check from the timer or from any public method.
        /// </summary>
        private bool m_bValid;

        //Return the Janus dongle validity flag
        private uint m_nJanusDongleValid;
        /// <summary>
        /// CheckINSProducts resets this to 0 on each call. It sets it to 1 only for an
        /// INSPostProcessing product that permits DVL, GPS, LBL, USBL and Pressure together.
        /// </summary>
        private uint m_nJanusFunctionality;
        /// <summary>
        /// When true, the next DongleValid asks the library to force an update and then clears the
        /// flag, so only one call forces the update.
        /// </summary>
        bool m_bJustActivated;

        /// <summary>
        /// Countdown values count in tens of minutes, so one day is 144 units and one hour is 6.
        /// DetermineWhenDongleExpires divides by these constants.
        /// </summary>
        private const int m_dayOfTensOfMinutes = 24 * 6;
        private const int m_hourOfTensOfMinutes = 6;

        #region DDS Manager DLL link calls
        /// <summary>
        /// Every import loads the same DLL through a relative path. The returned pointer is the
        /// pObject handle that all the other calls take.
        /// </summary>
        [DllImport(@"Library\x86\DDS.dll", CharSet = CharSet.Ansi)]
        static extern IntPtr CreateDDSClass();

        [DllImport(@"Library\x86\DDS.dll", CharSet = CharSet.Ansi)]
        static extern void DisposeDDSClass(IntPtr pObject);

        /// <summary>
        /// Returns a native array of product pointers and fills productcount. DongleValid always
        /// passes bCheckUpdate as true and passes m_bJustActivated as bForceUpdate, then frees the
        /// array with CallReleaseProducts.
        /// </summary>
        [DllImport(@"Library\x86\DDS.dll", CharSet = CharSet.Ansi)]
        static extern IntPtr CallGetProductsByType(IntPtr pObject, out int productcount,
            eProductMapType pt, bool bCheckUpdate, bool bForceUpdate);

        [DllImport(@"Library\x86\DDS.dll", CharSet = CharSet.Ansi)]
        static extern void CallReleaseProducts(IntPtr pObject, IntPtr products);

        [DllImport(@"Library\x86\DDS.dll", CharSet = CharSet.Ansi)]
        static extern void CallReleaseProduct(IntPtr pObject, IntPtr product);

        /// <summary>
        /// The three flags are marshalled as one-byte booleans (I1). CheckINSProducts ignores the
        /// return value and reads only the out values.
        /// </summary>
        [DllImport(@"Library\x86\DDS.dll", CharSet = CharSet.Ansi)]
        static extern bool CallIsProductTimeActivated(IntPtr pObject, IntPtr product,
          [MarshalAs(UnmanagedType.I1)] out bool bTimeActivated,
          [MarshalAs(UnmanagedType.I1)] out bool bActive,
          [MarshalAs(UnmanagedType.I1)] out bool bEnabled);

        [DllImport(@"Library\x86\DDS.dll", CharSet = CharSet.Ansi)]
        static extern bool CallActivateProduct(IntPtr pObject, IntPtr product);

        [DllImport(@"Library\x86\DDS.dll", CharSet = CharSet.Ansi)]
        static extern bool CallHasProductExpired(IntPtr pObject, IntPtr product);

        #endregion
        #region SMS Raise Event Mechanism
        /// <summary>
        /// Invoked with the filled ProductInfo and the validity. It is null while no handler is
        /// subscribed.
        /// </summary>
        event SMSRaisedEvent Delegate = null;
        #endregion

        /// <summary>
        /// The timer starts with this 10-second period and returns to it whenever a timer check
        /// fails. The 10-minute period applies after a timer check succeeds.
        /// </summary>
        static int D_ABSENT_TIMER_PERIOD = 10000;   //Re-check for key in 10000ms
        static int D_PRESENT_TIMER_PERIOD = 10 * 60 * 1000;  //Check key status every 10 minutes 

        /// <summary>
        /// Clears the Janus flags, then runs a full check for the current product of interest and
        /// stores the result in m_bValid.
        /// </summary>
        public bool IsEnabled(ref ProductInfo dProductInfo)
        {
            m_nJanusDongleValid = 0;
            m_nJanusFunctionality = 0;
            m_bValid = DongleValid(ref dProductInfo);
            return m_bValid;
        }

        /// <summary>
        /// Returns m_nJanusDongleValid, which is 1 only when this check reached the
        /// INSPostProcessing branch of CheckINSProducts, and 0 otherwise.
        /// </summary>
        public uint IsJanusDongleValid(ref ProductInfo dProductInfo)
        {
            //Validate but as a full Insonify only
            eProductMapType eType = m_productOfInterest.RootProduct;
            int nInsType = m_productOfInterest.Application;

            // The selection is switched only for this one DongleValid call. DongleValid catches
            // its own exceptions, so the restore below still runs.
            m_productOfInterest.RootProduct = eProductMapType.eINSApps;
            m_productOfInterest.Application = 1;
            m_nJanusDongleValid = 0;
            m_nJanusFunctionality = 0;

            // The boolean result is discarded; only the side effect on m_nJanusDongleValid matters
            // here.
            DongleValid(ref dProductInfo);
            m_productOfInterest.RootProduct = eType;
            m_productOfInterest.Application = nInsType;

            //The return is 1 if valid or 0 if invalid
            return m_nJanusDongleValid;
        }

        /// <summary>
        /// Same swap-check-restore sequence as IsJanusDongleValid, but it returns the functionality
        /// flag instead.
        /// </summary>
        public uint GetJanusFunctionality(ref ProductInfo dProductInfo)
        {
            //Validate but as a full Insonify only
            eProductMapType eType = m_productOfInterest.RootProduct;
            int nInsType = m_productOfInterest.Application;

            m_productOfInterest.RootProduct = eProductMapType.eINSApps;
            m_productOfInterest.Application = 1;
            m_nJanusDongleValid = 0;
            m_nJanusFunctionality = 0;

            DongleValid(ref dProductInfo);
            m_productOfInterest.RootProduct = eType;
            m_productOfInterest.Application = nInsType;

            return (m_nJanusFunctionality);
        }


        /// <summary>
        /// Users can subscribe to this if they want to be notified as soon as DDS status changes
        /// </summary>
        public void SubscribeTo_SMSRaisedEvent(SMSRaisedEvent del)
        {
            // Multicast add: if the same delegate is subscribed twice, it is invoked twice per
            // notification.
            Delegate += del;
        }

        public void UnSubscribeTo_SMSRaiseEvent(SMSRaisedEvent del)
        {
            Delegate -= del;
        }
        /// <summary>
        /// Stores the product selection before InitialiseD starts the timer, so the first timer
        /// check, about 10 seconds later, uses this selection.
        /// </summary>
        public SMS(eProductMapType eType, int eApplicationInfo)
        {
            m_productOfInterest.RootProduct = eType;
            m_productOfInterest.Application = eApplicationInfo;
            InitialiseD();
        }

        /// <summary>
        /// Stops the timer while the check runs so that a slow native call cannot overlap the next
        /// tick. The timer starts again at the end with the period that matches the result.
        /// </summary>
        private void DTimerElapsed(object sender, ElapsedEventArgs e)
        {
            m_dTimer.Stop();

            ProductInfo dProductInfo = new ProductInfo();

            bool bValid = DongleValid(ref dProductInfo);

            // A generic activation message is added only when DongleValid left no specific reason.
            // For example, a root type other than INSApps produces no message.
            if ((false == bValid) && string.IsNullOrEmpty(dProductInfo.m_sErrMsg))
            { dProductInfo.m_sErrMsg = "Please contact Ixmebex International Ltd at support@vendor.example for activation of this product"; }

            // When the check succeeds, the next check comes in 10 minutes; when it fails, the next
            // check comes in 10 seconds.
            if (bValid == true)
            {
                //Check for a 10 minutes checking of key validity
                double nSomePeriod = Math.Abs(m_dTimer.Interval - D_PRESENT_TIMER_PERIOD);
                m_dTimer.Interval = D_PRESENT_TIMER_PERIOD;
            }
            else
            {
                //Check for changing the period form present to absent
                double nSomePeriod = Math.Abs(m_dTimer.Interval - D_ABSENT_TIMER_PERIOD);
                m_dTimer.Interval = D_ABSENT_TIMER_PERIOD;
            }

            m_bValid = bValid;

            //Notify all subscribers
            Delegate?.Invoke(dProductInfo, m_bValid);

            // The restart happens after the subscribers return, so slow handlers push back the
            // next tick.
            m_dTimer.Start();
        }

        /// <summary>
        /// On-demand check that raises the event only when bAlwaysNotify is true. It lengthens the
        /// timer period to 10 minutes on success but never shortens it back on failure.
        /// </summary>
        public virtual void RequestDDSStatusUpdate(bool bAlwaysNotify)
        {
            ProductInfo dProductInfo = new ProductInfo();
            bool bValid = DongleValid(ref dProductInfo);

            if ((false == bValid) && string.IsNullOrEmpty(dProductInfo.m_sErrMsg))
            { dProductInfo.m_sErrMsg = "Please contact Ixmebex International Ltd at support@vendor.example for activation of this product"; }

            m_bValid = bValid;

            //Notify all subscribers
            if ((Delegate != null) && bAlwaysNotify)
            {
                Delegate(dProductInfo, m_bValid);
            }

            if (m_bValid)
            {
                //Check for changing the period form present to absent
                double nDiff = Math.Abs(m_dTimer.Interval - D_PRESENT_TIMER_PERIOD);
                // Setting Interval on a System.Timers.Timer restarts its countdown. The period is
                // therefore written only when it differs, compared with a tolerance because
                // Interval is a double.
                if (nDiff > 0.0001) { m_dTimer.Interval = D_PRESENT_TIMER_PERIOD; }
            }
        }

        /// <summary>
        /// Fills the caller's ProductInfo and returns the validity without raising the event. The
        /// timer period is adjusted in the same way as in the other overload.
        /// </summary>
        public virtual bool RequestDDSStatusUpdate(ref ProductInfo dProductInfo)
        {
            bool bValid = DongleValid(ref dProductInfo);

            if ((false == bValid) && string.IsNullOrEmpty(dProductInfo.m_sErrMsg))
            { dProductInfo.m_sErrMsg = "Please contact Ixmebex International Ltd at support@vendor.example for activation of this product"; }

            m_bValid = bValid;


            if (m_bValid)
            {
                //Check for changing the period form present to absent
                double nDiff = Math.Abs(m_dTimer.Interval - D_PRESENT_TIMER_PERIOD);
                if (nDiff > 0.0001) { m_dTimer.Interval = D_PRESENT_TIMER_PERIOD; }
            }

            return (bValid);
        }

        /// <summary>
        /// Does nothing when InitialiseD returned before creating the timer because the native
        /// object could not be created.
        /// </summary>
        public virtual void StartPeriodicDDSChecking()
        {
            m_dTimer?.Start();
        }

        /// <summary>
        /// Returns true only when a product of the selected INSApps application passes
        /// CheckINSProducts. It writes expiry texts, permissions, validity and an error message
        /// into dProductInfo and releases the native arrays. Error texts from later checks
        /// overwrite earlier ones.
        /// </summary>
        private bool DongleValid(ref ProductInfo dProductInfo)
        {
            bool bValid = false;
            bool bNeedsActivation = false;
            bool bUpdateCheck = false;
            bool bDongleTampered = false;
            bool bDongleExpired = false;

            // A forced update happens on one call only, because the flag is cleared as soon as it
            // is read.
            if (m_bJustActivated)
            {
                //Force the check for key update
                bUpdateCheck = true;
                m_bJustActivated = false;
            }

            //Loop and check all products for timeactivationenabled
            //Only if its INSApp


            try
            {
                // Without a native object there is nothing to query, so the method returns false
                // with an explanatory message.
                if (IntPtr.Zero != m_dds)
                {
                    IntPtr product = IntPtr.Zero;

                    int productCount;

                    IntPtr aProducts = CallGetProductsByType(m_dds, out productCount, m_productOfInterest.RootProduct, true, bUpdateCheck);

                    if ((aProducts != IntPtr.Zero) && (productCount > 0))
                    {
                        // The loop stops at the first valid match. Each matching product examined
                        // overwrites the expiry texts and m_bValid in dProductInfo, so those
                        // fields describe the last match checked.
                        for (int productNumber = 0; productNumber < productCount && !bValid; productNumber++)
                        { 
                            // Reads the pointer at index productNumber of the native array. For
                            // example, with 4-byte pointers, index 2 is read at offset 8.
                            product = Marshal.ReadIntPtr(aProducts + (IntPtr.Size * productNumber));
                            // Copies the native product record into a managed INSApp so that its
                            // fields can be read.
                            INSApp iNsApp = (INSApp)Marshal.PtrToStructure(product, typeof(INSApp));

                            // Only the INSApps root type is examined. For any other root type
                            // bValid stays false and no error message is set here.
                            if (m_productOfInterest.RootProduct == eProductMapType.eINSApps)
                            {
                                // Application is stored as an int and cast to eINSProductType to
                                // compare it with the product's type.
                                if (iNsApp.INSAppType == (eINSProductType)m_productOfInterest.Application)
                                {
                                    GetExpiryDetails(iNsApp.ExpiryType, iNsApp.ExpiryCountDown, iNsApp.ExpiryInfo, ref dProductInfo);

                                    //Is this enabled for use? It could exist but have been disabled
                                    bValid = CheckINSProducts((eINSProductType)m_productOfInterest.Application, iNsApp, product,
                                         out bNeedsActivation, out bDongleTampered, out bDongleExpired, out dProductInfo.m_nAidingEnabled, out dProductInfo.m_sensorType);

                                    if (bValid)
                                    {
                                        dProductInfo.m_bValid = true;
                                    }
                                    else
                                    {
                                        dProductInfo.m_bValid = false;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Reached when the library returns no array or a zero count.
                        dProductInfo.m_sErrMsg = "Ixmebex dongle not connected or product not found. Please contact support@vendor.example";
                    }

                    // Releases the last product pointer read in the loop, then the array that held
                    // the pointers.
                    if (product != IntPtr.Zero)
                    {
                        CallReleaseProduct(m_dds, product);
                    }

                    if (aProducts != IntPtr.Zero)
                    {
                        CallReleaseProducts(m_dds, aProducts);
                    }
                }
                else
                {
                    dProductInfo.m_sErrMsg = "Ixmebex dongle object instance does not exist.";
                }
            }
            catch (Exception ex)
            {
                // Any exception, including the wrapped one that CheckINSProducts throws, ends up
                // as an error message instead of propagating; bValid keeps its value.
                dProductInfo.m_sErrMsg = ex.Message ?? "";

            }

            // These three flags come from the last CheckINSProducts call. Because each message
            // overwrites the one before, the expired message wins over the tampered message, which
            // wins over the activation message.
            if (bNeedsActivation)
            {
                dProductInfo.m_sErrMsg = "Ixmebex dongle lease expired, please contact Ixmebex at support@vendor.example for activation";

            }

            if (bDongleTampered)
            {
                dProductInfo.m_sErrMsg = "Ixmebex dongle is invalid, please contact Ixmebex at support@vendor.example";

                dProductInfo.m_bDongleTampered = true;
            }

            if (bDongleExpired)
            {
                dProductInfo.m_sErrMsg = "Time expiring product has expired, please contact Ixmebex at support@vendor.example";
            }



            return bValid;
        }

        private void InitialiseD()
        {
            // If creation fails, the method returns at once, so no timer exists and m_bValid keeps
            // its default of false.
            m_dds = CreateDDSClass();
            if (m_dds == IntPtr.Zero) { return; }

            m_bValid = false;

            // Setting Enabled to true starts the timer right away at the 10-second period.
            m_dTimer = new System.Timers.Timer(D_ABSENT_TIMER_PERIOD);
            if (m_dTimer == null) { return; }
            m_dTimer.Elapsed += new ElapsedEventHandler(DTimerElapsed);
            m_dTimer.Enabled = true;


        }

        /// <summary>
        /// Performs the same cleanup as Close. Close zeroes m_dds, so this guard skips a second
        /// DisposeDDSClass after Close has run.
        /// </summary>
        ~SMS()
        {
            if (m_dTimer != null)
            {
                m_dTimer.Elapsed -= new ElapsedEventHandler(DTimerElapsed);
                m_dTimer = null;
            }
            if (m_dds != IntPtr.Zero)
            {
                DisposeDDSClass(m_dds);
                m_dds = IntPtr.Zero;
            }
        }

        public void Close()
        {
            if (m_dTimer != null)
            {
                // Removing a new ElapsedEventHandler works because delegates compare equal by
                // target and method, so it matches the handler that InitialiseD added.
                m_dTimer.Elapsed -= new ElapsedEventHandler(DTimerElapsed);
                m_dTimer = null;
            }
            if (m_dds != IntPtr.Zero)
            {
                DisposeDDSClass(m_dds);
                m_dds = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Decides whether one product record permits use as eType. It returns the validity and
        /// reports through the out flags whether the lease needs activation, the record is marked
        /// invalid, or the product has expired. It also returns the aiding permission bits and the
        /// sensor type.
        /// </summary>
        private bool CheckINSProducts(eINSProductType eType, INSApp iNsApp, IntPtr product,
            out bool bNeedsActivation, out bool bDongleTampered, out bool bDongleExpired, out uint nAidingEnabled, out uint nSensorType)
        {
            //Checks the available permissions by reading the INSApp structure

            bool bValid = false;
            bool bNActivation = false;
            bool bDDSNotValid = false;
            bool bDDSExpired = false;
            // Clearing these flags on every call means they reflect only the product checked last.
            m_nJanusDongleValid = 0;
            m_nJanusFunctionality = 0;

            nAidingEnabled = 0;
            
            // The 512 default, which matches the ProductInfo default, is replaced only in the
            // SPRINT branch.
            nSensorType = 512u;


            try
            {
                // If the types differ, the method returns false with all flags cleared.
                if (iNsApp.INSAppType == eType)
                {
                    //CallIsProductTimeActivated(..., out timeactivated, out ..) indicates 
                    //whether the product should reveiw its time-based activation
                    //status.   To set or modify the activation status we need to call
                    //CallActivateProduct(...).

                    bool timeActivated, timeActived, timeEnabled;

                    IntPtr productMain = product;

                    // The out values arrive by position: timeActived receives bTimeActivated,
                    // timeActivated receives bActive, and timeEnabled receives bEnabled.
                    CallIsProductTimeActivated(m_dds, productMain, out timeActived, out timeActivated, out timeEnabled);

                    // A time-activated product that is not yet enabled is activated here. The
                    // activation result then serves as both the enabled state and the active
                    // state.
                    if (timeActived && !timeEnabled)
                    {
                        //Only the product level must be activated
                        //Permissions are at product level ...
                        timeEnabled = CallActivateProduct(m_dds, productMain);
                        timeActivated = timeEnabled;
                    }

                    // Check if the current INS product valid.
                    if (false == timeActived || timeActivated)
                    {
                        if (CallHasProductExpired(m_dds, productMain) == false)
                        {
                            // When the value-8 bit of Status is set, the product is rejected and
                            // flagged as tampered instead of being granted permissions.
                            if ((iNsApp.Status & 8) == 0)
                            {
                                // Encode the permissions as a set of bits
                                nAidingEnabled |= iNsApp.USBL ? 1u : 0u;
                                nAidingEnabled |= iNsApp.LBL ? (1u << 1) : 0u;
                                nAidingEnabled |= iNsApp.GPS ? (1u << 2) : 0u;
                                nAidingEnabled |= iNsApp.DVL ? (1u << 3) : 0u;
                                nAidingEnabled |= iNsApp.Pressure ? (1u << 4) : 0u;
                                nAidingEnabled |= iNsApp.ZMD ? (1u << 5) : 0u;
                                nAidingEnabled |= iNsApp.ZUPT ? (1u << 6) : 0u;
                                nAidingEnabled |= iNsApp.ExtPosition ? (1u << 7) : 0u;
                                nAidingEnabled |= iNsApp.Metrology ? (1u << 16) : 0u;
                                nAidingEnabled |= iNsApp.Engineering ? (1u << 31) : 0u;

                                switch (eType)
                                {
                                    // INSPostProcessing is valid whatever its aiding bits are, and
                                    // it always sets the Janus validity flag.
                                    case eINSProductType.INSPostProcessing:
                                        {
                                            //If you don't have Janus You can still use the INS
                                            if (iNsApp.DVL && iNsApp.GPS &&
                                                iNsApp.LBL && iNsApp.USBL &&
                                                iNsApp.Pressure)
                                            {
                                                m_nJanusFunctionality = 1;
                                            }

                                            m_nJanusDongleValid = 1;

                                            bValid = true;

                                            break;
                                        }
                                    // SPRINT also records the sensor type. It is valid when any
                                    // bit is set, including Metrology or Engineering alone.
                                    case eINSProductType.SPRINT:        //Valid if any aiding permission is set
                                        {
                                            nSensorType = (uint)iNsApp.Sensor;

                                            bValid = (nAidingEnabled > 0);

                                            break;
                                        }
                                    // Any other product type is invalid and sets no flag, so
                                    // callers fall back to the generic activation message.
                                    default:
                                        bValid = false;
                                        break;
                                }
                            }
                            else
                            {
                                bDDSNotValid = true;
                            }
                        }
                        else
                        {
                            bDDSExpired = true;
                        }
                    }
                    else
                    {
                        //The dongle has leased keys that have not been activated
                        if ((iNsApp.Status & 8) == 0)
                        {
                            bNActivation = true;
                        }
                        else
                        {
                            bDDSNotValid = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // DongleValid reports only this wrapper's message; the library's own message is
                // kept only in InnerException.
                throw new Exception("Exception occurred in DDS Library, please contact Ixmebex at support@vendor.example", ex);
            }

            // The out parameters are assigned only here, after the try block. The throw path
            // leaves them unassigned, which the compiler accepts.
            bNeedsActivation = bNActivation;
            bDongleTampered = bDDSNotValid;
            bDongleExpired = bDDSExpired;

            return bValid;
        }

        /// <summary>
        /// Turns the expiry type and the packed countdown into readable texts: the high 16 bits and
        /// the low 16 bits are decoded separately. For example, 0x009000A0 gives a high value of
        /// 144, shown as "1 days", and a low value of 160, shown as "1 days 2 hrs 40 mins.".
        /// </summary>
        private void GetExpiryDetails(eExpiryType eExpTyp, uint expiryCountDown, int expiryInfo, ref ProductInfo pInfo)
        {
            eExpiryType eType = eExpTyp;
            uint expiryInfoLo;




            // Expiry type value 0 means no time limit, so the method fills the texts and returns
            // without decoding anything.
            if ((int)eType == 0)
            {
                pInfo.m_sExpires = "Time unlimited";
                pInfo.m_sExpiresInfo = "n/a";
                pInfo.m_sExpiresType = "Never Expires";
                return;
            }

            if (eType == eExpiryType.eCountdownExpires)
            {
                // With expiryInfo at 0, all three texts keep whatever values they had, which for a
                // new ProductInfo is empty.
                if (expiryInfo == 0)
                {
                    //We have a non-leased key and no expiry countdown has been set
                    return;
                }

                expiryInfoLo = expiryCountDown & 0xFFFF;
                var expiryInfoHi = (expiryCountDown & 0xFFFF0000) >> 16;
                pInfo.m_sExpiresType = "Countdown";

                // A high half of 0xFFFF with a nonzero low half is reported as uninitialized. A
                // zero high half with a nonzero low half is reported as expired. Any other
                // combination shows both halves as durations.
                if ((expiryInfoHi == 0xFFFF) && (expiryInfoLo != 0))
                {
                    pInfo.m_sExpires = "Uninitialized key";
                    pInfo.m_sExpiresInfo = DetermineWhenDongleExpires((ushort)expiryInfoLo);
                }
                else if ((expiryInfoHi == 0) && (expiryInfoLo != 0))
                {
                    pInfo.m_sExpires = "Expired key";
                    pInfo.m_sExpiresInfo = DetermineWhenDongleExpires((ushort)expiryInfoLo);
                }
                else
                {
                    pInfo.m_sExpires = DetermineWhenDongleExpires((ushort)expiryInfoHi);
                    pInfo.m_sExpiresInfo = DetermineWhenDongleExpires((ushort)expiryInfoLo);
                }
            }

            if (eType == eExpiryType.eDateFromActivationExpires)
            {
                expiryInfoLo = expiryCountDown & 0xFFFF;
                var expiryInfoHi = (expiryCountDown & 0xFFFF0000) >> 16;
                pInfo.m_sExpiresType = "Date From Activation";

                // When the key is uninitialized, the low half is a day count shown as plain text.
                // In the two other branches the high half is converted to a date, and in the
                // expired branch that half is 0.
                if ((expiryInfoHi == 0xFFFF) && (expiryInfoLo != 0))
                {
                    pInfo.m_sExpires = "Uninitialised";
                    pInfo.m_sExpiresInfo = string.Format("{0} days from activation", (ushort)expiryInfoLo);
                }
                else if ((expiryInfoHi == 0) && (expiryInfoLo != 0))
                {
                    pInfo.m_sExpires = "Expired key";
                    //Compute days from 2000/1/1 based on expiryInfoHi
                    pInfo.m_sExpiresInfo = DetermineFixedDateWhenDongleExpires((ushort)expiryInfoHi);
                }
                else
                {
                    pInfo.m_sExpires = "Activated key";
                    //Compute days from 2000/1/1 based on expiryInfoHi
                    pInfo.m_sExpiresInfo = DetermineFixedDateWhenDongleExpires((ushort)expiryInfoHi);
                }
            }

            if (eType == eExpiryType.eFixedDateExpires)
            {
                pInfo.m_sExpiresType = "Fixed Date";
                // For a fixed date, only the low 16 bits are used, as days since the base date.
                ushort iExpiryInfoLo = (ushort)(expiryCountDown & 0xFFFF);
                pInfo.m_sExpires = "";
                pInfo.m_sExpiresInfo = DetermineFixedDateWhenDongleExpires(iExpiryInfoLo);
            }
        }

        /// <summary>
        /// Splits a count of ten-minute units into days, hours and minutes and returns "unknown"
        /// for 0. For example, 300 is 2 days (288), leaving 12, which is 2 hrs, so the result is "2
        /// days 2 hrs " with a trailing space.
        /// </summary>
        private static string DetermineWhenDongleExpires(ushort expiryCountDown)
        {
            string eTime = string.Format("unknown");

            ushort mTime = expiryCountDown;
            int days = mTime / m_dayOfTensOfMinutes;
            int hours = (mTime - (days * m_dayOfTensOfMinutes)) / m_hourOfTensOfMinutes;
            int mins = (mTime - (days * m_dayOfTensOfMinutes) - (hours * m_hourOfTensOfMinutes)) * 10;

            if ((days <= 0) && (hours <= 0) && (mins <= 0)) { return eTime; }

            eTime = string.Format("");
            if (days > 0) { eTime += String.Format("{0} days ", days); }
            if (hours > 0) { eTime += String.Format("{0} hrs ", hours); }
            if (mins > 0) { eTime += String.Format("{0} mins.", mins); }

            return eTime;
        }

        /// <summary>
        /// Adds the day count to 2000-01-01 23:59:59 UTC and formats it with the invariant culture.
        /// For example, 366 gives "01/01/2001 23:59:59 (UTC)"; the maximum of 65535 days stays well
        /// within the range of DateTime.
        /// </summary>
        private static string DetermineFixedDateWhenDongleExpires(ushort daysFromMillenium)
        {
            // scope
            {
                // utc version
                var initialTime = new DateTime(2000, 1, 1, 23, 59, 59, DateTimeKind.Utc);
                var expiryTime = new TimeSpan(daysFromMillenium, 0, 0, 0);
                return (initialTime + expiryTime).ToString(CultureInfo.InvariantCulture) + " (UTC)";
            }
        }
    }
}
