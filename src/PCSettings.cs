/*
 * Drives one row of a settings menu, where the chosen Type decides which engine or GameState value
 * is read, how it is shown and what the left and right buttons do to it. CreateContent reads the
 * current value and builds fixed parts such as the volume bars. UpdateContent redraws the text and
 * button states, and OnLeft or OnRight change the value, redraw and then raise changed. Volume is
 * written back to GameState, while resolution, fullscreen, vsync and anti-aliasing are only held
 * here for changed listeners to read.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityDebugger;

public class PCSettings : PoolActive<PCSettings>
{
	public enum Type
	{
		Music,
		SoundEffects,
		Resolution,
		Fullscreen,
		VSync,
		AntiAliasing
	}

	public Type type;
	public GameObject nameObject;
	public Button buttonLeft;
	public Button buttonRight;
	public GameObject content;
	public PCSettingsEvent changed;
	
	/// <summary>
	/// currentIndex selects into resolutions or antiAliasingOptions; maxIndex is the count of
	/// usable entries, so valid indices run from minIndex to maxIndex-1.
	/// </summary>
	int currentIndex;
	int minIndex = 0;
	int maxIndex;
	
	[UnityEngine.Serialization.FormerlySerializedAs("audioLinePrefab")]
	public GameObject volumeLinePrefab;
	public int volumeBarCount = 10;
	public int volumeBarMargins = 80;
	Text[] volumeLines;
	
	Resolution[] resolutions;
	public Resolution resolution{
		// Returns a default Resolution when no entry is stored, rather than indexing an empty
		// array.
		get{return resolutions.Length > 0 ? resolutions[currentIndex] : new Resolution();}
	}
	
	public bool fullScreen {get; private set;}
	public bool vSync {get; private set;}
	
	[HideInInspector]
	public int[] antiAliasingOptions;
	public int antiAliasing{
		get{return antiAliasingOptions[currentIndex];}
	}
	[HideInInspector]
	public int volume = 8;
	
	Text nameText;
	Text contentText;

	/// <summary>
	/// started keeps OnEnable from building content on the first enable, which runs before Start
	/// has fetched the Text components.
	/// </summary>
	bool started;
	void Start()
	{
		if(nameObject != null)
		{
			nameText = nameObject.GetComponent<Text>();
		}
		if(content != null)
		{
			contentText = content.GetComponent<Text>();
		}
		
		// Set before CreateContent, whose AntiAliasing branch reads this array.
		antiAliasingOptions = new int[]{0, 2, 4, 8};
		CreateContent();
		UpdateContent();
		
		if(buttonLeft != null)
		{
			buttonLeft.onClick.AddListener(OnLeft);
		}
		if(buttonRight != null)
		{
			buttonRight.onClick.AddListener(OnRight);
		}
		
		started = true;
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		if(!started)
		{
			return;
		}
		// Later enables re-read the live settings, so the row reflects changes made while it was
		// hidden.
		CreateContent();
		UpdateContent();
	}
	
	void CreateContent()
	{
		if(content == null)
		{
			return;
		}
		RectTransform contentTransform = (RectTransform)content.transform;
		float contentWidth = contentTransform.rect.width;
		switch(type)
		{
			case Type.Music:
				if(nameText != null)
				{
					nameText.text = "Music Volume";
				}
				if(contentText != null)
				{
					contentText.text = string.Empty;
				}
				volume = GameState.MusicVolume;
				CreateVolumeBar();
				break;
			case Type.SoundEffects:
				if(nameText != null)
				{
					nameText.text = "Sounds Volume";
				}
				if(contentText != null)
				{
					contentText.text = string.Empty;
				}
				volume = GameState.SFXVolume;
				CreateVolumeBar();
				break;
			case Type.Resolution:
				Resolution[] raw = Screen.resolutions;
				resolutions = new Resolution[raw.Length];
				
				int validCount = 0;
				for(int i=0; i<raw.Length; i++)
				{
					// Width and height are ints, so the quotient is truncated before the compare:
					// 1920/1080 gives 1 and is kept, while 3840/1080 gives 3 and is dropped.
					if(raw[i].width/raw[i].height <= 1f + Mathf.Epsilon)
					{
						resolutions[validCount] = raw[i];
						validCount++;
					}
				}
				// Only the first validCount slots are filled; the rest stay default, and every
				// later loop is bounded by maxIndex.
				maxIndex = validCount;
				
				Debugger.Log("Screen.width x Screen.height: "+Screen.width+" x "+Screen.height+" currentResolution: "+Screen.currentResolution);
				// If no stored resolution matches the current screen size, currentIndex keeps its
				// previous value, which is 0 on first use.
				for(int i=0; i<maxIndex; i++)
				{
					if(resolutions[i].width == Screen.width && resolutions[i].height == Screen.height)
					{
						currentIndex = i;
						break;
					}
				}
				if(nameText != null)
				{
					nameText.text = "Resolution";
				}
				break;
			case Type.Fullscreen:
				fullScreen = Screen.fullScreen;
				if(nameText != null)
				{
					nameText.text = "Fullscreen";
				}
				break;
			case Type.VSync:
				vSync = QualitySettings.vSyncCount > 0;
				if(nameText != null)
				{
					nameText.text = "V Sync";
				}
				break;
			case Type.AntiAliasing:
				maxIndex = antiAliasingOptions.Length;
				for(int i=0; i<maxIndex; i++)
				{
					if(antiAliasingOptions[i] == QualitySettings.antiAliasing)
					{
						currentIndex = i;
						break;
					}
				}
				if(nameText != null)
				{
					nameText.text = "Anti Aliasing";
				}
				break;
			default:
				break;
		}
	}
	
	void CreateVolumeBar()
	{
		// Bars are built once per component and reused on later calls.
		if(volumeLines != null)
		{
			return;
		}

		RectTransform contentTransform = (RectTransform)content.transform;
		float contentWidth = contentTransform.rect.width;
		float left = contentWidth/2f - volumeBarMargins;
		// Bars span the content width minus a margin on each side, centred on zero: width 500,
		// margins 80 and count 10 give left 170 and a gap of about 37.8, so x runs from -170 to
		// +170.
		float gap = (contentWidth - 2*volumeBarMargins)/(volumeBarCount-1);

		volumeLines = new Text[volumeBarCount];
		for(int i=0; i<volumeBarCount; i++)
		{
			GameObject line = Instantiate(volumeLinePrefab, contentTransform);
			RectTransform lineTransform = (RectTransform)line.transform;
			Vector2 center = new Vector2(0.5f, 0.5f);
			lineTransform.anchorMin = center;
			lineTransform.anchorMax = center;
			lineTransform.pivot = center;
			Vector3 position = Vector3.zero;
			position.x = -left + i*gap;
			lineTransform.localPosition = position;

			volumeLines[i] = line.GetComponent<Text>();
		}
	}
	
	void UpdateContent()
	{
		if(content == null)
		{
			return;
		}
		// Both buttons start enabled on each redraw; the range checks below or in UpdateVolumeBar
		// disable them at the ends, while Fullscreen and VSync keep both enabled because either
		// press toggles.
		if(buttonLeft != null)
		{
			buttonLeft.interactable = true;
		}
		if(buttonRight != null)
		{
			buttonRight.interactable = true;
		}
		switch(type)
		{
			case Type.Music:
			case Type.SoundEffects:
				UpdateVolumeBar(volume);
				break;
			case Type.Resolution:
				if(contentText != null)
				{
					contentText.text = resolutions[currentIndex].width+" x "+resolutions[currentIndex].height;
				}
				break;
			case Type.Fullscreen:
				if(contentText != null)
				{
					contentText.text = fullScreen ? "On" : "Off";
				}
				break;
			case Type.VSync:
				if(contentText != null)
				{
					contentText.text = vSync ? "On" : "Off";
				}
				break;
			case Type.AntiAliasing:
				int antiAliasing = antiAliasingOptions[currentIndex];
				if(contentText != null)
				{
					contentText.text = antiAliasing == 0 ? "Off" : antiAliasing.ToString();
				}
				break;
			default:
				break;
		}
		if(type == Type.Resolution || type == Type.AntiAliasing)
		{
			if(buttonLeft != null && buttonRight != null)
			{
				buttonLeft.interactable = currentIndex > 0;
				buttonRight.interactable = currentIndex < (maxIndex-1);
			}
		}
	}
	
	void UpdateVolumeBar(int volume)
	{
		// The first bar's colour is the base tint; filled bars take it at full alpha and empty
		// bars at 0.3.
		Color filledColor = volumeLines == null || volumeLines[0] == null ? Color.white : volumeLines[0].color;
		Color emptyColor = filledColor;
		filledColor.a = 1f;
		emptyColor.a = 0.3f;
		for(int i=0; i<volumeBarCount; i++)
		{
			if(volumeLines[i] == null)
			{
				continue;
			}
			// Volume counts lit bars: a volume of 8 out of 10 lights bars 0 to 7.
			if(i < volume)
			{
				volumeLines[i].color = filledColor;
			}
			else
			{
				volumeLines[i].color = emptyColor;
			}
		}
		// Every volume redraw, including the one that follows CreateContent's re-read, stores the
		// value in GameState.
		switch(type)
		{
			case Type.Music:
				GameState.MusicVolume = volume;
				break;
			case Type.SoundEffects:
				GameState.SFXVolume = volume;
				break;
		}
		if(buttonLeft != null && buttonRight != null)
		{
			buttonLeft.interactable = volume > 0;
			// Volume ranges from 0 to volumeBarCount inclusive, matching the clamps in OnLeft and
			// OnRight.
			buttonRight.interactable = volume < volumeBarCount;
		}
	}
	
	public void OnLeft()
	{
		switch(type)
		{
			case Type.Music:
			case Type.SoundEffects:
				// Max keeps volume from going below 0.
				volume = Mathf.Max(0, volume - 1);
				break;
			case Type.Resolution:
			case Type.AntiAliasing:
				currentIndex = Mathf.Max(minIndex, currentIndex - 1);
				break;
			case Type.Fullscreen:
				fullScreen = !fullScreen;
				break;
			case Type.VSync:
				vSync = !vSync;
				break;
			default:
				break;
		}
		// Redraws before raising changed, so listeners see the updated value and button states.
		UpdateContent();
		changed.Invoke(this);
	}
	
	public void OnRight()
	{
		switch(type)
		{
			case Type.Music:
			case Type.SoundEffects:
				volume = Mathf.Min(volumeBarCount, volume + 1);
				break;
			case Type.Resolution:
			case Type.AntiAliasing:
				currentIndex = Mathf.Min(maxIndex-1, currentIndex + 1);
				break;
			case Type.Fullscreen:
				fullScreen = !fullScreen;
				break;
			case Type.VSync:
				vSync = !vSync;
				break;
			default:
				break;
		}
		UpdateContent();
		changed.Invoke(this);
	}
	
	public void ResetContent()
	{
		// Re-reads the live value from Screen, QualitySettings or GameState and redraws, so
		// fullscreen and vsync toggles chosen with the buttons are overwritten.
		CreateContent();
		UpdateContent();
	}
}
