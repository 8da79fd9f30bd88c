/*
 * Runs MethodHandler through a full method life cycle on the shared test instrument: save, list,
 * mark as last loaded, load back and delete. A second test shows that a method named by an enabled
 * channel of the online configuration is reported active and cannot be deleted. Both tests change
 * static handler and configuration state that stays in place for later tests.
 */
using System.IO;
using RSTReader;
using TALRARIO;
using Xunit;

namespace Talrario.Tests
{
    public class MethodTests
    {
        /// <summary>
        /// Reading Root builds the shared instrument once, before any handler is used.
        /// </summary>
        public MethodTests()
        {
            Assert.NotNull(TestInstrument.Root);
        }

        [Fact]
        public void MethodIsSavedListedLoadedAndDeleted()
        {
            var method = new ACA3700MethodData();
            method.MethodCalibration.CurveFittingMethod = CurveFitting.SecondOrder;
            Assert.True(MethodHandler.Save("Nitrate", method, true));
            // A second save under a name that already exists fails, so the stored SecondOrder
            // method is left as it was.
            Assert.False(MethodHandler.Save("Nitrate", new ACA3700MethodData(), true));
            Assert.True(File.Exists(MethodHandler.GetMthdNameToFilePath("Nitrate")));
            Assert.Contains("Nitrate", MethodHandler.GetMthdNameList());

            // After this call the handler reports the method's name, and isDirty is false because
            // the method has not changed since.
            MethodHandler.SetLastLoadedMethod(method);
            bool isDirty;
            Assert.Equal("Nitrate", MethodHandler.GetLastLoadedMethodName(out isDirty));
            Assert.False(isDirty);

            ACA3700MethodData loaded = new ACA3700MethodData();
            Assert.True(MethodHandler.LoadMethod("Nitrate", ref loaded));
            Assert.Equal("Nitrate", loaded.MethodName);
            Assert.Equal(CurveFitting.SecondOrder, loaded.MethodCalibration.CurveFittingMethod);

            Assert.True(MethodHandler.DeleteMethod("Nitrate"));
            Assert.DoesNotContain("Nitrate", MethodHandler.GetMthdNameList());
            // Once the file is deleted, loading by that name fails.
            Assert.False(MethodHandler.LoadMethod("Nitrate", ref loaded));
        }

        [Fact]
        public void ActiveMethodIsNotDeleted()
        {
            // Enabling channel 0 with this method name is what makes IsMethodActive true. The
            // channel stays enabled after the test because the configuration is static.
            RSTMethodChannel channel = OnlineActiveConfig.ConfigData.MethodChannels[0];
            channel.Enabled = true;
            channel.MethodName = "Phosphate";
            Assert.True(MethodHandler.Save("Phosphate", new ACA3700MethodData(), true));

            Assert.True(MethodHandler.IsMethodActive("Phosphate"));
            Assert.False(MethodHandler.DeleteMethod("Phosphate"));
            Assert.True(File.Exists(MethodHandler.GetMthdNameToFilePath("Phosphate")));
        }
    }
}
