/*
 * Printable presenter that gathers IReport instances added one at a time.
 */
namespace Evvonex.Gui.Presenters.V01
{
    public interface IReportContainer : IPrintable
    {
        void Add(IReport report);
    }
}
