using UnityEngine;

public class HappyController : MonoBehaviour {
	// Permette di selezionare la felicità iniziale del dinosauro: da 0 a 100
	public int initialHappyness = 60;
	// Tempo in secondi che deve passare affinchè la felicità scenda da 100 a 0
	// Un giorno = 86400 secondi
	// Una settimana = 604800 secondi
	public float secondsToZero = 604800; 

	void Start() {

	}
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown("5")) {
			this.getHappyness("dinoTemp");
		}
		if (Input.GetKeyDown("6")) {
			this.setHappyness("dinoTemp", 50);
		}
	}

	//restituisce i secondi che sono le passati da 1970-01-01 08:00:00
	private int secondiAttuali() {
		System.DateTime originalDateTime = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
		return (int)(System.DateTime.Now - originalDateTime).TotalSeconds;
	}

	//Calcola la diminuzione della felicità in base al tempo trascorso
	//secondsToZero è un parametro pubblico tramite il quale posso indicare il tempo necessario (in secondi)
	//affinchè la felicità scenda da 100 a 0
	private int reduceHappyness(int seconds) {
		// Float division, then truncated: 259200 seconds (three days) over 604800 gives 42.86,
		// applied as 42.
		return (int)((seconds / secondsToZero) * 100);
	}

	// Restituisce il valore attuale di felicità del dinosauro che viene passato come parametro
	public int getHappyness(string dino) {
		int happyness = 0;
		//vedo se ho dati memorizzati in passato
		if(PlayerPrefs.HasKey(dino + "LastUpdate") && PlayerPrefs.HasKey(dino + "Happyness")) {
			//vedo quanto tempo è passato dall'ultimo aggiornamento
			//e decremento la felicità
			int lastUpdate = PlayerPrefs.GetInt(dino + "LastUpdate");
			int now = this.secondiAttuali();
			int reduction = reduceHappyness((now - lastUpdate));

			//recupero l'ultimo valore memorizzato di felicità
			happyness = PlayerPrefs.GetInt(dino + "Happyness");
			happyness -= reduction;

			//vedo se la loro felicità è scesa sotto il minimo
			if(happyness < 0) {
				happyness = 0;
			}

			// Store the decayed value and move LastUpdate on by the time the whole points taken
			// stand for, so the remainder still counts at the next read.
			PlayerPrefs.SetInt(dino + "Happyness", happyness);
			PlayerPrefs.SetInt(dino + "LastUpdate", lastUpdate + (int)(reduction * secondsToZero / 100));
		}
		//Altrimenti restituisco la felicità contenuta nel parametro che ha settato l'utente all'avvio
		//e imposto questo nuovo valore
		else {
			// The first read for this name seeds both keys, so decay counts from this moment.
			happyness = this.initialHappyness;
			PlayerPrefs.SetInt(dino + "Happyness", happyness);
			PlayerPrefs.SetInt(dino + "LastUpdate", this.secondiAttuali());
		}

		Debug.Log("get: " + happyness);

		return happyness;	
	}

	//Imposta totalmente il valore di felicità
	public bool setHappyness(string dino, int happyness) {
		Debug.Log("set");
		// Stored as given, with no 0–100 clamp; LastUpdate restarts so decay counts from now.
		PlayerPrefs.SetInt(dino + "Happyness", happyness);
		PlayerPrefs.SetInt(dino + "LastUpdate", this.secondiAttuali());
		return true;
	}

	//Aumenta la felicità e restituisce true
	//il risultato viene limitato fra 0 e 100
	//per diminuire la felicità chiamare la funzione con un valore negativo
	public bool increaseHappyness(string dino, int moreHappyness) {
		// A name never stored reads as 0 here, not initialHappyness.
		int happyness = PlayerPrefs.GetInt(dino + "Happyness");

		happyness += moreHappyness;

		if(happyness > 100) {
			happyness = 100;
		} else if(happyness < 0) {
			happyness = 0;
		}

		PlayerPrefs.SetInt(dino + "Happyness", happyness);
		PlayerPrefs.SetInt(dino + "LastUpdate", this.secondiAttuali());
		return true;
	}

	//Salva i dati
	public void save() {
		// Without this, PlayerPrefs are written to disk only when the application quits.
		PlayerPrefs.Save();
	}
}
