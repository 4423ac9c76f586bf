/*
 * Opens the camera named by the first argument as 640x480 yuyv422 at 30 fps, with null as the last
 * argument. It saves one frame as a PNG to the second argument, then deletes the frame handle and
 * closes the camera.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using com.Midedex;

// example CAMERA FILE.png
class Program
{
	static void Main(string[] args)
	{
		MidedexCameraLib camera = new MidedexCameraLib();
		Console.WriteLine("OpenCamera: " + camera.OpenCamera(args[0], "pixel_format", "yuyv422", 640, 480, 30, 0, null));
		bool rotated = false;
		int rotation = 0;
		Console.WriteLine("ReadFrame: " + camera.ReadFrame(out IntPtr hBitmap, ref rotated, ref rotation));
		if (hBitmap != IntPtr.Zero)
		{
			Image.FromHbitmap(hBitmap).Save(args[1], ImageFormat.Png);
		}
		Console.WriteLine("DeleteFrameHbitmap: " + MidedexCameraLib.DeleteFrameHbitmap(ref hBitmap));
		Console.WriteLine("CloseCamera: " + camera.CloseCamera());
	}
}
