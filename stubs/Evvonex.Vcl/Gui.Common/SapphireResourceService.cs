// Stand-in for Evvonex.Gui.Common.SapphireResourceService of the GUI framework: the relative names of the program's images (instruments, acoustics, lifestyle, accessories, easy-fit programs), found in the image folder Resources/Images beside the program. A missing image is a blank placeholder.
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using Evvonex.Common;

namespace Evvonex.Gui.Common
{
	public class SapphireResourceService
	{
		public static string ImageFolder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Images");

		public string GetHIWithDefaultAcousticsImagePath(string hiId, Side side) => Path.Combine("HIs", hiId + "_" + side.ToString().ToLower() + ".png");

		public string GetHIImagePathForConnectionView(string category, Side side, StringCollection identifiers) => GetAcousticalOptionImagePath(category, side, identifiers);

		public string GetAcousticalOptionImagePath(string hiId, Side side, StringCollection optionIds)
		{
			string name = hiId;
			if (optionIds != null) foreach (string id in optionIds) name += "_" + id;
			return Path.Combine("HIs", name + "_" + side.ToString().ToLower() + ".png");
		}

		public string GetClsImageRelativeFileName(string clsId) => Path.Combine("CLS", clsId + ".png");

		public string GetEasyFitUserProgramsImageRelativeFileName(string programId) => Path.Combine("EasyFit", programId + ".png");

		public string GetExternalDeviceImageRelativeFileName(string deviceId) => Path.Combine("Devices", deviceId + ".png");

		public Image GetClsImageSmall(string clsId) => LoadImage(GetClsImageRelativeFileName(clsId), 32);

		/// <summary>The image of this relative name (either path separator); a blank placeholder when there is none.</summary>
		public static Image LoadImage(string relativeName, int placeholderSize)
		{
			if (!string.IsNullOrEmpty(relativeName))
			{
				string path = Path.Combine(ImageFolder, relativeName.Replace('\\', Path.DirectorySeparatorChar));
				if (File.Exists(path)) return Image.FromFile(path);
			}
			return new Bitmap(placeholderSize, placeholderSize);
		}
	}
}
