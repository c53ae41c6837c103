/*
 * Checks the goods-in search against five seeded lines across four days, covering the date range,
 * the case of the search text and the newest-first order.
 */
using static DraroLio.Tests.TestApp;

namespace DraroLio.Tests
{
    public class GoodsInTests : IDisposable
    {
        private readonly TestApp _app = new();

        public GoodsInTests()
        {
            // Two lines share 11/03, one at 15:30 and one at midnight, and one supplier is written
            // "aah", so the time and case handling both show in the results.
            _app.Write(
                Line(1, new DateTime(2026, 3, 9), "1111111", "Submitted", "AAH"),
                Line(2, new DateTime(2026, 3, 10), "2222222", "Submitted", "AAH"),
                Line(3, new DateTime(2026, 3, 11, 15, 30, 0), "3333333", "Out of stock", "Phoenix"),
                Line(3, new DateTime(2026, 3, 11), "4444444", "Blocked", "aah"),
                Line(4, new DateTime(2026, 3, 12), "5555555", "Pending", "AAH"));
        }

        public void Dispose() => _app.Dispose();

        [Fact]
        public async Task DateRangeIncludesBothDaysAndSearchMatchesAnyCase()
        {
            var lines = await _app.Get("/GoodsIn/GetOrders?startDate=10/03/2026&endDate=11/03/2026&search=Aah");

            // The Phoenix line drops out on the search, leaving the 11/03 line before the 10/03
            // one.
            Assert.Equal(["4444444", "2222222"], lines.Select(l => l.PipCode));
            Assert.Equal(["11/03/2026", "10/03/2026"], lines.Select(l => l.DateText));
            Assert.Equal(["3333333"], (await _app.Get("/GoodsIn/GetOrders?startDate=11/03/2026&endDate=11/03/2026&search=phoenix")).Select(l => l.PipCode));
        }

        [Fact]
        public async Task EmptyDatesAndSearchListEveryLineNewestFirst()
        {
            var lines = await _app.Get("/GoodsIn/GetOrders?startDate=&endDate=&search=");

            // 3333333 comes before 4444444, whose Seq is higher, because it was written later that
            // day.
            Assert.Equal(["5555555", "3333333", "4444444", "2222222", "1111111"], lines.Select(l => l.PipCode));
        }
    }
}
