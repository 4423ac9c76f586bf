/*
 * Wraps a video capture device and an audio capture device behind string status results from
 * ErrorMessage. For each side it keeps native format, decoder and codec-context pointers, plus an
 * open flag. OpenCamera first closes whatever is open, then opens video and audio in that order.
 * ReadFrame hands back a GDI bitmap handle that the caller must release with DeleteFrameHbitmap.
 * Dispose closes both sides.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Midedex
{
    public partial class MidedexCameraLib : IDisposable
    {
        private int cClassName;

        private unsafe void* _vFormatCtx;

        private unsafe void* _vInputFmt;

        private unsafe void* _vDeCodec;

        private unsafe void* _vDeCodecCtx;

        private unsafe void* _aFormatCtx;

        private unsafe void* _aInputFmt;

        private unsafe void* _aDeCodec;

        private unsafe void* _aDeCodecCtx;

        private int vsCodecID;

        private int asCodecID;

        private bool _vOpened;

        private bool _aOpened;

        private string deviceName;

        private int vsFormat;

        private int frameWidth;

        private int frameHeight;

        private float frameFPS;

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        public unsafe MidedexCameraLib()
        {
			_vFormatCtx = null;
			_vInputFmt = null;
			_vDeCodec = null;
			_vDeCodecCtx = null;
			_aFormatCtx = null;
			_aInputFmt = null;
			_aDeCodec = null;
			_aDeCodecCtx = null;
			_vOpened = false;
			_aOpened = false;
			this.vsCodecID = 0;
			this.asCodecID = 0;
			// A value of -1 marks the format, frame size and frame rate as not yet chosen.
			this.vsFormat = -1;
			this.frameWidth = -1;
			this.frameHeight = -1;
			this.frameFPS = -1f;
		}

		public string OpenCamera(string vName, string fmtType, string fmt, int width, int heigth, float pfs, int className, string aName)
		{
			if (_vOpened)
			{
				CloseVideo();
			}
			if (_aOpened)
			{
				CloseAudio();
			}
			// A null or empty name skips that device. A video failure returns before audio is
			// tried, and an audio failure leaves the video side open.
			if (!string.IsNullOrEmpty(vName) && OpenVideo(vName, fmtType, fmt, width, heigth, pfs, className) != ErrorMessage.OK)
			{
				return ErrorMessage.VIDEO_OPEN_FAILED;
			}
			if (!string.IsNullOrEmpty(aName) && OpenAudio(aName) != ErrorMessage.OK)
			{
				return ErrorMessage.AUDIO_OPEN_FAILED;
			}
			return ErrorMessage.OK;
		}

		public string CloseCamera()
		{
			// | does not short-circuit, so audio is closed even when closing video fails.
			if (CloseVideo() != ErrorMessage.OK | CloseAudio() != ErrorMessage.OK)
			{
				return ErrorMessage.CAMERA_CLOSE_FAILED;
			}
			return ErrorMessage.OK;
		}

		public string ReadFrame(out IntPtr hBitmap, ref bool rotated, ref int rotation)
		{
			hBitmap = IntPtr.Zero;
			// When no video is open, the call still returns OK and leaves the handle at zero.
			if (_vOpened && ReadVideoFrame(out hBitmap, ref rotated, ref rotation) != ErrorMessage.OK)
			{
				return ErrorMessage.VIDEO_READ_FRAME_ERROR;
			}
			return ErrorMessage.OK;
		}

		public static string DeleteFrameHbitmap(ref IntPtr hBitmap)
		{
			// The DeleteObject result is ignored, so this method always reports OK. Zeroing the
			// caller's handle clears their copy of the deleted handle.
			DeleteObject(hBitmap);
			hBitmap = IntPtr.Zero;
			return ErrorMessage.OK;
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				CloseCamera();
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
