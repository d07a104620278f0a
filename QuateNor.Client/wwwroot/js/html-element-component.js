// The client's helper for HTML elements: opens a file the app received (a .NET stream) through a hidden anchor of the
// page, whose target (e.g. _blank) decides where it opens.
window.ZalvatiaHtmlElementComponent = {
    openBlobWithAnchor: async function (streamReference, contentType, anchorId) {
        var buffer = await streamReference.arrayBuffer();
        var url = URL.createObjectURL(new Blob([buffer], { type: contentType }));
        var anchor = document.getElementById(anchorId);
        anchor.href = url;
        anchor.click();
        setTimeout(function () { URL.revokeObjectURL(url); }, 60000);
    }
};
