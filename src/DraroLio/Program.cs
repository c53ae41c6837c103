/*
 * Starts the web app with MVC and an SQLite-backed context, creates the database schema if needed,
 * and maps the conventional controller route.
 */
using DraroLio.Models;
using Microsoft.EntityFrameworkCore;

namespace DraroLio
{
    public class Program
    {
        public static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Services.AddControllersWithViews();
            builder.Services.AddDbContext<DraroLioContext>(options =>
                options.UseSqlite(builder.Configuration.GetConnectionString("DefaultConnection")));

            var app = builder.Build();
            using (var scope = app.Services.CreateScope())
            {
                // EnsureCreated builds the tables from the model when the database does not exist
                // yet; no migrations run.
                scope.ServiceProvider.GetRequiredService<DraroLioContext>().Database.EnsureCreated();
            }

            app.UseStaticFiles();
            app.UseRouting();
            // With these defaults a request for "/" lands on the order pad's Index.
            app.MapControllerRoute(
                name: "default",
                pattern: "{controller=Orderpad}/{action=Index}/{id?}");
            app.Run();
        }
    }
}
