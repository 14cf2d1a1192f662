// Does what Unity and the player do for the two scenes: builds each scene's objects as the scene
// holds them (placeholders, no art), runs the frames, and turns commands into collisions, gestures
// and keys.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Every field here is static and shared between commands. The fields point into whichever scene
/// was built last, and Golpear, Gesto and Estado read them, so each needs its matching scene built
/// first.
/// </summary>
public static class Juego
{
    // Scene 1
    public static CollisionEscena1 jugador;
    public static ObstacleSpawner spawner;
    // Scene 2
    public static Escena2Presentation presentacion;
    public static Escena2GestureListener listener;
    /// <summary>
    /// The hose and reel images are kept here because Estado reports the hose's visibility and
    /// scale and the reel's rotation from them.
    /// </summary>
    public static Image manguera, soporte;

    /// <summary>
    /// LoadScene comes first because it unloads every object not kept by DontDestroyOnLoad, so
    /// anything made before it would vanish with the old scene.
    /// </summary>
    public static void Escena1()
    {
        SceneManager.LoadScene("Escena1");
        GameObject manager = new GameObject("Manager");
        spawner = manager.AddComponent<ObstacleSpawner>();
        GameObject camara = new GameObject("Main Camera");
        camara.transform.position = new Vector3(0f, 2f, -10f);
        camara.AddComponent<Camera>();
        camara.AddComponent<ShakeCameraEffect>();

        GameObject player = new GameObject("Player");
        player.AddComponent<AudioSource>();
        // AddComponent runs Awake at once, before the fields below are set; Start runs at the
        // first frame or contact, by which time they are filled.
        jugador = player.AddComponent<CollisionEscena1>();
        jugador.managerObject = manager;
        // The +1 text and both arrows start with their component disabled while their objects stay
        // active; Estado reports them through enabled.
        jugador.masuno = Ui<Text>("MasUno", false);
        jugador.imagenSubir = Ui<Image>("FlechaSubir", false);
        jugador.imagenBajar = Ui<Image>("FlechaBajar", false);
        // The audio code prints the clip's name, so each error sound appears as a line reading
        // sound: error.
        jugador.errorSound = new AudioClip { name = "error" };
        // A copy made from this placeholder by Instantiate is named Explosion(Clone).
        jugador.explosion = new GameObject("Explosion").transform;
    }

