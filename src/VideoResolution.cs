/*
 * One supported frame size, with its minimum and maximum frame rate.
 */
namespace com.Midedex
{
    public class VideoResolution
    {
        public int width;
        public int height;
        public int minFPS;
        public int maxFPS;
    }
}
