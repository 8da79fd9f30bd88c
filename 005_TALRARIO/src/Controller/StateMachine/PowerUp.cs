/*
 * Declares a static class whose only method, Run, has an empty body.
 */
using TALRARIO.Model;

namespace TALRARIO.Controller.StateMachine
{
    internal static class PowerUp
    {
        static void Run()
        {
        }
    }
}
