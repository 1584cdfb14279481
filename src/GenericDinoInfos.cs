/*
 * Holds an inspector-set catalog of dinosaurs and answers lookups by name. A name is owned if it
 * is in defaultDinosPurchased or if PlayerPrefs holds a positive int under bundleIdentifier plus
 * productId. Dinosaurs that share a productId are grouped as one purchase.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GenericDinoInfo {
	public string nome;
	public string nomeCompleto;
	public string productId;
	public string mondoScene;
}

public class GenericDinoInfos : MonoBehaviour {
	public string bundleIdentifier;
	public GenericDinoInfo[] infos;
	public string[] defaultDinosPurchased; 
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	// cerca un info con il nome = name
	public GenericDinoInfo getInfoDinoNamed(string name) {
		foreach (GenericDinoInfo i in infos) {
			if (i.nome == name)
				return i;
		}
		Debug.LogError("Impossibile trovare il GenericDinoInfo per: " + name);
		return null;
	}
	
	public bool isPurchasedDinoNamed (string name) {
		
		if (isDefaultPurchasedDino(name))
			return true;
		
		GenericDinoInfo i = getInfoDinoNamed(name);
		
		// An unknown name counts as purchased, after getInfoDinoNamed has already logged an error.
		if (i == null) {
			return true;
		}
		
		// With bundleIdentifier "a.b" and productId "x", the key is "a.b.x"; a key that was never
		// set reads as 0, so the dinosaur is unpurchased.
		string key = bundleIdentifier + "." + i.productId;
		int value = PlayerPrefs.GetInt(key);
		
		if (value > 0)
			return true;
		
		return false;
	}
	
	//trovo n dinosauri che condividono il productid di quello con name
	public GenericDinoInfo[] getInfoDinoToPurchase (string name) {
		
		List<GenericDinoInfo> l = new List<GenericDinoInfo>();
		
		
		GenericDinoInfo temp = getInfoDinoNamed(name);
		
		foreach (GenericDinoInfo i in infos) {
			if (i.productId == temp.productId) {
				l.Add(i);
			}
		}
		
		return l.ToArray();
	}
	
	protected bool isDefaultPurchasedDino (string name) {	
		foreach (string n in defaultDinosPurchased) {
			if (n == name)
				return true;
		}
		
		return false;
	}
}
