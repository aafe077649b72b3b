/// <summary>
/// Variables globales del juego, compartidas entre escenas
/// </summary>
public static class GlovalVars
{
    //Coche y color elegidos en la selección de coche
    public static int COCHE = 0;
    public static int COLOR = 0;

    //Arena elegida en la selección de arena
    public static int ARENA = 1;

    //Estado de la partida
    public static int ENEMY_COUNTER = 0;
    public static float DAMAGE = 0f;
    public static bool GAME_OVER = false;
    public static bool SUCCESS = false;

    //Opciones
    public static bool tieneSonido = true;
    public static bool tieneVibracion = true;
}
