/*
 * Covers plug-in start and stop, the log sink, the settings files, sending closed orders to MTS
 * and SailPlay, the order's stored extension data, promocode checks, the SMS code helper and the
 * input validators. The sending tests call Plugin.Run so that closing an order fires the plug-in's
 * order-changed handler, then call the send method again by hand to show that a second call adds
 * no second record. Tests that overwrite a shipped settings file put its text back in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Awesome.Iiko.MtsClients.Enum;
using Awesome.Iiko.MtsClients.Models;
using Awesome.Iiko.SailPlayClients.Params;
using Plugin.LogEventSinks;
using Resto.Front.Api.Data.Orders;
using SailPlayPlugin.App.Extensions.Order.Mts;
using SailPlayPlugin.App.Extensions.Order.SailPlay;
using SailPlayPlugin.App.Helpers;
using SailPlayPlugin.App.Helpers.Config;
using SailPlayPlugin.App.Models;
using SailPlayPlugin.App.Validators;
using Serilog.Events;
using Serilog.Parsing;
using Xunit;
using static SailPlayPlugin.App.Helpers.PromocodeHelper.PromocodeStatus;
using Ctx = SailPlayPlugin.PluginContext;

namespace SailPlayPlugin.Tests
{
    public class PluginTests : TestBase
    {
        [Fact]
        public void EntryPoint_StartsAndStops()
        {
            var plugin = new global::Plugin.EntryPoint();
            try
            {
                // Creating the entry point registers one order-edit button, three plug-in menu
                // buttons including the MTS settings one, and one order-changed subscription on
                // the host.
                Assert.Equal(new[] { "SailPlay" }, Host.OrderEditScreenButtons);
                Assert.Equal(3, Host.PluginsMenuButtons.Count);
                Assert.Contains(Host.PluginsMenuButtons, b => b.Contains("МТС"));
                Assert.Equal(1, Host.OrderChangedSubscriptions);
                // Start-up writes a WARN line carrying these three markers.
                Assert.Contains(Host.LogLines, l => l.StartsWith("WARN") && l.Contains("iiko-sailplay") && l.Contains("10.7.5") && l.Contains("dev"));
            }
            finally
            {
                plugin.Dispose(); // else the window session's UI thread outlives the test
            }
            // After Dispose every button and the subscription are gone, and the last log line
            // reports the stop with no ERROR line at any point.
            Assert.Empty(Host.OrderEditScreenButtons);
            Assert.Empty(Host.PluginsMenuButtons);
            Assert.Equal(0, Host.OrderChangedSubscriptions);
            Assert.Equal("INFO Plugin stopped.", Host.LogLines.Last());
            Assert.DoesNotContain(Host.LogLines, l => l.StartsWith("ERROR"));
        }

        [Fact]
        public void Run_WithoutMtsPremium_NoMtsSettingsButton()
        {
            // With MTS premium off, Run registers only two menu buttons and none for MTS.
            Ctx.Config.EnabledMtsPremium = false;
            Plugin.Run(new Stack<IDisposable>(), "p", "dev", "1");
            Assert.DoesNotContain(Host.PluginsMenuButtons, b => b.Contains("МТС"));
            Assert.Equal(2, Host.PluginsMenuButtons.Count);
        }

        [Theory]
        [InlineData(LogEventLevel.Information, false, "INFO m")]
        [InlineData(LogEventLevel.Error, true, "ERROR m System.Exception: x")]
        [InlineData(LogEventLevel.Error, false, "ERROR m")]
        [InlineData(LogEventLevel.Warning, false, "WARN m")]
        [InlineData(LogEventLevel.Debug, false, "WARN m")]
        public void IikoSink_MapsLevels(LogEventLevel level, bool withException, string line)
        {
            new IikoSink(null).Emit(new LogEvent(DateTimeOffset.Now, level, withException ? new Exception("x") : null,
                new MessageTemplateParser().Parse("m"), new LogEventProperty[0]));
            Assert.Equal(line, Host.LogLines.Single());
        }

        [Fact]
        public void Settings_ShippedLoaded_MtsSavedReadBack()
        {
            // These are the values in the shipped plug-in settings.
            var c = PluginConfigHelper.Load();
            Assert.Equal(("http://localhost:5080", 1111, true, true, true),
                (c.SailPlayServer, c.PinCode, c.EnabledChequeProcessor, c.EnabledMtsPremium, c.IsEnabledPhoneCheckinSmsVerefication));
            // MtsConfig.json sits next to the plug-in assembly; Save overwrites it, so its text is
            // read first and written back in finally for later tests.
            var path = Path.Combine(Path.GetDirectoryName(typeof(Plugin).Assembly.Location), "MtsConfig.json");
            var shipped = File.ReadAllText(path);
            try
            {
                MtsConfigHelper.Save(new MtsConfig { Server = "http://mts", AuthorizationToken = "T", LocationId = "L" });
                var m = MtsConfigHelper.Load();
                Assert.Equal(("http://mts", "T", "L"), (m.Server, m.AuthorizationToken, m.LocationId));
            }
            finally
            {
                File.WriteAllText(path, shipped);
            }
        }

        /// <summary>
        /// Registers location L1 with token T and an active client, points the MTS settings at L1
        /// with the given token, and returns a new order carrying that client.
        /// </summary>
        private IOrder MtsOrder(Guid client, string token)
        {
            Mts.AddLocation("L1", "T", "Street 1");
            Mts.AddClient(client, PremiumStatus.Active);
            Ctx.MtsConfig.LocationId = "L1";
            Ctx.MtsConfig.AuthorizationToken = token;
            return NewOrder().SetPremiumClientId(client, Os);
        }

        [Fact]
        public void ClosedOrder_SentToMtsOnce()
        {
            var client = Guid.NewGuid();
            var o = MtsOrder(client, "T");
            Plugin.Run(new Stack<IDisposable>(), "p", "dev", "1");
            // Closing the order fires the subscription and sends it once; the manual send
            // afterwards adds no second entry, and the order is then marked as sent.
            Host.CloseOrder(o.Id);
            Assert.Single(Mts.History);
            Get(o).SendToMts();
            Assert.Single(Mts.History, h => h.ClientId == client && h.OrderId == o.Id && h.LocationId == "L1");
            Assert.True(Get(o).IsSendedToMts());
        }

        [Theory]
        [InlineData(false, "T")]
        [InlineData(true, "wrong")]
        public void OpenOrderOrFailedCall_NotSentToMts(bool close, string token)
        {
            var o = MtsOrder(Guid.NewGuid(), token);
            if (close) Host.CloseOrder(o.Id);
            Get(o).SendToMts();
            Assert.Empty(Mts.History);
            Assert.False(Get(o).IsSendedToMts());
        }

        [Fact]
        public void ClosedOrder_PurchaseOnceWithPointsAndPromocode()
        {
            // The order is checked in to the seeded guest with 30 points and the GOOD promocode.
            var o = NewOrder().SetCheckinData(new CheckinData { UserPhone = Phone }, Os).SetPointsData(30, Os).SetPromocodeData("GOOD", Os);
            Plugin.Run(new Stack<IDisposable>(), "p", "dev", "1");
            Host.CloseOrder(o.Id);
            Assert.Single(Sp.FindUser(UserIdParam.Phone, Phone).Purchases);
            Get(o).SendToSailPlay();
            var user = Sp.FindUser(UserIdParam.Phone, Phone);
            var p = Assert.Single(user.Purchases);
            // NewOrder's arguments make order number 1 with a total of 1000.
            Assert.Equal(("1", 1000m, 30, "GOOD"), (p.OrderNumber, p.Price, p.PointsSpent, p.Promocode));
            // The seeded 100, minus the 30 spent, plus 50 earned on this purchase.
            Assert.Equal(100 - 30 + 50, user.PointsBalance);
        }

        [Theory]
        [InlineData(true, 200)]
        [InlineData(false, 0)]
        public void Purchase_RefusedOverBalance_SkippedWithoutCheckin(bool checkin, int points)
        {
            // 200 points exceed the guest's 100, so SailPlay refuses the purchase; without a
            // check-in nothing is sent at all.
            var o = NewOrder().SetPointsData(points, Os);
            if (checkin) o.SetCheckinData(new CheckinData { UserPhone = Phone }, Os);
            Host.CloseOrder(o.Id);
            Get(o).SendToSailPlay();
            Assert.Empty(Sp.FindUser(UserIdParam.Phone, Phone).Purchases);
            if (!checkin) return;
            // Lowering the points to 10 lets the same closed order go through.
            Get(o).SetPointsData(10, Os).SendToSailPlay();
            Assert.Single(Sp.FindUser(UserIdParam.Phone, Phone).Purchases);
        }

        [Fact]
        public void OrderData_KeptAndCleared()
        {
            var o = NewOrder().SetCheckinData(new CheckinData { UserPhone = Phone, IsSmsVerificationRequired = true }, Os)
                .SetPromocodeData("GOOD", Os);
            Assert.Equal((Phone, true, "GOOD"), (o.GetCheckinData().UserPhone, o.GetCheckinData().IsSmsVerificationRequired, o.GetPromocodeData()));
            // The clear methods return the updated order, which is why the result is reassigned.
            o = o.ClearPromocodeData(Os).ClearCheckinData(Os);
            Assert.Null(o.GetCheckinData());
            Assert.Null(o.GetPromocodeData());
        }

        [Theory]
        [InlineData(" ", Default)]
        [InlineData("NOPE", NotFound)]
        [InlineData("USED", NotAvailable)]
        [InlineData("GOOD", Applied)]
        public void Promocode_Checked(string code, PromocodeHelper.PromocodeStatus status) =>
            Assert.Equal(status, PromocodeHelper.CheckPromocode(code));

        [Fact]
        public void Sms_CodeSentCheckedResendRefused()
        {
            using var sms = new SailPlaySmsHelper(null);
            // Checking before any code has been sent fails.
            Assert.False(sms.SmsCodeCheck(null));
            var code = sms.SendAndGetSmsCode(Phone);
            Assert.Matches(@"^\d{4}$", code);
            var sent = Assert.Single(Sp.SentSms);
            Assert.Equal(Phone, sent.Phone);
            Assert.Contains(code, sent.Text);
            Assert.True(sms.SmsCodeCheck(code));
            // Picks a four-digit value that is sure to differ from the real code.
            Assert.False(sms.SmsCodeCheck(code == "1111" ? "2222" : "1111"));
            // A second send to the same phone returns null and sends no SMS.
            Assert.Null(sms.SendAndGetSmsCode(Phone));
            Assert.Single(Sp.SentSms);
        }

        [Theory]
        [InlineData(0, "79001234567", true)]
        [InlineData(0, "89001234567", false)]
        [InlineData(0, "7900123456", false)]
        [InlineData(0, null, false)]
        [InlineData(1, "1234567890", true)]
        [InlineData(1, "12345678901", false)]
        [InlineData(1, "12a", false)]
        [InlineData(1, null, false)]
        [InlineData(2, "https://mts.example/b/3f2504e0-4f89-11d3-9a0c-0305e82c3301", true)]
        [InlineData(2, "ftp://mts.example/3f2504e0-4f89-11d3-9a0c-0305e82c3301", false)]
        [InlineData(2, "https://mts.example/b/abc", false)]
        [InlineData(2, null, false)]
        public void Validators_AcceptOnlyValid(int kind, string? value, bool valid)
        {
            // Kind 0 picks the phone validator, 1 the card validator and any other value the
            // bonus-link validator, all used through their StringValidator base.
            StringValidator v = kind == 0 ? new PhoneValidator() : kind == 1 ? new CardNumberValidator() : new BonusLinkValidator();
            Assert.Equal(valid, v.Validate(value).IsValid);
        }
    }
}
