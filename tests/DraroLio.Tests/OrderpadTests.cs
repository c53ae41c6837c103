/*
 * Drives the order pad's actions over HTTP against a fresh database per test, seeding rows with
 * Write and reading them back with Lines or the JSON actions. The seeds' order ids, dates and
 * statuses are chosen so each expected id, count and quantity follows from them.
 */
using System.Net.Http.Json;
using System.Text;
using static DraroLio.Tests.TestApp;

namespace DraroLio.Tests
{
    public class OrderpadTests : IDisposable
    {
        private readonly TestApp _app = new();
        /// <summary>
        /// Taken once so every seeded date and expected date in a test compare against the same
        /// day.
        /// </summary>
        private readonly DateTime _today = DateTime.Today;

        public void Dispose() => _app.Dispose();

        private async Task<int> Upload(string csv)
        {
            var form = new MultipartFormDataContent();
            if (csv != null)
            {
                form.Add(new ByteArrayContent(Encoding.UTF8.GetBytes(csv)), "prices.csv", "prices.csv");
            }
            else
            {
                // Sends a form without any file part, so the action finds no posted file.
                form.Add(new StringContent(""), "fileName");
            }
            var response = await _app.CreateClient().PostAsync("/Orderpad/UploadFiles", form);
            return await response.Content.ReadFromJsonAsync<int>();
        }

        [Fact]
        public async Task UploadMakesANewOrderOfTodaysPendingLines()
        {
            // Yesterday's order 7 sets the next id to 8 and stays out of today's pending list.
            _app.Write(Line(7, _today.AddDays(-1), "0000001", "Submitted"));

            var count = await Upload("PIP Code,Product Description,Quantity,Supplier\n1234567,\"Co-codamol 30/500mg tabs (100), blister\",12,AAH\n2345678,Aspirin 75mg tabs (28),40,Phoenix\n");

            Assert.Equal(2, count);
            var lines = await _app.Get("/Orderpad/GetPendingOrders");
            Assert.Equal(["1234567", "2345678"], lines.Select(l => l.PipCode));
            // Every line shares order 8, status Pending and today's date.
            Assert.All(lines, l => Assert.Equal((8, "Pending", _today.ToString("dd/MM/yyyy")), (l.OrderId, l.Status, l.DateText)));
            Assert.Equal(("Co-codamol 30/500mg tabs (100), blister", 12, "AAH"), (lines[0].Description, lines[0].RequiredQuantity, lines[0].Supplier));
        }

        [Fact]
        public async Task UploadOfNoFileOrNoRowAnswersZero()
        {
            Assert.Equal(0, await Upload(null));
            // A header with no rows also answers 0, and neither call stores a line.
            Assert.Equal(0, await Upload("PIP Code,Product Description,Quantity,Supplier\n"));
            Assert.Empty(_app.Lines());
        }

        [Fact]
        public async Task EditSetsTheLinesQuantity()
        {
            _app.Write(Line(1, _today, "1234567", "Pending"), Line(1, _today, "2345678", "Pending"));

            await _app.Post("/Orderpad/UpdateOrderLine", ("seq", "2"), ("quantity", "35"));

            // Only Seq 2 changes; 10 is the quantity that Line gives every seeded row.
            Assert.Equal([10, 35], _app.Lines().Select(l => l.RequiredQuantity));
        }

        [Fact]
        public async Task SubmitSendsTodaysPendingLinesOnly()
        {
            // Yesterday's Pending line (Seq 1) must survive the submit untouched.
            _app.Write(Line(1, _today.AddDays(-1), "1111111", "Pending"), Line(2, _today, "2222222", "Pending"), Line(2, _today, "3333333", "Pending"));

            Assert.Equal(2, await _app.Post("/Orderpad/SubmitPendingOrders"));

            Assert.Equal(["Pending", "Submitted", "Submitted"], _app.Lines().Select(l => l.Status));
            // Both submitted lines are still listed for today.
            Assert.Equal(2, (await _app.Get("/Orderpad/GetPendingOrders")).Count);
        }

        [Fact]
        public async Task OutOfStockListAndItsQuantity()
        {
            _app.Write(Line(3, _today.AddDays(-2), "1111111", "Out of stock"), Line(4, _today.AddDays(-1), "1111111", "Out of stock"), Line(4, _today, "2222222", "Pending"));

            Assert.Equal([3, 4], (await _app.Get("/Orderpad/GetOutOfStockLines")).Select(l => l.OrderId));
            // Targets only order 4's line of 1111111, so the order 3 line with the same PIP code
            // keeps 10.
            await _app.Post("/Orderpad/UpdateOutOfStock", ("orderId", "4"), ("pipCode", "1111111"), ("quantity", "30"));

            Assert.Equal([10, 30, 10], _app.Lines().Select(l => l.RequiredQuantity));
        }

        [Fact]
        public async Task AddToOrderJoinsTodaysOpenOrder()
        {
            // Order 5 is today's only Pending order, so the re-ordered line must join it rather
            // than order 6.
            _app.Write(Line(3, _today.AddDays(-2), "1111111", "Out of stock"), Line(5, _today, "2222222", "Pending"), Line(6, _today, "3333333", "Submitted"));

            // The "seqs[]" key binds to the int[] parameter; Seq 1 is the Out of stock line.
            Assert.Equal(1, await _app.Post("/Orderpad/AddToOrder", ("seqs[]", "1")));

            var added = _app.Lines().Last();
            Assert.Equal((5, "1111111", "Pending", _today), (added.OrderId, added.PipCode, added.Status, added.Date));
            Assert.Equal("Re-ordered", _app.Lines()[0].Status);
            Assert.Empty(await _app.Get("/Orderpad/GetOutOfStockLines"));
        }

        [Fact]
        public async Task BlockedLinesGoIntoANewOrderWhenTodayHasNoneOpen()
        {
            // Today holds only Submitted order 6, so the blocked lines need a new order, 6 + 1 =
            // 7.
            _app.Write(Line(3, _today.AddDays(-2), "1111111", "Blocked"), Line(4, _today.AddDays(-2), "2222222", "Blocked"), Line(6, _today, "3333333", "Submitted"));

            var blocked = await _app.Get("/Orderpad/GetBlockedLines");
            Assert.Equal(["1111111", "2222222"], blocked.Select(l => l.PipCode));
            Assert.Equal(2, await _app.Post("/Orderpad/AddToOrder", ("seqs[]", "1"), ("seqs[]", "2")));

            // Submitted lines are filtered out, since the pending list returns both states.
            Assert.Equal([7, 7], (await _app.Get("/Orderpad/GetPendingOrders")).Where(l => l.Status == "Pending").Select(l => l.OrderId));
            Assert.Empty(await _app.Get("/Orderpad/GetBlockedLines"));
        }

        [Fact]
        public async Task ClearTakesLinesOffTheirList()
        {
            _app.Write(Line(3, _today, "1111111", "Out of stock"), Line(3, _today, "2222222", "Blocked"), Line(3, _today, "3333333", "Out of stock"));

            // Seq 3 is not posted, so it keeps Out of stock.
            Assert.Equal(2, await _app.Post("/Orderpad/ClearLines", ("seqs[]", "1"), ("seqs[]", "2")));

            Assert.Equal(["Cleared", "Cleared", "Out of stock"], _app.Lines().Select(l => l.Status));
        }
    }
}
