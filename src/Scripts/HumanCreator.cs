/*
 * Gives a human a random head, shirt and bottom sprite, each picked independently from its own
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public class HumanCreator : MonoBehaviour 
{
	public SpriteRenderer headTarget;
	public SpriteRenderer shirtTarget;
	public SpriteRenderer bottomTarget;

	public List<Sprite> headSprites = new List<Sprite>();
	public List<Sprite> shirtSprites = new List<Sprite>();
	public List<Sprite> bottomSprites = new List<Sprite>();

	public void CreateCharacter()
	{
		// Random.Range with ints excludes the upper bound, so the index is 0 to Count-1. An empty
		// list yields 0, and indexing it throws.
		int randomHead = Random.Range(0, headSprites.Count);
		Debug.Log(randomHead);

		headTarget.sprite = headSprites[randomHead];
		shirtTarget.sprite = shirtSprites[Random.Range(0, shirtSprites.Count)];
		bottomTarget.sprite = bottomSprites[Random.Range(0, bottomSprites.Count)];
	}
}
