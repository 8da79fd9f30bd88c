/*
 * Restricts a text box to integer, decimal, minutes-as-decimal, alphanumeric or hexadecimal entry,
 * with numeric range limits; the Default type skips every check. Each edit is judged on a
 * candidate string built from the current text and the selection. PreviewTextInput blocks
 * disallowed characters and candidates above the maximum. TextChanged re-checks the whole text
 * and, on failure, reverts to m_lastText, the last accepted text. A positive minimum and empty
 * text are rejected only by the forced check on lost focus, which shows a message and pulls focus
 * back through a worker thread that calls into the dispatcher.
 */
using System;
using System.Threading;
using System.Globalization;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace NorleZa.EditControls
{
    /// <summary>
    /// Interaction logic for TextBoxEx.xaml
    /// </summary>
    public partial class TextBoxEx : TextBox
    {
        public enum TextBoxEditType
        {
            Default = 0,
            Integer = 1,
            Double = 2,
            AlphaNumeric = 3,
            Minute = 4,
            Hexadecimal = 5
        }
        private TextBoxEditType m_editType;
        private bool m_textValid;
        private double m_minValue;
        private double m_maxValue;

        /// <summary>
        /// Changing EditType does not re-check the text already in the box.
        /// </summary>
        public TextBoxEditType EditType
        {
            get { return m_editType; }
            set { m_editType = value; }
        }

        public double MinValue
        {
            get
            {
                return m_minValue;
            }
            set
            {
                m_minValue = value;
            }
        }

        public double MaxValue
        {
            get
            {
                return m_maxValue;
            }
            set
            {
                m_maxValue = value;
            }
        }

        /// <summary>
        /// When true, the default, IsValid and the lost-focus check enforce the minimum and reject
        /// empty text.
        /// </summary>
        public bool ForceLimit
        {
            set { forceLimit = value; }
        }

        /// <summary>
        /// Validates the whole current text with nothing inserted. On failure errMsg receives the
        /// message, except when the only problem is too many decimals, where it stays empty.
        /// </summary>
        public bool IsValid(ref string errMsg)
        {
            return IsValidInput("", forceLimit, ref errMsg);
        }

        public char DecimalSeparator
        {
            get
            {
                return getCurrentDecimalSeparator();
                
            }
            set
            {
                m_decimalSeparator = value;
            }

        }
        /// <summary>
        /// Returns ',' only when the current culture's separator is exactly a comma, and '.' for
        /// every other culture.
        /// </summary>
        private char getCurrentDecimalSeparator()
        {
            
            
            char decimalSeparator = '.';
            if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                decimalSeparator = ',';
            return decimalSeparator;
        }

        private string m_lastText = "";
        private bool forceLimit = true;
        private int m_nDecimalPoints = 1;
        /// <summary>
        /// Sets a minimum of 0 and no practical maximum, and builds once the delegates that the
        /// lost-focus refocus thread uses.
        /// </summary>
        public TextBoxEx()
        {
            InitializeComponent();

            m_minValue = 0.0;
            m_maxValue = Double.MaxValue;
            m_textValid = true;

            this.PreviewTextInput += new TextCompositionEventHandler(TextBoxEx_PreviewTextInput);
            this.TextInput += new TextCompositionEventHandler(TextBoxEx_TextInput);
            this.TextChanged += new TextChangedEventHandler(TextBoxEx_TextChanged);
            this.PreviewKeyDown += new KeyEventHandler(TextBoxEx_PreviewKeyDown);
            
            this.LostFocus += new RoutedEventHandler(TextBoxEx_LostFocus);
            this.GotFocus += new RoutedEventHandler(TextBoxEx_GotFocus);


            m_SetFocus = new _SetFocus(SetFocus);
            m_threadStartFocus = new ThreadStart(m_SetFocus);
            this.AllowDrop = false;

        }

        void TextBoxEx_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        void TextBoxEx_LostFocus(object sender, RoutedEventArgs e)
        {
            // Writing m_lastText back first means the check below runs on the last accepted text.
            Text = m_lastText;
            string errMessage = "";
            if (!IsValid(ref errMessage))
            {
                CommonUtils.GenUtil.ShowErrorMessage(errMessage);
                // Focus is requested from a new thread, and SetFocus then marshals the call to the
                // dispatcher.
                m_threadFocus = new Thread(m_threadStartFocus);
                m_threadFocus.Start();
            }
            
        }
        private delegate void _SetFocus();
       
        private void SetFocus()
        {
            // When GenUtil.IsInvokeRequired is true, the delegate re-enters this method through
            // Dispatcher.Invoke, which blocks the worker thread until Focus has run.
            if (NorleZa.GridControl.GenUtil.IsInvokeRequired())
            {
                Dispatcher.Invoke(m_SetFocus, new object[] { });
                return;
            }
            Focus();
        }

        void TextBoxEx_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Checks the text as it now stands. Restoring m_lastText raises TextChanged again,
            // which then checks the restored text.
            if (IsValidInput("", false))//here check only max limit, don't check min limit, since it can become valid with subsequent editing
                m_lastText = Text;
            else
            {
                Text = m_lastText;
                e.Handled = true;
            }
        }

        void TextBoxEx_TextInput(object sender, TextCompositionEventArgs e)
        {
            // Once the preview stage has marked the text invalid, later text input events are
            // marked handled here as well.
            if (!m_textValid)
                e.Handled = true;
        }

        void TextBoxEx_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (e.Text.Length > 0)
            {
                // Input that starts with a control character bypasses both the character filter
                // and the candidate check.
                if(Char.IsControl(e.Text[0]))
                    return;
                
                switch (m_editType)
                {
                    case TextBoxEditType.Integer:
                    case TextBoxEditType.Double:

                        // Integer and Double accept only digits, '-' and the decimal separator, in
                        // any position. For Integer a separator passes here, but the later Int32
                        // conversion rejects it. Example: typing 'a' sets Handled and stops.
                        for (int i = 0; i < e.Text.Length; i++)
                        {
                            if (e.Text[i] != DecimalSeparator)
                                if (e.Text[i] != '-')
                                    if (e.Text[i] < '0' || e.Text[i] > '9')
                                    {
                                        e.Handled = true;
                                        return;
                                    }
                        }
                        break;
                    default:
                        break;

                }
            }
            // Example with Double, DecimalPoints 1, text '1.2' and the caret at the end: typing
            // '5' gives the candidate '1.25', which has two decimals, so the input is blocked.
            if (!IsValidInput(e.Text, false))//here check only max limit, don't check min limit, since it can become valid with subsequent editing
            {
                m_textValid = false;
                e.Handled = true;
            }
            
        }
        void TextBoxEx_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            
        }
        /// <summary>
        /// Shows a non-empty error, then refocuses and selects all the text so the user can retype
        /// it.
        /// </summary>
        private bool IsValidInput(string nextPart, bool forceCheckMinlimit)
        {
            string errorMsg = "";
            bool isvalid = IsValidInput(nextPart, forceCheckMinlimit, ref errorMsg);
            if (!isvalid)
                if (errorMsg != "")
                {
                    CommonUtils.GenUtil.ShowErrorMessage(errorMsg);
                    this.Focus();
                    this.SelectAll();
                }
            
            return isvalid;
        }
		/// <summary>
		/// Number of digits allowed after the decimal separator for Double and Minute; the default
		/// is 1.
		/// </summary>
		public int DecimalPoints{
			get { return m_nDecimalPoints;}
			set {m_nDecimalPoints = value;}
		}
        private bool IsValidInput(string nextPart, bool forceCheckMinlimit, ref string errorMsg)
        {
            bool error = false;
            if (m_editType == TextBoxEditType.Default)
                return true;
            try
            {
                string currentStr = Text;
                //build the new string to check if valid
                if (SelectionStart < 0 || forceCheckMinlimit)
                {
                    currentStr += nextPart;
                }
                else
                {
                    string newStr = currentStr.Substring(0, SelectionStart);	//first part
                    string endstr = currentStr.Substring(SelectionStart + SelectedText.Length);	//second part

                    currentStr = newStr + nextPart + endstr;
                }
                
                if (m_editType == TextBoxEditType.Double ||
                    m_editType == TextBoxEditType.Minute)
                {
                    //check if string is behind decimal separator is more than m_nDecimalPoints
                    int nDecimalPoint = currentStr.IndexOf(DecimalSeparator);

                    // Rejects when more than DecimalPoints digits follow the separator. For '3.45'
                    // with 1 point, index 1 is below 4 - 1 - 1 = 2. This return leaves errorMsg
                    // empty.
                    if (nDecimalPoint >= 0 && nDecimalPoint < (currentStr.Length - DecimalPoints - 1))
                    {
                        return false;
                    }
                    else if (nDecimalPoint == currentStr.Length - 1)
                    {
                        // A trailing separator, as in '3.', becomes '3.0' so the conversion below
                        // accepts the half-typed number.
                        currentStr += "0";
                    }

                }

                switch (m_editType)
                {
                    case TextBoxEditType.Integer:
                        // While typing, a lone '-' passes when the minimum is negative, since a
                        // digit may follow. Empty text counts as 0 while typing but fails a forced
                        // check.
                        if (currentStr != "-" || forceCheckMinlimit || m_minValue >= 0)
                        {
                            if (currentStr == "" && forceCheckMinlimit)
                            {
                                error = true;
                            }
                            else
                            {
                                Int32 tVal = currentStr == "" ? 0 : Convert.ToInt32(currentStr);
                                // While typing, the minimum applies only when it is zero or below.
                                // A positive minimum such as 10 lets '1' through, because more
                                // digits can reach it. Text that cannot be converted, such as
                                // '1.5' or an Int32 overflow, throws into the catch.
                                if (tVal > m_maxValue || (tVal < m_minValue && (m_minValue <= 0 || forceCheckMinlimit)))
                                {
                                    error = true;
                                }
                            }
                        }

                        break;
                    case TextBoxEditType.Double:
                        if (currentStr != "-" || forceCheckMinlimit || m_minValue >= 0)
                        {
                            if (currentStr == "" && forceCheckMinlimit)
                            {
                                error = true;
                            }
                            else
                            {
                                // Parsed with the current culture, matching the separator used in
                                // the decimal check above.
                                double tVal = Convert.ToDouble(currentStr, CultureInfo.CurrentCulture);
                                if (tVal > m_maxValue || (tVal < m_minValue && (m_minValue <= 0 || forceCheckMinlimit)))
                                {
                                    error = true;
                                }
                            }
                        }
                        break;
                    case TextBoxEditType.Minute:
                        // The fraction is read as minutes: '2.5' gives 50 and passes, while '2.6'
                        // gives 0.6 × 100 = 60 and fails. No range limits apply to this type, and
                        // empty text throws into the catch.
                        decimal realVal = Convert.ToDecimal(Convert.ToDouble(currentStr));
                        if ((realVal - (int)realVal) * 100 > 59)
                        {
                            errorMsg = SyviRix.LocalizedStrings.GetLocalizedString("MSG_INVALID_VALUE");
                            return false;
                        }
                        break;
                    case TextBoxEditType.AlphaNumeric:

                        foreach (char letter in currentStr)
                        {
                            // Letters of any script, digits and underscore are allowed.
                            if (!char.IsLetterOrDigit(letter) && letter != '_')
                            {
                                errorMsg = SyviRix.LocalizedStrings.GetLocalizedString("MSG_INVALID_VALUE");
                                return false;
                            }
                        }

                        break;
                    case TextBoxEditType.Hexadecimal:
                        foreach (char letter in currentStr)
                        {
                            // Only hex digits, in either case, pass.
                            if ("abcdefABCDEF0123456789".IndexOf(letter) == -1)
                            {
                                errorMsg = SyviRix.LocalizedStrings.GetLocalizedString("MSG_INVALID_VALUE");
                                return false;
                            }
                        }
                        if (currentStr != "-" || forceCheckMinlimit || m_minValue >= 0)
                        {
                            if (currentStr == "" && forceCheckMinlimit)
                            {
                                error = true;
                            }
                            else
                            {
                                // HexNumber parsing reads eight digits as two's complement, so
                                // 'FFFFFFFF' becomes -1 and fails a minimum of 0. Nine or more
                                // digits overflow into the catch.
                                Int32 tVal = currentStr == "" ? 0 : Int32.Parse(currentStr, System.Globalization.NumberStyles.HexNumber);
                                if (tVal > m_maxValue || (tVal < m_minValue && (m_minValue <= 0 || forceCheckMinlimit)))
                                {
                                    error = true;
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch
            {
                // Any parse or conversion failure is reported with the out-of-range message.
                error = true;
            }
            if (error)
            {
                errorMsg = GetErrorForOutOfRange();
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Builds the range message. For Hexadecimal with limits 0 and 255 it reads 'The value
        /// should be between 0 and FF'.
        /// </summary>
        private string GetErrorForOutOfRange()
        {
            if (m_editType == TextBoxEditType.Hexadecimal)
            {
                // Convert.ToInt32 rounds; limits outside the Int32 range, for example the default
                // MaxValue of Double.MaxValue, are clamped to that range first.
                Int32 Minval = Convert.ToInt32(Math.Min(Math.Max(m_minValue, Int32.MinValue), Int32.MaxValue));
                Int32 Maxval = Convert.ToInt32(Math.Min(Math.Max(m_maxValue, Int32.MinValue), Int32.MaxValue));
                var sMin = Minval.ToString("X");
                var sMax = Maxval.ToString("X");
                return "The value should be between " + sMin + " and " + sMax;
            }
            else
                return "The value should be between " + m_minValue.ToString() + " and " + m_maxValue.ToString();

        }


        /// <summary>
        /// The focus delegate, its thread entry point and the latest refocus thread. Each failed
        /// lost-focus check starts a new thread and overwrites m_threadFocus.
        /// </summary>
        private _SetFocus m_SetFocus;
        private ThreadStart m_threadStartFocus;
        private Thread m_threadFocus;
        private char m_decimalSeparator;
    }
}
