/*
 * Opens DirectShow capture devices through FFmpeg and decodes video frames into GDI bitmaps.
 * OpenVideo and OpenAudio pass their side's native pointers by reference to OpenInput, which opens
 * the device, finds the stream and opens the decoder. On failure they release the half-opened side
 * with CloseVideo or CloseAudio. ReadVideoFrame needs the video side open and scales each frame to
 * the size OpenVideo stored.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using FFmpeg;
using static FFmpeg.ffmpeg;

namespace com.Midedex
{
	public unsafe partial class MidedexCameraLib
	{
		private string OpenVideo(string vName, string fmtType, string fmt, int width, int height, float fps, int className)
		{
			// Options are key/value pairs: 640, 480 and 30 give video_size "640x480" and framerate
			// "30". The invariant culture keeps 29.97 from becoming "29,97".
			string[] options = { fmtType, fmt, "video_size", width + "x" + height, "framerate", fps.ToString(CultureInfo.InvariantCulture) };
			string result = OpenInput("video=" + vName, options, AVMEDIA_TYPE_VIDEO, ref _vInputFmt, ref _vFormatCtx, ref _vDeCodec, ref _vDeCodecCtx, out AVCodecParameters* codecPar, ErrorMessage.VIDEO_FORMAT_FIND_ERROR, ErrorMessage.VIDEO_STREAM_FIND_ERROR, ErrorMessage.VIDEO_CODEC_INIT_ERROR, ErrorMessage.VIDEO_CODEC_OPEN_ERROR);
			if (result != ErrorMessage.OK)
			{
				CloseVideo();
				return result;
			}
			deviceName = vName;
			cClassName = className;
			// codecPar points into the open format context, so the codec id and format are copied
			// out here.
			vsCodecID = codecPar->codec_id;
			vsFormat = codecPar->format;
			frameWidth = width;
			frameHeight = height;
			frameFPS = fps;
			_vOpened = true;
			return result;
		}

		private string OpenAudio(string aName)
		{
			string result = OpenInput("audio=" + aName, new string[0], AVMEDIA_TYPE_AUDIO, ref _aInputFmt, ref _aFormatCtx, ref _aDeCodec, ref _aDeCodecCtx, out AVCodecParameters* codecPar, ErrorMessage.AUDIO_FORMAT_FIND_ERROR, ErrorMessage.AUDIO_STREAM_FIND_ERROR, ErrorMessage.AUDIO_CODEC_INIT_ERROR, ErrorMessage.AUDIO_CODEC_OPEN_ERROR);
			if (result != ErrorMessage.OK)
			{
				CloseAudio();
				return result;
			}
			asCodecID = codecPar->codec_id;
			_aOpened = true;
			return result;
		}

		// Video's and audio's shared steps, with the side's four texts; the caller frees on failure.
		private string OpenInput(string url, string[] options, int mediaType, ref void* inputFmt, ref void* formatCtx, ref void* deCodec, ref void* deCodecCtx, out AVCodecParameters* codecPar, params string[] texts)
		{
			codecPar = null;
			avdevice_register_all();
			inputFmt = av_find_input_format("dshow");
			if (inputFmt == null)
			{
				return texts[0];
			}
			void* dict = null;
			// options needs an even length, because options[i + 1] is the value for the key
			// options[i].
			for (int i = 0; i < options.Length; i += 2)
			{
				if (av_dict_set(ref dict, options[i], options[i + 1], 0) < 0)
				{
					av_dict_free(ref dict);
					return ErrorMessage.AV_DICT_SET_ERROR;
				}
			}
			// The call leaves unused options in dict, so dict is freed on both outcomes.
			int opened = avformat_open_input(ref formatCtx, url, inputFmt, ref dict);
			av_dict_free(ref dict);
			if (opened < 0)
			{
				return ErrorMessage.DS_CANNOTOPEN;
			}
			int index;
			if (avformat_find_stream_info(formatCtx, null) < 0 || (index = av_find_best_stream(formatCtx, mediaType, -1, -1, ref deCodec, 0)) < 0)
			{
				return texts[1];
			}
			codecPar = ((AVFormatContext*)formatCtx)->streams[index]->codecpar;
			deCodecCtx = avcodec_alloc_context3(deCodec);
			if (avcodec_parameters_to_context(deCodecCtx, codecPar) < 0)
			{
				return texts[2];
			}
			return avcodec_open2(deCodecCtx, deCodec, null) < 0 ? texts[3] : ErrorMessage.OK;
		}

		private string CloseVideo()
		{
			CloseInput(ref _vInputFmt, ref _vFormatCtx, ref _vDeCodec, ref _vDeCodecCtx);
			_vOpened = false;
			return ErrorMessage.OK;
		}

		private string CloseAudio()
		{
			CloseInput(ref _aInputFmt, ref _aFormatCtx, ref _aDeCodec, ref _aDeCodecCtx);
			_aOpened = false;
			return ErrorMessage.OK;
		}

		private static void CloseInput(ref void* inputFmt, ref void* formatCtx, ref void* deCodec, ref void* deCodecCtx)
		{
			avcodec_free_context(ref deCodecCtx);
			avformat_close_input(ref formatCtx);
			// The input format and decoder belong to FFmpeg's static tables, so they are only
			// forgotten here; the two calls above null their own pointers.
			inputFmt = null;
			deCodec = null;
		}

		private string ReadVideoFrame(out IntPtr hBitmap, ref bool rotated, ref int rotation)
		{
			hBitmap = IntPtr.Zero;
			void* packet = av_packet_alloc();
			AVFrame* frame = av_frame_alloc();
			try
			{
				// Starting at EAGAIN forces one read. The decoder answers EAGAIN while it needs
				// more packets, and a failed send becomes -1, which ends the loop as a decode
				// error.
				int received = EAGAIN;
				while (received == EAGAIN)
				{
					av_packet_unref(packet);
					if (av_read_frame(_vFormatCtx, packet) < 0)
					{
						return ErrorMessage.VIDEO_READ_FRAME_ERROR;
					}
					received = avcodec_send_packet(_vDeCodecCtx, packet) < 0 ? -1 : avcodec_receive_frame(_vDeCodecCtx, frame);
				}
				if (received < 0)
				{
					return ErrorMessage.VIDEO_FRAME_DECODE_ERROR;
				}
				// Format24bppRgb stores each pixel's bytes as blue, green, red, hence BGR24. The
				// bitmap has the requested size, not the frame's.
				using (Bitmap bitmap = new Bitmap(frameWidth, frameHeight, PixelFormat.Format24bppRgb))
				{
					BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, frameWidth, frameHeight), ImageLockMode.WriteOnly, bitmap.PixelFormat);
					// BGR24 is packed, so only the first plane is used, with the bitmap's padded
					// stride: width 161 gives 483 pixel bytes in a 484-byte row.
					byte** dst = stackalloc byte*[] { (byte*)bits.Scan0, null, null, null };
					int* dstStride = stackalloc int[] { bits.Stride, 0, 0, 0 };
					void* scaler = sws_getContext(frame->width, frame->height, frame->format, frameWidth, frameHeight, AV_PIX_FMT_BGR24, SWS_BILINEAR, null, null, null);
					// sws_scale returns the rows written. A 0 from a missing scaler or a failed
					// scale is reported below, after the bits are unlocked.
					int scaled = scaler == null ? 0 : sws_scale(scaler, &frame->data, frame->linesize, 0, frame->height, dst, dstStride);
					sws_freeContext(scaler);
					bitmap.UnlockBits(bits);
					if (scaled <= 0)
					{
						return ErrorMessage.VIDEO_FRAME_TO_BITMAP_ERROR;
					}
					if (rotated)
					{
						// rotation / 90 % 4 selects the RotateFlipType: 90 gives 1
						// (Rotate90FlipNone), 270 gives 3, and 450 wraps to 1.
						bitmap.RotateFlip((RotateFlipType)(rotation / 90 % 4));
					}
					// The GDI handle outlives the disposed Bitmap. On every error return hBitmap
					// stays IntPtr.Zero.
					hBitmap = bitmap.GetHbitmap();
				}
				return ErrorMessage.OK;
			}
			finally
			{
				av_packet_free(ref packet);
				av_frame_free(ref frame);
			}
		}
	}
}
