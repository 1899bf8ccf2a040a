using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Knows the screen resolutions the game offers, which of them the monitor supports, and applies the chosen one
/// (saved by the graphics options as "ScreenResolution", "AspectRatio" and "DisplayMode").
/// </summary>
public class ScreenResolutionManager
{
	//! The aspect ratios the graphics options offer.
	public enum Aspect
	{
		INVALID = -1,
		ASPECT_4_3,
		ASPECT_5_4,
		ASPECT_16_9,
		ASPECT_16_10,
		ASPECT_21_9,
		COUNT
	}

	//! One of the resolutions the graphics options offer.
	public class ScreenResolution
	{
		//! The resolutions the graphics options offer, smallest first; each is the index of its option.
		public enum Type
		{
			INVALID = -1,
			RES_800X600,
			RES_1024X768,
			RES_1152X864,
			RES_1280X720,
			RES_1280X800,
			RES_1280X960,
			RES_1280X1024,
			RES_1366X768,
			RES_1400X1050,
			RES_1440X900,
			RES_1600X900,
			RES_1600X1200,
			RES_1680X1050,
			RES_1920X1080,
			RES_1920X1200,
			RES_2560X1080,
			RES_2560X1440,
			RES_2560X1600,
			RES_3440X1440,
			RES_3840X2160,
			COUNT
		}

		public Type m_Type;
		public Aspect m_Aspect;
		public int m_Width;
		public int m_Height;
		//! The refresh rate the monitor gives this resolution (0 when the monitor does not support it).
		public int m_RefreshRate;

		public ScreenResolution(Type type, int width, int height, Aspect aspect)
		{
			m_Type = type;
			m_Width = width;
			m_Height = height;
			m_Aspect = aspect;
			m_RefreshRate = 0;
		}
	}

	//! Every resolution the game offers, indexed by its type.
	public ScreenResolution[] m_AllScreenResolutions =
	{
		new ScreenResolution(ScreenResolution.Type.RES_800X600, 800, 600, Aspect.ASPECT_4_3),
		new ScreenResolution(ScreenResolution.Type.RES_1024X768, 1024, 768, Aspect.ASPECT_4_3),
		new ScreenResolution(ScreenResolution.Type.RES_1152X864, 1152, 864, Aspect.ASPECT_4_3),
		new ScreenResolution(ScreenResolution.Type.RES_1280X720, 1280, 720, Aspect.ASPECT_16_9),
		new ScreenResolution(ScreenResolution.Type.RES_1280X800, 1280, 800, Aspect.ASPECT_16_10),
		new ScreenResolution(ScreenResolution.Type.RES_1280X960, 1280, 960, Aspect.ASPECT_4_3),
		new ScreenResolution(ScreenResolution.Type.RES_1280X1024, 1280, 1024, Aspect.ASPECT_5_4),
		new ScreenResolution(ScreenResolution.Type.RES_1366X768, 1366, 768, Aspect.ASPECT_16_9),
		new ScreenResolution(ScreenResolution.Type.RES_1400X1050, 1400, 1050, Aspect.ASPECT_4_3),
		new ScreenResolution(ScreenResolution.Type.RES_1440X900, 1440, 900, Aspect.ASPECT_16_10),
		new ScreenResolution(ScreenResolution.Type.RES_1600X900, 1600, 900, Aspect.ASPECT_16_9),
		new ScreenResolution(ScreenResolution.Type.RES_1600X1200, 1600, 1200, Aspect.ASPECT_4_3),
		new ScreenResolution(ScreenResolution.Type.RES_1680X1050, 1680, 1050, Aspect.ASPECT_16_10),
		new ScreenResolution(ScreenResolution.Type.RES_1920X1080, 1920, 1080, Aspect.ASPECT_16_9),
		new ScreenResolution(ScreenResolution.Type.RES_1920X1200, 1920, 1200, Aspect.ASPECT_16_10),
		new ScreenResolution(ScreenResolution.Type.RES_2560X1080, 2560, 1080, Aspect.ASPECT_21_9),
		new ScreenResolution(ScreenResolution.Type.RES_2560X1440, 2560, 1440, Aspect.ASPECT_16_9),
		new ScreenResolution(ScreenResolution.Type.RES_2560X1600, 2560, 1600, Aspect.ASPECT_16_10),
		new ScreenResolution(ScreenResolution.Type.RES_3440X1440, 3440, 1440, Aspect.ASPECT_21_9),
		new ScreenResolution(ScreenResolution.Type.RES_3840X2160, 3840, 2160, Aspect.ASPECT_16_9)
	};

