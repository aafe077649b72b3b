using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Gestor que carga las escenas y muestra la publicidad
/// </summary>
public class UnityManager : MonoBehaviour
{
    private static UnityManager activo;

    //Devuelve el gestor activo, y lo crea si aún no hay ninguno
    public static UnityManager GetActiveUnityManager
    {
        get
        {
            if (activo == null)
            {
                activo = new GameObject("UnityManager").AddComponent<UnityManager>();
            }
            return activo;
        }
    }

    //Carga la escena sin publicidad
    public void LoadSceneMute(string escena)
    {
        SceneManager.LoadScene(escena);
    }

    //Muestra ahora un anuncio intersticial
    public void ForcePub()
    {
        AdMobInterstitial.Show();
    }
}
