/*
 * Runs one gesture-driven Unity scene as a state machine keyed by `sequence`. The phases go from
 * an intro animation through hose unwinding, vineyard watering, hose rewinding and grape picking,
 * and end by saving the score and loading the next scene. Each frame, Update polls the shared
 * Escena2GestureListener, calls at most one gesture handler, then runs the branch for the current
 * `sequence`. Most handlers act only in certain phases: they raise `score` and set `superado`, and
 * the phase branches then grow the masuno text and hide it. Each phase change clears the listener
 * and adds the gesture the next phase expects, and timed phases count `UITime` up against a
 * per-difficulty limit in `tiempos`.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Escena2Presentation : MonoBehaviour {

	/// <summary>
	/// Taken from animatorController in Start. Phases 1, 3, 5 and 7 wait for its current layer-0
	/// state to finish, and it is disabled while the script moves that object directly.
	/// </summary>
	private Animator animator;

	/// <summary>
	/// Seconds added from Time.deltaTime in the timed phases 2, 4, 6, 8 and 9. It is zero when each
	/// of them starts, and remaining time is the phase limit minus this value.
	/// </summary>
	private float UITime = 0.0f;
	public GameObject posicionCamara1V;
	public GameObject posicionCamara2V;
	public GameObject posicionCamara3V;
	public GameObject posicionCamara4V;
	public GameObject posicionCamara5V;
	public GameObject posicionCamara6V;
	public GameObject posicionCamara1H;
	public GameObject posicionCamara2H;
	public GameObject posicionCamara3H;
	public GameObject posicionCamara4H;
	public GameObject posicionCamara5H;
	public GameObject posicionCamara6H;
	/// <summary>
	/// Units per second that the camera object moves toward the next watering waypoint through
	/// Vector3.MoveTowards. At 1, a 3-unit leg takes 3 s.
	/// </summary>
	public float velocidadCamaraRegar = 1f;
    public GameObject posicionCamara5;
    public GameObject posicionCamara6;
	public GameObject posicionCamara7;
	public GameObject hose;
	public GameObject vines;
	/// <summary>
	/// Singleton listener polled every frame; its gesture set is swapped with ClearGestures and
	/// addGesture at each phase change.
	/// </summary>
	private Escena2GestureListener gestureListener;
	private Quaternion initialRotation;

	private int stepsToGo;
	private Vector3 rotationStep;

    public GameObject tiempoRegarPanel;

	public GameObject ScorePane;
	public UnityEngine.UI.Text puntuacion;
	public UnityEngine.UI.Text tiempoRegar;
	/// <summary>
	/// Popup text whose font size is animated from 1 up to 200 after each score, then hidden.
	/// </summary>
	public UnityEngine.UI.Text masuno;
	private int score = 0;
	private bool activatedSwipe = false;
	private float actualTime;
	/// <summary>
	/// One-shot flags: once an index is cleared its branch never runs again, so each mid-phase
	/// switch of background, arrows or gesture happens a single time. Indexes 0 to 3 mark the
	/// quarters of watering, 4 the jump to the horizontal path, and 5 and 6 the halfway points of
	/// unwinding and rewinding.
	/// </summary>
	private bool[] primera = {true,true,true,true,true,true,true,true};
	public GameObject fondoDerecha;
	public GameObject flechasDerechaAB;
	public GameObject fondoIzquierda;
	public GameObject flechasIzquierdaAB;
	public GameObject flechasLados;

	private bool moviendoIzquierda = false;

	public AudioSource audioManos;

	public GameObject chorrillo;

	public GameObject mangueraAtrezzo;

	public GameObject instructions;

	public UnityEngine.UI.Text InstructionsText;

	/// <summary>
	/// Chooses the vertical or the horizontal camera loop during watering. It is set false at the
	/// halfway mark of phase 4 and only set true again by Start.
	/// </summary>
	private bool vertical = true;
	private int pasosRegar = 0;

    /// <summary>
    /// Current phase, 1 to 11. Update runs only the branch for this value and the handlers check
    /// it, so it is the state the whole script turns on. Phase 11 has no branch, so after the scene
    /// load Update only polls gestures.
    /// </summary>
    private int sequence = 1;

    private float waitTime = 2.0f;
    /// <summary>
    /// Set by a scored gesture. While it is true, the current phase branch grows masuno each frame
    /// and clears the flag once the font reaches 200; in phase 9 it also drives the bunch-to-bucket
    /// motion.
    /// </summary>
    private bool superado = false;

	/// <summary>
	/// Count of scored watering gestures; Colorvines advances the tint only when this is a multiple
	/// of 4.
	/// </summary>
	private int colorCounter = 0;

	/// <summary>
	/// Next tint step, 1 to 9. After the last step it becomes 10, where Colorvines matches no
	/// branch and the tint stays.
	/// </summary>
	private int sec = 1;

	/// <summary>
	/// Phase limits in seconds: [0] unwinding, [1] watering, [2] rewinding, [3] picking. Start
	/// fills them from the difficulty.
	/// </summary>
	private float[] tiempos = new float[4];

	public Transform cuboUvas;
	public Transform racimoUvas;

	private float GrapePositionZ;

	/// <summary>
	/// False while picking with PickLeft and true after the switch to PickRight in the second half
	/// of phase 9. It flips the direction in which the camera and bucket slide and where the next
	/// bunch spawns.
	/// </summary>
	private bool ChangeHand = false;

	/// <summary>
	/// Leg of the watering camera loop: 1, 2 or 3. Each leg moves toward one waypoint and then
	/// snaps to the start of the next leg.
	/// </summary>
	private int sequenceRegar = 1;

	/// <summary>
	/// Current grape bunch instance; after every completed pick the old one is destroyed and a new
	/// one is spawned.
	/// </summary>
	public Transform racimoUvasObjecto;
	public Transform cuboUvasObjecto;

	public GameObject animatorController;

	/// <summary>
	/// Remaining seconds in phases 2 and 6; phases 4 and 9 use a local variable instead.
	/// </summary>
	private float tiempoQueQueda;

	private float tiempoPickLeft;
	private float tiempoPickRight;

	/// <summary>
	/// Renderers under vines, re-read on every scored watering gesture before tinting.
	/// </summary>
	private Renderer[] childrenVines;

	/// <summary>
	/// Divisor for the hose sprite's per-gesture scale change: 2 on Facil and 4 on Medio, giving
	/// 0.015/2 = 0.0075 or 0.015/4 = 0.00375 per axis for each rotation.
	/// </summary>
	private int escalaManguera;

	void Start()
	{
		// chorrillo stays off until phase 4 begins and is turned off again when watering ends.
		chorrillo.SetActive (false);
		sec = 1;
		vertical = true;
		ChangeHand = false;
		this.initialRotation = this.transform.rotation;
		// The score continues from the value stored under PlayerScoreLevel1; GetInt returns 0 when
		// that key is absent.
		score = PlayerPrefs.GetInt ("PlayerScoreLevel1");
		// A Level string other than these two leaves every entry of tiempos at 0, so each timed
		// phase ends on its first frame.
		if (PlayerPrefs.GetString ("Level") == "Facil") {
			tiempos [0] = 45;
			tiempos [1] = 45;
			tiempos [2] = 45;
			tiempos [3] = 45;
			escalaManguera = 2;
		} else if (PlayerPrefs.GetString ("Level") == "Medio") {
			print ("Nivel Medio");
			tiempos [0] = 90;
			tiempos [1] = 90;
			tiempos [2] = 90;
			tiempos [3] = 90;
			escalaManguera = 4;
		}
		this.gestureListener = Escena2GestureListener.Instance;
		// Gestures are cleared here and then added one phase at a time in the branches below.
		this.gestureListener.ClearGestures ();
		animator = animatorController.GetComponent<Animator> ();
		// Phase 1 waits for the state this trigger starts to finish.
		animator.SetTrigger ("intro");
	}

	void Update () 
	{
		// Escape quits the built application; in the editor Application.Quit has no effect.
		if (Input.GetKeyDown(KeyCode.Escape))
			Application.Quit();
		
		// Unity's bool conversion treats a missing or destroyed listener as false, so nothing
		// below runs without it.
		if (!this.gestureListener)
		{
			return;
		}

		if (this.gestureListener) 
		{
			// The else-if chain handles at most one gesture per frame, in this priority order:
			// left and right swipes, left and right picks, swipe up, then the four rotations.
			if (this.gestureListener.IsSwipeLeft ()) 
			{
				RotateLeft ();
			} 
			else if (this.gestureListener.IsSwipeRight ()) 
			{
				RotateRight ();
			} 
			else if (this.gestureListener.IsPickLeft ())
			{
				PickLeft ();
			} 
			else if (this.gestureListener.IsPickRight ()) 
			{
				PickRight ();
			} 
			else if (this.gestureListener.IsSwipeUp ()) 
			{
				RotateUp ();
			} 
			else if (this.gestureListener.IsRotationRightClock ()) 
			{
				RotationRightClock ();
			}
			else if (this.gestureListener.IsRotationLeftClock ()) 
			{
				RotationLeftClock ();
			} 
			else if (this.gestureListener.IsRotationRightAntiClock ()) 
			{
				RotationRightAntiClock ();
			} 
			else if (this.gestureListener.IsRotationLeftAntiClock ()) 
			{
				RotationLeftAntiClock ();
			}
		}
		
		if (sequence == 1) {
			// A normalizedTime above 1 means the current layer-0 state has played through once,
			// and the transition check avoids acting mid-blend. This branch does not check the
			// state name, so any finished state ends the intro.
			if (animator.GetCurrentAnimatorStateInfo (0).normalizedTime > 1.0f && !animator.IsInTransition (0)) 
			{
				sequence = 2;
				fondoDerecha.SetActive (true);
				tiempoRegarPanel.SetActive (true);
				instructions.SetActive (false);
				ScorePane.SetActive (true);
				// Phase 2 begins: background, timer, score and 2D hose images are shown, and the
				// listener gets RotationRightAntiClock.
				puntuacion.GetComponent<UnityEngine.UI.Text> ().text = score + " Puntos";
				GameObject.Find ("Manguera2D").GetComponent<Image> ().enabled = true;
				GameObject.Find ("SoporteManguera2D").GetComponent<Image> ().enabled = true;
				GameObject.Find ("Tuerca2D").GetComponent<Image> ().enabled = true;
				GameObject.Find ("Flechas_Izquierda").GetComponent<Image> ().enabled = true;
				GameObject.Find ("Flechas_Derecha").GetComponent<Image> ().enabled = false;
				this.gestureListener.ClearGestures ();
				this.gestureListener.addGesture (KinectGestures.Gestures.RotationRightAntiClock);
			}
		}

		else if (sequence == 2) {

			// Unwinding and rewinding show masuno offset to the side; picking moves it back to the
			// centre.
			masuno.GetComponent<RectTransform>().anchoredPosition = new Vector2 (270, 0);

            UITime = UITime + Time.deltaTime;
            tiempoQueQueda = tiempos[0] - UITime;
			// The time is shown as mm:ss. With 75.4 s left, Floor(75.4/60) = 1 gives "01", and
			// 75.4 % 60 = 15.4 formats as "15".
			string minutes = Mathf.Floor(tiempoQueQueda / 60).ToString("00");
			string seconds = (tiempoQueQueda % 60).ToString("00");
			tiempoRegar.text = minutes + ":" + seconds;

			// HoseEnd moves on to phase 3, so it runs once. The else-if skips the halfway switch
			// on that frame.
			if (tiempoQueQueda <= 0) 
			{
				HoseEnd ();

            } else if (tiempoQueQueda <= tiempos[0] / 2 && primera[5] == true) 
			{
				// At half the limit (22.5 s left on Facil) the background flips and the listener
				// switches to RotationLeftAntiClock, which is handled by FillBarFull.
				primera [5] = false;
				fondoDerecha.SetActive (false);
				fondoIzquierda.SetActive (true);
				audioManos.Play ();
				this.gestureListener.ClearGestures ();
				this.gestureListener.addGesture (KinectGestures.Gestures.RotationLeftAntiClock);
			}

            if (superado)
            {
				// The font grows by ceil(200 × deltaTime) each frame. At 60 fps that is ceil(3.33)
				// = 4, so starting from 1 it passes 200 after 50 frames, about 0.8 s, and is then
				// hidden.
				masuno.fontSize += System.Convert.ToInt32(Mathf.Ceil(200 * Time.deltaTime));
                if (masuno.fontSize >= 200)
                {
                    superado = false;
                    masuno.GetComponent<UnityEngine.UI.Text>().enabled = false;
                }
            }
		}
		else if (sequence == 3) {

			if (animator.GetCurrentAnimatorStateInfo (0).normalizedTime > 1.0f && !animator.IsInTransition (0))
			{
				// Only the end of the state named "Manguera a Viñedo", reached after HoseEnd fires
				// the "viñedo" trigger, starts watering.
				if (animator.GetCurrentAnimatorStateInfo (0).IsName ("Manguera a Viñedo")) 
				{
					sequence = 4;
					// The Animator is turned off so the script can place and move this object by
					// hand without the Animator writing over it.
					animator.enabled = false;
					animatorController.transform.position = this.posicionCamara1V.transform.position;
					animatorController.transform.rotation = this.posicionCamara1V.transform.rotation;
					chorrillo.SetActive (true);
					instructions.SetActive (false);
					tiempoRegarPanel.SetActive (true);
					this.gestureListener.ClearGestures ();
					// Watering starts with SwipeUp as the only added gesture and with a fresh
					// timer.
					this.gestureListener.addGesture (KinectGestures.Gestures.SwipeUp);
					UITime = 0.0f;
				}
			}

		}
		else if (sequence == 4) {

            UITime = UITime + Time.deltaTime;
            float leftTime = tiempos[1] - UITime;
			string minutes = Mathf.Floor(leftTime / 60).ToString("00");
			string seconds = (leftTime % 60).ToString("00");
			tiempoRegar.text = minutes + ":" + seconds;

			// The limit is cut into quarters, each handled once through primera. With 45 s: above
			// 33.75 s shows the right cues; from 33.75 to 22.5 s the left cues; from 22.5 to 11.25
			// s the horizontal path and SwipeLeft; at or below 11.25 s SwipeRight.
			if ((leftTime > 3*(tiempos[1]/4)) && primera[0] == true)
			{
				primera [0] = false;
				fondoDerecha.SetActive (true);
				fondoIzquierda.SetActive (false);
				flechasDerechaAB.SetActive (true);
				flechasIzquierdaAB.SetActive (false);
			} 
			else if (leftTime <= 3*(tiempos[1]/4) && (leftTime > (tiempos [1] / 2)) && primera [1] == true) 
			{
				primera [1] = false;
				fondoDerecha.SetActive (false);
				fondoIzquierda.SetActive (true);
				flechasDerechaAB.SetActive (false);
				flechasIzquierdaAB.SetActive (true);
			} 
			else if (leftTime <= (tiempos [1] / 2) && (leftTime > (tiempos [1] / 4)) && primera [2] == true) 
			{
				primera [2] = false;
				// From here on the horizontal camera loop replaces the vertical one for the rest
				// of the phase.
				vertical = false;
				this.gestureListener.ClearGestures ();
				this.gestureListener.addGesture (KinectGestures.Gestures.SwipeLeft);
				fondoDerecha.SetActive (true);
				fondoIzquierda.SetActive (false);
				flechasDerechaAB.SetActive (false);
				flechasIzquierdaAB.SetActive (false);
				flechasLados.SetActive (true);

			} else if (leftTime <= (tiempos [1] / 4) && primera [3] == true)
			{
				primera [3] = false;
				this.gestureListener.ClearGestures ();
				this.gestureListener.addGesture (KinectGestures.Gestures.SwipeRight);
				fondoDerecha.SetActive (false);
				fondoIzquierda.SetActive (true);
			}

			if (vertical) 
			{
				
				//Manguera VERTICAL
				if (sequenceRegar == 1) 
				{
					// The vertical loop moves toward 2V. Within 0.1 units it snaps to 3V and moves
					// toward 4V, then snaps to 5V and moves toward 6V, then snaps back to 1V and
					// repeats until time runs out.
					animatorController.transform.position = Vector3.MoveTowards (animatorController.transform.position, posicionCamara2V.transform.position, velocidadCamaraRegar * Time.deltaTime);
					if (Vector3.Distance (animatorController.transform.position, posicionCamara2V.transform.position) < 0.1f)
					{
						animatorController.transform.position = posicionCamara3V.transform.position;
						animatorController.transform.rotation = posicionCamara3V.transform.rotation;
						sequenceRegar = 2;
					}
				} else if (sequenceRegar == 2) 
				{
					animatorController.transform.position = Vector3.MoveTowards (animatorController.transform.position, posicionCamara4V.transform.position, velocidadCamaraRegar * Time.deltaTime);
					if (Vector3.Distance(animatorController.transform.position, posicionCamara4V.transform.position) < 0.1f)
					{
						animatorController.transform.position = posicionCamara5V.transform.position;
						animatorController.transform.rotation = posicionCamara5V.transform.rotation;
						sequenceRegar = 3;
					}
				} else if (sequenceRegar == 3) 
				{
					animatorController.transform.position = Vector3.MoveTowards (animatorController.transform.position, posicionCamara6V.transform.position, velocidadCamaraRegar * Time.deltaTime);
					if (Vector3.Distance(animatorController.transform.position, posicionCamara6V.transform.position) < 0.1f)
					{
						animatorController.transform.position = posicionCamara1V.transform.position;
						animatorController.transform.rotation = posicionCamara1V.transform.rotation;
						sequenceRegar = 1;
					}
				}
			}

			else 
			{
				
				//Manguera HORIZONTAL
				if (primera[4] == true)
				{
					// On the first horizontal frame the camera jumps to 1H and the leg is reset to
					// 1, because sequenceRegar may still hold any leg of the vertical loop.
					animatorController.transform.position = posicionCamara1H.transform.position;
					animatorController.transform.rotation = posicionCamara1H.transform.rotation;
					sequenceRegar = 1;
					primera[4] = false;
				}
				if (sequenceRegar == 1) 
				{
					// The horizontal loop follows the same move, snap and wrap pattern through the
					// H waypoints.
					animatorController.transform.position = Vector3.MoveTowards (animatorController.transform.position, posicionCamara2H.transform.position, velocidadCamaraRegar * Time.deltaTime);
					if (Vector3.Distance (animatorController.transform.position, posicionCamara2H.transform.position) < 0.1f)
					{
						animatorController.transform.position = posicionCamara3H.transform.position;
						animatorController.transform.rotation = posicionCamara3H.transform.rotation;
						sequenceRegar = 2;
					}
				} else if (sequenceRegar == 2) 
				{
					animatorController.transform.position = Vector3.MoveTowards (animatorController.transform.position, posicionCamara4H.transform.position, velocidadCamaraRegar * Time.deltaTime);
					if (Vector3.Distance(animatorController.transform.position, posicionCamara4H.transform.position) < 0.1f)
					{
						animatorController.transform.position = posicionCamara5H.transform.position;
						animatorController.transform.rotation = posicionCamara5H.transform.rotation;
						sequenceRegar = 3;
					}
				} else if (sequenceRegar == 3) 
				{
					animatorController.transform.position = Vector3.MoveTowards (animatorController.transform.position, posicionCamara6H.transform.position, velocidadCamaraRegar * Time.deltaTime);
					if (Vector3.Distance(animatorController.transform.position, posicionCamara6H.transform.position) < 0.1f)
					{
						animatorController.transform.position = posicionCamara1H.transform.position;
						animatorController.transform.rotation = posicionCamara1H.transform.rotation;
						sequenceRegar = 1;
					}
				}
			}

			// Each watering swipe restarts this growth from font size 1 through the handlers
			// below.
			if (superado)
			{
				masuno.fontSize += System.Convert.ToInt32(Mathf.Ceil(200 * Time.deltaTime));

				if (masuno.fontSize >= 200)
				{
					superado = false;
					masuno.GetComponent<UnityEngine.UI.Text>().enabled = false;
				}
			}

			// When time is up the Animator is re-enabled with the "manguera" trigger and every
			// watering cue is hidden, while phase 5 waits for the return animation.
			if (leftTime <= 0) 
			{
				sequence = 5;
				this.tiempoRegarPanel.SetActive (false);
				this.animator.enabled = true;
				this.animator.SetTrigger("manguera");
				chorrillo.SetActive (false);
				masuno.GetComponent<UnityEngine.UI.Text> ().enabled = false;
				instructions.SetActive (true);
				InstructionsText.text = "Enrolla la manguera";
				fondoDerecha.SetActive (false);
				fondoIzquierda.SetActive (false);
				flechasDerechaAB.SetActive (false);
				flechasIzquierdaAB.SetActive (false);
				flechasLados.SetActive (false);
			}
		}

		else if (sequence == 5) {
			
			if (animator.GetCurrentAnimatorStateInfo (0).normalizedTime > 1.0f && !animator.IsInTransition (0))
			{
				// Phase 6 starts once "Viñedo a manguera" finishes. The 3D hose is hidden, the 2D
				// hose images return with the right arrows, and the listener gets
				// RotationRightClock.
				if (animator.GetCurrentAnimatorStateInfo (0).IsName ("Viñedo a manguera")) 
				{
					hose.SetActive (false);
					tiempoRegarPanel.SetActive (true);
					fondoDerecha.SetActive (true);
					instructions.SetActive (false);
					GameObject.Find ("Manguera2D").GetComponent<Image> ().enabled = true;
					GameObject.Find ("SoporteManguera2D").GetComponent<Image> ().enabled = true;
					GameObject.Find ("Tuerca2D").GetComponent<Image> ().enabled = true;
					GameObject.Find ("Flechas_Derecha").GetComponent<Image> ().enabled = true;
					GameObject.Find ("Flechas_Izquierda").GetComponent<Image> ().enabled = false;
					this.gestureListener.ClearGestures ();
					this.gestureListener.addGesture (KinectGestures.Gestures.RotationRightClock);
					UITime = 0.0f;
					sequence = 6;
				}
			}

		}

		else if (sequence == 6) {

			masuno.GetComponent<RectTransform>().anchoredPosition = new Vector2 (270, 0);

            UITime = UITime + Time.deltaTime;
            tiempoQueQueda = tiempos[2] - UITime;
            string minutes = Mathf.Floor(tiempoQueQueda / 60).ToString("00");
            string seconds = (tiempoQueQueda % 60).ToString("00");
            tiempoRegar.text = minutes + ":" + seconds;

            if (tiempoQueQueda <= 0)
            {
                HoseEnd ();

            } else if (tiempoQueQueda <= tiempos[2] / 2 && primera[6] == true) 
			{
				// Halfway through rewinding, the listener switches to RotationLeftClock, which is
				// handled by FillBarFull.
				primera [6] = false;
				fondoDerecha.SetActive (false);
				fondoIzquierda.SetActive (true);
				audioManos.Play ();
				this.gestureListener.ClearGestures ();
				this.gestureListener.addGesture (KinectGestures.Gestures.RotationLeftClock);
			}

			if (superado)
			{
				masuno.fontSize += System.Convert.ToInt32(Mathf.Ceil(200 * Time.deltaTime));

				if (masuno.fontSize >= 200)
				{
					superado = false;
					masuno.GetComponent<UnityEngine.UI.Text>().enabled = false;
				}
			}
		}

		else if (sequence == 7) {
            
            if (animator.GetCurrentAnimatorStateInfo (0).normalizedTime > 1.0f && !animator.IsInTransition (0))
			{
				// After "Coger uvas" ends, the Animator is disabled and the camera is placed at
				// posicionCamara5. PickLeft is added, and a bucket and a bunch are spawned at
				// fixed world positions, rotations and scales.
				if (animator.GetCurrentAnimatorStateInfo (0).IsName ("Coger uvas")) 
				{
					sequence = 8;
					UITime = 0.0f;
					animator.enabled = false;
					animatorController.transform.position = this.posicionCamara5.transform.position;
					animatorController.transform.rotation = this.posicionCamara5.transform.rotation;
					instructions.SetActive (false);
					this.gestureListener.ClearGestures ();
					this.gestureListener.addGesture (KinectGestures.Gestures.PickLeft);
					cuboUvasObjecto = Instantiate (cuboUvas, new Vector3(40.44359f, -7.44f, -29.32327f), Quaternion.Euler(270f, 80.02631f, 0f));
					cuboUvasObjecto.localScale = new Vector3(0.0007684826f,0.0007684828f,0.0007684828f);
					racimoUvasObjecto = Instantiate (racimoUvas, new Vector3(41.541f, -5.752f, -30.61f), Quaternion.Euler(0f, 61.90548f, 90f));
					racimoUvasObjecto.localScale = new Vector3(0.07510941f, 0.07510935f, 0.07510935f);

				}
			}

		}

		else if (sequence == 8) {

			UITime = UITime + Time.deltaTime;
			// This is a 1.5 s lead-in: the first bunch moves toward a point beside the bucket at 2
			// units per second. It is then replaced by a fresh bunch with the rotation used for
			// every later bunch, and phase 9 starts.
			float leftTime = 1.5f - UITime;
			racimoUvasObjecto.transform.position = Vector3.MoveTowards(racimoUvasObjecto.transform.position, new Vector3(40.969f, -7.15f, -29.32327f), 2 * Time.deltaTime);
			if (leftTime <= 0) 
			{
				UITime = 0.0f;
				sequence = 9;
				ChangeHand = false;
                tiempoRegarPanel.SetActive(true);

                Destroy (racimoUvasObjecto.gameObject);
                GrapePositionZ = -30.61f;
                racimoUvasObjecto = Instantiate(racimoUvas, new Vector3(41.541f, -5.752f, -30.61f), Quaternion.Euler(0f, 228f, 80f));
				racimoUvasObjecto.localScale = new Vector3(0.07510941f, 0.07510935f, 0.07510935f);
			}


		}

		else if (sequence == 9) {

			UITime = UITime + Time.deltaTime;
			float leftTime = tiempos[3] - UITime;
			string minutes = Mathf.Floor(leftTime / 60).ToString("00");
			string seconds = (leftTime % 60).ToString("00");
			tiempoRegar.text = minutes + ":" + seconds;

			// A pick sets superado. The bunch then moves at 4 units per second toward a point just
			// past the bucket's x, with slightly different offsets before and after the hand
			// change.
			if (superado) 
			{

				if (!ChangeHand) {
                    racimoUvasObjecto.transform.position = Vector3.MoveTowards(racimoUvasObjecto.transform.position, new Vector3(cuboUvasObjecto.transform.position.x + 0.6f, -7.15f, -29.1f), 4 * Time.deltaTime);
				} 
                else
                {
					racimoUvasObjecto.transform.position = Vector3.MoveTowards(racimoUvasObjecto.transform.position, new Vector3(cuboUvasObjecto.transform.position.x + 0.5f, -7.15f, -29.039f), 4 * Time.deltaTime);
				}
				// Once the bunch drops below y = -7 (its target y is -7.15), the camera and bucket
				// slide along x at 1.5 units per second while masuno grows. They move rightward
				// before the hand change and leftward after it.
				if (racimoUvasObjecto.transform.position.y < -7f) 
				{

					if (!ChangeHand) {
						animatorController.transform.position = new Vector3(animatorController.transform.position.x + 1.5f * Time.deltaTime, animatorController.transform.position.y, animatorController.transform.position.z);
						cuboUvasObjecto.transform.position = new Vector3(cuboUvasObjecto.transform.position.x + 1.5f * Time.deltaTime, cuboUvasObjecto.transform.position.y, cuboUvasObjecto.transform.position.z);
					} else {
						animatorController.transform.position = new Vector3(animatorController.transform.position.x - 1.5f * Time.deltaTime, animatorController.transform.position.y, animatorController.transform.position.z);
						cuboUvasObjecto.transform.position = new Vector3(cuboUvasObjecto.transform.position.x - 1.5f * Time.deltaTime, cuboUvasObjecto.transform.position.y, cuboUvasObjecto.transform.position.z);
					}
					masuno.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);
					masuno.GetComponent<UnityEngine.UI.Text> ().enabled = true;
					masuno.fontSize += System.Convert.ToInt32 (Mathf.Ceil (200 * Time.deltaTime));
					if (masuno.fontSize >= 200) {
						superado = false;
						masuno.GetComponent<UnityEngine.UI.Text> ().enabled = false;
						// Destroy takes effect at the end of the frame, so the destroyed bunch's x
						// can still be read below to place the next bunch 1 unit further along.
						Destroy (racimoUvasObjecto.gameObject);
						// In the first half of the time, a new bunch appears 1 unit to the right.
						// The first pick completed in the second half instead switches to
						// PickRight, moves the camera and bucket to a second spot and spawns the
						// bunch there. Later picks place each bunch 1 unit to the left.
						if (leftTime >= tiempos [3] / 2) {
							GrapePositionZ = -30.61f;
							racimoUvasObjecto = Instantiate (racimoUvas, new Vector3 (racimoUvasObjecto.transform.position.x + 1f, -5.752f, GrapePositionZ), Quaternion.Euler (0f, 228f, 80f));
							racimoUvasObjecto.localScale = new Vector3(0.07510941f, 0.07510935f, 0.07510935f);
						} 
						else if (!ChangeHand) 
						{
							print ("Cambio a la izda");
							this.gestureListener.ClearGestures ();
							this.gestureListener.addGesture (KinectGestures.Gestures.PickRight);
							ChangeHand = true;
							animatorController.transform.position = this.posicionCamara7.transform.position;
							animatorController.transform.rotation = this.posicionCamara7.transform.rotation;
							racimoUvasObjecto = Instantiate (racimoUvas, new Vector3 (80.8f, -5.752f, -30.3f), Quaternion.Euler (0f, 228f, 80f));
							racimoUvasObjecto.localScale = new Vector3(0.07510941f, 0.07510935f, 0.07510935f);

						
							cuboUvasObjecto.transform.position = new Vector3(80.78f, -7.44f, -29.23f);

						} 
						else if (leftTime < tiempos [3] / 2) 
						{
							racimoUvasObjecto = Instantiate (racimoUvas, new Vector3 (racimoUvasObjecto.transform.position.x - 1f, -5.752f, -30.42f), Quaternion.Euler (0f, 228f, 80f));
							racimoUvasObjecto.localScale = new Vector3(0.07510941f, 0.07510935f, 0.07510935f);
						}
					}
				}
			}

			// When time is up, gestures are cleared and "¡Listo!" is shown; phase 10 runs on the
			// next frame.
			if (leftTime <= 0) 
			{
				sequence = 10;
				this.tiempoRegarPanel.SetActive (false);
				masuno.GetComponent<UnityEngine.UI.Text> ().enabled = false;
				this.gestureListener.ClearGestures ();
				instructions.SetActive (true);
				InstructionsText.text = "¡Listo!";
			}



        }
		else if (sequence == 10) 
        {
			// Runs for a single frame: setting phase 11 first keeps the save and the scene load
			// from repeating, since 11 has no branch.
			sequence = 11;
			// The score, which started from level 1's stored value, is saved under
			// PlayerScoreLevel2 for the next scene.
			PlayerPrefs.SetInt ("PlayerScoreLevel2", score);
			PlayerPrefs.SetString ("Loaded_Level", "Escena_Regar");
			// GameObject.Find returns only active objects, so KinectController_old and Ethan must
			// both be active here. Ethan is kept across the scene load.
			Destroy(GameObject.Find ("KinectController_old").GetComponent<Escena2Presentation>());
			GameObject.Find ("Ethan").SetActive (true);
			DontDestroyOnLoad (GameObject.Find ("Ethan"));
			SceneManager.LoadScene ("Escena_Respiraciones");
		}
	}

	/// <summary>
	/// Scores a right-hand rotation. In phase 2 the support image turns by -45° about z and the
	/// hose sprite shrinks by 0.015/escalaManguera per axis; in phase 6 both changes are reversed.
	/// Other phases do nothing.
	/// </summary>
	void FillBarMiddle()
	{
		if (sequence == 2)
		{
			masuno.GetComponent<UnityEngine.UI.Text>().enabled = true;
			superado = true;
			score++;
			puntuacion.GetComponent<UnityEngine.UI.Text>().text = score + " Puntos";
			masuno.fontSize = 1;
			// Reads the current z angle and sets an absolute rotation 45° less; after eight
			// gestures the image has turned a full 360°.
			float angle = GameObject.Find ("SoporteManguera2D").GetComponent<Image> ().transform.rotation.eulerAngles.z - 45f;
			GameObject.Find ("SoporteManguera2D").GetComponent<Image> ().transform.rotation = Quaternion.Euler (0f, 0f, angle);
			GameObject.Find ("Manguera2D").GetComponent<Image> ().transform.localScale -= new Vector3 (0.015f/escalaManguera, 0.015f/escalaManguera, 0.015f/escalaManguera);
		}
        else if (sequence == 6)
        {
            masuno.GetComponent<UnityEngine.UI.Text>().enabled = true;
            superado = true;
            score++;
            puntuacion.GetComponent<UnityEngine.UI.Text>().text = score + " Puntos";
            masuno.fontSize = 1;
			float angle = GameObject.Find ("SoporteManguera2D").GetComponent<Image> ().transform.rotation.eulerAngles.z + 45f;
			GameObject.Find ("SoporteManguera2D").GetComponent<Image> ().transform.rotation = Quaternion.Euler (0f, 0f, angle);
			GameObject.Find ("Manguera2D").GetComponent<Image> ().transform.localScale += new Vector3 (0.015f/escalaManguera, 0.015f/escalaManguera, 0.015f/escalaManguera);
        }
	}

	/// <summary>
	/// Scores a left-hand rotation with the same -45° turn and shrink as the phase 2 branch of
	/// FillBarMiddle. It has no sequence check, so it applies in whichever phase the listener
	/// reports a left-hand rotation.
	/// </summary>
	void FillBarFull()
	{
		masuno.GetComponent<UnityEngine.UI.Text>().enabled = true;
		superado = true;
		score++;
		puntuacion.GetComponent<UnityEngine.UI.Text>().text = score + " Puntos";
		masuno.fontSize = 1;
		float angle = GameObject.Find ("SoporteManguera2D").GetComponent<Image> ().transform.rotation.eulerAngles.z - 45f;
		GameObject.Find ("SoporteManguera2D").GetComponent<Image> ().transform.rotation = Quaternion.Euler (0f, 0f, angle);
		GameObject.Find ("Manguera2D").GetComponent<Image> ().transform.localScale -= new Vector3 (0.015f/escalaManguera, 0.015f/escalaManguera, 0.015f/escalaManguera);
	}

	/// <summary>
	/// Ends a hose phase by hiding the 2D hose images, cues and timer and showing the instructions.
	/// From phase 2 it moves to phase 3 with the "viñedo" trigger; from phase 6 it moves to phase 7
	/// with the "uvas" trigger; in any other phase it only hides.
	/// </summary>
	void HoseEnd()
	{
		fondoIzquierda.SetActive (false);
		fondoDerecha.SetActive (false);
		tiempoRegarPanel.SetActive (false);
		instructions.SetActive (true);
		masuno.GetComponent<UnityEngine.UI.Text> ().enabled = false;
		GameObject.Find ("Manguera2D").GetComponent<Image> ().enabled = false;
		GameObject.Find ("SoporteManguera2D").GetComponent<Image> ().enabled = false;
		GameObject.Find ("Tuerca2D").GetComponent<Image> ().enabled = false;
		GameObject.Find ("Flechas_Derecha").GetComponent<Image> ().enabled = false;
		GameObject.Find ("Flechas_Izquierda").GetComponent<Image> ().enabled = false;

		if (sequence == 2) {
			
			sequence = 3;
			// The 3D hose replaces the prop hose for watering; phase 7 brings the prop back.
			hose.SetActive (true);
			mangueraAtrezzo.SetActive (false);
			InstructionsText.text = "Riega el viñedo";
			this.gestureListener.ClearGestures ();
			animator.SetTrigger ("viñedo");

		} else if (sequence == 6) {

			sequence = 7;
			mangueraAtrezzo.SetActive (true);
			InstructionsText.text = "Recoge las uvas";
			this.gestureListener.ClearGestures ();
			// The timer is reset here, although phase 7 does not count it; phase 7 resets it again
			// when it moves to phase 8.
			UITime = 0.0f;
			animator.SetTrigger ("uvas");
		}

	}

	/// <summary>
	/// Tints material slot 1 of every renderer in childrenVines by one step on every fourth scored
	/// watering gesture. A counter of 4 applies step 1 and 8 applies step 2, up to 36 for step 9,
	/// after which sec is 10 and nothing changes. Red and green rise at each step while alpha stays
	/// at 132/255. Each renderer needs at least two materials, and Renderer.materials gives that
	/// renderer its own material instances.
	/// </summary>
	void Colorvines()
	{
		if (colorCounter % 4 == 0) 
		{
			if (sec == 1) {
				foreach (Renderer child in childrenVines) {
					child.materials [1].color = new Color (25.0f / 255.0f, 33.0f / 255.0f, 7.0f / 255.0f, 132.0f / 255.0f);
				}
				sec = 2;
			}
			else if (sec == 2) {
				foreach (Renderer child in childrenVines) {
					child.materials [1].color = new Color (32.0f / 255.0f, 43.0f / 255.0f, 7.0f / 255.0f, 132.0f / 255.0f);
				}
				sec = 3;
			} else if (sec == 3) {
				foreach (Renderer child in childrenVines) {
					child.materials [1].color = new Color (40.0f / 255.0f, 53.0f / 255.0f, 9.0f / 255.0f, 132.0f / 255.0f);
				}
				sec = 4;
			} else if (sec == 4) {
				foreach (Renderer child in childrenVines) {
					child.materials [1].color = new Color (60.0f / 255.0f, 79.0f / 255.0f, 12.0f / 255.0f, 132.0f / 255.0f);
				}
				sec = 5;
			} else if (sec == 5) {
				foreach (Renderer child in childrenVines) {
					child.materials [1].color = new Color (70.0f / 255.0f, 90.0f / 255.0f, 15.0f / 255.0f, 132.0f / 255.0f);
				}
				sec = 6;
			} else if (sec == 6) {
				foreach (Renderer child in childrenVines) {
					child.materials [1].color = new Color (80.0f / 255.0f, 103.0f / 255.0f, 19.0f / 255.0f, 132.0f / 255.0f);
				}
				sec = 7;
			} else if (sec == 7) {
				foreach (Renderer child in childrenVines) {
					child.materials [1].color = new Color (90.0f / 255.0f, 116.0f / 255.0f, 21.0f / 255.0f, 132.0f / 255.0f);
				}
				sec = 8;
			} else if (sec == 8) {
				foreach (Renderer child in childrenVines) {
					child.materials [1].color = new Color (100.0f / 255.0f, 128.0f / 255.0f, 26.0f / 255.0f, 132.0f / 255.0f);
				}
				sec = 9;
			} else if (sec == 9) {
				foreach (Renderer child in childrenVines) {
					child.materials [1].color = new Color (110.0f / 255.0f, 141.0f / 255.0f, 29.0f / 255.0f, 132.0f / 255.0f);
				}
				sec = 10;
			}
		}
	}

	/// <summary>
	/// The right-hand rotations, clockwise or anticlockwise, go to FillBarMiddle; the left-hand
	/// ones go to FillBarFull.
	/// </summary>
	void RotationRightAntiClock()
	{
		FillBarMiddle ();
	}

	void RotationLeftAntiClock()
	{		
		FillBarFull ();
	}

	void RotationRightClock()
	{
		FillBarMiddle ();
	}

	void RotationLeftClock()
	{
		FillBarFull ();
	}

	/// <summary>
	/// Scores a watering swipe only in phase 4. The vines rise 0.05 units and the renderer list is
	/// re-read so Colorvines sees the current children. The tint counter then advances before the
	/// shared score and popup update.
	/// </summary>
	void RotateUp()
	{

		if (sequence == 4) {

			vines.transform.position = new Vector3 (vines.transform.position.x, vines.transform.position.y + 0.05f, vines.transform.position.z);

			childrenVines = vines.GetComponentsInChildren<Renderer> ();
			colorCounter++;

			Colorvines ();
			pasosRegar++;

			masuno.GetComponent<UnityEngine.UI.Text> ().enabled = true;
			superado = true;
			score++;
			puntuacion.GetComponent<UnityEngine.UI.Text> ().text = score + " Puntos";
			masuno.fontSize = 1;
		}
	}

	/// <summary>
	/// Same effect as RotateUp. Which swipe reaches it depends on the gesture the listener was
	/// given at that point of phase 4.
	/// </summary>
	void RotateLeft()
	{

		if (sequence == 4) {

			vines.transform.position = new Vector3 (vines.transform.position.x, vines.transform.position.y + 0.05f, vines.transform.position.z);

			childrenVines = vines.GetComponentsInChildren<Renderer> ();
			colorCounter++;

			Colorvines ();
			pasosRegar++;

			masuno.GetComponent<UnityEngine.UI.Text> ().enabled = true;
			superado = true;
			score++;
			puntuacion.GetComponent<UnityEngine.UI.Text> ().text = score + " Puntos";
			masuno.fontSize = 1;
		}
	}

	/// <summary>
	/// Same effect as RotateUp; SwipeRight is added in the last quarter of watering.
	/// </summary>
	void RotateRight()
	{
		if (sequence == 4) {

			vines.transform.position = new Vector3 (vines.transform.position.x, vines.transform.position.y + 0.05f, vines.transform.position.z);

			childrenVines = vines.GetComponentsInChildren<Renderer> ();
			colorCounter++;

			Colorvines ();
			pasosRegar++;

			masuno.GetComponent<UnityEngine.UI.Text> ().enabled = true;
			superado = true;
			score++;
			puntuacion.GetComponent<UnityEngine.UI.Text> ().text = score + " Puntos";
			masuno.fontSize = 1;
		}
	}

	/// <summary>
	/// Scores a pick only in phase 9 but leaves masuno hidden. Phase 9 shows masuno once the bunch
	/// reaches the bucket.
	/// </summary>
	void PickLeft()
	{
		if (sequence == 9) {
			masuno.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);

			superado = true;
			score++;
			puntuacion.GetComponent<UnityEngine.UI.Text> ().text = score + " Puntos";
			masuno.fontSize = 1;
		}
	}

	/// <summary>
	/// Same as PickLeft. PickRight is added to the listener only after the hand change in phase 9.
	/// </summary>
	void PickRight()
	{
		if (sequence == 9) {
			masuno.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);

			superado = true;
			score++;
			puntuacion.GetComponent<UnityEngine.UI.Text> ().text = score + " Puntos";
			masuno.fontSize = 1;
		}
	}
}