	//! The offered resolutions that the monitor supports.
	public List<ScreenResolution> m_SupportedScreenResolutions = new List<ScreenResolution>();
	//! The aspects of the supported resolutions.
	public List<Aspect> m_SupportedScreenAspects = new List<Aspect>();

	private ScreenResolution m_CurrentRes = null;
	private ScreenResolution m_MonitorScreenResolution = null;
	private Vector2 m_MonitorRes = Vector2.zero;
	private float m_MonitorAspectRatio = 0.0f;
	private bool m_MonitorSettingsLoaded = false;
	//! A resolution was asked for and the screen has not shown it yet.
	private bool m_ResolutionChangePending = false;

	//! The resolution the game runs at.
	public ScreenResolution CurrentRes
	{
		get { return m_CurrentRes; }
	}

	//! The offered resolution that matches the monitor (the closest one when the monitor's own is not offered).
	public ScreenResolution MonitorScreenResolution
	{
		get { return m_MonitorScreenResolution; }
	}

	//! The monitor's own width and height.
	public Vector2 MonitorRes
	{
		get { return m_MonitorRes; }
	}

	//! The monitor's width over its height.
	public float MonitorAspectRatio
	{
		get { return m_MonitorAspectRatio; }
	}

	//! True once the saved resolution has been applied to the screen.
	public bool MonitorSettingsLoaded
	{
		get { return m_MonitorSettingsLoaded; }
	}

	/// <summary>
	/// Reads the monitor's resolutions, finds which offered resolutions and aspects it supports, and applies the saved resolution and display mode.
	/// </summary>
	public void Initialize()
	{
		Resolution[] monitorResolutions = Screen.resolutions;

		// The monitor's own resolution is the last (largest) of its modes
		Resolution monitor = (monitorResolutions.Length > 0) ? monitorResolutions[monitorResolutions.Length - 1] : Screen.currentResolution;
		m_MonitorRes = new Vector2(monitor.width, monitor.height);
		m_MonitorAspectRatio = (float)monitor.width / monitor.height;

		m_SupportedScreenResolutions.Clear();
		m_SupportedScreenAspects.Clear();
		foreach (ScreenResolution res in m_AllScreenResolutions)
		{
			res.m_RefreshRate = 0;
			foreach (Resolution mode in monitorResolutions)
			{
				if (mode.width == res.m_Width && mode.height == res.m_Height)
				{
					res.m_RefreshRate = mode.refreshRate;
					m_SupportedScreenResolutions.Add(res);
					if (!m_SupportedScreenAspects.Contains(res.m_Aspect))
					{
						m_SupportedScreenAspects.Add(res.m_Aspect);
					}
					break;
				}
			}
		}

		m_MonitorScreenResolution = GetClosestScreenResolution(monitor.width, monitor.height, GetClosestAspect(m_MonitorAspectRatio));

		Debug.Log("Monitor resolution " + monitor.width + " x " + monitor.height + " @ " + monitor.refreshRate + "Hz, " + m_SupportedScreenResolutions.Count + " of the " + m_AllScreenResolutions.Length + " resolutions supported");

		// The saved resolution if this monitor supports it, else the closest one of the saved aspect, else the monitor's own
		SaveGameController SGC = SaveGameController.Instance;
		ScreenResolution.Type savedType = (ScreenResolution.Type)SGC.GetInt(SaveGameController.mStr_ScreenResolution, (int)ScreenResolution.Type.INVALID);
		Aspect savedAspect = (Aspect)SGC.GetInt(SaveGameController.mStr_AspectRatio, (int)Aspect.INVALID);

		ScreenResolution startRes = null;
		foreach (ScreenResolution res in m_SupportedScreenResolutions)
		{
			if (res.m_Type == savedType)
			{
				startRes = res;
				break;
			}
		}
		if (startRes == null)
		{
			if (m_SupportedScreenAspects.Contains(savedAspect))
			{
				startRes = GetClosestScreenResolution(monitor.width, monitor.height, savedAspect);
			}
			else
			{
				startRes = m_MonitorScreenResolution;
			}
		}

		// The first start saves the resolution it applies, as SceneManager saves its quality
		if (savedType == ScreenResolution.Type.INVALID)
		{
			SGC.SetInt(SaveGameController.mStr_ScreenResolution, (int)startRes.m_Type);
			SGC.SetInt(SaveGameController.mStr_AspectRatio, (int)startRes.m_Aspect);
		}

		bool fullScreen = SGC.GetInt(SaveGameController.mStr_DisplayMode, (int)GraphicsScreen.DisplayMode.FULLSCREEN) == (int)GraphicsScreen.DisplayMode.FULLSCREEN;
		ApplyResolution(startRes, fullScreen);
	}

