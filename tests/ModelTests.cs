/*
 * Drives the plug-in's UI models directly against the fake host and servers. Each test creates an
 * order, builds a model bound to its id with the host's view manager, triggers the action a button
 * or scanner would, waits where the model loads in the background, and then re-reads the order
 * through the operation service to check the extension data the model wrote. Error dialogs are
 * counted through the host's ErrorMessages list, which starts empty for each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Awesome.Iiko.MtsClients.Enum;
using Awesome.Iiko.SailPlayClients.Models;
using Awesome.Iiko.SailPlayClients.Params;
using Resto.Front.Api.Data.Orders;
using SailPlayPlugin.App.Extensions.Order.Mts;
using SailPlayPlugin.App.Extensions.Order.SailPlay;
using SailPlayPlugin.App.Helpers;
using SailPlayPlugin.App.Models;
using SailPlayPlugin.App.Wpf.Base;
using SailPlayPlugin.App.Wpf.Models;
using SailPlayPlugin.App.Wpf.ViewModels;
using Xunit;
using static SailPlayPlugin.App.Helpers.PromocodeHelper.PromocodeStatus;
using Ctx = SailPlayPlugin.PluginContext;

namespace SailPlayPlugin.Tests
{
    public class ModelTests : TestBase
    {
        [Theory]
        [InlineData("GOOD", "GOOD")]
        [InlineData("NOPE", null)]
        public void PromocodeWindow_StoresAvailableCodeOnly(string code, string? stored)
        {
            var o = NewOrder();
            // Only GOOD is seeded as available, so NOPE leaves the order's promocode null and the
            // applied flag false.
            var m = new OrderPromocodeModel(o.Id, Host.ViewManager, null, Ctx.Operations) { Promocode = code };
            m.ApplyPromocode();
            Assert.Equal((stored, stored != null), (Get(o).GetPromocodeData(), m.IsPromoCodeApplied));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ScannedBonusLink_PutsPremiumClientOnOrder(bool hub)
        {
            var client = Guid.NewGuid();
            // The link's last segment is this GUID, which is how the scanned value identifies the
            // client registered here as Active.
            Mts.AddClient(client, PremiumStatus.Active);
            var o = NewOrder();
            var link = "https://mts.example/bonus/" + client;
            var selector = new ActionSelectorModel(o.Id, Host.ViewManager, null, Os);
            var mts = new OrderMtsBonusModel(o.Id, Host.ViewManager, null, Os);
            // With hub set, the general action selector has to recognise the bonus link and hand
            // it on; otherwise the dedicated MTS model receives it directly.
            if (hub) selector.OnBarcodeScanned(link); else mts.OnBarcodeScanned(link);
            Wait(hub ? selector : mts);
            Assert.Equal(client, Get(o).GetPremiumClientId());
            Assert.Equal(PremiumStatus.Active, Get(o).GetPremiumStatus());
        }

        [Theory]
        [InlineData("89001234567", true, true, null, 0)]
        [InlineData("123", true, false, null, 0)]
        [InlineData("79990000000", false, false, null, 1)]
        [InlineData("GOOD", false, false, "GOOD", 0)]
        public void ScannedValue_Routed(string value, bool checkedIn, bool sms, string? promocode, int errors)
        {
            var o = NewOrder();
            var m = new ActionSelectorModel(o.Id, Host.ViewManager, null, Os);
            m.OnBarcodeScanned(value);
            Wait(m);
            var checkin = Get(o).GetCheckinData();
            // The stored phone is compared with the normalised constant, so a 8-prefixed scan must
            // be turned into the 7 form.
            Assert.Equal(checkedIn ? Phone : null, checkin?.UserPhone);
            Assert.Equal(sms, checkin?.IsSmsVerificationRequired ?? false);
            Assert.Equal(promocode, Get(o).GetPromocodeData());
            Assert.Equal(errors, Host.ErrorMessages.Count);
        }

        /// <summary>
        /// Checks the order in by phone and waits until the guest model has finished loading; the
        /// order comes back through the out parameter for later reads.
        /// </summary>
        private OrderGuestInfoModel GuestInfo(out IOrder o, string phone = Phone)
        {
            o = NewOrder().SetCheckinData(new CheckinData { UserPhone = phone }, Os);
            var m = new OrderGuestInfoModel(o.Id, Host.ViewManager, null, Os);
            Wait(m);
            return m;
        }

        [Fact]
        public void GuestInfo_LoadsGuestAndPagesHistory()
        {
            User.Tags.Add("vip");
            User.FavoriteProducts.Add(new SailPlayProduct { Sku = "P1", Name = "Tea", Price = 5 });
            // Ten purchases numbered 0 to 9 with later dates for higher numbers, enough for two
            // pages of five.
            for (var i = 0; i < 10; i++)
                User.Purchases.Add(new SailPlayPurchase { OrderNumber = i.ToString(), Date = DateTime.Today.AddDays(i) });
            var m = GuestInfo(out _);
            Assert.Equal((Phone, "Ivan Petrov", "vip", 100), (m.Phone, m.Name, m.Tags, m.Balance));
            Assert.Equal("P1", Assert.Single(m.FavoriteProductCollection).Number);
            // Purchase 9 has the latest date and comes first, so history is shown newest first.
            Assert.Equal("9", m.OrdersHistoryView.First().OrderNumber);
            // At index 0, IsLastOrdersHistoryView is true and IsFirstOrdersHistoryView is false.
            Assert.Equal((5, true, false), (m.OrdersHistoryView.Count, m.IsLastOrdersHistoryView, m.IsFirstOrdersHistoryView));
            Assert.False(m.IsLastPointsHistoryView);
            var vm = new OrderGuestInfoViewModel();
            ((BaseViewModel)vm).Model = m;
            var changed = new List<string>();
            vm.PropertyChanged += (_, e) => changed.Add(e.PropertyName);
            m.UpOrdersHistoryIndexView();
            // Two steps up with only two pages leave the index at 1, so paging stops at the second
            // page and the flags swap.
            m.UpOrdersHistoryIndexView();
            Assert.Equal((1, 5, false, true), (m.OrdersHistoryIndexView, m.OrdersHistoryView.Count, m.IsLastOrdersHistoryView, m.IsFirstOrdersHistoryView));
            Assert.Contains(nameof(vm.UpOrdersHistoryIndexViewCommand), changed); // the paging buttons re-read their state
            Assert.Contains(nameof(vm.DownOrdersHistoryIndexViewCommand), changed);
            m.DownOrdersHistoryIndexView();
            // Two steps down likewise stop at index 0, which shows purchase 9 first again.
            m.DownOrdersHistoryIndexView();
            Assert.Equal((0, "9"), (m.OrdersHistoryIndexView, m.OrdersHistoryView.First().OrderNumber));
        }

        [Fact]
        public void GuestInfo_UnknownGuest_ErrorMessage()
        {
            // No SailPlay user has this phone, so the name stays empty and exactly one error is
            // shown.
            var m = GuestInfo(out _, "79990000000");
            Assert.Null(m.Name);
            Assert.Single(Host.ErrorMessages);
        }

        [Theory]
        [InlineData(150, 0, 1)]
        [InlineData(40, 40, 0)]
        public void GuestInfo_PointsNotOverBalance(int points, int stored, int errors)
        {
            var m = GuestInfo(out var o);
            m.Points = points;
            m.PointsActivate();
            Assert.Equal((stored, stored > 0, errors), (Get(o).GetPointsData(), m.IsPointsActivated, Host.ErrorMessages.Count));
        }

        [Theory]
        [InlineData("GOOD", Applied, "GOOD")]
        [InlineData("NOPE", NotFound, null)]
        public void GuestInfo_PromocodeActivatedAndRemoved(string code, PromocodeHelper.PromocodeStatus status, string? stored)
        {
            var m = GuestInfo(out var o);
            m.Promocode = code;
            m.PromocodeActivate();
            Assert.Equal((status, stored), (m.PromocodeStatus, Get(o).GetPromocodeData()));
            // Removing resets the status to Default and clears the order's promocode whether or
            // not activation succeeded.
            m.RemovePromocode();
            Assert.Equal((Default, null), (m.PromocodeStatus, Get(o).GetPromocodeData()));
        }

        [Fact]
        public void GuestInfo_AddsMenuProduct()
        {
            Host.AddProduct("P1", "Tea", 5);
            var m = GuestInfo(out var o);
            // P9 is not in the host's menu, so it cannot be added; P1 was added just above.
            Assert.False(m.CanAddProduct("P9"));
            Assert.True(m.CanAddProduct("P1"));
            m.AddProduct("P1");
            Assert.Equal("P1", Assert.Single(Get(o).Items).Product.Number);
        }

        [Fact]
        public void Registration_NeedsSentCode_CreatesGuestAndChecksIn()
        {
            var o = NewOrder();
            // The phone is given with a leading 8 and the card number becomes the new guest's
            // origin id; the model is disposable, hence the using.
            using var m = new GuestRegistrationModel(o.Id, Host.ViewManager, null, Os) { Phone = "89005550000", CardNumber = "555" };
            Assert.False(m.CanRegistration());
            m.SendSmsCode();
            m.Code = "x";
            // Registration stays blocked until a code has been sent, and a code that does not
            // match the sent one keeps it blocked.
            Assert.False(m.CanRegistration());
            // The code is taken as the first four-digit run in the text the fake server recorded
            // as sent.
            m.Code = Regex.Match(Sp.SentSms.Single().Text, @"\d{4}").Value;
            Assert.True(m.CanRegistration());
            m.Registration();
            Wait(m);
            // The guest is stored under the 7-form phone, and the order is checked in with that
            // phone.
            Assert.Equal("555", Sp.FindUser(UserIdParam.Phone, "79005550000")?.OriginUserId);
            Assert.Equal("79005550000", Get(o).GetCheckinData()?.UserPhone);
        }

        [Theory]
        [InlineData(Phone, true)]
        [InlineData("79990000000", false)]
        public void NewCard_JoinedToGuestFoundByPhone(string phone, bool joined)
        {
            var o = NewOrder();
            using var m = new NewCardModel(o.Id, Host.ViewManager, null, Os) { Phone = phone, CardNumber = "777" };
            m.NewCardRegistration();
            Wait(m);
            Assert.Equal(joined ? Phone : null, Sp.FindUser(UserIdParam.CardId, "777")?.Phone);
            Assert.Equal(joined ? "777" : null, Get(o).GetCheckinData()?.OriginId);
            Assert.Equal(joined ? 0 : 1, Host.ErrorMessages.Count);
        }

        [Theory]
        [InlineData("+79001234567", "79001234567")]
        [InlineData("89001234567", "79001234567")]
        [InlineData("790012345678", "79001234567")]
        [InlineData("712345678901", "712345678901")]
        public void Checkin_PhoneNormalised(string input, string phone) =>
            Assert.Equal(phone, new GuestCheckinModel { Phone = input }.Phone);

        [Theory]
        [InlineData("01022000", true, "2000-02-01")]
        [InlineData("01012999", false, "2999-01-01")]
        [InlineData("32132000", false, "2000-13-32")]
        [InlineData("010220001", false, "2000-02-01")]
        [InlineData("", false, null)]
        public void Profile_BirthDateValidated(string input, bool valid, string? correct)
        {
            var m = new GuestProfileModel(Phone, null, Host.ViewManager, null, Os);
            Wait(m);
            // The first name shows that the profile was loaded for the seeded guest before the
            // date is set.
            Assert.Equal("Ivan", m.FirstName);
            m.BirthDate = input;
            Assert.Equal((valid, correct), (m.IsValidDate, m.CorrectBirthDate));
        }
    }
}
