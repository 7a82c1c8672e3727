/*
 * Each button click flips a static flag and applies it to the listed objects, every Human
 * currently in the scene and the music.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class SwitchToMLG : MonoBehaviour {

	Button myButton;
	public SoundControl soundMaster;
	public GameObject[] mlgObjects;

	public static bool MLGEnabled = false;

	void OnEnable()
	{
		// RequireComponent guarantees the Button exists when it is fetched here.
		myButton = GetComponent<Button>();
		myButton.onClick.AddListener(Switch);
	}

	void OnDisable()
	{
		myButton.onClick.RemoveListener(Switch);
	}

	void Switch ()
	{
		MLGEnabled = !MLGEnabled;

		if(MLGEnabled)
		{
			for(int i = 0; i < mlgObjects.Length; i++)
			{
				mlgObjects[i].SetActive(true);
			}
		} else
		{
			for(int i = 0; i < mlgObjects.Length; i++)
			{
				mlgObjects[i].SetActive(false);
			}
		}

		// Only humans that exist now are updated; later ones read MLGEnabled in their Awake.
		Human[] humans = FindObjectsOfType<Human>();
		
		for(int i = 0; i < humans.Length; i++)
		{
			humans[i].ChangeToMLG(MLGEnabled);
		}

		soundMaster.SwitchToMLG(MLGEnabled);
	}
}
