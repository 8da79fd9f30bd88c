namespace TALRARIO.View.Controls.Dilution
{
    /// <summary>
    /// Defines delegates on dilution abort cleanup complete
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="status"></param>
    public delegate void _OnDilutionAbortCleanupComplete(
        object sender,
        bool status);
}
