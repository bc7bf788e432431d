/*
 * Loads the saved music and effects volumes into the audio sources, sliders and labels, and saves
 * new values while a slider is being dragged. Init runs on both enable and start, so the display
 * always matches the stored values. Letting go of the effects slider plays a sample at the new
 * level.
 */
using UnityEngine;

public class AudioOptions : MonoBehaviour
{
	public TextMesh musicTxt;
	public TextMesh fxTxt;
	public VerticalSlider musicSlider;
	public VerticalSlider fxSlider;
	public AudioSource musicAudioSource;
	public AudioSource fxAudioSource;
	
	private int volMax = 100;
	private int halfMax;
	
	private int musicTxtVal;
	private int fxTextVal;
	bool fxWasDraggingLastFrame;

	private float vlm;



	void OnEnable(){
		Init();
	}
	
	void Start ()
	{
		Init();
	}

	
	public void Init(){
		// With volMax at 100, halfMax is 50, so a dragged slider gives values from the midpoint
		// upward.
		halfMax = (int)((float)volMax * 0.5f);
		// When nothing is saved, the default of 1 gives full volume, and the handle goes to 0.5
		// from center.
		vlm = PreviewLabs.PlayerPrefs.GetFloat("MusicVolume", 1);
		musicAudioSource.volume = vlm;
		musicSlider.ForceHandlePos(vlm-0.5f, VerticalSlider.handleStartPositions.center);
		musicTxtVal = (int)(vlm*volMax);
		musicTxt.text = ""+musicTxtVal;
		
		vlm = PreviewLabs.PlayerPrefs.GetFloat("FXVolume", 1);
		fxAudioSource.volume = vlm;
		fxSlider.ForceHandlePos(vlm-0.5f, VerticalSlider.handleStartPositions.center);
		fxTextVal = (int)(vlm*volMax);
		fxTxt.text = ""+fxTextVal;
	}
	
	void Update ()
	{
		if(musicTxt != null && musicSlider.IsDragging()){
			
			// Example: val 0.4 gives 50 + 20 = 70, which is shown as 70 and stored as volume 0.7.
			musicTxtVal = halfMax + (int)(musicSlider.val*halfMax);
			musicTxt.text = ""+musicTxtVal;
			vlm = (float)musicTxtVal/(float)volMax;
			musicAudioSource.volume = vlm;
			PreviewLabs.PlayerPrefs.SetFloat("MusicVolume", vlm);
		}
		
		
		
		if(fxTxt != null && fxSlider.IsDragging()){
			fxTextVal = halfMax + (int)(fxSlider.val*halfMax);
			fxTxt.text = ""+fxTextVal;
			vlm = (float)fxTextVal/(float)volMax;
			fxAudioSource.volume = vlm;
			PreviewLabs.PlayerPrefs.SetFloat("FXVolume", vlm);
			fxWasDraggingLastFrame = true;
		}else if(!fxSlider.IsDragging() && fxWasDraggingLastFrame){
			fxAudioSource.Play();
			fxWasDraggingLastFrame = false;
		}   
	}
}
