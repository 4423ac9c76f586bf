/*
 * Describes one video format, by type and format name, together with its supported resolutions.
 */
using System.Collections.Generic;

namespace com.Midedex
{
    public class VideoFormat
    {
        public string type;
        public string format;
        public List<VideoResolution> resolutions;
    }
}
