/*
 * Checks the host helper's answers: the length-code table, the host language, the group address
 * style and the lookup of a communication object's visibility parameter.
 */
using System.Globalization;
using BRATAZO.Dalie64PlugIn;
using EIBA.Interop.EtecDOM;
using Xunit;

namespace Dalie64PlugIn.Tests
{
    public class Ets3HelperTests
    {
        [Fact]
        public void HelperAnswersFromTheHostTool()
        {
            short[] sizes = { 1, 2, 3, 4, 5, 6, 7, 8, 16, 24, 32, 48, 64, 80, 112 };
            for (short code = 0; code < sizes.Length; code++)
            {
                Assert.Equal(sizes[code], Ets3Helper.ConvertCommunicationLengthToSizeInBits(code));
            }
            // Codes 0 to 14 map to the table above, and code 15 has no size, so it gives -1.
            Assert.Equal(-1, Ets3Helper.ConvertCommunicationLengthToSizeInBits(15));
            Assert.Equal((uint)CultureInfo.CurrentUICulture.LCID, Ets3Helper.CurrentRunningEts3Language);
            Assert.False(Ets3Helper.UsesTwoLevelGroupaddresses);

            UIParameter visibility = new UIParameter();
            Device device = new Device();
            device.DeviceParameters.Add(new DeviceParameter(new UIParameter()));
            device.DeviceParameters.Add(new DeviceParameter(visibility));
            // The match is by instance. The first parameter is also a UIParameter, yet only the
            // one named as the communication object's parent is returned, and an unknown parent
            // gives null.
            Assert.Same(device.DeviceParameters[1],
                Ets3Helper.GetVisibilityParameterFor(new DeviceCommunicationObject(new CommunicationObject(visibility), device)));
            Assert.Null(Ets3Helper.GetVisibilityParameterFor(new DeviceCommunicationObject(new CommunicationObject(new UIParameter()), device)));
        }
    }
}
