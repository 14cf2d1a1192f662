/*
 * Reacts to the player's collisions by object name and runs the short on-screen effects that
 * follow. OnCollisionEnter scores "ObjetoSuperado" and "Apple" objects, shows an up or down arrow
 * for "Subir" and "Bajar", plays an error sound for road edges, and shakes the camera and hands
 * anything else to ObstacleSpawner. It ignores "Camino". Collisions only set flags and reset
 * timers, and Update animates and ends each effect from those flags.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CollisionEscena1 : MonoBehaviour
{
    public GameObject managerObject;
    public Text masuno;
    private bool superado;
    public Image imagenSubir;
    public Image imagenBajar;
    private float tiempo;
    private bool mostrando;
    public float tiempoFlechas = 2f;
    public AudioClip errorSound;
    private AudioSource source;
    /// <summary>
    /// Cooldown in seconds between error sounds, so several edge contacts in a row play one clip.
    /// </summary>
    private float tiempoSonido = 0.5f;
    private float tiempoSonidoActual;
    private bool sonando;
    public Transform explosion;
    /// <summary>
    /// Only the most recently scored object is remembered, which is enough to filter repeat
    /// contacts from one object.
    /// </summary>
    private GameObject previousObjetoSuperado;

    private void Start()
    {
        source = GetComponent<AudioSource>();
    }

    private void Update()
    {
        if (sonando)
        {
            tiempoSonidoActual += Time.deltaTime;
            if (tiempoSonidoActual >= tiempoSonido)
            {
                sonando = false;
                tiempoSonidoActual = 0f;
            }
        }

        if (mostrando)
        {
            tiempo += Time.deltaTime;
            // Both arrows move every frame while shown, the down arrow at 30 units per second
            // downward and the up arrow upward, even though only one is enabled.
            imagenBajar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, imagenBajar.GetComponent<RectTransform>().anchoredPosition.y - 30f * Time.deltaTime);
            imagenSubir.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, imagenSubir.GetComponent<RectTransform>().anchoredPosition.y + 30f * Time.deltaTime);
            if (tiempo >= tiempoFlechas)
            {
                mostrando = false;
                imagenSubir.GetComponent<Image>().enabled = false;
                imagenBajar.GetComponent<Image>().enabled = false;
            }
        }
        if (superado)
        {
            // At 60 fps, ceil(200 × 0.0167) is 4 points a frame, so the text grows from 1 to 201
            // and stops after 50 frames.
            masuno.fontSize += (int)Math.Ceiling(200 * Time.deltaTime);
            float valor = masuno.GetComponent<Text>().color.a - 20f * Time.deltaTime;
            if (masuno.fontSize >= 200)
            {
                // Alpha is forced to 0 when the growth ends, whatever the per-frame fade has
                // reached.
                valor = 0f;
                superado = false;
                masuno.GetComponent<Text>().enabled = false;
            }
            masuno.GetComponent<Text>().color = new Color(masuno.GetComponent<Text>().color.r, masuno.GetComponent<Text>().color.g, masuno.GetComponent<Text>().color.b, valor);
        }
    }
    private void OnCollisionEnter(Collision col)
    {
        // Contacts with the road itself happen constantly, so they are ignored.
        if (col.gameObject.name != "Camino")
        {
            if(col.gameObject.name == "ObjetoSuperado" || col.gameObject.name == "Apple")
            {
                // The same object can report contact again before Destroy takes effect at the end
                // of the frame, so it is only scored, and an apple only explodes, once.
                if(previousObjetoSuperado != col.gameObject)
                {
                    previousObjetoSuperado = col.gameObject;
                    managerObject.GetComponent<ObstacleSpawner>().restarPuntos(-10);
                    Debug.Log("Collision ObjetoSuperado");
                    // Destroy is deferred to the end of the frame, so the name and transform read
                    // further down are still valid.
                    Destroy(col.gameObject);
                    masuno.GetComponent<Text>().enabled = true;
                    superado = true;
                    masuno.fontSize = 1;
                    // Restarts the growing text at size 1 and alpha 255, even if the previous
                    // animation was still running.
                    masuno.GetComponent<Text>().color = new Color(masuno.color.r, masuno.color.g, masuno.color.b, 255);

                    if(col.gameObject.name == "Apple")
                    {
                        Instantiate(explosion, col.gameObject.transform.position, col.gameObject.transform.rotation);
                    }
                }
            }
            else if(col.gameObject.name == "Subir")
            {
                imagenSubir.GetComponent<Image>().enabled = true;
                imagenBajar.GetComponent<Image>().enabled = false;
                // Resetting the timer gives a new arrow the full tiempoFlechas window, even if the
                // other arrow was still showing.
                tiempo = 0f;
                mostrando = true;
                imagenSubir.transform.position = new Vector3(0f, 62f, 0f);
                // This anchored position is written after the world position above, so it sets
                // where the arrow finally sits.
                imagenSubir.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 62f);
                Destroy(col.gameObject);
            }
            else if(col.gameObject.name == "Bajar")
            {
                imagenBajar.GetComponent<Image>().enabled = true;
                imagenSubir.GetComponent<Image>().enabled = false;
                tiempo = 0f;
                mostrando = true;
                imagenBajar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 62f);
                Destroy(col.gameObject);
            }
            else if (col.gameObject.name == "BordeCamino" || col.gameObject.name == "BordeCamino2")
            {
                // While sonando is set, Update clears it after 0.5 s, so further edge hits are
                // silent until then.
                if (!sonando)
                {
                    sonando = true;
                    source.PlayOneShot(errorSound, 1f);
                }
            }
            else
            {
                // Any other named object counts as an obstacle hit. It shakes the camera and is
                // passed to removeObject.
                Camera.main.GetComponent<ShakeCameraEffect>().startShake(1f);
                managerObject.GetComponent<ObstacleSpawner>().removeObject(col.gameObject);
            }
        }
    }
}
