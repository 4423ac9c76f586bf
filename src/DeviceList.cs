/*
 * Groups enumerated capture devices into separate video and audio lists.
 */
using System.Collections.Generic;

namespace com.Midedex
{
    public class DeviceList
    {
        public List<DeviceInformation> videos;
        public List<DeviceInformation> audios;
    }
}
