namespace TALRARIO.View
{
    /// <summary>
    /// Defines delegate to _OnPopupMessage.
    /// </summary>
    public delegate void _OnPopupMessage(object obj, string Message);
}
