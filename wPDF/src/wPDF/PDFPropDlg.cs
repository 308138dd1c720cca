/*
 * Lets a user edit the settings of an assigned PDFControl in a modal ConfigPDF form. Execute
 * copies the control's values into the form, raises BeforeShowDialog so handlers can adjust the
 * form, then shows it. If the user closes it with OK, the edited values are written back. Enum
 * values become combo box indexes on the way in and are mapped back on the way out. Flag bits that
 * the form does not expose are carried over through masks, so PDFControl must be set before
 * Execute is called.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace wPDF
{
	/// <summary>
	/// Guarantees that all dialogs properties are correct handled when a dialog instance is displayed.
	/// </summary>
	[Serializable]
	[Description("Component to display a property dialog to modify the settings of the RTF Engine")]
	public class PDFPropDlg : System.ComponentModel.Component
	{
		/// <summary>
		/// Backing delegate for BeforeShowDialog; it stays null until a handler is added, which is
		/// why Execute checks it before invoking.
		/// </summary>
		private PDFDialogEventHandler BeforeShow;
		private PDFControl aPDFControl;
		/// <summary>
		/// Triggered before a the dialog is displayed. You can change captions and visibility
		/// </summary>
		[Description("Triggered before a the dialog is displayed. You can change captions and visibility")]
		public event PDFDialogEventHandler BeforeShowDialog
		{
			add
			{
				BeforeShow +=value;
			}
			remove
			{
				BeforeShow -=value;
			}
		}

		/// <summary>
		/// Get/Set the PDFControl used by the dialog to save and load its properties.
		/// </summary>
		public PDFControl PDFControl
		{
			get
			{
				return aPDFControl;
			}
			set
			{
				aPDFControl = value;
			}
		}

		/// <summary>
		/// Display the dialog pdfpropdlg
		/// </summary>
		/// <returns>Returns true if the dialog was closed with OK</returns>
		public bool Execute()
		{
			eDevMode lPDFMode;
			ePDFEncryption lPDFEncryption;

			// Nothing can be loaded or saved without a control, so Execute fails before the form
			// is built.
			if (aPDFControl == null)
				throw new System.Exception("Please assign property 'PDFControl'!");

			ConfigPDF x = new ConfigPDF();
			x.eFileName.Text = aPDFControl.FileName;
			x.einfosubject.Text = aPDFControl.InfoSubject;
			x.einfoauthor.Text = aPDFControl.InfoAuthor;
			x.einfokeywords.Text = aPDFControl.InfoKeywords;
			x.ccompresstext.Checked = aPDFControl.TextCompression != eTextCompression.None;
			x.cjpeg.Checked = aPDFControl.JPEGCompressMode != eJPEGCompressMode.NoJPEG;
			x.cthumbnails.Checked = aPDFControl.Thumbnails != eThumbnails.None;
			// Any font mode other than UseTTF counts as embedding; the cfontmode selection then
			// tells which embedding variant is meant.
			x.cembedfonts.Checked = aPDFControl.FontMode != eFontMode.UseTTF;

			// Maps each mode to its list position, e.g. EmbedTTFSubsetCharset to index 2; a mode
			// with no entry gets -1, which leaves the list unselected.
			switch(aPDFControl.FontMode)
			{
				case eFontMode.EmbedTTF:
					x.cfontmode.SelectedIndex = 0;
					break;
				case eFontMode.EmbedSymbolTTF:
					x.cfontmode.SelectedIndex = 1;
					break;
				case eFontMode.EmbedTTFSubsetCharset:
					x.cfontmode.SelectedIndex = 2;
					break;
				case eFontMode.EmbedTTFSubsetUsedChar:
					x.cfontmode.SelectedIndex = 3;
					break;
				default:
					x.cfontmode.SelectedIndex = -1;
					break;
			}
			switch(aPDFControl.PageMode)
			{
				case ePageMode.Default:
					x.cpagemode.SelectedIndex = 0;
					break;
				case ePageMode.Outlines:
					x.cpagemode.SelectedIndex = 1;
					break;
				case ePageMode.Thumbnails:
					x.cpagemode.SelectedIndex = 2;
					break;
				case ePageMode.FullScreen:
					x.cpagemode.SelectedIndex = 3;
					break;
				default:
					x.cpagemode.SelectedIndex = -1;
					break;
			}
			switch(aPDFControl.JPEGCompressMode)
			{
				case eJPEGCompressMode.NoJPEG:
					x.cjpegmode.SelectedIndex = 0;
					break;
				case eJPEGCompressMode.JPEG_10:
					x.cjpegmode.SelectedIndex = 1;
					break;
				case eJPEGCompressMode.JPEG_25:
					x.cjpegmode.SelectedIndex = 2;
					break;
				case eJPEGCompressMode.JPEG_50:
					x.cjpegmode.SelectedIndex = 3;
					break;
				case eJPEGCompressMode.JPEG_75:
					x.cjpegmode.SelectedIndex = 4;
					break;
				case eJPEGCompressMode.JPEG_100:
					x.cjpegmode.SelectedIndex = 5;
					break;
				default:
					x.cjpegmode.SelectedIndex = -1;
					break;
			}

			// Each checkbox mirrors one bit of a flag enum, so it is checked whenever that bit is
			// set, whatever the other bits hold.
			x.cnoclip.Checked = (aPDFControl.PDFMode & eDevMode.ClipRectSupport) != 0;
			x.cignorecharplace.Checked = (aPDFControl.PDFMode & eDevMode.DontAdjustTextSpacing) != 0;
			x.cactivateencryption.Checked = (aPDFControl.PDFEncryption & ePDFEncryption.EcryptionEnabled) != 0;
			x.euserpassword.Text   = aPDFControl.UserPassword;
			x.eownerpassword.Text  = aPDFControl.OwnerPassword;
			x.r40bit.Checked  = aPDFControl.PDFSecurity == ePDFSecurity.Std40bit;
			x.r128bit.Checked = aPDFControl.PDFSecurity == ePDFSecurity.High128bit;
			x.callowprint.Checked = (aPDFControl.PDFEncryption & ePDFEncryption.EnablePrinting) != 0;
			x.clowresprint.Checked = (aPDFControl.PDFEncryption & ePDFEncryption.LowQualityPrintOnly) != 0;
			x.callowcopy.Checked = (aPDFControl.PDFEncryption & ePDFEncryption.EnableCopying ) != 0;
			// Low-quality printing can only be toggled while 128-bit security is selected when the
			// form opens.
			x.clowresprint.Enabled = x.r128bit.Checked;

			// Handlers run after the form is filled, so they see the loaded values and can
			// override captions, visibility or contents before display.
			if (BeforeShow != null)		
				BeforeShow(this, x);

			System.Windows.Forms.DialogResult UserClicked;
			UserClicked = x.ShowDialog();
			if (UserClicked == DialogResult.OK)
			{
				aPDFControl.FileName = x.eFileName.Text;
				aPDFControl.InfoSubject = x.einfosubject.Text;
				aPDFControl.InfoAuthor = x.einfoauthor.Text;
				aPDFControl.InfoKeywords = x.einfokeywords.Text;
				aPDFControl.TextCompression = x.ccompresstext.Checked ? eTextCompression.Deflate : eTextCompression.None;
				// An unchecked JPEG box forces NoJPEG; a checked box leaves the choice to the
				// cjpegmode index handled further down.
				if ( !x.cjpeg.Checked )
					aPDFControl.JPEGCompressMode = eJPEGCompressMode.NoJPEG;
				aPDFControl.Thumbnails = x.cthumbnails.Checked ? eThumbnails.ThumbNail: eThumbnails.None;
				// With embedding off the mode is UseTTF; with embedding on but no list selection
				// (index -1), it falls back to EmbedTTF.
				if ( !x.cembedfonts.Checked )
					aPDFControl.FontMode = eFontMode.UseTTF;
				else
				switch(x.cfontmode.SelectedIndex)
				{
					case 0:
						aPDFControl.FontMode = eFontMode.EmbedTTF;
						break;
					case 1:
						aPDFControl.FontMode = eFontMode.EmbedSymbolTTF;
						break;
					case 2:
						aPDFControl.FontMode = eFontMode.EmbedTTFSubsetCharset;
						break;
					case 3:
						aPDFControl.FontMode = eFontMode.EmbedTTFSubsetUsedChar;
						break;
					default:
						aPDFControl.FontMode = eFontMode.EmbedTTF;
						break;
				}
				// With no page mode selected (index -1), the control's PageMode is left unchanged.
				switch(x.cpagemode.SelectedIndex)
				{
					case 0:
						aPDFControl.PageMode = ePageMode.Default;
						break;
					case 1:
						aPDFControl.PageMode = ePageMode.Outlines;
						break;
					case 2:
						aPDFControl.PageMode = ePageMode.Thumbnails;
						break;
					case 3:
						aPDFControl.PageMode = ePageMode.FullScreen;
						break;
					default:
						break;
				}
				// With JPEG checked but no quality selected, no case matches and JPEGCompressMode
				// keeps its previous value.
				if (x.cjpeg.Checked)
				switch (x.cjpegmode.SelectedIndex)
				{
					case 0:
						aPDFControl.JPEGCompressMode = eJPEGCompressMode.NoJPEG;
						break;
					case 1:
						aPDFControl.JPEGCompressMode = eJPEGCompressMode.JPEG_10;
						break;
					case 2:
						aPDFControl.JPEGCompressMode = eJPEGCompressMode.JPEG_25;
						break;
					case 3:
						aPDFControl.JPEGCompressMode = eJPEGCompressMode.JPEG_50;
						break;
					case 4:
						aPDFControl.JPEGCompressMode = eJPEGCompressMode.JPEG_75;
						break;
					case 5:
						aPDFControl.JPEGCompressMode = eJPEGCompressMode.JPEG_100;
						break;
				}
				// Clears the three dialog-managed bits and keeps the rest within All, then sets
				// only the ones checked. DrawingMode is not set again, so after OK it is always
				// off.
				lPDFMode = aPDFControl.PDFMode & (eDevMode.All & ~(eDevMode.ClipRectSupport | eDevMode.DrawingMode | eDevMode.DontAdjustTextSpacing));
				if ( x.cnoclip.Checked )	
					lPDFMode = lPDFMode | eDevMode.ClipRectSupport;
				if ( x.cignorecharplace.Checked)
					lPDFMode = lPDFMode | eDevMode.DontAdjustTextSpacing;
				aPDFControl.PDFMode = lPDFMode;
				// Only the SecRevertFlags bits survive from the old value; each permission below
				// is added only if its box is checked, so unchecked permissions end up cleared.
				lPDFEncryption = aPDFControl.PDFEncryption & ePDFEncryption.SecRevertFlags;
				if ( x.cactivateencryption.Checked )
					lPDFEncryption |= ePDFEncryption.EcryptionEnabled;
				aPDFControl.UserPassword = x.euserpassword.Text;
				aPDFControl.OwnerPassword = x.eownerpassword.Text;
				// If neither radio button is checked, the else branch selects 128-bit security.
				if (x.r40bit.Checked)
					aPDFControl.PDFSecurity = ePDFSecurity.Std40bit;
				else
					aPDFControl.PDFSecurity = ePDFSecurity.High128bit;
				if ( x.callowprint.Checked )
					lPDFEncryption |= ePDFEncryption.EnablePrinting;
				if ( x.clowresprint.Checked )
					lPDFEncryption |= ePDFEncryption.LowQualityPrintOnly; 
				if ( x.callowcopy.Checked ) 
					lPDFEncryption |= ePDFEncryption.EnableCopying;
				// The combined flags are assigned once, after every permission bit has been
				// collected.
				aPDFControl.PDFEncryption = lPDFEncryption;

				return true;
			}
			else
				return false;
		}
	}
}
