using TALRARIO.Controller.Results;
using TALRARIO.Controller.StateMachine;
using Xunit;

namespace Talrario.Tests
{
    public class StateMachineTests
    {
        public StateMachineTests()
        {
            Assert.NotNull(TestInstrument.Root);
        }

        [Fact]
        public void RunIsRefusedWhileNoResultFileIsNamed()
        {
            // With no result file named, Start must fail at once. The status stays Idle and no run
            // thread is left running.
            OnlineResultsHandler.Instance.ResultFileName = "";
            string errMsg = "";

            Assert.False(ACA3700StateMachineController.Start(ref errMsg));
            Assert.Equal(ACA3700StateMachine.SMStatus.Idle, ACA3700StateMachineController.Status);
            Assert.False(ACA3700StateMachineController.ThreadToStartRunRunning);
        }
    }
}
