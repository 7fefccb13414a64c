// Stand-in for Evvonex.Gui.Reports.V01.ReportConfiguration of the report library: the reports and report sets, read once from ReportConfiguration.xml beside the program:
// <ReportConfiguration>
//   <Report name="AudiogramReport" class="AudiogramReport" token="RPT_AUDIOGRAM"/>
//   <ReportSet name="AllFamilies"><ItemGroup name="AllReports"><Item report="AudiogramReport" checked="true"/></ItemGroup></ReportSet>
// </ReportConfiguration>
// A missing file gives no reports.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Evvonex.Localization;

namespace Evvonex.Gui.Reports.V01
{
	public class ReportConfiguration
	{
		private static ReportConfiguration _instance;

		public Dictionary<string, Report> ReportsByName { get; } = new Dictionary<string, Report>();
		public Dictionary<Token, Report> ReportsByToken { get; } = new Dictionary<Token, Report>();
		public Dictionary<string, ReportSet> ReportSetsByName { get; } = new Dictionary<string, ReportSet>();

		public static ReportConfiguration Instance() => _instance ?? (_instance = Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ReportConfiguration.xml")));

		public static ReportConfiguration Load(string path)
		{
			var configuration = new ReportConfiguration();
			if (!File.Exists(path)) return configuration;
			XElement root = XDocument.Load(path).Root;
			foreach (XElement e in root.Elements("Report"))
			{
				var report = new Report { Name = (string)e.Attribute("name"), ClassName = (string)e.Attribute("class"), TokenId = (string)e.Attribute("token") };
				configuration.ReportsByName[report.Name] = report;
				configuration.ReportsByToken[Token.FromId(report.TokenId)] = report;
			}
			foreach (XElement e in root.Elements("ReportSet"))
			{
				var set = new ReportSet { Name = (string)e.Attribute("name") };
				foreach (XElement g in e.Elements("ItemGroup"))
				{
					var group = new ReportSet.ItemGroup();
					foreach (XElement i in g.Elements("Item"))
						group.Items.Add(new ReportSet.Item { Report = (string)i.Attribute("report"), Checked = (bool?)i.Attribute("checked") ?? false });
					set.ItemGroupsByName[(string)g.Attribute("name")] = group;
				}
				configuration.ReportSetsByName[set.Name] = set;
			}
			return configuration;
		}
	}
}
