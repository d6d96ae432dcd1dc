/*
 * Runs one farm plot: whether it is in use, its plant category and its growth stage are saved in
 * PlayerPrefs under the GameObject's name, and Start rebuilds the plant model from them. Planting
 * sets stage 0 and moves a seed onto the plot. Each stage below 3 then waits 3 seconds and shows
 * one random care prompt, and the matching PlantTo method plays the tool and upgrade effects
 * before raising the stage. At stage 3, selecting the plot shows the sell button, and selling
 * frees the plot and shows coins to collect.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
public class FarmField : MonoBehaviour
{
	bool FieldIsUnLock;	//田地是否解锁
	bool FieldIsUse;	//田地是否使用

	public GameObject obj_lock;	//田地锁定物体

	int CurrentPlantTag;	//当前植物的大类编号
	/// <summary>
	/// Also the growth stage: 0 after planting, raised by one per care action, and 3 turns off
	/// prompts and turns on selling.
	/// </summary>
	int CurrentPlantType;	//当前植物的小类编号

	GameObject currenttypeobj;		//当前植物

	Farm farm;
	AudioSource audiosource;

	MeshRenderer select_field;		//选中时的装饰
	/// <summary>
	/// World position taken when the plant model is made, so the selection jump always lands back
	/// on this spot even if an earlier jump was cut short.
	/// </summary>
	Vector3 plant_start_pos = Vector3.zero;

	/// <summary>
	/// Index 0 is the selected look and index 1 the normal look, so at least two materials are
	/// needed.
	/// </summary>
	public Material[] select_field_materal;

	public GameObject objsell;

	public AudioClip _clipseed;
	public GameObject seed;

	public GameObject water;
	public AudioClip _clipwater;
	public GameObject fertilization;
	public AudioClip _clipfertilization;
	public GameObject insecticide;
	public AudioClip _clipinstiticde;
	public GameObject sunlight;
	public AudioClip _clipsun;

	public GameObject effect_upgrade1;
	public GameObject effect_upgrade2;
	public AudioClip _planeuopgrade;


	/// <summary>
	/// True during the sell delay, so selecting again does not bring the sell button back.
	/// </summary>
	bool is_sell;
	public GameObject sell;
	public AudioClip _clipsell;
	/// <summary>
	/// One cached 3-second wait, reused by every WaitNextType.
	/// </summary>
	WaitForSeconds wsecond = new WaitForSeconds(3f);

	public GameObject objwater;
	public GameObject objfertilization;
	public GameObject objinsecticide;
	public GameObject objsunlight;

	public GameObject clickcoineffect;
	public GameObject[] coins;
	public AudioClip audio_coin;
	Vector3 coin_position = Vector3.zero;
	void Awake()
	{
		farm = FindObjectOfType<Farm>();
		select_field = gameObject.GetComponent<MeshRenderer>();
		audiosource=gameObject.GetComponent<AudioSource>();
	}
	// Use this for initialization
	void Start()
	{
		// Only the in-use state is restored here; the unlock state comes from SetFieldIsUnLock
		// before InitField.
		FieldIsUse = PlayerPrefsKey.GetFameIsUse(gameObject.name);
		if (FieldIsUse)
		{
			InitFieldPlant();
		}
	}
	void InitFieldPlant()
	{
		CurrentPlantTag = PlayerPrefsKey.GetFameTagNum(gameObject.name);
		CurrentPlantType = PlayerPrefsKey.GetFameTypeNum(gameObject.name);
		InitOrChangePlant();
	}
	public void InitField()
	{
		if (FieldIsUnLock)
		{
			InitUnLockObj();
		}
		else
		{
			InitLockObj();
		}
	}
	void InitLockObj()
	{
		obj_lock.SetActive(true);
	}
	void InitUnLockObj()
	{
		obj_lock.SetActive(false);
	}
	public void SetFieldIsUnLock(bool _islock)
	{
		FieldIsUnLock = _islock;
	}
	public bool GetFieldIsUnLock()
	{
		return FieldIsUnLock;
	}

	public void SetFieldIsNextField(bool _next)
	{
	}
	public void SetFieldIsUse(bool _isuse)
	{
		FieldIsUse = _isuse;
		PlayerPrefsKey.SetFameIsUse(gameObject.name, FieldIsUse);
	}
	public bool GetFieldIsUse()
	{
		// Reads the saved value, not the FieldIsUse field.
		return PlayerPrefsKey.GetFameIsUse(gameObject.name);
	}
	public void SelectFarmField()
	{
		if (currenttypeobj)
		{
			// Stops any running jump first so a new one does not stack on it.
			currenttypeobj.transform.DOKill();
			currenttypeobj.transform.DOJump(plant_start_pos, 0.2f, 1, 0.4f);
		}
		if (select_field)
		{
			select_field.material = select_field_materal[0];
		}
		// Only a mature plant (stage 3) can be offered for sale.
		if (FieldIsUse && CurrentPlantType == 3)
		{
			if (objsell != null && !is_sell)
			{
				objsell.SetActive(true);
			}
		}
	}
	public void CleanFarmField()
	{
		if (select_field)
		{
			select_field.material = select_field_materal[1];
		}
		if (objsell)
		{
			objsell.SetActive(false);
		}
	}
	public void FieldToFarming(int _planttag, Vector3 _beginpos)
	{
		SetFieldIsUse(true);
		CurrentPlantTag = _planttag;
		CurrentPlantType = 0;
		PlayerPrefsKey.SetFameTagNum(gameObject.name, CurrentPlantTag);
		PlayerPrefsKey.SetFameTypeNum(gameObject.name, CurrentPlantType);
		if (_clipseed)
		{
			audiosource.PlayOneShot(_clipseed);
		}
		// Passes -10 to ChangeCurrentExp; selling later passes +40.
		farm.ChangeCurrentExp(-10f, false);

		seed.transform.localPosition = _beginpos;
		seed.transform.DOKill();
		seed.transform.DOLocalMove(transform.localPosition, 0.6f);
		// Waits the same 0.6 seconds as the seed tween, so the plant appears as the seed arrives.
		StartCoroutine(WaitSeedMoveToField());
	}
	IEnumerator WaitSeedMoveToField()
	{
		yield return new WaitForSeconds(0.6f);
		InitOrChangePlant();
	}

	public void PlantToWatering()
	{
		objwater.SetActive(false);
		water.SetActive(true);
		if (_clipwater)
		{
			audiosource.PlayOneShot(_clipwater);
		}
		// The tool shows for 2 seconds, then the two upgrade effects take 1 second each, so the
		// stage rises about 4 seconds after the click.
		StartCoroutine(FinshToolAniamtion(2f));
	}
	public void PlantToFertilization()
	{
		objfertilization.SetActive(false);
		fertilization.SetActive(true);
		if (_clipfertilization)
		{
			audiosource.PlayOneShot(_clipfertilization);
		}
		StartCoroutine(FinshToolAniamtion(2f));
	}
	public void PlantToInsecticide()
	{
		objinsecticide.SetActive(false);
		insecticide.SetActive(true);
		if (_clipinstiticde)
		{
			audiosource.PlayOneShot(_clipinstiticde);
		}
		StartCoroutine(FinshToolAniamtion(2f));
	}
	public void PlantToSunlight()
	{
		objsunlight.SetActive(false);
		sunlight.SetActive(true);
		if (_clipsun)
		{
			audiosource.PlayOneShot(_clipsun);
		}
		StartCoroutine(FinshToolAniamtion(2f));
	}
	IEnumerator FinshToolAniamtion(float _time)
	{
		yield return new WaitForSeconds(_time);
		// Hides all four tool effects whichever one was used.
		if (water.activeSelf)
		{
			water.SetActive(false);
		}
		if (fertilization.activeSelf)
		{
			fertilization.SetActive(false);
		}
		if (sunlight.activeSelf)
		{
			sunlight.SetActive(false);
		}
		if (insecticide.activeSelf)
		{
			insecticide.SetActive(false);
		}
		if (_planeuopgrade)
		{
			audiosource.PlayOneShot(_planeuopgrade);
		}
		effect_upgrade1.SetActive(true);
		yield return new WaitForSeconds(1f);
		effect_upgrade1.SetActive(false);
		effect_upgrade2.SetActive(true);
		yield return new WaitForSeconds(1f);
		effect_upgrade2.SetActive(false);
		PlantToGrow();
	}

	public void SellThePlant()
	{
		if (objsell)
		{
			objsell.SetActive(false);
		}
		is_sell = true;
		sell.SetActive(true);
		if (_clipsell)
		{
			audiosource.PlayOneShot(_clipsell);
		}
		// The plant stays until WaitToSellPlant removes it 2 seconds later.
		StartCoroutine(WaitToSellPlant(2f));
	}
	IEnumerator WaitToSellPlant(float _time)
	{
		yield return new WaitForSeconds(_time);
		is_sell = false;
		farm.ChangeCurrentExp(40f, false);
		SetFieldIsUse(false);
		sell.SetActive(false);
		ShowCoin();
		// Keyed by plant category, not by field name.
		PlayerPrefsKey.SetFameFieldPlantNum(CurrentPlantTag, 1);
		if (currenttypeobj)
		{
			Destroy(currenttypeobj);
			currenttypeobj = null;
		}
	}
	void PlantToGrow()
	{
		// Example: stage 2 becomes 3, and InitOrChangePlant then starts no prompt wait.
		CurrentPlantType = CurrentPlantType + 1;
		PlayerPrefsKey.SetFameTypeNum(gameObject.name, CurrentPlantType);

		InitOrChangePlant();
	}

	void InitOrChangePlant()
	{
		if (currenttypeobj)
		{
			Destroy(currenttypeobj);
			currenttypeobj = null;
		}
		// The old model is destroyed above, so each plot holds at most one plant model.
		currenttypeobj = Instantiate(farm.GetPlant(CurrentPlantTag, CurrentPlantType));
		currenttypeobj.transform.parent = transform;
		currenttypeobj.transform.localPosition = Vector3.zero;
		plant_start_pos = currenttypeobj.transform.position;
		BeginToWaitNextType();
	}

	void BeginToWaitNextType()
	{
		if (CurrentPlantType < 3)
		{
			StartCoroutine(WaitNextType());
		}
	}
	IEnumerator WaitNextType()
	{
		yield return wsecond;
		RandomToObjVisible();
	}

	void RandomToObjVisible()
	{
		// The integer Random.Range excludes the upper bound, so 0 to 3 each select one prompt with
		// equal chance.
		int randomIndex = Random.Range(0, 4);
		if (randomIndex == 0)
		{
			objwater.SetActive(true);
		}
		else if (randomIndex == 1)
		{
			objfertilization.SetActive(true);
		}
		else if (randomIndex == 2)
		{
			objinsecticide.SetActive(true);
		}
		else if (randomIndex == 3)
		{
			objsunlight.SetActive(true);
		}
	}
	public void ShowCoin()
	{
		// Every coin is shown at once, and each one is hidden again by its own ClickCoin.
		foreach (GameObject obj in coins)
		{
			obj.SetActive(true);
		}
	}
	public void ClickCoin(GameObject _obj)
	{
		// Adds one coin per click, so the number of coin objects sets the sale's coin reward.
		PlayerPrefsKey.AddGameCoins(1);
		if (audio_coin)
		{
			audiosource.PlayOneShot(audio_coin);
		}
		_obj.SetActive(false);
		GameObject coinEffect = Instantiate(clickcoineffect) as GameObject;
		// The effect spawns 0.1 units above the clicked coin.
		coin_position.Set(_obj.transform.position.x,_obj.transform.position.y+0.1f, _obj.transform.position.z);
		coinEffect.transform.position = coin_position;
	}
}
