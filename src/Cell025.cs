/*
 * A tap on a cell whose sprite index is not 0 rotates the sprite indices one step around its
 * nearCells list. Each neighbor that changes restarts its second tween, the tapped cell restarts
 * its first tween, and then the parent condition is checked. As a condition, each cell is true
 * when its own sprite index equals targetState.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DG.Tweening;

public class Cell025 : ConditionBase, IPointerDownHandler
{
	public int initState;

	public int targetState;

	public ChangeSprite changeSpriteScript;

	public List<Cell025> nearCells;

	public DOTweenAnimation tweenAnimation;

	Tween tween1, tween2;

	public AudioSource sound;

	ConditionBase condition;

	private void Awake()
	{
		// Falls back to a ChangeSprite on the same object when none is assigned.
		if (!changeSpriteScript) changeSpriteScript = GetComponent<ChangeSprite>();

		condition = transform.parent.GetComponent<ConditionBase>();
	}

	private void Start()
	{
		changeSpriteScript.SetSprite(initState);

		// The DOTweenAnimation needs at least two tweens. They are read in Start, after Awake has
		// run.
		tween1 = tweenAnimation.GetTweens()[0];
		tween2 = tweenAnimation.GetTweens()[1];
	}

	private void Next()
	{
		int count = nearCells.Count;

		// Each neighbor takes the previous neighbor's index, and the first neighbor takes the last
		// one's. For example, [1,2,3] becomes [3,1,2]. The list needs at least one entry.
		int tmp = nearCells[count - 1].changeSpriteScript.SpriteIndex;

		for (int i = count - 1; i > 0; i--)
		{
			int curVal = nearCells[i - 1].changeSpriteScript.SpriteIndex;

			nearCells[i].changeSpriteScript.SetSprite(curVal);

			nearCells[i].tween2.Restart(true);
		}

		nearCells[0].changeSpriteScript.SetSprite(tmp);

		nearCells[0].tween2.Restart(true);
		tween1.Restart(true);
		// The parent is checked only after the whole rotation has been applied.
		condition.Check();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// Cells showing index 0 ignore taps.
		if (changeSpriteScript.SpriteIndex != 0)
		{
			Next();

			sound.Play();
		}
	}

	public override void Check()
	{
		CheckIt();
	}

	public override bool IsTrue()
	{
		return CheckIt();
	}

	public override bool CheckIt()
	{
		return changeSpriteScript.SpriteIndex == targetState;
	}
}
