/*
 * Returns the instrument to idle when a run ends, then lets the controller task finish. A
 * terminating state machine gets its sampler reinitialized. Unless the stop was manual, pumps are
 * set to their end-of-method speed and the rinse pump may be switched off. Heaters and the UV lamp
 * are switched off where the method asks for it, and the result data are saved last.
 */
namespace TALRARIO.Controller.StateMachine
{
    using TALRARIO.Model;
    using TALRARIO.Model.Results;
    using TALRARIO.Model.Sequence;
    using FileDbHandler;

    internal class Standby : ACA3700StateBase
    {
        internal Standby(ACA3700StateMachine stateMachine)
            : base(stateMachine)
        {
            State = State.Standby;
            StateDisplayText = "Standby";
        }

        internal override bool Prepare()
        {
            base.Prepare();

            return true;
        }

        internal override bool Run()
        {
            base.Run();
            
            if (SM.Status == ACA3700StateMachine.SMStatus.Terminating)
            {
                this.InitializeSampler();
            }

            if (ACA3700StateMachineController.SequenceStopType != ACA3700StateMachineController.StopType.Manual)
            {
                var configData = OnlineActiveConfig.ConfigData;
               
                for (int i = 0; i < ACA3700Pump.Instances.Length; ++i)
                {
                    if (NeedToUseChassis(i))
                    {
                        // Only the speed value and the PumpSpeed macro are sent here; no on, off
                        // or direction macro is sent.
                        int speed = configData.MethodChassises[i].AtEndPumpSpeed;
                        DebugLog.Add("System is attempting to set Pump Speed = " + speed + "% to CH-" + i);
                        ACA3700Pump.Instances[i].SetIsmatecSetSpeed((ushort)speed);
                        ACA3700Pump.Instances[i].SetIsmatecMacro(
                                    ACA3700AutoSamplerAndPump.RegisterIsmatecMacro.PumpSpeed);
                    }
                }
                // The rinse pump is switched off only when the needle-position mode is present and
                // the method asks for it, and only after the autosampler reports ready.
                if (configData.SamplerSettings.PumpMode == RSTReader.NeedlePosAtTheEndOfSequence.present && configData.SamplerSettings.TurnRinsePumpOff == true)
                {
                    HardwareController.WaitForAutosamplerReady();
                    ACA3700AutoSampler.InstancePrimary.SetCetacMacro(ACA3700AutoSamplerAndPump.RegisterCetacMacro.PumpOff);
                }
            }

            // isUVClosed makes sure the single UV lamp is switched off at most once, by the first
            // channel that asks for it.
            bool isUVClosed = true;
            for (int i = 0; i < OnlineActiveConfig.ConfigData.MethodChannels.Count; i++)
            {
                var methodChannel = OnlineActiveConfig.ConfigData.MethodChannels[i];
                // A heater is switched off only when its channel both enables it and asks for it
                // to be off after the run; the channel index selects the heater.
                if ((methodChannel.HeaterSettings.IsHeaterEnable) && (methodChannel.HeaterSettings.TurnOFFHeaterAfterRun))
                {
                    HardwareController.EnableDisableHeater(i, false);
                }
                if (isUVClosed && (methodChannel.UVLampSettings.IsUVLampEnable) && (methodChannel.UVLampSettings.IsUVLampOffAtEnd))
                {
                    HardwareController.SetUVLamp(false);
                    isUVClosed = false;
                }
            }

            // Results are saved here even when the run ended with a manual stop.
            OnlineActiveResult.Instance.SaveRSTData();
            return true;
        }

        internal override State Advance()
        {
            base.Advance();
            return State.None; // Simply End the controller task.
        }
    }
}
