using System;
using System.Globalization;
using UnityEngine;
using static Layout;

/// <summary>
/// The world scenes: Mondo1 for the walking dinosaurs, Mondo2 for the swimming plesiosauro, Mondo3 for the flying
/// pteranodonte. Each holds only the chosen dinosaur (CurrentState.DinoName; the scene's default when the name is not
/// of its kind, as MondoController picks the dino by that name) at the origin facing +z, the places its actions lead
/// to, the sleeping friend, the managers the scripts find (MondoController, "MondoSoundManager", HappyController,
/// HappyControllerInGame, RenderController, EasyTouch), the follow camera and the NGUI GUI (WorldGui.cs). The ground,
/// the sea floor, the places and the fences are in the layer that taps don't pick, so a swipe over them turns the camera.
/// Land (Mondo1, Mondo3), x/z on the ground at y 0, each zone (turns its button on) around its smaller trigger (where
/// the action happens): water ahead at z 15..25 (WaterTrigger at z 22, the lake "Acqua" with its splash beyond z 24), grass
/// at x -20, the sleeping place at x 20, the steak behind at z -20, the friend at (-20, -20), fences ("Recinti") at 60,
/// 200 high so that they hold a flyer too.
/// Sea (Mondo2), surface at y 0, floor at y -8: the dino at y -3 (its mouth a trigger with its own kinematic rigidbody,
/// so that only the mouth hears what the mouth touches), weed at x -20, the sleeping place at x 20 near the
/// floor, the fish zone ahead (sphere at z 20, fish from FishGenerator, shadows from FishesController), the friend at
/// (-15, 20) on the floor.
/// </summary>
public static class WorldScenes {
	
	public static readonly string[] Walkers = { "allosauro", "apatosauro", "pachiocefalo", "triceratopo", "tyrannosauro" };
	static readonly string[] Carnivori = { "allosauro", "tyrannosauro", "pteranodonte", "plesiosauro" };
	static readonly string[] Aggressivi = { "allosauro", "pachiocefalo", "tyrannosauro", "plesiosauro" };
	
	// Clip "name seconds [loop]"
	static readonly string[] WalkClips = { "locomotion 1 loop", "locomotion_triste 1 loop", "locomotion_felice 1 loop",
		"roar 1.5", "drink 2", "corica 1.5", "eat 2", "rifiuto 1.5", "sleep 1", "angry 1.5" };
	static readonly string[] FlyClips = { "takeoff 1", "fly 1 loop", "land 1" };
	static readonly string[] SwimClips = { "nuota 1 loop", "corri 1 loop", "roar 1.5", "eat 1", "rifiuto 1.5", "corica 1.5", "sleep 1" };
	
	/// <summary>The worlds load nothing by name: their prefabs (fish, blood, shadows) are Inspector references.</summary>
	public static void RegisterResources () {
	}
	
	public static void Mondo1 () {
		string nome = Array.IndexOf(Walkers, CurrentState.DinoName) >= 0 ? CurrentState.DinoName : "allosauro";
		GameObject dino = Walker(nome, 0, 0, WalkClips);
		Info(dino, nome);
		dino.AddComponent<NormalCharacterMotor>().canJump = true;
		dino.AddComponent<DinoCharacterController>();
		dino.AddComponent<DinoAISimple>();
		Cube(Obj("boccone", dino, 0, 1.5f, 1f));
		Land();
		WorldGui.Build(dino, false, false);
	}
	
	public static void Mondo3 () {
		GameObject dino = Walker("pteranodonte", 0, 0, WalkClips, FlyClips);
		Info(dino, "pteranodonte");
		dino.AddComponent<FlyCharacterMotor>();
		dino.AddComponent<DinoCharacterController>();
		dino.AddComponent<DinoAIPteranodonte>();
		dino.AddComponent<DinoAIPteranodonteAddon>();
		Cube(Obj("Boccone_ptero", dino, 0, 1.5f, 1f));
		Land();
		WorldGui.Build(dino, true, true);
	}
	
