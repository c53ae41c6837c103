// The Orderpad page: today's orders, the out-of-stock lines and the blocked lines.
var lines = {};

$(document).ready(function () {
    $('#pendingOrdersDiv').DataTable({ "order": [[2, 'asc']], "columnDefs": [{ "orderable": false, "targets": 0 }] });
    $('#outofStockDiv').DataTable({ "order": [[2, 'asc']], "columnDefs": [{ "orderable": false, "targets": [0, 1] }] });
    GetOrders();
    GetOutOfStockLines();

    $('#example-select-all').click(function () {
        $('#outofStockDiv').DataTable().$('input[type="checkbox"]').prop('checked', this.checked);
    });
    $('#btnAddOutofstockOrder').click(function () {
        var seqs = $('#outofStockDiv').DataTable().$('input[type="checkbox"]:checked').map(function () { return this.value; }).get();
        AddToOrder(seqs, GetOutOfStockLines);
        return false;
    });
    $('#btnClearOutofstockOrder').click(function () {
        ClearLines(Seqs('#outofStockDiv'), GetOutOfStockLines);
        return false;
    });
    // See Blocked Lines opens its dialog through openBlockLinePopup(); its data-toggle names no target for Bootstrap.
    $('a[data-toggle="modal"][href="#"]').click(function (e) {
        e.stopPropagation();
    });
    $('#extensionRequestDialog .modal-footer .btn-success').click(function () {
        AddToOrder(Seqs('#example3'), LoadBlockedLines);
        return false;
    });
    $('#extensionRequestDialog .modal-footer .red').click(function () {
        ClearLines(Seqs('#example3'), LoadBlockedLines);
        return false;
    });
});

// Fetches lines from url, keeps them by table and shows them there, a row each as row(line) makes it.
function LoadLines(table, url, row, done) {
    $.ajax({
        url: url,
        type: "GET",
        cache: false,
        success: function (data) {
            lines[table] = data;
            $(table).DataTable().clear().rows.add(data.map(row)).draw();
            if (done) {
                done();
            }
        },
        error: function (err) {
            swal("Error!", err.statusText, "error");
        }
    });
}

function LineOf(table, seq) {
    return lines[table].filter(function (line) { return line.seq == seq; })[0];
}

function Seqs(table) {
    return (lines[table] || []).map(function (line) { return line.seq; });
}

function Post(url, data, done) {
    $.ajax({
        url: url,
        type: "POST",
        data: data,
        success: done,
        error: function (err) {
            swal("Error!", err.statusText, "error");
        }
    });
}

function EditButton(onclick) {
    return '<button type="button" class="btn btn-sm btn-primary" onclick="' + onclick + '"><i class="glyphicon glyphicon-edit"></i> Edit</button>';
}

// Today's orders
function GetOrders() {
    LoadLines('#pendingOrdersDiv', '/Orderpad/GetPendingOrders', function (line) {
        return [EditButton('EditOrderLine(' + line.seq + ')'), line.orderId, line.seq, line.dateText, line.pipCode, line.description, line.requiredQuantity, line.status];
    });
}

function EditOrderLine(seq) {
    var line = LineOf('#pendingOrdersDiv', seq);
    $('#txtLine_date').val(line.dateText);
    $('#txtLine_pipcode').val(line.pipCode);
    $('#txtLine_quantity').val(line.requiredQuantity);
    $('#txtLine_description').val(line.description);
    $('#hndSeqNo').val(line.seq);
    $('#editOrderLines').modal('show');
}

function UpdateOrderLine() {
    Post('/Orderpad/UpdateOrderLine', { seq: $('#hndSeqNo').val(), quantity: $('#txtLine_quantity').val() }, function () {
        $('#editOrderLines').modal('hide');
        GetOrders();
    });
}

function SubmitPendingOrders() {
    Post('/Orderpad/SubmitPendingOrders', {}, function (data) {
        swal("Success!", data + " order lines submitted. ", "success");
        GetOrders();
    });
}

function isNumberKey(evt) {
    var charCode = evt.which ? evt.which : evt.keyCode;
    return !(charCode > 31 && (charCode < 48 || charCode > 57));
}

// Out-of-stock lines
function GetOutOfStockLines() {
    $('#example-select-all').prop('checked', false);
    LoadLines('#outofStockDiv', '/Orderpad/GetOutOfStockLines', function (line) {
        return ['<input type="checkbox" value="' + line.seq + '">', EditButton('EditOutOfStockLine(' + line.seq + ')'),
            line.orderId, line.dateText, line.pipCode, line.description, line.requiredQuantity, line.receivedQuantity, line.status];
    });
}

function EditOutOfStockLine(seq) {
    var line = LineOf('#outofStockDiv', seq);
    $('#txtdate').val(line.dateText);
    $('#txtorderpin').val(line.pipCode);
    $('#txtOutStockLine_quantity').val(line.requiredQuantity);
    $('#txtdesc').val(line.description);
    $('#orderid').val(line.orderId);
    $('#Outofstocklines').modal('show');
}

function Updateoutofstock() {
    Post('/Orderpad/UpdateOutOfStock', { orderId: $('#orderid').val(), pipCode: $('#txtorderpin').val(), quantity: $('#txtOutStockLine_quantity').val() }, function () {
        $('#Outofstocklines').modal('hide');
        GetOutOfStockLines();
    });
}

// Adds the lines to today's order; reload then shows what is left of their list.
function AddToOrder(seqs, reload) {
    if (seqs.length == 0) {
        swal("Warning!", "No lines selected ! ! ", "warning");
        return;
    }
    Post('/Orderpad/AddToOrder', { seqs: seqs }, function () {
        reload();
        GetOrders();
    });
}

function ClearLines(seqs, reload) {
    Post('/Orderpad/ClearLines', { seqs: seqs }, reload);
}

// Blocked lines
function LoadBlockedLines(done) {
    LoadLines('#example3', '/Orderpad/GetBlockedLines', function (line) {
        return [line.orderId, line.dateText, line.pipCode, line.description, line.requiredQuantity, line.supplierComment];
    }, done);
}

function openBlockLinePopup() {
    LoadBlockedLines(function () {
        $('#extensionRequestDialog').modal('show');
    });
}
