// The Goods In page: order lines between two dates, with a search.
$(document).ready(function () {
    $('.date-picker').datepicker({ format: 'dd/mm/yyyy', autoclose: true });
    $('#goodsinOrders').DataTable({
        "responsive": { "details": { "type": 'column' } },
        "columnDefs": [{ "className": 'dtr-control', "orderable": false, "targets": 0 }],
        "order": []
    });
    GetOrders();
});

function GetOrders() {
    $.ajax({
        url: '/GoodsIn/GetOrders',
        type: "GET",
        cache: false,
        data: { startDate: $('#startDate').val(), endDate: $('#endDate').val(), search: $('#txtSerach').val() },
        success: function (data) {
            $('#goodsinOrders').DataTable().clear().rows.add(data.map(function (line) {
                return ['', line.dateText, line.pipCode, line.description, line.requiredQuantity, line.receivedQuantity, line.status, line.supplier];
            })).draw();
        },
        error: function (err) {
            swal("Error!", err.statusText, "error");
        }
    });
}