    public static void Escena2(string nivel)
    {
        // The level is stored before loading because PlayerPrefs is static and the scene unload
        // does not touch it.
        PlayerPrefs.SetString("Level", nivel);
        SceneManager.LoadScene("Escena_Regar");
        GameObject rig = new GameObject("CameraRig");
        Animator animator = rig.AddComponent<Animator>();
        // Each trigger leads to a state with a 3-second clip, and normalizedTime is time over
        // length, so it reaches 1 after 180 frames of 1/60 s.
        animator.triggers["intro"] = ("Intro", 3f);
        animator.triggers["viñedo"] = ("Manguera a Viñedo", 3f);
        animator.triggers["manguera"] = ("Viñedo a manguera", 3f);
        animator.triggers["uvas"] = ("Coger uvas", 3f);

        // The listener and the presentation share one object; adding the listener runs its Awake,
        // which makes it Instance.
        GameObject kinect = new GameObject("KinectController_old");
        listener = kinect.AddComponent<Escena2GestureListener>();
        Escena2Presentation p = presentacion = kinect.AddComponent<Escena2Presentation>();
        p.animatorController = rig;
        // The sweeps move the rig 3 units at a time at velocidadCamaraRegar.
        p.posicionCamara1V = Objeto("posicionCamara1V", true, 0f, 1f, 0f);
        p.posicionCamara2V = Objeto("posicionCamara2V", true, 0f, 1f, 3f);
        p.posicionCamara3V = Objeto("posicionCamara3V", true, 2f, 1f, 0f);
        p.posicionCamara4V = Objeto("posicionCamara4V", true, 2f, 1f, 3f);
        p.posicionCamara5V = Objeto("posicionCamara5V", true, 4f, 1f, 0f);
        p.posicionCamara6V = Objeto("posicionCamara6V", true, 4f, 1f, 3f);
        p.posicionCamara1H = Objeto("posicionCamara1H", true, 0f, 2f, 0f);
        p.posicionCamara2H = Objeto("posicionCamara2H", true, 3f, 2f, 0f);
        p.posicionCamara3H = Objeto("posicionCamara3H", true, 0f, 2f, 2f);
        p.posicionCamara4H = Objeto("posicionCamara4H", true, 3f, 2f, 2f);
        p.posicionCamara5H = Objeto("posicionCamara5H", true, 0f, 2f, 4f);
        p.posicionCamara6H = Objeto("posicionCamara6H", true, 3f, 2f, 4f);
        p.posicionCamara5 = Objeto("posicionCamara5", true, 41f, -6f, -33f);
        p.posicionCamara6 = Objeto("posicionCamara6", true, 60f, -6f, -33f);
        p.posicionCamara7 = Objeto("posicionCamara7", true, 81f, -6f, -33f);

        // Ui leaves these objects active with their components disabled, so GameObject.Find still
        // reaches them by name, including the three not kept in any field.
        manguera = Ui<Image>("Manguera2D", false);
        soporte = Ui<Image>("SoporteManguera2D", false);
        Ui<Image>("Tuerca2D", false);
        Ui<Image>("Flechas_Izquierda", false);
        Ui<Image>("Flechas_Derecha", false);
        // Objects made inactive here are skipped by GameObject.Find and by the frame loop; Estado
        // shows the timer and instructions only while their panels are active.
        p.fondoDerecha = Objeto("FondoDerecha", false);
        p.fondoIzquierda = Objeto("FondoIzquierda", false);
        p.flechasDerechaAB = Objeto("FlechasDerechaAB", false);
        p.flechasIzquierdaAB = Objeto("FlechasIzquierdaAB", false);
        p.flechasLados = Objeto("FlechasLados", false);
        p.tiempoRegarPanel = Objeto("TiempoRegarPanel", false);
        p.ScorePane = Objeto("ScorePane", false);
        p.instructions = Objeto("Instructions", false);
        p.puntuacion = Ui<Text>("Puntuacion", true);
        p.tiempoRegar = Ui<Text>("TiempoRegar", true);
        p.masuno = Ui<Text>("MasUno", false);
        p.InstructionsText = Ui<Text>("InstructionsText", true);
        p.hose = Objeto("Hose", false);
        p.mangueraAtrezzo = Objeto("MangueraAtrezzo", true);
        p.chorrillo = Objeto("Chorrillo", true);
        p.audioManos = new GameObject("AudioManos").AddComponent<AudioSource>();
        p.audioManos.clip = new AudioClip { name = "manos" };

        // Three vines, each with a Renderer whose second material is RGBA(0.050, 0.100, 0.020,
        // 0.500); Estado prints the first vine's.
        p.vines = new GameObject("Vines");
        for (int i = 1; i <= 3; i++)
        {
            GameObject cepa = new GameObject("Cepa" + i);
            cepa.transform.parent = p.vines.transform;
            cepa.AddComponent<Renderer>().materials = new[] { new Material(), new Material { color = new Color(0.05f, 0.1f, 0.02f, 0.5f) } };
        }
        p.cuboUvas = new GameObject("CuboUvas").transform;
        p.racimoUvas = new GameObject("RacimoUvas").transform;
        // Ethan is an ordinary scene object, so a later LoadScene unloads it.
        new GameObject("Ethan");
    }

