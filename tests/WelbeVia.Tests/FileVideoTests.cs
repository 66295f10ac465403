using System;
using Xunit;

namespace WelbeVia.Tests
{
    public class FileVideoTests
    {
        [Fact]
        public void AviPointReadBeforeTheFirstFrameGivesNoReading()
        {
            // FileVideo is internal to the program, so it is reached by name.
            Type type = typeof(Emission).Assembly.GetType("WelbeVia.FileVideo");
            object video = Activator.CreateInstance(type, true);
            // 2 is an opened .avi, whose frames arrive later through the SDK's callback.
            type.GetProperty("FileOpen").SetValue(video, 2);
            object temperature = type.GetMethod("DLL_GetSinglePointTemperature").Invoke(video, new object[] { 10, 2, 95 });
            Assert.Equal(float.MinValue, (float)temperature);
        }
    }
}
