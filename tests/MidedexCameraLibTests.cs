/*
 * Checks MidedexCameraLib against lavfi sources that the stub binding opens in place of DirectShow
 * devices; xUnit builds a fresh camera for every test. Read asserts that ReadFrame returns OK and
 * hands back the handle, which is IntPtr.Zero when no video is open. The tests cover the size and
 * rotation of a red frame, video with audio and audio alone, unknown names, and Dispose.
 */
using System;
using System.Drawing;
using com.Midedex;
using Xunit;

// Stand-in devices (README): lavfi's color and testsrc play at 320x240.
public class MidedexCameraLibTests
{
	private readonly MidedexCameraLib camera = new MidedexCameraLib();

	private IntPtr Read(bool rotated = false, int rotation = 0)
	{
		Assert.Equal(ErrorMessage.OK, camera.ReadFrame(out IntPtr hBitmap, ref rotated, ref rotation));
		return hBitmap;
	}

	[Fact]
	public void FrameComesAtTheSizeAskedAndTurnedWhenAsked()
	{
		Assert.Equal(ErrorMessage.OK, camera.OpenCamera("color=c=red", "pixel_format", "yuyv422", 160, 100, 30, 0, null));
		foreach (int rotation in new[] { 0, 90 })
		{
			IntPtr hBitmap = Read(rotation != 0, rotation);
			using (Bitmap frame = Image.FromHbitmap(hBitmap))
			{
				// A 90° turn swaps the requested 160x100 to 100x160. Pixel (50, 50) lies inside
				// both sizes and must read red.
				Assert.Equal(rotation == 0 ? new Size(160, 100) : new Size(100, 160), frame.Size);
				Color pixel = frame.GetPixel(50, 50);
				Assert.True(pixel.R > 200 && pixel.G < 50 && pixel.B < 50, pixel.ToString());
			}
			MidedexCameraLib.DeleteFrameHbitmap(ref hBitmap);
			Assert.Equal(IntPtr.Zero, hBitmap);
		}
	}

	[Fact]
	public void CameraWithMicrophoneAndMicrophoneAloneOpenAndClose()
	{
		Assert.Equal(ErrorMessage.OK, camera.OpenCamera("testsrc", "vcodec", "mjpeg", 320, 240, 25, 0, "sine"));
		Assert.NotEqual(IntPtr.Zero, Read());
		// Reopening closes the camera first, so no video is left to read.
		Assert.Equal(ErrorMessage.OK, camera.OpenCamera(null, null, null, 0, 0, 0, 0, "sine"));
		Assert.Equal(IntPtr.Zero, Read());
		Assert.Equal(ErrorMessage.OK, camera.CloseCamera());
	}

	[Fact]
	public void UnknownDevicesFailToOpen()
	{
		// An unknown name ends in VIDEO_OPEN_FAILED or AUDIO_OPEN_FAILED, not the DS_CANNOTOPEN
		// that OpenInput returns.
		Assert.Equal(ErrorMessage.VIDEO_OPEN_FAILED, camera.OpenCamera("nosuchcamera", "vcodec", "mjpeg", 320, 240, 25, 0, null));
		Assert.Equal(ErrorMessage.AUDIO_OPEN_FAILED, camera.OpenCamera(null, null, null, 0, 0, 0, 0, "nosuchmicrophone"));
	}

	[Fact]
	public void DisposeClosesTheCamera()
	{
		camera.OpenCamera("testsrc", "vcodec", "mjpeg", 320, 240, 25, 0, null);
		camera.Dispose();
		Assert.Equal(IntPtr.Zero, Read());
	}
}
