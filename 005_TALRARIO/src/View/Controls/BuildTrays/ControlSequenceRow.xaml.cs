/*
 * Shows one sequence table row either as editable inputs or as a parallel set of read-only
 * controls. Assigning SequenceRow makes it the DataContext and derives the read-only flag from the
 * row status. The flag's setter then swaps which of the two control sets is visible.
 */
using TALRARIO.Model.Sequence;
using CommonUtils;
using RSTReader;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TALRARIO.View.Controls.BuildTrays
{
    /// <summary>
    /// Interaction logic for ControlSequenceRow.xaml
    /// </summary>
    public partial class ControlSequenceRow : UserControl
    {
        
        /// <summary>
        /// Specify if row is readonly or not
        /// </summary>
        public bool IsReadonly
        {
            get { return m_isReadonly; }
            set 
            {
                m_isReadonly = value;
                // UpdateReadonly reads the field, not the incoming value, so the field must be
                // stored first.
                UpdateReadonly();
            }
        }

        private bool m_isReadonly;

        private static SolidColorBrush m_normalBrush = new SolidColorBrush( Colors.Transparent );
        private static SolidColorBrush m_readonlyBrush = new SolidColorBrush( Colors.Magenta );

        /// <summary>
        /// Set the Sequence Table Row
        /// </summary>
        public SequenceRow SequenceRow 
        {
            get { return m_sequenceRow; }
            set 
            { 
                m_sequenceRow = value;
                DataContext = m_sequenceRow;
                // A null row clears the DataContext but keeps the previous read-only state. A
                // Processing or Processed row becomes read-only, and any other status makes the
                // row editable again.
                if( m_sequenceRow != null )
                    IsReadonly = m_sequenceRow.Status == SequenceRow.RowStatus.Processing || m_sequenceRow.Status == SequenceRow.RowStatus.Processed;
            }
        }
        private SequenceRow m_sequenceRow = new SequenceRow();

        private static List<DropListOption> m_lstVialsOptions;

        /// <summary>
        /// Builds the vial choices once for all instances: counting from 1 while below 5 yields
        /// options 1 to 4, each shown as its own number.
        /// </summary>
        static ControlSequenceRow()
        {
            m_lstVialsOptions = new List<DropListOption>();
            
            // Max vial number is fixed to 4
            for (int i = 1; i < 5; ++i)
            {
                m_lstVialsOptions.Add(new DropListOption(i, i.ToString()));
            }
        }

        public ControlSequenceRow()
        {
            InitializeComponent();

            // The item sources are assigned after InitializeComponent because the combo boxes
            // exist only once the XAML has loaded.
            cbType.ItemsSource = ACA3700MethodData.SampleTypeOptions;
            cbVial.ItemsSource = m_lstVialsOptions;
        }

        private void UpdateReadonly()
        {
            // Hidden rather than Collapsed keeps each control's layout space, so switching modes
            // does not resize the row. Each editable control has an R-suffixed twin that always
            // gets the opposite visibility.
            Visibility visEditable = m_isReadonly ? Visibility.Hidden : Visibility.Visible;
            tbCUp.Visibility = visEditable;
            tbName.Visibility = visEditable;
            cbType.Visibility = visEditable;
            tbReps.Visibility = visEditable;
            tbDil.Visibility = visEditable;
            cbVial.Visibility = visEditable;
            tbComment.Visibility = visEditable;

            Visibility visReadonly = m_isReadonly ? Visibility.Visible : Visibility.Hidden;
            tbCUpR.Visibility = visReadonly;
            tbNameR.Visibility = visReadonly;
            cbTypeR.Visibility = visReadonly;
            tbRepsR.Visibility = visReadonly;
            tbDilR.Visibility = visReadonly;
            cbVialR.Visibility = visReadonly;
            tbCommentR.Visibility = visReadonly;
        }
    }
}
