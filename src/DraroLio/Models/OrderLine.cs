using System.ComponentModel.DataAnnotations;
using System.Globalization;

namespace DraroLio.Models
{
    // One line of an order. Status: Pending (today's order, not sent), Submitted, Re-ordered, Cleared,
    // and, written by the supplier's side, Out of stock and Blocked.
    public class OrderLine
    {
        [Key]
        public int Seq { get; set; }
        public int OrderId { get; set; }
        public DateTime Date { get; set; }
        public string PipCode { get; set; }
        public string Description { get; set; }
        public int RequiredQuantity { get; set; }
        public int? ReceivedQuantity { get; set; }
        public string Status { get; set; }
        public string Supplier { get; set; }
        public string SupplierComment { get; set; }

        // The date as the pages show it.
        public string DateText => Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
    }
}
