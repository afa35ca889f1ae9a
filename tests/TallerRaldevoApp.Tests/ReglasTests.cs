/*
 * Checks two rules that need no page: which screen sizes count as small, and what the service
 * class returns when the web service refuses a call.
 */
using TallerRaldevoApp.RestServices;
using Xamarin.Essentials;
using Xunit;

namespace TallerRaldevoApp.Tests
{
    public class ReglasTests : Telefono
    {
        [Theory]
        [InlineData(750, 1334, true)]
        [InlineData(750, 1920, false)]
        [InlineData(1080, 1334, false)]
        public void DeviceHelper_SmallOnlyWithinBothLimits(int width, int height, bool small)
        {
            DeviceDisplay.MainDisplayInfo = new DisplayInfo(width, height);

            Assert.Equal(small, DeviceHelper.EsDispositivoPeque());
        }

        [Fact]
        public void Service_RefusedCallsGiveEmptyAnswers()
        {
            // With no token the service answers unauthorized, so each call gives an empty list or
            // a false result.
            BearerToken.Valor = null;
            var service = new RegistroTallerRaldevoApiService();

            Assert.Empty(service.UploadWorks().Result);
            Assert.Empty(service.GetActions().Result);
            Assert.False(service.AddActions(11, 1, "x").Result.Result);
        }
    }
}
