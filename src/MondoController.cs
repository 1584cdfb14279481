using UnityEngine;

/// <summary>
/// The world scene's director: knows the player's dinosaur (the target of the action buttons'
/// messages) and the camera mode. CamType SWIPE orbits the follow camera by swipes, GYRO hands it
/// to the gyroscope; GYRO is refused (the mode stays SWIPE) on a device without one. Each change
/// raises OnCamTypeChanged.
/// </summary>
public class MondoController : MonoBehaviour {

	public enum CAMTYPE
	{
		SWIPE,
		GYRO
	}

	public delegate void MondoEventHandler();

	public event MondoEventHandler OnCamTypeChanged;

	/// <summary>
	/// The player's dinosaur; left empty, the DinoAIBase dinosaur whose DinoInfo.dinoName is
	/// CurrentState.DinoName, else the first DinoAIBase found.
	/// </summary>
	public GameObject dino;

	private CAMTYPE camType = CAMTYPE.SWIPE;

	public CAMTYPE CamType {
		get { return camType; }
		set {
			CAMTYPE nuovo = value;
			if (nuovo == CAMTYPE.GYRO && !SystemInfo.supportsGyroscope) {
				nuovo = CAMTYPE.SWIPE;
			}
			if (nuovo == camType) {
				return;
			}
			camType = nuovo;
			ApplyCamType();
			if (OnCamTypeChanged != null) {
				OnCamTypeChanged();
			}
		}
	}

	void Start()
	{
		ApplyCamType();

		if (GetDino() != null) {
			DinoAIBase dinoAI = dino.GetComponent<DinoAIBase>();
			if (dinoAI != null) {
				dinoAI.StartInitialAnimation();
			}
		}
	}

	public GameObject GetDino()
	{
		if (dino == null) {
			Object[] dinos = FindObjectsOfType(typeof(DinoAIBase));
			foreach (Object o in dinos) {
				DinoInfo info = ((DinoAIBase)o).GetComponent<DinoInfo>();
				if (info != null && info.dinoName == CurrentState.DinoName) {
					dino = ((DinoAIBase)o).gameObject;
					break;
				}
			}
			if (dino == null && dinos.Length > 0) {
				dino = ((DinoAIBase)dinos[0]).gameObject;
			}
		}
		return dino;
	}

	/// <summary>
	/// Sets the mode on the follow camera of the scene (either kind), and gives it the dinosaur to
	/// follow if it has none.
	/// </summary>
	private void ApplyCamType()
	{
		FollowCamMoveWithSwipeAndGyro followCam = (FollowCamMoveWithSwipeAndGyro)FindObjectOfType(typeof(FollowCamMoveWithSwipeAndGyro));
		if (followCam != null) {
			followCam.swipeEnabled = camType == CAMTYPE.SWIPE;
			followCam.gyroEnabled = camType == CAMTYPE.GYRO;
			if (followCam.target == null) {
				followCam.target = GetDino();
			}
		}

		FollowCamMoveWithGyro followCamGyro = (FollowCamMoveWithGyro)FindObjectOfType(typeof(FollowCamMoveWithGyro));
		if (followCamGyro != null) {
			if (camType == CAMTYPE.GYRO) {
				followCamGyro.useGyro();
			} else {
				followCamGyro.useSwipe();
			}
			if (followCamGyro.target == null) {
				followCamGyro.target = GetDino();
			}
		}
	}
}
