/*
 * Runs the car-selection menu. The selected model (position 0–3) and colour index drive LoadCar,
 * which redraws the car sprite, the four colour swatches, the lock overlay and the OK button from
 * them and from the PlayerPrefs keys "money" and "ModeloCoche"+position. Unlocking a car costs
 * 1000 money. A player without enough money is offered a rewarded video worth 250 if online, or
 * shown a no-money window if not. While any popup is open, veoEmergente blocks the main-screen
 * buttons, and each popup button clears it. Confirming stores COCHE and COLOR in GlovalVars and
 * loads ArenaSelection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CarSelectionController : MonoBehaviour, AdMobVideoRewardScript.IAdMobVideoRewardListener {

	[Header("Interfaz")]
	public Text TxtMonedas;
	public Image ImgCoche;
	public Image ImgCocheLock;
	public GameObject ImgBtnOk;

	public Image ImgColor1;
	public Image ImgColor2;
	public Image ImgColor3;
	public Image ImgColor4;

	[Header("Emergentes")]
	public GameObject VentanaUnlockCar;
	public GameObject VentanaUnlockColor;
	public GameObject VentanaNoMoney;
	public GameObject VentanaVerVideo;

	[Header("Colores")]
	public Sprite[] Colores;

	[Header("GT40")]
	public Sprite LockGT40;
	public Sprite[] ModelosGT40;

	[Header("Ford Sierra")]
	public Sprite LockFordSierra;
	public Sprite[] ModelosFordSierra;

	[Header("GTO")]
	public Sprite LockGTO;
	public Sprite[] ModelosGTO;

	[Header("Muscle Car")]
	public Sprite LockMuscleCar;
	public Sprite[] ModelosMuscleCar;

	/// <summary>
	/// Selected model: 0 GT40, 1 Ford Sierra, 2 GTO, 3 Muscle Car; the arrow buttons wrap it within
	/// 0–3.
	/// </summary>
	private int position;
	/// <summary>
	/// Index into the current model's sprite array. It is kept when the model changes, so every
	/// Modelos array must be long enough for any index passed to pulsoColor.
	/// </summary>
	private int color;
	/// <summary>
	/// True while a popup is open. pulsoOk, pulsoCarLock, pulsoColor, pulsoLockColor and both
	/// arrows do nothing while it is set.
	/// </summary>
	private bool veoEmergente;

	/// <summary>
	/// Set just before doReward so that the 250 is granted once; doReward clears it.
	/// </summary>
	private bool onReward;

	// Use this for initialization
	void Start () 
	{
		this.TxtMonedas.text = PlayerPrefs.GetInt ("money", 0) + " $";

		this.VentanaUnlockCar.SetActive (false);
		this.VentanaUnlockColor.SetActive (false);
		this.VentanaNoMoney.SetActive (false);
		this.VentanaVerVideo.SetActive (false);

		this.ImgCocheLock.enabled = false;
		this.ImgBtnOk.SetActive (true);

		LoadCar ();

		// Registers this screen only if no listener is set yet. A GameObject named
		// "AdMobVideoReward" must exist, or Find returns null and the call throws.
		if (GameObject.Find ("AdMobVideoReward").GetComponent<AdMobVideoRewardScript> ().Listener == null) 
		{
			GameObject.Find ("AdMobVideoReward").GetComponent<AdMobVideoRewardScript> ().Listener = this;
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// Escape, which is also the Android back button, returns to the main menu.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			UnityManager.GetActiveUnityManager.LoadSceneMute("MenuPrincipal");
		}
    }

    private void LoadCar()
	{
		// Refreshed on every redraw because purchases and rewards change the balance.
		this.TxtMonedas.text = PlayerPrefs.GetInt ("money", 0) + " $";
		switch (this.position)
		{
			case 0:
			// The GT40 needs no unlock flag: its lock is always hidden and OK always shown.
			this.ImgCoche.sprite = this.ModelosGT40 [this.color];
			this.ImgCocheLock.enabled = false;
			this.ImgBtnOk.SetActive (true);

			// Each model offers four fixed swatches from Colores; the GT40, for example, uses
			// indexes 0, 1, 5 and 6.
			this.ImgColor1.sprite = this.Colores [0];
			this.ImgColor2.sprite = this.Colores [1];
			this.ImgColor3.sprite = this.Colores [5];
			this.ImgColor4.sprite = this.Colores [6];
			break;
		case 1:
			this.ImgCoche.sprite = this.ModelosFordSierra [this.color];
			this.ImgCocheLock.sprite = this.LockFordSierra;

			this.ImgColor1.sprite = this.Colores [0];
			this.ImgColor2.sprite = this.Colores [2];
			this.ImgColor3.sprite = this.Colores [4];
			this.ImgColor4.sprite = this.Colores [5];

				// The flag key joins the prefix and position, e.g. "ModeloCoche2" for the GTO; 0
				// or a missing key means locked.
				if (PlayerPrefs.GetInt ("ModeloCoche" + this.position, 0) == 0) 
				{
					this.ImgCocheLock.enabled = true;
					this.ImgBtnOk.SetActive (false);
				} else
				{
					this.ImgCocheLock.enabled = false;
					this.ImgBtnOk.SetActive (true);
				}

			break;
		case 2:
			this.ImgCoche.sprite = this.ModelosGTO [this.color];
			this.ImgCocheLock.sprite = this.LockGTO;

			this.ImgColor1.sprite = this.Colores [0];
			this.ImgColor2.sprite = this.Colores [3];
			this.ImgColor3.sprite = this.Colores [4];
			this.ImgColor4.sprite = this.Colores [6];

				if (PlayerPrefs.GetInt ("ModeloCoche" + this.position, 0) == 0) 
				{
					this.ImgCocheLock.enabled = true;
					this.ImgBtnOk.SetActive (false);
				} else
				{
					this.ImgCocheLock.enabled = false;
					this.ImgBtnOk.SetActive (true);
				}

			break;
		case 3:
			this.ImgCoche.sprite = this.ModelosMuscleCar [this.color];
			this.ImgCocheLock.sprite = this.LockMuscleCar;

			this.ImgColor1.sprite = this.Colores [0];
			this.ImgColor2.sprite = this.Colores [3];
			this.ImgColor3.sprite = this.Colores [4];
			this.ImgColor4.sprite = this.Colores [5];

				if (PlayerPrefs.GetInt ("ModeloCoche" + this.position, 0) == 0) 
				{
					this.ImgCocheLock.enabled = true;
					this.ImgBtnOk.SetActive (false);
				} else
				{
					this.ImgCocheLock.enabled = false;
					this.ImgBtnOk.SetActive (true);
				}

			break;
		}
	}

	#region Botones

	public void pulsoBack()
	{
        UnityManager.GetActiveUnityManager.LoadSceneMute("MenuPrincipal");
    }

	public void pulsoOk()
	{
		if (!this.veoEmergente) 
		{
			int unlock = PlayerPrefs.GetInt ("ModeloCoche" + this.position, 0);

			// Si el coche es gratuito o esta desbloqueado puede seguir adelante
			if (this.position == 0 || unlock == 1) 
			{
                // GlovalVars carries the choice into the scenes loaded afterwards.
                GlovalVars.COCHE = this.position;
                GlovalVars.COLOR = this.color;

                SceneManager.LoadScene("ArenaSelection");
			}
		}
	}

	public void pulsoCarLock()
	{
		if (!this.veoEmergente) 
		{
			this.veoEmergente = true;
			this.VentanaUnlockCar.SetActive (true);
		}
	}

	public void pulsoColor(int color)
	{
		if (!this.veoEmergente) 
		{
			this.color = color;
			LoadCar ();
		}
	}

	public void pulsoLockColor(int color)
	{
		if (!this.veoEmergente) 
		{
			// The color argument is not read; a successful purchase sets the current car's
			// ModeloCoche flag.
			if (PlayerPrefs.GetInt("money", 0) >= 1000)
			{
				PlayerPrefs.SetInt ("money", PlayerPrefs.GetInt ("money", 0) - 1000);
				PlayerPrefs.Save ();

				PlayerPrefs.SetInt ("ModeloCoche" + this.position, 1);
				PlayerPrefs.Save ();

				LoadCar ();
			} 
			else if (AndroidNativeFunctions.isConnectInternet ()) 
			{
				this.veoEmergente = true;
				this.VentanaVerVideo.SetActive (true);
			} 
			else
			{
				this.veoEmergente = true;
				this.VentanaNoMoney.SetActive (true);
			}
		}
	}

	public void pulsoFlechaDerecha()
	{
		if (!this.veoEmergente) {
			this.position++;
			if (this.position > 3) {
				this.position = 0;
			}
			// LoadCar runs after this and sets the button again for each case. For example, moving
			// to position 0 without a flag hides OK here, then case 0 shows it.
			int cocheDesbloqueado = PlayerPrefs.GetInt ("ModeloCoche" + this.position, 0);
			if (cocheDesbloqueado == 1) {
				this.ImgBtnOk.SetActive (true);
			} else {
				this.ImgBtnOk.SetActive (false);
			}

			LoadCar ();
		}
	}

	public void pulsoFlechaIzquierda()
	{
		if (!this.veoEmergente) 
		{
			this.position--;
			if (this.position < 0) 
			{
				this.position = 3;
			}

			int cocheDesbloqueado = PlayerPrefs.GetInt ("ModeloCoche" + this.position, 0);
			if (cocheDesbloqueado == 1) 
			{
				this.ImgBtnOk.SetActive (true);
			} 
			else
			{
				this.ImgBtnOk.SetActive (false);
			}

			LoadCar ();
		}
	}

	#endregion

	#region Emergente

	/// <summary>
	/// Closes this popup first, then runs the same purchase logic as pulsoLockColor. A shortfall
	/// reopens a different popup and sets veoEmergente again.
	/// </summary>
	public void pulsoYesUnlockCar()
	{
		this.veoEmergente = false;
		this.VentanaUnlockCar.SetActive (false);
		if (PlayerPrefs.GetInt("money", 0) >= 1000)
		{
			PlayerPrefs.SetInt ("money", PlayerPrefs.GetInt ("money", 0) - 1000);
			PlayerPrefs.Save ();

			PlayerPrefs.SetInt ("ModeloCoche" + this.position, 1);
			PlayerPrefs.Save ();

			LoadCar ();
		} 
		else if (AndroidNativeFunctions.isConnectInternet ()) 
		{
			this.veoEmergente = true;
			this.VentanaVerVideo.SetActive (true);
		} 
		else
		{
			this.veoEmergente = true;
			this.VentanaNoMoney.SetActive (true);
		}
	}

	public void pulsoNoUnlockCar()
	{
		this.veoEmergente = false;
		this.VentanaUnlockCar.SetActive (false);
	}

	/// <summary>
	/// Both buttons of the colour popup only close the window.
	/// </summary>
	public void pulsoYesUnlockColor()
	{
		this.veoEmergente = false;
		this.VentanaUnlockColor.SetActive (false);
	}

	public void pulsoNoUnlockColor()
	{
		this.veoEmergente = false;
		this.VentanaUnlockColor.SetActive (false);
	}

	// No money

	public void pulsoOkNoMoney()
	{
		this.veoEmergente = false;
		this.VentanaNoMoney.SetActive (false);
	}

	// Ver video

	public void pulsoCancelVerVideo()
	{
		this.veoEmergente = false;
		this.VentanaVerVideo.SetActive (false);
	}

	public void pulsoVerVideo()
	{
		this.veoEmergente = false;
		this.VentanaVerVideo.SetActive (false);
        if (AndroidNativeFunctions.isConnectInternet ()) 
		{
			// If a video is ready, the reward arrives later through OnAdReceiveReward. If not,
			// ForcePub runs and the 250 is granted at once.
			if (GameObject.Find ("AdMobVideoReward").GetComponent<AdMobVideoRewardScript> ().isVideoLoaded ()) 
			{
				GameObject.Find ("AdMobVideoReward").GetComponent<AdMobVideoRewardScript> ().ShowAd ();
			} 
			else 
			{
                UnityManager.GetActiveUnityManager.ForcePub();
                this.onReward = true;
				this.doReward();
			}	
		} 
		else 
		{
			// Reached only if connectivity was lost after the popup was shown.
			AndroidNativeFunctions.ShowToast ("You need internet connection");
		}
	}

	#endregion
	
	#region Publicidad video recompensa

	/// <summary>
	/// Adds 250 and saves only while onReward is set, then clears it, so extra calls grant nothing.
	/// </summary>
	public void doReward()
	{
		if (this.onReward) 
		{
			PlayerPrefs.SetInt ("money", PlayerPrefs.GetInt ("money", 0) + 250);
			PlayerPrefs.Save ();
			this.TxtMonedas.text = PlayerPrefs.GetInt ("money", 0) + " $";

			this.onReward = false;
		}
	}

	// The Ad was successfully watched by the user and the reward can be transfered.
	public void OnAdReceiveReward()
	{
		this.onReward = true;
		this.doReward();
	}

	// Called when an ad is closed by the user.
	public void OnAdCloseReward()
	{
		// A close clears the flag before calling doReward, so it grants nothing; a reward
		// delivered before the close has already been paid.
		this.onReward = false;
		this.doReward();
	}

	/// <summary>
	/// Errors are only logged; no money changes and no popup opens.
	/// </summary>
	public void onErrorReward(string err)
	{
		print ("ERRORSITO DE MI CORASON --> " + err);
	}

	#endregion
}
