/*
 * Backs the order pad, where a CSV upload becomes a new order of today's Pending lines that the
 * page lists, edits and submits. Lines that the supplier's side marks Out of stock or Blocked can
 * be re-ordered into today's open order or cleared. Order ids come from NewOrderId, the highest id
 * in the table plus one. Each write action saves once and answers a count as JSON; where it
 * returns SaveChanges, that is the number of rows written.
 */
using DraroLio.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.VisualBasic.FileIO;

namespace DraroLio.Controllers
{
    public class OrderpadController : Controller
    {
        private readonly DraroLioContext _context;

        public OrderpadController(DraroLioContext context)
        {
            _context = context;
        }

        public IActionResult Index()
        {
            return View();
        }

        // The first posted file, a CSV price list (header row, then PIP Code, Product Description, Quantity, Supplier),
        // becomes a new order of Pending lines dated today. Answers the number of lines; 0 when there are none.
        [HttpPost]
        public IActionResult UploadFiles()
        {
            var file = Request.Form.Files.FirstOrDefault();
            if (file == null)
            {
                return Json(0);
            }

            // The id is taken before any row is added, so every line of the file shares it; a file
            // with no rows leaves it unused.
            var orderId = NewOrderId();
            var count = 0;
            using (var parser = new TextFieldParser(file.OpenReadStream()))
            {
                parser.SetDelimiters(",");
                // Reads past the header row, so a file with only a header answers 0.
                parser.ReadFields();
                while (!parser.EndOfData)
                {
                    // The parser keeps a quoted field whole, so "Co-codamol 30/500mg tabs (100),
                    // blister" stays one description despite its comma.
                    var fields = parser.ReadFields();
                    _context.OrderLines.Add(new OrderLine
                    {
                        OrderId = orderId,
                        Date = DateTime.Today,
                        PipCode = fields[0],
                        Description = fields[1],
                        RequiredQuantity = int.Parse(fields[2]),
                        Supplier = fields[3],
                        Status = "Pending"
                    });
                    count++;
                }
            }
            _context.SaveChanges();
            return Json(count);
        }

        public IActionResult GetPendingOrders()
        {
            // Submitted lines stay in the list, so today's pad still shows its lines after they
            // are sent.
            return Json(_context.OrderLines
                .Where(l => l.Date.Date == DateTime.Today && (l.Status == "Pending" || l.Status == "Submitted"))
                .OrderBy(l => l.Seq).ToList());
        }

        [HttpPost]
        public IActionResult UpdateOrderLine(int seq, int quantity)
        {
            _context.OrderLines.Find(seq).RequiredQuantity = quantity;
            return Json(_context.SaveChanges());
        }

        [HttpPost]
        public IActionResult SubmitPendingOrders()
        {
            // Only today's Pending lines change; a Pending line from an earlier day keeps its
            // status.
            foreach (var line in _context.OrderLines.Where(l => l.Date.Date == DateTime.Today && l.Status == "Pending"))
            {
                line.Status = "Submitted";
            }
            return Json(_context.SaveChanges());
        }

        public IActionResult GetOutOfStockLines()
        {
            return Json(LinesWithStatus("Out of stock"));
        }

        public IActionResult GetBlockedLines()
        {
            return Json(LinesWithStatus("Blocked"));
        }

        [HttpPost]
        public IActionResult UpdateOutOfStock(int orderId, string pipCode, int quantity)
        {
            // Matches on order and PIP code rather than Seq, so every Out of stock line of that
            // product in that order takes the quantity.
            foreach (var line in _context.OrderLines.Where(l => l.OrderId == orderId && l.PipCode == pipCode && l.Status == "Out of stock"))
            {
                line.RequiredQuantity = quantity;
            }
            return Json(_context.SaveChanges());
        }

        // Adds the lines to today's open order (the newest order of today with Pending lines, else a new one)
        // and marks them Re-ordered. Answers the number of lines added.
        [HttpPost]
        public IActionResult AddToOrder(int[] seqs)
        {
            // The nullable cast makes Max answer null on no rows instead of throwing. With today's
            // Pending order 5 and Submitted order 6 the lines join 5; with only order 6 today they
            // start order 7.
            var orderId = _context.OrderLines
                .Where(l => l.Date.Date == DateTime.Today && l.Status == "Pending")
                .Max(l => (int?)l.OrderId) ?? NewOrderId();
            // Seqs with no line are skipped, so the answer counts only lines found.
            var lines = _context.OrderLines.Where(l => seqs.Contains(l.Seq)).ToList();
            foreach (var line in lines)
            {
                _context.OrderLines.Add(new OrderLine
                {
                    OrderId = orderId,
                    Date = DateTime.Today,
                    PipCode = line.PipCode,
                    Description = line.Description,
                    RequiredQuantity = line.RequiredQuantity,
                    Supplier = line.Supplier,
                    Status = "Pending"
                });
                // The new status takes the old line off the Out of stock and Blocked lists.
                line.Status = "Re-ordered";
            }
            _context.SaveChanges();
            return Json(lines.Count);
        }

        [HttpPost]
        public IActionResult ClearLines(int[] seqs)
        {
            // Sets Cleared whatever the current status is.
            foreach (var line in _context.OrderLines.Where(l => seqs.Contains(l.Seq)))
            {
                line.Status = "Cleared";
            }
            return Json(_context.SaveChanges());
        }

        private int NewOrderId()
        {
            // Looks across every date and status; an empty table gives 1.
            return (_context.OrderLines.Max(l => (int?)l.OrderId) ?? 0) + 1;
        }

        private List<OrderLine> LinesWithStatus(string status)
        {
            // Lines of any date, oldest Seq first.
            return _context.OrderLines.Where(l => l.Status == status).OrderBy(l => l.Seq).ToList();
        }
    }
}
