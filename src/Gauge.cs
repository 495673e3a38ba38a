/*
 * Holds two NGUI sliders: the red one on this object shows health, and the white one on
 * SliderWhite shows the attack countdown. Start caches the sliders and sprites, and SetWidth
 * resizes the frame and the four bar sprites together.
 */
using UnityEngine;

public class Gauge : MonoBehaviour
{
	public GameObject SliderWhite;
	public GameObject GaugeWhite;
	public GameObject GaugeWhiteBack;
	public GameObject GaugeRed;
	public GameObject GaugeRedBack;
	
	UISprite GaugeSprite;
	UISprite GaugeWhiteSprite;
	UISprite GaugeWhiteBackSprite;
	UISprite GaugeRedSprite;
	UISprite GaugeRedBackSprite;
	
	UISlider SliderRedComponent;
	UISlider SliderWhiteComponent;
	
	void Start () 
	{
		SliderRedComponent = GetComponent<UISlider>();	
		SliderWhiteComponent = SliderWhite.GetComponent<UISlider>();	
		
		GaugeSprite = GetComponent<UISprite>();
		if( GaugeWhite != null )
			GaugeWhiteSprite = GaugeWhite.GetComponent<UISprite>();
		if( GaugeWhiteBack != null )
			GaugeWhiteBackSprite = GaugeWhiteBack.GetComponent<UISprite>();
		if( GaugeRed != null )
			GaugeRedSprite = GaugeRed.GetComponent<UISprite>();
		if( GaugeRedBack != null )
			GaugeRedBackSprite = GaugeRedBack.GetComponent<UISprite>();
	}
	
	/// <summary>
	/// Does nothing until Start has cached the slider. Values run from 0 for empty to 1 for full.
	/// </summary>
	public void SetRed( float Value )
	{
		if( SliderRedComponent != null )
			SliderRedComponent.value = Value;
	}
	
	public void SetWhite( float Value )
	{
		if( SliderWhiteComponent != null )
			SliderWhiteComponent.value = Value;
	}
	
	/// <summary>
	/// Bar width is 58 × NewScale, truncated, and the frame is 2 wider. A scale of 2.5 gives bars
	/// 145 wide and a frame 147 wide. Before Start has run, every sprite reference is null and
	/// nothing changes.
	/// </summary>
	public void SetWidth( float NewScale )
	{
        int	NewWidth = (int)( 58f * NewScale );
		if( GaugeSprite != null  )
			GaugeSprite.width = NewWidth + 2;
		if( GaugeWhiteBackSprite != null  )
			GaugeWhiteBackSprite.width = NewWidth;
		if( GaugeRedBackSprite != null  )
			GaugeRedBackSprite.width = NewWidth;
		if( GaugeWhiteSprite != null )
			GaugeWhiteSprite.width = NewWidth;
		if( GaugeRedSprite != null )
			GaugeRedSprite.width = NewWidth;
	}
}
