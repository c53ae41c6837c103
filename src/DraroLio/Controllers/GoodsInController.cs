/*
 * Serves the goods-in page and a JSON list of order lines from any date and status. The list is
 * narrowed by an optional day range and a case-insensitive text search, then sorted newest first.
 */
using System.Globalization;
using DraroLio.Models;
using Microsoft.AspNetCore.Mvc;

namespace DraroLio.Controllers
{
    public class GoodsInController : Controller
    {
        private readonly DraroLioContext _context;

        public GoodsInController(DraroLioContext context)
        {
            _context = context;
        }

        public IActionResult Index()
        {
            return View("GoodsIn");
        }

        // The lines dated from startDate to endDate, both included (dd/MM/yyyy; an empty date leaves that end open),
        // whose PIP code, description or supplier holds the search text, newest first.
        public IActionResult GetOrders(string startDate, string endDate, string search)
        {
            var lines = _context.OrderLines.AsQueryable();
            if (!string.IsNullOrEmpty(startDate))
            {
                var start = DateTime.ParseExact(startDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                // Comparing l.Date.Date drops the time of day, so a line at 15:30 on the end day
                // still passes the end check further down.
                lines = lines.Where(l => l.Date.Date >= start);
            }
            if (!string.IsNullOrEmpty(endDate))
            {
                var end = DateTime.ParseExact(endDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                lines = lines.Where(l => l.Date.Date <= end);
            }
            if (!string.IsNullOrEmpty(search))
            {
                search = search.ToLower();
                // Both sides are lowered, so "Aah" matches suppliers "AAH" and "aah".
                lines = lines.Where(l => l.PipCode.ToLower().Contains(search) || l.Description.ToLower().Contains(search) || l.Supplier.ToLower().Contains(search));
            }
            // Date keeps its time here, so on 11/03 a line at 15:30 sorts before one at 00:00
            // whatever their Seq; Seq only breaks exact ties.
            return Json(lines.OrderByDescending(l => l.Date).ThenByDescending(l => l.Seq).ToList());
        }
    }
}
