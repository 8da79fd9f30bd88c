namespace CydaLor
{
    /// <summary>
    /// Printer result enum. To represent the result type of
    /// the print or export opertaion.
    /// </summary>
    public enum PrinterResult
    {
        Success,
        Cancel,
        Failure
    }

}
