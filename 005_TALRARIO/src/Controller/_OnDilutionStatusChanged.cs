using TALRARIO.Model;
using TALRARIO.Model.Sequence;
using System.Collections.Generic;

namespace TALRARIO.Controller
{
    /// <summary>
    /// Define delegate to DilutionStatusChanged event
    /// </summary>
    public delegate void _OnDilutionStatusChanged(object sender, DilutorController.RunState currentState);

    /// <summary>
    /// Defines delegate for dilution status dlg open
    /// </summary>
    public delegate void _ShowDilutionStatusDlg(
        object sender, 
        bool bShow);

    /// <summary>
    /// Defines a delegate to dilution status dlg
    /// </summary>
    public delegate void _ShowDilutionAbortStatusDlg(
        object sender,
        string msg, 
        int cleanTime);

    /// <summary>
    /// Defines update dilution status dlg delegate that is called from dilutionController
    /// </summary>
    public delegate void _UpdateDilutionStatusDlg(object sender, DilutorController.RunState dilutionState, 
                        DilutionSequenceRow activeDilutionRow, 
                        List<DilutionSequenceRow> dilutionRows);

    /// <summary>
    /// Define delegate for show dilution 
    /// </summary>
    public delegate void _ShowDilutionStatus(object sender, bool bShow);

    /// <summary>
    /// Defines delegate to _UpdateOverRangeSamples that asks module to update overRange samples
    /// </summary>
    public delegate void _UpdateOverRangeSamples(object sender, Sequence overRangeSequence);

}
