using Belmerex.Lego2mm2;
using Fusion.Effects;

namespace Fusion
{
	// Abstract main class	
	public abstract class SnapShootLayout : ISnapShootLayout
	{
        static int _instanceCounter;
        private int _instanceNumber;

		//abstract methods that should be defined in any sub class
		public abstract void CopyTo(LogicalEepromLayout eepromLayout);
        public int InstanceNumber
        {
            get { return _instanceNumber; }
        }

		//constructor for Main class
        public SnapShootLayout(LogicalEepromLayout eepromLayout)
		{
			// Wraps to 0 before the increment would overflow, so numbers run 1..int.MaxValue and
			// then repeat from 1.
			if (_instanceCounter == int.MaxValue)
			{
				_instanceCounter = 0;
			}

			// increment the counter and assign it to 'this' object's instance number
			_instanceNumber = _instanceCounter += 1;;
		}
	}
}
