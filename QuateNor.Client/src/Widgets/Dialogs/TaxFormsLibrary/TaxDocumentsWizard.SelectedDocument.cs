namespace QuateNor.Client.Widgets.Dialogs.TaxFormsLibrary;

public partial class TaxDocumentsWizard
{
    /// <summary>
    /// True when the wizard was opened for one document (a row's or the details dialog's "send"), which SendEmail
    /// reports to the server as HasSpecificDocument.
    /// </summary>
    private bool HasSelectedDocument() => DocumentId is not null;
}
