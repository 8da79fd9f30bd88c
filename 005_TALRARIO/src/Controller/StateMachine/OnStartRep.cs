using TALRARIO.Model.Sequence;

namespace TALRARIO.Controller.StateMachine
{
    /// <summary>
    /// On start REp delegate
    /// </summary>
    public delegate void _OnStartRep(object sender, SequenceRow seqRow, int currRep);
}
