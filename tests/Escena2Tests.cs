/*
 * Drives the watering scene through a simulated clock and reported sensor gestures, then checks
 * score text, reel angle, hose scale, panels and instruction text at each stage. Most tests store
 * a first-level score, start the scene and wait out the intro before sending any gesture. Jugar
 * skips whole stages by waiting one stage plus the walk after it. The stages run in order:
 * unwinding the hose, watering the vines, winding the hose back and picking grapes; after that the
 * score is saved and the next scene loads. The constants tie every wait to those timings, so they
 * must change with the scene's durations.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class Escena2Tests
{
    /// <summary>
    /// Intro is the wait before the hose and score appear (the intro test sees them off at 2.9 s
    /// and on at 3.1 s), Fase is one stage and Paseo the walk after it; the Fase/2 waits rely on
    /// each stage changing arm or side at its midpoint.
    /// </summary>
    const float Intro = 3.1f, Fase = 45f, Paseo = 3.1f;

    static Escena2Presentation P { get { return Juego.presentacion; } }

    // The sensor reports the gesture and one frame runs.
    static void Hacer(KinectGestures.Gestures gesto)
    {
        Juego.Gesto(gesto);
        // One 60 Hz frame is advanced so the scene handles the gesture before the test reads the
        // score.
        Juego.Esperar(1f / 60f);
    }

    static void Empezar(string nivel)
    {
        // Zeroed first so a carried score from another test cannot leak in, and every count below
        // starts at 0.
        PlayerPrefs.SetInt("PlayerScoreLevel1", 0);
        Juego.Escena2(nivel);
        Juego.Esperar(Intro);
    }

    // Plays the scene on Facil until the walk to the vines, back to the hose or to the grapes ends.
    static void Jugar(int fases)
    {
        Empezar("Facil");
        // Each pass waits one stage plus its walk, so Jugar(1) lands at watering, Jugar(2) at
        // winding and Jugar(3) at picking grapes.
        for (int i = 0; i < fases; i++)
            Juego.Esperar(Fase + Paseo);
    }

    static float Carrete()
    {
        // Euler z comes back in 0 to 360 degrees, so one unwind step of −45° reads as 315 and one
        // wind step reads as 45.
        return Juego.soporte.transform.rotation.eulerAngles.z;
    }

    [Fact]
    public void ElIntroLeeElNivelYLuegoMuestraPuntosYManguera()
    {
        PlayerPrefs.SetInt("PlayerScoreLevel1", 7);
        Juego.Escena2("Medio");
        // 2.9 s is just under Intro and the extra 0.2 s is just past it, bracketing the moment the
        // intro ends.
        Juego.Esperar(2.9f);
        Assert.False(Juego.manguera.enabled);
        Assert.False(P.tiempoRegarPanel.activeSelf);
        Juego.Esperar(0.2f);
        Assert.Equal("7 Puntos", P.puntuacion.text);
        Assert.True(Juego.manguera.enabled);
        Assert.True(P.tiempoRegarPanel.activeSelf);
        // Medio shows 01:30, while Facil shows 00:44 one second into a 45 s stage, so the timer
        // length depends on the level.
        Assert.Equal("01:30", P.tiempoRegar.text);
    }

    [Fact]
    public void LaPuntuacionDeLaEscena1SigueEnLaEscena2()
    {
        Juego.Escena1();
        // The apple hit followed by the passed marker gives 20 points, and scene two must read
        // that score back.
        Juego.Golpear("Apple");
        Juego.Esperar(0.1f);
        Juego.Golpear("ObjetoSuperado");
        Juego.Escena2("Facil");
        Juego.Esperar(Intro);
        Assert.Equal("20 Puntos", P.puntuacion.text);
    }

    [Fact]
    public void DesenrollarGiraElCarreteYEncogeLaManguera()
    {
        Empezar("Facil");
        Hacer(KinectGestures.Gestures.RotationRightAntiClock);
        Assert.Equal("1 Puntos", P.puntuacion.text);
        Assert.True(P.masuno.enabled);
        Assert.Equal(315f, Carrete(), 3);
        // Each unwind step shrinks the hose's x scale by half of 0.015, taking it from 1 to
        // 0.9925.
        Assert.Equal(1f - 0.015f / 2, Juego.manguera.transform.localScale.x, 5);
        Juego.Esperar(1f);
        Assert.False(P.masuno.enabled);
        Assert.Equal("00:44", P.tiempoRegar.text);

        // The output captured during the first half must contain the hands sound cue, and by the
        // midpoint the background has switched to the left side.
        string salida = Escena1Tests.Salida(() => Juego.Esperar(Fase / 2));
        Assert.Contains("sound: manos", salida);
        Assert.True(P.fondoIzquierda.activeSelf);
        Assert.False(P.fondoDerecha.activeSelf);

        Juego.Esperar(Fase / 2);
        Assert.False(Juego.manguera.enabled);
        Assert.False(P.tiempoRegarPanel.activeSelf);
        Assert.Equal("Riega el viñedo", P.InstructionsText.text);
        Assert.True(P.hose.activeSelf);
    }

    [Fact]
    public void SoloCuentanLosGestosQueElPasoRegistroDespuesDelIntro()
    {
        PlayerPrefs.SetInt("PlayerScoreLevel1", 0);
        Juego.Escena2("Facil");
        // This gesture is sent during the intro and must be ignored: afterwards the reel is still
        // at 0 and the score at 0.
        Hacer(KinectGestures.Gestures.RotationRightAntiClock);
        Juego.Esperar(Intro);
        // The wrong arm, a swipe and a pick do not score during the unwind stage.
        Hacer(KinectGestures.Gestures.RotationLeftAntiClock);
        Hacer(KinectGestures.Gestures.SwipeUp);
        Hacer(KinectGestures.Gestures.PickLeft);
        Assert.Equal("0 Puntos", P.puntuacion.text);
        Assert.Equal(0f, Carrete(), 3);
        Hacer(KinectGestures.Gestures.RotationRightAntiClock);
        Assert.Equal("1 Puntos", P.puntuacion.text);
    }

    [Fact]
    public void APartirDeLaMitadDesenrollaElBrazoIzquierdo()
    {
        Empezar("Facil");
        // This point is 0.1 s past the midpoint, so the stage now wants the left arm and a
        // right-arm rotation scores nothing.
        Juego.Esperar(Fase / 2 + 0.1f);
        Hacer(KinectGestures.Gestures.RotationRightAntiClock);
        Assert.Equal("0 Puntos", P.puntuacion.text);
        Hacer(KinectGestures.Gestures.RotationLeftAntiClock);
        Assert.Equal("1 Puntos", P.puntuacion.text);
        Assert.Equal(315f, Carrete(), 3);
    }

    [Fact]
    public void RegarSubeYColoreaLasVinasYMueveLaCamara()
    {
        Jugar(1);
        Assert.True(P.chorrillo.activeSelf);
        // The camera rig starts watering at y 1 and is at y 2 once the second half is under way.
        Assert.Equal(1f, P.animatorController.transform.position.y);
        Color antes = P.vines.GetComponentsInChildren<Renderer>()[0].materials[1].color;
        for (int i = 0; i < 3; i++)
            Hacer(KinectGestures.Gestures.SwipeUp);
        // After three swipes the third vine still has its old colour. The fourth swipe raises the
        // vines to y 0.2 and sets red to 25/255.
        Assert.Equal(antes, P.vines.GetComponentsInChildren<Renderer>()[2].materials[1].color);
        Hacer(KinectGestures.Gestures.SwipeUp);
        Assert.Equal("4 Puntos", P.puntuacion.text);
        Assert.Equal(0.2f, P.vines.transform.position.y, 4);
        Assert.Equal(25f / 255f, P.vines.GetComponentsInChildren<Renderer>()[2].materials[1].color.r, 4);

        Juego.Esperar(Fase / 2);
        // Only one of these two swipes adds a point, and within half a second the rig starts
        // moving.
        Hacer(KinectGestures.Gestures.SwipeUp);
        Hacer(KinectGestures.Gestures.SwipeLeft);
        Assert.Equal("5 Puntos", P.puntuacion.text);
        Vector3 rig = P.animatorController.transform.position;
        Assert.Equal(2f, rig.y);
        Juego.Esperar(0.5f);
        Assert.NotEqual(rig, P.animatorController.transform.position);

        Juego.Esperar(Fase / 4);
        // In the last quarter a right swipe scores, and when the stage ends the spray is hidden.
        Hacer(KinectGestures.Gestures.SwipeRight);
        Assert.Equal("6 Puntos", P.puntuacion.text);
        Juego.Esperar(Fase / 4);
        Assert.Equal("Enrolla la manguera", P.InstructionsText.text);
        Assert.False(P.chorrillo.activeSelf);
    }

    [Fact]
    public void EnrollarGiraElCarreteAlReves()
    {
        Jugar(2);
        Assert.True(Juego.manguera.enabled);
        // Winding is the mirror of unwinding: the reel turns +45° and the hose grows by half of
        // 0.015.
        Hacer(KinectGestures.Gestures.RotationRightClock);
        Assert.Equal("1 Puntos", P.puntuacion.text);
        Assert.Equal(45f, Carrete(), 3);
        Assert.Equal(1f + 0.015f / 2, Juego.manguera.transform.localScale.x, 5);
        Juego.Esperar(Fase / 2);
        // After the midpoint only one of the two clockwise rotations adds a point.
        Hacer(KinectGestures.Gestures.RotationRightClock);
        Hacer(KinectGestures.Gestures.RotationLeftClock);
        Assert.Equal("2 Puntos", P.puntuacion.text);
        Juego.Esperar(Fase / 2);
        Assert.Equal("Recoge las uvas", P.InstructionsText.text);
        Assert.False(Juego.manguera.enabled);
    }

    [Fact]
    public void CogerUvasLasEchaAlCuboYCambiaDeMano()
    {
        Jugar(3);
        Transform cubo = GameObject.Find("CuboUvas(Clone)").transform;
        Assert.NotNull(GameObject.Find("RacimoUvas(Clone)"));
        // The pick comes after this wait. The picked bunch then drops below y −7, a new one
        // appears 1 unit further along x, and the bucket moves right of its start.
        Juego.Esperar(1.5f);
        Hacer(KinectGestures.Gestures.PickLeft);
        Assert.Equal("1 Puntos", P.puntuacion.text);
        Transform racimo = P.racimoUvasObjecto;
        Juego.Esperar(1.5f);
        // A Unity object that has been destroyed converts to false.
        Assert.False(racimo.gameObject);
        Assert.True(racimo.position.y < -7f);
        Assert.Equal(racimo.position.x + 1f, P.racimoUvasObjecto.position.x, 3);
        Assert.True(cubo.position.x > 40.44359f + 1f);

        Juego.Esperar(Fase / 2);
        Hacer(KinectGestures.Gestures.PickLeft);
        Juego.Esperar(1.5f);
        // After the midpoint the rig is near x 81 with the bunch at 80.8, and a right-hand pick
        // brings the score to 3.
        Assert.Equal(81f, P.animatorController.transform.position.x, 0);
        Assert.Equal(80.8f, P.racimoUvasObjecto.position.x, 3);
        Hacer(KinectGestures.Gestures.PickRight);
        Assert.Equal("3 Puntos", P.puntuacion.text);
    }

    [Fact]
    public void AlAcabarGuardaLaPuntuacionYPasaALaEscenaSiguiente()
    {
        Jugar(3);
        Juego.Esperar(1.5f);
        Hacer(KinectGestures.Gestures.PickLeft);
        // A full stage's wait ends the scene. The score is saved as the second level's, the level
        // name is recorded and the breathing scene becomes active.
        Juego.Esperar(Fase);
        Assert.Equal("¡Listo!", P.InstructionsText.text);
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerScoreLevel2"));
        Assert.Equal("Escena_Regar", PlayerPrefs.GetString("Loaded_Level"));
        Assert.Equal("Escena_Respiraciones", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("Ethan"));
        Assert.Null(GameObject.Find("KinectController_old"));
    }

    [Fact]
    public void EscapeSaleDelJuego()
    {
        Empezar("Facil");
        bool salir = false;
        Action alSalir = () => salir = true;
        // The exit is observed through Application.quitting, and the handler is detached before
        // the assert so it is not left attached for later tests.
        Application.quitting += alSalir;
        Juego.Esperar(1f);
        // Waiting alone must not quit; only the Escape key does.
        Assert.False(salir);
        Input.PressKey(KeyCode.Escape);
        Juego.Esperar(1f / 60f);
        Application.quitting -= alSalir;
        Assert.True(salir);
    }
}
