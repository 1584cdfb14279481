/*
 * Shows a purchase panel for two dinosaurs: their names, their texture sheets and a buy label with
 * a price read from PlayerPrefs. It fades all child widgets in and out with TweenAlpha. Close and
 * buy button clicks are forwarded to the receiver object via SendMessage.
 */
using UnityEngine;
using System.Collections.Generic;

public class AcquistoPanel : MonoBehaviour
{
	public GameObject receiver;
	public UILabel dinosauriLabel;
	public UITexture dino1;
	public UITexture dino2;
	public UILabel acquistaLabel;
	
	private Dictionary<UIWidget, float> widgetToOriginalAlphaMap;
	private HomeController homeController;

	
	
	// Use this for initialization
	void Awake ()
	{
		homeController = (HomeController) FindObjectOfType(typeof(HomeController));
	}
	
	public void InitWithDinos(GenericDinoInfo genInfo1, GenericDinoInfo genInfo2)
	{
		string nome1 = genInfo1 != null ? genInfo1.nomeCompleto : string.Empty;
		string nome2 = genInfo2 != null ? genInfo2.nomeCompleto: string.Empty;
		// Loads the texture named after the dino and uses an instantiated copy, or no texture when
		// the info is null.
		Texture te1 = genInfo1 != null ? Instantiate(Resources.Load("scheda_"+genInfo1.nome)) as Texture : null;
		Texture te2 = genInfo2 != null ? Instantiate(Resources.Load("scheda_"+genInfo2.nome)) as Texture : null;
		// The price lookup uses only the first dino's product id, under the key "price_" plus that
		// id.
		string productId = genInfo1 != null ? genInfo1.productId : string.Empty;
		Debug.Log("acquista: "+productId+" PlayerPrefs: "+PlayerPrefs.GetString("price_"+productId));
		dinosauriLabel.text = nome1 + " " + Localization.instance.Get("e") + " "+nome2;
		acquistaLabel.text = Localization.instance.Get("acquista")+"\n"+PlayerPrefs.GetString("price_"+productId);
		// Destroying the textures currently shown before assigning the new ones keeps copies from
		// earlier calls from piling up.
		Destroy(dino1.mainTexture);
		Destroy(dino2.mainTexture);
		dino1.mainTexture = te1;
		dino2.mainTexture = te2;
	}
	
	public void Show(float duration)
	{
		UIWidget[] allWidgets = GetComponentsInChildren<UIWidget>();
		UITexture[] allTextures = GetComponentsInChildren<UITexture>();
		
		
		// se non ho trovato la mappa la creo
		if (widgetToOriginalAlphaMap == null)
		{
			// Built only on the first Show, so it records the alphas from before any fade; later
			// Shows tween back to these values.
			widgetToOriginalAlphaMap = new Dictionary<UIWidget, float>();
			foreach (UIWidget widget in allWidgets)
			{
				widgetToOriginalAlphaMap.Add(widget, widget.alpha);
			}
		}
		
		
		foreach (UIWidget widget in allWidgets) {
			float originalAlpha;
			// Widgets added after the map was built fade in to full opacity.
			if (!widgetToOriginalAlphaMap.TryGetValue(widget, out originalAlpha))
				originalAlpha = 1f;
			
			widget.alpha = 0;
			TweenAlpha.Begin(widget.gameObject, duration, originalAlpha);
			
		}
		
		
		foreach (UITexture texture in allTextures) {
			texture.alpha = 0;
			// Textures always fade to 1, not to a stored alpha.
			TweenAlpha.Begin(texture.gameObject, duration, 1);
			
		}
		
	}
	
	/// <summary>
	/// Leaves the alpha map untouched, so the next Show restores the original alphas.
	/// </summary>
	public void Hide(float duration)
	{
		UIWidget[] allWidgets = GetComponentsInChildren<UIWidget>();
		UITexture[] allTextures = GetComponentsInChildren<UITexture>();
		foreach (UIWidget widget in allWidgets) 
			TweenAlpha.Begin(widget.gameObject, duration, 0.0f);
		foreach (UITexture texture in allTextures) 
			TweenAlpha.Begin(texture.gameObject, duration, 0.0f);
	}
	
	private void OnButtonChiudi()
	{
		// With DontRequireReceiver, a receiver that has no matching handler raises no error.
		if(receiver!=null)
			receiver.SendMessage("OnAcquistaChiudi", SendMessageOptions.DontRequireReceiver);
	}
	
	private void OnButtonAcquista()
	{
		if(receiver!=null)
			receiver.SendMessage("OnAcquistaRequested", SendMessageOptions.DontRequireReceiver);
	}
}
