/*
 * Checks the validation of a store's delivery request form and its quote totals. Filled gives a
 * request that passes, and each test changes a few inputs and runs Validate. It then compares
 * FirstError for one field with the resource text built through the Validation helper.
 * SetExpectedDeliveryFee fills the totals and the distance from a DeliveryQuotes.
 */
using System.Collections.Generic;
using ObleMex.Core.Domain.Model.Store;
using ObleMex.Core.Domain.Model.Store.DeliveryRequest;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Properties;
using Xunit;

namespace ObleMex.Tests.Presentation
{
    /// <summary>
    /// A store's delivery request: the form's checks and its quote.
    /// </summary>
    public class DeliveryRequestTests
    {
        /// <summary>
        /// The inputs a valid request needs; everything else keeps its default, and the destination
        /// phone is not required.
        /// </summary>
        private static DeliveryRequestManagement Filled() => new()
        {
            DestAddress = new StoreAddress(),
            CargoPrice = 10000,
            RequestedPickUpIn = 10,
        };

        /// <summary>
        /// Each row sets one field by name, and a null message means the form stays valid. Bounds
        /// go into the attribute message: 5000001 breaks the 0 to 5000000 price range and 33334 the
        /// 0 to 33333 cup range. An empty phone passes because it is not required, but a short one
        /// is rejected.
        /// </summary>
        [Theory]
        [InlineData("DestPhone", "010123", "dest_phone_invalid_message")]
        [InlineData("DestPhone", "", null)]
        [InlineData("CargoPrice", null, "msg_field_required")]
        [InlineData("CargoPrice", 5000001, "cargo_price_max_invalid_message", 0, 5000000)]
        [InlineData("DisposableCupCount", 33334, "disposable_cup_count_invalid_message", 0, 33333)]
        [InlineData("DestAddress", null, "msg_field_required")]
        public void EachFieldKeepsItsRule(string field, object value, string message, params object[] bounds)
        {
            var delivery = Filled();
            Validation.Set(delivery, field, value);

            var valid = delivery.Validate();

            Assert.Equal(message == null, valid);
            Assert.Equal(Validation.AttributeMessage(message, field, bounds), delivery.FirstError(field));
        }

        [Fact]
        public void RequiredDestPhoneMustBeGiven()
        {
            var delivery = Filled();
            delivery.DestPhoneRequired = true;
            delivery.DestPhone = " ";

            // With the phone required, a value of only spaces fails with the phone's own message,
            // not the required-field one.
            var valid = delivery.Validate();

            Assert.False(valid);
            Assert.Equal(Resources.dest_phone_invalid_message, delivery.FirstError("DestPhone"));
        }

        /// <summary>
        /// A price paid at the door must be above zero and cover the cup deposit: with 11 cups,
        /// 3300 (300 each) passes and 3000 fails. Prepaid skips both checks, even with a zero
        /// price.
        /// </summary>
        [Theory]
        [InlineData(StoreCargoPricePayMethod.DestCard, 0, null, "CargoPrice", "cargo_price_min_invalid_message")]
        [InlineData(StoreCargoPricePayMethod.DestCash, 3000, 11, "DisposableCupDepositAmount", "disposable_cup_amount_invalid_message")]
        [InlineData(StoreCargoPricePayMethod.DestCash, 3300, 11, "DisposableCupDepositAmount", null)]
        [InlineData(StoreCargoPricePayMethod.Prepaid, 0, 11, "CargoPrice", null)]
        public void PriceCollectedAtDoorMustCoverCupDeposit(StoreCargoPricePayMethod method, int price, int? cups, string field, string message)
        {
            var delivery = Filled();
            delivery.CargoPricePayMethod = method;
            delivery.CargoPrice = price;
            delivery.DisposableCupCount = cups;

            var valid = delivery.Validate();

            Assert.Equal(message == null, valid);
            Assert.Equal(Validation.Message(message), delivery.FirstError(field));
        }

        [Fact]
        public void QuoteAddsExtraFeesToBaseFeeAndGivesKilometres()
        {
            var delivery = Filled();
            var quotes = new DeliveryQuotes
            {
                BaseFee = 3500,
                ExtraFees = new List<ExtraFee> { new() { Amount = 500 }, new() { Amount = 1000 } },
                Distance = 2500,
            };

            // Extra fees are summed, 500 + 1000 = 1500, and added to the base 3500 for 5000. A
            // distance of 2500 comes out as 2.5 kilometres.
            delivery.SetExpectedDeliveryFee(quotes);

            Assert.Equal(1500m, delivery.TotalExtraFee);
            Assert.Equal(5000m, delivery.TotalFee);
            Assert.Equal(2.5, delivery.Distance);
        }
    }
}
