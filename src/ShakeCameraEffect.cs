/*
 * Shakes the camera for a given time: each frame it moves to a random point within intensidad of
 * where it stood, and when time runs out it goes back exactly there.
 */
using UnityEngine;

public class ShakeCameraEffect : MonoBehaviour
{
    public float intensidad = 0.2f;
    private float tiempoRestante;
    private Vector3 posicionOriginal;

    public void startShake(float tiempo)
    {
        // A shake that is still running keeps the place the camera stood before it.
        if (tiempoRestante <= 0f)
        {
            posicionOriginal = transform.position;
        }
        tiempoRestante = tiempo;
    }

    private void Update()
    {
        if (tiempoRestante > 0f)
        {
            tiempoRestante -= Time.deltaTime;
            if (tiempoRestante > 0f)
            {
                transform.position = posicionOriginal + Random.insideUnitSphere * intensidad;
            }
            else
            {
                // The last frame puts the camera back on the saved place instead of leaving an
                // offset.
                transform.position = posicionOriginal;
            }
        }
    }
}
