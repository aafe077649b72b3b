/*
 * Runs one match of the arena game. Start resets timeScale and the shared end flags, hides every
 * popup, shows the saved money, turns on the arena's enemies and the chosen car, and repaints that
 * car's intact and broken part sets with the chosen colour material. Update then advances the
 * clock, fills the damage bar, and swaps intact parts for broken ones in four one-shot stages as
 * GlovalVars.DAMAGE rises. It also watches GAME_OVER and SUCCESS to freeze time, open the matching
 * window and, on success, save a best time and pay money through PlayerPrefs. The public pulso
 * methods pause, resume, reload or leave the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Componente del GameController
/// </summary>
public class GameController : MonoBehaviour
{
    //Intefaz
    [Header("Interfaz")]
    public Text TxtTiempo;
    /// <summary>
    /// Set once in Start from the PlayerPrefs key "money", defaulting to 0, followed by " $".
    /// </summary>
    public Text TxtMonedas;
    /// <summary>
    /// Filled on success with the same "MM:SS" text the running clock shows on that frame.
    /// </summary>
    public Text TxtFinalTime;
    /// <summary>
    /// Filled on success with GlovalVars.DAMAGE plus a percent sign, using the float's default
    /// string form: 37.5 becomes "37.5%".
    /// </summary>
    public Text TxtFinalDamage;
    /// <summary>
    /// Filled on success with the fixed reward for the arena: "250 $", "500 $" or "750 $".
    /// </summary>
    public Text TxtFinalMoney;

    //Ventanas emergentes
    [Header("Emergentes")]
    public GameObject ventanaSuccess;// Referencia a la ventana de partida superada
    /// <summary>
    /// Opened on every frame while GlovalVars.GAME_OVER is true. Nothing in this class hides it
    /// again.
    /// </summary>
    public GameObject ventanaGameOver;// Referencia a la ventana de game over
    public GameObject ventanaPaused;// Referencia a la ventana del menú pausa
    /// <summary>
    /// Shown only by pulsoRestart, just before the asynchronous scene load starts. Start hides it.
    /// </summary>
    public GameObject ventanaLoading;// Referencia a la ventana de loading

    //Coches del juego
    [Header("Coches Juego")]
    public GameObject[] Coches;

    //Vehículo seleccionado en el juego - GT40
    [Header("GT40")]
    public GameObject[] GT40Partes;
    /// <summary>
    /// Broken counterparts of GT40Partes, paired by index: entry i is turned on when GT40Partes[i]
    /// is turned off. The last entry of each array is also swapped as a pair at every stage. The
    /// GT40 stages reach indices 0 to 8, so both arrays need at least nine entries.
    /// </summary>
    public GameObject[] GT40PartesRotas;
    /// <summary>
    /// Paint materials indexed by GlovalVars.COLOR. Every car uses the same index, so each car's
    /// material array needs an entry at that position.
    /// </summary>
    public Material[] GT40Materiales;

    //Vehículo seleccionado en el juego - Ford Sierra
    [Header("Ford Sierra")]
    public GameObject[] SIERRAPartes;
    /// <summary>
    /// Paired by index with SIERRAPartes, like the GT40 arrays. The Sierra stages reach indices 0
    /// to 6, so both arrays need at least seven entries.
    /// </summary>
    public GameObject[] SIERRAPartesRotas;
    /// <summary>
    /// Indexed by GlovalVars.COLOR, in the same way as GT40Materiales.
    /// </summary>
    public Material[] SIERRAMateriales;

    //Vehículo seleccionado en el juego - GTO
    [Header("GTO")]
    public GameObject[] GTOPartes;
    /// <summary>
    /// Paired by index with GTOPartes. The GTO stages reach indices 0 to 6, so both arrays need at
    /// least seven entries.
    /// </summary>
    public GameObject[] GTOPartesRotas;
    /// <summary>
    /// Indexed by GlovalVars.COLOR, in the same way as GT40Materiales.
    /// </summary>
    public Material[] GTOMateriales;

    //Vehículo seleccionado en el juego - MUSCLE CAR
    [Header("Muscle Car")]
    public GameObject[] MUSCLECARPartes;
    /// <summary>
    /// Paired by index with MUSCLECARPartes. The muscle car stages reach indices 0 to 8, as the
    /// GT40 stages do, so both arrays need at least nine entries.
    /// </summary>
    public GameObject[] MUSCLECARPartesRotas;
    /// <summary>
    /// Indexed by GlovalVars.COLOR, in the same way as GT40Materiales.
    /// </summary>
    public Material[] MUSCLECARMateriales;

    //Decorado Arena
    [Header("Decorado")]
    public GameObject[] DecoradoArena;

    //Enemigos Arena
    [Header("Enemigos")]
    public GameObject[] Enemigos;

    //Interfaz
    [Header("Enemigos")]
    public Image DamageBar;
    public float damage = 0f;

    //Sound
    [Header("Sound")]
    public AudioSource musica;

    //Flags
    private bool veoEmergente = false;
    /// <summary>
    /// Set on the first frame that success is handled. Update keeps running every frame while
    /// timeScale is 0, so without this flag the best time and the money reward would be written
    /// again on every frame.
    /// </summary>
    private bool haCobrado = false;

    //Estados daño coches
    private bool damageLevel1 = false;
    /// <summary>
    /// Together with damageLevel1 above, there is one flag per damage stage. Each flag makes its
    /// stage's part swap run only once, and nothing in this class clears them for the rest of the
    /// scene.
    /// </summary>
    private bool damageLevel2 = false;
    private bool damageLevel3 = false;
    private bool damageLevel4 = false;

    private int numObstaculos = 1;
    /// <summary>
    /// Start overwrites this with 1, 2 or 3 for arenas 1 to 3. Any other ARENA value keeps the
    /// default of 3.
    /// </summary>
    private int numEnemigos = 3;

    //Tiempo
    private float Tiempo = 0;
    /// <summary>
    /// Whole minutes and whole seconds of Tiempo, recomputed every frame. The success branch
    /// compares them with the stored best time.
    /// </summary>
    private float minutes;
    private float seconds; 

    //Variable para saber si el tiempo debe aumentar  
    private bool DebeAumentar = true;  



    // Use this for initialization
    void Start()
    {
        //Siempre al comenzar el juego el timeScale debe estar a 1
        Time.timeScale = 1;

        //Variable a 0 al comenzar el juego
        GlovalVars.DAMAGE = 0f;

        //Variables GameOver y Success a false
        GlovalVars.GAME_OVER = false;
        // Time.timeScale and these static fields keep their values across scene loads. Pause, game
        // over and success leave timeScale at 0, so the reset above stops a reloaded match from
        // starting frozen. Clearing both end flags stops Update from opening a popup on its first
        // frame.
        GlovalVars.SUCCESS = false;

        //Ocultamos todas las ventanas emergentes
        this.ventanaSuccess.SetActive(false);
        // All four popups start hidden. Update and the pulso methods open them later.
        this.ventanaGameOver.SetActive(false);
        this.ventanaPaused.SetActive(false);
        this.ventanaLoading.SetActive(false);

        //Dinero del jugador
        this.TxtMonedas.text = PlayerPrefs.GetInt("money", 0) + " $";

        //Permitir musica en el juego
        if(GlovalVars.tieneSonido)
            musica.enabled = true;
        else
            musica.enabled = false;

        //Colocamos el número de enemigos
        for (int i = 0; i < this.Enemigos.Length; i++)
        {
            // Every enemy is turned off first, so only the first numEnemigos entries end up
            // active, whatever state the scene holds them in.
            Enemigos[i].SetActive(false);
        }

        // Arena 1, 2 or 3 maps to that many enemies. For example, ARENA 2 activates Enemigos[0]
        // and Enemigos[1].
        switch (GlovalVars.ARENA)
        {
            case 1:
                this.numEnemigos = 1;
                break;

            case 2:
                this.numEnemigos = 2;
                break;

            case 3:
                this.numEnemigos = 3;
                break;
        }

        // Publishes the starting enemy count through the shared static field.
        GlovalVars.ENEMY_COUNTER = this.numEnemigos;

        // Enemigos must hold at least numEnemigos entries, or the indexing below throws.
        for (int i = 0; i < this.numEnemigos; i++)
        {
            Enemigos[i].SetActive(true);
        }

        //Seleccionamos el coche del jugador
        for (int i = 0; i < this.Coches.Length; i++)
        {
            // All cars are turned off, then only the one at index GlovalVars.COCHE is turned on.
            // COCHE must therefore be a valid index into Coches.
            Coches[i].SetActive(false);
        }

        this.Coches[GlovalVars.COCHE].SetActive(true);

        // Cases 0 to 3 each recolour one car's two part sets with the same procedure on different
        // arrays. Any other COCHE value skips recolouring and also leaves the broken parts in the
        // state the scene gave them.
        switch (GlovalVars.COCHE)
        {
            //En caso de que sea el GT40
            case 0:

                // For each intact part, every direct child is scanned unless the part's own name
                // contains "Linea". The test is on the part, not the child, so all children of a
                // "Linea" part keep their materials.
                for (int i = 0; i < this.GT40Partes.Length; i++)
                {
                    for (int j = 0; j < this.GT40Partes[i].transform.childCount; j++)
                    {
                        if (!this.GT40Partes[i].name.Contains("Linea"))
                        {
                            // Each scanned child must carry a Renderer, because
                            // GetComponent<Renderer>() is used without a null check. This k loop
                            // only decides whether some slot holds a colour name; the block inside
                            // replaces all such slots at once.
                            for (int k = 0; k < this.GT40Partes[i].transform.GetChild(j).GetComponent<Renderer>().materials.Length; k++)
                            {
                                // A slot counts as paint when its material name contains one of
                                // seven colour words. The match is a case-sensitive substring
                                // search, so "rojo_metal" matches but "Rojo" does not.
                                if (this.GT40Partes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("azul") ||
                                    this.GT40Partes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("rojo") ||
                                    this.GT40Partes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("verde") ||
                                    this.GT40Partes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("naranja") ||
                                    this.GT40Partes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("blanco") ||
                                    this.GT40Partes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("negro") ||
                                    this.GT40Partes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("morado")
                                    )
                                {
                                    // Renderer.materials returns a copy of the array. The slots
                                    // are therefore changed in this local array, which is then
                                    // written back whole.
                                    Material[] _tempMat = this.GT40Partes[i].transform.GetChild(j).GetComponent<Renderer>().materials;

                                    // Every paint slot on this child is replaced, not just slot k.
                                    // For example, slots [rojo, cristal, rojo] become [chosen,
                                    // cristal, chosen].
                                    for (int l = 0; l < _tempMat.Length; l++)
                                    {
                                        if (_tempMat[l].name.Contains("azul") ||
                                            _tempMat[l].name.Contains("rojo") ||
                                            _tempMat[l].name.Contains("verde") ||
                                            _tempMat[l].name.Contains("naranja") ||
                                            _tempMat[l].name.Contains("blanco") ||
                                            _tempMat[l].name.Contains("negro") ||
                                            _tempMat[l].name.Contains("morado"))
                                        {
                                            _tempMat[l] = GT40Materiales[GlovalVars.COLOR];
                                        }
                                    }

                                    // Without this assignment, the edits made to the copied array
                                    // would never reach the renderer.
                                    this.GT40Partes[i].transform.GetChild(j).GetComponent<Renderer>().materials = _tempMat;

                                }
                            }
                        }
                    }
                }



                // The broken set gets the same colour, so a piece swapped in later matches the
                // intact body around it.
                for (int i = 0; i < this.GT40PartesRotas.Length; i++)
                {
                    for (int j = 0; j < this.GT40PartesRotas[i].transform.childCount; j++)
                    {
                        if (!this.GT40PartesRotas[i].name.Contains("Linea"))
                        {
                            for (int k = 0; k < this.GT40PartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials.Length; k++)
                            {
                                if (this.GT40PartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("azul") ||
                                    this.GT40PartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("rojo") ||
                                    this.GT40PartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("verde") ||
                                    this.GT40PartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("naranja") ||
                                    this.GT40PartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("blanco") ||
                                    this.GT40PartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("negro") ||
                                    this.GT40PartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("morado")
                                    )
                                {
                                    Material[] _tempMat = this.GT40PartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials;

                                    for (int l = 0; l < _tempMat.Length; l++)
                                    {
                                        if (_tempMat[l].name.Contains("azul") ||
                                            _tempMat[l].name.Contains("rojo") ||
                                            _tempMat[l].name.Contains("verde") ||
                                            _tempMat[l].name.Contains("naranja") ||
                                            _tempMat[l].name.Contains("blanco") ||
                                            _tempMat[l].name.Contains("negro") ||
                                            _tempMat[l].name.Contains("morado"))
                                        {
                                            _tempMat[l] = GT40Materiales[GlovalVars.COLOR];
                                        }
                                    }

                                    this.GT40PartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials = _tempMat;

                                }
                            }
                        }
                    }

                    // Each broken part is hidden after recolouring. The damage stages in Update
                    // turn it on when needed.
                    this.GT40PartesRotas[i].SetActive(false);

                }                

                break;

            //En caso de que sea el Ford Sierra
            case 1:

                // The same recolour procedure as the GT40 case, using the Sierra arrays and
                // SIERRAMateriales.
                for (int i = 0; i < this.SIERRAPartes.Length; i++)
                {
                    for (int j = 0; j < this.SIERRAPartes[i].transform.childCount; j++)
                    {
                        if (!this.SIERRAPartes[i].name.Contains("Linea"))
                        {
                            for (int k = 0; k < this.SIERRAPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials.Length; k++)
                            {
                                if (this.SIERRAPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("azul") ||
                                    this.SIERRAPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("rojo") ||
                                    this.SIERRAPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("verde") ||
                                    this.SIERRAPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("naranja") ||
                                    this.SIERRAPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("blanco") ||
                                    this.SIERRAPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("negro") ||
                                    this.SIERRAPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("morado")
                                    )
                                {
                                    Material[] _tempMat = this.SIERRAPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials;

                                    for (int l = 0; l < _tempMat.Length; l++)
                                    {
                                        if (_tempMat[l].name.Contains("azul") ||
                                            _tempMat[l].name.Contains("rojo") ||
                                            _tempMat[l].name.Contains("verde") ||
                                            _tempMat[l].name.Contains("naranja") ||
                                            _tempMat[l].name.Contains("blanco") ||
                                            _tempMat[l].name.Contains("negro") ||
                                            _tempMat[l].name.Contains("morado"))
                                        {
                                            _tempMat[l] = SIERRAMateriales[GlovalVars.COLOR];
                                        }
                                    }

                                    this.SIERRAPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials = _tempMat;

                                }
                            }
                        }
                    }
                }

                // The broken Sierra parts are recoloured the same way, then hidden below.
                for (int i = 0; i < this.SIERRAPartesRotas.Length; i++)
                {
                    for (int j = 0; j < this.SIERRAPartesRotas[i].transform.childCount; j++)
                    {
                        if (!this.SIERRAPartesRotas[i].name.Contains("Linea"))
                        {
                            for (int k = 0; k < this.SIERRAPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials.Length; k++)
                            {
                                if (this.SIERRAPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("azul") ||
                                    this.SIERRAPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("rojo") ||
                                    this.SIERRAPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("verde") ||
                                    this.SIERRAPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("naranja") ||
                                    this.SIERRAPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("blanco") ||
                                    this.SIERRAPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("negro") ||
                                    this.SIERRAPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("morado")
                                    )
                                {
                                    Material[] _tempMat = this.SIERRAPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials;

                                    for (int l = 0; l < _tempMat.Length; l++)
                                    {
                                        if (_tempMat[l].name.Contains("azul") ||
                                            _tempMat[l].name.Contains("rojo") ||
                                            _tempMat[l].name.Contains("verde") ||
                                            _tempMat[l].name.Contains("naranja") ||
                                            _tempMat[l].name.Contains("blanco") ||
                                            _tempMat[l].name.Contains("negro") ||
                                            _tempMat[l].name.Contains("morado"))
                                        {
                                            _tempMat[l] = SIERRAMateriales[GlovalVars.COLOR];
                                        }
                                    }

                                    this.SIERRAPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials = _tempMat;

                                }
                            }
                        }
                    }

                    this.SIERRAPartesRotas[i].SetActive(false);

                }

                break;

            //En caso de que sea el GTO
            case 2:

                // The GTO version of the same procedure, using GTOMateriales.
                for (int i = 0; i < this.GTOPartes.Length; i++)
                {
                    for (int j = 0; j < this.GTOPartes[i].transform.childCount; j++)
                    {
                        if (!this.GTOPartes[i].name.Contains("Linea"))
                        {
                            for (int k = 0; k < this.GTOPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials.Length; k++)
                            {
                                if (this.GTOPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("azul") ||
                                    this.GTOPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("rojo") ||
                                    this.GTOPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("verde") ||
                                    this.GTOPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("naranja") ||
                                    this.GTOPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("blanco") ||
                                    this.GTOPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("negro") ||
                                    this.GTOPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("morado")
                                    )
                                {
                                    Material[] _tempMat = this.GTOPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials;

                                    for (int l = 0; l < _tempMat.Length; l++)
                                    {
                                        if (_tempMat[l].name.Contains("azul") ||
                                            _tempMat[l].name.Contains("rojo") ||
                                            _tempMat[l].name.Contains("verde") ||
                                            _tempMat[l].name.Contains("naranja") ||
                                            _tempMat[l].name.Contains("blanco") ||
                                            _tempMat[l].name.Contains("negro") ||
                                            _tempMat[l].name.Contains("morado"))
                                        {
                                            _tempMat[l] = GTOMateriales[GlovalVars.COLOR];
                                        }
                                    }

                                    this.GTOPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials = _tempMat;

                                }
                            }
                        }
                    }
                }

                for (int i = 0; i < this.GTOPartesRotas.Length; i++)
                {
                    for (int j = 0; j < this.GTOPartesRotas[i].transform.childCount; j++)
                    {
                        if (!this.GTOPartesRotas[i].name.Contains("Linea"))
                        {
                            for (int k = 0; k < this.GTOPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials.Length; k++)
                            {
                                if (this.GTOPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("azul") ||
                                    this.GTOPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("rojo") ||
                                    this.GTOPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("verde") ||
                                    this.GTOPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("naranja") ||
                                    this.GTOPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("blanco") ||
                                    this.GTOPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("negro") ||
                                    this.GTOPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("morado")
                                    )
                                {
                                    Material[] _tempMat = this.GTOPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials;

                                    for (int l = 0; l < _tempMat.Length; l++)
                                    {
                                        if (_tempMat[l].name.Contains("azul") ||
                                            _tempMat[l].name.Contains("rojo") ||
                                            _tempMat[l].name.Contains("verde") ||
                                            _tempMat[l].name.Contains("naranja") ||
                                            _tempMat[l].name.Contains("blanco") ||
                                            _tempMat[l].name.Contains("negro") ||
                                            _tempMat[l].name.Contains("morado"))
                                        {
                                            _tempMat[l] = GTOMateriales[GlovalVars.COLOR];
                                        }
                                    }

                                    this.GTOPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials = _tempMat;

                                }
                            }
                        }
                    }

                    this.GTOPartesRotas[i].SetActive(false);

                }  

                break;

            //En caso de que sea el Muscle Car
            case 3:

                // The muscle car version, using MUSCLECARMateriales. As in every case, the broken
                // parts end up recoloured and inactive.
                for (int i = 0; i < this.MUSCLECARPartes.Length; i++)
                {
                    for (int j = 0; j < this.MUSCLECARPartes[i].transform.childCount; j++)
                    {
                        if (!this.MUSCLECARPartes[i].name.Contains("Linea"))
                        {
                            for (int k = 0; k < this.MUSCLECARPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials.Length; k++)
                            {
                                if (this.MUSCLECARPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("azul") ||
                                    this.MUSCLECARPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("rojo") ||
                                    this.MUSCLECARPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("verde") ||
                                    this.MUSCLECARPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("naranja") ||
                                    this.MUSCLECARPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("blanco") ||
                                    this.MUSCLECARPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("negro") ||
                                    this.MUSCLECARPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("morado")
                                    )
                                {
                                    Material[] _tempMat = this.MUSCLECARPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials;

                                    for (int l = 0; l < _tempMat.Length; l++)
                                    {
                                        if (_tempMat[l].name.Contains("azul") ||
                                            _tempMat[l].name.Contains("rojo") ||
                                            _tempMat[l].name.Contains("verde") ||
                                            _tempMat[l].name.Contains("naranja") ||
                                            _tempMat[l].name.Contains("blanco") ||
                                            _tempMat[l].name.Contains("negro") ||
                                            _tempMat[l].name.Contains("morado"))
                                        {
                                            _tempMat[l] = MUSCLECARMateriales[GlovalVars.COLOR];
                                        }
                                    }

                                    this.MUSCLECARPartes[i].transform.GetChild(j).GetComponent<Renderer>().materials = _tempMat;

                                }
                            }
                        }
                    }
                }

                for (int i = 0; i < this.MUSCLECARPartesRotas.Length; i++)
                {
                    for (int j = 0; j < this.MUSCLECARPartesRotas[i].transform.childCount; j++)
                    {
                        if (!this.MUSCLECARPartesRotas[i].name.Contains("Linea"))
                        {
                            for (int k = 0; k < this.MUSCLECARPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials.Length; k++)
                            {
                                if (this.MUSCLECARPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("azul") ||
                                    this.MUSCLECARPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("rojo") ||
                                    this.MUSCLECARPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("verde") ||
                                    this.MUSCLECARPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("naranja") ||
                                    this.MUSCLECARPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("blanco") ||
                                    this.MUSCLECARPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("negro") ||
                                    this.MUSCLECARPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials[k].name.Contains("morado")
                                    )
                                {
                                    Material[] _tempMat = this.MUSCLECARPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials;

                                    for (int l = 0; l < _tempMat.Length; l++)
                                    {
                                        if (_tempMat[l].name.Contains("azul") ||
                                            _tempMat[l].name.Contains("rojo") ||
                                            _tempMat[l].name.Contains("verde") ||
                                            _tempMat[l].name.Contains("naranja") ||
                                            _tempMat[l].name.Contains("blanco") ||
                                            _tempMat[l].name.Contains("negro") ||
                                            _tempMat[l].name.Contains("morado"))
                                        {
                                            _tempMat[l] = MUSCLECARMateriales[GlovalVars.COLOR];
                                        }
                                    }

                                    this.MUSCLECARPartesRotas[i].transform.GetChild(j).GetComponent<Renderer>().materials = _tempMat;

                                }
                            }
                        }
                    }

                    this.MUSCLECARPartesRotas[i].SetActive(false);

                }  

                break;

        }      
        

    }

    // Update is called once per frame
    void Update()
    {
        //Se pulsa ESC para salir del modo pausa
        if (Input.GetKeyUp(KeyCode.Escape) && this.veoEmergente && this.ventanaPaused.active)
        {
            // Escape only closes the pause window. It needs veoEmergente set and the pause window
            // active, so it does nothing on the game-over or success screens even though
            // veoEmergente is true there. Setting timeScale back to 1 lets physics and the clock
            // run again.
            Time.timeScale = 1;
            this.veoEmergente = false;
            this.ventanaPaused.SetActive(false);
        }
        

        //Contador de tiempo

        if (DebeAumentar) Tiempo += Time.deltaTime;
        //ASí no bajamos del 0
        else if (Tiempo <= 0)
        {
            // DebeAumentar starts true, so the clock normally counts up by Time.deltaTime. In
            // count-down mode it subtracts each frame. On the first frame at or below zero it only
            // switches back to counting up and leaves Tiempo unchanged that frame.
            DebeAumentar = true;
        }
        else Tiempo -= Time.deltaTime;

        // Time.deltaTime is scaled by timeScale, so the clock stands still while a popup has set
        // timeScale to 0. Example: Tiempo 125.7 gives minutes = Floor(2.095) = 2 and seconds =
        // Floor(125.7 % 60) = Floor(5.7) = 5.
        minutes = Mathf.Floor(Tiempo / 60);
        seconds = Mathf.Floor(Tiempo % 60);

        // The placeholders 00 and 01 are simply arguments 0 and 1, each padded to at least two
        // digits. The example above shows "02:05".
        TxtTiempo.text = string.Format("{00:00}:{01:00}", minutes, seconds);

        // Damage is read as a percentage: a DAMAGE of 45 fills the bar to 0.45.
        this.DamageBar.fillAmount = GlovalVars.DAMAGE / 100;

        // Reaching 100 sets GAME_OVER here, before the status check at the end of this same frame,
        // so the game-over window opens on the frame the threshold is crossed.
        if (GlovalVars.DAMAGE >= 100)
        {
            GlovalVars.GAME_OVER = true;
        }

        // Damage stages for each car. Cases 0 to 3 mirror each other and differ only in their
        // arrays and in how many leading parts each stage breaks.
        switch (GlovalVars.COCHE)
        {
            //En caso de que sea el GT40
            case 0:

                // The else-if chain splits damage into (1,20], (20,40], (40,60] and (60,100]. The
                // later tests repeat "> 20", but any value up to 40 has already been taken by the
                // second branch. A DAMAGE of 1 or less, or above 100, changes nothing here.
                if (GlovalVars.DAMAGE > 1 && GlovalVars.DAMAGE <= 20)
                {
                    // Each stage fires only once, guarded by its own flag.
                    if (!this.damageLevel1)
                    {
                        this.damageLevel1 = true;

                        // Stage 1 swaps parts 0 and 1, plus the last part of each array. Every
                        // stage starts again from index 0, so a jump that skips stages still
                        // breaks all earlier parts. For example, going from 0 straight to 50
                        // damage runs only stage 3, which swaps parts 0 to 6.
                        for (int i = 0; i < 2; i++)
                        {
                            this.GT40Partes[i].SetActive(false);
                            this.GT40PartesRotas[i].SetActive(true);
                        }

                        // The last entry is swapped at every stage. Repeating the swap leaves it
                        // as it is, since it is already broken after the first stage that runs.
                        this.GT40Partes[this.GT40Partes.Length - 1].SetActive(false);
                        this.GT40PartesRotas[this.GT40PartesRotas.Length - 1].SetActive(true);

                    }
                }
                else if(GlovalVars.DAMAGE>20 && GlovalVars.DAMAGE<=40)
                {
                    // Stage 2 for the GT40 breaks parts 0 to 4.
                    if (!this.damageLevel2)
                    {
                        this.damageLevel2 = true;

                        for (int i = 0; i < 5; i++)
                        {
                            this.GT40Partes[i].SetActive(false);
                            this.GT40PartesRotas[i].SetActive(true);
                        }

                        this.GT40Partes[this.GT40Partes.Length - 1].SetActive(false);
                        this.GT40PartesRotas[this.GT40PartesRotas.Length - 1].SetActive(true);

                    }
                }
                else if (GlovalVars.DAMAGE > 20 && GlovalVars.DAMAGE <= 60)
                {
                    // Reached only for damage in (40,60]. It breaks parts 0 to 6.
                    if (!this.damageLevel3)
                    {
                        this.damageLevel3 = true;

                        for (int i = 0; i < 7; i++)
                        {
                            this.GT40Partes[i].SetActive(false);
                            this.GT40PartesRotas[i].SetActive(true);
                        }

                        this.GT40Partes[this.GT40Partes.Length - 1].SetActive(false);
                        this.GT40PartesRotas[this.GT40PartesRotas.Length - 1].SetActive(true);

                    }
                }
                else if (GlovalVars.DAMAGE > 20 && GlovalVars.DAMAGE <= 100)
                {
                    // Reached for damage in (60,100]. It breaks parts 0 to 8, which is why both
                    // GT40 arrays need nine entries.
                    if (!this.damageLevel4)
                    {
                        this.damageLevel4 = true;

                        for (int i = 0; i < 9; i++)
                        {
                            this.GT40Partes[i].SetActive(false);
                            this.GT40PartesRotas[i].SetActive(true);
                        }

                        this.GT40Partes[this.GT40Partes.Length - 1].SetActive(false);
                        this.GT40PartesRotas[this.GT40PartesRotas.Length - 1].SetActive(true);

                    }
                }    

                break;

            //En caso de que sea el Ford Sierra
            case 1:

                // The Sierra breaks 2, 4, 6 and then 7 leading parts per stage. It uses the same
                // damage ranges and once-only flags as the GT40.
                if (GlovalVars.DAMAGE > 1 && GlovalVars.DAMAGE <= 20)
                {
                    if (!this.damageLevel1)
                    {
                        this.damageLevel1 = true;

                        for (int i = 0; i < 2; i++)
                        {
                            this.SIERRAPartes[i].SetActive(false);
                            this.SIERRAPartesRotas[i].SetActive(true);
                        }

                        this.SIERRAPartes[this.SIERRAPartes.Length - 1].SetActive(false);
                        this.SIERRAPartesRotas[this.SIERRAPartesRotas.Length - 1].SetActive(true);

                    }
                }
                else if (GlovalVars.DAMAGE > 20 && GlovalVars.DAMAGE <= 40)
                {
                    if (!this.damageLevel2)
                    {
                        this.damageLevel2 = true;

                        for (int i = 0; i < 4; i++)
                        {
                            this.SIERRAPartes[i].SetActive(false);
                            this.SIERRAPartesRotas[i].SetActive(true);
                        }

                        this.SIERRAPartes[this.SIERRAPartes.Length - 1].SetActive(false);
                        this.SIERRAPartesRotas[this.SIERRAPartesRotas.Length - 1].SetActive(true);

                    }
                }
                else if (GlovalVars.DAMAGE > 20 && GlovalVars.DAMAGE <= 60)
                {
                    if (!this.damageLevel3)
                    {
                        this.damageLevel3 = true;

                        for (int i = 0; i < 6; i++)
                        {
                            this.SIERRAPartes[i].SetActive(false);
                            this.SIERRAPartesRotas[i].SetActive(true);
                        }

                        this.SIERRAPartes[this.SIERRAPartes.Length - 1].SetActive(false);
                        this.SIERRAPartesRotas[this.SIERRAPartesRotas.Length - 1].SetActive(true);

                    }
                }
                else if (GlovalVars.DAMAGE > 20 && GlovalVars.DAMAGE <= 100)
                {
                    if (!this.damageLevel4)
                    {
                        this.damageLevel4 = true;

                        for (int i = 0; i < 7; i++)
                        {
                            this.SIERRAPartes[i].SetActive(false);
                            this.SIERRAPartesRotas[i].SetActive(true);
                        }

                        this.SIERRAPartes[this.SIERRAPartes.Length - 1].SetActive(false);
                        this.SIERRAPartesRotas[this.SIERRAPartesRotas.Length - 1].SetActive(true);

                    }
                }  

                break;

            //En caso de que sea el GTO
            case 2:

                // The GTO uses the same counts as the Sierra: 2, 4, 6 and 7 leading parts.
                if (GlovalVars.DAMAGE > 1 && GlovalVars.DAMAGE <= 20)
                {
                    if (!this.damageLevel1)
                    {
                        this.damageLevel1 = true;

                        for (int i = 0; i < 2; i++)
                        {
                            this.GTOPartes[i].SetActive(false);
                            this.GTOPartesRotas[i].SetActive(true);
                        }

                        this.GTOPartes[this.GTOPartes.Length - 1].SetActive(false);
                        this.GTOPartesRotas[this.GTOPartesRotas.Length - 1].SetActive(true);

                    }
                }
                else if (GlovalVars.DAMAGE > 20 && GlovalVars.DAMAGE <= 40)
                {
                    if (!this.damageLevel2)
                    {
                        this.damageLevel2 = true;

                        for (int i = 0; i < 4; i++)
                        {
                            this.GTOPartes[i].SetActive(false);
                            this.GTOPartesRotas[i].SetActive(true);
                        }

                        this.GTOPartes[this.GTOPartes.Length - 1].SetActive(false);
                        this.GTOPartesRotas[this.GTOPartesRotas.Length - 1].SetActive(true);

                    }
                }
                else if (GlovalVars.DAMAGE > 20 && GlovalVars.DAMAGE <= 60)
                {
                    if (!this.damageLevel3)
                    {
                        this.damageLevel3 = true;

                        for (int i = 0; i < 6; i++)
                        {
                            this.GTOPartes[i].SetActive(false);
                            this.GTOPartesRotas[i].SetActive(true);
                        }

                        this.GTOPartes[this.GTOPartes.Length - 1].SetActive(false);
                        this.GTOPartesRotas[this.GTOPartesRotas.Length - 1].SetActive(true);

                    }
                }
                else if (GlovalVars.DAMAGE > 20 && GlovalVars.DAMAGE <= 100)
                {
                    if (!this.damageLevel4)
                    {
                        this.damageLevel4 = true;

                        for (int i = 0; i < 7; i++)
                        {
                            this.GTOPartes[i].SetActive(false);
                            this.GTOPartesRotas[i].SetActive(true);
                        }

                        this.GTOPartes[this.GTOPartes.Length - 1].SetActive(false);
                        this.GTOPartesRotas[this.GTOPartesRotas.Length - 1].SetActive(true);

                    }
                }  

                break;

            //En caso de que sea el Muscle Car
            case 3:

                // The muscle car breaks 2, 4, 6 and 9 leading parts, so its arrays need at least
                // nine entries.
                if (GlovalVars.DAMAGE > 1 && GlovalVars.DAMAGE <= 20)
                {
                    if (!this.damageLevel1)
                    {
                        this.damageLevel1 = true;

                        for (int i = 0; i < 2; i++)
                        {
                            this.MUSCLECARPartes[i].SetActive(false);
                            this.MUSCLECARPartesRotas[i].SetActive(true);
                        }

                        this.MUSCLECARPartes[this.MUSCLECARPartes.Length - 1].SetActive(false);
                        this.MUSCLECARPartesRotas[this.MUSCLECARPartesRotas.Length - 1].SetActive(true);

                    }
                }
                else if (GlovalVars.DAMAGE > 20 && GlovalVars.DAMAGE <= 40)
                {
                    if (!this.damageLevel2)
                    {
                        this.damageLevel2 = true;

                        for (int i = 0; i < 4; i++)
                        {
                            this.MUSCLECARPartes[i].SetActive(false);
                            this.MUSCLECARPartesRotas[i].SetActive(true);
                        }

                        this.MUSCLECARPartes[this.MUSCLECARPartes.Length - 1].SetActive(false);
                        this.MUSCLECARPartesRotas[this.MUSCLECARPartesRotas.Length - 1].SetActive(true);

                    }
                }
                else if (GlovalVars.DAMAGE > 20 && GlovalVars.DAMAGE <= 60)
                {
                    if (!this.damageLevel3)
                    {
                        this.damageLevel3 = true;

                        for (int i = 0; i < 6; i++)
                        {
                            this.MUSCLECARPartes[i].SetActive(false);
                            this.MUSCLECARPartesRotas[i].SetActive(true);
                        }

                        this.MUSCLECARPartes[this.MUSCLECARPartes.Length - 1].SetActive(false);
                        this.MUSCLECARPartesRotas[this.MUSCLECARPartesRotas.Length - 1].SetActive(true);

                    }
                }
                else if (GlovalVars.DAMAGE > 20 && GlovalVars.DAMAGE <= 100)
                {
                    if (!this.damageLevel4)
                    {
                        this.damageLevel4 = true;

                        for (int i = 0; i < 9; i++)
                        {
                            this.MUSCLECARPartes[i].SetActive(false);
                            this.MUSCLECARPartesRotas[i].SetActive(true);
                        }

                        this.MUSCLECARPartes[this.MUSCLECARPartes.Length - 1].SetActive(false);
                        this.MUSCLECARPartesRotas[this.MUSCLECARPartesRotas.Length - 1].SetActive(true);

                    }
                }

                break;            

        }

        //Comprobamos el estado de la partida
        if (GlovalVars.GAME_OVER)
        {
            // Setting timeScale to 0 stops physics and the clock. This block runs again on every
            // frame while the flag stays set.
            Time.timeScale = 0;
            ventanaGameOver.SetActive(true);
            veoEmergente = true;
        }
        // Checked separately from game over, so if both flags are true, both windows are shown.
        if (GlovalVars.SUCCESS)
        {
            Time.timeScale = 0;
            ventanaSuccess.SetActive(true);
            veoEmergente = true;

            // The final stats are rewritten on every frame while success holds. With the clock
            // frozen, the time text stays the same.
            this.TxtFinalDamage.text = GlovalVars.DAMAGE + "%";
            this.TxtFinalTime.text = TxtTiempo.text;           

            // Each arena has its own best-time key and its own reward. Any other ARENA value
            // stores nothing and pays nothing.
            switch (GlovalVars.ARENA)
            {
                case 1:

                    if (!this.haCobrado)
                    {
                        this.haCobrado = true;

                        // The default "--:--" marks an arena with no saved time yet, so the first
                        // finish is saved without any comparison.
                        if (PlayerPrefs.GetString("BestTimeArena1", "--:--").Equals("--:--"))
                        {
                            // The saved value is the first two characters of the clock text, a
                            // colon, and the two characters at positions 3 and 4. For example,
                            // "02:05" is saved as "02:05".
                            PlayerPrefs.SetString("BestTimeArena1", TxtTiempo.text.Substring(0, 2) + ":" + TxtTiempo.text.Substring(3, 2));
                            PlayerPrefs.Save();

                        }
                        else
                        {
                            // The saved minutes and seconds are read back from those same
                            // positions and parsed with int.Parse.
                            string _mejorTiempo = PlayerPrefs.GetString("BestTimeArena1", "--:--");

                            // A lower minute count always wins. Example: with "03:10" saved, a run
                            // at 02:59 gives 2 < 3, so "02:59" is saved.
                            if (minutes < int.Parse(_mejorTiempo.Substring(0, 2)))
                            {
                                PlayerPrefs.SetString("BestTimeArena1", TxtTiempo.text.Substring(0, 2) + ":" + TxtTiempo.text.Substring(3, 2));
                                PlayerPrefs.Save();
                            }
                            else if (minutes == int.Parse(_mejorTiempo.Substring(0, 2)) && seconds < int.Parse(_mejorTiempo.Substring(3, 2)))
                            {
                                // Equal minutes fall back to a comparison of seconds. With "01:30"
                                // saved, a run at 01:12 gives 12 < 30, so "01:12" replaces it. A
                                // tie keeps the old value.
                                PlayerPrefs.SetString("BestTimeArena1", TxtTiempo.text.Substring(0, 2) + ":" + TxtTiempo.text.Substring(3, 2));
                                PlayerPrefs.Save();
                            }
                        }

                        // Money is paid on every success, whether or not the time improved, and is
                        // saved at once.
                        this.TxtFinalMoney.text = "250 $";
                        PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money", 0) + 250);
                        PlayerPrefs.Save();

                    }                    

                    break;

                case 2:

                    // Same best-time and payment logic as arena 1, using the key BestTimeArena2
                    // and a reward of 500.
                    if (!this.haCobrado)
                    {
                        this.haCobrado = true;

                        if (PlayerPrefs.GetString("BestTimeArena2", "--:--").Equals("--:--"))
                        {
                            PlayerPrefs.SetString("BestTimeArena2", TxtTiempo.text.Substring(0, 2) + ":" + TxtTiempo.text.Substring(3, 2));
                            PlayerPrefs.Save();

                        }
                        else
                        {
                            string _mejorTiempo = PlayerPrefs.GetString("BestTimeArena2", "--:--");

                            if (minutes < int.Parse(_mejorTiempo.Substring(0, 2)))
                            {
                                PlayerPrefs.SetString("BestTimeArena2", TxtTiempo.text.Substring(0, 2) + ":" + TxtTiempo.text.Substring(3, 2));
                                PlayerPrefs.Save();
                            }
                            else if (minutes == int.Parse(_mejorTiempo.Substring(0, 2)) && seconds < int.Parse(_mejorTiempo.Substring(3, 2)))
                            {
                                PlayerPrefs.SetString("BestTimeArena2", TxtTiempo.text.Substring(0, 2) + ":" + TxtTiempo.text.Substring(3, 2));
                                PlayerPrefs.Save();
                            }
                        }

                        this.TxtFinalMoney.text = "500 $";
                        PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money", 0) + 500);
                        PlayerPrefs.Save();

                    }

                    break;

                case 3:

                    // Same logic again, using the key BestTimeArena3 and a reward of 750.
                    if (!this.haCobrado)
                    {
                        this.haCobrado = true;

                        if (PlayerPrefs.GetString("BestTimeArena3", "--:--").Equals("--:--"))
                        {
                            PlayerPrefs.SetString("BestTimeArena3", TxtTiempo.text.Substring(0, 2) + ":" + TxtTiempo.text.Substring(3, 2));
                            PlayerPrefs.Save();

                        }
                        else
                        {
                            string _mejorTiempo = PlayerPrefs.GetString("BestTimeArena3", "--:--");

                            if (minutes < int.Parse(_mejorTiempo.Substring(0, 2)))
                            {
                                PlayerPrefs.SetString("BestTimeArena3", TxtTiempo.text.Substring(0, 2) + ":" + TxtTiempo.text.Substring(3, 2));
                                PlayerPrefs.Save();
                            }
                            else if (minutes == int.Parse(_mejorTiempo.Substring(0, 2)) && seconds < int.Parse(_mejorTiempo.Substring(3, 2)))
                            {
                                PlayerPrefs.SetString("BestTimeArena3", TxtTiempo.text.Substring(0, 2) + ":" + TxtTiempo.text.Substring(3, 2));
                                PlayerPrefs.Save();
                            }
                        }

                        this.TxtFinalMoney.text = "750 $";
                        PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money", 0) + 750);
                        PlayerPrefs.Save();

                    }

                    break;
            }

            

        }  
        
    }

    /// <summary>
    /// Función para cuando se presiona pausa
    /// </summary>
    public void pulsoPause()
    {
        // Pausing sets timeScale to 0, which freezes physics and the clock. It also sets
        // veoEmergente, so Escape in Update can close this window.
        Time.timeScale = 0;
        ventanaPaused.SetActive(true);
        veoEmergente = true;
    }

    /// <summary>
    /// Función para cuando se presiona de nuevo sobre pausa
    /// </summary>
    public void pulsoResume()
    {
        // Reverses pulsoPause, in the same way as the Escape branch in Update.
        Time.timeScale = 1;       
        veoEmergente = false;
        ventanaPaused.SetActive(false);
    }

    /// <summary>
    /// Función para reiniciar la partida
    /// </summary>
    public void pulsoRestart()
    {
        // The loading window is shown while LoadSceneAsync loads "Game" in the background. Start
        // sets timeScale back to 1, so a restart from a frozen popup begins running.
        this.ventanaLoading.SetActive(true);
        SceneManager.LoadSceneAsync("Game");
    }

    /// <summary>
    /// Función para salir de la partida
    /// </summary>
    public void pulsoExit()
    {
        // Loads the menu scene synchronously, without showing the loading window, and leaves
        // timeScale as it is.
        SceneManager.LoadScene("MenuPrincipal");
    }
}
