/*
 * Specializes data recording for this chip type, and clearing passes straight through to the base
 * class.
 */
using Belverio.Belmerex.Hi.ExemplarControl;
using Belverio.Hi.RecordingListener;
using Belverio.Belmerex.Hi.ExemplarControl.Data;
namespace Fusion.Aloha02
{
	public class DataRecordingAloha02 : DataRecording
	{

		public DataRecordingAloha02(FusionChip fusionChip) : base(fusionChip)
		{
		}

		/// <summary>
		/// Walks an XML tree recursively and sets each leaf whose parent is named register or
		/// element to "0". A null node is ignored.
		/// </summary>
		private void HandleNode(System.Xml.XmlNode node)
		{
			if (node == null)
			{
				return;
			}
			if (node.HasChildNodes)
			{
				foreach (System.Xml.XmlNode child in node.ChildNodes)
				{
					HandleNode(child);
				}
			}
			else if (node.ParentNode.LocalName == "register" || node.ParentNode.LocalName == "element")
			{
				node.InnerText = "0";
			}
		}

		public override void ClearAllRecordedData(bool repairCRC)
		{
			base.ClearAllRecordedData(repairCRC);

		}
	}
}
