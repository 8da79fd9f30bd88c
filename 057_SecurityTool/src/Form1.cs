/*
 * Shows the security keys reported by a native library named DDS, lists the licensed products on
 * the selected key or a combined view over all keys, and lets the user request or apply a remote
 * key update. The native object is created once in the constructor, kept in D and passed to every
 * P/Invoke call, and the finalizer disposes it. Choosing a key runs
 * SecurityKeyCB_SelectedIndexChanged, which fills the application list and the shared
 * m_DongleProducts list in step. ApplicationListBox_SelectedIndexChanged then maps the selected
 * entry back to a product and renders it through one of the Get...Details formatters and
 * GetExpiryDetails. Refreshes come from the Refresh button, from a finished update and from USB
 * device-change messages, which are counted on a thread-pool thread and passed back to the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using System.Reflection;
using System.IO;
using System.Management;
using System.Threading;
using Ixmebex.Helpers;

namespace SecurityTool
{
    /// <summary>
    /// All state lives in instance fields: the native handle, the decoded products of the current
    /// view and the USB-count throttling values. Every handler runs on the UI thread except
    /// InvokeGetDk2USBDevicesAttached. That method runs on the thread pool and reaches the controls
    /// only through Invoke.
    /// </summary>
    public class Form1 : Form
    {
        /// <summary>
        /// Holds the pointer returned by CreateDDSClass and is the first argument of every native
        /// call. It stays IntPtr.Zero when the constructor's try block threw. The handlers that
        /// test it then show "Dongle object not initialised." instead of calling into the library.
        /// The finalizer passes a non-zero value to DisposeDDSClass once and then zeroes it.
        /// </summary>
        IntPtr D=IntPtr.Zero;
        /// <summary>
        /// Decoded products of the current view. Within each product family, the k-th entry of that
        /// family in ApplicationListBox must match the k-th product of that family here, because
        /// the details handler finds a product by counting both. GetDongleApplications and
        /// GetUniversalDongleApplicationSummary create the list when it is null, clear it and
        /// refill it together with the list box. It stays null until one of them runs.
        /// </summary>
        List<Ixmebex.Security.DDS.Product> m_DongleProducts;

        /// <summary>
        /// These constants count time in ten-minute steps: a year is 365 × 144 = 52560, a week is 7
        /// × 144 = 1008, a day is 24 × 6 = 144 and an hour is 6.
        /// </summary>
        private const int YearOfTensOfMinutes = 52560;
        private const int WeekOfTensOfMinutes = 1008;
        /// <summary>
        /// DetermineWhenDongleExpires divides a 16-bit countdown by this value and then by the hour
        /// value. The largest countdown, 65535, splits into 455 days (65520), then 2 hours (12
        /// units) and 3 units, which print as 30 minutes.
        /// </summary>
        private const int DayOfTensOfMinutes = 144;
        private const int HourOfTensOfMinutes = 6;

        /// <summary>
        /// Designer container that Dispose(bool) disposes when it is non-null. InitializeComponent
        /// as written here never assigns it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Import dll functions

        /// <summary>
        /// Each import binds one export of the library "DDS" by its exact entry-point name, with
        /// ANSI marshalling, so string arguments are converted to the system code page before the
        /// call. CreateDDSClass returns the library object that every other call takes as pObject,
        /// and the constructor stores it in D.
        /// </summary>
        [DllImport("DDS", EntryPoint = "CreateDDSClass", CharSet = CharSet.Ansi)]
        public static extern IntPtr CreateDDSClass();

        /// <summary>
        /// Frees the object returned by CreateDDSClass. Only the finalizer calls it, and the
        /// pointer must not be used afterwards.
        /// </summary>
        [DllImport("DDS", EntryPoint = "DisposeDDSClass", CharSet = CharSet.Ansi)]
        public static extern void DisposeDDSClass(IntPtr pObject);

        /// <summary>
        /// Most queries end with the flags bCheckUpdate and bForceUpdate. In the calls here,
        /// product reads pass (true, false), key-info reads pass (false, false) and key listing
        /// passes its bUpdate argument for both flags.
        /// </summary>
        [DllImport("DDS", EntryPoint = "CallGetAttachedCount", CharSet = CharSet.Ansi)]
        public static extern int CallGetAttachedCount(IntPtr pObject, bool bCheckUpdate, bool bForceUpdate);

        /// <summary>
        /// Returns a native array of pointers to ANSI key-reference strings and puts its length in
        /// nAttachedCount. GetAttachedDongles reads the array one element at a time with
        /// MarshalReadIntPtr, copies each string with Marshal.PtrToStringAnsi and then returns the
        /// array through CallReleaseStrings.
        /// </summary>
        [DllImport("DDS", EntryPoint = "CallGetAttached", CharSet = CharSet.Ansi)]
        public static extern IntPtr CallGetAttached(IntPtr pObject, out int nAttachedCount, bool bCheckUpdate, bool bForceUpdate);

        /// <summary>
        /// Returns a pointer to the info block of the key named by sClientRef. GetDongleInfo copies
        /// it with Marshal.PtrToStructure into DK2InfoStruct, so the managed layout of that struct
        /// must match the native one byte for byte.
        /// </summary>
        [DllImport("DDS", EntryPoint = "CallGetDk2Info", CharSet = CharSet.Ansi)]
        public static extern IntPtr CallGetDk2Info(IntPtr pObject, [MarshalAs(UnmanagedType.LPStr)] string sClientRef, bool bCheckUpdate, bool bForceUpdate);


        /// <summary>
        /// Returns a pointer to a single product of map type pt, with an instance number in
        /// nInstance, and takes no key reference. The single-instance CheckFor...AndAddToList
        /// methods use it, copy the product as a whole Product struct and then hand the pointer to
        /// CallReleaseProduct.
        /// </summary>
        [DllImport("DDS", EntryPoint = "CallGetProduct", CharSet = CharSet.Ansi)]
        public static extern IntPtr CallGetProduct(IntPtr pObject, Ixmebex.Security.DDS.eProductMapType pt, out int nInstance, bool bCheckUpdate, bool bForceUpdate);

        /// <summary>
        /// Returns a product pointer array and its length through productcount. Its parameters
        /// carry neither a type filter nor a key reference.
        /// </summary>
        [DllImport("DDS", EntryPoint = "CallGetAllProducts", CharSet = CharSet.Ansi)]
        public static extern IntPtr CallGetAllProducts(IntPtr pObject, out int productcount, bool bCheckUpdate, bool bForceUpdate);

        /// <summary>
        /// Key-filtered product query that takes the key reference as an ANSI string. It has no
        /// output for the product types, unlike the Ex variant below.
        /// </summary>
        [DllImport("DDS", EntryPoint = "CallGetDongleProducts", CharSet = CharSet.Ansi)]
        public static extern IntPtr CallGetDongleProducts(IntPtr pObject, out int productcount, [MarshalAs(UnmanagedType.LPStr)] string sClientRef, bool bCheckUpdate, bool bForceUpdate);

        /// <summary>
        /// Returns a pointer array of one key's products and also writes each product's map type as
        /// a 32-bit int into pProdTypArray, so entry i describes pointer i. The caller allocates
        /// the array and the native side writes into it, so it needs at least productcount slots.
        /// GetDongleApplications passes 200.
        /// </summary>
        [DllImport("DDS", EntryPoint = "CallGetDongleProductsEx", CharSet = CharSet.Ansi)]
        public static extern IntPtr CallGetDongleProductsEx(IntPtr pObject, out int productcount, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] int[] pProdTypArray, [MarshalAs(UnmanagedType.LPStr)] string sClientRef, bool bCheckUpdate, bool bForceUpdate);

        /// <summary>
        /// Returns a pointer array and its count for every product of map type pt, with no key
        /// reference. The multi-instance CheckFor... methods read each element as a whole Product
        /// struct.
        /// </summary>
        [DllImport("DDS", EntryPoint = "CallGetProductsByType", CharSet = CharSet.Ansi)]
        public static extern IntPtr CallGetProductsByType(IntPtr pObject, out int productcount, Ixmebex.Security.DDS.eProductMapType pt, bool bCheckUpdate, bool bForceUpdate);

        /// <summary>
        /// Same shape as CallGetProductsByType, with its own native entry point.
        /// </summary>
        [DllImport("DDS", EntryPoint = "CallGetAllProductsByType", CharSet = CharSet.Ansi)]
        public static extern IntPtr CallGetAllProductsByType(IntPtr pObject, out int productcount, Ixmebex.Security.DDS.eProductMapType pt, bool bCheckUpdate, bool bForceUpdate);

        /// <summary>
        /// Typed product query limited to the key named by sClientRef. The count comes back through
        /// productcount.
        /// </summary>
        [DllImport("DDS", EntryPoint = "CallGetDongleProductByType", CharSet = CharSet.Ansi)]
        public static extern IntPtr CallGetDongleProductByType(IntPtr pObject, out int productcount, Ixmebex.Security.DDS.eProductMapType pt, [MarshalAs(UnmanagedType.LPStr)] string sClientRef, bool bCheckUpdate, bool bForceUpdate);

        /// <summary>
        /// Returns a string that the library allocated. RequestUpdatePB_Click copies it with
        /// Marshal.PtrToStringAnsi and then gives it back with CallReleaseString, so the raw
        /// pointer is dead after that call.
        /// </summary>
        [DllImport("DDS", EntryPoint = "CallGenerateUpdateCode", CharSet = CharSet.Ansi)]
        public static extern IntPtr CallGenerateUpdateCode(IntPtr pObject, [MarshalAs(UnmanagedType.LPStr)] string sClientRef);

        /// <summary>
        /// Applies the update file at sFileName to the key sClientRef. The bool return is
        /// marshalled by default as a 4-byte Win32 BOOL, so any non-zero native value reads as
        /// true.
        /// </summary>
        [DllImport("DDS", EntryPoint = "CallApplyRemoteUpdate", CharSet = CharSet.Ansi)]
        public static extern bool CallApplyRemoteUpdate(IntPtr pObject, [MarshalAs(UnmanagedType.LPStr)] string sClientRef, [MarshalAs(UnmanagedType.LPStr)] string sFileName);

        /// <summary>
        /// Each kind of pointer the library hands out goes back through its matching release call:
        /// whole product arrays here, then single products, string arrays and single strings below.
        /// </summary>
        [DllImport("DDS", EntryPoint = "CallReleaseProducts", CharSet = CharSet.Ansi)]
        public static extern void CallReleaseProducts(IntPtr pObject, IntPtr products);

        /// <summary>
        /// Takes one product pointer, as returned by CallGetProduct or read out of a product array.
        /// </summary>
        [DllImport("DDS", EntryPoint = "CallReleaseProduct", CharSet = CharSet.Ansi)]
        public static extern void CallReleaseProduct(IntPtr pObject, IntPtr product);

        /// <summary>
        /// Frees the string-pointer array that CallGetAttached returns. The managed copies taken
        /// before the call stay valid.
        /// </summary>
        [DllImport("DDS", EntryPoint = "CallReleaseStrings", CharSet = CharSet.Ansi)]
        public static extern void CallReleaseStrings(IntPtr pObject, IntPtr strings);

        /// <summary>
        /// Frees one library-allocated string, such as the update code.
        /// </summary>
        [DllImport("DDS", EntryPoint = "CallReleaseString", CharSet = CharSet.Ansi)]
        public static extern void CallReleaseString(IntPtr pObject, IntPtr str);

        /// <summary>
        /// Returns an int that GetDongleApplications treats as a number of days after the start of
        /// 2000 and shows as a short date.
        /// </summary>
        [DllImport("DDS", EntryPoint = "CallGetDk2TimeStamp", CharSet = CharSet.Ansi)]
        public static extern int CallGetDk2TimeStamp(IntPtr pObject, [MarshalAs(UnmanagedType.LPStr)] string sClientRef);

        #endregion

        #region Constructor and Destructor

        /// <summary>
        /// The order of steps matters. Controls must exist before InitialiseUI fills them, and
        /// logging must be set up before anything that can log. Any exception from the native
        /// library, including a failure to load it, lands in the catch. The catch leaves D at zero,
        /// so later handlers show a message instead of calling native code.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            try
            {
                Ixmebex.Helpers.WindowsEvent.Initialise("SecurityTool");
                D = CreateDDSClass();
                // True makes the library check and force an update before it lists the keys, so
                // the first view is current.
                InitialiseUI(true);

                // get an initial read of the number of attached DK's
                m_nUSBDK2Attached = GetDk2USBDevicesAttached();
            }
            catch (Exception ex)
            {
                // Collects the paths of absent dependency files, one per line, for the message
                // below.
                string sMissing = string.Empty;
                try
                {
                    // Checks two files by path: one next to the executable and one in the system
                    // directory. An IntPtr.Size of 8 means the process is 64-bit, so the 64-bit
                    // file names are checked instead.
                    string sRemoteAccessdll = Application.StartupPath + "\\dk2ru32.dll";
                    string sDk2win32dll = Environment.SystemDirectory + "\\DK2win32.dll";

                    if (IntPtr.Size == 8)
                    {
                        sRemoteAccessdll = Application.StartupPath + "\\dk2ru64.dll";
                        sDk2win32dll = Environment.SystemDirectory + "\\DK2win64.dll";
                    }

                    bool bFileRAExist = System.IO.File.Exists(sRemoteAccessdll);
                    bool bFileDk2Exist = System.IO.File.Exists(sDk2win32dll);

                    if (!bFileRAExist)
                    {
                        sMissing = sRemoteAccessdll;
                    }

                    if (!bFileDk2Exist)
                    {
                        // A newline is inserted only when a first path is already present. With
                        // both files absent the message lists two lines, and with one absent it
                        // lists just that path.
                        if (!string.IsNullOrEmpty(sMissing))
                        {
                            sMissing += System.Environment.NewLine;
                        }

                        sMissing += sDk2win32dll;
                    }

                    // The message appears only when at least one file is absent. Otherwise the
                    // error shows up only in the log. Errors from the probe itself are swallowed
                    // by the inner catch so that the logging below still runs.
                    if (!bFileRAExist || !bFileDk2Exist)
                    {
                        MessageBox.Show(string.Format("File(s) required by the Security Tool to allow it to run successfully {0}have not been found.  These files include:{0}{0}{1}", System.Environment.NewLine, sMissing), "Dependency Not Found");
                    }
                }
                catch (Exception){}

                // The exception from the outer try is logged whatever the probe found. D is then
                // set to zero so that every later check treats the library as unavailable.
                Ixmebex.Helpers.WindowsEvent.Log(ex, "Security Tool's Form() CreateDDSClass() exception.");
                D = System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Runs on the finalizer thread when the form is collected. Dispose(bool) does not touch D,
        /// so this is the only place the native object is released. Errors are logged and not
        /// rethrown, because an exception that escapes a finalizer ends the process.
        /// </summary>
        ~Form1()
        {
            if (D != System.IntPtr.Zero)
            {
                try
                {
                    DisposeDDSClass(D);
                }
                catch (Exception ex)
                {
                    Ixmebex.Helpers.WindowsEvent.Log(ex, "Security Tools ~Form() exception");
                }
                // Zeroing the handle makes a second run, or any later check of D, see no native
                // object.
                D = System.IntPtr.Zero;
            }
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Generates a remote-update request code for the selected key and shows it in
        /// UpdateCodeForm. "Summation" is the combined view rather than a key, so it is refused
        /// before any native call. A null pointer and an empty string from the library both lead to
        /// the same advice to attach the key.
        /// </summary>
        private void RequestUpdatePB_Click(object sender, EventArgs e)
        {
            string sClientRef = SecurityKeyCB.Text;
            if (sClientRef != "Summation")
            {
                if (D != System.IntPtr.Zero)
                {
                    try
                    {
                        // The pointer belongs to the library. PtrToStringAnsi makes a managed copy
                        // before the release further down, so sUpdateCode stays valid after the
                        // native string is freed.
                        IntPtr pszUpdateCode = CallGenerateUpdateCode(D, sClientRef);
                        if (pszUpdateCode != System.IntPtr.Zero)
                        {
                            string sUpdateCode = Marshal.PtrToStringAnsi(pszUpdateCode);
                            if (!string.IsNullOrEmpty(sUpdateCode))
                            {
                                UpdateCodeForm updcodeform = new UpdateCodeForm(sUpdateCode);
                                // ShowDialog blocks until the code form closes. A form shown
                                // modally is not disposed when it closes, which is why Dispose is
                                // called explicitly after it.
                                updcodeform.ShowDialog();

                                try
                                {
                                    updcodeform.Dispose();
                                }
                                catch
                                {
                                }
                            }
                            else
                            {
                                System.Windows.Forms.MessageBox.Show("Failed to generate remote update code.  Please ensure key required to be updated is attached to the PC.", "Request Update", System.Windows.Forms.MessageBoxButtons.OK);
                            }
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("Failed to generate remote update code.  Please ensure key required to be updated is attached to the PC.", "Request Update", System.Windows.Forms.MessageBoxButtons.OK);
                        }

                        
                        // The release comes after both branches, so a pointer to an empty string
                        // is freed too. The check skips the call when the library returned
                        // nothing.
                        if (pszUpdateCode != System.IntPtr.Zero)
                        {
                            CallReleaseString(D, pszUpdateCode);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from the native call or from marshalling are logged only, and
                        // the user sees no message.
                        Ixmebex.Helpers.WindowsEvent.Log(ex, "Security Tools Request Update exception");
                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Dongle object not initialised.");
                    return;
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Please select the Security Key you wish to create an update code for.");
            }
        }

        /// <summary>
        /// Maps the OS version to the shared documents folder on the system drive. The drive is the
        /// text before the first backslash of the system directory, so "C:\Windows\system32" gives
        /// "C:". Versions 6.0, 6.1 and 6.2 give "C:\Users\Public\Documents". Version 5.1 and later
        /// 5.x versions give the "Documents and Settings\All Users\Documents" folder. Anything
        /// else, including a major version of 10, returns an empty string.
        /// </summary>
        private string GetPublicFolderPath()
        {
            string sFolderName = "";

            OperatingSystem os = Environment.OSVersion;
            string sDrive = Environment.SystemDirectory.Split('\\')[0];


            if ((os.Version.Major == 6) && (os.Version.Minor == 2))
            {
                sFolderName = sDrive + "\\Users\\Public\\Documents";
            }
            else if ((os.Version.Major == 6) && (os.Version.Minor == 1))
            {
                sFolderName = sDrive + "\\Users\\Public\\Documents";
            }
            else if ((os.Version.Major == 6) && (os.Version.Minor == 0))
            {
                sFolderName = sDrive + "\\Users\\Public\\Documents";
            }
            else if ((os.Version.Major == 5) && (os.Version.Minor >= 1))
            {
                sFolderName = sDrive + "\\Documents and Settings\\All Users\\Documents";
            }
            else
            {
                sFolderName = "";
            }

            return sFolderName;
        }

        /// <summary>
        /// When GetPublicFolderPath returns an empty string, the result is "\Ixmebex\", which is
        /// relative to the root of the current drive.
        /// </summary>
        private string GetOutputFolder()
        {
            return GetPublicFolderPath() + "\\Ixmebex\\";
        }

        /// <summary>
        /// Lets the user pick an update file for the selected key, applies it through the library
        /// and then refreshes the view. The dialog starts in GetOutputFolder and proposes the key
        /// reference with spaces removed plus ".dup", so "Key 01" becomes "Key01.dup".
        /// CheckFileExists makes the dialog reject names that do not exist, so the native call only
        /// receives existing paths.
        /// </summary>
        private void ApplyUpdatePB_Click(object sender, EventArgs e)
        {
            string sClientRef = SecurityKeyCB.Text;
            if (sClientRef != "Summation")
            {
                if (D != System.IntPtr.Zero)
                {
                    OpenFileDialog fd = new OpenFileDialog();
                    fd.DefaultExt = "*.dup";
                    fd.InitialDirectory = GetOutputFolder();

                    fd.FileName = sClientRef.Replace(" ", "") + ".dup"; 
                    fd.CheckFileExists = true;
                    fd.Filter = "Remote Update Files(*.DUP;)|*.DUP;";
                    fd.FilterIndex = 0;
                    fd.Title = "Update Security Key";

                    if (fd.ShowDialog() == DialogResult.OK)
                    {
                        string updFullFilename = fd.FileName;
                        string sInfo = "";
                        MessageBoxIcon eIcon = MessageBoxIcon.Information;
                        bool bSuccess = false;

                        try
                        {
                            // An exception counts as a failure, so the user still sees the warning
                            // and the view is still refreshed.
                            bSuccess = CallApplyRemoteUpdate(D, sClientRef, updFullFilename);
                        }
                        catch (Exception ex)
                        {
                            bSuccess = false;
                            Ixmebex.Helpers.WindowsEvent.Log(ex, "Security Tools Apply Update exception");
                        }
                        
                        if (bSuccess)
                        {
                            sInfo = "Dongle Update was Successful.";
                            eIcon = MessageBoxIcon.Information;
                        }
                        else
                        {
                            sInfo = "Dongle Update was unsuccessful.";
                            eIcon = MessageBoxIcon.Warning;
                        }

                        System.Windows.Forms.MessageBox.Show(sInfo, "Update", System.Windows.Forms.MessageBoxButtons.OK, eIcon);
                        // The refresh rereads keys and products with a forced update, so the lists
                        // show what the update changed. Null sender and arguments are accepted
                        // because the handler never reads them.
                        RefreshPB_Click(null, null);
                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Dongle object not initialised.");
                    return;
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Please select the Security Key you wish to update.");
            }
        }

        private void ClosePB_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Rebuilds the key list with a library update while keeping the user's place. The old key
        /// and application texts are saved first, because GetAttachedDongles clears the combo box
        /// and, through the selection change it causes, the list box. Both texts are looked up
        /// again with FindString, which returns the first item that starts with the text, ignoring
        /// case.
        /// </summary>
        private void RefreshPB_Click(object sender, EventArgs e)
        {
            string sSelectedClient = SecurityKeyCB.Text;
            string sSelectedDongle = string.Empty;
            if (ApplicationListBox.SelectedItem != null)
            {
                sSelectedDongle = ApplicationListBox.SelectedItem.ToString();
            }

            if (GetAttachedDongles(true)) // we want an update to get latest info
            {
                bool bSelectionFound = false;
                if (SecurityKeyCB.Items.Count > 0)
                {
                    // If the old key is not found, the first key is selected and the old
                    // application selection is not restored.
                    int iSelected = SecurityKeyCB.FindString(sSelectedClient);
                    if (iSelected >= 0)
                    {
                        SecurityKeyCB.SelectedIndex = iSelected;
                        bSelectionFound = true;
                    }
                    else if (SecurityKeyCB.Items.Count > 0)
                    {
                        SecurityKeyCB.SelectedIndex = 0;
                    }
                }

                // Called explicitly because setting SelectedIndex to the value it already has
                // raises no event, and the application list must be rebuilt from the fresh data
                // either way.
                SecurityKeyCB_SelectedIndexChanged(null, null);

                // The old application is looked up only when the same key came back. Otherwise its
                // text might match an unrelated entry of another key.
                if (bSelectionFound && ApplicationListBox.Items.Count > 0)
                {
                    int iSelected = ApplicationListBox.FindString(sSelectedDongle);
                    if (iSelected >= 0)
                    {
                        ApplicationListBox.SelectedIndex = iSelected;
                    }
                    else if (ApplicationListBox.Items.Count > 0)
                    {
                        ApplicationListBox.SelectedIndex = 0;
                    }
                }
                // Runs even when no application was restored, so the details box matches whichever
                // entry is now selected.
                ApplicationListBox_SelectedIndexChanged(null, null);
            }
        }

        /// <summary>
        /// Parameterless form that serves as the body of the MethodInvoker delegate in
        /// InvokeGetDk2USBDevicesAttached.
        /// </summary>
        private void RefreshPB_Click()
        {
            RefreshPB_Click(null, null);
        }

        /// <summary>
        /// Rebuilds the application list for the selected key. "Summation" switches to the
        /// combined, key-independent queries and to a version range over all keys. Any other text
        /// is passed to the library as the key reference. Both paths refill m_DongleProducts in
        /// step with the list, which the details handler called last depends on.
        /// </summary>
        private void SecurityKeyCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            ApplicationListBox.Items.Clear();
            if (SecurityKeyCB.Text == "Summation")
            {
                GetUniversalDongleApplicationSummary();
                GetDongleVersion();
            }
            else
            {
                GetDongleApplications(SecurityKeyCB.Text);
                GetDongleVersion(SecurityKeyCB.Text);
            }

            ApplicationListBox_SelectedIndexChanged(null, null);
        }

        /// <summary>
        /// Shows details for the selected application. Entries are plain strings, so a product is
        /// found by family and ordinal. The family is the description list that contains the
        /// selected text. iIndex counts the entries of that family up to and including the selected
        /// row. The matching branch then walks m_DongleProducts, counting products of that family's
        /// eType until it reaches the same number. With an empty list nothing runs and the details
        /// box keeps its text.
        /// </summary>
        private void ApplicationListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            string sAppSelected = string.Empty;
            if (ApplicationListBox.SelectedIndex == -1)
            {
                if (ApplicationListBox.Items.Count > 0)
                {
                    // Setting SelectedIndex raises this handler again. The nested call builds the
                    // details for entry 0, and then this call carries on and builds them a second
                    // time.
                    ApplicationListBox.SelectedIndex = 0;
                }
            }

            if ( ApplicationListBox.Items.Count != 0)
            {
                sAppSelected = ApplicationListBox.SelectedItem.ToString();
                int iSelectedPos = ApplicationListBox.SelectedIndex;
                // The box is cleared before any branch runs, so a selection that matches no branch
                // leaves it empty.
                ApplicationInfoTB.Clear();

                #region build application by type type lists
                // Each list holds the texts that EnumSupport returns for the values of one
                // product-type enum. These are the same strings the loaders put into the list box,
                // so checking whether the selected text is in a list decides its family.
                List<string> deNovoProducts = new List<string>(Ixmebex.Helpers.EnumSupport.GetDescriptionAttributesFromEnumType(typeof(Ixmebex.Security.DDS.eDeNovoProductType)));

                List<string> fusionProducts = new List<string>(Ixmebex.Helpers.EnumSupport.GetDescriptionAttributesFromEnumType(typeof(Ixmebex.Security.DDS.eFusionProductType)));

                List<string> insProducts    = new List<string>(Ixmebex.Helpers.EnumSupport.GetDescriptionAttributesFromEnumType(typeof(Ixmebex.Security.DDS.eINSProductType)));

                List<string> surveyProducts = new List<string>(Ixmebex.Helpers.EnumSupport.GetDescriptionAttributesFromEnumType(typeof(Ixmebex.Security.DDS.eSurveyToolType)));

                List<string> timedSimpleProducts = new List<string>(Ixmebex.Helpers.EnumSupport.GetDescriptionAttributesFromEnumType(typeof(Ixmebex.Security.DDS.eTimedSimpleProductType)));

                List<string> metrologyProducts = new List<string>(Ixmebex.Helpers.EnumSupport.GetDescriptionAttributesFromEnumType(typeof(Ixmebex.Security.DDS.eMetrologyProductType)));

                List<string> simProducts = new List<string>(Ixmebex.Helpers.EnumSupport.GetDescriptionAttributesFromEnumType(typeof(Ixmebex.Security.DDS.eSimProductType)));

                List<string> smartProducts = new List<string>(Ixmebex.Helpers.EnumSupport.GetDescriptionAttributesFromEnumType(typeof(Ixmebex.Security.DDS.eSMARTAppProductType)));

                List<string> proteusProducts = new List<string>(Ixmebex.Helpers.EnumSupport.GetDescriptionAttributesFromEnumType(typeof(Ixmebex.Security.DDS.eProteusProductType)));

                List<string> hydroPosAppProducts = new List<string>(Ixmebex.Helpers.EnumSupport.GetDescriptionAttributesFromEnumType(typeof(Ixmebex.Security.DDS.eHydroPosProductType)));

                #endregion

                int iIndex = 0;
                List<string> appProductGroup = null;

                // The tests run in a fixed order and stop at the first family that contains the
                // text, so a description shared by two enums counts as the earlier family.
                if (deNovoProducts.Contains(sAppSelected))
                {
                    appProductGroup = deNovoProducts;
                }
                else if (fusionProducts.Contains(sAppSelected))
                {
                    appProductGroup = fusionProducts;
                }
                else if (insProducts.Contains(sAppSelected))
                {
                    appProductGroup = insProducts;
                }
                else if (timedSimpleProducts.Contains(sAppSelected))
                {
                    appProductGroup = timedSimpleProducts;
                }
                else if (metrologyProducts.Contains(sAppSelected))
                {
                    appProductGroup = metrologyProducts;
                }
                else if (simProducts.Contains(sAppSelected))
                {
                    appProductGroup = simProducts;
                }
                else if (smartProducts.Contains(sAppSelected))
                {
                    appProductGroup = smartProducts;
                }
                else if (proteusProducts.Contains(sAppSelected))
                {
                    appProductGroup = proteusProducts;
                }
                else if (hydroPosAppProducts.Contains(sAppSelected))
                {
                    appProductGroup = hydroPosAppProducts;
                }
                else
                {
                    // A text that belongs to no tested family, such as the fixed names of the
                    // simple applications, forms a one-element group so that the count below still
                    // works.
                    appProductGroup = new List<string>();
                    appProductGroup.Add(sAppSelected);
                }

                // For example, take entries [A, RayTrace, B] where A and B are in the same family,
                // with row 2 selected. A counts 1, RayTrace does not count, B counts 2, and the
                // loop stops at row 2. iIndex is therefore 2, and the second product of that
                // family is shown. The row counter is an Int16, so it reaches at most 32767.
                Int16 ctr = 0;
                foreach (string item in this.ApplicationListBox.Items)
                {
                    if (appProductGroup.Contains(item))
                    {
                        iIndex++;
                    }

                    if (ctr == iSelectedPos)
                    {
                        break;
                    }
                    ctr++;    
                }

                // Each ordinal branch follows one pattern: count the products whose family member
                // reports that family's eType, and render the iIndex-th one. The loop keeps
                // running after the hit, but only one product can have that ordinal, so the text
                // is set only once.
                if (deNovoProducts.Contains(sAppSelected))
                {
                    ctr = 0;
                    foreach (Ixmebex.Security.DDS.Product value in m_DongleProducts)
                    {
                        Ixmebex.Security.DDS.Product p = value;
                        if (p.DeNovoProduct.eType == Ixmebex.Security.DDS.eProductMapType.eDeNovo)
                        {
                            ctr++;
                            if (ctr == iIndex)
                            {
                                ApplicationInfoTB.Text = GetDeNovoProductDetails(p);
                            }
                        }
                    }
                }
                else if (sAppSelected == "Casius5")
                {
                    ApplicationInfoTB.Text = "Casius5 Tool is a software application that optimises the performance and accuracy of Ultra-Short BaseLine (USBL) acoustic positioning systems by accurately calibrating a vessel’s attitude sensors such as Gyros and Vertical Reference Units (VRUs).";
                }
                else if (sAppSelected == "Casius6")
                {
                    ApplicationInfoTB.Text = "Casius6 Tool is an enhanced version of the previous Casius Tool. It is a software application that optimises the performance and accuracy of Ultra-Short BaseLine (USBL) acoustic positioning systems by accurately calibrating a vessel’s attitude sensors such as Gyros and Vertical Reference Units (VRUs).";
                }
                else if (sAppSelected == "RayTrace")
                {
                    ApplicationInfoTB.Text = "RayTrace application is a tool that allows acoustic paths to be calculated, taking into account the ray bending affect that occurs as the acoustic signal is refracted through the water.";
                }
                else if (sAppSelected == "SonSim")
                {
                    ApplicationInfoTB.Text = "The SonSim application is a simulator, that simulates Ixmebex acoustic devices in subsea tracking scenarios.";
                }
                else if (sAppSelected == "SonSim Advanced Features")
                {
                    ApplicationInfoTB.Text = "The SonSim Advanced Features enables advanced functionality in the SonSim application.";
                }
                else if (sAppSelected == "Monitoring Transponder Logger")
                {
                    ApplicationInfoTB.Text = "The Monitoring Transponder Logger application, sets up a Monitoring Transponder for autonomous logging, and retrieves logged data which the user can export.";
                }
                else if (sAppSelected == "HPT Terminal")
                {
                    ApplicationInfoTB.Text = "The HPT Terminal application, is a Terminal designed to work with HPT and Type 6 devices.";
                }
                else if (sAppSelected == "Array Planning Tool")
                {
                    ApplicationInfoTB.Text = "The Array Planning Tool, is an application which allows the positioning of beacons to be optomised for the seabed terrain.";
                }
                else if (sAppSelected == "Data Analysis Tool")
                {
                    ApplicationInfoTB.Text = "The Data Analysis Tool, is an application which allows Marksman/Ranger2 data to be analysed to assist in optimising, issue resolution, and general supporting of the product.";
                }
                else if (sAppSelected == "Tsunami")
                {
                    ApplicationInfoTB.Text = "The Tsunami application, captures data from several Tsunami detection systems, and presents status and alarm information to the client.";
                }
                else if (sAppSelected == "HiPAP Box-in Tool")
                {
                    ApplicationInfoTB.Text = "The HiPAP Box-in Tool, allows box-in calibration data to be collected from a HiPAP system using GGA, SSB and SNS telegrams.";
                }
                else if (sAppSelected == "Sensor View Application")
                {
                    ApplicationInfoTB.Text = "The Sensor View Application obtains sensor information from one or more beacons.";
                }
                else if (sAppSelected == "SE46 Whitelisting")
                {
                    ApplicationInfoTB.Text = "This enables a product installer to install SE46 Whitelisting application";
                }
                else if ((sAppSelected == "ViewPoint") || (sAppSelected =="Wellhead Fatigue Monitoring"))
                {
                    foreach (Ixmebex.Security.DDS.Product value in m_DongleProducts)
                    {
                        Ixmebex.Security.DDS.Product p = value;
                        if (p.FourDNavProduct.eType == Ixmebex.Security.DDS.eProductMapType.e4DNav)
                        {
                            ApplicationInfoTB.Text = GetFourDNavProductDetails(p);
                        }
                    }
                }
                else if (fusionProducts.Contains(sAppSelected))
                {
                    foreach (Ixmebex.Security.DDS.Product value in m_DongleProducts)
                    {
                        Ixmebex.Security.DDS.Product p = value;
                        if (p.FusionProduct.eType == Ixmebex.Security.DDS.eProductMapType.eFusion)
                        {
                            ApplicationInfoTB.Text = GetFusionProductDetails(p);
                        }
                    }
                }
                else if (sAppSelected == "Ranger")
                {
                    foreach (Ixmebex.Security.DDS.Product value in m_DongleProducts)
                    {
                        Ixmebex.Security.DDS.Product p = value;
                        if (p.RangerProduct.eType == Ixmebex.Security.DDS.eProductMapType.eRanger)
                        {
                            ApplicationInfoTB.Text = GetRangerProductDetails(p);
                        }
                    }
                }
                else if (insProducts.Contains(sAppSelected))
                {
                    ctr = 0;
                    foreach (Ixmebex.Security.DDS.Product value in m_DongleProducts)
                    {
                        Ixmebex.Security.DDS.Product p = value;
                        if (p.INSAppsProduct.eType == Ixmebex.Security.DDS.eProductMapType.eINSApps)
                        {
                            ctr++;
                            if (ctr == iIndex)
                            {
                                ApplicationInfoTB.Text = GetINSProductDetails(p);
                            }
                        }
                    }
                }
                else if (surveyProducts.Contains(sAppSelected))
                {
                    ctr = 0;
                    foreach (Ixmebex.Security.DDS.Product value in m_DongleProducts)
                    {
                        Ixmebex.Security.DDS.Product p = value;
                        if (p.SurveyProduct.eType == Ixmebex.Security.DDS.eProductMapType.eSurveyTools)
                        {
                            ctr++;
                            if (ctr == iIndex)
                            {
                                ApplicationInfoTB.Text = GetSurveyToolDetails(p);
                            }
                        }
                    }
                }
                else if (timedSimpleProducts.Contains(sAppSelected))
                {
                    ctr = 0;
                    foreach (Ixmebex.Security.DDS.Product value in m_DongleProducts)
                    {
                        Ixmebex.Security.DDS.Product p = value;
                        if (p.TimedSimpleProduct.eType == Ixmebex.Security.DDS.eProductMapType.eTimedSimple)
                        {
                            ctr++;
                            if (ctr == iIndex)
                            {
                                ApplicationInfoTB.Text = GetTimedSimpleDetails(p);
                            }
                        }
                    }
                }
                else if (metrologyProducts.Contains(sAppSelected))
                {
                    ctr = 0;
                    foreach (Ixmebex.Security.DDS.Product value in m_DongleProducts)
                    {
                        Ixmebex.Security.DDS.Product p = value;
                        if (p.MetrologyProduct.eType == Ixmebex.Security.DDS.eProductMapType.eMetrologyApp)
                        {
                            ctr++;
                            if (ctr == iIndex)
                            {
                                ApplicationInfoTB.Text = GetMetrologyProductDetails(p);
                            }
                        }
                    }
                }
                else if (simProducts.Contains(sAppSelected))
                {
                    ctr = 0;
                    foreach (Ixmebex.Security.DDS.Product value in m_DongleProducts)
                    {
                        Ixmebex.Security.DDS.Product p = value;
                        if (p.SimulatorProduct.eType == Ixmebex.Security.DDS.eProductMapType.eSimApp)
                        {
                            ctr++;

                            if (ctr == iIndex)
                            {
                                ApplicationInfoTB.Text = GetSimulatorProductDetails(p);
                            }
                        }
                    }
                }
                else if (smartProducts.Contains(sAppSelected))
                {
                    ctr = 0;
                    foreach (Ixmebex.Security.DDS.Product value in m_DongleProducts)
                    {
                        Ixmebex.Security.DDS.Product p = value;
                        if (p.SMARTProduct.eType == Ixmebex.Security.DDS.eProductMapType.eSMARTApp)
                        {
                            ctr++;
                            if (ctr == iIndex)
                            {
                                ApplicationInfoTB.Text = GetSMARTProductDetails(p);
                            }
                        }
                    }
                }
                else if (proteusProducts.Contains(sAppSelected))
                {
                    ctr = 0;
                    foreach (Ixmebex.Security.DDS.Product value in m_DongleProducts)
                    {
                        Ixmebex.Security.DDS.Product p = value;
                        if (p.ProteusProduct.eType == Ixmebex.Security.DDS.eProductMapType.eProteus)
                        {
                            ctr++;
                            if (ctr == iIndex)
                            {
                                ApplicationInfoTB.Text = GetProteusProductDetails(p);
                            }
                        }
                    }
                }
                else if (hydroPosAppProducts.Contains(sAppSelected))
                {
                    ctr = 0;
                    foreach (Ixmebex.Security.DDS.Product value in m_DongleProducts)
                    {
                        Ixmebex.Security.DDS.Product p = value;
                        if (p.HydroPosProduct.eType == Ixmebex.Security.DDS.eProductMapType.eHydroPosApp)
                        {
                            ctr++;
                            if (ctr == iIndex)
                            {
                                ApplicationInfoTB.Text = GetHydroPosProductDetails(p);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Details Methods
        /// <summary>
        /// Formats a product as tab-aligned text for the read-only details box. It returns an empty
        /// string unless DeNovoProduct.eType is eDeNovo, so a product of any family can be passed
        /// in. The packs, options, beacons and frequency-band sections appear only when their guard
        /// holds. Inside the options section some flags always print and others print only when
        /// set.
        /// </summary>
        private string GetDeNovoProductDetails(Ixmebex.Security.DDS.Product p)
        {
            string sDetails = string.Empty;
            if (p.DeNovoProduct.eType == Ixmebex.Security.DDS.eProductMapType.eDeNovo)
            {
                // The " Office" suffix attaches straight to the type description in the heading
                // line.
                string sOffice = (p.DeNovoProduct.OfficeVariant) ? " Office" : "";
                string sDeNovoType = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.DeNovoProduct.DeNovoType);
                // Version is stored in hundredths: 250 / 100D is 2.5, and the "0.00" format prints
                // "2.50". The D suffix forces floating-point division, where integer division
                // would give 2.
                string sVersion = string.Format("{0:0.00}", p.DeNovoProduct.Version / 100D);
                string sKeyType = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.DeNovoProduct.DeNovoKeyType);

                // These defaults describe a key that never expires. GetExpiryDetails overwrites
                // them for the other expiry types and leaves them unchanged for types it does not
                // handle.
                string sExpires = "Time unlimited";
                string sExpiresInfo = "n/a";
                string sExpiresType = "Never Expires";

                GetExpiryDetails(p.DeNovoProduct.ExpiryType, p.DeNovoProduct.ExpiryCountDown, p.DeNovoProduct.ExpiryInfo, ref sExpires, ref sExpiresType, ref sExpiresInfo);

                sDetails += sDeNovoType + sOffice + " application settings:-" + System.Environment.NewLine + System.Environment.NewLine;
                sDetails += "Version:\t\t\t" + sVersion + System.Environment.NewLine;
                sDetails += "Key Type:\t\t" + sKeyType + System.Environment.NewLine;
                sDetails += "Expiry Type:\t\t" + sExpiresType + System.Environment.NewLine;
                sDetails += "Expires\tin:\t\t" + sExpires + System.Environment.NewLine;
                // sExpiresInfo is empty only for the fixed-date types, so the indented "set:" line
                // is dropped for them. The default "n/a" still prints for unlimited keys.
                if (sExpiresInfo != "")
                {
                    sDetails += "\tset:\t\t" + sExpiresInfo + System.Environment.NewLine;
                }

                sDetails += System.Environment.NewLine;

                sDetails += "Max Range:\t\t" 
                            + p.DeNovoProduct.MaxRange.ToString() + " (m)" + System.Environment.NewLine;
                sDetails += "Max Targets:\t\t" 
                            + p.DeNovoProduct.MaxTargets.ToString() + System.Environment.NewLine;
                sDetails += "Max Tcvr's:\t\t" 
                            + p.DeNovoProduct.MaxTcvrNum.ToString() + System.Environment.NewLine;
                sDetails += "Max Vehicles:\t\t" 
                            + p.DeNovoProduct.MaxVehicleNum.ToString() + System.Environment.NewLine + System.Environment.NewLine;

                // The packs heading appears only when at least one pack is set, and each pack line
                // then shows True.
                if ((p.DeNovoProduct.ExtendedRangePack == true) || (p.DeNovoProduct.RoboticsPack == true))
                {
                    sDetails += "Selected Packs:-" + System.Environment.NewLine;
                    if (p.DeNovoProduct.ExtendedRangePack == true)
                    {
                        sDetails += "Extended Range:\t\t" 
                                    + p.DeNovoProduct.ExtendedRangePack.ToString() + System.Environment.NewLine;
                    }

                    if (p.DeNovoProduct.RoboticsPack == true)
                    {
                        sDetails += "Robotics:\t\t\t" 
                                    + p.DeNovoProduct.RoboticsPack.ToString() + System.Environment.NewLine;
                    }

                    sDetails += System.Environment.NewLine;
                }

                // This guard lists the flags that open the Enabled options section. USBL,
                // DPFixedFlag, SingleJobOnly, ShowReferenceFrames and PanPort are printed inside
                // the section but cannot open it on their own. A new flag has to be added both to
                // the guard and to the body to appear in every case.
                if ((p.DeNovoProduct.LUSBL == true) || (p.DeNovoProduct.DualRedundant == true) || (p.DeNovoProduct.MRAMS == true)
                    || (p.DeNovoProduct.RiserProfiling == true) || (p.DeNovoProduct.LBL == true) || (p.DeNovoProduct.Geodesy == true)
                    || (p.DeNovoProduct.RemoteControl == true) || (p.DeNovoProduct.Engineering == true) || (p.DeNovoProduct.DPINS == true) 
                    || (p.DeNovoProduct.SubseaINS == true) || (p.DeNovoProduct.Survey == true) || (p.DeNovoProduct.ThirdPartyAttitude == true)
                    || (p.DeNovoProduct.Replay == true) || (p.DeNovoProduct.Reprocess == true) || (p.DeNovoProduct.MultiUser == true)
                    || (p.DeNovoProduct.RawData == true) || (p.DeNovoProduct.ChartBackdrops == true) || (p.DeNovoProduct.PCSerialPorts == true)
                    || (p.DeNovoProduct.OBC == true) || (p.DeNovoProduct.LockJobInTracking == true)
                    || (p.DeNovoProduct.TelemetryTracking == true) || (p.DeNovoProduct.RemoteMonitoring == true)
                    || (p.DeNovoProduct.UDP == true) || (p.DeNovoProduct.DeploymentMachine == true) || (p.DeNovoProduct.AverageFixTool == true)
                    || (p.DeNovoProduct.VehicleRefPoints == true)|| (p.DeNovoProduct.CIS == true))
                {
                    sDetails += "Enabled options:" + System.Environment.NewLine;
                    // The LUSBL, USBL, Dual Redundant, MRAMS, OBC, Geodesy, Remote Control, DP INS
                    // and Subsea INS lines print as True or False whenever the section is open.
                    // The conditional lines in between appear only when their flag is true.
                    sDetails += "LUSBL:\t\t\t" + p.DeNovoProduct.LUSBL.ToString() + System.Environment.NewLine;
                    sDetails += "USBL:\t\t\t" + p.DeNovoProduct.USBL.ToString() + System.Environment.NewLine;
                    sDetails += "Dual Redundant:\t\t" + p.DeNovoProduct.DualRedundant.ToString() + System.Environment.NewLine;
                    sDetails += "MRAMS:\t\t\t" + p.DeNovoProduct.MRAMS.ToString() + System.Environment.NewLine;
                    sDetails += "OBC:\t\t\t" + p.DeNovoProduct.OBC.ToString() + System.Environment.NewLine;
                    if (p.DeNovoProduct.RiserProfiling == true)
                    {
                        sDetails += "Riser Profiling\t\t" + p.DeNovoProduct.RiserProfiling.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.LBL == true)
                    {
                        sDetails += "LBL:\t\t\t" + p.DeNovoProduct.LBL.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.Survey == true)
                    {
                        sDetails += "Survey:\t\t\t" + p.DeNovoProduct.Survey.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.DPFixedFlag == true)
                    {
                        sDetails += "DP Fixed Flag:\t\t" + p.DeNovoProduct.DPFixedFlag.ToString() + System.Environment.NewLine;
                    }
                    sDetails += "Geodesy:\t\t\t" + p.DeNovoProduct.Geodesy.ToString() + System.Environment.NewLine;
                    sDetails += "Remote Control:\t\t" + p.DeNovoProduct.RemoteControl.ToString() + System.Environment.NewLine;
                    if (p.DeNovoProduct.Engineering == true)
                    {
                        sDetails += "Engineering:\t\t" + p.DeNovoProduct.Engineering.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.ThirdPartyAttitude == true)
                    {
                        sDetails += "3rd Party Attitude:\t\t" + p.DeNovoProduct.ThirdPartyAttitude.ToString() + System.Environment.NewLine;
                    }
                    sDetails += "DP INS:\t\t\t" + p.DeNovoProduct.DPINS.ToString() + System.Environment.NewLine;
                    sDetails += "Subsea INS:\t\t" + p.DeNovoProduct.SubseaINS.ToString() + System.Environment.NewLine;
                    if (p.DeNovoProduct.Replay == true)
                    {
                        sDetails += "Replay:\t\t\t" + p.DeNovoProduct.Replay.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.Reprocess == true)
                    {
                        sDetails += "Reprocess:\t\t" + p.DeNovoProduct.Reprocess.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.MultiUser == true)
                    {
                        sDetails += "MultiUser:\t\t\t" + p.DeNovoProduct.MultiUser.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.RawData == true)
                    {
                        sDetails += "RawData:\t\t" + p.DeNovoProduct.RawData.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.PCSerialPorts == true)
                    {
                        sDetails += "PC Serial Ports:\t\t" + p.DeNovoProduct.PCSerialPorts.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.ChartBackdrops == true)
                    {
                        sDetails += "Chart Backdrops:\t\t" + p.DeNovoProduct.ChartBackdrops.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.LockJobInTracking == true)
                    {
                        // This label spans two lines, so the value lines up with the tab column on
                        // the second line.
                        sDetails += "Enforce Job Locking" + System.Environment.NewLine + "during Tracking:\t\t" 
                                    + p.DeNovoProduct.LockJobInTracking.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.SingleJobOnly == true)
                    {
                        sDetails += "Single Job Only:\t\t" 
                                    + p.DeNovoProduct.SingleJobOnly.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.ShowReferenceFrames == true)
                    {
                        sDetails += "Show Reference Frames:\t" 
                                    + p.DeNovoProduct.ShowReferenceFrames.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.TelemetryTracking == true)
                    {
                        sDetails += "Telemetry Tracking:\t\t" 
                                    + p.DeNovoProduct.TelemetryTracking.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.PanPort == true)
                    {
                        sDetails += "Pan Port:\t\t\t" 
                                    + p.DeNovoProduct.PanPort.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.RemoteMonitoring == true)
                    {
                        sDetails += "Remote Monitoring:\t\t" 
                                    + p.DeNovoProduct.RemoteMonitoring.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.UDP == true)
                    {
                        sDetails += "UDP:\t\t\t" 
                                    + p.DeNovoProduct.UDP.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.DeploymentMachine == true)
                    {
                        sDetails += "Deployment Machine:\t" 
                                    + p.DeNovoProduct.DeploymentMachine.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.AverageFixTool == true)
                    {
                        sDetails += "Average Fix Tool:\t\t" 
                                    + p.DeNovoProduct.AverageFixTool.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.VehicleRefPoints == true)
                    {
                        sDetails += "Vehicle Reference Points:\t" 
                                    + p.DeNovoProduct.VehicleRefPoints.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.CIS == true)
                    {
                        sDetails += "CIS:\t\t\t" 
                                    + p.DeNovoProduct.CIS.ToString() + System.Environment.NewLine;
                    }
                }

                // Every beacon flag printed below is also in this guard, so a beacon line never
                // appears without the "Supported Beacons" heading. Listing a flag twice in the
                // guard changes nothing.
                if ((p.DeNovoProduct.C6Beacon == true) || (p.DeNovoProduct.C5Beacon == true) || (p.DeNovoProduct.GC6Beacon == true)
                        || (p.DeNovoProduct.GC5Beacon == true) || (p.DeNovoProduct.DPT6Beacon == true) || (p.DeNovoProduct.DPTBeacon == true)
                        || (p.DeNovoProduct.DPT6iBeacon == true) || (p.DeNovoProduct.DPTiBeacon == true) || (p.DeNovoProduct.WSM6Beacon == true)
                        || (p.DeNovoProduct.WSM6PlusBeacon == true) || (p.DeNovoProduct.AvTrak2Beacon == true) || (p.DeNovoProduct.AvTrak6Beacon == true)
                        || (p.DeNovoProduct.WSMBeacon == true) || (p.DeNovoProduct.WMTBeacon == true) || (p.DeNovoProduct.PVTBeacon == true)
                        || (p.DeNovoProduct.NanoBeacon == true) || (p.DeNovoProduct.SSTBeacon == true) || (p.DeNovoProduct.OBCBeacon == true)
                        || (p.DeNovoProduct.PGTBeacon == true) || (p.DeNovoProduct.AODCBeacon == true) || (p.DeNovoProduct.HPRBcn == true)
                        || (p.DeNovoProduct.BPTBeacon == true) || (p.DeNovoProduct.RovNav6Beacon == true) || (p.DeNovoProduct.RovNav5Beacon == true)
                        || (p.DeNovoProduct.WRTBeacon == true) || (p.DeNovoProduct.PGT6Beacon == true)
                        || (p.DeNovoProduct.C6MegaBeacon == true) || (p.DeNovoProduct.SST6Beacon == true) || (p.DeNovoProduct.LRTBeacon == true)
                        || (p.DeNovoProduct.Avtrack6NanoBeacon == true) || (p.DeNovoProduct.DMBeacon == true) || (p.DeNovoProduct.Release6Beacon == true)
                        || (p.DeNovoProduct.Release6Beacon == true) || (p.DeNovoProduct.SixGOemModem == true)
                    || (p.DeNovoProduct.Nano6Beacon == true))
                {
                    // The leading newline separates the beacon block from the options block or the
                    // limits above it.
                    sDetails += System.Environment.NewLine + "Supported Beacons:-\t" + System.Environment.NewLine;
                    if (p.DeNovoProduct.C6Beacon == true)
                    {
                        sDetails += "Compatt6:\t\t" + p.DeNovoProduct.C6Beacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.C5Beacon == true)
                    {
                        sDetails += "Compatt5:\t\t" + p.DeNovoProduct.C5Beacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.DPT6Beacon == true)
                    {
                        sDetails += "DPT6:\t\t\t" + p.DeNovoProduct.DPT6Beacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.DPTBeacon == true)
                    {
                        sDetails += "DPT:\t\t\t" + p.DeNovoProduct.DPTBeacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.DPT6iBeacon == true)
                    {
                        sDetails += "DPT6i:\t\t\t" + p.DeNovoProduct.DPT6iBeacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.DPTiBeacon == true)
                    {
                        sDetails += "DPTi:\t\t\t" + p.DeNovoProduct.DPTiBeacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.GC6Beacon == true)
                    {
                        sDetails += "GyroCompatt6:\t\t" + p.DeNovoProduct.GC6Beacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.GC5Beacon == true)
                    {
                        sDetails += "GyroCompatt5:\t\t" + p.DeNovoProduct.GC5Beacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.WSM6Beacon == true)
                    {
                        sDetails += "WSM6:\t\t\t" + p.DeNovoProduct.WSM6Beacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.WSM6PlusBeacon == true)
                    {
                        sDetails += "WSM6Plus:\t\t" + p.DeNovoProduct.WSM6PlusBeacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.WSMBeacon == true)
                    {
                        sDetails += "WSM:\t\t\t" + p.DeNovoProduct.WSMBeacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.WMTBeacon == true)
                    {
                        sDetails += "WMT:\t\t\t" + p.DeNovoProduct.WMTBeacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.PVTBeacon == true)
                    {
                        sDetails += "PVT:\t\t\t" + p.DeNovoProduct.PVTBeacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.NanoBeacon == true)
                    {
                        sDetails += "Nano Responder (Obsolete):\t" + p.DeNovoProduct.NanoBeacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.SSTBeacon == true)
                    {
                        sDetails += "SST:\t\t\t" + p.DeNovoProduct.SSTBeacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.OBCBeacon == true)
                    {
                        sDetails += "OBC:\t\t\t" + p.DeNovoProduct.OBCBeacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.PGTBeacon == true)
                    {
                        sDetails += "PGT:\t\t\t" + p.DeNovoProduct.PGTBeacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.AODCBeacon == true)
                    {
                        sDetails += "AODB:\t\t\t" + p.DeNovoProduct.AODCBeacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.BPTBeacon == true)
                    {
                        sDetails += "BPT:\t\t\t" + p.DeNovoProduct.BPTBeacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.AvTrak2Beacon == true)
                    {
                        sDetails += "AvTrak2:\t\t\t" + p.DeNovoProduct.AvTrak2Beacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.AvTrak6Beacon == true)
                    {
                        sDetails += "AvTrak6:\t\t\t" + p.DeNovoProduct.AvTrak6Beacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.HPRBcn == true)
                    {
                        sDetails += "HPR Beacons:\t\t" + p.DeNovoProduct.HPRBcn.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.RovNav6Beacon == true)
                    {
                        sDetails += "RovNav6 Beacon:\t\t" + p.DeNovoProduct.RovNav6Beacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.RovNav5Beacon == true)
                    {
                        sDetails += "RovNav5 Beacon:\t\t" + p.DeNovoProduct.RovNav5Beacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.WRTBeacon == true)
                    {
                        sDetails += "WRT:\t\t\t" + p.DeNovoProduct.WRTBeacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.PGT6Beacon == true)
                    {
                        sDetails += "PGT6:\t\t\t" + p.DeNovoProduct.PGT6Beacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.C6MegaBeacon == true)
                    {
                        sDetails += "Compatt6 Mega:\t\t" + p.DeNovoProduct.C6MegaBeacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.SST6Beacon == true)
                    {
                        sDetails += "SST6:\t\t\t" + p.DeNovoProduct.SST6Beacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.LRTBeacon == true)
                    {
                        sDetails += "LRT:\t\t\t" + p.DeNovoProduct.LRTBeacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.Avtrack6NanoBeacon == true)
                    {
                        sDetails += "Avtrak 6 Nano:\t\t" + p.DeNovoProduct.Avtrack6NanoBeacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.DMBeacon == true)
                    {
                        sDetails += "Deep Marker Beacon:\t" + p.DeNovoProduct.DMBeacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.Release6Beacon == true)
                    {
                        sDetails += "RT 6:\t\t\t" + p.DeNovoProduct.Release6Beacon.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.SixGOemModem == true)
                    {
                        sDetails += "6G OEM Modem:\t\t" + p.DeNovoProduct.SixGOemModem.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.Nano6Beacon == true)
                    {
                        sDetails += "Nano 6:\t\t\t" + p.DeNovoProduct.Nano6Beacon.ToString() + System.Environment.NewLine;
                    }
                }

                // The band heading and its lines appear only for bands that are set, so a product
                // with no band set prints nothing here.
                if ((p.DeNovoProduct.LMFBand == true) || (p.DeNovoProduct.MFBand == true) || (p.DeNovoProduct.HFBand == true))
                {
                    sDetails += System.Environment.NewLine + "Supported Frequency Bands:-\t" + System.Environment.NewLine;
                    if (p.DeNovoProduct.LMFBand == true)
                    {
                        sDetails += "LMF:\t\t\t" + p.DeNovoProduct.LMFBand.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.MFBand == true)
                    {
                        sDetails += "MF:\t\t\t" + p.DeNovoProduct.MFBand.ToString() + System.Environment.NewLine;
                    }
                    if (p.DeNovoProduct.HFBand == true)
                    {
                        sDetails += "HF:\t\t\t" + p.DeNovoProduct.HFBand.ToString() + System.Environment.NewLine;
                    }
                }
                
            }
            return sDetails;
         }

        /// <summary>
        /// Formats a Fusion product the same way, returning an empty string unless
        /// FusionProduct.eType is eFusion.
        /// </summary>
        private string GetFusionProductDetails(Ixmebex.Security.DDS.Product p)
        {
            string sDetails = string.Empty;
            if (p.FusionProduct.eType == Ixmebex.Security.DDS.eProductMapType.eFusion)
            {
                string sFusionType = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.FusionProduct.FusionType);
                // The same hundredths scaling as the DeNovo version: 125 gives "1.25".
                string sVersion = string.Format("{0:0.00}", p.FusionProduct.Version / 100D);
                string sKeyType = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.FusionProduct.FusionKeyType);

                string sExpires = "Time unlimited";
                string sExpiresInfo = "n/a";
                string sExpiresType = "Never Expires";

                GetExpiryDetails(p.FusionProduct.ExpiryType, p.FusionProduct.ExpiryCountDown, p.FusionProduct.ExpiryInfo, ref sExpires, ref sExpiresType, ref sExpiresInfo);

                sDetails += sFusionType + " application settings:-" + System.Environment.NewLine + System.Environment.NewLine;
                sDetails += "Version:\t\t\t" + sVersion + System.Environment.NewLine;
                sDetails += "Key Type:\t\t" + sKeyType + System.Environment.NewLine;
                sDetails += "Expiry Type:\t\t" + sExpiresType + System.Environment.NewLine;
                sDetails += "Expires\tin:\t\t" + sExpires + System.Environment.NewLine;
                if (sExpiresInfo != "")
                {
                    sDetails += "\tset:\t\t" + sExpiresInfo + System.Environment.NewLine;
                }

                sDetails += System.Environment.NewLine;

                // The DVL, INS and PSON range lines print together, as True or False, whenever any
                // of the three is set. The remaining flags each print a line only when true and
                // have no heading of their own.
                if ((p.FusionProduct.DVL == true) || (p.FusionProduct.INS == true) || (p.FusionProduct.PSONRNG == true))
                {
                    sDetails += "Enabled options:" + System.Environment.NewLine;
                    sDetails += "DVL:\t\t\t" + p.FusionProduct.DVL.ToString() + System.Environment.NewLine;
                    sDetails += "INS:\t\t\t" + p.FusionProduct.INS.ToString() + System.Environment.NewLine;
                    sDetails += "PSON Range Report:\t" + p.FusionProduct.PSONRNG.ToString() + System.Environment.NewLine;
                }
                if (p.FusionProduct.BlueMarble == true)
                {
                    sDetails += "Blue Marble Geodesy:\t" + p.FusionProduct.BlueMarble.ToString() + System.Environment.NewLine;
                }
                if (p.FusionProduct.EPSGGeodesy == true)
                {
                    sDetails += "EPSG Geodesy:\t\t" + p.FusionProduct.EPSGGeodesy.ToString() + System.Environment.NewLine;
                }
                if (p.FusionProduct.SimMode == true)
                {
                    sDetails += "Simulator Mode:\t\t" + p.FusionProduct.SimMode.ToString() + System.Environment.NewLine;
                }
                if (p.FusionProduct.MaxRangeUnlimited == true)
                {
                    sDetails += "Max Range Unlimited:\t" + p.FusionProduct.MaxRangeUnlimited.ToString() + System.Environment.NewLine;
                }
                if (p.FusionProduct.Diagnostics == true)
                {
                    sDetails += "Diagnostics:\t\t" + p.FusionProduct.Diagnostics.ToString() + System.Environment.NewLine;
                    
                }
            }
            return sDetails;
        }

        /// <summary>
        /// Formats a 4DNav product. The heading name depends on e4DNavType:
        /// WellheadFatigueMonitoring gives that name and every other value gives "Viewpoint". The
        /// Type line shows the enum's description text.
        /// </summary>
        private string GetFourDNavProductDetails(Ixmebex.Security.DDS.Product p)
        {
            string sDetails = string.Empty;
            if (p.FourDNavProduct.eType == Ixmebex.Security.DDS.eProductMapType.e4DNav)
            {
                string sProduct = "Viewpoint";
                if (p.FourDNavProduct.e4DNavType == Ixmebex.Security.DDS.e4DNavProductType.WellheadFatigueMonitoring)
                {
                    sProduct = "Wellhead Fatigue Monitoring";
                }
                string s4DNavType = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.FourDNavProduct.e4DNavType);
                string sKeyType = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.FourDNavProduct.FourDNavKeyType);

                string sExpires = "Time unlimited";
                string sExpiresInfo = "n/a";
                string sExpiresType = "Never Expires";

                GetExpiryDetails(p.FourDNavProduct.ExpiryType, p.FourDNavProduct.ExpiryCountDown, p.FourDNavProduct.ExpiryInfo, ref sExpires, ref sExpiresType, ref sExpiresInfo);

                sDetails += sProduct + " application settings:-" + System.Environment.NewLine + System.Environment.NewLine;
                sDetails += "Type:\t\t" + s4DNavType + System.Environment.NewLine;
                sDetails += "Key Type:\t" + sKeyType + System.Environment.NewLine;
                sDetails += "Expiry Type:\t" + sExpiresType + System.Environment.NewLine;
                sDetails += "Expires\tin:\t" + sExpires + System.Environment.NewLine;
                if (sExpiresInfo != "")
                {
                    sDetails += "\tset:\t" + sExpiresInfo + System.Environment.NewLine;
                }
                sDetails += System.Environment.NewLine;

            }
            return sDetails;
        }

        /// <summary>
        /// Derives a variant name from eight feature flags, then prints the expiry, the variant
        /// heading, each enabled feature and the tracking limit. The layout differs from the other
        /// formatters: expiry comes first after two blank lines, and the variant name heads the
        /// feature list rather than the text.
        /// </summary>
        private string GetRangerProductDetails(Ixmebex.Security.DDS.Product p)
        {
            string sDetails = string.Empty;
            if (p.RangerProduct.eType == Ixmebex.Security.DDS.eProductMapType.eRanger)
            {
                string sRangerType = "Ranger";
                string sMaxTrackingTpdr = p.RangerProduct.MaxTrackTpdr.ToString();

                bool bMFTcvrs = p.RangerProduct.MFTcvrs;
                bool bCompatts = p.RangerProduct.Compatts;
                bool bScoutTcvrs = p.RangerProduct.ScoutTcvrs;
                bool bMFSonChannels = p.RangerProduct.MFSonChannels;
                bool bHFSonChannels = p.RangerProduct.HFSonChannels;
                bool bHPRChannels = p.RangerProduct.HPRChannels;
                bool bPingStacking = p.RangerProduct.PingStacking;
                bool bMaxRangeUnlimited = p.RangerProduct.RgrMaxRangeUnlimited;
                bool bDiagnostics = p.RangerProduct.RgrDiagnostics;

                // The first matching pattern wins. For example, with MFTcvrs, Compatts,
                // MFSonChannels and HPRChannels true and the other four false, the all-true test
                // fails and the second pattern matches, giving "Ranger MF USBL (Legacy)". The HF
                // pattern ignores HFSonChannels, RgrDiagnostics takes part in no pattern, and any
                // combination not listed falls through to "Ranger USBL".
                if ((bMFTcvrs == true) && (bCompatts == true) && (bScoutTcvrs == true) && (bMFSonChannels == true) 
                    && (bHFSonChannels == true) && (bHPRChannels == true) && (bPingStacking == true) && (bMaxRangeUnlimited == true))// all True
                {
                    sRangerType = "Ranger Pro USBL";
                }
                else if ((bMFTcvrs == true) && (bCompatts == true) && (bScoutTcvrs == false) && (bMFSonChannels == true) 
                    && (bHFSonChannels == false) && (bHPRChannels == true) && (bPingStacking == false) && (bMaxRangeUnlimited == false))
                {
                    sRangerType = "Ranger MF USBL (Legacy)";
                }
                else if ((bMFTcvrs == false) && (bCompatts == false) && (bScoutTcvrs == true) && (bMFSonChannels == false) 
                    && (bHPRChannels == false) && (bPingStacking == false) && (bMaxRangeUnlimited == false))
                {
                    sRangerType = "Ranger HF USBL";
                }
                else if ((bMFTcvrs == true) && (bCompatts == false) && (bScoutTcvrs == false) && (bMFSonChannels == false) 
                    && (bHFSonChannels == false) && (bHPRChannels == false) && (bPingStacking == false) && (bMaxRangeUnlimited == false))
                {
                    sRangerType = "Sentinel PAN Emulator";
                }
                else // for any other combination
                {
                    sRangerType = "Ranger USBL";
                }

                sDetails += System.Environment.NewLine;
                sDetails += System.Environment.NewLine;
               
                //get expiry details
                string sExpires = "Time unlimited";
                string sExpiresInfo = "n/a";
                string sExpiresType = "Never Expires";

                GetExpiryDetails(p.RangerProduct.ExpiryType, p.RangerProduct.ExpiryCountDown, p.RangerProduct.ExpiryInfo, ref sExpires, ref sExpiresType, ref sExpiresInfo);

                sDetails += "Expiry Type:\t" + sExpiresType + System.Environment.NewLine;
                sDetails += "Expires\tin:\t" + sExpires + System.Environment.NewLine;
                if (sExpiresInfo != "")
                {
                    sDetails += "\tset:\t" + sExpiresInfo + System.Environment.NewLine;
                }

                sDetails += System.Environment.NewLine;

                sDetails += sRangerType + " application enabled features:-" + System.Environment.NewLine + System.Environment.NewLine;

                if (bMFTcvrs == true)
                {
                    sDetails += "MF Tranceivers" + System.Environment.NewLine;
                }
                if (bCompatts == true)
                {
                    sDetails += "Compatts" + System.Environment.NewLine;
                }
                if (bScoutTcvrs == true)
                {
                    sDetails += "Scout Tranceivers" + System.Environment.NewLine;
                }
                if (bMFSonChannels == true)
                {
                    sDetails += "MF Ixmebex Channels" + System.Environment.NewLine;
                }
                if (bHFSonChannels == true)
                {
                    sDetails += "HF Ixmebex Channels" + System.Environment.NewLine;
                }
                if (bHPRChannels == true)
                {
                    sDetails += "HPR Channels" + System.Environment.NewLine;
                }
                if (bPingStacking == true)
                {
                    sDetails += "Ping Stacking" + System.Environment.NewLine;
                }
                if (bMaxRangeUnlimited == true)
                {
                    sDetails += "Max Range Unlimited" + System.Environment.NewLine;
                }
                if (bDiagnostics == true)
                {
                    sDetails += "Diagnostics" + System.Environment.NewLine + System.Environment.NewLine;
                }

                // The last line has no trailing newline, unlike the other formatters.
                sDetails += "Maximum Tracking Transponders:\t" + sMaxTrackingTpdr;
            }
            return sDetails;
        }

        /// <summary>
        /// Formats an INS application product. Eight option lines print together as True or False
        /// when any of the ten guarded flags is set. Engineering and Metrology print only when
        /// true.
        /// </summary>
        private string GetINSProductDetails(Ixmebex.Security.DDS.Product p)
        {
            string sDetails = string.Empty;
            if (p.INSAppsProduct.eType == Ixmebex.Security.DDS.eProductMapType.eINSApps)
            {
                string sINSAppType = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.INSAppsProduct.INSAppType);
                string sKeyType = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.INSAppsProduct.INSAppKeyType);

                string sExpires = "Time unlimited";
                string sExpiresInfo = "n/a";
                string sExpiresType = "Never Expires";

                GetExpiryDetails(p.INSAppsProduct.ExpiryType, p.INSAppsProduct.ExpiryCountDown, p.INSAppsProduct.ExpiryInfo, ref sExpires, ref sExpiresType, ref sExpiresInfo);

                sDetails += sINSAppType + " application settings:-" + System.Environment.NewLine + System.Environment.NewLine;
                sDetails += "Key Type:\t" + sKeyType + System.Environment.NewLine;
                sDetails += "Expiry Type:\t" + sExpiresType + System.Environment.NewLine;
                sDetails += "Expires\tin:\t" + sExpires + System.Environment.NewLine;
                if (sExpiresInfo != "")
                {
                    sDetails += "\tset:\t" + sExpiresInfo + System.Environment.NewLine;
                }

                sDetails += System.Environment.NewLine;

                if ((p.INSAppsProduct.USBL == true) 
                    || (p.INSAppsProduct.LBL == true) 
                    || (p.INSAppsProduct.GPS == true) 
                    || (p.INSAppsProduct.ExtPosition == true) 
                    || (p.INSAppsProduct.DVL == true) 
                    || (p.INSAppsProduct.Pressure == true)
                    || (p.INSAppsProduct.Engineering == true)
                    || (p.INSAppsProduct.ZUPT == true)
                    || (p.INSAppsProduct.ZMD == true)
                    || (p.INSAppsProduct.Metrology == true))
                {
                    sDetails += "Enabled options:" + System.Environment.NewLine;
                    sDetails += "USBL:\t\t" + p.INSAppsProduct.USBL.ToString() + System.Environment.NewLine;
                    sDetails += "LBL:\t\t" + p.INSAppsProduct.LBL.ToString() + System.Environment.NewLine;
                    sDetails += "DVL:\t\t" + p.INSAppsProduct.DVL.ToString() + System.Environment.NewLine;
                    sDetails += "Pressure:\t\t" + p.INSAppsProduct.Pressure.ToString() + System.Environment.NewLine;
                    sDetails += "GPS:\t\t" + p.INSAppsProduct.GPS.ToString() + System.Environment.NewLine;
                    sDetails += "ZUPT:\t\t" + p.INSAppsProduct.ZUPT.ToString() + System.Environment.NewLine;
                    sDetails += "ZMD:\t\t" + p.INSAppsProduct.ZMD.ToString() + System.Environment.NewLine;
                    sDetails += "External Position:\t" + p.INSAppsProduct.ExtPosition.ToString() + System.Environment.NewLine;
                    
                    if (p.INSAppsProduct.Engineering == true)
                    {
                        sDetails += "Engineering:\t" + p.INSAppsProduct.Engineering.ToString() + System.Environment.NewLine;
                    }
                    if (p.INSAppsProduct.Metrology == true)
                    {
                        sDetails += "Metrology:\t" + p.INSAppsProduct.Metrology.ToString() + System.Environment.NewLine;
                    }
                }

                // Only the SPRINT type adds a Sensor line, formatted by the value's own ToString.
                if (p.INSAppsProduct.INSAppType == Ixmebex.Security.DDS.eINSProductType.SPRINT)
                {
                    sDetails += System.Environment.NewLine;
                    sDetails += "Sensor:\t\t" + p.INSAppsProduct.Sensor.ToString() + System.Environment.NewLine;
                }
            }
            return sDetails;
        }

        /// <summary>
        /// Survey tools carry only a type, a key type and an expiry, so their text is just the
        /// common header block.
        /// </summary>
        private string GetSurveyToolDetails(Ixmebex.Security.DDS.Product p)
        {
            string sDetails = string.Empty;
            if (p.SurveyProduct.eType == Ixmebex.Security.DDS.eProductMapType.eSurveyTools)
            {
                string sSurveyToolsType = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.SurveyProduct.SurveyToolType);
                string sKeyType = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.SurveyProduct.SurveyToolKeyType);

                string sExpires = "Time unlimited";
                string sExpiresInfo = "n/a";
                string sExpiresType = "Never Expires";

                GetExpiryDetails(p.SurveyProduct.ExpiryType, p.SurveyProduct.ExpiryCountDown, p.SurveyProduct.ExpiryInfo, ref sExpires, ref sExpiresType, ref sExpiresInfo);

                sDetails += sSurveyToolsType + " application settings:-" + System.Environment.NewLine + System.Environment.NewLine;
                sDetails += "Key Type:\t" + sKeyType + System.Environment.NewLine;
                sDetails += "Expiry Type:\t" + sExpiresType + System.Environment.NewLine;
                sDetails += "Expires\tin:\t" + sExpires + System.Environment.NewLine;
                if (sExpiresInfo != "")
                {
                    sDetails += "\tset:\t" + sExpiresInfo + System.Environment.NewLine;
                }
                sDetails += System.Environment.NewLine;
            }
            return sDetails;
        }

        /// <summary>
        /// Timed simple products also have only the common header block. Their type comes from
        /// eTimedSimpleProduct, not from a field named after the family.
        /// </summary>
        private string GetTimedSimpleDetails(Ixmebex.Security.DDS.Product p)
        {
            string sDetails = string.Empty;
            if (p.TimedSimpleProduct.eType == Ixmebex.Security.DDS.eProductMapType.eTimedSimple)
            {
                string sTimedSimpleType = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.TimedSimpleProduct.eTimedSimpleProduct);
                string sKeyType = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.TimedSimpleProduct.TimedSimpleKeyType);

                string sExpires = "Time unlimited";
                string sExpiresInfo = "n/a";
                string sExpiresType = "Never Expires";

                GetExpiryDetails(p.TimedSimpleProduct.ExpiryType, p.TimedSimpleProduct.ExpiryCountDown, p.TimedSimpleProduct.ExpiryInfo, ref sExpires, ref sExpiresType, ref sExpiresInfo);

                sDetails += sTimedSimpleType + " application settings:-" + System.Environment.NewLine + System.Environment.NewLine;
                sDetails += "Key Type:\t" + sKeyType + System.Environment.NewLine;
                sDetails += "Expiry Type:\t" + sExpiresType + System.Environment.NewLine;
                sDetails += "Expires\tin:\t" + sExpires + System.Environment.NewLine;
                if (sExpiresInfo != "")
                {
                    sDetails += "\tset:\t" + sExpiresInfo + System.Environment.NewLine;
                }
                sDetails += System.Environment.NewLine;
            }
            return sDetails;
        }
        
        /// <summary>
        /// Formats a metrology product. Five option lines print as True or False when any guarded
        /// flag is set, and Engineering adds a line only when true.
        /// </summary>
        private string GetMetrologyProductDetails(Ixmebex.Security.DDS.Product p)
        {
            string sDetails = string.Empty;
            if (p.MetrologyProduct.eType == Ixmebex.Security.DDS.eProductMapType.eMetrologyApp)
            {
                string sMetrologyProductType = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.MetrologyProduct.MetrologyAppType);
                string sKeyType = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.MetrologyProduct.MetrologyAppKeyType);

                string sExpires = "Time unlimited";
                string sExpiresInfo = "n/a";
                string sExpiresType = "Never Expires";

                GetExpiryDetails(p.MetrologyProduct.ExpiryType, p.MetrologyProduct.ExpiryCountDown, p.MetrologyProduct.ExpiryInfo, ref sExpires, ref sExpiresType, ref sExpiresInfo);

                sDetails += sMetrologyProductType + " application settings:-" + System.Environment.NewLine + System.Environment.NewLine;
                sDetails += "Key Type:\t" + sKeyType + System.Environment.NewLine;
                sDetails += "Expiry Type:\t" + sExpiresType + System.Environment.NewLine;
                sDetails += "Expires\tin:\t" + sExpires + System.Environment.NewLine;
                if (sExpiresInfo != "")
                {
                    sDetails += "\tset:\t" + sExpiresInfo + System.Environment.NewLine;
                }

                sDetails += System.Environment.NewLine;

                if ((p.MetrologyProduct.Planning == true) 
                    || (p.MetrologyProduct.DataCollection == true)
                    || (p.MetrologyProduct.ViewData == true) 
                    || (p.MetrologyProduct.Calculation == true) 
                    || (p.MetrologyProduct.Reporting == true)
                    || (p.MetrologyProduct.Engineering == true))
                {
                    sDetails += "Enabled options:" + System.Environment.NewLine;
                    sDetails += "Planning:\t\t" + p.MetrologyProduct.Planning.ToString() + System.Environment.NewLine;
                    sDetails += "Data Collection:\t" + p.MetrologyProduct.DataCollection.ToString() + System.Environment.NewLine;
                    sDetails += "View Data:\t" + p.MetrologyProduct.ViewData.ToString() + System.Environment.NewLine;
                    sDetails += "Calculation:\t" + p.MetrologyProduct.Calculation.ToString() + System.Environment.NewLine;
                    sDetails += "Reporting:\t" + p.MetrologyProduct.Reporting.ToString() + System.Environment.NewLine;

                    if (p.MetrologyProduct.Engineering == true)
                    {
                        sDetails += "Engineering:\t" + p.MetrologyProduct.Engineering.ToString() + System.Environment.NewLine; 
                    }
                }
            }
            return sDetails;
        }
 
        /// <summary>
        /// Formats a simulator product. The Transceivers, Beacons, Telegrams and Tools headings
        /// print unconditionally, and only the true flags under them add lines, so a heading can
        /// stand with no entries. The Miscellaneous heading appears only together with Engineering.
        /// </summary>
        private string GetSimulatorProductDetails(Ixmebex.Security.DDS.Product p)
        {
            string sDetails = string.Empty;
            if (p.SimulatorProduct.eType == Ixmebex.Security.DDS.eProductMapType.eSimApp)
            {
                string sSimProductType = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.SimulatorProduct.SIMAppType);
                string sKeyType = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.SimulatorProduct.SIMAppKeyType);

                string sExpires = "Time unlimited";
                string sExpiresInfo = "n/a";
                string sExpiresType = "Never Expires";

                GetExpiryDetails(p.SimulatorProduct.ExpiryType, p.SimulatorProduct.ExpiryCountDown, p.SimulatorProduct.ExpiryInfo, ref sExpires, ref sExpiresType, ref sExpiresInfo);

                sDetails += sSimProductType + " application settings:-" + System.Environment.NewLine + System.Environment.NewLine;
                sDetails += "Key Type:\t" + sKeyType + System.Environment.NewLine;
                sDetails += "Expiry Type:\t" + sExpiresType + System.Environment.NewLine;
                sDetails += "Expires\tin:\t" + sExpires + System.Environment.NewLine;
                if (sExpiresInfo != "")
                {
                    sDetails += "\tset:\t" + sExpiresInfo + System.Environment.NewLine;
                }

                sDetails += System.Environment.NewLine;

                sDetails += "Supported Transceivers:" + System.Environment.NewLine;
                if (p.SimulatorProduct.TcvrHPT == true)
                {
                    sDetails += "HPT:\t\t" + p.SimulatorProduct.TcvrHPT.ToString() + System.Environment.NewLine;
                }
                if (p.SimulatorProduct.TcvrHPTModem == true)
                {
                    sDetails += "HPT (Modem):\t" + p.SimulatorProduct.TcvrHPTModem.ToString() + System.Environment.NewLine;
                }
                if (p.SimulatorProduct.TcvrAvTrak6 == true)
                {
                    sDetails += "AvTrak6:\t\t" + p.SimulatorProduct.TcvrAvTrak6.ToString() + System.Environment.NewLine;
                }
                if (p.SimulatorProduct.TcvrDunker6 == true)
                {
                    sDetails += "Dunker6:\t\t" + p.SimulatorProduct.TcvrDunker6.ToString() + System.Environment.NewLine;
                }
                if (p.SimulatorProduct.TcvrDunker6Modem == true)
                {
                    sDetails += "Dunker6 (Modem):\t" + p.SimulatorProduct.TcvrDunker6Modem.ToString() + System.Environment.NewLine;
                }
                if (p.SimulatorProduct.TcvrRovNav6 == true)
                {
                    sDetails += "RovNav6:\t" + p.SimulatorProduct.TcvrRovNav6.ToString() + System.Environment.NewLine;
                }

                sDetails += System.Environment.NewLine;

                sDetails += "Supported Beacons:" + System.Environment.NewLine;
                if (p.SimulatorProduct.BeaconC6 == true)
                {
                    sDetails += "C6:\t\t" + p.SimulatorProduct.BeaconC6.ToString() + System.Environment.NewLine;
                }
                if (p.SimulatorProduct.BeaconAMT == true)
                {
                    sDetails += "AMT:\t\t" + p.SimulatorProduct.BeaconAMT.ToString() + System.Environment.NewLine;
                }
                if (p.SimulatorProduct.BeaconDPT == true)
                {
                    sDetails += "DPT:\t\t" + p.SimulatorProduct.BeaconDPT.ToString() + System.Environment.NewLine;
                }
                if (p.SimulatorProduct.BeaconGC6 == true)
                {
                    sDetails += "GyroCompatt6:\t" + p.SimulatorProduct.BeaconGC6.ToString() + System.Environment.NewLine;
                }
                if (p.SimulatorProduct.BeaconWMT == true)
                {
                    sDetails += "WMT:\t\t" + p.SimulatorProduct.BeaconWMT.ToString() + System.Environment.NewLine;
                }
                if (p.SimulatorProduct.BeaconWSM6Plus == true)
                {
                    sDetails += "WSM6Plus:\t" + p.SimulatorProduct.BeaconWSM6Plus.ToString() + System.Environment.NewLine;
                }
                if (p.SimulatorProduct.BeaconAODC == true)
                {
                    sDetails += "AODC:\t\t" + p.SimulatorProduct.BeaconAODC.ToString() + System.Environment.NewLine;
                }
                if (p.SimulatorProduct.BeaconHPR300 == true)
                {
                    sDetails += "HPR300:\t\t" + p.SimulatorProduct.BeaconHPR300.ToString() + System.Environment.NewLine;
                }
                if (p.SimulatorProduct.BeaconHPR400 == true)
                {
                    sDetails += "HPR400:\t\t" + p.SimulatorProduct.BeaconHPR400.ToString() + System.Environment.NewLine;
                }
                if (p.SimulatorProduct.BeaconSST == true)
                {
                    sDetails += "SST:\t\t" + p.SimulatorProduct.BeaconSST.ToString() + System.Environment.NewLine;
                }
                if (p.SimulatorProduct.BeaconWSM6 == true)
                {
                    sDetails += "WSM6:\t\t" + p.SimulatorProduct.BeaconWSM6.ToString() + System.Environment.NewLine;
                }

                sDetails += System.Environment.NewLine;
                sDetails += "Supported Telegrams:" + System.Environment.NewLine;
                if (p.SimulatorProduct.TelegramAttitude == true)
                {
                    sDetails += "Attitude:\t\t" + p.SimulatorProduct.TelegramAttitude.ToString() + System.Environment.NewLine;
                }
                if (p.SimulatorProduct.TelegramGNSS == true)
                {
                    sDetails += "GNSS:\t\t" + p.SimulatorProduct.TelegramGNSS.ToString() + System.Environment.NewLine;
                }
                if (p.SimulatorProduct.TelegramHeading == true)
                {
                    sDetails += "Heading:\t\t" + p.SimulatorProduct.TelegramHeading.ToString() + System.Environment.NewLine;
                }

                sDetails += System.Environment.NewLine;
                sDetails += "Supported Tools:" + System.Environment.NewLine;
                if (p.SimulatorProduct.Noise == true)
                {
                    sDetails += "Noise:\t\t" + p.SimulatorProduct.Noise.ToString() + System.Environment.NewLine;
                }
                if (p.SimulatorProduct.Environment == true)
                {
                    sDetails += "Environment:\t" + p.SimulatorProduct.Environment.ToString() + System.Environment.NewLine;
                }
                if (p.SimulatorProduct.ToolsManualCmd == true)
                {
                    sDetails += "Manual Command:\t" + p.SimulatorProduct.ToolsManualCmd.ToString() + System.Environment.NewLine;
                }
                
                sDetails += System.Environment.NewLine;
           
                if (p.SimulatorProduct.Engineering == true)
                {
                    sDetails += "Miscellaneous:" + System.Environment.NewLine;
                    sDetails += "Engineering:\t" + p.SimulatorProduct.Engineering.ToString() + System.Environment.NewLine;
                }
            }
            return sDetails;
        }

        /// <summary>
        /// Formats a SMART product: the common header, plus a Features block only when Engineering
        /// is set.
        /// </summary>
        private string GetSMARTProductDetails(Ixmebex.Security.DDS.Product p)
        {
            string sDetails = string.Empty;
            if (p.SMARTProduct.eType == Ixmebex.Security.DDS.eProductMapType.eSMARTApp)
            {
                string sSMARTProductType = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.SMARTProduct.SMARTAppType);
                string sKeyType = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.SMARTProduct.SMARTAppKeyType);

                string sExpires = "Time unlimited";
                string sExpiresInfo = "n/a";
                string sExpiresType = "Never Expires";

                GetExpiryDetails(p.SMARTProduct.ExpiryType, p.SMARTProduct.ExpiryCountDown, p.SMARTProduct.ExpiryInfo, ref sExpires, ref sExpiresType, ref sExpiresInfo);

                sDetails += sSMARTProductType + " application settings:-" + System.Environment.NewLine + System.Environment.NewLine;
                sDetails += "Key Type:\t" + sKeyType + System.Environment.NewLine;
                sDetails += "Expiry Type:\t" + sExpiresType + System.Environment.NewLine;
                sDetails += "Expires\tin:\t" + sExpires + System.Environment.NewLine;
                if (sExpiresInfo != "")
                {
                    sDetails += "\tset:\t" + sExpiresInfo + System.Environment.NewLine;
                }

                sDetails += System.Environment.NewLine;

                if (p.SMARTProduct.Engineering == true)
                {
                    sDetails += "Features:" + System.Environment.NewLine;
                    sDetails += "Engineering:\t" + p.SMARTProduct.Engineering.ToString() + System.Environment.NewLine;
                }
            }

            return sDetails;
        }

        /// <summary>
        /// Formats a Proteus product: the header with version, the numeric limits, then packs,
        /// options, aiding and navigation instruments. Packs and options print all their lines as
        /// True or False once any guarded flag is set. The aiding and instrument sections list only
        /// the true flags.
        /// </summary>
        private string GetProteusProductDetails(Ixmebex.Security.DDS.Product p)
        {
            string sDetails = string.Empty;
            if (p.ProteusProduct.eType == Ixmebex.Security.DDS.eProductMapType.eProteus)
            {
                string sProteusType = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.ProteusProduct.ProteusType);
                // The same hundredths scaling as the other versions: 310 gives "3.10".
                string sVersion = string.Format("{0:0.00}", p.ProteusProduct.Version / 100D);
                string sKeyType = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.ProteusProduct.ProteusKeyType);

                string sExpires = "Time unlimited";
                string sExpiresInfo = "n/a";
                string sExpiresType = "Never Expires";

                GetExpiryDetails(p.ProteusProduct.ExpiryType, p.ProteusProduct.ExpiryCountDown, p.ProteusProduct.ExpiryInfo, ref sExpires, ref sExpiresType, ref sExpiresInfo);

                sDetails += sProteusType + " application settings:-" + System.Environment.NewLine + System.Environment.NewLine;
                sDetails += "Version:\t\t" + sVersion + System.Environment.NewLine;
                sDetails += "Key Type:\t" + sKeyType + System.Environment.NewLine;
                sDetails += "Expiry Type:\t" + sExpiresType + System.Environment.NewLine;
                sDetails += "Expires\tin:\t" + sExpires + System.Environment.NewLine;
                if (sExpiresInfo != "")
                {
                    sDetails += "\tset:\t" + sExpiresInfo + System.Environment.NewLine;
                }

                sDetails += System.Environment.NewLine;

                sDetails += "Max Range:\t" 
                            + p.ProteusProduct.MaxRange.ToString() + " (m)" + System.Environment.NewLine;
                sDetails += "Max Targets:\t" 
                            + p.ProteusProduct.MaxTargets.ToString() + System.Environment.NewLine;
                sDetails += "Max Tcvr's:\t" 
                            + p.ProteusProduct.MaxTcvrNum.ToString() + System.Environment.NewLine;
                sDetails += "Max Vehicles:\t" 
                            + p.ProteusProduct.MaxVehiclesNum.ToString() + System.Environment.NewLine;
                // The "Max INS's" label shows MaxLodestarNum.
                sDetails += "Max INS's:\t" 
                            + p.ProteusProduct.MaxLodestarNum.ToString() + System.Environment.NewLine;
                sDetails += "Max DVL's:\t" 
                            + p.ProteusProduct.MaxDVLNum.ToString() + System.Environment.NewLine + System.Environment.NewLine;

                if ((p.ProteusProduct.INSUsblPack == true) 
                    || (p.ProteusProduct.INSLblPack == true) 
                    || (p.ProteusProduct.LBLPack == true) 
                    || (p.ProteusProduct.OfficeVariant == true))
                {
                    sDetails += "Enabled Packs:" + System.Environment.NewLine;
                    sDetails += "INS USBL:\t" + p.ProteusProduct.INSUsblPack.ToString() + System.Environment.NewLine;
                    sDetails += "INS LBL:\t\t" + p.ProteusProduct.INSLblPack.ToString() + System.Environment.NewLine;
                    sDetails += "LBL:\t\t" + p.ProteusProduct.LBLPack.ToString() + System.Environment.NewLine;
                    sDetails += "Office:\t\t" + p.ProteusProduct.OfficeVariant.ToString() + System.Environment.NewLine;
                }

                sDetails += System.Environment.NewLine;

                if ((p.ProteusProduct.Engineering == true)
                    || (p.ProteusProduct.BeaconsTable == true)
                    || (p.ProteusProduct.LocationsTable == true)
                    || (p.ProteusProduct.AcousticDiagView == true)
                    || (p.ProteusProduct.Legacy == true)
                    || (p.ProteusProduct.SysTimeSync == true)
                    || (p.ProteusProduct.BaselineCalibration == true)
                    || (p.ProteusProduct.SLAMCalibration == true)
                    || (p.ProteusProduct.SDM == true))
                {
                    sDetails += "Enabled options:" + System.Environment.NewLine;
                    sDetails += "Beacons Table:\t\t" + p.ProteusProduct.BeaconsTable.ToString() + System.Environment.NewLine;
                    sDetails += "Locations Table:\t\t" + p.ProteusProduct.LocationsTable.ToString() + System.Environment.NewLine;
                    sDetails += "Acoustics Diagnostic View:\t" + p.ProteusProduct.AcousticDiagView.ToString() + System.Environment.NewLine;
                    sDetails += "Legacy Beacons:\t\t" + p.ProteusProduct.Legacy.ToString() + System.Environment.NewLine;
                    sDetails += "System Time Sync:\t\t" + p.ProteusProduct.SysTimeSync.ToString() + System.Environment.NewLine;
                    sDetails += "SDM:\t\t\t" + p.ProteusProduct.SDM.ToString() + System.Environment.NewLine;
                    sDetails += "Baseline Calibration:\t\t" + p.ProteusProduct.BaselineCalibration.ToString() + System.Environment.NewLine;
                    sDetails += "SLAM Calibration:\t\t" + p.ProteusProduct.SLAMCalibration.ToString() + System.Environment.NewLine;
                    // Engineering is part of the options guard, but its line prints only when it
                    // is true.
                    if (p.ProteusProduct.Engineering == true)
                    {
                        sDetails += "Engineering\t" + p.ProteusProduct.Engineering.ToString() + System.Environment.NewLine;
                    }
                }

                if ((p.ProteusProduct.LBLAiding == true) 
                    || (p.ProteusProduct.DVLAiding == true) 
                    || (p.ProteusProduct.USBLAiding == true)
                    || (p.ProteusProduct.DepthAiding == true)
                    || (p.ProteusProduct.GPSAiding == true)
                    || (p.ProteusProduct.ZUPTAiding == true)
                    || (p.ProteusProduct.ZMDAiding == true)
                    || (p.ProteusProduct.ExtPosAiding == true))
                {
                    sDetails += System.Environment.NewLine + "Aiding:-\t" + System.Environment.NewLine;
                    if (p.ProteusProduct.LBLAiding == true)
                    {
                        sDetails += "LBL:\t\t" + p.ProteusProduct.LBLAiding.ToString() + System.Environment.NewLine;
                    }
                    if (p.ProteusProduct.DVLAiding == true)
                    {
                        sDetails += "DVL:\t\t" + p.ProteusProduct.DVLAiding.ToString() + System.Environment.NewLine;
                    }
                    if (p.ProteusProduct.USBLAiding == true)
                    {
                        sDetails += "USBL:\t\t" + p.ProteusProduct.USBLAiding.ToString() + System.Environment.NewLine;
                    }
                    if (p.ProteusProduct.DepthAiding == true)
                    {
                        sDetails += "Depth:\t\t" + p.ProteusProduct.DepthAiding.ToString() + System.Environment.NewLine;
                    }
                    if (p.ProteusProduct.GPSAiding == true)
                    {
                        sDetails += "GPS:\t\t" + p.ProteusProduct.GPSAiding.ToString() + System.Environment.NewLine;
                    }
                    if (p.ProteusProduct.ZUPTAiding == true)
                    {
                        sDetails += "ZUPT:\t\t" + p.ProteusProduct.ZUPTAiding.ToString() + System.Environment.NewLine;
                    }
                    if (p.ProteusProduct.ZMDAiding == true)
                    {
                        sDetails += "ZMD:\t\t" + p.ProteusProduct.ZMDAiding.ToString() + System.Environment.NewLine;
                    }
                    if (p.ProteusProduct.ExtPosAiding == true)
                    {
                        sDetails += "Ext. Position:\t" + p.ProteusProduct.ExtPosAiding.ToString() + System.Environment.NewLine;
                    }
                }

                if ((p.ProteusProduct.INS == true) || (p.ProteusProduct.DVL == true))
                {
                    sDetails += System.Environment.NewLine + "Supported Navigation instruments:-\t" + System.Environment.NewLine;
                    if (p.ProteusProduct.INS == true)
                    {
                        sDetails += "INS:\t\t" + p.ProteusProduct.INS.ToString() + System.Environment.NewLine;
                    }
                    if (p.ProteusProduct.DVL == true)
                    {
                        sDetails += "DVL:\t\t" + p.ProteusProduct.DVL.ToString() + System.Environment.NewLine;
                    }
                }
            }
            return sDetails;
        }

        /// <summary>
        /// Formats a HydroPos product. Unlike the other families it shows issue and support-expiry
        /// dates and a licensee string, and has no expiry type or key type.
        /// </summary>
        private string GetHydroPosProductDetails(Ixmebex.Security.DDS.Product p)
        {
            string sDetails = string.Empty;
            if (p.HydroPosProduct.eType == Ixmebex.Security.DDS.eProductMapType.eHydroPosApp)
            {
                string sHydroPosType = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.HydroPosProduct.HydroPosType);

                // Only the low 16 bits are kept, read as whole days after the base that
                // DetermineDateFromMillenium uses. For example, 0x0001000A keeps 10 and shows the
                // date ten days after the base.
                ushort usIssueDate = (ushort)(p.HydroPosProduct.IssueDate & 0x0000FFFF);
                ushort usExpiryDate = (ushort)(p.HydroPosProduct.SupportExpiryDate & 0x0000FFFF);

                string sIssueDate = DetermineDateFromMillenium(usIssueDate);
                string sExpirryDate = DetermineDateFromMillenium(usExpiryDate);

                string sLicencedTo = p.HydroPosProduct.GetLicencedToString();

                sDetails += sHydroPosType + " application settings:-" + System.Environment.NewLine + System.Environment.NewLine;
                sDetails += "Issue Date:\t\t" + sIssueDate + System.Environment.NewLine;
                sDetails += "Support Expiry Date:\t" + sExpirryDate + System.Environment.NewLine + System.Environment.NewLine;
                sDetails += "Licenced To:\t\t" + sLicencedTo + System.Environment.NewLine;

                if ((p.HydroPosProduct.AcousticAquisition == true)
                    || (p.HydroPosProduct.Deployment == true)
                    || (p.HydroPosProduct.Processing == true))
                {
                    sDetails += System.Environment.NewLine + "Features:-\t" + System.Environment.NewLine;
                    if (p.HydroPosProduct.AcousticAquisition == true)
                    {
                        sDetails += "Acoustic Aquisition:\t\t" + p.HydroPosProduct.AcousticAquisition.ToString() + System.Environment.NewLine;
                    }
                    if (p.HydroPosProduct.Deployment == true)
                    {
                        sDetails += "Deployment:\t\t" + p.HydroPosProduct.Deployment.ToString() + System.Environment.NewLine;
                    }
                    if (p.HydroPosProduct.Processing == true)
                    {
                        sDetails += "Processing:\t\t" + p.HydroPosProduct.Processing.ToString() + System.Environment.NewLine;
                    }
                }

                if ((p.HydroPosProduct.TcvrOBC12 == true)
                    || (p.HydroPosProduct.TcvrTztMf == true)
                    || (p.HydroPosProduct.TcvrTztHf == true))
                {
                    sDetails += System.Environment.NewLine + "Tranceiver:-\t" + System.Environment.NewLine;
                    if (p.HydroPosProduct.TcvrOBC12 == true)
                    {
                        sDetails += "OBC 12:\t\t\t" + p.HydroPosProduct.TcvrOBC12.ToString() + System.Environment.NewLine;
                    }
                    if (p.HydroPosProduct.TcvrTztMf == true)
                    {
                        sDetails += "TZT MF:\t\t\t" + p.HydroPosProduct.TcvrTztMf.ToString() + System.Environment.NewLine;
                    }
                    if (p.HydroPosProduct.TcvrTztHf == true)
                    {
                        sDetails += "TZT HF:\t\t\t" + p.HydroPosProduct.TcvrTztHf.ToString() + System.Environment.NewLine;
                    }
                }

                if ((p.HydroPosProduct.IxmebexRFiD == true)
                    || (p.HydroPosProduct.Simulator == true)
                    || (p.HydroPosProduct.HelmsmanDisplay == true))
                {
                    sDetails += System.Environment.NewLine + "Miscellaneous:-\t" + System.Environment.NewLine;
                    if (p.HydroPosProduct.IxmebexRFiD == true)
                    {
                        sDetails += "Ixmebex RFiD:\t\t" + p.HydroPosProduct.IxmebexRFiD.ToString() + System.Environment.NewLine;
                    }
                    if (p.HydroPosProduct.Simulator == true)
                    {
                        sDetails += "Simulator:\t\t\t" + p.HydroPosProduct.Simulator.ToString() + System.Environment.NewLine;
                    }
                    if (p.HydroPosProduct.HelmsmanDisplay == true)
                    {
                        sDetails += "Helmsman Display:\t\t" + p.HydroPosProduct.HelmsmanDisplay.ToString() + System.Environment.NewLine;
                    }
                }

                if ((p.HydroPosProduct.Ranger1Scout == true)
                    || (p.HydroPosProduct.MiniRanger2Hf == true)
                    || (p.HydroPosProduct.Ranger2Mf == true))
                {
                    sDetails += System.Environment.NewLine + "Remote Interface To:-\t" + System.Environment.NewLine;
                    if (p.HydroPosProduct.Ranger1Scout == true)
                    {
                        sDetails += "Ranger1/Scout:\t\t" + p.HydroPosProduct.Ranger1Scout.ToString() + System.Environment.NewLine;
                    }
                    if (p.HydroPosProduct.MiniRanger2Hf == true)
                    {
                        sDetails += "Mini-Ranger2 HF:\t\t" + p.HydroPosProduct.MiniRanger2Hf.ToString() + System.Environment.NewLine;
                    }
                    if (p.HydroPosProduct.Ranger2Mf == true)
                    {
                        sDetails += "Ranger2 MF:\t\t" + p.HydroPosProduct.Ranger2Mf.ToString() + System.Environment.NewLine;
                    }
                }
            }
            return sDetails;
        }

        /// <summary>
        /// Turns an expiry type and its packed 32-bit value into the three display strings, writing
        /// through ref so that callers keep their defaults for any case it does not set.
        /// ExpiryCountDown holds two 16-bit halves. For countdown keys each half is a number of
        /// ten-minute units, and for the date types a half is a number of days after the year-2000
        /// base.
        /// </summary>
        private void GetExpiryDetails(Ixmebex.Security.DDS.eExpiryType eExpiryType, 
                                        uint ExpiryCountDown, 
                                        int ExpiryInfo, 
                                        ref string sExpires, 
                                        ref string sExpiresType, 
                                        ref string sExpiresInfo)
        {
            if (eExpiryType == Ixmebex.Security.DDS.eExpiryType.eTimeUnlimited)
            {
                sExpires = "Time unlimited";
                sExpiresInfo = "n/a";
                sExpiresType = "Never Expires";
            }
            else if (eExpiryType == Ixmebex.Security.DDS.eExpiryType.eCountdownExpires)
            {
                // A zero ExpiryInfo leaves all three strings as the caller set them, so the
                // formatter shows the never-expires defaults.
                if (ExpiryInfo == 0)
                {
                    //these are NOT returned
                }
                else
                {
                    // For example, 0x00900048 splits into a high half of 0x0090 = 144 and a low
                    // half of 0x0048 = 72. The expiry then reads "1 day(s) " and the set value "12
                    // hrs ".
                    ushort usLowPart = (ushort)(ExpiryCountDown & 0x0000FFFF);
                    ushort usHighPart = (ushort)((ExpiryCountDown & 0xFFFF0000) >> 16);

                    sExpiresType = "Countdown";
                    // A high half of 0xFFFF is shown as "Uninitialised key" and 0x0000 as "Expired
                    // key", each only with a non-zero low half. In both cases the low half still
                    // supplies the set duration.
                    if ((usHighPart == 0xFFFF) && (usLowPart != 0))
                    {
                        sExpires = "Uninitialised key";
                        sExpiresInfo = DetermineWhenDongleExpires(usLowPart);
                    }
                    else if ((usHighPart == 0x0000) && (usLowPart != 0))
                    {
                        sExpires = "Expired key";
                        sExpiresInfo = DetermineWhenDongleExpires(usLowPart);
                    }
                    else
                    {
                        sExpires = DetermineWhenDongleExpires(usHighPart);
                        sExpiresInfo = DetermineWhenDongleExpires(usLowPart);
                    }
                }
            }

            else if(eExpiryType == Ixmebex.Security.DDS.eExpiryType.eDateFromActivationExpires)
            {
                // Uses the same 16-bit split as the countdown case, but here a half is counted in
                // days rather than ten-minute units.
                ushort usLowPart = (ushort)(ExpiryCountDown & 0x0000FFFF);
                ushort usHighPart = (ushort)((ExpiryCountDown & 0xFFFF0000) >> 16);

                sExpiresType = "Date From Activation";
                // With a high half of 0xFFFF, the low half is printed as a plain day count, so 30
                // gives "30 days from activation". In the other branches the high half is passed
                // to DetermineFixedDateWhenDongleExpires as a number of days.
                if ((usHighPart == 0xFFFF) && (usLowPart != 0))
                {
                    sExpires = "Uninitialised";
                    sExpiresInfo = string.Format("{0} days from activation",usLowPart.ToString());
                }
                else if ((usHighPart == 0x0000) && (usLowPart != 0))
                {
                    sExpires = "Expired key";
                    sExpiresInfo = DetermineFixedDateWhenDongleExpires(usHighPart);
                }
                else
                {
                    sExpires = string.Format("Activated key");
                    sExpiresInfo = DetermineFixedDateWhenDongleExpires(usHighPart);
                }
            
             }
            else if (eExpiryType == Ixmebex.Security.DDS.eExpiryType.eFixedDateExpires)
            {
                // Only the low half is used here, as a day count after the base. The empty info
                // string suppresses the "set:" line in every formatter.
                sExpiresType = "Fixed Date";
                ushort usLowPart = (ushort)(ExpiryCountDown & 0x0000FFFF);
                sExpires = DetermineFixedDateWhenDongleExpires(usLowPart);
                sExpiresInfo = "";
            }
            else if (eExpiryType == Ixmebex.Security.DDS.eExpiryType.e10yrsFixedDateExpires)
            {
                // Handled the same way as eFixedDateExpires, with only the type label different.
                sExpiresType = "10yrs Fixed Date";
                ushort usLowPart = (ushort)(ExpiryCountDown & 0x0000FFFF);
                sExpires = DetermineFixedDateWhenDongleExpires(usLowPart);
                sExpiresInfo = "";
            }
        }

        #endregion

        /// <summary>
        /// Clears both views and reloads the key list. bUpdate is passed to the library as both
        /// update flags.
        /// </summary>
        private void InitialiseUI(bool bUpdate)
        {
            ApplicationListBox.Items.Clear();
            ApplicationInfoTB.Clear();

            if (GetAttachedDongles(bUpdate))
            {
                // GetAttachedDongles has already raised this event by selecting entry 0, so this
                // call rebuilds the list a second time for the same key.
                SecurityKeyCB_SelectedIndexChanged(null, null);
            }
        }

        /// <summary>
        /// Fills the key combo box from the library and returns true when it reported at least one
        /// key. Null string pointers are skipped. "Summation" goes at the top only when more than
        /// one key was added, so a single key never offers the combined view. It returns false,
        /// leaving the combo box empty, when the library reports no key, when D is zero or when an
        /// exception occurs.
        /// </summary>
        private bool GetAttachedDongles(bool bUpdate)
        {
            bool bSuccess = false;
            SecurityKeyCB.Items.Clear();

            try
            {
                if (D != IntPtr.Zero)
                {
                    int count;
                    // bUpdate feeds both bCheckUpdate and bForceUpdate, so true asks the library
                    // for a checked and forced update before listing.
                    IntPtr ppStrings = CallGetAttached(D, out count, bUpdate, bUpdate);
                    if (count > 0)
                    {
                        string sString;
                        IntPtr stringPtr;
                        int counter = 0;
                        for (int i = 0; i < count; ++i)
                        {
                            stringPtr = MarshalReadIntPtr(ppStrings, i);
                            if (stringPtr != IntPtr.Zero)
                            {
                                sString = Marshal.PtrToStringAnsi(stringPtr);
                                SecurityKeyCB.Items.Add(sString);
                                ++counter;
                            }
                        }

                        // counter, not count, decides this, so entries whose string pointer was
                        // null do not count toward the second key.
                        if (counter > 1)
                        {
                            SecurityKeyCB.Items.Insert(0, "Summation");
                        }

                        if (SecurityKeyCB.Items.Count > 0)
                        {
                            // Setting SelectedIndex raises SecurityKeyCB_SelectedIndexChanged, so
                            // the application list is rebuilt before this method returns.
                            SecurityKeyCB.SelectedIndex = 0;
                        }

                        bSuccess = true;
                    }
                    else
                    {
                        // With no keys there is nothing left to show, so both views are emptied
                        // here. The time stamp and version labels keep their old text.
                        ApplicationListBox.Items.Clear();
                        ApplicationInfoTB.Text = string.Empty;
                    }

                    // The string array is released even when count is zero, as long as a pointer
                    // came back. The managed copies made by PtrToStringAnsi stay valid after the
                    // release.
                    if (ppStrings != IntPtr.Zero)
                    {
                        CallReleaseStrings(D, ppStrings);
                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Dongle object not initialised.");
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "Security Tools get attached dongles exception");
            }

            return bSuccess;
        }

        /// <summary>
        /// Reads element i of a native pointer array, at the base address plus i times the pointer
        /// size. On 64-bit a base of 0x1000 with i = 2 reads at 0x1010, and on 32-bit it reads at
        /// 0x1008. Failures are logged and return IntPtr.Zero, which most callers test for before
        /// using the result.
        /// </summary>
        private IntPtr MarshalReadIntPtr(IntPtr ptr, int i)
        {
            IntPtr sIntPtr = IntPtr.Zero;
            try
            {
                if (IntPtr.Size == 8)
                {
                    sIntPtr = Marshal.ReadIntPtr(new IntPtr(ptr.ToInt64() + IntPtr.Size * i));
                }
                else
                {
                    sIntPtr = Marshal.ReadIntPtr(new IntPtr(ptr.ToInt32() + IntPtr.Size * i));
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "Exception raised by MarshalReadIntPtr()");
            }
            return sIntPtr;
        }

        /// <summary>
        /// With no key reference, scans every real key in the combo box and shows the lowest and
        /// highest non-zero version. Because the start values are 255 and 0, the label reads
        /// "Min(255) Max(0)" when no key reports a version, and keys with versions 3 and 5 give
        /// "Min(3) Max(5)". With a key reference it shows that key's version, or "Unknown" when the
        /// read failed or returned 0.
        /// </summary>
        private void GetDongleVersion(string sClientRef = "")
        {
            if (string.IsNullOrEmpty(sClientRef))
            {
                Ixmebex.Security.DDS.DK2InfoStruct dk2inf;
                byte bMinVersion = 0xFF;
                byte bMaxVersion = 0;

                foreach (string value in this.SecurityKeyCB.Items)
                {
                    // "Summation" is a combo entry but not a key, so it is never passed to the
                    // library.
                    if (value != "Summation")
                    {
                        GetDongleInfo(value, out dk2inf);
                        if (dk2inf.Version != 0)
                        {
                            if (dk2inf.Version < bMinVersion)
                            {
                                bMinVersion = dk2inf.Version;
                            }

                            if (dk2inf.Version > bMaxVersion)
                            {
                                bMaxVersion = dk2inf.Version;
                            }
                        }
                    }
                }

                DongleVersion.Text = "Min(" + bMinVersion.ToString() + ") Max(" + bMaxVersion.ToString() + ")";
            }
            else
            {
                Ixmebex.Security.DDS.DK2InfoStruct dk2inf;
                GetDongleInfo(sClientRef, out dk2inf);
                if (dk2inf.Version != 0)
                {
                    DongleVersion.Text = dk2inf.Version.ToString();
                }
                else
                {
                    DongleVersion.Text = "Unknown";
                }
            }
        }

        /// <summary>
        /// Reads a key's info block without asking the library to update (both flags false). On any
        /// failure, including an exception, the finally block resets the out struct to zeros with a
        /// new 3-byte DUSN array. Callers can therefore test Version != 0 without checking the
        /// return value.
        /// </summary>
        private bool GetDongleInfo(string sClientRef, out Ixmebex.Security.DDS.DK2InfoStruct dk2inf)
        {
            bool bSuccess = false;

            dk2inf = new Ixmebex.Security.DDS.DK2InfoStruct();

            try
            {
                IntPtr pDongleInfo = CallGetDk2Info(D, sClientRef, false, false);
                if (pDongleInfo != IntPtr.Zero)
                {
                    dk2inf = (Ixmebex.Security.DDS.DK2InfoStruct)Marshal.PtrToStructure(pDongleInfo, typeof(Ixmebex.Security.DDS.DK2InfoStruct));
                    bSuccess = true;
                }
            }
            catch (Exception)
            {}
            finally
            {
                if (bSuccess == false)
                {
                    dk2inf.Handle = 0;
                    dk2inf.Size = 0;
                    dk2inf.Version = 0;
                    dk2inf.Rollover = 0;
                    dk2inf.bRemote = false;
                    dk2inf.DUSN = new byte[3];
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Lists the products of one key. It fills ApplicationListBox, appends decoded products to
        /// m_DongleProducts in the same order and sets the time stamp label. The native call
        /// returns one pointer per product and writes the matching map type into dk2ProdTypes, so
        /// index i in both arrays refers to the same product. It returns the number of list entries
        /// added, which can exceed the product count because one Simple product adds a line for
        /// each enabled flag.
        /// </summary>
        private int GetDongleApplications(string sClientRef)
        {
            // Size of the type array handed to CallGetDongleProductsEx, which the native side
            // fills in place.
            const int MAXPRODUCTREAD = 200;
            int count = 0; 

            try
            {
                if (m_DongleProducts == null)
                {
                    m_DongleProducts = new List<Ixmebex.Security.DDS.Product>();
                }
                // Cleared before the native call, so a failure further down leaves an empty
                // product list rather than the previous key's products.
                m_DongleProducts.Clear();
            
                int nProdCount;
                IntPtr pProducts, pProduct;
                int[] dk2ProdTypes = new int[MAXPRODUCTREAD];

                // The flags true, false ask for an update check without forcing one.
                pProducts = CallGetDongleProductsEx(D, out nProdCount, dk2ProdTypes, sClientRef, true, false);
                if (nProdCount > 0)
                {
                    try
                    {
                        // The time stamp is read only when the key has products, so with none the
                        // label keeps its earlier text. If the day count cannot be converted,
                        // GetDateFromNumDaysFromMillenium returns DateTime.MinValue, which still
                        // formats as a date.
                        int nDaysFromMillenium = CallGetDk2TimeStamp(D, sClientRef);
                        string sDate = GetDateFromNumDaysFromMillenium(nDaysFromMillenium).ToShortDateString();
                        if (!string.IsNullOrEmpty(sDate))
                        {
                            SecurityKeyTimeStamp.Text = sDate;
                        }
                    }
                    catch (Exception ex)
                    {
                        Ixmebex.Helpers.WindowsEvent.Log(ex, "Security Tools get dongle timestamp exception");
                    }

                    for (int i = 0; i < nProdCount; i++)
                    {
                        // The int is cast straight to the enum. An unknown value matches no branch
                        // below, so that product is left out of both lists.
                        Ixmebex.Security.DDS.eProductMapType eProdtype = (Ixmebex.Security.DDS.eProductMapType)dk2ProdTypes[i];

                        // Every branch follows the same steps: read pointer i, skip it when null,
                        // copy the native struct with PtrToStructure, wrap it in a new Product
                        // with only that member set, append it to m_DongleProducts and then add
                        // the list text. Keeping the two lists in step in every branch preserves
                        // the family ordinals that the details handler counts.
                        if (eProdtype == Ixmebex.Security.DDS.eProductMapType.eDeNovo)
                        {
                            pProduct = MarshalReadIntPtr(pProducts, i);
                            if (pProduct != IntPtr.Zero)
                            {
                                Ixmebex.Security.DDS.DeNovo dn = (Ixmebex.Security.DDS.DeNovo)Marshal.PtrToStructure(pProduct, typeof(Ixmebex.Security.DDS.DeNovo));
                                Ixmebex.Security.DDS.Product p = new Ixmebex.Security.DDS.Product();
                                p.DeNovoProduct = dn;
                                m_DongleProducts.Add(p);

                                string sProduct = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(dn.DeNovoType);
                                ApplicationListBox.Items.Add(sProduct);
                                ++count;
                            }
                        }
                        else if (eProdtype == Ixmebex.Security.DDS.eProductMapType.eSimple)
                        {
                            pProduct = MarshalReadIntPtr(pProducts, i);
                            if (pProduct != IntPtr.Zero)
                            {
                                Ixmebex.Security.DDS.Simple sp = (Ixmebex.Security.DDS.Simple)Marshal.PtrToStructure(pProduct, typeof(Ixmebex.Security.DDS.Simple));
                                Ixmebex.Security.DDS.Product p = new Ixmebex.Security.DDS.Product();
                                p.SimpleProduct = sp;
                                m_DongleProducts.Add(p);

                                // One Simple product becomes one list line for each true flag,
                                // with fixed names that ApplicationListBox_SelectedIndexChanged
                                // matches literally. It is still a single entry in
                                // m_DongleProducts.
                                if (p.SimpleProduct.RayTrace == true)
                                {
                                    ApplicationListBox.Items.Add("RayTrace");
                                    ++count;
                                }
                                if (p.SimpleProduct.GdtSim == true)
                                {
                                    ApplicationListBox.Items.Add("SonSim");
                                    ++count;
                                }
                                if (p.SimpleProduct.Casius == true)
                                {
                                    ApplicationListBox.Items.Add("Casius5");
                                    ++count;
                                }
                                if (p.SimpleProduct.Casius2 == true)
                                {
                                    ApplicationListBox.Items.Add("Casius6");
                                    ++count;
                                }
                                if (p.SimpleProduct.MonTpdrLogger == true)
                                {
                                    ApplicationListBox.Items.Add("Monitoring Transponder Logger");
                                    ++count;
                                }
                                if (p.SimpleProduct.HptTerminal == true)
                                {
                                    ApplicationListBox.Items.Add("HPT Terminal");
                                    ++count;
                                }
                                if (p.SimpleProduct.ArrayPlanningTool == true)
                                {
                                    ApplicationListBox.Items.Add("Array Planning Tool");
                                    ++count;
                                }
                                if (p.SimpleProduct.DataAnalysisTool== true)
                                {
                                    ApplicationListBox.Items.Add("Data Analysis Tool");
                                    ++count;
                                }
                                if (p.SimpleProduct.Tsunami== true)
                                {
                                    ApplicationListBox.Items.Add("Tsunami");
                                    ++count;
                                }
                                if (p.SimpleProduct.GdtSimAdv == true)
                                {
                                    ApplicationListBox.Items.Add("SonSim Advanced Features");
                                    ++count;
                                }
                                if (p.SimpleProduct.HiPAPBoxinTool== true)
                                {
                                    ApplicationListBox.Items.Add("HiPAP Box-in Tool");
                                    ++count;
                                }
                                if (p.SimpleProduct.SensorViewApp == true)
                                {
                                    ApplicationListBox.Items.Add("Sensor View Application");
                                    ++count;
                                }
                                if (p.SimpleProduct.SE46WhiteListing == true)
                                {
                                    ApplicationListBox.Items.Add("SE46 Whitelisting");
                                    ++count;
                                }
                            }
                        }
                        else if (eProdtype == Ixmebex.Security.DDS.eProductMapType.e4DNav)
                        {
                            pProduct = MarshalReadIntPtr(pProducts, i);
                            if (pProduct != IntPtr.Zero)
                            {
                                Ixmebex.Security.DDS.FourDNav dnav = (Ixmebex.Security.DDS.FourDNav)Marshal.PtrToStructure(pProduct, typeof(Ixmebex.Security.DDS.FourDNav));
                                Ixmebex.Security.DDS.Product p = new Ixmebex.Security.DDS.Product();
                                p.FourDNavProduct = dnav;
                                m_DongleProducts.Add(p);

                                // A 4DNav product is listed under one of two fixed names. The
                                // details handler selects the same branch for both names.
                                if (dnav.e4DNavType == Ixmebex.Security.DDS.e4DNavProductType.WellheadFatigueMonitoring)
                                {
                                    ApplicationListBox.Items.Add("Wellhead Fatigue Monitoring");
                                    ++count;
                                }
                                else
                                {
                                    ApplicationListBox.Items.Add("ViewPoint");
                                    ++count;
                                }
                            }
                        }
                        else if (eProdtype == Ixmebex.Security.DDS.eProductMapType.eFusion)
                        {
                            pProduct = MarshalReadIntPtr(pProducts, i);
                            if (pProduct != IntPtr.Zero)
                            {
                                Ixmebex.Security.DDS.Fusion fn = (Ixmebex.Security.DDS.Fusion)Marshal.PtrToStructure(pProduct, typeof(Ixmebex.Security.DDS.Fusion));
                                Ixmebex.Security.DDS.Product p = new Ixmebex.Security.DDS.Product();
                                p.FusionProduct = fn;
                                m_DongleProducts.Add(p);

                                string sProduct = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(fn.FusionType);
                                ApplicationListBox.Items.Add(sProduct);
                                ++count;
                            }
                        }
                        else if (eProdtype == Ixmebex.Security.DDS.eProductMapType.eRanger)
                        {
                            pProduct = MarshalReadIntPtr(pProducts, i);
                            if (pProduct != IntPtr.Zero)
                            {
                                Ixmebex.Security.DDS.Ranger rgr = (Ixmebex.Security.DDS.Ranger)Marshal.PtrToStructure(pProduct, typeof(Ixmebex.Security.DDS.Ranger));
                                Ixmebex.Security.DDS.Product p = new Ixmebex.Security.DDS.Product();
                                p.RangerProduct = rgr;
                                m_DongleProducts.Add(p);

                                // Ranger products are listed under the fixed name "Ranger" rather
                                // than an enum description.
                                ApplicationListBox.Items.Add("Ranger");
                                ++count;
                            }
                        }
                        else if (eProdtype == Ixmebex.Security.DDS.eProductMapType.eINSApps)
                        {
                            pProduct = MarshalReadIntPtr(pProducts, i);
                            if (pProduct != IntPtr.Zero)
                            {
                                Ixmebex.Security.DDS.INSApp ins = (Ixmebex.Security.DDS.INSApp)Marshal.PtrToStructure(pProduct, typeof(Ixmebex.Security.DDS.INSApp));
                                Ixmebex.Security.DDS.Product p = new Ixmebex.Security.DDS.Product();
                                p.INSAppsProduct = ins;
                                m_DongleProducts.Add(p);

                                string sProduct = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(ins.INSAppType);
                                ApplicationListBox.Items.Add(sProduct);
                                ++count;
                            }
                        }
                        else if (eProdtype == Ixmebex.Security.DDS.eProductMapType.eSurveyTools)
                        {
                            pProduct = MarshalReadIntPtr(pProducts, i);
                            if (pProduct != IntPtr.Zero)
                            {
                                Ixmebex.Security.DDS.SurveyTool sv = (Ixmebex.Security.DDS.SurveyTool)Marshal.PtrToStructure(pProduct, typeof(Ixmebex.Security.DDS.SurveyTool));
                                Ixmebex.Security.DDS.Product p = new Ixmebex.Security.DDS.Product();
                                p.SurveyProduct = sv;
                                m_DongleProducts.Add(p);

                                string sProduct = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(sv.SurveyToolType);
                                ApplicationListBox.Items.Add(sProduct);
                                ++count;
                            }
                        }
                        else if (eProdtype == Ixmebex.Security.DDS.eProductMapType.eTimedSimple)
                        {
                            pProduct = MarshalReadIntPtr(pProducts, i);
                            if (pProduct != IntPtr.Zero)
                            {
                                Ixmebex.Security.DDS.TimedSimple ts = (Ixmebex.Security.DDS.TimedSimple)Marshal.PtrToStructure(pProduct, typeof(Ixmebex.Security.DDS.TimedSimple));
                                Ixmebex.Security.DDS.Product p = new Ixmebex.Security.DDS.Product();
                                p.TimedSimpleProduct = ts;
                                m_DongleProducts.Add(p);

                                string sProduct = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(ts.eTimedSimpleProduct);
                                ApplicationListBox.Items.Add(sProduct);
                                ++count;
                            }
                        }
                        else if (eProdtype == Ixmebex.Security.DDS.eProductMapType.eMetrologyApp)
                        {
                            pProduct = MarshalReadIntPtr(pProducts, i);
                            if (pProduct != IntPtr.Zero)
                            {
                                Ixmebex.Security.DDS.MetrologyApp mt = (Ixmebex.Security.DDS.MetrologyApp)Marshal.PtrToStructure(pProduct, typeof(Ixmebex.Security.DDS.MetrologyApp));
                                Ixmebex.Security.DDS.Product p = new Ixmebex.Security.DDS.Product();
                                p.MetrologyProduct = mt;
                                m_DongleProducts.Add(p);

                                string sProduct = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(mt.MetrologyAppType);
                                ApplicationListBox.Items.Add(sProduct);
                                ++count;
                            }
                        }
                        else if (eProdtype == Ixmebex.Security.DDS.eProductMapType.eSimApp)
                        {
                            pProduct = MarshalReadIntPtr(pProducts, i);
                            if (pProduct != IntPtr.Zero)
                            {
                                Ixmebex.Security.DDS.SimulatorApps sim = (Ixmebex.Security.DDS.SimulatorApps)Marshal.PtrToStructure(pProduct, typeof(Ixmebex.Security.DDS.SimulatorApps));
                                Ixmebex.Security.DDS.Product p = new Ixmebex.Security.DDS.Product();
                                p.SimulatorProduct = sim;
                                m_DongleProducts.Add(p);

                                string sProduct = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(sim.SIMAppType);
                                ApplicationListBox.Items.Add(sProduct);
                                ++count;
                            }
                        }
                        else if (eProdtype == Ixmebex.Security.DDS.eProductMapType.eSMARTApp)
                        {
                            pProduct = MarshalReadIntPtr(pProducts, i);
                            if (pProduct != IntPtr.Zero)
                            {
                                Ixmebex.Security.DDS.SMARTApps sma = (Ixmebex.Security.DDS.SMARTApps)Marshal.PtrToStructure(pProduct, typeof(Ixmebex.Security.DDS.SMARTApps));
                                Ixmebex.Security.DDS.Product p = new Ixmebex.Security.DDS.Product();
                                p.SMARTProduct = sma;
                                m_DongleProducts.Add(p);

                                string sProduct = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(sma.SMARTAppType);
                                ApplicationListBox.Items.Add(sProduct);
                                ++count;
                            }
                        }
                        else if (eProdtype == Ixmebex.Security.DDS.eProductMapType.eProteus)
                        {
                            pProduct = MarshalReadIntPtr(pProducts, i);
                            if (pProduct != IntPtr.Zero)
                            {
                                Ixmebex.Security.DDS.Proteus pro = (Ixmebex.Security.DDS.Proteus)Marshal.PtrToStructure(pProduct, typeof(Ixmebex.Security.DDS.Proteus));
                                Ixmebex.Security.DDS.Product p = new Ixmebex.Security.DDS.Product();
                                p.ProteusProduct = pro;
                                m_DongleProducts.Add(p);

                                string sProduct = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(pro.ProteusType);
                                ApplicationListBox.Items.Add(sProduct);
                                ++count;
                            }
                        }
                        else if (eProdtype == Ixmebex.Security.DDS.eProductMapType.eHydroPosApp)
                        {
                            pProduct = MarshalReadIntPtr(pProducts, i);
                            if (pProduct != IntPtr.Zero)
                            {
                                Ixmebex.Security.DDS.HydroPosApp hpa = (Ixmebex.Security.DDS.HydroPosApp)Marshal.PtrToStructure(pProduct, typeof(Ixmebex.Security.DDS.HydroPosApp));
                                Ixmebex.Security.DDS.Product p = new Ixmebex.Security.DDS.Product();
                                p.HydroPosProduct = hpa;
                                m_DongleProducts.Add(p);

                                string sProduct = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(hpa.HydroPosType);
                                ApplicationListBox.Items.Add(sProduct);
                                ++count;
                            }
                        }
                    }
                }
                // Tells the user when the library reported more products than the 200-slot type
                // array holds.
                if (nProdCount > MAXPRODUCTREAD)
                {
                    MessageBox.Show(string.Format("The Security Tool attempted to read {0} products, where a maximum of 200 products can be read in one reading.", nProdCount),
                                    "Information",
                                    MessageBoxButtons.OK);
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "Security Tools get dongle applications exception");
            }
            return count;
        }

        /// <summary>
        /// Copies nSize 32-bit ints from native memory and casts each one to eProductMapType. A
        /// value with no named member is kept as a raw number, because enum casts do not validate.
        /// </summary>
        private void MarshallUnManagedToManagedArray(IntPtr unManagedProdTypArray, int nSize, 
                                                    out Ixmebex.Security.DDS.eProductMapType[] managedProdTypArray)
        {

            managedProdTypArray = new Ixmebex.Security.DDS.eProductMapType[nSize];

            int[] intManagedProdTypArray = new int[nSize];

            Marshal.Copy(unManagedProdTypArray, intManagedProdTypArray, 0, nSize);

            for (int i = 0; i < nSize; ++i)
            {
                managedProdTypArray[i] = (Ixmebex.Security.DDS.eProductMapType)intManagedProdTypArray[i];
            }

        }

        /// <summary>
        /// Adds the day count to midnight at the start of 2000, with DateTimeKind.Unspecified.
        /// AddDays throws when the result leaves the DateTime range, and that case returns
        /// DateTime.MinValue instead. A negative count gives a date before 2000.
        /// </summary>
        private DateTime GetDateFromNumDaysFromMillenium(int nDayFromMillenium)
        {
            DateTime d;
            try
            {
                d = new DateTime(2000, 1, 1, 0, 0, 0);
                d = d.AddDays(nDayFromMillenium);
            }
            catch (Exception)
            {
                d = DateTime.MinValue;
            }
            return d;
        }

        /// <summary>
        /// Builds the combined view with the key-independent queries, one family after another.
        /// This fixed order sets the order of the list. Multi-instance families use
        /// CallGetProductsByType and add every instance. Simple, 4DNav, Fusion and Ranger use
        /// CallGetProduct and add one product at most. An exception in one family stops the later
        /// ones and is logged here.
        /// </summary>
        private int GetUniversalDongleApplicationSummary()
        {
            int count = 0;
            try
            {
                if (m_DongleProducts == null)
                {
                    m_DongleProducts = new List<Ixmebex.Security.DDS.Product>();
                }
                // The list is cleared before the first query, so a product from the previous
                // per-key view cannot shift the family ordinals.
                m_DongleProducts.Clear();

                CheckForDeNovoProductAndAddToList(ref ApplicationListBox);
                CheckForSimpleProductAndAddToList(ref ApplicationListBox);
                CheckFor4DNavProductAndAddToList(ref ApplicationListBox);
                CheckForFusionProductAndAddToList(ref ApplicationListBox);
                CheckForRangerProductAndAddToList(ref ApplicationListBox);
                CheckForINSProductAndAddToList(ref ApplicationListBox);
                CheckForSurveyToolsAndAddToList(ref ApplicationListBox);
                CheckForMetrologyProductAndAddToList(ref ApplicationListBox);
                CheckForSimulatorProductAndAddToList(ref ApplicationListBox);
                CheckForSMARTProductAndAddToList(ref ApplicationListBox);
                CheckForTimedSimpleProductAndAddToList(ref ApplicationListBox);
                CheckForProteusProductAndAddToList(ref ApplicationListBox);
                CheckForHydroPosProductAndAddToList(ref ApplicationListBox);
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "Security Tools get universal dongle application summary exception");
            }

            return count;
        }

        /// <summary>
        /// Copies each element of the returned array as a whole Product struct. A list entry is
        /// added only when DeNovoProduct.eType is eDeNovo, with "&lt;Unknown DeNovo Product&gt;"
        /// used for an empty description. The product is appended to m_DongleProducts either way.
        /// The details handler filters by eType, so non-matching products are skipped when it
        /// counts ordinals. The list box is passed by ref, but only its Items collection changes.
        /// </summary>
        private void CheckForDeNovoProductAndAddToList(ref ListBox AppListBox)
        {
            Ixmebex.Security.DDS.Product p;
            IntPtr pptrProduct = IntPtr.Zero;
            IntPtr pptrProducts = System.IntPtr.Zero;
            int iProdCount = 0;
            Ixmebex.Security.DDS.eProductMapType prodType = Ixmebex.Security.DDS.eProductMapType.eDeNovo;
            pptrProducts = CallGetProductsByType(D, out iProdCount, prodType, true, false);

            if ((pptrProducts != IntPtr.Zero) && (iProdCount > 0))
            {
                for (int i = 0; i < iProdCount; ++i)
                {
                    pptrProduct = MarshalReadIntPtr(pptrProducts, i);
                    if (pptrProduct != IntPtr.Zero)
                    {
                        p = (Ixmebex.Security.DDS.Product)Marshal.PtrToStructure(pptrProduct, typeof(Ixmebex.Security.DDS.Product));
                        if (p.DeNovoProduct.eType == Ixmebex.Security.DDS.eProductMapType.eDeNovo)
                        {
                            string sProduct = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.DeNovoProduct.DeNovoType);
                            if (string.IsNullOrEmpty(sProduct))
                            {
                                sProduct = "<Unknown DeNovo Product>";
                            }
                            AppListBox.Items.Add(sProduct);
                        }
                        m_DongleProducts.Add(p);
                    }
                }
            }
            //release the products structure
            if (pptrProduct != IntPtr.Zero)
            {
                CallReleaseProduct(D, pptrProduct);
            }
        }

        /// <summary>
        /// Fetches one Simple product through CallGetProduct and adds a fixed list line for each
        /// true flag. The names and their order are the same as in GetDongleApplications, so the
        /// fixed texts in the details handler match in either view.
        /// </summary>
        private void CheckForSimpleProductAndAddToList(ref ListBox AppListBox)
        {
            Ixmebex.Security.DDS.Product p;
            IntPtr pptrProduct = IntPtr.Zero;
            Ixmebex.Security.DDS.eProductMapType prodType = Ixmebex.Security.DDS.eProductMapType.eSimple;
            int iInstanceNum = 0;
            pptrProduct = CallGetProduct(D, prodType, out iInstanceNum, true, false);

            if (pptrProduct != IntPtr.Zero)
            {
                p = (Ixmebex.Security.DDS.Product)Marshal.PtrToStructure(pptrProduct, typeof(Ixmebex.Security.DDS.Product));
                if (p.SimpleProduct.eType == Ixmebex.Security.DDS.eProductMapType.eSimple)
                {
                    if (p.SimpleProduct.RayTrace == true)
                    {
                        AppListBox.Items.Add("RayTrace");
                    }
                    if (p.SimpleProduct.GdtSim == true)
                    {
                        AppListBox.Items.Add("SonSim");
                    }
                    if (p.SimpleProduct.Casius == true)
                    {
                        AppListBox.Items.Add("Casius5");
                    }
                    if (p.SimpleProduct.Casius2 == true)
                    {
                        AppListBox.Items.Add("Casius6");
                    }
                    if (p.SimpleProduct.MonTpdrLogger == true)
                    {
                        AppListBox.Items.Add("Monitoring Transponder Logger");
                    }
                    if (p.SimpleProduct.HptTerminal == true)
                    {
                        AppListBox.Items.Add("HPT Terminal");
                    }
                    if (p.SimpleProduct.ArrayPlanningTool == true)
                    {
                        AppListBox.Items.Add("Array Planning Tool");
                    }
                    if (p.SimpleProduct.DataAnalysisTool == true)
                    {
                        AppListBox.Items.Add("Data Analysis Tool");
                    }
                    if (p.SimpleProduct.Tsunami == true)
                    {
                        AppListBox.Items.Add("Tsunami");
                    }
                    if (p.SimpleProduct.GdtSimAdv == true)
                    {
                        AppListBox.Items.Add("SonSim Advanced Features");
                    }
                    if (p.SimpleProduct.HiPAPBoxinTool == true)
                    {
                        AppListBox.Items.Add("HiPAP Box-in Tool");
                    }
                    if (p.SimpleProduct.SensorViewApp == true)
                    {
                        AppListBox.Items.Add("Sensor View Application");
                    }
                    if (p.SimpleProduct.SE46WhiteListing == true)
                    {
                        AppListBox.Items.Add("SE46 Whitelisting");
                    }
                }
                m_DongleProducts.Add(p);
            }
            //release the products structure
            if (pptrProduct != IntPtr.Zero)
            {
                CallReleaseProduct(D, pptrProduct);
            }
        }

        /// <summary>
        /// Fetches at most one 4DNav product. The list name is chosen from e4DNavType in the same
        /// way as in GetDongleApplications.
        /// </summary>
        private void CheckFor4DNavProductAndAddToList(ref ListBox AppListBox)
        {
            Ixmebex.Security.DDS.Product p;
            IntPtr pptrProduct = IntPtr.Zero;
            Ixmebex.Security.DDS.eProductMapType prodType = Ixmebex.Security.DDS.eProductMapType.e4DNav;
            int iInstanceNum = 0;
            pptrProduct = CallGetProduct(D, prodType, out iInstanceNum, true, false);

            if (pptrProduct != IntPtr.Zero)
            {
                p = (Ixmebex.Security.DDS.Product)Marshal.PtrToStructure(pptrProduct, typeof(Ixmebex.Security.DDS.Product));
                if (p.DeNovoProduct.eType == Ixmebex.Security.DDS.eProductMapType.e4DNav)
                {
                    if (p.FourDNavProduct.e4DNavType == Ixmebex.Security.DDS.e4DNavProductType.WellheadFatigueMonitoring)
                    {
                        string sProduct = "Wellhead Fatigue Monitoring";
                        AppListBox.Items.Add(sProduct);
                    }
                    else
                    {
                        string sProduct = "ViewPoint";
                        AppListBox.Items.Add(sProduct);
                    }
                }

                m_DongleProducts.Add(p);
            }
            //release the products structure
            if (pptrProduct != IntPtr.Zero)
            {
                CallReleaseProduct(D, pptrProduct);
            }
        }

        /// <summary>
        /// Fetches at most one Fusion product and lists its type description, or "&lt;Unknown
        /// Fusion Product&gt;" when the description is empty.
        /// </summary>
        private void CheckForFusionProductAndAddToList(ref ListBox AppListBox)
        {
            Ixmebex.Security.DDS.Product p;
            IntPtr pptrProduct = IntPtr.Zero;
            Ixmebex.Security.DDS.eProductMapType prodType = Ixmebex.Security.DDS.eProductMapType.eFusion;
            int iInstanceNum = 0;
            pptrProduct = CallGetProduct(D, prodType, out iInstanceNum, true, false);

            if (pptrProduct != IntPtr.Zero)
            {
                p = (Ixmebex.Security.DDS.Product)Marshal.PtrToStructure(pptrProduct, typeof(Ixmebex.Security.DDS.Product));
                if (p.FusionProduct.eType == Ixmebex.Security.DDS.eProductMapType.eFusion)
                {
                    string sProduct = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.FusionProduct.FusionType);
                    if (string.IsNullOrEmpty(sProduct))
                    {
                        sProduct = "<Unknown Fusion Product>";
                    }
                    AppListBox.Items.Add(sProduct);
                }
                m_DongleProducts.Add(p);
            }
            //release the products structure
            if (pptrProduct != IntPtr.Zero)
            {
                CallReleaseProduct(D, pptrProduct);
            }
        }

        /// <summary>
        /// Fetches at most one Ranger product and lists it under the fixed name "Ranger".
        /// </summary>
        private void CheckForRangerProductAndAddToList(ref ListBox AppListBox)
        {
            Ixmebex.Security.DDS.Product p;
            IntPtr pptrProduct = IntPtr.Zero;
            Ixmebex.Security.DDS.eProductMapType prodType = Ixmebex.Security.DDS.eProductMapType.eRanger;
            int iInstanceNum = 0;
            pptrProduct = CallGetProduct(D, prodType, out iInstanceNum, true, false);

            if (pptrProduct != IntPtr.Zero)
            {
                p = (Ixmebex.Security.DDS.Product)Marshal.PtrToStructure(pptrProduct, typeof(Ixmebex.Security.DDS.Product));
                if (p.RangerProduct.eType == Ixmebex.Security.DDS.eProductMapType.eRanger)
                {
                    AppListBox.Items.Add("Ranger");
                }
                m_DongleProducts.Add(p);
            }
            //release the products structure
            if (pptrProduct != IntPtr.Zero)
            {
                CallReleaseProduct(D, pptrProduct);
            }
        }

        /// <summary>
        /// Same flow as the DeNovo variant, for INS application products, with "&lt;Unknown INS
        /// Product&gt;" as the fallback name.
        /// </summary>
        private void CheckForINSProductAndAddToList(ref ListBox AppListBox)
        {
            Ixmebex.Security.DDS.Product p;
            IntPtr pptrProduct = IntPtr.Zero;
            IntPtr pptrProducts = System.IntPtr.Zero;
            int iProdCount = 0;
            Ixmebex.Security.DDS.eProductMapType prodType = Ixmebex.Security.DDS.eProductMapType.eINSApps;
            pptrProducts = CallGetProductsByType(D, out iProdCount, prodType, true, false);

            if ((pptrProducts != IntPtr.Zero) && (iProdCount > 0))
            {
                for (int i = 0; i < iProdCount; ++i)
                {
                    pptrProduct = MarshalReadIntPtr(pptrProducts, i);
                    if (pptrProduct != IntPtr.Zero)
                    {
                        p = (Ixmebex.Security.DDS.Product)Marshal.PtrToStructure(pptrProduct, typeof(Ixmebex.Security.DDS.Product));
                        if (p.INSAppsProduct.eType == Ixmebex.Security.DDS.eProductMapType.eINSApps)
                        {
                            string sProduct = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.INSAppsProduct.INSAppType);
                            if (string.IsNullOrEmpty(sProduct))
                            {
                                sProduct = "<Unknown INS Product>";
                            }
                            AppListBox.Items.Add(sProduct);
                        }
                        m_DongleProducts.Add(p);
                    }
                }
            }
            //release the products structure
            if (pptrProduct != IntPtr.Zero)
            {
                CallReleaseProduct(D, pptrProduct);
            }
        }

        /// <summary>
        /// Same multi-instance flow for survey tools, with "&lt;Unknown Survey Tool&gt;" as the
        /// fallback name.
        /// </summary>
        private void CheckForSurveyToolsAndAddToList(ref ListBox AppListBox)
        {
            Ixmebex.Security.DDS.Product p;
            IntPtr pptrProduct = IntPtr.Zero;
            IntPtr pptrProducts = System.IntPtr.Zero;
            int iProdCount = 0;
            Ixmebex.Security.DDS.eProductMapType prodType = Ixmebex.Security.DDS.eProductMapType.eSurveyTools;
            pptrProducts = CallGetProductsByType(D, out iProdCount, prodType, true, false);

            if ((pptrProducts != IntPtr.Zero) && (iProdCount > 0))
            {
                for (int i = 0; i < iProdCount; ++i)
                {
                    pptrProduct = MarshalReadIntPtr(pptrProducts, i);
                    if (pptrProduct != IntPtr.Zero)
                    {
                        p = (Ixmebex.Security.DDS.Product)Marshal.PtrToStructure(pptrProduct, typeof(Ixmebex.Security.DDS.Product));
                        if (p.SurveyProduct.eType == Ixmebex.Security.DDS.eProductMapType.eSurveyTools)
                        {
                            string sProduct = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.SurveyProduct.SurveyToolType);
                            if (string.IsNullOrEmpty(sProduct))
                            {
                                sProduct = "<Unknown Survey Tool>";
                            }
                            AppListBox.Items.Add(sProduct);
                        }
                        m_DongleProducts.Add(p);
                    }
                }
            }

            //release the products structure
            if (pptrProduct != IntPtr.Zero)
            {
                CallReleaseProduct(D, pptrProduct);
            }
        }

        /// <summary>
        /// Same multi-instance flow for metrology products, with "&lt;Unknown Metrology App&gt;" as
        /// the fallback name.
        /// </summary>
        private void CheckForMetrologyProductAndAddToList(ref ListBox AppListBox)
        {
            Ixmebex.Security.DDS.Product p;
            IntPtr pptrProduct = IntPtr.Zero;
            IntPtr pptrProducts = System.IntPtr.Zero;
            int iProdCount = 0;
            Ixmebex.Security.DDS.eProductMapType prodType = Ixmebex.Security.DDS.eProductMapType.eMetrologyApp;
            pptrProducts = CallGetProductsByType(D, out iProdCount, prodType, true, false);

            if ((pptrProducts != IntPtr.Zero) && (iProdCount > 0))
            {
                for (int i = 0; i < iProdCount; ++i)
                {
                    pptrProduct = MarshalReadIntPtr(pptrProducts, i);
                    if (pptrProduct != IntPtr.Zero)
                    {
                        p = (Ixmebex.Security.DDS.Product)Marshal.PtrToStructure(pptrProduct, typeof(Ixmebex.Security.DDS.Product));
                        if (p.MetrologyProduct.eType == Ixmebex.Security.DDS.eProductMapType.eMetrologyApp)
                        {
                            string sProduct = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.MetrologyProduct.MetrologyAppType);
                            if (string.IsNullOrEmpty(sProduct))
                            {
                                sProduct = "<Unknown Metrology App>";
                            }
                            AppListBox.Items.Add(sProduct);
                        }
                        m_DongleProducts.Add(p);
                    }
                }
            }

            //release the products structure
            if (pptrProduct != IntPtr.Zero)
            {
                CallReleaseProduct(D, pptrProduct);
            }
        }

        /// <summary>
        /// Same multi-instance flow for simulator products, with "&lt;Unknown Simulator App&gt;" as
        /// the fallback name.
        /// </summary>
        private void CheckForSimulatorProductAndAddToList(ref ListBox AppListBox)
        {
            Ixmebex.Security.DDS.Product p;
            IntPtr pptrProduct = IntPtr.Zero;
            IntPtr pptrProducts = System.IntPtr.Zero;
            int iProdCount = 0;
            Ixmebex.Security.DDS.eProductMapType prodType = Ixmebex.Security.DDS.eProductMapType.eSimApp;
            pptrProducts = CallGetProductsByType(D, out iProdCount, prodType, true, false);

            if ((pptrProducts != IntPtr.Zero) && (iProdCount > 0))
            {
                for (int i = 0; i < iProdCount; ++i)
                {
                    pptrProduct = MarshalReadIntPtr(pptrProducts, i);
                    if (pptrProduct != IntPtr.Zero)
                    {
                        p = (Ixmebex.Security.DDS.Product)Marshal.PtrToStructure(pptrProduct, typeof(Ixmebex.Security.DDS.Product));
                        if (p.SimulatorProduct.eType == Ixmebex.Security.DDS.eProductMapType.eSimApp)
                        {
                            string sProduct = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.SimulatorProduct.SIMAppType);
                            if (string.IsNullOrEmpty(sProduct))
                            {
                                sProduct = "<Unknown Simulator App>";
                            }
                            AppListBox.Items.Add(sProduct);
                        }
                        m_DongleProducts.Add(p);
                    }
                }
            }

            //release the products structure
            if (pptrProduct != IntPtr.Zero)
            {
                CallReleaseProduct(D, pptrProduct);
            }
        }

        /// <summary>
        /// Same multi-instance flow for SMART products, with "&lt;Unknown SMART App&gt;" as the
        /// fallback name.
        /// </summary>
        private void CheckForSMARTProductAndAddToList(ref ListBox AppListBox)
        {
            Ixmebex.Security.DDS.Product p;
            IntPtr pptrProduct = IntPtr.Zero;
            IntPtr pptrProducts = System.IntPtr.Zero;
            int iProdCount = 0;
            Ixmebex.Security.DDS.eProductMapType prodType = Ixmebex.Security.DDS.eProductMapType.eSMARTApp;
            pptrProducts = CallGetProductsByType(D, out iProdCount, prodType, true, false);

            if ((pptrProducts != IntPtr.Zero) && (iProdCount > 0))
            {
                for (int i = 0; i < iProdCount; ++i)
                {
                    pptrProduct = MarshalReadIntPtr(pptrProducts, i);
                    if (pptrProduct != IntPtr.Zero)
                    {
                        p = (Ixmebex.Security.DDS.Product)Marshal.PtrToStructure(pptrProduct, typeof(Ixmebex.Security.DDS.Product));
                        if (p.SMARTProduct.eType == Ixmebex.Security.DDS.eProductMapType.eSMARTApp)
                        {
                            string sProduct = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.SMARTProduct.SMARTAppType);
                            if (string.IsNullOrEmpty(sProduct))
                            {
                                sProduct = "<Unknown SMART App>";
                            }
                            AppListBox.Items.Add(sProduct);
                        }
                        m_DongleProducts.Add(p);
                    }
                }
            }
            //release the products structure
            if (pptrProduct != IntPtr.Zero)
            {
                CallReleaseProduct(D, pptrProduct);
            }
        }

        /// <summary>
        /// Same multi-instance flow for timed simple products. The name comes from
        /// eTimedSimpleProduct, with "&lt;Unknown Timed Simple Product&gt;" as the fallback.
        /// </summary>
        private void CheckForTimedSimpleProductAndAddToList(ref ListBox AppListBox)
        {
            Ixmebex.Security.DDS.Product p;
            IntPtr pptrProduct = IntPtr.Zero;
            IntPtr pptrProducts = System.IntPtr.Zero;
            int iProdCount = 0;
            Ixmebex.Security.DDS.eProductMapType prodType = Ixmebex.Security.DDS.eProductMapType.eTimedSimple;
            pptrProducts = CallGetProductsByType(D, out iProdCount, prodType, true, false);

            if ((pptrProducts != IntPtr.Zero) && (iProdCount > 0))
            {
                for (int i = 0; i < iProdCount; ++i)
                {
                    pptrProduct = MarshalReadIntPtr(pptrProducts, i);
                    if (pptrProduct != IntPtr.Zero)
                    {
                        p = (Ixmebex.Security.DDS.Product)Marshal.PtrToStructure(pptrProduct, typeof(Ixmebex.Security.DDS.Product));
                        if (p.TimedSimpleProduct.eType == Ixmebex.Security.DDS.eProductMapType.eTimedSimple)
                        {
                            string sProduct = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.TimedSimpleProduct.eTimedSimpleProduct);
                            if (string.IsNullOrEmpty(sProduct))
                            {
                                sProduct = "<Unknown Timed Simple Product>";
                            }
                            AppListBox.Items.Add(sProduct);
                        }
                        m_DongleProducts.Add(p);
                    }
                }
            }
            //release the products structure
            if (pptrProduct != IntPtr.Zero)
            {
                CallReleaseProduct(D, pptrProduct);
            }
        }

        /// <summary>
        /// Same multi-instance flow for Proteus products, with "&lt;Unknown Proteus App&gt;" as the
        /// fallback name.
        /// </summary>
        private void CheckForProteusProductAndAddToList(ref ListBox AppListBox)
        {
            Ixmebex.Security.DDS.Product p;
            IntPtr pptrProduct = IntPtr.Zero;
            IntPtr pptrProducts = System.IntPtr.Zero;
            int iProdCount = 0;
            Ixmebex.Security.DDS.eProductMapType prodType = Ixmebex.Security.DDS.eProductMapType.eProteus;
            pptrProducts = CallGetProductsByType(D, out iProdCount, prodType, true, false);

            if ((pptrProducts != IntPtr.Zero) && (iProdCount > 0))
            {
                for (int i = 0; i < iProdCount; ++i)
                {
                    pptrProduct = MarshalReadIntPtr(pptrProducts, i);
                    if (pptrProduct != IntPtr.Zero)
                    {
                        p = (Ixmebex.Security.DDS.Product)Marshal.PtrToStructure(pptrProduct, typeof(Ixmebex.Security.DDS.Product));
                        if (p.ProteusProduct.eType == Ixmebex.Security.DDS.eProductMapType.eProteus)
                        {
                            string sProduct = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.ProteusProduct.ProteusType);
                            if (string.IsNullOrEmpty(sProduct))
                            {
                                sProduct = "<Unknown Proteus App>";
                            }
                            AppListBox.Items.Add(sProduct);
                        }
                        m_DongleProducts.Add(p);
                    }
                }
            }
            //release the products structure
            if (pptrProduct != IntPtr.Zero)
            {
                CallReleaseProduct(D, pptrProduct);
            }
        }

        /// <summary>
        /// Same multi-instance flow for HydroPos products, with "&lt;Unknown HydroPos App&gt;" as
        /// the fallback name.
        /// </summary>
        private void CheckForHydroPosProductAndAddToList(ref ListBox AppListBox)
        {
            Ixmebex.Security.DDS.Product p;
            IntPtr pptrProduct = IntPtr.Zero;
            IntPtr ppProducts = System.IntPtr.Zero;
            int iProdCount = 0;
            Ixmebex.Security.DDS.eProductMapType prodType = Ixmebex.Security.DDS.eProductMapType.eHydroPosApp;
            ppProducts = CallGetProductsByType(D, out iProdCount, prodType, true, false);

            if ((ppProducts != IntPtr.Zero) && (iProdCount > 0))
            {
                for (int i = 0; i < iProdCount; ++i)
                {
                    pptrProduct = MarshalReadIntPtr(ppProducts, i);
                    p = (Ixmebex.Security.DDS.Product)Marshal.PtrToStructure(pptrProduct, typeof(Ixmebex.Security.DDS.Product));
                    if (p.HydroPosProduct.eType == Ixmebex.Security.DDS.eProductMapType.eHydroPosApp)
                    {
                        string sProduct = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(p.HydroPosProduct.HydroPosType);
                        if (string.IsNullOrEmpty(sProduct))
                        {
                            sProduct = "<Unknown HydroPos App>";
                        }
                        AppListBox.Items.Add(sProduct);
                    }
                    m_DongleProducts.Add(p);
                }
            }
            //release the products structure
            if (pptrProduct != IntPtr.Zero)
            {
                CallReleaseProduct(D, pptrProduct);
            }
        }

        /// <summary>
        /// Splits a number of ten-minute units into days, hours and minutes with integer division.
        /// For example, 150 gives 150 / 144 = 1 day, then (150 − 144) / 6 = 1 hour with nothing
        /// left, which prints "1 day(s) 1 hrs ". A value of 7 prints "1 hrs 10 mins.", and 0 prints
        /// "unknown". Zero parts are left out, and the trailing space after days or hours is kept.
        /// </summary>
        private string DetermineWhenDongleExpires(ushort ExpiryCountDown)
        {
            string sExpiresIn = "unknown";

            ushort remainder = ExpiryCountDown;

            #region DetermineWhenDongleExpires()
            int days = remainder / DayOfTensOfMinutes;
            int hours = (remainder - (days * DayOfTensOfMinutes)) / HourOfTensOfMinutes;
            int min = (remainder - (days * DayOfTensOfMinutes) - (hours * HourOfTensOfMinutes)) * 10;
            if ((days > 0) || (hours > 0) || (min > 0))
            {
                sExpiresIn = "";
                if (days > 0)
                {
                    sExpiresIn += string.Format("{0} day(s) ", days);
                }
                if (hours > 0)
                {
                    sExpiresIn += string.Format("{0} hrs ", hours);
                }
                if (min > 0)
                {
                    sExpiresIn += string.Format("{0} mins.", min);
                }
            }
            #endregion
            return sExpiresIn;
        }
 
        /// <summary>
        /// Day 0 is 23:59:59 UTC on the first day of 2000, the last second of that day. Each unit
        /// adds one whole day, so the result is the final second of the expiry day. ToString uses
        /// the current culture's general format, and " (utc)" is added because the value is never
        /// converted to local time. The ushort range of 65535 days stays inside the DateTime range.
        /// </summary>
        private string DetermineFixedDateWhenDongleExpires(ushort DaysFromMillenium)
        {
            string sDaysFromMillenium = string.Empty;
            DateTime firstDay = new DateTime(2000, 1, 1, 23, 59, 59, System.DateTimeKind.Utc);
            TimeSpan DaysFromFirstDay = new TimeSpan(DaysFromMillenium, 0, 0, 0);
            return (firstDay + DaysFromFirstDay).ToString() + " (utc)" ;
        }

        /// <summary>
        /// Uses the same base and arithmetic as DetermineFixedDateWhenDongleExpires but prints only
        /// the short date, so the 23:59:59 time does not show.
        /// </summary>
        private string DetermineDateFromMillenium(ushort DaysFromMillenium)
        {
            string sDaysFromMillenium = string.Empty;
            DateTime firstDay = new DateTime(2000, 1, 1, 23, 59, 59, System.DateTimeKind.Utc);
            TimeSpan DaysFromFirstDay = new TimeSpan(DaysFromMillenium,0, 0, 0);
            return (firstDay + DaysFromFirstDay).ToShortDateString();
        }

        /// <summary>
        /// Counts USB devices whose vendor id is one of two fixed values, without using the native
        /// library. The count only serves to notice that something was plugged in or removed. On
        /// Windows it asks WMI for Win32_PNPEntity entries whose PNPDeviceID contains either id.
        /// Errors show a message box, which can come from a thread-pool thread when
        /// InvokeGetDk2USBDevicesAttached is the caller.
        /// </summary>
        protected int GetDk2USBDevicesAttached()
        {
            int count = 0;

            try
            {
                // Mono has no WMI: there the vendor ids of the USB devices are read from sysfs.
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                {
                    if (Directory.Exists("/sys/bus/usb/devices"))
                    {
                        foreach (string sDevice in Directory.GetDirectories("/sys/bus/usb/devices"))
                        {
                            string sVendorFile = Path.Combine(sDevice, "idVendor");
                            // A device without an idVendor file gives an empty string, which
                            // matches neither id. The value is trimmed and upper-cased because
                            // sysfs stores it as lower-case hex followed by a newline.
                            string sVendor = File.Exists(sVendorFile) ? File.ReadAllText(sVendorFile).Trim().ToUpperInvariant() : "";
                            if ((sVendor == "0ADA") || (sVendor == "064F"))
                            {
                                count++;
                            }
                        }
                    }
                    return count;
                }

                // The % wildcards on both sides of each LIKE match the id anywhere in the device
                // id string.
                using (ManagementObjectSearcher Dk2DeviceSearcher = 
                new ManagementObjectSearcher("SELECT * FROM Win32_PNPEntity WHERE PNPDeviceID LIKE '%VID_0ADA%' OR PNPDeviceID LIKE '%VID_064F%'"))
                {
                    using (ManagementObjectCollection PNPEntityDevices = Dk2DeviceSearcher.Get())
                    {
                        // Count enumerates the query results, and the using blocks release the WMI
                        // objects afterwards.
                        count = PNPEntityDevices.Count;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Get USB DK2 count error experienced.  Info: " + ex.ToString());
            }
            return count;
        }
        /// <summary>
        /// Last USB count seen. The constructor sets it, and after that only
        /// InvokeGetDk2USBDevicesAttached updates it, when the count changes. Thread-pool threads
        /// read and write it without locking.
        /// </summary>
        int m_nUSBDK2Attached = 0;        

        /// <summary>
        /// Time of the last change in the count, not of the last message. WndProc ignores
        /// device-change messages that arrive within 3 seconds of it.
        /// </summary>
        DateTime m_LastUpdateTime = DateTime.MinValue;
        /// <summary>
        /// Reacts to WM_DEVICECHANGE by queueing a USB recount on the thread pool, so the WMI query
        /// does not block the message loop. m_LastUpdateTime moves only when the count changes, so
        /// each message outside the 3-second window queues its own work item, and several can run
        /// at once. base.WndProc always runs afterwards, so normal message handling continues.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // 537 is 0x0219, the Windows device-change message.
            const int WM_DEVICECHANGE = 537; //device change event
            try
            {
                if (m.Msg == WM_DEVICECHANGE)
                {
                    if ((DateTime.Now - m_LastUpdateTime).TotalSeconds > 3) // if 3 seconds has expired since last update then update UI
                    {
                        ThreadPool.QueueUserWorkItem(s => InvokeGetDk2USBDevicesAttached());
                    }
                }
            }
            catch (Exception)
            {
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Runs on a thread-pool thread. Only a change in the count triggers a refresh, and the
        /// refresh must run on the UI thread. InvokeRequired is true from a pool thread, so the
        /// refresh goes through Invoke, which blocks this thread until the UI thread has finished
        /// it.
        /// </summary>
        private void InvokeGetDk2USBDevicesAttached()
        {
            int count = GetDk2USBDevicesAttached();
            if (m_nUSBDK2Attached != count)
            {
                m_nUSBDK2Attached = count;
                m_LastUpdateTime = DateTime.Now;
                if (ApplicationListBox.InvokeRequired)
                {
                    ApplicationListBox.Invoke((MethodInvoker) delegate
                    {
                        RefreshPB_Click();
                    });
                }
                else
                {
                    // This branch runs only when the call is already on the thread that owns the
                    // list box, so the refresh can run directly.
                    RefreshPB_Click(null, null);
                }
            }
        }


        /// <summary>
        /// Disposes the designer components. The native object in D is released by the finalizer,
        /// not here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.ClosePB = new System.Windows.Forms.Button();
            this.SecurityKeyInfoGB = new System.Windows.Forms.GroupBox();
            this.DongleVersion = new System.Windows.Forms.Label();
            this.DongleVersionLabel = new System.Windows.Forms.Label();
            this.DongleInfoSplitContainer = new System.Windows.Forms.SplitContainer();
            this.ApplicationListBox = new System.Windows.Forms.ListBox();
            this.ApplicationsLBL = new System.Windows.Forms.Label();
            this.ApplicationInfoLBL = new System.Windows.Forms.Label();
            this.ApplicationInfoTB = new System.Windows.Forms.TextBox();
            this.SecurityKeyTimeStamp = new System.Windows.Forms.Label();
            this.DongleTimeStampLBL = new System.Windows.Forms.Label();
            this.RefreshPB = new System.Windows.Forms.Button();
            this.SecurityKeyCB = new System.Windows.Forms.ComboBox();
            this.SecurityKeyLBL = new System.Windows.Forms.Label();
            this.RequestUpdatePB = new System.Windows.Forms.Button();
            this.ApplyUpdatePB = new System.Windows.Forms.Button();
            this.ActionGB = new System.Windows.Forms.GroupBox();
            this.SecurityKeyInfoGB.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DongleInfoSplitContainer)).BeginInit();
            this.DongleInfoSplitContainer.Panel1.SuspendLayout();
            this.DongleInfoSplitContainer.Panel2.SuspendLayout();
            this.DongleInfoSplitContainer.SuspendLayout();
            this.ActionGB.SuspendLayout();
            this.SuspendLayout();
            // 
            // ClosePB
            // 
            this.ClosePB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ClosePB.Location = new System.Drawing.Point(396, 507);
            this.ClosePB.Name = "ClosePB";
            this.ClosePB.Size = new System.Drawing.Size(75, 23);
            this.ClosePB.TabIndex = 0;
            this.ClosePB.Text = "Close";
            this.ClosePB.UseVisualStyleBackColor = true;
            this.ClosePB.Click += new System.EventHandler(this.ClosePB_Click);
            // 
            // SecurityKeyInfoGB
            // 
            this.SecurityKeyInfoGB.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.SecurityKeyInfoGB.Controls.Add(this.DongleVersion);
            this.SecurityKeyInfoGB.Controls.Add(this.DongleVersionLabel);
            this.SecurityKeyInfoGB.Controls.Add(this.DongleInfoSplitContainer);
            this.SecurityKeyInfoGB.Controls.Add(this.SecurityKeyTimeStamp);
            this.SecurityKeyInfoGB.Controls.Add(this.DongleTimeStampLBL);
            this.SecurityKeyInfoGB.Controls.Add(this.RefreshPB);
            this.SecurityKeyInfoGB.Controls.Add(this.SecurityKeyCB);
            this.SecurityKeyInfoGB.Controls.Add(this.SecurityKeyLBL);
            this.SecurityKeyInfoGB.Location = new System.Drawing.Point(12, 12);
            this.SecurityKeyInfoGB.Name = "SecurityKeyInfoGB";
            this.SecurityKeyInfoGB.Size = new System.Drawing.Size(459, 387);
            this.SecurityKeyInfoGB.TabIndex = 1;
            this.SecurityKeyInfoGB.TabStop = false;
            this.SecurityKeyInfoGB.Text = "Security Key Information";
            // 
            // DongleVersion
            // 
            this.DongleVersion.AutoSize = true;
            this.DongleVersion.Location = new System.Drawing.Point(288, 32);
            this.DongleVersion.Name = "DongleVersion";
            this.DongleVersion.Size = new System.Drawing.Size(24, 13);
            this.DongleVersion.TabIndex = 12;
            this.DongleVersion.Text = "n/a";
            // 
            // DongleVersionLabel
            // 
            this.DongleVersionLabel.AutoSize = true;
            this.DongleVersionLabel.Location = new System.Drawing.Point(242, 32);
            this.DongleVersionLabel.Name = "DongleVersionLabel";
            this.DongleVersionLabel.Size = new System.Drawing.Size(45, 13);
            this.DongleVersionLabel.TabIndex = 11;
            this.DongleVersionLabel.Text = "Version:";
            // 
            // DongleInfoSplitContainer
            // 
            this.DongleInfoSplitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DongleInfoSplitContainer.Location = new System.Drawing.Point(10, 55);
            this.DongleInfoSplitContainer.Name = "DongleInfoSplitContainer";
            this.DongleInfoSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // DongleInfoSplitContainer.Panel1
            // 
            this.DongleInfoSplitContainer.Panel1.Controls.Add(this.ApplicationListBox);
            this.DongleInfoSplitContainer.Panel1.Controls.Add(this.ApplicationsLBL);
            // 
            // DongleInfoSplitContainer.Panel2
            // 
            this.DongleInfoSplitContainer.Panel2.Controls.Add(this.ApplicationInfoLBL);
            this.DongleInfoSplitContainer.Panel2.Controls.Add(this.ApplicationInfoTB);
            this.DongleInfoSplitContainer.Size = new System.Drawing.Size(440, 296);
            this.DongleInfoSplitContainer.SplitterDistance = 148;
            this.DongleInfoSplitContainer.TabIndex = 10;
            // 
            // ApplicationListBox
            // 
            this.ApplicationListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ApplicationListBox.FormattingEnabled = true;
            this.ApplicationListBox.Location = new System.Drawing.Point(74, 10);
            this.ApplicationListBox.Name = "ApplicationListBox";
            this.ApplicationListBox.Size = new System.Drawing.Size(360, 134);
            this.ApplicationListBox.TabIndex = 2;
            this.ApplicationListBox.SelectedIndexChanged += new System.EventHandler(this.ApplicationListBox_SelectedIndexChanged);
            // 
            // ApplicationsLBL
            // 
            this.ApplicationsLBL.AutoSize = true;
            this.ApplicationsLBL.Location = new System.Drawing.Point(6, 10);
            this.ApplicationsLBL.Name = "ApplicationsLBL";
            this.ApplicationsLBL.Size = new System.Drawing.Size(64, 13);
            this.ApplicationsLBL.TabIndex = 3;
            this.ApplicationsLBL.Text = "Applications";
            // 
            // ApplicationInfoLBL
            // 
            this.ApplicationInfoLBL.AutoSize = true;
            this.ApplicationInfoLBL.Location = new System.Drawing.Point(47, 6);
            this.ApplicationInfoLBL.Name = "ApplicationInfoLBL";
            this.ApplicationInfoLBL.Size = new System.Drawing.Size(25, 13);
            this.ApplicationInfoLBL.TabIndex = 5;
            this.ApplicationInfoLBL.Text = "Info";
            // 
            // ApplicationInfoTB
            // 
            this.ApplicationInfoTB.AcceptsTab = true;
            this.ApplicationInfoTB.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ApplicationInfoTB.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ApplicationInfoTB.Location = new System.Drawing.Point(74, 3);
            this.ApplicationInfoTB.Multiline = true;
            this.ApplicationInfoTB.Name = "ApplicationInfoTB";
            this.ApplicationInfoTB.ReadOnly = true;
            this.ApplicationInfoTB.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.ApplicationInfoTB.Size = new System.Drawing.Size(360, 138);
            this.ApplicationInfoTB.TabIndex = 7;
            // 
            // SecurityKeyTimeStamp
            // 
            this.SecurityKeyTimeStamp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SecurityKeyTimeStamp.AutoSize = true;
            this.SecurityKeyTimeStamp.Location = new System.Drawing.Point(84, 364);
            this.SecurityKeyTimeStamp.Name = "SecurityKeyTimeStamp";
            this.SecurityKeyTimeStamp.Size = new System.Drawing.Size(24, 13);
            this.SecurityKeyTimeStamp.TabIndex = 9;
            this.SecurityKeyTimeStamp.Text = "n/a";
            // 
            // DongleTimeStampLBL
            // 
            this.DongleTimeStampLBL.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.DongleTimeStampLBL.AutoSize = true;
            this.DongleTimeStampLBL.Location = new System.Drawing.Point(19, 364);
            this.DongleTimeStampLBL.Name = "DongleTimeStampLBL";
            this.DongleTimeStampLBL.Size = new System.Drawing.Size(63, 13);
            this.DongleTimeStampLBL.TabIndex = 8;
            this.DongleTimeStampLBL.Text = "Time Stamp";
            // 
            // RefreshPB
            // 
            this.RefreshPB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.RefreshPB.Location = new System.Drawing.Point(384, 28);
            this.RefreshPB.Name = "RefreshPB";
            this.RefreshPB.Size = new System.Drawing.Size(62, 23);
            this.RefreshPB.TabIndex = 6;
            this.RefreshPB.Text = "Refresh";
            this.RefreshPB.UseVisualStyleBackColor = true;
            this.RefreshPB.Click += new System.EventHandler(this.RefreshPB_Click);
            // 
            // SecurityKeyCB
            // 
            this.SecurityKeyCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SecurityKeyCB.FormattingEnabled = true;
            this.SecurityKeyCB.Location = new System.Drawing.Point(84, 28);
            this.SecurityKeyCB.Name = "SecurityKeyCB";
            this.SecurityKeyCB.Size = new System.Drawing.Size(121, 21);
            this.SecurityKeyCB.TabIndex = 0;
            this.SecurityKeyCB.SelectedIndexChanged += new System.EventHandler(this.SecurityKeyCB_SelectedIndexChanged);
            // 
            // SecurityKeyLBL
            // 
            this.SecurityKeyLBL.AutoSize = true;
            this.SecurityKeyLBL.Location = new System.Drawing.Point(16, 32);
            this.SecurityKeyLBL.Name = "SecurityKeyLBL";
            this.SecurityKeyLBL.Size = new System.Drawing.Size(66, 13);
            this.SecurityKeyLBL.TabIndex = 1;
            this.SecurityKeyLBL.Text = "Security Key";
            // 
            // RequestUpdatePB
            // 
            this.RequestUpdatePB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.RequestUpdatePB.Location = new System.Drawing.Point(10, 17);
            this.RequestUpdatePB.Name = "RequestUpdatePB";
            this.RequestUpdatePB.Size = new System.Drawing.Size(436, 23);
            this.RequestUpdatePB.TabIndex = 2;
            this.RequestUpdatePB.Text = "Request Update";
            this.RequestUpdatePB.UseVisualStyleBackColor = true;
            this.RequestUpdatePB.Click += new System.EventHandler(this.RequestUpdatePB_Click);
            // 
            // ApplyUpdatePB
            // 
            this.ApplyUpdatePB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ApplyUpdatePB.Location = new System.Drawing.Point(10, 55);
            this.ApplyUpdatePB.Name = "ApplyUpdatePB";
            this.ApplyUpdatePB.Size = new System.Drawing.Size(439, 23);
            this.ApplyUpdatePB.TabIndex = 3;
            this.ApplyUpdatePB.Text = "Apply Update";
            this.ApplyUpdatePB.UseVisualStyleBackColor = true;
            this.ApplyUpdatePB.Click += new System.EventHandler(this.ApplyUpdatePB_Click);
            // 
            // ActionGB
            // 
            this.ActionGB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ActionGB.Controls.Add(this.ApplyUpdatePB);
            this.ActionGB.Controls.Add(this.RequestUpdatePB);
            this.ActionGB.Location = new System.Drawing.Point(12, 406);
            this.ActionGB.Name = "ActionGB";
            this.ActionGB.Size = new System.Drawing.Size(459, 89);
            this.ActionGB.TabIndex = 2;
            this.ActionGB.TabStop = false;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 542);
            this.Controls.Add(this.ActionGB);
            this.Controls.Add(this.SecurityKeyInfoGB);
            this.Controls.Add(this.ClosePB);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(500, 500);
            this.Name = "Form1";
            this.Text = "Security Key Tool";
            this.SecurityKeyInfoGB.ResumeLayout(false);
            this.SecurityKeyInfoGB.PerformLayout();
            this.DongleInfoSplitContainer.Panel1.ResumeLayout(false);
            this.DongleInfoSplitContainer.Panel1.PerformLayout();
            this.DongleInfoSplitContainer.Panel2.ResumeLayout(false);
            this.DongleInfoSplitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DongleInfoSplitContainer)).EndInit();
            this.DongleInfoSplitContainer.ResumeLayout(false);
            this.ActionGB.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Button ClosePB;
        private System.Windows.Forms.GroupBox SecurityKeyInfoGB;
        /// <summary>
        /// Holds plain strings. Within each family their order must match m_DongleProducts for the
        /// details lookup to find the right product.
        /// </summary>
        private System.Windows.Forms.ListBox ApplicationListBox;
        /// <summary>
        /// Uses the DropDownList style, so Text is always one of the items or empty. The items are
        /// key references, plus "Summation" at the top when there is more than one key.
        /// </summary>
        private System.Windows.Forms.ComboBox SecurityKeyCB;
        private System.Windows.Forms.Label SecurityKeyLBL;
        private System.Windows.Forms.Button RequestUpdatePB;
        private System.Windows.Forms.Button ApplyUpdatePB;
        private System.Windows.Forms.GroupBox ActionGB;
        private System.Windows.Forms.Label ApplicationInfoLBL;
        private System.Windows.Forms.Label ApplicationsLBL;
        private System.Windows.Forms.Button RefreshPB;
        /// <summary>
        /// Read-only multiline box. The formatters line up columns with tab characters, which
        /// AcceptsTab keeps usable inside the box.
        /// </summary>
        private System.Windows.Forms.TextBox ApplicationInfoTB;
        /// <summary>
        /// Only GetDongleApplications writes this label, and only when the key has products, so the
        /// combined view leaves it unchanged.
        /// </summary>
        private System.Windows.Forms.Label SecurityKeyTimeStamp;
        private System.Windows.Forms.Label DongleTimeStampLBL;
        private System.Windows.Forms.SplitContainer DongleInfoSplitContainer;
        /// <summary>
        /// GetDongleVersion writes this label with either one key's version, "Unknown", or a
        /// "Min(..) Max(..)" range over all keys.
        /// </summary>
        private System.Windows.Forms.Label DongleVersion;
        private System.Windows.Forms.Label DongleVersionLabel;
        #endregion

    }
}
