namespace Fusion
{
    /// <summary>
    /// Presentation layer for Lego2mm2.
    /// To be used as first class when using Lego2mm2
    /// </summary>
    public class Lego2mm2Controller
    {
        static bool m_isInit;
        /// <summary>
        /// Marks the Lego2mm2 layer as initialized
        /// </summary>
        /// <returns>True if success</returns>
        public static bool Initialize()
        {
			bool retValue = true;
			if (!m_isInit)
			{
				try
				{
					m_isInit = true;
				}
				catch
				{
					retValue = false;
				}
			}
            return retValue;
        }

        /// <summary>
        /// Must be called before exiting the program
        /// linked with the Lego2mm2 dll.
        /// </summary>
        /// <returns>True if success</returns>
        public static bool Uninitialize()
        {
            return true;
        }
    }
}
