/*
 * Defines the status strings that the camera methods return. OK means success, and every other
 * value is a readable Chinese failure message. Callers detect failure by comparing a result with
 * OK, and C# compares these strings by value.
 */
namespace com.Midedex
{
    public class ErrorMessage
    {
        /// <summary>
        /// The single success value. Every open, close and read path tests results against it.
        /// </summary>
        public static string OK = "OK";

        public static string COM_INIT_FAILED = "Com 接口初始化失败";

        public static string COM_ENUM_INTERFACE_FAILED = "Com 组件枚举设备接口初始化失败";

        public static string COM_ENUM_IMONIKER_FAILED = "Com 组件枚举类型指定接口初始化失败";

        public static string ENUM_FORMAT_ERROR = "枚举设备失败";

        public static string DS_CANNOTOPEN = "无法打开DirectShow接口";

        public static string AV_DICT_SET_ERROR = "无法设置参数";

        /// <summary>
        /// OpenCamera returns this whenever OpenVideo reports anything but OK, and the more
        /// detailed message is dropped.
        /// </summary>
        public static string VIDEO_OPEN_FAILED = "无法打开视频设备";

        public static string AUDIO_OPEN_FAILED = "无法打开音频设备";

        public static string VIDEO_CLOSE_FAILED = "无法关闭视频设备";

        public static string AUDIO_CLOSE_FAILED = "无法关闭音频设备";

        /// <summary>
        /// CloseCamera returns this when closing either the video side or the audio side reports a
        /// failure.
        /// </summary>
        public static string CAMERA_CLOSE_FAILED = "无法关闭设备";

        public static string VIDEO_FORMAT_FIND_ERROR = "不支持的视频格式";

        public static string VIDEO_CODEC_INIT_ERROR = "视频解码设置初始化失败";

        public static string AUDIO_FORMAT_FIND_ERROR = "不支持的音频格式";

        public static string AUDIO_CODEC_INIT_ERROR = "音频解码设置初始化失败";

        public static string VIDEO_CODEC_OPEN_ERROR = "无法打开对应的视频解码器";

        public static string AUDIO_CODEC_OPEN_ERROR = "无法打开对应的音频解码器";

        public static string VIDEO_STREAM_FIND_ERROR = "无法找到视频流";

        public static string AUDIO_STREAM_FIND_ERROR = "无法找到音频流";

        /// <summary>
        /// ReadFrame returns this when an open video stream fails to deliver a frame.
        /// </summary>
        public static string VIDEO_READ_FRAME_ERROR = "读取视频帧失败";

        public static string AUDIO_READ_FRAME_ERROR = "读取音频帧失败";

        public static string VIDEO_FRAME_TO_BITMAP_ERROR = "视频源数据无法变化位图";

        public static string VIDEO_FRAME_DECODE_ERROR = "视频源解码错误";

        public static string AUDIO_FRAME_DECODE_ERROR = "音频源解码错误";

        public static string DEVICE_DIALOG_FAILED = "无法显示设备设置对话框";
    }
}
