using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Vehicles.Car;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Las escenas del ejemplo, con el motor de stubs/: Start y Update pasan con Engine.Frame, los botones se pulsan a mano
public class DerbyTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this reset runs before each one.
    /// </summary>
    public DerbyTests()
    {
        // Only the in-memory dictionary is replaced and the file is left alone, so each test
        // starts with no money, no unlocked cars and no best times.
        PlayerPrefs.DeleteAll();
        GlovalVars.COCHE = GlovalVars.COLOR = GlovalVars.ENEMY_COUNTER = 0;
        GlovalVars.ARENA = 1;
        GlovalVars.DAMAGE = 0;
        GlovalVars.GAME_OVER = GlovalVars.SUCCESS = false;
        GlovalVars.tieneSonido = GlovalVars.tieneVibracion = true;
        SceneManager.lastLoaded = null;
        // With internet on, a shortage of money takes the video branch unless a test switches it
        // off.
        AndroidNativeFunctions.internet = true;
    }

    /// <summary>
    /// A zero-second frame runs every script's Start (and one Update) without moving the clock.
    /// </summary>
    private static CarSelectionController Abrir()
    {
        CarSelectionController c = Scenes.SeleccionCoche();
        Engine.Frame(0);
        return c;
    }

    /// <summary>
    /// The zero-length frame starts the match with the clock still at 00:00.
    /// </summary>
    private static GameController Empezar()
    {
        GameController g = Scenes.Arena();
        Engine.Frame(0);
        return g;
    }

    /// <summary>
    /// An enemy goes down at the player's third hit, so three collisions from the chosen car knock
    /// it out; each Collide sends OnCollisionEnter to both objects.
    /// </summary>
    private static void Derribar(GameController g, GameObject enemigo)
    {
        for (int i = 0; i < 3; i++)
        {
            Engine.Collide(g.Coches[GlovalVars.COCHE], enemigo);
        }
    }

    /// <summary>
    /// The one frame of `segundos` sets the final time, so Ganar(70) ends at "01:10".
    /// </summary>
    private static GameController Ganar(float segundos)
    {
        GameController g = Empezar();
        Engine.Frame(segundos);
        // Only enemies the arena switched on are knocked down; inactive ones are skipped.
        foreach (GameObject enemigo in g.Enemigos.Where(e => e.active))
        {
            Derribar(g, enemigo);
        }
        // A zero-length frame lets Update react to the win without adding time.
        Engine.Frame(0);
        return g;
    }

    /// <summary>
    /// Turns sprites and materials into their names so that arrays compare as strings.
    /// </summary>
    private static string[] Nombres(params Object[] objetos) => objetos.Select(o => o.name).ToArray();

    [Fact]
    public void OpeningCarSelectionShowsMoneyTheGT40AndRegistersTheListener()
    {
        // Money is read from the "money" key and shown with " $".
        PlayerPrefs.SetInt("money", 300);
        CarSelectionController c = Abrir();
        Assert.Equal("300 $", c.TxtMonedas.text);
        Assert.DoesNotContain(new[] { c.VentanaUnlockCar, c.VentanaUnlockColor, c.VentanaNoMoney, c.VentanaVerVideo }, v => v.active);
        Assert.Equal("GT40 azul", c.ImgCoche.sprite.name);
        Assert.Equal(new[] { "azul", "rojo", "negro", "morado" }, Nombres(c.ImgColor1.sprite, c.ImgColor2.sprite, c.ImgColor3.sprite, c.ImgColor4.sprite));
        Assert.True(c.ImgBtnOk.active);
        // The controller registers itself as the reward listener; Find only sees active objects.
        Assert.Same(c, GameObject.Find("AdMobVideoReward").GetComponent<AdMobVideoRewardScript>().Listener);
    }

    [Fact]
    public void ArrowsWrapAroundAndShowLocksOfLockedCars()
    {
        // A 1 under "ModeloCoche" plus a car's index marks that car unlocked; here it is car 3,
        // which is reached by wrapping left from car 0.
        PlayerPrefs.SetInt("ModeloCoche3", 1);
        CarSelectionController c = Abrir();
        c.pulsoFlechaDerecha();
        Assert.Equal("Ford Sierra azul", c.ImgCoche.sprite.name);
        Assert.Equal(new[] { "azul", "verde", "blanco", "negro" }, Nombres(c.ImgColor1.sprite, c.ImgColor2.sprite, c.ImgColor3.sprite, c.ImgColor4.sprite));
        Assert.True(c.ImgCocheLock.enabled);
        Assert.Equal("Ford Sierra lock", c.ImgCocheLock.sprite.name);
        // A locked car hides the Ok button.
        Assert.False(c.ImgBtnOk.active);

        c.pulsoFlechaIzquierda();
        c.pulsoFlechaIzquierda();
        Assert.Equal("Muscle Car azul", c.ImgCoche.sprite.name);
        Assert.False(c.ImgCocheLock.enabled);
        Assert.True(c.ImgBtnOk.active);

        c.pulsoFlechaDerecha();
        Assert.Equal("GT40 azul", c.ImgCoche.sprite.name);
        Assert.True(c.ImgBtnOk.active);
    }

    [Fact]
    public void PickingAColourShowsTheCarInIt()
    {
        CarSelectionController c = Abrir();
        c.pulsoColor(3);
        Assert.Equal("GT40 morado", c.ImgCoche.sprite.name);
    }

    [Fact]
    public void UnlockingWithEnoughMoneyPays1000AndUnlocks()
    {
        // Unlocking costs 1000, so 2000 drops to 1000. The colour lock of car 2 then spends the
        // other 1000 and sets ModeloCoche2, leaving 0.
        PlayerPrefs.SetInt("money", 2000);
        CarSelectionController c = Abrir();
        c.pulsoFlechaDerecha();
        c.pulsoCarLock();
        Assert.True(c.VentanaUnlockCar.active);
        c.pulsoYesUnlockCar();
        Assert.False(c.VentanaUnlockCar.active);
        Assert.Equal("1000 $", c.TxtMonedas.text);
        Assert.False(c.ImgCocheLock.enabled);
        Assert.True(c.ImgBtnOk.active);

        c.pulsoFlechaDerecha();
        c.pulsoLockColor(0);
        Assert.Equal(0, PlayerPrefs.GetInt("money", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("ModeloCoche2", 0));
    }

    [Fact]
    public void TooLittleMoneyOpensTheVideoPopupWithInternetAndTheNoMoneyOneWithout()
    {
        // 500 is under the 1000 price. With internet the video offer opens, without it the
        // no-money window does, and neither costs money or removes the lock.
        PlayerPrefs.SetInt("money", 500);
        CarSelectionController c = Abrir();
        c.pulsoFlechaDerecha();
        c.pulsoCarLock();
        c.pulsoYesUnlockCar();
        Assert.True(c.VentanaVerVideo.active);
        Assert.False(c.VentanaNoMoney.active);
        c.pulsoCancelVerVideo();
        Assert.False(c.VentanaVerVideo.active);

        AndroidNativeFunctions.internet = false;
        c.pulsoLockColor(0);
        Assert.True(c.VentanaNoMoney.active);
        c.pulsoOkNoMoney();
        Assert.False(c.VentanaNoMoney.active);
        Assert.Equal(500, PlayerPrefs.GetInt("money", 0));
        Assert.True(c.ImgCocheLock.enabled);
    }

    [Fact]
    public void AnOpenPopupBlocksArrowsColoursAndOk()
    {
        // While the unlock window is open, arrows, colours and Ok do nothing: the car stays and no
        // scene loads.
        CarSelectionController c = Abrir();
        c.pulsoCarLock();
        c.pulsoFlechaDerecha();
        c.pulsoFlechaIzquierda();
        c.pulsoColor(1);
        c.pulsoOk();
        Assert.Equal("GT40 azul", c.ImgCoche.sprite.name);
        Assert.Null(SceneManager.lastLoaded);

        c.pulsoNoUnlockCar();
        Assert.False(c.VentanaUnlockCar.active);
        c.pulsoFlechaDerecha();
        Assert.Equal("Ford Sierra azul", c.ImgCoche.sprite.name);
    }

    [Fact]
    public void WatchingALoadedVideoPays250Once()
    {
        CarSelectionController c = Abrir();
        GameObject.Find("AdMobVideoReward").GetComponent<AdMobVideoRewardScript>().videoLoaded = true;
        c.pulsoVerVideo();
        Assert.Equal("250 $", c.TxtMonedas.text);
        Assert.Equal(250, PlayerPrefs.GetInt("money", 0));
    }

    [Fact]
    public void WithNoVideoLoadedAnInterstitialPays250AndWithoutInternetNothing()
    {
        // With internet but no loaded video, 250 is still paid; with internet off, a second press
        // adds nothing.
        CarSelectionController c = Abrir();
        c.pulsoVerVideo();
        Assert.Equal(250, PlayerPrefs.GetInt("money", 0));

        AndroidNativeFunctions.internet = false;
        c.pulsoVerVideo();
        Assert.Equal(250, PlayerPrefs.GetInt("money", 0));
    }

    [Fact]
    public void OkGoesToTheArenaSelectionOnlyWithAFreeOrUnlockedCar()
    {
        // Car 1 is locked, so Ok loads nothing.
        CarSelectionController c = Abrir();
        c.pulsoFlechaDerecha();
        c.pulsoOk();
        Assert.Null(SceneManager.lastLoaded);

        c.pulsoFlechaIzquierda();
        c.pulsoColor(1);
        // Ok stores the chosen car and colour in GlovalVars for the next scenes.
        c.pulsoOk();
        Assert.Equal(0, GlovalVars.COCHE);
        Assert.Equal(1, GlovalVars.COLOR);
        Assert.Equal("ArenaSelection", SceneManager.lastLoaded);
    }

    [Fact]
    public void BackOrEscapeLeavesCarSelectionAndControlsForTheMainMenu()
    {
        CarSelectionController c = Abrir();
        // Escape counts as released only during this frame's Update.
        Engine.Frame(0, KeyCode.Escape);
        Assert.Equal("MenuPrincipal", SceneManager.lastLoaded);
        SceneManager.lastLoaded = null;
        c.pulsoBack();
        Assert.Equal("MenuPrincipal", SceneManager.lastLoaded);

        ControlsController controles = Scenes.Controles();
        // lastLoaded is cleared before each action so that each assert sees only that action's
        // scene.
        SceneManager.lastLoaded = null;
        Engine.Frame(0, KeyCode.Escape);
        Assert.Equal("MenuPrincipal", SceneManager.lastLoaded);
        SceneManager.lastLoaded = null;
        controles.pulsoBack();
        Assert.Equal("MenuPrincipal", SceneManager.lastLoaded);
    }

    [Fact]
    public void StartingAMatchSetsUpTheChosenCarEnemiesAndWindows()
    {
        // These values, left over from an earlier match, must be reset when the match starts. Car
        // 1 in colour 2 is the white Ford Sierra, and arena 2 switches on two enemies.
        GlovalVars.COCHE = 1;
        GlovalVars.COLOR = 2;
        GlovalVars.ARENA = 2;
        GlovalVars.DAMAGE = 50;
        GlovalVars.SUCCESS = true;
        GlovalVars.tieneSonido = false;
        Time.timeScale = 0;
        PlayerPrefs.SetInt("money", 40);

        GameController g = Empezar();
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, GlovalVars.DAMAGE);
        Assert.False(GlovalVars.SUCCESS);
        Assert.DoesNotContain(new[] { g.ventanaSuccess, g.ventanaGameOver, g.ventanaPaused, g.ventanaLoading }, v => v.active);
        Assert.Equal("40 $", g.TxtMonedas.text);
        Assert.False(g.musica.enabled);
        Assert.Equal(new[] { false, true, false, false }, g.Coches.Select(c => c.active));
        Assert.Equal(2, g.Enemigos.Count(e => e.active));
        Assert.Equal(2, GlovalVars.ENEMY_COUNTER);

        // Slot 0 of each part's renderer holds chrome and slot 1 the paint of the chosen colour.
        Material[] pintura = g.SIERRAPartes[0].transform.GetChild(0).GetComponent<Renderer>().materials;
        Assert.Equal(new[] { "cromo", "Ford Sierra blanco" }, Nombres(pintura));
        Assert.Equal("linea blanco", g.SIERRAPartesRotas[7].transform.GetChild(0).GetComponent<Renderer>().materials[1].name);
        Assert.Same(g.SIERRAMateriales[2], g.SIERRAPartesRotas[0].transform.GetChild(0).GetComponent<Renderer>().materials[1]);
        Assert.DoesNotContain(g.SIERRAPartesRotas, p => p.active);
    }

    [Fact]
    public void TheClockRunsOnScaledTimeAndFullDamageEndsTheMatch()
    {
        GameController g = Empezar();
        // 65 seconds reads "01:05": whole minutes, then the seconds left over.
        Engine.Frame(65);
        Assert.Equal("01:05", g.TxtTiempo.text);

        GlovalVars.DAMAGE = 25;
        Engine.Frame(1);
        // The damage bar fills at damage / 100, so 25 gives 0.25.
        Assert.Equal(0.25f, g.DamageBar.fillAmount);
        Assert.False(g.ventanaGameOver.active);

        GlovalVars.DAMAGE = 100;
        Engine.Frame(1);
        Assert.True(g.ventanaGameOver.active);
        // The clock stops at game over: 65 + 1 + 1 reads "01:07", and these ten seconds do not
        // count.
        Engine.Frame(10);
        Assert.Equal("01:07", g.TxtTiempo.text);
    }

    [Fact]
    public void EachCarBreaksItsOwnPartsAtEachDamageLevel()
    {
        // Each row gives a car's count of broken parts at each damage in `danos`; car 0 shows 6
        // broken parts at damage 25. Each broken part shown must match an intact part hidden.
        int[][] rotasPorCoche = { new[] { 0, 3, 6, 8, 10 }, new[] { 0, 3, 5, 7, 8 }, new[] { 0, 3, 5, 7, 8 }, new[] { 0, 3, 5, 7, 10 } };
        float[] danos = { 1, 1.5f, 25, 45, 70 };
        for (int coche = 0; coche < 4; coche++)
        {
            GlovalVars.COCHE = coche;
            GameController g = Empezar();
            GameObject[] partes = Scenes.Partes(g, coche);
            GameObject[] rotas = Scenes.Rotas(g, coche);
            for (int nivel = 0; nivel < danos.Length; nivel++)
            {
                GlovalVars.DAMAGE = danos[nivel];
                Engine.Frame(1);
                Assert.Equal(rotasPorCoche[coche][nivel], rotas.Count(p => p.active));
                Assert.Equal(rotasPorCoche[coche][nivel], partes.Count(p => !p.active));
            }
        }
    }

    [Fact]
    public void HitsDamageThePlayerByWhatIsHit()
    {
        // Damage adds up by what is hit: a bale +1, a wheel +2.5, a wall +3, an enemy +5, and an
        // object with any other name nothing. That gives 1, 3.5, 6.5, 11.5 and 11.5.
        GameController g = Empezar();
        GameObject jugador = g.Coches[0];
        (GameObject obstaculo, float dano)[] golpes =
        {
            (GameObject.Find("Fardo"), 1), (GameObject.Find("Rueda"), 3.5f), (GameObject.Find("Pared"), 6.5f), (g.Enemigos[0], 11.5f), (new GameObject("Arbol"), 11.5f)
        };
        foreach ((GameObject obstaculo, float dano) in golpes)
        {
            Engine.Collide(jugador, obstaculo);
            Assert.Equal(dano, GlovalVars.DAMAGE);
        }
    }

    [Fact]
    public void AnEnemyGoesDownOnceAtThePlayersThirdHitAndTheLastOneWins()
    {
        // An enemy's hits against a wall do not count toward its three. The player's third hit
        // switches off its AI and lowers the counter from 2 to 1, a fourth hit changes nothing,
        // and SUCCESS comes only when the last enemy falls.
        GlovalVars.ARENA = 2;
        GameController g = Empezar();
        GameObject enemigo = g.Enemigos[0];
        for (int i = 0; i < 3; i++)
        {
            Engine.Collide(enemigo, GameObject.Find("Pared"));
        }
        Engine.Collide(g.Coches[0], enemigo);
        Engine.Collide(g.Coches[0], enemigo);
        Assert.Equal(2, GlovalVars.ENEMY_COUNTER);
        Assert.True(enemigo.GetComponent<CarAIControl>().enabled);

        Engine.Collide(g.Coches[0], enemigo);
        Assert.False(enemigo.GetComponent<CarAIControl>().enabled);
        Assert.Equal(1, GlovalVars.ENEMY_COUNTER);
        Engine.Collide(g.Coches[0], enemigo);
        Assert.Equal(1, GlovalVars.ENEMY_COUNTER);
        Assert.False(GlovalVars.SUCCESS);

        Derribar(g, g.Enemigos[1]);
        Assert.True(GlovalVars.SUCCESS);
    }

    [Fact]
    public void WinningShowsTheResultSavesTheBestTimeAndPaysOnce()
    {
        // Arena 1 has one enemy, whose three hits give 15% damage. The prize is 250, and the time
        // is saved as "mm:ss" under BestTimeArena1.
        GameController g = Ganar(70);
        Assert.True(g.ventanaSuccess.active);
        Assert.Equal("01:10", g.TxtFinalTime.text);
        Assert.Equal("15%", g.TxtFinalDamage.text);
        Assert.Equal("250 $", g.TxtFinalMoney.text);
        Assert.Equal("01:10", PlayerPrefs.GetString("BestTimeArena1", "--:--"));
        // A further frame must not pay the prize again.
        Engine.Frame(1);
        Assert.Equal(250, PlayerPrefs.GetInt("money", 0));
    }

    [Fact]
    public void OnlyAShorterTimeReplacesTheBestTime()
    {
        // A best time is replaced only by a shorter one: 00:50 beats 01:05 and 00:40 beats 00:50,
        // but 00:45 does not beat 00:40.
        PlayerPrefs.SetString("BestTimeArena1", "01:05");
        Ganar(50);
        Assert.Equal("00:50", PlayerPrefs.GetString("BestTimeArena1", "--:--"));
        Ganar(40);
        Assert.Equal("00:40", PlayerPrefs.GetString("BestTimeArena1", "--:--"));
        Ganar(45);
        Assert.Equal("00:40", PlayerPrefs.GetString("BestTimeArena1", "--:--"));
    }

    [Fact]
    public void EachArenaHasItsEnemiesAndItsPrize()
    {
        for (int arena = 1; arena <= 3; arena++)
        {
            // Clearing between arenas leaves only that arena's prize: arena n has n enemies and
            // pays 250 × n.
            PlayerPrefs.DeleteAll();
            GlovalVars.ARENA = arena;
            GameController g = Ganar(10);
            Assert.Equal(arena, g.Enemigos.Count(e => e.active));
            Assert.Equal(250 * arena + " $", g.TxtFinalMoney.text);
            Assert.Equal(250 * arena, PlayerPrefs.GetInt("money", 0));
        }
    }

    [Fact]
    public void PauseStopsTimeUntilResumedAndRestartOrExitLoadTheirScene()
    {
        GameController g = Empezar();
        // Pausing zeroes the time scale, so a five-second frame adds nothing because deltaTime is
        // seconds × timeScale.
        g.pulsoPause();
        Assert.True(g.ventanaPaused.active);
        Engine.Frame(5);
        Assert.Equal("00:00", g.TxtTiempo.text);
        Engine.Frame(0, KeyCode.Escape);
        Assert.False(g.ventanaPaused.active);
        Assert.Equal(1, Time.timeScale);

        g.pulsoPause();
        g.pulsoResume();
        Assert.False(g.ventanaPaused.active);
        Assert.Equal(1, Time.timeScale);

        // Restart shows the loading window and loads "Game"; Exit loads the main menu.
        g.pulsoRestart();
        Assert.True(g.ventanaLoading.active);
        Assert.Equal("Game", SceneManager.lastLoaded);
        g.pulsoExit();
        Assert.Equal("MenuPrincipal", SceneManager.lastLoaded);
    }
}