    /// <summary>
    /// Makes a named placeholder at the given point (the origin by default), active or inactive as
    /// asked.
    /// </summary>
    static GameObject Objeto(string nombre, bool activo, float x = 0f, float y = 0f, float z = 0f)
    {
        GameObject go = new GameObject(nombre);
        go.SetActive(activo);
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// The RectTransform replaces the object's Transform, so transform and
    /// GetComponent&lt;RectTransform&gt; reach the same component, whose anchoredPosition Estado
    /// reads.
    /// </summary>
    static T Ui<T>(string nombre, bool enabled) where T : Behaviour, new()
    {
        GameObject go = new GameObject(nombre);
        go.AddComponent<RectTransform>();
        T c = go.AddComponent<T>();
        c.enabled = enabled;
        return c;
    }

    // Runs frames of 1/60 s for that long.
    public static void Esperar(float segundos)
    {
        // The frame count is segundos times 60, rounded: 0.3 s runs 18 frames, 2.1 s runs 126, and
        // 0 runs none.
        for (int i = 0; i < Math.Round(segundos * 60f); i++)
            PlayerLoop.RunFrame(1f / 60f);
    }

    // The player touches the object of that name; one is put on the road when none is there.
    public static bool Golpear(string nombre)
    {
        // Gives false before Escena1 has run, and also after another scene loads, because a
        // component whose object was unloaded converts to false.
        if (!jugador)
            return false;
        // Only an active object is found; otherwise a new one is made at the origin.
        GameObject obj = GameObject.Find(nombre) ?? new GameObject(nombre);
        // Contacts come after the scene's Start, as in the engine's physics step.
        PlayerLoop.StartBehaviours();
        // Every MonoBehaviour on the player whose class has OnCollisionEnter receives the call,
        // enabled or not, with the touched object in the Collision.
        jugador.gameObject.SendMessage("OnCollisionEnter", new Collision(obj));
        return true;
    }

    // The sensor reports a completed gesture.
    public static bool Gesto(KinectGestures.Gestures gesto)
    {
        // Gives false before Escena2 has run. True only means the listener received the gesture,
        // and the listener keeps it only if it was registered.
        if (!listener)
            return false;
        listener.GestureCompleted(gesto);
        return true;
    }

    public static bool Ejecutar(string linea)
    {
        // The first space separates the command from its argument, and the argument is trimmed:
        // "hit  Apple" gives hit and Apple. Command names must match exactly, case included, and
        // any other name gives false.
        string[] partes = linea.Trim().Split(' ', 2);
        string arg = partes.Length > 1 ? partes[1].Trim() : "";
        switch (partes[0])
        {
            case "scene1":
                Escena1();
                return true;
            case "scene2":
                if (arg == "")
                    return false;
                Escena2(arg);
                return true;
            case "hit":
                // An empty target is refused before Golpear could make an object with an empty
                // name.
                return arg != "" && Golpear(arg);
            case "gesture":
                // The argument must name a KinectGestures.Gestures member, with the same case.
                return Enum.TryParse(arg, out KinectGestures.Gestures gesto) && Gesto(gesto);
            case "key":
                if (!Enum.TryParse(arg, out KeyCode tecla))
                    return false;
                // No frame runs here. The key is down only during the next frame, so its effect
                // shows after a later wait.
                Input.PressKey(tecla);
                return true;
            case "wait":
                // The invariant culture makes 0.5 read the same on every machine; a negative time
                // is refused.
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float segundos) || segundos < 0f)
                    return false;
                Esperar(segundos);
                return true;
        }
        return false;
    }

    // What the screen shows now.
    public static string Estado()
    {
        // The report depends on the active scene's name, which LoadScene sets whether Juego or a
        // game script loaded the scene.
        string escena = SceneManager.GetActiveScene().name;
        if (escena == "Escena1")
        {
            // Escena1 reports the score, the +1 text, each arrow's visibility and height to one
            // decimal, and the camera position, which moves during a shake.
            return FormattableString.Invariant($"score {spawner.score} | +1 {Visto(jugador.masuno)} size {jugador.masuno.fontSize} | ")
                + FormattableString.Invariant($"up {Visto(jugador.imagenSubir)} y {jugador.imagenSubir.GetComponent<RectTransform>().anchoredPosition.y:F1} | ")
                + FormattableString.Invariant($"down {Visto(jugador.imagenBajar)} y {jugador.imagenBajar.GetComponent<RectTransform>().anchoredPosition.y:F1} | ")
                + "camera " + Camera.main.transform.position;
        }
        if (escena != "Escena_Regar")
            return "scene " + escena + (GameObject.Find("Ethan") ? " | Ethan" : "");
        Escena2Presentation p = presentacion;
        // Vines has no Renderer of its own and children come in the order they were added, so [0]
        // belongs to Cepa1.
        Renderer cepa = p.vines.GetComponentsInChildren<Renderer>()[0];
        // Scene 2 reports the score text in quotes, the timer and instructions only while their
        // panels are active, then a second line with the hose, reel, vines and rig.
        return "\"" + p.puntuacion.text + "\" | "
            + (p.tiempoRegarPanel.activeSelf ? "timer " + p.tiempoRegar.text + " | " : "")
            + (p.instructions.activeSelf ? "\"" + p.InstructionsText.text + "\" | " : "")
            + FormattableString.Invariant($"+1 {Visto(p.masuno)} size {p.masuno.fontSize}\n")
            + FormattableString.Invariant($"hose {Visto(manguera)} reel {soporte.transform.rotation.eulerAngles.z:F0} scale {manguera.transform.localScale.x:F4} | ")
            + FormattableString.Invariant($"vines y {p.vines.transform.position.y:F2} colour {cepa.materials[1].color} | rig {p.animatorController.transform.position}");
    }

    /// <summary>
    /// Reports only the component's enabled flag, not whether its object is active.
    /// </summary>
    static string Visto(Behaviour b)
    {
        return b.enabled ? "shown" : "hidden";
    }
}
