/*
 * Reads a snapshot of one device's details into private fields when LoadData runs, and the
 * read-only properties then return those fields. Until LoadData succeeds, the properties return
 * their starting values: empty strings for most fields, null for both version fields and zero for
 * the count. The iOS and iPod platform IDs get a fixed brand and fill the iOS version field. The
 * Android ID fills the Android version field instead. InStalliTunes is worked out again on every
 * read and is never stored.
 */
using ZALRELIN.UI.DataCollectUtil;
using ZALRELIN.Device;
using WsConverter;
using ZALRELIN.Common;

namespace NewTunesGo.DataCollectUtil
{
    public class DeviceConnectInfo : CollectDataBase
    {
        /// <summary>
        /// Can be null; LoadData checks for this before touching any member.
        /// </summary>
        private Device3 device;
        private string connect_State = string.Empty;
        private string deviceModel = string.Empty;
        private string deviceTypeUnique = string.Empty;
        private string deviceBrand = string.Empty;
        private string deviceSystem = string.Empty;
        private int deviceCount;
        private string androidVersion;
        private string iosVersion;

        public DeviceConnectInfo(string nodeName, Device3 device)
            : base(nodeName)
        {
            this.device = device;
        }

        /// <summary>
        /// Returns false and leaves every field unchanged when device is null. Otherwise it fills
        /// all fields from the device and returns true.
        /// </summary>
        public override bool LoadData()
        {
            if (device != null)
            {
                connect_State = device.a().c().ToString();
                // deviceTypeUnique and deviceModel (set further down) both come from the same
                // Model value.
                deviceTypeUnique = device.c().Model;
                // For iOS and iPod the brand is the literal "Apple", so the device's Manufacturer
                // value is ignored for these platforms.
                if (device.c().x() == MobilePlatformID.iOS ||
                    device.c().x() == MobilePlatformID.iPod)
                {
                    deviceBrand = "Apple";
                }
                else
                {
                    deviceBrand = device.c().Manufacturer;
                }
                deviceSystem = device.c().x().ToString();
                // deviceSystem and iOSORAndroid both get the name of the same platform enum value.
                iOSORAndroid = device.c().x().ToString();
                deviceCount = DeviceManager.d().g();
               
                // At most one version field is set, and the other stays null. A platform that is
                // none of iOS, iPod or Android leaves both null.
                if (device.c().x() == MobilePlatformID.iOS || device.c().x()==MobilePlatformID.iPod)
                {
                    iosVersion = device.c().OSVersion;
                }
                if (device.c().x() == MobilePlatformID.Android)
                {
                    androidVersion = device.c().OSVersion;
                }
                deviceModel = device.c().Model;
                return true;
            }
            return false;
        }

        public string Connect_State
        {
            get
            {
                return this.connect_State;
            }
        }

        public string DeviceModel
        {
            get
            {
                return deviceModel;
            }
        }

        public string DeviceTypeUnique
        {
            get
            {
                return deviceTypeUnique;
            }
        }

        public string DeviceBrand
        {
            get
            {
                return this.deviceBrand;
            }
        }

        public string DeviceSystem
        {
            get
            {
                return this.deviceSystem;
            }
        }

        public int DeviceCount
        {
            get
            {
                return this.deviceCount;
            }
        }

        public string AndroidVersion
        {
            get
            {
                return this.androidVersion;
            }
        }

        public string IOSVersion
        {
            get
            {
                return this.iosVersion;
            }
        }

        /// <summary>
        /// Unlike the other values, callers can set this one directly, and LoadData overwrites it.
        /// </summary>
        public string iOSORAndroid
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the string "1" or "0" instead of a bool, and checks the installation again on
        /// each read.
        /// </summary>
        public string InStalliTunes
        {
            get
            {
                if (ItunesLibraryLoader.IsItunesInstalled())
                    return "1";
                else
                    return  "0";
            }
        }
    }
}
