namespace TALRARIO.View
{
    /// <summary>
    /// Positions of the sample table buttons in WindowViewSampleTable's button list.
    /// </summary>
    public enum SequenceButtonsEnum
    {
        Add = 0,
        Insert,
        Copy,
        Paste,
        Up,
        Down,
        Delete
    }
}
