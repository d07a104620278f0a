// EpsPdfMakeComponent: the payment receipts as PDF files, made by pdfmake (wwwroot/lib/pdfmake) from a document
// definition and saved under the file name given.
window.EpsPdfMakeComponent = {
    download: (docDefinition, fileName) => pdfMake.createPdf(docDefinition).download(fileName)
};
