/*
 * Drives the game's scripts through one fixed session and prints a console line per step. Each
 * scene comes from Scenes, and a zero-second Engine.Frame then runs the new scripts' Start before
 * anything is tapped or hit. Taps are direct calls to controller methods, keys are released during
 * a frame, and hits go through Engine.Collide to both objects. Choices cross scenes only through
 * GlovalVars, and results are read back from the scene's texts and from PlayerPrefs.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Hace de motor: monta cada escena, pasa los fotogramas y entrega los toques, las teclas y los choques como un jugador
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        //Pantalla de controles: Escape vuelve al menú
        Scenes.Controles();
        Console.WriteLine("Controls screen: Escape");
        // This frame lasts zero seconds and only releases Escape, so the controls screen's Start
        // and Update run once with Time.deltaTime at 0.
        Engine.Frame(0, KeyCode.Escape);

        //Selección de coche
        CarSelectionController seleccion = Scenes.SeleccionCoche();
        Engine.Frame(0);
        VerSeleccion("Open the car selection", seleccion);
        seleccion.pulsoFlechaDerecha();
        VerSeleccion("Right arrow", seleccion);
        seleccion.pulsoCarLock();
        VerSeleccion("Tap the lock", seleccion);
        seleccion.pulsoYesUnlockCar();
        VerSeleccion("Yes, unlock it", seleccion);
        // The popup left open by the unlock decides the next tap; if neither window is active, no
        // popup button is pressed.
        if (seleccion.VentanaVerVideo.active)
        {
            seleccion.pulsoVerVideo();
            VerSeleccion("Watch the video", seleccion);
        }
        else if (seleccion.VentanaNoMoney.active)
        {
            seleccion.pulsoOkNoMoney();
            VerSeleccion("OK, no money", seleccion);
        }
        seleccion.pulsoFlechaIzquierda();
        VerSeleccion("Left arrow", seleccion);
        seleccion.pulsoBack();

        // A new scene clears the old objects, so the earlier controller is no longer framed and
        // the variable must take the new one.
        seleccion = Scenes.SeleccionCoche();
        Engine.Frame(0);
        VerSeleccion("Open the car selection again", seleccion);
        seleccion.pulsoColor(2);
        VerSeleccion("Third colour", seleccion);
        seleccion.pulsoOk();
        Console.WriteLine("OK: car " + GlovalVars.COCHE + ", colour " + GlovalVars.COLOR);

        //Arena elegida en la escena de selección de arena
        GlovalVars.ARENA = args.Length > 0 ? int.Parse(args[0]) : 1;
        GameController juego = Scenes.Arena();
        GameObject jugador = juego.Coches[GlovalVars.COCHE];
        Engine.Frame(0);
        Console.WriteLine("Start arena " + GlovalVars.ARENA + ": money " + juego.TxtMonedas.text + ", music " + (juego.musica.enabled ? "on" : "off")
            + ", car " + string.Join("/", juego.Coches.Where(c => c.active).Select(c => c.name)) + " painted " + Pintura(juego)
            + ", enemies " + juego.Enemigos.Count(e => e.active));
        Engine.Frame(1.5f);
        VerArena("1.5 s later", juego);
        foreach (string obstaculo in new[] { "Fardo", "Rueda", "Pared" })
        {
            Engine.Collide(jugador, GameObject.Find(obstaculo));
            Engine.Frame(1);
            VerArena("Hit " + obstaculo, juego);
        }
        juego.pulsoPause();
        // These ten seconds are scaled by whatever Time.timeScale the pause left, so the time
        // printed next shows how far the clock really moved.
        Engine.Frame(10);
        VerArena("Pause, 10 s later", juego);
        Engine.Frame(0, KeyCode.Escape);
        Engine.Frame(1);
        VerArena("Escape resumes", juego);

        // Where is lazy, so each enemy's active flag is checked only when the loop reaches it, and
        // an enemy switched off by earlier rams is skipped.
        foreach (GameObject enemigo in juego.Enemigos.Where(e => e.active))
        {
            for (int golpe = 1; golpe <= 3; golpe++)
            {
                Engine.Collide(jugador, enemigo);
                Engine.Frame(2);
                VerArena("Ram enemy " + (Array.IndexOf(juego.Enemigos, enemigo) + 1) + " (hit " + golpe + ")", juego);
            }
        }
        // Each read falls back when its key is absent: "--:--" for a best time never stored for
        // this arena, 0 for money.
        Console.WriteLine("Final time " + juego.TxtFinalTime.text + ", damage " + juego.TxtFinalDamage.text + ", prize " + juego.TxtFinalMoney.text
            + ", best time " + PlayerPrefs.GetString("BestTimeArena" + GlovalVars.ARENA, "--:--") + ", money " + PlayerPrefs.GetInt("money", 0) + " $");

        //Otra partida, sin sonido ni vibración, contra la pared hasta romper el coche
        juego.pulsoRestart();
        VerArena("Restart", juego);
        GlovalVars.tieneSonido = false;
        GlovalVars.tieneVibracion = false;
        juego = Scenes.Arena();
        Engine.Frame(0);
        Console.WriteLine("Start again: music " + (juego.musica.enabled ? "on" : "off"));
        while (!juego.ventanaGameOver.active)
        {
            // The car is looked up in the new scene, because jugador still points at the old
            // scene's car.
            Engine.Collide(juego.Coches[GlovalVars.COCHE], GameObject.Find("Pared"));
            Engine.Frame(1);
        }
        VerArena("Hit the wall until broken", juego);
        juego.pulsoExit();
    }

    private static void VerSeleccion(string paso, CarSelectionController c)
    {
        GameObject emergente = new[] { c.VentanaUnlockCar, c.VentanaUnlockColor, c.VentanaNoMoney, c.VentanaVerVideo }.FirstOrDefault(v => v.active);
        Console.WriteLine(paso + ": money " + c.TxtMonedas.text + ", car " + c.ImgCoche.sprite.name + (c.ImgCocheLock.enabled ? " behind " + c.ImgCocheLock.sprite.name : "")
            + ", colours " + string.Join("/", new[] { c.ImgColor1, c.ImgColor2, c.ImgColor3, c.ImgColor4 }.Select(i => i.sprite.name))
            + ", OK " + (c.ImgBtnOk.active ? "shown" : "hidden") + ", popup " + (emergente == null ? "none" : emergente.name));
    }

    /// <summary>
    /// Active windows are joined with "+", and an empty join prints "none". The damage fill runs
    /// from 0 to 1 and prints as a percentage with at most one decimal, so 0.333 gives 33.3 and 1
    /// gives 100. The broken-parts total includes the Linea piece, so a GT40 shows out of 10.
    /// </summary>
    private static void VerArena(string paso, GameController g)
    {
        string ventanas = string.Join("+", new[] { g.ventanaSuccess, g.ventanaGameOver, g.ventanaPaused, g.ventanaLoading }.Where(v => v.active).Select(v => v.name));
        GameObject[] rotas = Scenes.Rotas(g, GlovalVars.COCHE);
        Console.WriteLine(paso + ": time " + g.TxtTiempo.text + ", damage bar " + (g.DamageBar.fillAmount * 100).ToString("0.#") + "%, broken parts "
            + rotas.Count(p => p.active) + " of " + rotas.Length + ", enemies left " + GlovalVars.ENEMY_COUNTER + ", windows " + (ventanas == "" ? "none" : ventanas));
    }

    //Materiales de la primera parte del coche elegido
    private static string Pintura(GameController g)
    {
        // A part's first child is its mesh renderer, as Scenes builds it. As built, the names read
        // "cromo+pintura rojo", and the materials getter returns a copy, so reading it changes
        // nothing.
        GameObject parte = Scenes.Partes(g, GlovalVars.COCHE)[0];
        return string.Join("+", parte.transform.GetChild(0).GetComponent<Renderer>().materials.Select(m => m.name));
    }
}
