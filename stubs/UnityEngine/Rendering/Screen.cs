// Stand-in for UnityEngine.Screen and Resolution (Unity 5.x): the game window on a 1920x1080 monitor at 60 Hz.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Resolution
	{
		int mWidth;
		int mHeight;
		int mRefreshRate;

		internal Resolution(int width, int height, int refreshRate)
		{
			mWidth = width;
			mHeight = height;
			mRefreshRate = refreshRate;
		}

		public int width
		{
			get { return mWidth; }
		}

		public int height
		{
			get { return mHeight; }
		}

		public int refreshRate
		{
			get { return mRefreshRate; }
		}

		public override string ToString()
		{
			return mWidth + " x " + mHeight + " @ " + mRefreshRate + "Hz";
		}
	}

	public static class Screen
	{
		// The usual 16:9, 16:10 and 4:3 modes; those that fit the monitor are offered.
		static readonly int[,] USUAL_RESOLUTIONS =
		{
			{ 800, 600 }, { 1024, 768 }, { 1152, 864 }, { 1280, 720 }, { 1280, 800 }, { 1280, 960 }, { 1366, 768 },
			{ 1400, 1050 }, { 1440, 900 }, { 1600, 900 }, { 1600, 1200 }, { 1680, 1050 }, { 1920, 1080 }, { 1920, 1200 },
			{ 2560, 1440 }, { 2560, 1600 }, { 3840, 2160 }
		};

		static int sMonitorWidth = 1920;
		static int sMonitorHeight = 1080;
		static int sMonitorRefreshRate = 60;
		static int sWidth = 1920;
		static int sHeight = 1080;
		static bool sFullScreen = true;

		public static int width
		{
			get { return sWidth; }
		}

		public static int height
		{
			get { return sHeight; }
		}

		public static bool fullScreen
		{
			get { return sFullScreen; }
			set { sFullScreen = value; }
		}

		// The modes the monitor supports, smallest first, ending with the monitor's own.
		public static Resolution[] resolutions
		{
			get
			{
				List<Resolution> list = new List<Resolution>();
				bool hasMonitor = false;
				for (int i = 0; i < USUAL_RESOLUTIONS.GetLength(0); i++)
				{
					int w = USUAL_RESOLUTIONS[i, 0];
					int h = USUAL_RESOLUTIONS[i, 1];
					if (w <= sMonitorWidth && h <= sMonitorHeight)
					{
						list.Add(new Resolution(w, h, sMonitorRefreshRate));
						hasMonitor |= w == sMonitorWidth && h == sMonitorHeight;
					}
				}
				if (!hasMonitor)
				{
					list.Add(new Resolution(sMonitorWidth, sMonitorHeight, sMonitorRefreshRate));
				}
				list.Sort((a, b) => a.width != b.width ? a.width.CompareTo(b.width) : a.height.CompareTo(b.height));
				return list.ToArray();
			}
		}

		// As in Unity: the desktop's resolution in a window, the game's own when full screen.
		public static Resolution currentResolution
		{
			get
			{
				return sFullScreen ? new Resolution(sWidth, sHeight, sMonitorRefreshRate) : new Resolution(sMonitorWidth, sMonitorHeight, sMonitorRefreshRate);
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			sWidth = width;
			sHeight = height;
			sFullScreen = fullscreen;
		}
	}
}
