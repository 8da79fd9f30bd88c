using System.Windows;
using CommonUtils;
using SyviRix;

namespace TALRARIO
{
    /// <summary>
    /// The WPF application of TALRARIO.exe &lt;instrumentId&gt;: loads the instrument (App), starts
    /// the hardware side and opens the main window; on exit stops the hardware side.
    /// </summary>
    public partial class TalrarioApplication : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            string errorMessage;
            if (!App.LoadInstrument(e.Args, out errorMessage))
            {
                ShutdownMode = ShutdownMode.OnExplicitShutdown;
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_UNABLE_LAUNCH_3700") + errorMessage);
                Shutdown(-1);
                return;
            }

            App.StartInstrument();

            MainWindow mainWindow = new MainWindow();
            MainWindow = mainWindow;
            mainWindow.Show();
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            if (App.PCSettings != null)
            {
                App.StopInstrument();
            }
        }
    }
}
