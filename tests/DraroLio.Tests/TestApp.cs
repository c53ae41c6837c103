/*
 * Runs the real program in memory with its connection string pointed at a temporary SQLite file
 * owned by one test instance. Write and Lines reach the database directly, while Get and Post go
 * through HTTP clients. Disposing the factory releases the connections and deletes the file.
 */
using DraroLio.Models;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;

namespace DraroLio.Tests
{
    // The real program on a SQLite file of the test's own.
    public class TestApp : WebApplicationFactory<Program>
    {
        /// <summary>
        /// A new GUID per instance keeps tests from sharing data.
        /// </summary>
        private readonly string _database = Path.Combine(Path.GetTempPath(), $"drarolio-test-{Guid.NewGuid():N}.db");

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            // Replaces the configured connection string; Program's EnsureCreated then builds the
            // tables in the new file.
            builder.UseSetting("ConnectionStrings:DefaultConnection", $"Data Source={_database}");
        }

        // Writes lines straight into the database, as the supplier's side does.
        public void Write(params OrderLine[] lines)
        {
            // A scope of its own gives a fresh context, and the scope's disposal releases that
            // context once the rows are saved.
            using var scope = Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<DraroLioContext>();
            context.OrderLines.AddRange(lines);
            context.SaveChanges();
        }

        public List<OrderLine> Lines()
        {
            using var scope = Services.CreateScope();
            // Ordered by Seq, which the tests take to run 1, 2, 3 in the order their lines were
            // written to a fresh file.
            return scope.ServiceProvider.GetRequiredService<DraroLioContext>().OrderLines.OrderBy(l => l.Seq).ToList();
        }

        public static OrderLine Line(int orderId, DateTime date, string pipCode, string status, string supplier = "AAH")
        {
            // Every seeded line gets quantity 10 and a description built from its PIP code.
            return new OrderLine { OrderId = orderId, Date = date, PipCode = pipCode, Description = $"Product {pipCode}", RequiredQuantity = 10, Status = status, Supplier = supplier };
        }

        public Task<List<OrderLine>> Get(string url)
        {
            return CreateClient().GetFromJsonAsync<List<OrderLine>>(url);
        }

        // Posts a form as the page scripts do and reads the number the action answers.
        public async Task<int> Post(string url, params (string Key, string Value)[] fields)
        {
            var response = await CreateClient().PostAsync(url, new FormUrlEncodedContent(fields.Select(f => KeyValuePair.Create(f.Key, f.Value))));
            // A failing action throws here instead of reading an error body as a number.
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadFromJsonAsync<int>();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Pooled SQLite connections can keep the file open, so the pools are emptied before
            // the file is deleted.
            SqliteConnection.ClearAllPools();
            File.Delete(_database);
        }
    }
}
