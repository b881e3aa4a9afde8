/*
 * Holds per-mood colours, names and textures from the inspector and serves them through static
 * lookups. It also fades the skybox tint toward the colour of each mood chosen in the game. The
 * static getters find the scene instance on first use and call EnsureInitialized, so lookups work
 * even before this component's Awake has run. Init copies the skybox material and starts from the
 * MixyMarvellous sky colour; after that, OnMoodSelected sets a new target and Update blends toward
 * it over one second.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoodColors : ViewBehaviour
{
	public MoodColorPair[] moodColorPairs;

	/// <summary>
	/// Seconds taken by one skybox tint fade.
	/// </summary>
	const float _transitionTime = 1f;

	Dictionary<Mood, Color> colorTable = new Dictionary<Mood, Color>();
	Dictionary<Mood, Color> fruitColorTable = new Dictionary<Mood, Color>();
	Dictionary<Mood, Color> secondaryBrightColorTable = new Dictionary<Mood, Color>();
	Dictionary<Mood, Color> secondaryDarkColorTable = new Dictionary<Mood, Color>();
	Dictionary<Mood, Color> ledColorTable = new Dictionary<Mood, Color>();
	Dictionary<Mood, Texture> creepTextureTable = new Dictionary<Mood, Texture>();
	Dictionary<Mood, string> nameTable = new Dictionary<Mood, string>();
	Dictionary<Mood, Color> skyboxColors = new Dictionary<Mood, Color>();

	int _tintId;
	float _transition = 0;
	bool _initialized;

	/// <summary>
	/// Start and end colours of the current sky fade; Init replaces both with the MixyMarvellous
	/// sky colour.
	/// </summary>
	Color _lastSkyColor = new Color(0.45490196f, 0.45490196f, 0.45490196f, 1f);
	Color _skyColor = new Color(0.45490196f, 0.45490196f, 0.45490196f, 1f);

	/// <summary>
	/// Shared instance used by every static getter.
	/// </summary>
	static MoodColors _instance;

	/// <summary>
	/// Fills the tables once; a mood listed twice in moodColorPairs makes Dictionary.Add throw.
	/// </summary>
	private void EnsureInitialized()
	{
		if (!_initialized)
		{
			_instance = this;

			foreach(MoodColorPair pair in moodColorPairs)
			{
				nameTable.Add(pair.mood, pair.name);
				colorTable.Add(pair.mood, pair.color);
				fruitColorTable.Add(pair.mood, pair.fruitColor);
				secondaryBrightColorTable.Add(pair.mood, pair.secondaryBrightColor);
				secondaryDarkColorTable.Add(pair.mood, pair.secondaryDarkColor);
				skyboxColors.Add(pair.mood, pair.skyboxColor);
				creepTextureTable.Add(pair.mood, pair.creepTexture);
			}

			// LED colours are fixed here rather than read from the inspector, so GetLEDColor
			// throws for any mood outside these ten.
			ledColorTable.Add(Mood.FeistyFury, BraceletInterface.COLOR_RED);
			ledColorTable.Add(Mood.WackyShocks, BraceletInterface.COLOR_ORANGE);	// peach
			ledColorTable.Add(Mood.FunnySunbeam, BraceletInterface.COLOR_YELLOW);	// yellow
			ledColorTable.Add(Mood.ScaredySocks, BraceletInterface.COLOR_APPLE);  // apple
			ledColorTable.Add(Mood.MellonOut, BraceletInterface.COLOR_TEAL);		// teal
			ledColorTable.Add(Mood.GlimmerGlam, BraceletInterface.COLOR_TURQOISE);	// turquoise
			ledColorTable.Add(Mood.SadScoops, BraceletInterface.COLOR_BLUE);		// blue
			ledColorTable.Add(Mood.RiskyRascal, BraceletInterface.COLOR_PURPLE);	// purple
			ledColorTable.Add(Mood.CheeriePie, BraceletInterface.COLOR_PINK);		// pink
			ledColorTable.Add(Mood.MixyMarvellous, BraceletInterface.COLOR_WHITE);  //white

			_initialized = true;
		}
	}

	void Awake()
	{
		EnsureInitialized();
	}

	protected override void Init()
	{		
		EnsureInitialized();
		
		_tintId = Shader.PropertyToID("_Tint");
		_eventBus.OnMoodSelected.Subscribe(OnMoodSelected);

		_skyColor = skyboxColors[Mood.MixyMarvellous];
		_lastSkyColor = _skyColor;
		// Assigns a copy of the skybox material, so tint changes affect the copy rather than the
		// shared material asset.
		RenderSettings.skybox = new Material(RenderSettings.skybox);
		RenderSettings.skybox.SetColor(_tintId, _skyColor);
	}

	public static Color GetColor(Mood mood)
	{
		if (_instance == null)
		{
			_instance = FindObjectOfType<MoodColors>();
		}

		_instance.EnsureInitialized();
		return _instance.colorTable[mood];
	}

	public static List<Color> GetAllMoodColors()
	{
		if (_instance == null)
		{
			_instance = FindObjectOfType<MoodColors>();
		}

		_instance.EnsureInitialized();
		List<Color> returnColors = new List<Color>();

		foreach (Color color in _instance.colorTable.Values)
		{
			returnColors.Add(color);	
		}

		return returnColors;
	}

	public static Color GetRandomMoodColor()
	{
		if (_instance == null)
		{
			_instance = FindObjectOfType<MoodColors>();
		}

		_instance.EnsureInitialized();
		int colorIndex = Random.Range(0, _instance.colorTable.Count-1);
		Mood mood = GetMoodByIndex(colorIndex);

		// Draws again until the mood is not MixyMarvellous.
		while (mood == Mood.MixyMarvellous)
		{
			colorIndex = Random.Range(0, _instance.colorTable.Count-1);
			mood = GetMoodByIndex(colorIndex);
		}

		return _instance.colorTable[mood];
	}

	public static Color GetSecondaryBrightColor(Mood mood)
	{
		if (_instance == null)
		{
			_instance = FindObjectOfType<MoodColors>();
		}

		_instance.EnsureInitialized();
		return _instance.secondaryBrightColorTable[mood];
	}

	public static Color GetSecondaryDarkColor(Mood mood)
	{
		if (_instance == null)
		{
			_instance = FindObjectOfType<MoodColors>();
		}

		_instance.EnsureInitialized();
		return _instance.secondaryDarkColorTable[mood];
	}

	/// <summary>
	/// Returns the position of the mood in moodColorPairs, or 0 when the mood is absent. It needs
	/// no tables, so it does not call EnsureInitialized.
	/// </summary>
	public static int GetMoodIndex(Mood mood)
	{
		int moodIndex = 0;

		if (_instance == null)
		{
			_instance = FindObjectOfType<MoodColors>();
		}

		for (int i = 0; i < _instance.moodColorPairs.Length; i++)
		{
			if (_instance.moodColorPairs[i].mood == mood)
				moodIndex = i;
		}

		return moodIndex;
	}

	/// <summary>
	/// Throws if index is outside moodColorPairs.
	/// </summary>
	public static Mood GetMoodByIndex(int index)
	{
		if (_instance == null)
		{
			_instance = FindObjectOfType<MoodColors>();
		}

		return _instance.moodColorPairs[index].mood;
	}

	public static MoodColorPair[] MoodColorPairs
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<MoodColors>();
			}

			return _instance.moodColorPairs;
		}
	}

	/// <summary>
	/// Negative brightness scales toward black and positive brightness blends toward white; alpha
	/// is kept. Example: red 0.8 with -0.25 becomes 0.8 × 0.75 = 0.6, and with 0.5 it becomes 0.2 ×
	/// 0.5 + 0.8 = 0.9.
	/// </summary>
	public static Color GetColor(Mood mood, float brightness)
	{
		Color c = GetColor(mood);

		float red = c.r;
		float green = c.g;
		float blue = c.b;

		if (brightness < 0)
		{
			brightness = 1+brightness;
			red *= brightness;
			green *= brightness;
			blue *= brightness;
		}
		else
		{
			red = (1-red)*brightness + red;
			green = (1-green)*brightness + green;
			blue = (1-blue)*brightness + blue;
		}

		c.r = red;
		c.g = green;
		c.b = blue;

		return c;
	}

	public static Color GetFruitColor(Mood mood)
	{
		if (_instance == null)
		{
			_instance = FindObjectOfType<MoodColors>();
		}

		_instance.EnsureInitialized();
		return _instance.fruitColorTable[mood];
	}

	public static Color GetLEDColor(Mood mood)
	{
		if (_instance == null)
		{
			_instance = FindObjectOfType<MoodColors>();
		}

		_instance.EnsureInitialized();
		return _instance.ledColorTable[mood];
	}

	public static Texture GetCreepTexture(Mood mood)
	{
		if (_instance == null)
		{
			_instance = FindObjectOfType<MoodColors>();
		}
		
		_instance.EnsureInitialized();
		return _instance.creepTextureTable[mood];
	}

	public static string GetName(Mood mood)
	{
		if (_instance == null)
		{
			_instance = FindObjectOfType<MoodColors>();
		}
		
		_instance.EnsureInitialized();
		return _instance.nameTable[mood];
	}

	void OnMoodSelected(Mood mood)
	{
		Color skyColor;
		// Moods with no sky colour leave the current fade untouched.
		if(skyboxColors.TryGetValue(mood, out skyColor))
		{
			// The new fade starts from the previous target colour, and resetting _transition makes
			// Update resume blending.
			_lastSkyColor = _skyColor;
			_skyColor = skyColor;
			_transition = 0;
		}
	}

	void Update()
	{
		// Once _transition reaches 1, the tint is left alone and no material call is made each
		// frame.
		if (_transition < 1)
		{
			_transition += Time.deltaTime/_transitionTime;
			// Clamp01 keeps the last step on the exact target even when a frame overshoots.
			RenderSettings.skybox.SetColor(_tintId, Color.Lerp(_lastSkyColor, _skyColor, Mathf.Clamp01(_transition)));
		}
	}
}

[System.Serializable]
public class MoodColorPair
{
	public Mood mood;
	public Color color;
	public Color fruitColor;
	public Color secondaryBrightColor;
	public Color secondaryDarkColor;
	public Color skyboxColor;
	public Texture creepTexture;
	public string name;
}
