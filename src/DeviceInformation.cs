/*
 * Holds one enumerated capture device's name, type, identifier, description and class number.
 */
namespace com.Midedex
{
    public class DeviceInformation
    {
        public string name;
        public DeviceTypeInfo type;
        public string id;
        public string description;
        public int className;
    }
}
