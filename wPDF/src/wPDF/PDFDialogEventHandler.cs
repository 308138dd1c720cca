/*
 * Event signature whose handlers get the sender and the ConfigPDF dialog object.
 */
namespace wPDF
{
	public delegate void PDFDialogEventHandler(object Sender, ConfigPDF Dialog);
}
