/*
 * Orders doubles ascending for IComparer use: equal values give 0, x above y gives 1, and every
 * other case gives -1, so Compare(1, 2) is -1.
 */
namespace Evvonex.Gui.Presenters.V01
{
    using System.Collections.Generic;

    public class RangeComparer : IComparer<double>
    {
        #region IComparer<double> Members

        public int Compare(double x, double y)
        {
            int returnValue = -1;
            if (x == y)
                returnValue = 0;
            else if (x > y)
                returnValue = 1;
            return returnValue;
        }

        #endregion
    }
}
