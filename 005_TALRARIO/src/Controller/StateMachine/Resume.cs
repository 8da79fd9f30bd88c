/*
 * Brings the hardware back after a pause and restarts signal analysis before sampling goes on.
 * Pumps for the chassis in use return to their start-of-method speed and are switched on, and
 * enabled heaters and the UV lamp are turned on. The needle is then rinsed, and after a configured
 * settle time the data analyzer resumes. Advance then returns to WaitToStartSmpl.
 */
using SyviRix;
using TALRARIO.Model;
using TALRARIO.Model.Results;
using RSTReader;

namespace TALRARIO.Controller.StateMachine
{
    internal class Resume : ACA3700StateBase
    {
        public Resume(ACA3700StateMachine stateMachine)
            : base(stateMachine)
        {
            State = State.Resume;
            StateDisplayText = "Resume";
        }

        internal override bool Prepare()
        {
            base.Prepare();

            return true;
        }

        internal override bool Run()
        {
            base.Run();

            for (int i = 0; i < ACA3700Pump.Instances.Length; ++i)
            {
                if (ACA3700StateMachineController.NeedToUseChassis(i))
                {
                    // The speed value is written first and then applied by the PumpSpeed macro,
                    // followed by forward direction and pump on. The ushort cast expects a
                    // non-negative speed that fits in 16 bits.
                    ACA3700Pump.Instances[i].SetIsmatecSetSpeed(
                        (ushort)(OnlineActiveConfig.ConfigData.MethodChassises[i].AtStartPumpSpeed));
                    ACA3700Pump.Instances[i].SetIsmatecMacro(
                        ACA3700AutoSamplerAndPump.RegisterIsmatecMacro.PumpSpeed);
                    ACA3700Pump.Instances[i].SetIsmatecMacro(
                        ACA3700AutoSamplerAndPump.RegisterIsmatecMacro.PumpForward);
                    ACA3700Pump.Instances[i].SetIsmatecMacro(
                        ACA3700AutoSamplerAndPump.RegisterIsmatecMacro.PumpOn);
                }
            }

            for (int i = 0; i < OnlineActiveConfig.ConfigData.MethodChannels.Count; i++)
            {
                var methodChannel = OnlineActiveConfig.ConfigData.MethodChannels[i];

                if ((methodChannel.HeaterSettings.IsHeaterEnable))
                {
                    HardwareController.EnableDisableHeater(i, true);
                }
                // SetUVLamp takes no channel, so the one lamp is switched on if any channel
                // enables it, possibly more than once.
                if ((methodChannel.UVLampSettings.IsUVLampEnable))
                {
                    HardwareController.SetUVLamp(true);
                }
            }

            ACA3700AutoSampler.InstancePrimary.Rinse();
            
            // WaitTimeResume is in seconds; for example, 30 gives a 30000 ms wait. IsStopWait is
            // cleared only after this wait ends.
            int waitTimeResume = ACA3700IniConfig.WaitTimeResume * 1000;
            Wait(waitTimeResume);
            IsStopWait = false;
            SignalDataAnalyzer.Resume();

            return true;
        }

        internal override State Advance()
        {
            base.Advance();
            return State.WaitToStartSmpl;
        }
    }
}
