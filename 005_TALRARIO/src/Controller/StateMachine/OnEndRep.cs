using TALRARIO.Model.Sequence;

namespace TALRARIO.Controller.StateMachine
{
    /// <summary>
    /// _OnEndRep delegate
    /// </summary>
    public delegate void _OnEndRep(object sender, SequenceRow seqRow, int currRep);
}
