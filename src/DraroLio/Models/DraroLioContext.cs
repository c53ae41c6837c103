/*
 * Entity Framework Core context that both controllers use to reach the order lines; its options,
 * including the database, come from the program's setup.
 */
using Microsoft.EntityFrameworkCore;

namespace DraroLio.Models
{
    public class DraroLioContext : DbContext
    {
        public DraroLioContext(DbContextOptions<DraroLioContext> options) : base(options)
        {
        }

        public DbSet<OrderLine> OrderLines { get; set; }
    }
}
