namespace TALRARIO.View.Controls.Dilution
{
    /// <summary>defnies dilstatusdlg event type</summary>
    public enum enDilstatusDlgEvent
    {
        /// <summary>stop button click</summary>
        STOP,
        /// <summary>pause button click</summary>
        PAUSE,
        /// <summary>resume button click</summary>
        RESUME
    }

    /// <summary>ABORT buton handler delegate for dilstatus dlg</summary>
    public delegate void _OnDilutionStatusDlgClick(
        object sender,
        enDilstatusDlgEvent enEvent
        );
}
