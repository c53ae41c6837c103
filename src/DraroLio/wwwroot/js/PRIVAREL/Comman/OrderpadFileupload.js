// Upload Price List: posts the chosen file to /Orderpad/UploadFiles, then the page's GetOrders() shows the new lines.
$(document).ready(function () {
    $('#btnUploadPricelist').click(function () {

        // Checking whether FormData is available in browser
        if (window.FormData !== undefined) {

            var fileUpload = $("#fileName").get(0);
            var files = fileUpload.files;
            // Create FormData object
            var fileData = new FormData();

            // Looping over all files and add it to FormData object
            for (var i = 0; i < files.length; i++) {
                fileData.append(files[i].name, files[i]);
            }
            if (files.length > 0) {
                $.blockUI();

                $.ajax({
                    url: '/Orderpad/UploadFiles',
                    type: "POST",
                    cache: false,
                    contentType: false, // Not to set any content header
                    processData: false, // Not to process data
                    data: fileData,
                    async: false,
                    success: function (data) {

                        if (data == 0) {
                            swal("Error!", "Something went wrong to process your action . ", "error");
                            $.unblockUI();
                            return false;
                        }
                        else {
                            swal("Success!", "We have successfully uploaded your file. ", "success");
                            $.unblockUI();
                            GetOrders();
                            return true;
                        }

                    },
                    error: function (err) {

                        swal("Error!", err.statusText, "error");
                        $.unblockUI();
                        return false;
                    }
                });
                return false;
            }
            else {
                swal("Warning!", "Please upload file first ! ! ", "warning");
                return false;
            }

        } else {
            swal("Warning!", "FormData is not supported. ! ! ", "warning");
            return false;
        }
    });
});
