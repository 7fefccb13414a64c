// Stand-in for Evvonex.Gui.Reports.ReportDocument of the report library: a report laid out from its data: sections with a title, lines of text and images, flowed onto pages; shown in a print preview or printed.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Evvonex.Gui.Reports
{
	public class ReportDocument : PrintDocument
	{
		public class Section
		{
			public string Title { get; set; }
			public List<string> Lines { get; } = new List<string>();
			public List<Image> Images { get; } = new List<Image>();
		}

		private int _section, _line, _image;

		public List<Section> Sections { get; } = new List<Section>();

		public Section AddSection(string title)
		{
			var section = new Section { Title = title };
			Sections.Add(section);
			return section;
		}

		public void ShowPreview()
		{
			using (var preview = new PrintPreviewDialog { Document = this, Width = 800, Height = 600 })
				preview.ShowDialog();
		}

		/// <summary>Asks for the printer, then prints; false when the user cancelled.</summary>
		public bool ShowPrintDialog()
		{
			using (var dialog = new PrintDialog { Document = this, UseEXDialog = true })
			{
				if (dialog.ShowDialog() != DialogResult.OK) return false;
				Print();
				return true;
			}
		}

		protected override void OnBeginPrint(PrintEventArgs e)
		{
			_section = _line = _image = 0;
			base.OnBeginPrint(e);
		}

		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			base.OnPrintPage(e);
			Rectangle area = e.MarginBounds;
			float y = area.Top;
			using (var font = new Font(FontFamily.GenericSansSerif, 10))
			using (var titleFont = new Font(FontFamily.GenericSansSerif, 14, FontStyle.Bold))
			{
				for (; _section < Sections.Count; _section++, _line = 0, _image = 0)
				{
					Section section = Sections[_section];
					if (_line == 0 && _image == 0)
					{
						if (y + titleFont.Height > area.Bottom) { e.HasMorePages = true; return; }
						e.Graphics.DrawString(section.Title ?? "", titleFont, Brushes.Black, area.Left, y);
						y += titleFont.Height * 1.5f;
					}
					for (; _line < section.Lines.Count; _line++)
					{
						if (y + font.Height > area.Bottom) { e.HasMorePages = true; return; }
						e.Graphics.DrawString(section.Lines[_line], font, Brushes.Black, area.Left, y);
						y += font.Height;
					}
					for (; _image < section.Images.Count; _image++)
					{
						Image image = section.Images[_image];
						float height = image.Height * System.Math.Min(1f, area.Width / (float)image.Width);
						if (y + height > area.Bottom && y > area.Top) { e.HasMorePages = true; return; }
						e.Graphics.DrawImage(image, area.Left, y, height * image.Width / image.Height, height);
						y += height + font.Height;
					}
					y += font.Height;
				}
			}
			e.HasMorePages = false;
		}
	}
}
