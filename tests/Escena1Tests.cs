/*
 * Plays scene 1 through Juego's commands and checks the score, the +1 text, the arrows, the error
 * sounds and the camera shake. Each test starts with Juego.Escena1, whose scene load unloads the
 * previous test's objects and makes a new spawner with score 0, while PlayerPrefs carries over.
 * Time passes only through Juego.Esperar in frames of 1/60 s, so each asserted timing is a frame
 * count.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Escena1Tests
{
    // What the engine printed while the action ran: sounds, objects created, the game quitting.
    public static string Salida(Action accion)
    {
        // The old writer is restored in finally, so a failing action does not leave Console.Out
        // captured for later tests.
        TextWriter antes = Console.Out;
        StringWriter salida = new StringWriter();
        Console.SetOut(salida);
        try
        {
            accion();
        }
        finally
        {
            Console.SetOut(antes);
        }
        return salida.ToString();
    }

    static float Y(Image imagen)
    {
        return imagen.GetComponent<RectTransform>().anchoredPosition.y;
    }

    [Fact]
    public void PasarOCogerSumaDiezUnaVezYMuestraElMasUno()
    {
        Juego.Escena1();
        // The apple is placed at x 1 so the explosion's position can be told apart from the
        // origin.
        new GameObject("Apple").transform.position = new Vector3(1f, 0f, 5f);
        Juego.Golpear("Apple");
        // The same apple touched again before it is gone.
        Juego.Golpear("Apple");
        Assert.Equal(10, Juego.spawner.score);
        Assert.True(Juego.jugador.masuno.enabled);
        Assert.Equal(1, Juego.jugador.masuno.fontSize);
        Assert.Equal(1f, GameObject.Find("Explosion(Clone)").transform.position.x);

        // This runs 18 frames, and destroys happen at the end of each frame, so Apple is gone by
        // then.
        Juego.Esperar(0.3f);
        Assert.Null(GameObject.Find("Apple"));
        Assert.InRange(Juego.jugador.masuno.fontSize, 2, 199);
        Juego.Esperar(1f);
        Assert.False(Juego.jugador.masuno.enabled);

        Juego.Golpear("ObjetoSuperado");
        Assert.Equal(20, Juego.spawner.score);
        Assert.Equal(20, PlayerPrefs.GetInt("PlayerScoreLevel1"));
    }

    [Fact]
    public void LasFlechasSeSeparanYSeOcultan()
    {
        Juego.Escena1();
        Juego.Golpear("Subir");
        Image subir = Juego.jugador.imagenSubir, bajar = Juego.jugador.imagenBajar;
        Assert.True(subir.enabled);
        Assert.False(bajar.enabled);
        Assert.Equal(62f, Y(subir));
        Juego.Esperar(1f);
        Assert.Null(GameObject.Find("Subir"));
        // The heights are compared to one decimal place because the arrows move a little each
        // frame.
        Assert.Equal(92f, Y(subir), 1);
        Assert.Equal(-30f, Y(bajar), 1);

        Juego.Golpear("Bajar");
        Assert.True(bajar.enabled);
        Assert.False(subir.enabled);
        Assert.Equal(62f, Y(bajar));
        Juego.Esperar(2.1f);
        Assert.False(bajar.enabled);
    }

    [Fact]
    public void UnaPistaNuevaReiniciaElTiempoDeLasFlechas()
    {
        Juego.Escena1();
        Juego.Golpear("Subir");
        // The second hit comes at 1.5 s. One second later the arrow still shows and 2.1 s later it
        // is hidden, so the timer restarted from the second hit instead of running on from the
        // first.
        Juego.Esperar(1.5f);
        Juego.Golpear("Subir");
        Juego.Esperar(1f);
        Assert.True(Juego.jugador.imagenSubir.enabled);
        Juego.Esperar(1.1f);
        Assert.False(Juego.jugador.imagenSubir.enabled);
    }

    [Fact]
    public void ElBordeSuenaUnaVezCadaMedioSegundoYElCaminoNoHaceNada()
    {
        Juego.Escena1();
        Vector3 camara = Camera.main.transform.position;
        string salida = Salida(() =>
        {
            Juego.Golpear("Camino");
            Juego.Golpear("BordeCamino");
            Juego.Golpear("BordeCamino2");
            Juego.Esperar(0.4f);
            Juego.Golpear("BordeCamino");
            Juego.Esperar(0.2f);
            Juego.Golpear("BordeCamino2");
        });
        // Splitting on the phrase gives one piece more than the number of times it occurs, so
        // these five contacts must give two sounds.
        Assert.Equal(2, salida.Split("sound: error").Length - 1);
        Assert.Equal(0, Juego.spawner.score);
        // An unchanged camera shows that no shake began.
        Assert.Equal(camara, Camera.main.transform.position);
        Assert.NotNull(GameObject.Find("Camino"));
    }

    [Fact]
    public void UnObstaculoSacudeLaCamaraYDesaparece()
    {
        Juego.Escena1();
        Vector3 camara = Camera.main.transform.position;
        Juego.Golpear("Roca");
        Juego.Esperar(0.5f);
        Assert.NotEqual(camara, Camera.main.transform.position);
        Assert.Null(GameObject.Find("Roca"));
        Juego.Esperar(0.6f);
        // 1.1 s after the hit the shake is over and the camera stands exactly where it began.
        Assert.Equal(camara, Camera.main.transform.position);
        Assert.Equal(0, Juego.spawner.score);
    }
}
