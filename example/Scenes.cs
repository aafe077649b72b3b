/*
 * Builds each scene's objects and fills the controllers' fields with them. Every builder begins
 * with Engine.NewScene, so only the scene just built is framed and searched. Sprites and materials
 * take their names from the shared Colores table. Each car's colour indexes are written twice,
 * once for its selection sprites and once for its arena materials, so the two lists must agree.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;

/// <summary>
/// Monta los objetos de cada escena como los une el inspector de Unity
/// </summary>
public static class Scenes
{
    /// <summary>
    /// A colour number indexes this table: 0 is azul, 3 naranja and 6 morado.
    /// </summary>
    public static readonly string[] Colores = { "azul", "rojo", "verde", "naranja", "blanco", "negro", "morado" };

    //Pantalla de controles
    public static ControlsController Controles()
    {
        Engine.NewScene();
        return new GameObject("ControlsController").AddComponent<ControlsController>();
    }

    //Pantalla de selección de coche
    public static CarSelectionController SeleccionCoche()
    {
        Engine.NewScene();
        new GameObject("AdMobVideoReward").AddComponent<AdMobVideoRewardScript>();

        CarSelectionController c = new GameObject("CarSelectionController").AddComponent<CarSelectionController>();
        c.TxtMonedas = Nuevo<Text>("TxtMonedas");
        c.ImgCoche = Nuevo<Image>("ImgCoche");
        c.ImgCocheLock = Nuevo<Image>("ImgCocheLock");
        c.ImgBtnOk = new GameObject("ImgBtnOk");
        c.ImgColor1 = Nuevo<Image>("ImgColor1");
        c.ImgColor2 = Nuevo<Image>("ImgColor2");
        c.ImgColor3 = Nuevo<Image>("ImgColor3");
        c.ImgColor4 = Nuevo<Image>("ImgColor4");

        // Every GameObject starts active, so these popups count as shown until a script switches
        // them off.
        c.VentanaUnlockCar = new GameObject("VentanaUnlockCar");
        c.VentanaUnlockColor = new GameObject("VentanaUnlockColor");
        c.VentanaNoMoney = new GameObject("VentanaNoMoney");
        c.VentanaVerVideo = new GameObject("VentanaVerVideo");

        c.Colores = Colores.Select(color => new Sprite { name = color }).ToArray();
        c.LockGT40 = new Sprite { name = "GT40 lock" };
        // Indexes 0, 1, 5 and 6 give "GT40 azul", "GT40 rojo", "GT40 negro" and "GT40 morado", one
        // per colour slot. The GT40 arena car below uses the same four.
        c.ModelosGT40 = Modelos("GT40", 0, 1, 5, 6);
        c.LockFordSierra = new Sprite { name = "Ford Sierra lock" };
        c.ModelosFordSierra = Modelos("Ford Sierra", 0, 2, 4, 5);
        c.LockGTO = new Sprite { name = "GTO lock" };
        c.ModelosGTO = Modelos("GTO", 0, 3, 4, 6);
        c.LockMuscleCar = new Sprite { name = "Muscle Car lock" };
        c.ModelosMuscleCar = Modelos("Muscle Car", 0, 3, 4, 5);
        return c;
    }

    //Arena: el coche elegido, los enemigos y los obstáculos
    public static GameController Arena()
    {
        Engine.NewScene();
        GameController g = new GameObject("GameController").AddComponent<GameController>();
        g.TxtTiempo = Nuevo<Text>("TxtTiempo");
        g.TxtMonedas = Nuevo<Text>("TxtMonedas");
        g.TxtFinalTime = Nuevo<Text>("TxtFinalTime");
        g.TxtFinalDamage = Nuevo<Text>("TxtFinalDamage");
        g.TxtFinalMoney = Nuevo<Text>("TxtFinalMoney");

        g.ventanaSuccess = new GameObject("ventanaSuccess");
        g.ventanaGameOver = new GameObject("ventanaGameOver");
        g.ventanaPaused = new GameObject("ventanaPaused");
        g.ventanaLoading = new GameObject("ventanaLoading");

        // Coches, Partes and Rotas list the cars in this order, so GlovalVars.COCHE picks the same
        // car in each. Part counts of 9, 7, 7 and 9 become 10, 8, 8 and 10 objects once the Linea
        // piece is added.
        g.Coches = new[]
        {
            Coche("GT40", 9, out g.GT40Partes, out g.GT40PartesRotas, out g.GT40Materiales, 0, 1, 5, 6),
            Coche("Ford Sierra", 7, out g.SIERRAPartes, out g.SIERRAPartesRotas, out g.SIERRAMateriales, 0, 2, 4, 5),
            Coche("GTO", 7, out g.GTOPartes, out g.GTOPartesRotas, out g.GTOMateriales, 0, 3, 4, 6),
            Coche("Muscle Car", 9, out g.MUSCLECARPartes, out g.MUSCLECARPartesRotas, out g.MUSCLECARMateriales, 0, 3, 4, 5)
        };

        g.DecoradoArena = new[] { new GameObject("Fardo"), new GameObject("Rueda"), new GameObject("Pared") };
        g.Enemigos = new GameObject[3];
        for (int i = 0; i < g.Enemigos.Length; i++)
        {
            // All three enemies share one name, so a Find by that name returns the first active
            // one.
            g.Enemigos[i] = new GameObject("IA_GT40");
            g.Enemigos[i].AddComponent<IACollisionController>();
            g.Enemigos[i].AddComponent<CarAIControl>();
        }

        g.DamageBar = Nuevo<Image>("DamageBar");
        g.musica = Nuevo<AudioSource>("Musica");
        return g;
    }

    //Partes y partes rotas del coche con ese número
    public static GameObject[] Partes(GameController g, int coche)
    {
        // The index must be 0 to 3; any other value throws IndexOutOfRangeException.
        return new[] { g.GT40Partes, g.SIERRAPartes, g.GTOPartes, g.MUSCLECARPartes }[coche];
    }

    public static GameObject[] Rotas(GameController g, int coche)
    {
        return new[] { g.GT40PartesRotas, g.SIERRAPartesRotas, g.GTOPartesRotas, g.MUSCLECARPartesRotas }[coche];
    }

    private static T Nuevo<T>(string nombre) where T : Component, new()
    {
        return new GameObject(nombre).AddComponent<T>();
    }

    //Un dibujo en blanco por cada color del coche, con el nombre de lo que muestra
    private static Sprite[] Modelos(string coche, params int[] colores)
    {
        return colores.Select(i => new Sprite { name = coche + " " + Colores[i] }).ToArray();
    }

    //Coche del jugador: sus partes pintadas de rojo y una Linea, las mismas rotas, y un material por color
    private static GameObject Coche(string nombre, int numPartes, out GameObject[] partes, out GameObject[] rotas, out Material[] materiales, params int[] colores)
    {
        GameObject coche = new GameObject(nombre) { tag = "Player" };
        coche.AddComponent<PlayerCollisionController>();
        // Whole and broken parts form two parallel lists of equal length under the same car. They
        // differ only by the " rota" suffix, and all of them start active.
        partes = Partes(coche, nombre, numPartes, "");
        rotas = Partes(coche, nombre, numPartes, " rota");
        // Each colour index gets one material, named like the sprites, so index 3 gives "GTO
        // naranja".
        materiales = colores.Select(i => new Material(nombre + " " + Colores[i])).ToArray();
        return coche;
    }

    private static GameObject[] Partes(GameObject coche, string nombre, int numPartes, string estado)
    {
        // The extra last slot holds the Linea piece. With numPartes 9, slots 0 to 8 are "GT40
        // parte 0" to "GT40 parte 8" and slot 9 is "Linea GT40", each followed by " rota" in the
        // broken list.
        GameObject[] partes = new GameObject[numPartes + 1];
        for (int i = 0; i < partes.Length; i++)
        {
            bool linea = i == numPartes;
            partes[i] = new GameObject((linea ? "Linea " + nombre : nombre + " parte " + i) + estado);
            partes[i].transform.SetParent(coche.transform);

            // The renderer sits on its own child object, named after the part plus " malla", so a
            // part's materials are reached through GetChild(0).
            Renderer malla = Nuevo<Renderer>(partes[i].name + " malla");
            // Chrome comes first, then red paint, or white for the Linea piece; setting the array
            // replaces the whole list.
            malla.materials = new[] { new Material("cromo"), new Material(linea ? "linea blanco" : "pintura rojo") };
            malla.transform.SetParent(partes[i].transform);
        }
        return partes;
    }
}
