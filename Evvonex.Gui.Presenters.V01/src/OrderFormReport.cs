/*
 * Fills one section with the contact lines from the preferences store, then the client's name and
 * date of birth, then the instruments.
 */
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Reports;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>The order form: the care professional's contact details from the preferences, the client and the instruments.</summary>
    public class OrderFormReport : ReportPresenter
    {
        protected override void Fill(ReportDocument document)
        {
            var contact = document.AddSection("RPT_ORDER_FORM");
            // The store is disposed as soon as its values have been read.
            using (var preferences = FacadeV01.GetDisposableNoahUserPreferencesStore())
            {
                foreach (string line in new[] { preferences.HcpCompany1, preferences.HcpAddress1, preferences.HcpAddress2,
                    preferences.HcpZipPostalCode + " " + preferences.HcpCityTown, preferences.HcpTelephone, preferences.HcpFax, preferences.HcpEmail })
                {
                    // Blank entries are dropped and the rest are trimmed. An empty postal code and
                    // town give " ", which is skipped, while a code without a town is kept without
                    // its trailing space.
                    if (!string.IsNullOrWhiteSpace(line))
                    {
                        contact.Lines.Add(line.Trim());
                    }
                }
            }
            var client = ReportSession.Client.Data;
            contact.Lines.Add(client.LastName + ", " + client.FirstName + " " + client.DateOfBirth);
            AddInstruments(contact);
        }
    }
}