	public static void Mondo2 () {
		GameObject dino = Swimmer("plesiosauro", 0, -3f, 0);
		Info(dino, "plesiosauro");
		dino.AddComponent<DinoAISwimming>();
		GameObject bocca = Obj("bocca", dino, 0, 0, 2.2f);
		SphereCollider mouth = bocca.AddComponent<SphereCollider>();
		mouth.isTrigger = true;
		mouth.radius = 1f;
		bocca.AddComponent<Rigidbody>().isKinematic = true;
		bocca.AddComponent<SwimBocca>();
		Obj("stomaco", dino, 0, 0, 0);
		
		BoxCollider fondale = Obj("Fondale", null, 0, -9f, 0).AddComponent<BoxCollider>();
		fondale.size = new Vector3(200f, 2f, 200f);
		fondale.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		Place("ErbaZone", -20f, -5f, 0, 12f);
		Place("ErbaTrigger", -20f, -5f, 0, 4f);
		Place("DormiZone", 20f, -5f, 0, 12f);
		Place("DormiTrigger", 20f, -6f, 0, 4f);
		Place("AmicoZone", -15f, -5f, 20f, 14f);
		Swimmer("Amico", -15f, -6f, 20f).AddComponent<DinoAISwimmingAmico>();
		
		// The fish zone (up to the surface); the fish wander within 2 units of its centre, between the floor and the surface
		SphereCollider zone = Obj("BisteccaZone", null, 0, -6f, 20f).AddComponent<SphereCollider>();
		zone.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		zone.isTrigger = true;
		zone.radius = 9f;
		GameObject blood = Host.CreatePrefab("Sangue", g => g.AddComponent<ParticleSystem>());
		GameObject fishPrefab = Host.CreatePrefab("Pesce", g => {
			Cube(g).transform.localScale = new Vector3(0.3f, 0.3f, 0.8f);
			g.AddComponent<BoxCollider>().isTrigger = true;
			Clips(g, "nuota 1 loop");
			FishController fish = g.AddComponent<FishController>();
			fish.radius = 2f;
			fish.speedMin = 1f;
			fish.speedMax = 2f;
			fish.particle = blood.GetComponent<ParticleSystem>();
		});
		FishGenerator generator = Obj("FishGenerator", null, 0, -6f, 17f).AddComponent<FishGenerator>();
		generator.fishPrefab = fishPrefab;
		generator.radius = 5f;
		generator.initialCount = 4;
		generator.maxCount = 6;
		
		// Shadows of shoals passing far off
		Obj("Fishes", null, 0, 0, 0);
		FishesController shadows = Obj("FishesController", null, 0, 0, 0).AddComponent<FishesController>();
		shadows.mPrefabs = new GameObject[] { Host.CreatePrefab("Ombra", g => g.AddComponent<ParticleEmitter>()) };
		shadows.mLocations = new GameObject[] { Obj("Banco1", null, 40f, -1f, 40f), Obj("Banco2", null, -40f, -1f, 40f) };
		shadows.minTime = 3f;
		shadows.maxTime = 6f;
		
		WorldGui.Build(dino, true, false);
	}
	
	/// <summary>Ground, water, grass, sleeping place, steak, friend and fences of Mondo1 and Mondo3.</summary>
	static void Land () {
		BoxCollider terreno = Obj("Terreno", null, 0, -0.5f, 0).AddComponent<BoxCollider>();
		terreno.size = new Vector3(200f, 1f, 200f);
		terreno.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		Place("WaterZone", 0, 1f, 20f, 10f);
		Place("WaterTrigger", 0, 1f, 22f, 2f);
		GameObject acqua = Place("Acqua", 0, 1f, 32f, 16f);
		SoundWaterManager splash = acqua.AddComponent<SoundWaterManager>();
		splash.splashSound = Obj("Splash", acqua, 0, 0, 0);
		Audio(splash.splashSound, "splash", 1f);
		Place("ErbaZone", -20f, 1f, 0, 10f);
		Place("ErbaTrigger", -20f, 1f, 0, 3f);
		Place("DormiZone", 20f, 1f, 0, 10f);
		Place("DormiTrigger", 20f, 1f, 0, 3f);
		Place("BisteccaZone", 0, 1f, -20f, 12f);
		Bistecca bistecca = Cube(Obj("Bistecca", null, 0, 0.25f, -20f)).AddComponent<Bistecca>();
		bistecca.transform.localScale = new Vector3(1f, 0.5f, 1f);
		bistecca.minScale = new Vector3(0.3f, 0.15f, 0.3f);
		Place("AmicoZone", -20f, 1f, -20f, 16f);
		GameObject amico = Walker("Amico", -20f, -20f, WalkClips);
		amico.AddComponent<NormalCharacterMotor>();
		amico.AddComponent<DinoCharacterController>();
		amico.AddComponent<DinoAIAmico>();
		GameObject recinti = Obj("Recinti", null, 0, 0, 0);
		recinti.layer = LayerMask.NameToLayer("Ignore Raycast");
		foreach (float x in new float[] { -60f, 60f }) {
			Obj("Recinto", recinti, x, 99f, 0).AddComponent<BoxCollider>().size = new Vector3(1f, 200f, 121f);
			Obj("Recinto", recinti, 0, 99f, x).AddComponent<BoxCollider>().size = new Vector3(121f, 200f, 1f);
		}
	}
	
