// Stand-in for the FFmpeg binding, on Debian 12's FFmpeg 5.1 (struct fields at 64-bit offsets). It plays
// the camera: dshow is Windows-only, so it gives lavfi, and "video=NAME" or "audio=NAME" opens source NAME.
using System.Runtime.InteropServices;

namespace FFmpeg
{
	[StructLayout(LayoutKind.Explicit)]
	internal unsafe struct AVFormatContext
	{
		[FieldOffset(48)] public AVStream** streams;
	}

	[StructLayout(LayoutKind.Explicit)]
	internal unsafe struct AVStream
	{
		[FieldOffset(208)] public AVCodecParameters* codecpar;
	}

	[StructLayout(LayoutKind.Explicit)]
	internal struct AVCodecParameters
	{
		[FieldOffset(4)] public int codec_id;
		[FieldOffset(28)] public int format;
	}

	[StructLayout(LayoutKind.Explicit)]
	internal unsafe struct AVFrame
	{
		// data[0] of uint8_t *data[8]
		[FieldOffset(0)] public byte* data;
		[FieldOffset(64)] public fixed int linesize[8];
		[FieldOffset(104)] public int width;
		[FieldOffset(108)] public int height;
		[FieldOffset(116)] public int format;
	}

	internal static unsafe class ffmpeg
	{
		private const string Format = "libavformat.so.59", Codec = "libavcodec.so.59", Util = "libavutil.so.57", Scale = "libswscale.so.6";

		public const int AVMEDIA_TYPE_VIDEO = 0, AVMEDIA_TYPE_AUDIO = 1, AV_PIX_FMT_BGR24 = 3, SWS_BILINEAR = 2, EAGAIN = -11;

		[DllImport("libavdevice.so.59")] public static extern void avdevice_register_all();
		[DllImport(Format, EntryPoint = "av_find_input_format")] private static extern void* find_input_format(string short_name);

		public static void* av_find_input_format(string short_name) => find_input_format(short_name == "dshow" ? "lavfi" : short_name);
		[DllImport(Format, EntryPoint = "avformat_open_input")] private static extern int open_input(ref void* ps, string url, void* fmt, ref void* options);

		/// <summary>
		/// Everything through the first '=' is cut, so "video=color=c=red" opens "color=c=red"; the
		/// real avformat_open_input takes the URL as given.
		/// </summary>
		public static int avformat_open_input(ref void* ps, string url, void* fmt, ref void* options) => open_input(ref ps, url.Substring(url.IndexOf('=') + 1), fmt, ref options);
		[DllImport(Format)] public static extern int avformat_find_stream_info(void* ic, void* options);
		[DllImport(Format)] public static extern int av_find_best_stream(void* ic, int type, int wanted_stream_nb, int related_stream, ref void* decoder_ret, int flags);
		[DllImport(Format)] public static extern int av_read_frame(void* s, void* pkt);
		[DllImport(Format)] public static extern void avformat_close_input(ref void* s);
		[DllImport(Util)] public static extern int av_dict_set(ref void* pm, string key, string value, int flags);
		[DllImport(Util)] public static extern void av_dict_free(ref void* m);
		[DllImport(Util)] public static extern AVFrame* av_frame_alloc();
		[DllImport(Util)] public static extern void av_frame_free(ref AVFrame* frame);
		[DllImport(Codec)] public static extern void* avcodec_alloc_context3(void* codec);
		[DllImport(Codec)] public static extern int avcodec_parameters_to_context(void* codec, AVCodecParameters* par);
		[DllImport(Codec)] public static extern int avcodec_open2(void* avctx, void* codec, void* options);
		[DllImport(Codec)] public static extern void avcodec_free_context(ref void* avctx);
		[DllImport(Codec)] public static extern void* av_packet_alloc();
		[DllImport(Codec)] public static extern void av_packet_unref(void* pkt);
		[DllImport(Codec)] public static extern void av_packet_free(ref void* pkt);
		[DllImport(Codec)] public static extern int avcodec_send_packet(void* avctx, void* avpkt);
		[DllImport(Codec)] public static extern int avcodec_receive_frame(void* avctx, AVFrame* frame);
		[DllImport(Scale)] public static extern void* sws_getContext(int srcW, int srcH, int srcFormat, int dstW, int dstH, int dstFormat, int flags, void* srcFilter, void* dstFilter, double* param);
		[DllImport(Scale)] public static extern int sws_scale(void* c, byte** srcSlice, int* srcStride, int srcSliceY, int srcSliceH, byte** dst, int* dstStride);
		[DllImport(Scale)] public static extern void sws_freeContext(void* swsContext);
	}
}
