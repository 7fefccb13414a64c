/*
 * Exposes the session's report manager to the GUI. Id lists and validity checks pass straight
 * through, while GetReport copies a business-layer report and all its descendants into a tree of
 * BfReport and BfReportElement objects. Each business-layer element is disposed once it has been
 * copied, so the returned tree holds no business-layer handles. GetDisposableBLReport instead
 * hands over the element itself, which the caller must dispose.
 */
namespace Evvonex.Gui.BLFacade.V01.Data
{
	using System.Collections.Specialized;

	using Evvonex.Bl.Reportmanager;
	using Evvonex.Gui.BLFacade;

	public class ReportingData : BaseData, IReportingData
	{
		internal ReportingData( SessionNode session )
			: base( session )
		{
		}

		internal IReportElement GetDisposableBLReport( string reportID )
		{
			return SessionData.BlReportManager.GetReport( reportID );
		}

		public BfReport GetReport( string reportId )
		{
			return CreateReport( reportId );
		}

		public StringCollection GetReportIdList()
		{
			return SessionData.BlReportManager.GetReportIdList();
		}

		public StringCollection GetVisibleReportIdList()
		{
			return SessionData.BlReportManager.GetVisibleReportIdList();
		}

		public bool IsReportVisible( string reportId )
		{
			// The whole visible-id list is fetched on each call.
			return SessionData.BlReportManager.GetVisibleReportIdList().Contains( reportId );
		}

		public bool IsObjectValid()
		{
			return SessionData.BlReportManager.IsObjectValid();
		}

		private BfReport CreateReport( string reportID )
		{
			using ( IReportElement blReport = SessionData.BlReportManager.GetReport( reportID ) )
			{
				BfReportPart bfReportPart = null;
				// When the manager returns no report for the id, the method returns null.
				if ( blReport != null )
				{
					BfReport rootComponent = new BfReport();
					rootComponent.Id = blReport.GetId();
					rootComponent.IsValid = blReport.IsObjectValid();
					rootComponent.IsVisible = blReport.IsVisible();
					rootComponent.Type = blReport.GetType();
					rootComponent.Value = blReport.GetValue();
					bfReportPart = rootComponent;

					AddChildren( blReport, ref bfReportPart );
				}
				return (BfReport)bfReportPart;
			}
		}

		/// <summary>
		/// The tree is copied depth-first; a child of type Report becomes a BfReport, and any other
		/// child becomes a BfReportElement.
		/// </summary>
		private static void AddChildren( IReportElement blReportElement, ref BfReportPart bfReportPart )
		{
			StringCollection childIdList = blReportElement.GetChildIdList();

			foreach ( string id in childIdList )
			{
				IReportElement blChild = blReportElement.GetChild( id );
				try
				{
					if ( blChild != null )
					{
						BfReportPart bfReportPartChild;

						if ( blChild.GetType() != EReportElementType.Report )
						{
							bfReportPartChild = new BfReportElement();
						}
						else
						{
							bfReportPartChild = new BfReport();
						}

						bfReportPartChild.Id = blChild.GetId();
						bfReportPartChild.IsValid = blChild.IsObjectValid();
						bfReportPartChild.IsVisible = blChild.IsVisible();
						bfReportPartChild.Type = blChild.GetType();
						bfReportPartChild.Value = blChild.GetValue();

						bfReportPart.Add( bfReportPartChild.Id, bfReportPartChild );

						// The recursion runs before the finally block disposes blChild, so the
						// grandchildren are read while their parent is still alive.
						AddChildren( blChild, ref bfReportPartChild );
					}
				}
				finally
				{
					if ( blChild != null )
					{
						blChild.Dispose();
					}
				}
			}
		}
	}
}