	static void Info (GameObject dino, string nome) {
		DinoInfo info = dino.AddComponent<DinoInfo>();
		info.dinoName = nome;
		info.nutrizione = Array.IndexOf(Carnivori, nome) >= 0 ? DinoInfo.TipoNutrizione.CARNIVORO : DinoInfo.TipoNutrizione.ERBIVORO;
		info.socialita = Array.IndexOf(Aggressivi, nome) >= 0 ? DinoInfo.TipoSocialita.AGGRESSIVO : DinoInfo.TipoSocialita.SOCIEVOLE;
	}
	
	/// <summary>A body standing on the ground at (x, 0, z): controller capsule 2 high, a cube, clips and voice.</summary>
	static GameObject Walker (string name, float x, float z, params string[][] clips) {
		GameObject g = Obj(name, null, x, 0, z);
		CharacterController cc = g.AddComponent<CharacterController>();
		cc.center = new Vector3(0, 1f, 0);
		cc.radius = 0.6f;
		Cube(Obj("Corpo", g, 0, 1f, 0)).transform.localScale = new Vector3(1.2f, 2f, 2f);
		Body(g, clips);
		return g;
	}
	
	/// <summary>A floating body along z with a swim motor and controller; sinks only when pushed.</summary>
	static GameObject Swimmer (string name, float x, float y, float z) {
		GameObject g = Obj(name, null, x, y, z);
		Rigidbody rb = g.AddComponent<Rigidbody>();
		rb.useGravity = false;
		rb.drag = 1f;
		rb.angularDrag = 3f;
		rb.maxAngularVelocity = 2f;
		rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
		CapsuleCollider body = g.AddComponent<CapsuleCollider>();
		body.direction = 2;
		body.radius = 0.75f;
		body.height = 4f;
		Cube(Obj("Corpo", g, 0, 0, 0)).transform.localScale = new Vector3(1.5f, 1.5f, 4f);
		g.AddComponent<SwimCharacterMotor>().waterPositionY = 0;
		g.AddComponent<SwimDinoCharacterController>();
		Body(g, SwimClips);
		return g;
	}
	
	static void Body (GameObject g, params string[][] clips) {
		Clips(g, string.Join(",", Array.ConvertAll(clips, c => string.Join(",", c))).Split(','));
		DinoSounds s = g.AddComponent<DinoSounds>();
		s.bevi = Clip("bevi", 2f);
		s.mangia = Clip("mangia", 2f);
		s.rifiuto = Clip("rifiuto", 1.5f);
		s.corica = Clip("corica", 1.5f);
		s.sleep = Clip("sleep", 1f);
		s.roar = Clip("roar", 1.5f);
		s.aggressivo = Clip("aggressivo", 1.5f);
	}
	
	static void Clips (GameObject g, params string[] clips) {
		Animation a = g.AddComponent<Animation>();
		a.animations = Array.ConvertAll(clips, c => {
			string[] p = c.Split(' ');
			AnimationClip clip = new AnimationClip(p[0], float.Parse(p[1], CultureInfo.InvariantCulture));
			clip.wrapMode = p.Length > 2 ? WrapMode.Loop : WrapMode.Default;
			return clip;
		});
	}
	
	/// <summary>A trigger box of side size (4 high on land) at a place, in the layer that taps don't pick.</summary>
	static GameObject Place (string name, float x, float y, float z, float size) {
		GameObject g = Obj(name, null, x, y, z);
		g.layer = LayerMask.NameToLayer("Ignore Raycast");
		BoxCollider b = g.AddComponent<BoxCollider>();
		b.isTrigger = true;
		b.size = new Vector3(size, y > 0 ? 4f : size, size);
		return g;
	}
	
	internal static AudioClip Clip (string name, float length) {
		return AudioClip.CreateSilent(name, length);
	}
	
}
