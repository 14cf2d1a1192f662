using UnityEngine;

public class ObstacleSpawner : MonoBehaviour
{
    public int score;

    // Takes the points off the score (a negative amount adds) and saves it for the next scene.
    public void restarPuntos(int puntos)
    {
        score -= puntos;
        PlayerPrefs.SetInt("PlayerScoreLevel1", score);
    }

    public void removeObject(GameObject obj)
    {
        Destroy(obj);
    }
}
