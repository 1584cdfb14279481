/*
 * Swims a fish along random iTween paths inside a named zone and speeds its clip with its measured
 * speed. It also offers the effects the eating dino calls: NuotaVeloce, Bleed, Shake and
 * Disappear. Awake finds the zone, takes its sphere radius when radius is 0, and starts the first
 * path. OnDestroy tells the Generator, if set, that the fish is gone.
 */
using System;
using System.Collections;
using UnityEngine;

public class FishController : MonoBehaviour
{
	public Vector3 capturedShake = new Vector3(4f, 4f, 4f);
	public float radius = 0; //se 0 vuol dire che lavora in relazione alla zona
	public string zoneName = "BisteccaZone";
	
	public float speedMin = 3f;
	public float speedMax = 6f;
	public string easetype = "linear";
	public float delayMin = 0;
	public float delayMax = 3f;
	public string animName = "nuota";
	public float animSpeedMax = 10f;
	
	public ParticleSystem particle;
	
	/// <summary>
	/// DinoAISwimming sets this on capture. It ends the random paths and the speed-driven clip
	/// speed, and SwimBocca then ignores the fish.
	/// </summary>
	public bool IsMangiato
	{
		get;
		set;
	}
	
	public FishGenerator Generator
	{
		get;
		set;
	}
	
	protected GameObject zone;
	
	//calcolo direzione pesce
	protected Vector3 lastPosition;
	protected Vector3 vel;
	
	
	/*
	 * Methods
	 */
	
	void Awake()
	{
		zone = GameObject.Find( zoneName );
		
		if( zone == null )
		{
			Debug.LogWarning( "Impossibile trovare l'oggetto " + zoneName + "!!!" );
			// Without the zone, the clip and the first path are never started.
			return;
		}
		
		if( radius == 0)
		{
			SphereCollider sphereCollider = zone.GetComponent<SphereCollider>();
			
			if( sphereCollider != null )
			{
				radius = sphereCollider.radius;
			}
		}
		
		animation[ animName ].wrapMode = WrapMode.Loop;
		animation.Play( animName );
		
		MoveRandomly();
	}
	
	public void Update()
	{
		CalcVelocity();
		
		if( !IsMangiato ) //accelera l'animazione solo se il pesce non è mangiato
		{
			// A still fish plays at speed 1; at speedMax (default 6) or more it plays at
			// animSpeedMax.
			animation[ animName ].speed = Mathf.Lerp(1f, animSpeedMax, Mathf.InverseLerp(0f, speedMax, vel.magnitude) );
		}
	}
	
	public void Shake( float time )
	{
		iTween.ShakeRotation( gameObject, capturedShake, time);
	}
	
	/// <summary>
	/// Reparents to target and eases to its local origin. With no scale given it takes target's
	/// localScale; otherwise it uses a uniform scale, such as 0.5.
	/// </summary>
	public void Disappear( GameObject target, float time, float? scale = null)
	{
		transform.parent = target.transform;
		
		Hashtable hMove = new Hashtable();
		hMove[ "position" ] = new Vector3( 0, 0 ,0);
		hMove[ "orienttopath" ] = false;
		hMove[ "time" ] = time;
		hMove[ "islocal" ] = true;
		hMove[ "easetype" ] = "easeInQuad";

		iTween.MoveTo( gameObject, hMove );
		
		if( scale == null )
		{
			iTween.ScaleTo( gameObject, target.transform.localScale, time );
		}
		else
		{
			iTween.ScaleTo( gameObject, new Vector3( (float) scale, (float) scale, (float) scale ), time );
		}
	}
	
	public void Bleed()
	{
		if( particle != null )
		{
			GameObject particleGameObject = (GameObject) Instantiate( particle.gameObject );
			particleGameObject.transform.parent = transform;
			particleGameObject.transform.localPosition = Vector3.zero;
		}
	}
	
	public void NuotaVeloce()
	{
		// Twice animSpeedMax; Update leaves this alone once IsMangiato is true.
		animation[ animName ].speed = animSpeedMax * 2;
	}
	
	public void OnDestroy()
	{
		if( Generator != null )
		{
			Generator.OnFishDestroyed( gameObject );
		}
	}
	
	
	/*
	 *	Protected
	 */
	
	protected virtual void MoveRandomly()
	{
		if( IsMangiato) //non continuare a muoverti random se sei stato mangiato
		{
			return;
		}
		float speed = UnityEngine.Random.Range (speedMin, speedMax);
		
		Vector3[] path = new Vector3 [5];
		
		//creazione path casuale
		for ( int i = 0; i < path.Length; i ++ )
		{
			// The offsets are -radius..radius on each axis, around the zone centre.
			path[i] = zone.transform.position + new Vector3(
				UnityEngine.Random.Range(-radius, radius),
				UnityEngine.Random.Range(-radius, radius),
				UnityEngine.Random.Range(-radius, radius));
		}
		
		Hashtable h = new Hashtable();
		h["path"] = path;
		h["orienttopath"] = true;
		// oncomplete calls this method again by name when a path ends, so the fish keeps swimming
		// until it is eaten.
		h["oncomplete"] = "MoveRandomly";
		h["speed"] = speed;
		h["easetype"] = easetype;
		h["delay"] = UnityEngine.Random.Range( delayMin, delayMax );

		iTween.MoveTo(gameObject, h);
	}

	protected void CalcVelocity()
	{
		// Measured from the movement between frames, so it covers iTween moves that bypass
		// physics. The first Update measures from the zero vector.
		vel = (transform.position - lastPosition) / Time.deltaTime;
		lastPosition = transform.position;
	}
}