	/// <summary>
	/// Sets the screen to this resolution, keeping the current display mode.
	/// </summary>
	public void SetResolution(ScreenResolution resolution)
	{
		ApplyResolution(resolution, Screen.fullScreen);
	}

	/// <summary>
	/// The supported resolution of this aspect closest to the given size (of any aspect when the monitor supports none of it).
	/// </summary>
	public ScreenResolution GetClosestScreenResolution(int width, int height, Aspect aspect)
	{
		List<ScreenResolution> options = m_SupportedScreenResolutions;
		if (options.Count == 0)
		{
			options = new List<ScreenResolution>(m_AllScreenResolutions);
		}

		bool aspectSupported = false;
		foreach (ScreenResolution res in options)
		{
			if (res.m_Aspect == aspect)
			{
				aspectSupported = true;
				break;
			}
		}

		ScreenResolution closest = null;
		int closestDistance = int.MaxValue;
		foreach (ScreenResolution res in options)
		{
			if (aspectSupported && res.m_Aspect != aspect)
			{
				continue;
			}

			int distance = System.Math.Abs(res.m_Width - width) + System.Math.Abs(res.m_Height - height);
			if (distance < closestDistance)
			{
				closest = res;
				closestDistance = distance;
			}
		}

		return closest;
	}

	/// <summary>
	/// Called each frame: once the screen shows the resolution asked for, the change is complete.
	/// </summary>
	public void PostSetResolutionUpdate()
	{
		if (!m_ResolutionChangePending)
		{
			return;
		}

		if (Screen.width == m_CurrentRes.m_Width && Screen.height == m_CurrentRes.m_Height)
		{
			m_ResolutionChangePending = false;
			m_MonitorSettingsLoaded = true;
			Debug.Log("Screen resolution set to " + Screen.width + " x " + Screen.height + " @ " + m_CurrentRes.m_RefreshRate + "Hz" + (Screen.fullScreen ? ", full screen" : ", windowed"));
		}
	}

	/// <summary>
	/// Called once a new scene has loaded: puts the screen back to the chosen resolution if it no longer has it.
	/// </summary>
	public void SceneWasLoaded()
	{
		if (!m_MonitorSettingsLoaded || m_ResolutionChangePending)
		{
			return;
		}

		if (Screen.width != m_CurrentRes.m_Width || Screen.height != m_CurrentRes.m_Height)
		{
			SetResolution(m_CurrentRes);
		}
	}

	private void ApplyResolution(ScreenResolution resolution, bool fullScreen)
	{
		m_CurrentRes = resolution;
		m_ResolutionChangePending = true;
		Screen.SetResolution(resolution.m_Width, resolution.m_Height, fullScreen);
	}

	//! The offered aspect nearest to this width over height.
	private Aspect GetClosestAspect(float ratio)
	{
		Aspect closest = Aspect.INVALID;
		float closestDifference = float.MaxValue;
		for (Aspect aspect = Aspect.ASPECT_4_3; aspect < Aspect.COUNT; aspect++)
		{
			float difference = Mathf.Abs(GetAspectRatio(aspect) - ratio);
			if (difference < closestDifference)
			{
				closest = aspect;
				closestDifference = difference;
			}
		}
		return closest;
	}

	private float GetAspectRatio(Aspect aspect)
	{
		switch (aspect)
		{
			case Aspect.ASPECT_4_3:
				return 4.0f / 3.0f;
			case Aspect.ASPECT_5_4:
				return 5.0f / 4.0f;
			case Aspect.ASPECT_16_9:
				return 16.0f / 9.0f;
			case Aspect.ASPECT_16_10:
				return 16.0f / 10.0f;
			case Aspect.ASPECT_21_9:
				return 21.0f / 9.0f;
			default:
				return 0.0f;
		}
	}
}
