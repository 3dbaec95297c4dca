using UnityEngine;

    public class DeviceDetector 
    {
        private const float minimumTabletSize = 6.0f; //inches

        public bool isTablet = false;
                     
        public DeviceDetector ()
        {
            // Screen.dpi can be zero when the platform cannot report it, giving infinite or NaN
            // inches here; such a device is not taken for a tablet.
            var xInches = Screen.width / Screen.dpi; 
	        var yInches = Screen.height / Screen.dpi;
	        // Diagonal in inches, e.g. 1200x1920 at 320 dpi gives 3.75 by 6.0, about 7.08 inches,
	        // so a tablet.
	        var inches = Mathf.Sqrt(Mathf.Pow(xInches, 2) + Mathf.Pow(yInches, 2));

	        // Decided once at construction; a later change of resolution or orientation does not
	        // update it.
	        isTablet = Screen.dpi > 0 && inches > minimumTabletSize;
        }
        public bool IsTablet()
        {
            return isTablet;
        }
    }
