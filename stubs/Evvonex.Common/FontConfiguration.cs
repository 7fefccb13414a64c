// Stand-in for Evvonex.Localization.FontConfiguration of the product family's common library:
// reads the fonts the GUI uses from an XML file beside the program:
// <FontConfiguration><Font name="Default" family="DejaVu Sans" size="9" style="Regular"/></FontConfiguration>
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml.Linq;

namespace Evvonex.Localization
{
	public static class FontConfiguration
	{
		private static readonly Dictionary<string, Font> _fonts = new Dictionary<string, Font>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Reads the font settings; a missing file throws FileNotFoundException.</summary>
		public static void Initialize(string fileName)
		{
			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
			if (!File.Exists(path)) throw new FileNotFoundException("Font configuration not found", path);
			var fonts = new Dictionary<string, Font>(StringComparer.OrdinalIgnoreCase);
			foreach (XElement font in XDocument.Load(path).Root.Elements("Font"))
			{
				var style = (FontStyle)Enum.Parse(typeof(FontStyle), (string)font.Attribute("style") ?? "Regular");
				fonts[(string)font.Attribute("name")] = new Font((string)font.Attribute("family"), (float)font.Attribute("size"), style);
			}
			lock (_fonts)
			{
				_fonts.Clear();
				foreach (var pair in fonts) _fonts[pair.Key] = pair.Value;
			}
		}

		/// <summary>The font configured under this name, or the "Default" one.</summary>
		public static Font GetFont(string name)
		{
			lock (_fonts)
			{
				if (_fonts.TryGetValue(name, out Font font) || _fonts.TryGetValue("Default", out font)) return font;
				return SystemFonts.DefaultFont;
			}
		}
	}
}
